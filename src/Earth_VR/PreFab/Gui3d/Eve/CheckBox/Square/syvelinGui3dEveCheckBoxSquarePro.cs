using UnityEngine;
using syvelin.Unity.Gui;



public class syvelinGui3dEveCheckBoxSquareProController : syvelinIGui3dEveCheckBoxSquareProController, syvelinIGui3dBaseController
{
	// event handling
	syvelinGui3dEveCheckBoxSquareProControllerEvent _onFlagValueChange = null;

	// Gui3d items
	syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
	syvelinIGui3dImageProController _checkmark;
	syvelinIGui3dImageProController _icon;
	syvelinIGui3dTextProController _text;



	bool _enableText = true;
	float _zHeight = 0;



	//// syvelinIGui3dBaseController ////

	// initialize member variables
	public syvelinGui3dEveCheckBoxSquareProController()
	{
	}

	// read only access to _item
	public syvelinIGui3dItem item
	{
		get
		{
			return _base.item;
		}
	}

	public syvelinIGui3dMeshText text
	{
		get
		{
			return _base.text;
		}
	}

	// get only access to _zHeight
	public float zHeight
	{
		get
		{
			// Offset is added to the button's own height; before onAwake it is 0. Example: base
			// 0.01 → _zHeight 0.009 → result 0.019.
			return _base.zHeight + _zHeight;
		}
	}

	// update called every frame
	public void Update()
	{
		// update_presentation dereferences the child items, so this needs onAwake to have run
		// first.
		_base.Update();
		update_presentation();
	}



	//// syvelinIGui3dEveCheckBoxSquareProController ////

	// get set access to the text enable flag
	public bool enableText
	{
		get
		{
			return _enableText;
		}
		// Layout is not rebuilt here; the change shows on the next Update, size or screen change.
		set
		{
			_enableText = value;
		}
	}

	// get set access to the checked state
	public bool value
	{
		get
		{
			return _base.selected;
		}
		set
		{
			// _checkmark must already exist (after onAwake). The event fires on every set, even if
			// the state is unchanged.
			_base.selected = value;
			if (_base.selected)
			{
				_checkmark.image = IconModel.SwitchOnIcon.IconSelected;
				_checkmark.imageTextureSize = IconModel.SwitchOnIcon.IconSelectedTextureSize;
				_checkmark.imageTextureOffset = IconModel.SwitchOnIcon.IconSelectedTextureOffset;
				if (_onFlagValueChange != null)
				{
					_onFlagValueChange(this);
				}
			}
			else
			{
				_checkmark.image = IconModel.SwitchOnIcon.Icon;
				_checkmark.imageTextureSize = IconModel.SwitchOnIcon.IconTextureSize;
				_checkmark.imageTextureOffset = IconModel.SwitchOnIcon.IconTextureOffset;
				if (_onFlagValueChange != null)
				{
					_onFlagValueChange(this);
				}
			}
		}
	}

	public syvelinGui3dEveCheckBoxSquareProControllerEvent onFlagValueChange
	{
		get
		{
			return _onFlagValueChange;
		}
		set
		{
			_onFlagValueChange = value;
		}
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded
	/// </summary>
	public void onAwake(MonoBehaviour behaviour)
	{
		//// Gui3d items ////
		_base.onAwake(behaviour);

		// The handler is empty; the checkmark image follows only the selection state.
		_base.onGfxStateCallback += new syvelinGui3dButtonProGfxEvent(onGfxState);

		// prepare _item
		_base.item.mesh.texture = null;
		// The button's own label stays empty; the caption is drawn by _text.
		_base.text.text = string.Empty;
		_base.text.Update();

		// register at _item to get informed about certain item state changes
		item.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
		item.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
		item.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);
		item.onTransparencyCallback += new syvelinOnTransparencyCallback(onTransparencyChanged);

		// prepare _base
		_base.toggle = true;
		// This mirrors the value setter, so clicks and code update the checkmark image and raise
		// the event the same way.
		_base.onClickedCallback += new syvelinGui3dButtonProEvent(delegate (syvelinIGui3dButtonProController sender) 
		{
			if (sender.selected)
			{
				_checkmark.image = IconModel.SwitchOnIcon.IconSelected;
				_checkmark.imageTextureSize = IconModel.SwitchOnIcon.IconSelectedTextureSize;
				_checkmark.imageTextureOffset = IconModel.SwitchOnIcon.IconSelectedTextureOffset;
				if (_onFlagValueChange != null)
				{
					_onFlagValueChange(this);
				}
			}
			else
			{
				_checkmark.image = IconModel.SwitchOnIcon.Icon;
				_checkmark.imageTextureSize = IconModel.SwitchOnIcon.IconTextureSize;
				_checkmark.imageTextureOffset = IconModel.SwitchOnIcon.IconTextureOffset;
				if (_onFlagValueChange != null)
				{
					_onFlagValueChange(this);
				}
			}
		});

		// prepare text
		text.anchor = TextAnchor.MiddleLeft;
		text.Update();
		
		// calculate the _zHeight
		Vector3 v = Vector3.zero;
		// Derived from the button's height at this moment; stored only at the end of onAwake.
		v.z = _base.zHeight - 0.001f;

		//// _checkmark ////
		_checkmark = syvelin.Unity.Gui.System.CreateImage();

		// set the name of the _checkmark item
		_checkmark.item.name = "_checkmark";

		// reparent the _checkmark
		_checkmark.item.transform.parent = _base.item.transform;

		// prepare _checkmark icon
		_checkmark.image = IconModel.SwitchOnIcon.Icon;
		_checkmark.imageTextureSize = IconModel.SwitchOnIcon.IconTextureSize;
		_checkmark.imageTextureOffset = IconModel.SwitchOnIcon.IconTextureOffset;
		_checkmark.imageColor = Color.white;
		_checkmark.text.text = string.Empty;
		_checkmark.letterBox = true;
		_checkmark.text.Update();
		_checkmark.item.isInteractive = false;
		_checkmark.Update();

		//// _icon ////
		_icon = syvelin.Unity.Gui.System.CreateImage();

		// set the name of the _icon item
		_icon.item.name = "_icon";

		// reparent the _icon
		_icon.item.transform.parent = _base.item.transform;

		// prepare _icon icon
		_icon.image = null;
		_icon.imageColor = Color.white;
		_icon.text.text = string.Empty;
		_icon.letterBox = true;
		_icon.text.Update();
		_icon.item.isInteractive = false;
		_icon.Update();

		//// _text ////
		_text = syvelin.Unity.Gui.System.CreateText();

		// set the name of the _text item
		_text.item.name = "_text";

		// reparent the _text
		_text.item.transform.parent = _base.item.transform;

		// prepare _text
		_text.text.text = "test";
		_text.editable = false;
		_text.text.Update();
		_text.item.isInteractive = false;
		_text.text.eOverflow = syvelinGui3dMeshText.EOverFlow.AddNewLineWithoutBreak;
		_text.text.anchor = TextAnchor.UpperCenter;
		_text.text.alignment = TextAlignment.Center;
		_text.Update();
		
		// finish
		_zHeight = v.z;
	}

	/// <summary>
	/// OnDestroy is called when the MonoBehaviour will be destroyed
	/// </summary>
	public void onDestroy()
	{
		_base.onDestroy();
	}

	/// <summary>
	/// Invoked after the screen size has changed
	/// </summary>
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}

	/// <summary>
	/// Invoked after the layer has changed
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		// Children follow the parent's layer so they render with it.
		_checkmark.item.layer = oObj.layer;
		_icon.item.layer = oObj.layer;
		_text.item.layer = oObj.layer;
	}

	/// <summary>
	/// Invoked after the size has changed
	/// </summary>
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}

	/// <summary>
	/// Invoked after the transparency has changed
	/// </summary>
	private void onTransparencyChanged(float transparency)
	{
		// Children take the parent's transparency so the whole control fades together.
		_checkmark.item.transparency = transparency;
		_icon.item.transparency = transparency;
		_text.item.transparency = transparency;
	}

	/// <summary>
	/// Invoked after a _gfx change (on button interface)
	/// </summary>
	private void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
	{
	}
		
	/// <summary>
	/// update the presentation
	/// </summary>
	private void update_presentation()
	{
		//// _text ////
		if (enableText)
		{
			// The caption takes the bottom third. Example: base y 0.3 → caption y 0.1 at local y
			// -(0.3-0.1) = -0.2.
			_text.item.size = new Vector3(_base.item.size.x, _base.item.size.y / 3);
			_text.item.transform.localPosition = new Vector3(0.0f, -(_base.item.size.y - _text.item.size.y), -0.001f);
			_text.text.fontSize = msUtility.CalculateFontSize((Vector2)_text.item.size, msUtility.EFontSize.medium, 1f);
			_text.text.Update();
			// If the measured text is taller than its box, it falls back to the small font size
			// once.
			if (_text.text.textBounds.size.y > _text.item.size.y)
			{
				_text.text.fontSize = msUtility.CalculateFontSize((Vector2)_text.item.size, msUtility.EFontSize.small, 1f);
				_text.text.Update();
			}					
		}

		//// _checkmark ////
		// adapt the _checkmark size
		_checkmark.item.size = new Vector3(msUtility.CalculateHeightRow(0f) / 1.5f, msUtility.CalculateHeightRow(0f) / 1.5f);

		// adapt _checkmark position
		if (enableText)
		{
			// Right-aligned, with its local y one checkmark height above the caption's local y.
			_checkmark.item.transform.localPosition = new Vector3(_base.item.size.x - _checkmark.item.size.x, _text.item.transform.localPosition.y + _checkmark.item.size.y, -0.005f);
		}
		else
		{
			_checkmark.item.transform.localPosition = new Vector3(_base.item.size.x - _checkmark.item.size.x, -(_base.item.size.y - _checkmark.item.size.y), -0.005f);
		}

		//// _icon ////
		// adapt the _icon size
		if (enableText)
		{
			// The icon fills the area above the caption; without text it takes the full button.
			_icon.item.size = new Vector3(_base.item.size.x, _base.item.size.y - _text.item.size.y);
		}
		else
		{
			_icon.item.size = new Vector3(_base.item.size.x, _base.item.size.y);
		}

		// adapt _icon position
		_icon.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.001f);
	}

	public void setText(string text)
	{
		// The font size depends on the measured text bounds, so layout is recomputed after each
		// new caption.
		_text.text.text = text;
		_text.text.Update();
		update_presentation();
	}

	public void setIcon(IconModel icon)
	{
		// Set the image only if the icon was preset
		if (icon != null)
		{
			_icon.image = icon.Icon;
			_icon.imageTextureSize = icon.IconTextureSize;
			_icon.imageTextureOffset = icon.IconTextureOffset;
			_icon.imageColor = icon.IconTextureColor;
			_icon.item.mesh.Update();
		}
	}

}
