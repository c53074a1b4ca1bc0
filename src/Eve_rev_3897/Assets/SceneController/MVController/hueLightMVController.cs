/*
 * Drives one row control for a HUE light node and, on demand, a color pop-up. The constructor
 * pushes the node's name, color and power state into the row, then wires both directions. Row
 * events (switch, brightness, pop-up click) write into the node's child values or send a
 * logic-tunnel request. Value-change callbacks on the color, intensity and power children either
 * forward model changes to the Eve client or repaint the row and pop-up. The pop-up lives from a
 * color-pop-up click until it closes, tracked by _popupGfx, rgbPopUp and popUpisClose. Destroy
 * removes the node subscriptions, closes any open pop-up and clears the references.
 */
using System;
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using syvelin.Unity;
using syvelin.Unity.Gui;
using System.Collections.Generic;
using System.Linq;

public class hueLightMVController : IBaseMVController
{
	private HUELight _hueLightNode;
	private IEveClientController _eve;
	private syvelinIGui3dEveRowHUEProController _hueLightGfx;
    /// <summary>
    /// Color picker inside the open pop-up; null while no pop-up is shown.
    /// </summary>
    private syvelinIGui3dEveRGBProController rgbPopUp = null;
	/// <summary>
	/// True when the row sits in a list view; the same value decides the pop-up depth and whether
	/// closing hides the pop-up layer.
	/// </summary>
	private bool _isListViewCmp = false;
	private syvelinIGui3dEvePopUpProController _popupGfx;
	private Icon _iconPopUp;
	/// <summary>
	/// False while the pop-up is open; brightness changes coming from the row are ignored then.
	/// </summary>
	private bool popUpisClose = true;
	private msSceneController _msSceneController;

	public hueLightMVController (HUELight hueLightNode, IEveClientController eve, syvelinIGui3dEveRowHUEProController hueLightGfx,
		ResourcesManager m_resources,Icon iconPopUp,bool isListViewCmp = false,msSceneController msSceneController = null)
	{
		_hueLightNode = hueLightNode;
		_eve = eve;
		_hueLightGfx = hueLightGfx;
		_iconPopUp = iconPopUp;
		_msSceneController = msSceneController;
		_isListViewCmp = isListViewCmp;
		onChangeEditMode(msUtility.editMode);
		msUtility.onChangeEditMode += onChangeEditMode;
		// On scene reload the pop-up's GameObject is destroyed directly and the field cleared,
		// without going through the pop-up's close callback.
		global::msSceneController.onReloadScene += () => {
			if(_popupGfx != null) {
				UnityEngine.Object.Destroy(_popupGfx.item.gameObject);
			}
			_popupGfx = null;
		};

		// All wiring below needs node, row and resources; if any is missing, the controller only
		// tracks edit mode.
		if (_hueLightNode != null && _hueLightGfx != null && m_resources != null) {
			_hueLightGfx.baseItemRow.boldText = _hueLightNode.boldText;
            _hueLightGfx.text.text = _hueLightNode.name;
            if (_hueLightNode.color != null) {
                // color.value holds a packed 32-bit color that ColorFromUint32 unpacks before it
                // reaches the row.
                _hueLightGfx.setColor ((UnityEngine.Color32)syvelinMathUtility.ColorFromUint32(_hueLightNode.color.value),true);
            }
            if (_hueLightNode.virtualPower != null) {
                _hueLightNode.virtualPower.onValueChangeCallback += onSwitchColorChange;
                // Power value 0 shows the switch as off; any other value shows it as on.
                if (_hueLightNode.virtualPower.value == 0) {
                    _hueLightGfx.SetSwitchState(false);
                } else {
                    _hueLightGfx.SetSwitchState(true);
                }
            }
            _hueLightGfx.onSwitchChangeValue += (syvelinIGui3dEveRowHUEProController sender) =>
            {
                // Without a virtualPower child, a toggle is sent as an RGBLight request over the
                // logic data tunnel, addressed to the color child's reference, with switchValue as
                // "True" or "False". With virtualPower, the toggle is written into it as 1 or 0.
                // With neither child, nothing happens.
                if (_hueLightNode.virtualPower == null && _hueLightNode.color != null) {
                    Dictionary<string, string> list = new Dictionary<string, string>();
                    list.Add("switchValue", sender.SwitchValue.ToString());

                    LogicDataTunnelProtocol logicDataTunnelProtocol = new LogicDataTunnelProtocol
                        (
                            ELogicDataTunnelPluginType.RGBLight,
                            ELogicDataTunnelCommandType.Request,
                            msUtility.InstanceID(),
                            LogicDataTunnelProtocol.EVELogicID,
                            _hueLightNode.color.reference,
                            list
                        );

                    msUtility.logicDataTunnelManager().SendMessage(logicDataTunnelProtocol);
                }else if(_hueLightNode.virtualPower != null){
                    if (sender.SwitchValue) {
                        _hueLightNode.virtualPower.SetValue(1);
                    }else{
                        _hueLightNode.virtualPower.SetValue(0);
                    }
                }
            };

            _hueLightGfx.onColorPopUpClick += (syvelinIGui3dEveRowHUEProController sender) =>
            {

                // Marks the pop-up open before building it, so row brightness events are ignored
                // while it is up.
                popUpisClose = false;
                _popupGfx = msFactory.CreatePopUp ();
				if (_iconPopUp != null) {
					_popupGfx.iconTexture = m_resources.GetTexture2D (_iconPopUp.srcId);
					if (_iconPopUp.enableColors) {
						_popupGfx.iconColor = new UnityEngine.Color32 ((byte)_iconPopUp.color.r, (byte)_iconPopUp.color.g, (byte)_iconPopUp.color.b, (byte)_iconPopUp.color.a);
					} else {
						_popupGfx.iconColor = UnityEngine.Color.white;
					}
					_popupGfx.iconTextureOffset = new UnityEngine.Vector2 (_iconPopUp.textureTransform.offset [0], _iconPopUp.textureTransform.offset [1]);
					_popupGfx.iconTextureSize = new UnityEngine.Vector2 (_iconPopUp.textureTransform.size [0], _iconPopUp.textureTransform.size [1]);
				}
				_popupGfx.title = _hueLightNode.name;

                // z is set to -1, or -2 in list view; the picker below is placed 0.001 lower on z
                // than the pop-up.
                _popupGfx.item.transform.localPosition = new UnityEngine.Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y, isListViewCmp == false ? -1 : -2);
				rgbPopUp = msFactory.CreateColor (_popupGfx.title);
				// The picker is one row height (CalculateHeightRow(0)) shorter than the pop-up,
				// and the next lines move it down by that same height.
				rgbPopUp.item.size = new UnityEngine.Vector3 (_popupGfx.item.size.x, _popupGfx.item.size.y - msUtility.CalculateHeightRow (0));

				// deslocamento para q o elementoo fique um passo acima
				rgbPopUp.item.transform.localPosition = new UnityEngine.Vector3(
					_popupGfx.item.transform.localPosition.x,
					_popupGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow (0),
					_popupGfx.item.transform.localPosition.z - 0.001f);

				_popupGfx.list.AddItem (rgbPopUp,null);
				// A brightness control appears only in map-style scenes, starting from the row's
				// current brightness.
				if (_hueLightNode.scene.isGuiMapStyle) {
					rgbPopUp.SetBrightness (_hueLightGfx.Brightness ());
					rgbPopUp.withBrightness = true;
				} else {
					rgbPopUp.withBrightness = false;
				}
				if (_hueLightNode.color != null) {
					rgbPopUp.SetColor (syvelinMathUtility.ColorFromUint32 (_hueLightNode.color.value));
				}
                // The scene's preset list is captured once, so the close callback and the preset
                // handlers all use the same list.
                var presets = _hueLightNode.scene.colorPresets;

                // Closing hides the pop-up layer only outside list view. It also sets every
                // preset's change callback to null, including the handlers added below, and resets
                // the pop-up state.
                _popupGfx.onClosePopUp = (syvelinIGui3dEvePopUpProController s) =>
                {
                    if (isListViewCmp == false)
                    {
                        syvelin.Unity.Gui.System.HideLayerPopUp();
                    }

                    foreach (ColorPreset presetColor in presets)
                    {
                        presetColor.onValueChangeCallback = null;
                    }

                    rgbPopUp = null;
                    popUpisClose = true;
                    _popupGfx = null;
                };

                // Presets are copied into the picker by position, from index 0 upward.
                var colorIndex = 0;
                foreach (ColorPreset color in presets)
                {
                    {
                        rgbPopUp.SetPresetColor(colorIndex, syvelinMathUtility.ColorFromUint32(color.value));
                        colorIndex++;
                    }
                }

                // An edited preset keeps hue and saturation from the picked color but takes
                // brightness from that preset button's shadeAlpha, then stores the packed result
                // in presets[id].
                rgbPopUp.onColorPresetChangeCallback += (syvelinIGui3dEveRGBProController senderss, int id, UnityEngine.Color color) =>
                {
                    var hsb = new HSBColor(color);
                    hsb.b = senderss.GetPresetButton(id).shadeAlpha;
                    var c = hsb.ToColor();
                    presets[id].SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(c)));
                };

                rgbPopUp.onMouseUpCallback += (syvelinIGui3dEveRGBProController sendersss, UnityEngine.Color color) =>
                {     
                    
                    // Alpha is forced to 0 before packing, so a color picked on mouse release
                    // reaches the node's color child with zero alpha.
                    if (_hueLightNode.color != null) { _hueLightNode.color.SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(new UnityEngine.Color(color.r, color.g, color.b, 0)))); }
                };

                rgbPopUp.onColorPresetClickCallback += (syvelinIGui3dEveRGBProController senderss, int id, UnityEngine.Color color) =>
                {
                    // A preset click applies its color the same way as a mouse release, also with
                    // zero alpha.
                    if (_hueLightNode.color != null) { _hueLightNode.color.SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(new UnityEngine.Color(color.r, color.g, color.b, 0)))); }
                };

				// Expects the preset list to hold at least 12 entries, since presets[i] is read
				// for i from 0 to 11.
				for (int i = 0; i < 12; i++) {
					// Model changes to a preset are sent to the Eve client. Eve changes repaint
					// that preset's slot in the picker, found by its index in the scene's list;
					// the slot is skipped if the preset is not in the list.
					presets [i].onValueChangeCallback += (Base senders,EChanger eChanger) => {
						switch(eChanger) {
							case EChanger.Model:
								_eve.DispatchNodeValue (senders);
								break;
							case EChanger.Eve:
								var presetColor = senders as ColorPreset;
								if (presetColor != null) {
									var index = senders.scene.colorPresets.IndexOf (presetColor);
									if (index >= 0) {
										rgbPopUp.SetPresetColor (index, syvelinMathUtility.ColorFromUint32 (presetColor.value));
									}
								}
								break;
						}
					};
				}
				rgbPopUp.Update ();
                // The pop-up is shown only after the picker has been filled and updated.
                syvelin.Unity.Gui.System.ShowLayerPopUp(_popupGfx);
            };

			_hueLightGfx.onBrightnessValueChange += (syvelinIGui3dEveRowHUEProController senderBr) =>
            {
              // Row brightness reaches the node only while no pop-up is open.
              if (popUpisClose)
                {
           
                    UnityEngine.Color32 brightnessValue = senderBr.getBrightness();
                    // Alpha is zeroed before the HSB conversion, and only the brightness component
                    // b is written to the intensity child.
                    brightnessValue.a = 0;
                    HSBColor hsVal = new HSBColor(brightnessValue);

                    if (_hueLightNode.intensity != null) { _hueLightNode.intensity.SetValue(hsVal.b); }
                }
            };
			_hueLightGfx.onClickComponentCallback += onBuildOptions;
            _hueLightGfx.baseItemRow.isTimed = _hueLightNode.isTimed;
			// Any light type other than White gets the RGB look.
			_hueLightGfx.lightType = _hueLightNode.lightType == HUELightType.White ? HueLightType.White : HueLightType.RGB;
			_hueLightNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
			if (_hueLightNode.color != null) {
                _hueLightNode.color.onValueChangeCallback += onColorValueChangeCallback;
            }
            if (_hueLightNode.intensity != null) {
                _hueLightNode.intensity.onValueChangeCallback += onBrightnessChange;
            }
            // Called last, so the starting hide/disable state arrives through the callback
            // subscribed just above.
            _hueLightNode.ComputeGuiBehaviour ();
		}
	}

	public HUELight HUELightNode {
		get {
			return _hueLightNode;
		}
	}
	public IEveClientController Eve {
		get {
			return _eve;
		}
	}

	public syvelinIGui3dEveRowHUEProController HUELightGfx {
		get {
			return _hueLightGfx;
		}
	}

	public syvelinIGui3dBaseController baseGfx {
		get {
			return _hueLightGfx;
		}
	}

	public string referenceID {
		get {
			if (_hueLightNode != null)
				return _hueLightNode.reference;
			// Fallback when the node is null, as it is after Destroy.
			return "-1";
		}
	}

    public Base nodeBase {
        get {
            return _hueLightNode;
        }
    }

	/// <summary>
	/// Node callbacks are removed while the node reference is still set. Preset callbacks are
	/// assigned null, which drops every handler on them, not only this controller's.
	/// </summary>
	public void Destroy ()
	{
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_hueLightNode != null)
        {
            if (_hueLightNode.color != null) {
                _hueLightNode.color.onValueChangeCallback -= onColorValueChangeCallback;
            }

            if (_hueLightNode.intensity != null) {
                _hueLightNode.intensity.onValueChangeCallback -= onBrightnessChange;
            }
            _hueLightNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;

            if (_hueLightNode.virtualPower != null)
            {
                _hueLightNode.virtualPower.onValueChangeCallback -= onSwitchColorChange;
            }
            

            if (_hueLightNode.scene != null && _hueLightNode.scene.colorPresets != null)
            {
                foreach (ColorPreset color in _hueLightNode.scene.colorPresets)
                {
                    color.onValueChangeCallback = null;
                }
            }
        }
		// The close callback is detached before ClosePopUp; the state that callback would reset is
		// reset directly below instead.
		if (_popupGfx != null) {
			_popupGfx.onClosePopUp = null;
			_popupGfx.ClosePopUp ();
			_popupGfx = null;
		}
		rgbPopUp = null;
		popUpisClose = true;
		_eve = null;
		_hueLightNode = null;
		_hueLightGfx = null;
	}


	/// <summary>
	/// Pop-up controls are updated only while they exist.
	/// </summary>
	public void UpdatePresentation ()
	{
		if (_hueLightGfx != null) {
			_hueLightGfx.Update ();
		}
		if (rgbPopUp != null) {
			rgbPopUp.Update ();
		}
		if (_popupGfx != null) {
			_popupGfx.Update ();
		}
    }

    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _hueLightGfx.IsHide = sender.isHide;
        _hueLightGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes are dispatched to the Eve client and show the feedback bar. Eve changes keep
    /// the bar only while the node still waits for a response, then repaint the row and any open
    /// picker.
    /// </summary>
    void onColorValueChangeCallback(Base sender,EChanger eChanger)
    {
        if (!isValid())
            return;

        var node = sender as RGBLight;
		switch (eChanger) {
		case EChanger.Model:
			_eve.DispatchNodeValue (sender);
			_hueLightGfx.isFeedbackBarVisible = true;
			break;
		case EChanger.Eve:
			_hueLightGfx.isFeedbackBarVisible = node.isWaitingResponse;
			// Hue and saturation come from the packed color, and brightness from the intensity
			// child when present. setColor gets false here, unlike the true passed on the
			// brightness path.
			var hs = new HSBColor(syvelinMathUtility.ColorFromUint32(node.value));
			if (_hueLightNode.intensity != null)
			{
				hs.b = _hueLightNode.intensity.value;
			}
			_hueLightGfx.setColor((UnityEngine.Color32)hs.ToColor(),false);
			if (rgbPopUp != null) {
				rgbPopUp.SetColor (hs.ToColor ());
			}
			break;
		}
    }

	void onBuildOptions ()
	{
		switch (msUtility.editMode) {
		case EEditMode.EditUI:
			var editUI = new editUIMVController (_hueLightNode,
				_hueLightGfx,true);
            editUI.onRemoveClicked = (editUIMVController sender) =>
                {
                    _hueLightNode.parent.RemoveChild(_hueLightNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
			break;
        case EEditMode.Favorites:
            if (_msSceneController != null)
            {
                _msSceneController.AddFavoriteToCurrentNode(_hueLightNode);
                // Shows the confirm bar once the light has been added to the current favorite
                // node.
                _hueLightGfx.baseItemRow.isConfirmActionBarVisible = true;
            }
			break;
		}
	}

    /// <summary>
    /// Same Model/Eve split as the color callback, for the power value: 0 turns the row switch off,
    /// anything else turns it on.
    /// </summary>
    private void onSwitchColorChange(Base sender, EChanger eChanger)
    {
        if (!isValid())
            return;
        var node = sender as Switch;
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _hueLightGfx.isFeedbackBarVisible = true;
                break;
            case EChanger.Eve:
                _hueLightGfx.isFeedbackBarVisible = node.isWaitingResponse;
                if (_hueLightNode.virtualPower != null)
                {
                    if (_hueLightNode.virtualPower.value == 0)
                    {
                        _hueLightGfx.SetSwitchState(false);
                    }else{
                        _hueLightGfx.SetSwitchState(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Eve brightness changes keep the row's current hue and saturation and replace only b with the
    /// slider value.
    /// </summary>
    private void onBrightnessChange(Base sender, EChanger eChanger)
    {
		if (!isValid())
			return;
		var node = sender as Slider;
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _hueLightGfx.isFeedbackBarVisible = true;
                break;
            case EChanger.Eve:
                _hueLightGfx.isFeedbackBarVisible = node.isWaitingResponse;
                if (_hueLightNode.intensity != null)
                {
                    var hs = new HSBColor(_hueLightGfx.GetColor);
                    hs.b = node.value;
                    _hueLightGfx.setColor((UnityEngine.Color32)hs.ToColor(), true);
                }
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {

		// Every mode change first hides the confirm bar; only the Favorites case below can show it
		// again.
		if (_hueLightGfx != null) {
				_hueLightGfx.baseItemRow.isConfirmActionBarVisible = false;
		}
        switch (mode)
        {
            case EEditMode.Info:
					if (_hueLightGfx != null) {
						_hueLightGfx.isTimerMode = false;
					}
					break;
            case EEditMode.Normal:
					if (_hueLightGfx != null) {
						_hueLightGfx.isTimerMode = false;
					}
					break;
            case EEditMode.Recording:
                    if (_hueLightGfx != null) {
                        _hueLightGfx.isTimerMode = false;
                    }
                    break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_hueLightGfx != null) {
                    _hueLightGfx.isTimerMode = true;
                }
                break;

			case EEditMode.Favorites:
				if (_hueLightGfx != null) {
					_hueLightGfx.isTimerMode = true;
					if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null) {
						// In Favorites mode the confirm bar is visible when the current favorite
						// list already has an entry with this light's reference.
						_hueLightGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _hueLightNode.reference).Count() > 0;
					}
				}
				break;
        }
    }

    /// <summary>
    /// Callbacks return early once any of these three references has been cleared, as Destroy does.
    /// </summary>
    bool isValid()
    {
        return _hueLightGfx != null && _eve != null && _hueLightNode != null;
    }
}
