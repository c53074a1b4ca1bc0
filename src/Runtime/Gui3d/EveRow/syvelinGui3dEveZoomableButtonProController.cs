/*
 * Wraps a base button and adds a zoom toggle. onAwake hooks the base click to flip isZoomed and
 * then raise onZoomChange. The isZoomed setter rescales the item, shifts it so it keeps its centre
 * and resizes the label's container. Setting isZoomed from code doesn't raise onZoomChange, and
 * clicks only zoom after onAwake has run.
 */
using UnityEngine;
using syvelin.Unity.Gui;

// The zoomable button: an image with a label; a tap zooms it by zoomFactor about its centre,
// the next tap gives it back its size; each change is raised with onZoomChange.
public class syvelinGui3dEveZoomableButtonProController : syvelinIGui3dEveZoomableButtonProController, syvelinIGui3dBaseController
{
	private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
	private bool _isZoomed = false;
	private float _zoomFactor = 2f;
	private syvelinGui3dEveZoomableButtonProEvent _onZoomChange;

	public syvelinIGui3dItem item { get { return _base.item; } }
	public syvelinIGui3dMeshText text { get { return _base.text; } }
	public float zHeight { get { return _base.zHeight; } }

	public Texture texture
	{
		get { return item.mesh.texture; }
		set { item.mesh.texture = value; item.mesh.Update(); }
	}

	public string label
	{
		get { return _base.label; }
		set { _base.label = value; text.Update(); }
	}

	public float zoomFactor
	{
		get { return _zoomFactor; }
		set { _zoomFactor = value; }
	}

	public bool isZoomed
	{
		get { return _isZoomed; }
		set
		{
			// Setting the same state does nothing, so the size is never scaled twice in a row.
			if (_isZoomed == value)
				return;
			_isZoomed = value;
			// Zooming in multiplies and zooming out divides by the same factor, so two taps
			// restore the size while zoomFactor stays unchanged.
			float scale = value ? _zoomFactor : 1f / _zoomFactor;
			Vector3 size = item.size;
			item.size = new Vector3(size.x * scale, size.y * scale, size.z);
			Vector3 p = item.transform.localPosition;
			// The item extends right and down from its position, so x moves left and y up by half
			// the growth: a 100 by 50 item at factor 2 becomes 200 by 100 and moves -50 in x, +25
			// in y.
			item.transform.localPosition = new Vector3(p.x - (item.size.x - size.x) / 2f, p.y + (item.size.y - size.y) / 2f, p.z);
			text.containerSize = item.size;
			text.Update();
		}
	}

	public syvelinGui3dEveZoomableButtonProEvent onZoomChange
	{
		get { return _onZoomChange; }
		set { _onZoomChange = value; }
	}

	public void Update()
	{
		_base.Update();
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		_base.onAwake(behaviour);
		_base.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
		{
			isZoomed = !_isZoomed;
			if (_onZoomChange != null)
				_onZoomChange(this);
		};
	}

	public void onDestroy()
	{
		_base.onDestroy();
	}
}
