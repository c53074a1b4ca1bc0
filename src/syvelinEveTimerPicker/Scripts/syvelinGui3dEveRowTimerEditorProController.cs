/*
 * Extends an event-list row with one button child and lays that button out over the row. onAwake
 * must run first: it sets up the wrapped row controller, hooks its screen, layer, size and
 * transparency notifications, and creates the button under the row's transform, since later
 * layout, state and icon calls all dereference that button. Each notification, Update call and
 * real change of IsHide or IsDisable leads to update_presentation. That method sizes and places
 * the button by the row's visual style, then copies the hide, disable and transparency state onto
 * it. A click on the button goes to one of two callbacks, chosen by isTimerMode at click time.
 */
using UnityEngine;
using System.Collections.Generic;

using syvelin.Unity;

public class syvelinGui3dEveRowTimerEditorProController : syvelinIGui3dEveRowTimerEditorProController, syvelinIGui3dBaseController {
	
	/// <summary>
	/// Row this controller wraps; item, text and the hide/disable flags are forwarded to it, and
	/// its size and visual style drive the button layout.
	/// </summary>
	syvelinGui3dEveRowProController	_baseItem = new syvelinGui3dEveRowProController();
	
	syvelinIGui3dButtonProController	_timerEditorButton;

	IconModel						_chartIcon;
	
	syvelinGui3dEveRowTimerEditorProEvent 		_onTimerButtonClick;
	syvelinGui3dEveRowChildComponentProEvent	_onClickComponentCallback;

	/// <summary>
	/// Depth offset of the button in front of the row; onAwake sets it to -0.001 and zHeight
	/// exposes it.
	/// </summary>
	float 			_zHeight = 0.0f;
	bool			_isHide = false;
	bool			_isDisable = false;
	bool			_isTimerMode = false;


	public syvelinGui3dEveRowTimerEditorProEvent onTimerButtonClick
	{
		get 
		{
			return _onTimerButtonClick;
		}
		set
		{
			_onTimerButtonClick = value;
		}
	}

	public syvelinGui3dEveRowChildComponentProEvent	onClickComponentCallback
	{
		get 
		{
			return _onClickComponentCallback;
		}
		set
		{
			_onClickComponentCallback = value;
		}
	}


	public syvelinGui3dEveRowProController baseItemRow
	{
		get 
		{
			return _baseItem;
		}
	}
	
	public syvelinIGui3dItem item
	{
		get 
		{
			return _baseItem.item;
		}
	}

	public syvelinIGui3dMeshText text
	{
		get 
		{
			return _baseItem.text;
		}
	}
	
	public float zHeight
	{
		get 
		{
			return _zHeight;
		}
	}
	
	public void Update()
	{
		update_presentation();
	}

	public bool IsHide
	{
		get
		{
			return _isHide;
		}
		set 
		{
			// Only a real change reaches the row and re-runs the layout; assigning the current
			// value again does nothing.
			if (_isHide != value)
			{
				_isHide = value;
				_baseItem.IsHide = value;
				
				update_presentation();
			}
		}
	}
	
	public bool IsDisable
	{
		get
		{
			return _isDisable;
		}
		set 
		{
			// Same pattern as IsHide: unchanged values are ignored, otherwise the row is updated
			// and the button's interactivity and transparency are recomputed.
			if (_isDisable != value)
			{
				_isDisable = value;
				_baseItem.IsDisable = value;

				update_presentation();
			}
		}
	}

	/// <summary>
	/// Only stored here; the click handler reads it on every click, so switching it redirects the
	/// next click without re-binding anything.
	/// </summary>
	public bool isTimerMode
	{
		get 
		{
			return _isTimerMode;
		}
		set
		{
			_isTimerMode = value;
		}
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		_baseItem.onAwake(behaviour);
	
		_baseItem.item.onScreenChangedCallback += onScreenChanged;
		_baseItem.item.onLayerChangedCallback += onLayerChanged;
		_baseItem.item.onSizeChangedCallback += onSizeChanged;
		_baseItem.item.onTransparencyCallback += onTransparencyChanged;

		_baseItem.text.anchor = TextAnchor.MiddleLeft;
		
		_baseItem.item.mesh.textureSize = new Vector2(1.0f, 2.0f);
	
		Vector3 offset = new Vector3(0.0f, 0.0f, -0.001f);
		
		_timerEditorButton = syvelin.Unity.Gui.System.CreateButton();
		_timerEditorButton.item.gameObject.transform.parent = _baseItem.item.transform;
		_timerEditorButton.text.text = string.Empty;
		
		_timerEditorButton.onGfxStateCallback =
			(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
		{
		};
		
		// Outside timer mode the click reports this controller through onTimerButtonClick; in
		// timer mode it calls onClickComponentCallback with no argument. A null callback is
		// skipped without error.
		_timerEditorButton.onClickedCallback +=
			(syvelinIGui3dButtonProController sender) =>
		{
			if(!_isTimerMode){
				if (_onTimerButtonClick != null)
				{
					_onTimerButtonClick(this);
				}	
			}
			else{		
				if (_onClickComponentCallback != null)
				{
					_onClickComponentCallback();
				}
			}
		};
		
		_zHeight = offset.z;

	}

	public void onDestroy()
	{
		_baseItem.onDestroy();
	}
	
	void onScreenChanged(float w, float h)
	{
		update_presentation();
	}
	
	/// <summary>
	/// Uses the layer of the object that changed, not previousLayer, so the button and the row move
	/// to the new layer together.
	/// </summary>
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
		_timerEditorButton.item.layer = oObj.layer;			
		_baseItem.item.layer = oObj.layer;
	}
	
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	
	/// <summary>
	/// When disabled, the incoming transparency is inverted and damped by the skin's disableFactor,
	/// e.g. 0.2 with disableFactor 0.5 gives (1 - 0.2) * (1 - 0.5) = 0.4; when enabled it is passed
	/// on as is.
	/// </summary>
	void onTransparencyChanged(float transparency)
	{
		if (_isDisable)
		{
			_timerEditorButton.item.transparency = (1.0f - transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
		}
		else
		{
			_timerEditorButton.item.transparency = transparency;
		}
	}


	void update_presentation()
	{
		switch(_baseItem.item.eVisualStyle)
		{
			// Row style: the button gets a component size derived from the row width and sits at
			// the row's right end (x = row width minus button width), shifted vertically by half
			// the height difference, 0.001 in front of the row's z.
			case syvelinGui3dItem.EVisualStyle.RowStyle:
			{
			
				Vector3 currentSize = _baseItem.item.size;
				
	
				_timerEditorButton.item.size = msUtility.CalculateComponentSize(currentSize.x, 1);
				
				_timerEditorButton.item.gameObject.transform.localPosition = new Vector3(	currentSize.x - _timerEditorButton.item.size.x,
					-currentSize.y / 2.0f + _timerEditorButton.item.size.y / 2.0f, 
					_baseItem.item.transform.localPosition.z - 0.001f);
			
				_timerEditorButton.item.mesh.scale = msUtility.CalculateScale(_timerEditorButton.item.size, 0.75f);
				_timerEditorButton.item.mesh.Update();
			
				// The text offset and the button width, together with the row width, go to
				// TextOverFlowScale so the row's text scale accounts for the room the button
				// takes.
				List<float> offsetList = new List<float>();
				offsetList.Add(_baseItem.text.offset.x);
				offsetList.Add(_timerEditorButton.item.size.x);
		
				_baseItem.overflowScale = msUtility.TextOverFlowScale(offsetList, _baseItem.item.size.x);

				_baseItem.text.Update();
			
		
		}
		break;
		
		// Icon style: the button takes the full row size, so both centring terms are zero and it
		// covers the row exactly, 0.001 in front.
		case syvelinGui3dItem.EVisualStyle.IconStyle:
		{
			Vector3 currentSize = _baseItem.item.size;
		
		
			_timerEditorButton.item.size = currentSize;
		
			_timerEditorButton.item.gameObject.transform.localPosition = new Vector3(	(currentSize.x - _timerEditorButton.item.size.x) / 2.0f,
				-(currentSize.y - _timerEditorButton.item.size.y) / 2.0f,
				_baseItem.item.transform.localPosition.z - 0.001f);
		
			_timerEditorButton.item.mesh.scale = msUtility.CalculateScale(_timerEditorButton.item.size, 0.75f);
			_timerEditorButton.item.mesh.Update();
		}
		break;
		
		// Summary style leaves the button's size and position as they were.
		case syvelinGui3dItem.EVisualStyle.SummaryStyle:
		{
		}
		break;
		}
		
		// Hide and disable state are applied after the layout in every style, including summary.
		if (_isHide)
		{
			_timerEditorButton.item.mesh.isTrasparent = true;
		}
		else
		{
			_timerEditorButton.item.mesh.isTrasparent = false;
		}
		
		// Disabling also makes the button non-interactive; its transparency comes from the row's
		// current transparency by the same formula as onTransparencyChanged.
		if (_isDisable)
		{
			_timerEditorButton.item.transparency = (1.0f - _baseItem.item.transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
			_timerEditorButton.item.isInteractive = false;
		}
		else
		{
			_timerEditorButton.item.transparency = _baseItem.item.transparency;
			_timerEditorButton.item.isInteractive = true;
		}
	}

	/// <summary>
	/// A null icon is stored, but the button keeps its current texture, size, offset and colour.
	/// </summary>
	public void SetIcon(IconModel icon)
	{
		_chartIcon = icon;

		if (icon != null)
		{
			_timerEditorButton.item.mesh.texture = _chartIcon.Icon;
			_timerEditorButton.item.mesh.textureSize = _chartIcon.IconTextureSize;
			_timerEditorButton.item.mesh.textureOffset = _chartIcon.IconTextureOffset;
			_timerEditorButton.item.mesh.color = _chartIcon.IconTextureColor;
	
			_timerEditorButton.item.mesh.Update();
		}
	}
}
