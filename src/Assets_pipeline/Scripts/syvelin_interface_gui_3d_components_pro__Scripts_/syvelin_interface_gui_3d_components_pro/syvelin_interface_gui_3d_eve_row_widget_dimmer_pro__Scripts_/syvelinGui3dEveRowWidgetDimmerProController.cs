/*
 * Drives a dimmer row widget: a base row item with three children parented under it, an on/off
 * switch button, a slider and a value text. onAwake must run before anything else, because it
 * creates those children and nearly every other member dereferences them. update_presentation lays
 * the children out for the row, icon or summary visual style. It runs from Update, from the
 * property setters and from the base item's screen and size callbacks. A long press on the switch
 * in map style expands an icon into a summary on the overlay layer, and the overlay's close
 * handler shrinks it back. A long press on the slider handle in row style opens a numeric pad that
 * writes into the slider.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dEveRowWidgetDimmerProController : syvelinIGui3dEveRowWidgetDimmerProController, syvelinIGui3dBaseController
{
#region Private Variables
	/// <summary>
	/// Created eagerly so that onAwake can hand it the behaviour; its item is the parent transform
	/// and the layout reference for every child.
	/// </summary>
	private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
	/// <summary>
	/// Both icons start non-null, but SetIcon can store null, and the null checks elsewhere then
	/// leave the switch mesh as it is.
	/// </summary>
	private IconModel _iconOn = new IconModel();
	private IconModel _iconOff = new IconModel();
	private syvelinIGui3dButtonProController _switch;
	private syvelinIGui3dSliderProController oSlider;
	private syvelinIGui3dTextProController _textValue;
	private syvelinIGui3dEveNumericPadProController _numericPad;
	/// <summary>
	/// True while an expanded summary sits on the overlay layer; in summary style the switch is
	/// reactivated only while this is set.
	/// </summary>
	private bool _editMode = false;
	private bool _isHide = false;
	private bool _isDisable = false;
	/// <summary>
	/// In timer mode, switch clicks go to onClickComponentCallback instead of toggling, and slider
	/// releases are not reported.
	/// </summary>
	private bool _isTimerMode = false;
	private int _digits = 0;
	private EGfxSwitchMode _switchMode;
	private float _zHeight = 0f;
	/// <summary>
	/// Local z that update_presentation applies to an open numeric pad in every style.
	/// </summary>
	private float _zHeigthNumericPad = -0.05f;
	private string _suffix = string.Empty;
	/// <summary>
	/// Holds the authoritative on/off state; each click copies it onto the button's selected flag.
	/// </summary>
	private bool _switchState;
	private syvelinIGui3dEveRowWidgetDimmerProEvent _onSwitchValueChangeCallback;
	private syvelinIGui3dEveRowWidgetDimmerProEvent _onSliderValueChangeCallback;
	private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
	private syvelinGui3dEveRowProEvent _onClickedCallback;
	private syvelinIGui3dEveRowWidgetDimmerProEvent _onBuildTimerInterface;
#endregion
#region Overlay LayerEvent
	/// <summary>
	/// Passed to ShowOverlayCamera when a long press expands the icon, so that closing the overlay
	/// collapses the summary back.
	/// </summary>
	private OverlayLayerEvent _onCloseSliderMode;
#endregion
#region Public Method
	/// <summary>
	/// Returns the off icon first and the on icon second, the same order SetIcon takes.
	/// </summary>
	public List<IconModel> GetIcons()
	{
		return new List<IconModel>
		{
			_iconOff,
			_iconOn
		};
	}
#endregion
#region Public Properties
	/// <summary>
	/// Acts only when the value changes: it forwards to the base row and relays out, where hiding
	/// makes the switch mesh transparent.
	/// </summary>
	public bool IsHide
	{
		set
		{
			if(_isHide != value)
			{
				_isHide = value;
				_baseItem.IsHide = value;
				update_presentation();
			}
		}
		get { return _isHide; }
	}
	public bool IsDisable
	{
		set
		{
			if(_isDisable != value)
			{
				_isDisable = value;
				_baseItem.IsDisable = value;
				update_presentation();
			}
		}
		get { return _isDisable; }
	}
	/// <summary>
	/// Needs onAwake to have run, since it dereferences the slider handle; timer mode makes that
	/// handle non-interactive.
	/// </summary>
	public bool isTimerMode
	{
		set
		{
			_isTimerMode = value;
			oSlider.handler.item.isInteractive = !value;
		}
		get { return _isTimerMode; }
	}
	public float zHeigthNumericPad
	{
		set
		{
			_zHeigthNumericPad = value;
			update_presentation();
		}
		get { return _zHeigthNumericPad; }
	}
	/// <summary>
	/// Read only by SetSliderValue, so a new suffix shows up on the next SetSliderValue call.
	/// </summary>
	public string suffix
	{
		set
		{
			_suffix = value;
		}
		get { return _suffix; }
	}
	public int digits
	{
		set
		{
			_digits = value;
		}
		get { return _digits; }
	}
	/// <summary>
	/// min, max and step pass straight through to the slider created in onAwake.
	/// </summary>
	public float min
	{
		set
		{
			oSlider.min = value;
		}
		get { return oSlider.min; }
	}
	public float max
	{
		set
		{
			oSlider.max = value;
		}
		get { return oSlider.max; }
	}
	public float step
	{
		set
		{
			oSlider.step = value;
		}
		get { return oSlider.step; }
	}
	public float sliderValue
	{
		get { return oSlider.value; }
	}
	public syvelinIGui3dMeshText switchText
	{
		get { return _switch.text; }
	}
	/// <summary>
	/// Decides how a click changes _switchState: SendOnOn toggles it, SendOnlyOff forces false,
	/// SendOnlyOn forces true, and any other value leaves it unchanged.
	/// </summary>
	public EGfxSwitchMode switchMode
	{
		set
		{
			_switchMode = value;
		}
		get { return _switchMode; }
	}
	public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }
	public syvelinIGui3dItem item { get { return _baseItem.item; } }
	public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
	public float zHeight { get { return _zHeight; } }
	public bool isFeedbackBarVisible
	{
		set
		{
			_baseItem.isFeedbackBarVisible = value;
		}
		get { return _baseItem.isFeedbackBarVisible; }
	}
	public bool isArrowSubMenuVisible
	{
		set
		{
			_baseItem.isArrowSubMenuVisible = value;
		}
		get { return _baseItem.isArrowSubMenuVisible; }
	}
	public syvelinIGui3dEveRowWidgetDimmerProEvent onSwitchValueChangeCallback
	{
		set
		{
			_onSwitchValueChangeCallback = value;
		}
		get { return _onSwitchValueChangeCallback; }
	}
	public syvelinIGui3dEveRowWidgetDimmerProEvent onSliderValueChangeCallback
	{
		set
		{
			_onSliderValueChangeCallback = value;
		}
		get { return _onSliderValueChangeCallback; }
	}
	public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
	{
		set
		{
			_onClickComponentCallback = value;
		}
		get { return _onClickComponentCallback; }
	}
	public syvelinGui3dEveRowProEvent onClickedCallback
	{
		set
		{
			_onClickedCallback = value;
		}
		get { return _onClickedCallback; }
	}
	public syvelinIGui3dEveRowWidgetDimmerProEvent onBuildTimerInterface
	{
		set
		{
			_onBuildTimerInterface = value;
		}
		get { return _onBuildTimerInterface; }
	}
#endregion
#region Life Cycle Method
	/// <summary>
	/// Runs a full relayout on every call.
	/// </summary>
	public void Update()
	{
		update_presentation();
	}
#endregion
#region Create Life Cycle Method
	/// <summary>
	/// Starts the base row first so that its item exists before the callbacks are hooked and the
	/// children are parented to it.
	/// </summary>
	public void onAwake(MonoBehaviour behaviour)
	{
		_baseItem.onAwake(behaviour);
		
		_baseItem.item.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
		_baseItem.item.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
		_baseItem.item.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);
		_baseItem.item.onTransparencyCallback += new syvelinOnTransparencyCallback(onTransparencyChanged);
		
		_onCloseSliderMode += delegate()
		{
			// Collapses only a summary outside timer mode; any other state makes closing the
			// overlay a no-op.
			if(isTimerMode || _baseItem.item.eVisualStyle != syvelinGui3dItem.EVisualStyle.SummaryStyle)
				return;
			
			_baseItem.item.layer = syvelin.Unity.Gui.System.mainLayerID;
			syvelin.Unity.Gui.System.ShowOverlayCamera(false,false);
			//transform in IconStyle
			//We calculate the new position in base of the Right side boundary and top side boundary of the current size
			Vector3 newPosition = _baseItem.item.transform.position;
			// Moves the reference point from the item's centre to its corner at +x and -y, scaled
			// by lossyScale, so that corner stays fixed across the resize.
			newPosition.y = (float)(newPosition.y - ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y));
			newPosition.x = (float)(newPosition.x + ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x));
			
			// Dividing the width by 3 undoes the ×3 of the expansion. Example with scale 1: width
			// 3 at centre x 0 gives corner x 1.5, new width 1 and new centre x 1.0; z moves +0.1
			// to reverse the -0.1 of the expansion.
			_baseItem.item.size = new Vector3( _baseItem.item.size.x / 3, _baseItem.item.size.y );
			_baseItem.item.transform.position = new Vector3(newPosition.x - ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), newPosition.y + ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z + 0.1f);
			
			_baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			
			_editMode = false;
			update_presentation();
		};
	
		// Its z of -0.001 becomes the switch's local depth and the value reported by zHeight.
		Vector3 newVec3;
		
		{
			newVec3 = new Vector3(0f, 0f, -0.001f);
		
			_switch = syvelin.Unity.Gui.System.CreateButton();
			_switch.item.name = "_switch";
			_switch.item.gameObject.transform.parent = _baseItem.item.transform;
			_switch.item.gameObject.transform.localPosition = new Vector3(_switch.item.gameObject.transform.localPosition.x, _switch.item.gameObject.transform.localPosition.y, newVec3.z);
			_switch.text.text = string.Empty;
			_switch.toggle = true;
			_switch.item.selectable.parentNotify = true;
			
			// On every graphics state change outside timer mode, it repaints the switch with the
			// on or off icon matching its selected flag.
			_switch.onGfxStateCallback = delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
			{
				if(!isTimerMode)
				{
					if(sender.selected)
					{
						//ON
						if(_iconOn != null)
						{
							_switch.item.mesh.texture = _iconOn.Icon;
							_switch.item.mesh.textureSize = _iconOn.IconTextureSize;
							_switch.item.mesh.textureOffset = _iconOn.IconTextureOffset;
							_switch.item.mesh.color = _iconOn.IconTextureColor;
							_switch.item.mesh.Update();
						}
					}
					else
					{
						//OFF
						if(_iconOff != null)
						{
							_switch.item.mesh.texture = _iconOff.Icon;
							_switch.item.mesh.textureSize = _iconOff.IconTextureSize;
							_switch.item.mesh.textureOffset = _iconOff.IconTextureOffset;
							_switch.item.mesh.color = _iconOff.IconTextureColor;
							_switch.item.mesh.Update();
						}
					}
				}
			};
			
			_switch.longDown = true;
			
			_switch.onLongDownCallback += new syvelinGui3dButtonProEvent(delegate(syvelinIGui3dButtonProController sender)
			{
				// Expansion happens only outside timer mode, in map style, from icon style. Timer
				// mode or map style without an icon instead forwards to onClickComponentCallback,
				// but only in map style.
				if(!isTimerMode && _baseItem.isMapStyle)
				{
					//Check if is in iconstyle and start to summary style
					if(_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.IconStyle)
					{
						//transform in summaryStyle
						//We calculate the new position in base of the Right side boundary and top side boundary of the current size
						Vector3 newPosition = _baseItem.item.transform.position;
						newPosition.y = (float)(newPosition.y - ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y));
						newPosition.x = (float)(newPosition.x + ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x));
						
						// Mirrors the collapse: with scale 1, width 1 at centre x 1.0 gives corner
						// 1.5, width 3 and centre 0; z moves -0.1.
						_baseItem.item.size = new Vector3( _baseItem.item.size.x * 3f, _baseItem.item.size.y );
						_baseItem.item.transform.position = new Vector3(newPosition.x - ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), newPosition.y + ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z - 0.1f);
						
						if(_switch.item.isActive)
							_switch.item.isActive = false;
						
						_baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

						// _editMode is still false during this relayout, so the switch hidden just
						// above stays inactive until a later relayout.
						update_presentation();

						syvelin.Unity.Gui.System.ShowOverlayCamera(true, true, _onCloseSliderMode);
						_baseItem.item.layer = syvelin.Unity.Gui.System.overlayLayerID;
						
						_editMode = true;
					}
				}
				else
				{
					if(_baseItem.isMapStyle && _onClickComponentCallback != null)
					{
						_onClickComponentCallback();
					}
				}
			});
			
			_switch.onClickedCallback += new syvelinGui3dButtonProEvent(delegate(syvelinIGui3dButtonProController sender)
			{
				if(!isTimerMode)
				{
					// The state is updated first and then copied onto the button, so the button's
					// own toggle cannot drift from _switchState; the callback gets this widget to
					// read GetSwitchValue.
					if(_switchMode == EGfxSwitchMode.SendOnOn)
					{
						_switchState = !_switchState;
					}
					else if(_switchMode == EGfxSwitchMode.SendOnlyOff)
					{
						_switchState = false;
					}
					else if(_switchMode == EGfxSwitchMode.SendOnlyOn)
					{
						_switchState = true;
					}
						
					sender.selected = _switchState;
				
					if(_onSwitchValueChangeCallback != null)
					{
						_onSwitchValueChangeCallback(this);
					}
				}
				else
				{
					if(_onClickComponentCallback != null)
					{
						_onClickComponentCallback();
					}
				}
			});
		}
		{
			// The slider's own mesh is cleared and made fully transparent, and its item is
			// non-interactive, so only the handle takes input.
			oSlider = syvelin.Unity.Gui.System.CreateSlider();
			oSlider.item.name = "oSlider";
			oSlider.item.transform.parent = _baseItem.item.transform;
			oSlider.item.mesh.texture = null;
			oSlider.item.mesh.color = new Color(0f, 0f, 0f, 0f);
			oSlider.item.isInteractive = false;
			
			// The value is reported on handle release, not while dragging.
			oSlider.handler.onUpCallback += new syvelinGui3dButtonProEvent(delegate(syvelinIGui3dButtonProController sender)
			{
				if(!isTimerMode && _onSliderValueChangeCallback != null)
				{
					_onSliderValueChangeCallback(this);
				}
			});
			
			oSlider.handler.longDown = true;
			
			oSlider.handler.onLongDownCallback += new syvelinGui3dButtonProEvent(delegate(syvelinIGui3dButtonProController sender)
			{
				// Opens a pad only in row style and only when none is open, so at most one pad
				// exists at a time.
				if(_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle && _numericPad == null)
				{
					_numericPad = msFactory.CreateEveNumericPad("_numPad");
					_numericPad.SetText(oSlider.value);
					_numericPad.item.layer = _baseItem.item.layer;
					update_presentation();
					
					// Destroys the pad's GameObject and clears the field so that a later long
					// press can open a new one.
					_numericPad.onCloseNumericPad = delegate(syvelinIGui3dEveNumericPadProController sx)
					{
						MonoBehaviour.Destroy(sx.item.gameObject);
						_numericPad = null;
					};
					_numericPad.onSaveNumericPad = delegate(syvelinIGui3dEveNumericPadProController sx)
					{
						bool isValid = false;
						// An invalid entry leaves the slider untouched, yet the change callback
						// below still fires with the current value.
						float newValue = (float)sx.GetValue(out isValid);
						
						if(isValid)
						{
							oSlider.SetValue(newValue);
						}
						
						if(_onSliderValueChangeCallback != null)
						{
							_onSliderValueChangeCallback(this);
						}
						
						MonoBehaviour.Destroy(sx.item.gameObject);
						_numericPad = null;
					};
					
					_numericPad.Update();
					update_presentation();
				}
			});
		}
		{
			_textValue = syvelin.Unity.Gui.System.CreateText();
			_textValue.item.name = "_textValue";
			_textValue.item.transform.parent = _baseItem.item.transform;
			_textValue.item.mesh.isEmpty = true;
			
		}
		_zHeight = newVec3.z;

	}
	
	/// <summary>
	/// Tears down only the base row; the children are not handled here.
	/// </summary>
	public void onDestroy()
	{
		_baseItem.onDestroy();
	}
#endregion
#region Event Interface Element
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}
	
	/// <summary>
	/// Keeps the pad and the three children on the same layer as the base item.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		if(_numericPad != null)
		{
			_numericPad.item.layer = oObj.layer;
		}
		
		_textValue.item.layer = oObj.layer;
		_switch.item.layer = oObj.layer;
		oSlider.item.layer = oObj.layer;
	}
	
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	
	private void onTransparencyChanged(float transparency)
	{
		if(_isDisable)
		{
			// Example: transparency 0.2 and disableFactor 0.6 give (0.8)·(0.4) = 0.32 for every
			// child.
			float subFactor = (1f - transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
			_switch.item.transparency = subFactor;
			_textValue.item.transparency = subFactor;
			oSlider.item.transparency = subFactor;
		}
		else
		{
			float subFactor = transparency;
			_switch.item.transparency = subFactor;
			_textValue.item.transparency = subFactor;
			oSlider.item.transparency = subFactor;
		}
	}
#endregion
#region Private Interface Update Element
	private void update_presentation()
	{
		// item is _baseItem.item, so the base row's style selects the layout branch.
		switch(item.eVisualStyle)
		{
			case syvelinGui3dItem.EVisualStyle.RowStyle:
			{
				Vector3 size = baseItemRow.item.size;
				
				// The slider takes half the row width at 0.9 of a row height, with local x =
				// size.x - width; for a row 4 wide it is 2 wide at x 2.
				oSlider.item.size = new Vector3(baseItemRow.item.size.x / 2f, msUtility.CalculateHeightRow(0f) * 0.9f, baseItemRow.item.size.z);
				oSlider.item.transform.localPosition = new Vector3(size.x - (oSlider.item.size.x / 2f) - (oSlider.item.size.x * 0.5f), 0.0f, -0.002f);
				
				_switch.item.size = msUtility.CalculateComponentSize(baseItemRow.item.size.x, 1);
				_switch.item.mesh.scale = msUtility.CalculateScale(_switch.item.size, 0.75f);
				_switch.item.mesh.Update();
				// The switch sits at x = size.x - its width, and y = -(row height - switch height)
				// drops it to the row's lower edge.
				_switch.item.transform.localPosition = new Vector3(size.x - (_switch.item.size.x / 2f) - (_switch.item.size.x * 0.5f), -(baseItemRow.item.size.y - _switch.item.size.y), -0.001f);
				
				// The value text fills what is left of the slider's half after the switch and sits
				// directly to the switch's left.
				_textValue.item.size = new Vector3((baseItemRow.item.size.x / 2f) - _switch.item.size.x, _switch.item.size.y);
				_textValue.item.transform.localPosition = new Vector3(_switch.item.transform.localPosition.x - _textValue.item.size.x, _switch.item.transform.localPosition.y, -0.001f);
				_textValue.text.fontSize = msUtility.CalculateFontSize(_textValue.item.size, msUtility.EFontSize.large, 1f);
				_textValue.text.anchor = TextAnchor.MiddleRight;
				_textValue.text.Update();
				
				if(!oSlider.item.isActive)
					oSlider.item.isActive = true;
				
				if(_numericPad != null)
				{
					_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
					_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
				}
				
				// The value text width, the label's x offset and the switch width are compared
				// with the row width to get the label's overflow scale.
				List<float> lstText = new List<float>();
				lstText.Add(_textValue.item.size.x);
				lstText.Add(_baseItem.text.offset.x);
				lstText.Add(_switch.item.size.x);
			
				_baseItem.overflowScale = msUtility.TextOverFlowScale(lstText, _baseItem.item.size.x);
				_baseItem.text.Update();
			}
			break;
			case syvelinGui3dItem.EVisualStyle.IconStyle:
			{
				Vector3 size = baseItemRow.item.size;
				Vector3 defPos = _switch.item.gameObject.transform.localPosition;
				
				_switch.item.size = size;
				_switch.item.mesh.scale = msUtility.CalculateScale(_switch.item.size, 0.75f);
				_switch.item.mesh.Update();
				// The switch has the row's size, so the y term works out to 0; the current local z
				// is kept.
				_switch.item.gameObject.transform.localPosition = new Vector3(0f, -(size.y / 2f) + (_switch.item.size.y / 2f), defPos.z);
				_textValue.text.anchor = TextAnchor.MiddleLeft;
				_textValue.text.Update();
				
				// The slider and the value text are toggled together, but only when the slider's
				// state differs, so the text follows the slider.
				if(oSlider.item.isActive)
				{
					oSlider.item.isActive = false;
					_textValue.item.isActive = false;
				}
				if(_numericPad != null)
				{
					_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
					_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
				}
			}
			break;
			case syvelinGui3dItem.EVisualStyle.SummaryStyle:
			{
				Vector3 size = baseItemRow.item.size;
				Vector3 defPos = _switch.item.gameObject.transform.localPosition;
				
				_switch.item.size = size;
				_switch.item.mesh.scale = msUtility.CalculateScale(_switch.item.size, 0.75f);
				_switch.item.mesh.Update();
				_switch.item.gameObject.transform.localPosition = new Vector3(0f, -(size.y / 2f) + (_switch.item.size.y / 2f), defPos.z);
				_textValue.text.anchor = TextAnchor.MiddleLeft;
				_textValue.text.Update();
				
				if(!oSlider.item.isActive)
				{
					oSlider.item.isActive = true;
					_textValue.item.isActive = true;
				}

				//Check the X or Y size  the most major
				if (baseItemRow.item.size.x >= baseItemRow.item.size.y)
				{
					//We calculate the text size from Height 
					_textValue.item.size = new Vector3((baseItemRow.item.size.y / 1.2f), baseItemRow.item.size.y);
				}
				else
				{
					//We calculate the text size from Width
					_textValue.item.size = new Vector3((baseItemRow.item.size.x / 1.2f), baseItemRow.item.size.x);
				}
				
				//We position the object in the right, and center the position Y
				_textValue.item.transform.localPosition = new Vector3(baseItemRow.item.size.x - _textValue.item.size.x, -(baseItemRow.item.size.y - _textValue.item.size.y) / 2f, -0.001f);
				
				_textValue.text.fontSize = msUtility.CalculateFontSize(_textValue.item.size, msUtility.EFontSize.medium, 1f);
				_textValue.text.Update();
				
				oSlider.item.size = new Vector3(baseItemRow.item.size.x - _textValue.item.size.x, baseItemRow.item.size.y);
				oSlider.item.transform.localPosition = new Vector3(0, 0f, -0.002f);
				
				if(_editMode)
				{
					if(!_switch.item.isActive)
					{
						_switch.item.isActive = true;
					}
				}
				
				if(_numericPad != null)
				{
					_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
					_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
				}
			}
			break;
		}

		if(_isHide)
		{
			_switch.item.mesh.isTrasparent = true;
		}
		else
		{
			_switch.item.mesh.isTrasparent = false;
		}
		
		// Uses the same disabled formula as onTransparencyChanged. The else branch also turns
		// switch input back on, overriding an earlier DisableAllInteraction on the next relayout.
		if(_isDisable)
		{
			_switch.item.transparency = (1f - _baseItem.item.transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
			_switch.item.isInteractive = false;
		}
		else
		{
			_switch.item.transparency = _baseItem.item.transparency;
			_switch.item.isInteractive = true;
		}
		
		_baseItem.item.eVisualStyle = item.eVisualStyle;
		_baseItem.Update();
	}
#endregion
#region Methods
	/// <summary>
	/// Sets the state and repaints the icon directly without firing onSwitchValueChangeCallback.
	/// </summary>
	public void SetSwitchValue(bool newValue)
	{
		_switchState = newValue;
		_switch.selected = _switchState;
		
		if(_switch.selected)
		{
			//ON
			if(_iconOn != null)
			{
				_switch.item.mesh.texture = _iconOn.Icon;
				_switch.item.mesh.textureSize = _iconOn.IconTextureSize;
				_switch.item.mesh.textureOffset = _iconOn.IconTextureOffset;
				_switch.item.mesh.color = _iconOn.IconTextureColor;
				_switch.item.mesh.Update();
			}
		}
		else
		{
			//OFF
			if(_iconOff != null)
			{
				_switch.item.mesh.texture = _iconOff.Icon;
				_switch.item.mesh.textureSize = _iconOff.IconTextureSize;
				_switch.item.mesh.textureOffset = _iconOff.IconTextureOffset;
				_switch.item.mesh.color = _iconOff.IconTextureColor;
				_switch.item.mesh.Update();
			}
		}
	}
	public bool GetSwitchValue()
	{
		return _switchState;
	}

	public float GetSliderValue()
	{
		return oSlider.value;
	}

	/// <summary>
	/// Formats with default float ToString, which ignores digits; for example 42.5 with suffix "%"
	/// shows "42.5%".
	/// </summary>
	public void SetSliderValue(float value)
	{
		if(!string.IsNullOrEmpty(_suffix))
		{
			_textValue.text.text = value.ToString() + _suffix;
		}
		else
		{
			_textValue.text.text = value.ToString();
		}
		
		_textValue.text.Update();

		oSlider.SetValue(value);
	}
	/// <summary>
	/// Takes the off icon first; it stores whatever is passed, including null, but repaints only
	/// when the icon for the current state is non-null.
	/// </summary>
	public void SetIcon(IconModel iconOff, IconModel iconOn)
	{
		_iconOn = iconOn;
		_iconOff = iconOff;

		if(!_switchState)
		{
			//OFF
			if(iconOff != null)
			{
				_switch.item.mesh.texture = iconOff.Icon;
				_switch.item.mesh.textureSize = iconOff.IconTextureSize;
				_switch.item.mesh.textureOffset = iconOff.IconTextureOffset;
				_switch.item.mesh.color = iconOff.IconTextureColor;
				_switch.item.mesh.Update();
			}
		}
		else
		{
			//ON
			if(iconOn != null)
			{
				_switch.item.mesh.texture = iconOn.Icon;
				_switch.item.mesh.textureSize = iconOn.IconTextureSize;
				_switch.item.mesh.textureOffset = iconOn.IconTextureOffset;
				_switch.item.mesh.color = iconOn.IconTextureColor;
				_switch.item.mesh.Update();
			}
		}
	}
	/// <summary>
	/// true blocks input on the row item and the switch; the slider handle is left alone.
	/// </summary>
	public void DisableAllInteraction(bool value)
	{
		item.isInteractive = !value;
		_switch.item.isInteractive = !value;
	}
#endregion

}
