using UnityEngine;

// Shared part of the rows whose tap opens a page (clima, check-in, form, irrigation): the base
// row with the node's icon on its right (the whole row in the map style). A tap on the row or
// the icon opens the page; in a timer or edit mode it raises onClickComponentCallback instead.
public abstract class syvelinGui3dEveRowPageProController : syvelinIGui3dBaseController
{
	protected syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
	private syvelinIGui3dButtonProController _icon;
	private IconModel _iconModel;
	private bool _isTimerMode = false;
	private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;

	public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }
	public syvelinIGui3dItem item { get { return _baseItem.item; } }
	public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
	public float zHeight { get { return _baseItem.zHeight; } }

	public bool isArrowSubMenuVisible
	{
		get { return _baseItem.isArrowSubMenuVisible; }
		set { _baseItem.isArrowSubMenuVisible = value; }
	}

	public bool isTimerMode
	{
		get { return _isTimerMode; }
		set { _isTimerMode = value; }
	}

	public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
	{
		get { return _onClickComponentCallback; }
		set { _onClickComponentCallback = value; }
	}

	public virtual void onAwake(MonoBehaviour behaviour)
	{
		_baseItem.onAwake(behaviour);
		item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { _icon.item.layer = oObj.layer; };
		item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
		item.onTransparencyCallback += (float transparency) => { _icon.item.transparency = transparency; };
		_baseItem.onClickedCallback += (syvelinIGui3dEveRowProController sender) => { clicked(); };

		_icon = syvelin.Unity.Gui.System.CreateButton();
		_icon.item.name = "_icon";
		_icon.item.transform.parent = item.transform;
		_icon.text.text = string.Empty;
		_icon.text.Update();
		_icon.item.mesh.texture = null;
		_icon.item.mesh.color = Color.clear;
		_icon.onClickedCallback += (syvelinIGui3dButtonProController sender) => { clicked(); };
	}

	public virtual void onDestroy()
	{
		_baseItem.onDestroy();
	}

	public virtual void Update()
	{
		_baseItem.Update();
		update_presentation();
	}

	public void SetIcon(IconModel icon)
	{
		_iconModel = icon;
		update_presentation();
	}

	// the page the row opens
	protected abstract void open();

	private void clicked()
	{
		if (_isTimerMode)
		{
			if (_onClickComponentCallback != null)
				_onClickComponentCallback();
		}
		else
			open();
	}

	private void update_presentation()
	{
		if (_icon == null)
			return;

		if (_iconModel != null)
		{
			_icon.item.mesh.texture = _iconModel.Icon;
			_icon.item.mesh.textureSize = _iconModel.IconTextureSize;
			_icon.item.mesh.textureOffset = _iconModel.IconTextureOffset;
			_icon.item.mesh.color = _iconModel.IconTextureColor;
		}

		// a row high square on the right of the row, or the whole item in the map style
		Vector3 size = item.size;
		if (item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle && !_baseItem.isMapStyle)
		{
			float side = Mathf.Min(size.x, size.y);
			float right = _baseItem.isArrowSubMenuVisible ? side : 0;
			_icon.item.size = new Vector3(side, side);
			_icon.item.transform.localPosition = new Vector3(size.x - side - right, 0, _baseItem.zHeight - 0.001f);
		}
		else
		{
			_icon.item.size = size;
			_icon.item.transform.localPosition = new Vector3(0, 0, _baseItem.zHeight - 0.001f);
		}
		_icon.item.mesh.scale = msUtility.CalculateScale(_icon.item.size, 0.6f);
		_icon.item.mesh.Update();
	}
}
