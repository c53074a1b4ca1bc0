/*
 * Runs a WebCamTexture on the widget's item and puts two square child buttons in its bottom row.
 * Their clicks are forwarded with this widget as sender. Play must come before anything is shown,
 * because it is what assigns the camera texture to the item's mesh. setVisibleArea stores the part
 * of the item that is actually seen, and GetSnapshot uses it to cut a centred rectangle of the
 * current frame. Update sizes both buttons to msUtility's row height and pins them to the bottom
 * edge.
 */
using UnityEngine;

// The device camera on a widget: Play, Pause and Stop the camera texture; the snapshot button
// raises onSnapshotCallback, the delete button onDeleteSnapshotCallback; GetSnapshot copies the
// frame (cropped to the visible area).
public class syvelinGui3dCameraSnapshotProController : syvelinGui3dBaseProController, syvelinIGui3dCameraSnapshotProController
{
	WebCamTexture _camera;
	Vector2 _visibleArea;
	syvelinIGui3dButtonProController _snapshot;
	syvelinIGui3dButtonProController _delete;

	public ESyvelinCameraSnapshotMode snapshotMode { get; set; }
	public bool isBackgroundTrasparent { get; set; }
	public bool isInPlay { get { return _camera != null && _camera.isPlaying; } }
	public WebCamTexture cameraTexture { get { return _camera; } }
	public syvelinGui3dCameraSnapshotProEvent onSnapshotCallback { get; set; }
	public syvelinGui3dCameraSnapshotProEvent onDeleteSnapshotCallback { get; set; }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		// Asks for a 640x480 camera texture, and the camera need not deliver exactly that size.
		_camera = new WebCamTexture(640, 480);
		_snapshot = Button("_snapshot");
		_snapshot.onClickedCallback += (syvelinIGui3dButtonProController sender) => { if (onSnapshotCallback != null) onSnapshotCallback(this); };
		_delete = Button("_delete");
		_delete.onClickedCallback += (syvelinIGui3dButtonProController sender) => { if (onDeleteSnapshotCallback != null) onDeleteSnapshotCallback(this); };
		// The two buttons follow the item's layer so the same camera renders them.
		_item.onLayerChangedCallback += (GameObject o, int previous) => { _snapshot.item.layer = _delete.item.layer = o.layer; };
	}

	/// <summary>
	/// Creates a button parented to the item with an empty label; its name can be used to tell the
	/// two buttons apart.
	/// </summary>
	syvelinIGui3dButtonProController Button(string name)
	{
		syvelinIGui3dButtonProController button = syvelin.Unity.Gui.System.CreateButton();
		button.item.name = name;
		button.item.transform.parent = _item.transform;
		button.text.text = string.Empty;
		return button;
	}

	public void setVisibleArea(Vector2 area)
	{
		_visibleArea = area;
	}

	public void Play()
	{
		_camera.Play();
		// Assigning the texture on every Play keeps the mesh showing the camera after a Stop.
		_item.mesh.texture = _camera;
	}

	public void Pause()
	{
		_camera.Pause();
	}

	public void Stop()
	{
		_camera.Stop();
	}

	public Texture2D GetSnapshot(bool crop)
	{
		int w = _camera.width, h = _camera.height;
		// The crop needs a positive item size and a positive visible area; otherwise the whole
		// frame is copied.
		if (crop && _item.size.x > 0 && _item.size.y > 0 && _visibleArea.x > 0 && _visibleArea.y > 0)
		{
			// Each side shrinks by visible/item, capped at 1: a 640x480 frame, an item 2x1.5 and a
			// visible area 1x1.5 give w 320 and h 480.
			w = Mathf.Max(1, Mathf.RoundToInt(w * Mathf.Min(1f, _visibleArea.x / _item.size.x)));
			h = Mathf.Max(1, Mathf.RoundToInt(h * Mathf.Min(1f, _visibleArea.y / _item.size.y)));
		}
		Texture2D snapshot = new Texture2D(w, h);
		Color32[] frame = _camera.GetPixels32();
		Color32[] pixels = new Color32[w * h];
		// The crop is centred: in that example x0 is (640-320)/2 = 160 and y0 is 0.
		int x0 = (_camera.width - w) / 2, y0 = (_camera.height - h) / 2;
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				pixels[y * w + x] = frame[(y0 + y) * _camera.width + x0 + x];
		snapshot.SetPixels32(pixels);
		// Apply uploads the pixels so the returned texture can be drawn.
		snapshot.Apply();
		return snapshot;
	}

	public override void Update()
	{
		base.Update();
		// The buttons are squares with a side of one row height.
		float side = msUtility.CalculateHeightRow();
		_snapshot.item.size = _delete.item.size = new Vector3(side, side, 0);
		// Item y runs downward from the top left, so -(height-side) puts a button on the bottom
		// row; the snapshot button is centred across and the delete button sits at the right edge.
		_snapshot.item.transform.localPosition = new Vector3((_item.size.x - side) / 2f, -(_item.size.y - side), -0.001f);
		_delete.item.transform.localPosition = new Vector3(_item.size.x - side, -(_item.size.y - side), -0.001f);
	}
}
