/*
 * Builds a settings row that pairs a label row with a slider, a value text and a numeric pad
 * opened on demand, and lays them out for three visual styles. In row style a click widens the row
 * threefold into summary style on the overlay layer. The close delegate handed to the overlay
 * camera, also run on Escape, shrinks it back into icon style, which shows the rounded value or an
 * icon. A long press in row style opens the numeric pad, whose save sets the slider and fires the
 * up and value-change callbacks. onAwake must run first, since it creates the slider and value
 * text that update_presentation and the proxies use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using syvelin.Unity.Gui;

public class syvelinGui3dEveRowSliderProController : syvelinIGui3dEveRowSliderProController, syvelinIGui3dBaseController { 
    private syvelinIGui3dTextProController   _sliderValue;
    private syvelinIGui3dEveNumericPadProController _numericPad;
    private syvelinIGui3dSliderProController oSlider;
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    private IconModel sliderIcon = new IconModel();
    /// <summary>
    /// Local z given to the numeric pad in every style branch of update_presentation.
    /// </summary>
    private float _zHeigthNumericPad = -0.05f;
    private string _suffix = string.Empty;
    /// <summary>
    /// While true, update_presentation leaves interactivity alone, so the setting made by
    /// DisableAllInteraction wins over IsDisable.
    /// </summary>
    private bool _disableAllInteraction = false;

	public float zHeigthNumericPad {
		set {
			_zHeigthNumericPad = value;
			// Re-lays out at once so an open pad moves to the new depth; needs onAwake to have
			// run, because update_presentation touches the slider and value text.
			update_presentation();
		}
		get { return _zHeigthNumericPad;}
	}

	/// <summary>
	/// True only while the row is expanded into summary style on the overlay; gates the Escape
	/// check in update_presentation.
	/// </summary>
	private bool _editMode = false;
	private bool _isTimerMode = false;
	public bool isTimerMode {
		set {
			_isTimerMode = value;
              // Timer mode also stops value-text updates and up events, keeps a click from
              // expanding the row, and routes clicks on the slider to onClickComponentCallback.
              oSlider.handler.item.isInteractive = !value;//set interactiveness
		}
		get { return _isTimerMode;}
	}

      public string suffix { 
            get { return _suffix; }
            set { _suffix = value; }
      }

	/// <summary>
	/// Decimal places given to Math.Round for the shown value: 3.14159 with digits 2 shows 3.14
	/// followed by the suffix, and with 0 it shows 3. Math.Round accepts only 0 to 15.
	/// </summary>
	private int _digits = 0;
	public int digits {
		set {
			_digits = value;
		}
		get { return _digits;}
	}
	public syvelinGui3dEveRowProController baseItemRow {
		get { return _baseItem;}
	}
	public syvelinIGui3dItem item {
		get { return _baseItem.item;}
	}
	public syvelinIGui3dMeshText text {
		get { return _baseItem.text;}
	}
	/// <summary>
	/// Set once, to -0.001, at the end of onAwake.
	/// </summary>
	private float _zHeight;
	public float zHeight {
		get { return _zHeight;}
	}

	public bool isFeedbackBarVisible {
		set { _baseItem.isFeedbackBarVisible = value;}
		get { return _baseItem.isFeedbackBarVisible;}
	}
	public bool isArrowSubMenuVisible {
		set { _baseItem.isArrowSubMenuVisible = value;}
		get { return _baseItem.isArrowSubMenuVisible;}
	}

	private syvelinGui3dEveRowSliderProEvent _onValueChangeCallback;
	private syvelinGui3dEveRowSliderProEvent _onSliderUpCallback;
	private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
	private OverlayLayerEvent _onCloseSliderMode;

	public syvelinGui3dEveRowSliderProEvent onValueChangeCallback {
		get { return _onValueChangeCallback;}
		set{ _onValueChangeCallback = value;}
	}

	public syvelinGui3dEveRowSliderProEvent onSliderUpCallback {
		get{ return _onSliderUpCallback;}
		set{ _onSliderUpCallback = value;}
	}

	public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback {
		get { return _onClickComponentCallback; }
		set { _onClickComponentCallback = value; } 
	}
	
	private syvelinGui3dEveRowProEvent _onClickedCallback;

	public syvelinGui3dEveRowProEvent onClickedCallback { 
		get { return _onClickedCallback; }
		set { _onClickedCallback = value; }
	}

      /// <summary>
      /// The only place the Escape check in summary style gets polled, so it runs only as often as
      /// this is called.
      /// </summary>
      public void Update() { update_presentation(); }
	#region Visual Functions
	private bool _isHide = false;
	public bool IsHide {
		get { return _isHide; }
		set {
			// Acts only on a real change, so repeated assignments don't re-lay out; the base row
			// is updated first so update_presentation sees a consistent state.
			if (_isHide != value) {
				_isHide = value;
                        _baseItem.IsHide = value;
				update_presentation();
			}
		}
	}

	private bool _isDisable = false;
	public bool IsDisable {
		get { return _isDisable; }
		set {
			if (_isDisable != value) {
				_isDisable = value;
                              _baseItem.IsDisable = value;
				update_presentation();
			}
		}			
	}
	#endregion

	//proxy to slider bar 
	public float min {
		// These proxies reach the slider created in onAwake and fail before it.
		get { return oSlider.min; }
		set { oSlider.min = value;}
	}
	
	public float max {
		get { return oSlider.max; }
		set { oSlider.max = value;}
	}

	public float step {
		get { return oSlider.step; }
		set { oSlider.step = value;}
	}
	
	/// <summary>
	/// Read-only here; SetValue writes through to the slider.
	/// </summary>
	public float value {
		get { return oSlider.value; }
	}

	//controller related implementation
	public void onAwake(MonoBehaviour behaviour) {
		// The base row must be awakened first, because the subscriptions below attach to its item.
		_baseItem.onAwake(behaviour);
		// Screen and size changes re-lay out, layer changes are copied to the children, and
		// transparency changes are passed on to them.
		_baseItem.item.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
		_baseItem.item.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
		_baseItem.item.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);
		_baseItem.item.onTransparencyCallback +=  new syvelinOnTransparencyCallback(onTransparencyChanged);

		_baseItem.enableLongDown = true;
            _baseItem.onLongDownCallback += delegate(syvelinIGui3dEveRowProController a) {
                  //open numeric pad
                  if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle) {
                        // Only one pad exists at a time. Both close and save destroy its object
                        // and clear the field, so a later long press can open a new one.
                        if (null == _numericPad) {
                              _numericPad = msFactory.CreateEveNumericPad("_numPad");
                              _numericPad.SetText(oSlider.value);
                              // The pad opens showing the current value, on the row's layer so it
                              // renders with it.
                              _numericPad.item.layer = _baseItem.item.layer;

                              // Sizes the pad to the whole app screen, aligns it and sets its z to
                              // zHeigthNumericPad.
                              update_presentation();

                              _numericPad.onCloseNumericPad = delegate(syvelinIGui3dEveNumericPadProController sender) {
                                    GameObject.Destroy(sender.item.gameObject);
                                    _numericPad = null;
                              };

                              _numericPad.onSaveNumericPad = delegate(syvelinIGui3dEveNumericPadProController sender) {
                                    bool _isValid;
                                    float _value = (float)sender.GetValue(out _isValid);
                                    // An invalid entry leaves the slider unchanged, but the up and
                                    // value-change callbacks below still fire.
                                    if (_isValid) {
                                          oSlider.SetValue(_value);
                                    }

                                    //echonomicator calls
                                    if (_onSliderUpCallback != null) {
                                          _onSliderUpCallback(this);
                                    }
                                    if (_onValueChangeCallback != null) {
                                          _onValueChangeCallback(this);
                                    }
                                    GameObject.Destroy(sender.item.gameObject);
                                    _numericPad = null;
                              };
                              // The pad refreshes before the final layout pass.
                              _numericPad.Update();
                              update_presentation();

                        }
                  }

            };
            // Reverses the click expansion: back to the main layer, overlay hidden, width cut to a
            // third with the corner fixed, z pushed back 0.1, and icon style (not row style) set.
            // It acts only in summary style outside timer mode, so further calls do nothing.
            _onCloseSliderMode += delegate() {
			if ((_isTimerMode == false)  & (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.SummaryStyle )){//evis close summary and return to normal mode ( row style )
				_baseItem.item.layer = syvelin.Unity.Gui.System.mainLayerID;//return all to orginal layer
                                    syvelin.Unity.Gui.System.ShowOverlayCamera(false, false, null);
                                    Vector3 _oldPosition = _baseItem.item.transform.position;
                                    // Takes the corner at +x/-y from the position using half the
                                    // scaled size, then re-centres on it after the resize. With x
                                    // 0, width 3 and scale 1 the edge is 1.5, and after the cut to
                                    // width 1, x becomes 1.0.
                                    _oldPosition = new Vector3(_oldPosition.x + ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), _oldPosition.y - ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y));
				    _baseItem.item.size = new Vector3(_baseItem.item.size.x / 3f, _baseItem.item.size.y);
                                    // The +0.1 in z undoes the -0.1 applied on expansion.
                                    _baseItem.item.transform.position = new Vector3(_oldPosition.x - ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), _oldPosition.y + ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z + 0.1f);
				    _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
				    _editMode = false;
				    update_presentation();
		        }
            };
		_baseItem.PercentualAreaRegion = 50f;
		// Outside timer mode only row style expands; in timer mode, map-style rows pass the click
		// to onClickComponentCallback instead.
		_baseItem.onClickedCallback  += delegate(syvelinIGui3dEveRowProController sender) {
			//do this only if not timer from button family
			if (_isTimerMode == false) {
                        if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle) {//leave edit  mode if enter
                              Vector3 _oldPosition = _baseItem.item.transform.position;
                              _oldPosition = new Vector3(_oldPosition.x + ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), _oldPosition.y - ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y));
                              // Same corner anchoring as the close delegate: with x 1, width 1 and
                              // scale 1 the edge is 1.5, and at width 3, x becomes 0.
                              _baseItem.item.size = new Vector3(_baseItem.item.size.x * 3f, _baseItem.item.size.y);
                              _baseItem.item.transform.position = new Vector3(_oldPosition.x - ((_baseItem.item.size.x / 2f) * _baseItem.item.transform.lossyScale.x), _oldPosition.y + ((_baseItem.item.size.y / 2f) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z - 0.1f);
                              _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
					update_presentation();
					// Hands the close delegate to the overlay camera, then moves the row to the
					// overlay layer and marks edit mode.
					syvelin.Unity.Gui.System.ShowOverlayCamera(true, true, _onCloseSliderMode);
					_baseItem.item.layer = syvelin.Unity.Gui.System.overlayLayerID;
					_editMode = true;
                        }
			}
                  else if(_baseItem.isMapStyle){
					if (_onClickComponentCallback != null)
						_onClickComponentCallback();
				}
            };

		// Only its z is used, to set zHeight at the end.
		Vector3 _alpha = new Vector3(0, 0, -0.001f);

		// Parented under the row item so it follows it; its own mesh is cleared to transparent and
		// it starts non-interactive until update_presentation enables it.
		oSlider = syvelin.Unity.Gui.System.CreateSlider();
		oSlider.item.name = "oSlider";
		oSlider.item.transform.parent =  _baseItem.item.transform;
		oSlider.item.mesh.texture = null;
		oSlider.item.mesh.color = new Color(0, 0, 0, 0);
		oSlider.item.isInteractive = false;
            oSlider.onChangeCallback += delegate(syvelinIGui3dSliderProController sender) {
                  //dont show value on timer mode
                  if (_isTimerMode == false) {
                        // Keeps the text in step only in summary and row styles; map-style rows
                        // act like buttons, so their text is blanked.
                        if ((item.eVisualStyle == syvelinGui3dItem.EVisualStyle.SummaryStyle) | (item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle)) {
                              //dont show value if this is a Map style, wich means this row is acting like a button
                              if (!_baseItem.isMapStyle) {
                                    _sliderValue.text.text = System.Math.Round(sender.value, _digits).ToString() + _suffix;
                              }
                              else {
                                    _sliderValue.text.text = string.Empty;
                              }
                              _sliderValue.text.Update();

                        }
                  }
            };

		// Releasing the handle fires up, then value-change, as the pad save does; ignored in timer
		// mode.
		oSlider.handler.onUpCallback += delegate (syvelinIGui3dButtonProController sender) {
			//dont respond to up on timer mode
			if (_isTimerMode == false) {
				//update valueschanged 
				//echonomicator calls
				if (_onSliderUpCallback != null)
					_onSliderUpCallback(this);
				if (_onValueChangeCallback != null)
					_onValueChangeCallback(this);
				}
		};
            // In timer mode a click on the slider body is forwarded as a component click.
            oSlider.item.selectionCallbacks.onClickedCallback += delegate(syvelinSelectionManager.SelectionData oData) {
                  if (_isTimerMode == true) {
                        if (_onClickComponentCallback != null) {
                              _onClickComponentCallback();
                        }
                  }
            };
		// Long-pressing the handle opens the same numeric pad as a long press on the row, under
		// the same one-pad rule.
		oSlider.handler.longDown = true;
            oSlider.handler.onLongDownCallback += delegate(syvelinIGui3dButtonProController a) {
                  if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle) {//open numeric pad
                        if (_numericPad == null) {
                              _numericPad = msFactory.CreateEveNumericPad("_numPad");
                              _numericPad.SetText(oSlider.value);
                              _numericPad.item.layer = _baseItem.item.layer;

                              update_presentation();

                              _numericPad.onCloseNumericPad = delegate(syvelinIGui3dEveNumericPadProController sender) {
                                    GameObject.Destroy(sender.item.gameObject);
                                    _numericPad = null;
                              };

                              _numericPad.onSaveNumericPad = delegate(syvelinIGui3dEveNumericPadProController sender) {
                                    bool _isValid;
                                    float _value = (float)sender.GetValue(out _isValid);
                                    if (_isValid) {
                                          oSlider.SetValue(_value);
                                    }

                                    //echonomicator calls
                                    if (_onSliderUpCallback != null) {
                                          _onSliderUpCallback(this);
                                    }
                                    if (_onValueChangeCallback != null) {
                                          _onValueChangeCallback(this);
                                    }
                                    GameObject.Destroy(sender.item.gameObject);
                                    _numericPad = null;
                              };
                              _numericPad.Update();
                              update_presentation();
                        }
                  }
            };

            // The value text starts empty, hidden, clear and non-interactive, centred, with its
            // overflow continuing; icon style activates it.
            _sliderValue = syvelin.Unity.Gui.System.CreateText();
		_sliderValue.item.transform.parent = _baseItem.item.transform;
		_sliderValue.item.name = "_sliderValue";
		_sliderValue.text.anchor = TextAnchor.MiddleCenter;
		_sliderValue.text.text = string.Empty;
		_sliderValue.text.Update();
		_sliderValue.item.isActive = false;
		_sliderValue.item.mesh.color = Color.clear;
		_sliderValue.text.eOverflow = syvelinGui3dMeshText.EOverFlow.Continue;
		_sliderValue.text.overflow = true;
		_sliderValue.item.isInteractive = false;
		_sliderValue.item.mesh.Update();
		
		_zHeight =_alpha.z;
	}

	public void onDestroy() {
		_baseItem.onDestroy();
	}

	private void onScreenChanged(float w, float h) {
		update_presentation();
	}

	/// <summary>
	/// Moves any open pad and all children to the new layer so they keep rendering together.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer) {
		if (_numericPad != null)
			_numericPad.item.layer = oObj.layer;
		_sliderValue.item.layer = _baseItem.item.layer = oSlider.item.layer = oObj.layer;
	}
	
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
		update_presentation();
	}

	private void onTransparencyChanged(float transparency) {
		// Disabled items invert and scale the transparency: 0.2 with a disableFactor of 0.5 gives
		// 0.8 × 0.5 = 0.4.
		if (_isDisable == true) {
			if (_numericPad != null) {
				_numericPad.item.transparency = (1.0f - transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
			}
			_sliderValue.item.transparency = oSlider.item.transparency = (1.0f - transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
		} else {
			if (_numericPad != null) {
				_numericPad.item.transparency = transparency;
			}
			_sliderValue.item.transparency = oSlider.item.transparency = transparency;
		}
	}

	public void DisableAllInteraction(bool value) {
		// The flag stops update_presentation from overriding these settings; clearing it lets the
		// next pass restore interactivity from IsDisable.
		_disableAllInteraction = value;
		item.isInteractive = !value;
		oSlider.item.isInteractive = !value;
		oSlider.handler.item.isInteractive = !value;
	}
	
	public void SetValue(float value) {
		oSlider.SetValue(value);
	}


	private void update_presentation() {
		// Sets the active children and layout for the current style, then applies the hide and
		// disable rules, then updates the base row.
		switch (item.eVisualStyle) {
		case syvelinGui3dItem.EVisualStyle.RowStyle:
			if (!oSlider.item.isActive)
				oSlider.item.isActive = true;
			if (_sliderValue.item.isActive)
				_sliderValue.item.isActive = false;
			// The slider takes half the row width and 90% of the standard row height: a 4 × 1 row
			// with row height 1 gives a 2 × 0.9 slider at (2, -0.05).
			oSlider.item.size = new Vector3(_baseItem.item.size.x / 2f, msUtility.CalculateHeightRow(0) * 0.9f, _baseItem.item.size.z);
			oSlider.item.transform.localPosition = new Vector3(_baseItem.item.size.x / 2, -(_baseItem.item.size.y - oSlider.item.size.y) / 2, -0.002f);
			List<float> _list = new List<float>();
			_list.Add(_baseItem.text.offset.x);
			_list.Add(oSlider.item.size.x);
			// The label shrinks so its offset plus the slider width fit within the row width.
			_baseItem.overflowScale = msUtility.TextOverFlowScale(_list, _baseItem.item.size.x);
			_baseItem.text.Update();
			if (_numericPad != null) {
				_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
				_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
			}
			break;
		case syvelinGui3dItem.EVisualStyle.IconStyle:
			_sliderValue.item.isActive = true;
			// Map-style rows show the icon stored by SetIcon instead of the value.
			if (!_baseItem.isMapStyle) {
				_sliderValue.text.text = System.Math.Round(oSlider.value, _digits).ToString() + _suffix;
			}
			else {
				_sliderValue.item.mesh.texture = sliderIcon.Icon;
				_sliderValue.item.mesh.textureOffset = sliderIcon.IconTextureOffset;
				_sliderValue.item.mesh.textureSize = sliderIcon.IconTextureSize;
				_sliderValue.item.mesh.color = sliderIcon.IconTextureColor;
				_sliderValue.text.text = string.Empty;
			}
			if (oSlider.item.isActive)
				oSlider.item.isActive = false;
			// The value text covers the whole row.
			_sliderValue.item.size = _baseItem.item.size;
			_sliderValue.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _sliderValue.item.size.x) / 2, -(_baseItem.item.size.y - _sliderValue.item.size.y)/ 2, -0.001f);
			// Font size is 30% of the row width, capped at 30% of the standard row height: width 1
			// and row height 2 give min(0.3, 0.6) = 0.3.
			float _size = _baseItem.item.size.x * 0.3f;
			if ((msUtility.CalculateHeightRow(0) * 0.3f) < _size)
				_size = msUtility.CalculateHeightRow(0) * 0.3f;
			_sliderValue.text.fontSize = _size;
			_sliderValue.Update();
			_sliderValue.text.Update();
			if (_numericPad != null) {
				_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
				_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
			}
			break;
		case syvelinGui3dItem.EVisualStyle.SummaryStyle:
			// In summary style the slider fills the whole row with its texture cleared, and the
			// value text is hidden.
			_baseItem.item.mesh.texture = null;
			if (_sliderValue.item.isActive)
				_sliderValue.item.isActive = false;
			if (!oSlider.item.isActive)
				oSlider.item.isActive = true;
			oSlider.item.size = _baseItem.item.size;
			oSlider.item.transform.localPosition = new Vector3(0, 0, -0.002f);
			// This is the only Escape check, so back closes edit mode only while layout passes
			// run.
			if (_editMode && Input.GetKeyDown(KeyCode.Escape)) {//leave edit mode if back button is pressed
				_onCloseSliderMode();
			}
			if (_numericPad != null) {
				_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
				_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
			}
			break;
		}

		// Hiding makes the slider mesh transparent and sets the text transparency to 1; the
		// disable block below overwrites the text value except when hidden and enabled.
		if (_isHide) {
			oSlider.item.mesh.isTrasparent = true;
			_sliderValue.item.transparency = 1.0f;
		} else {
			oSlider.item.mesh.isTrasparent = false;
			_sliderValue.item.transparency = 0.0f;
		}
		
		if (_isDisable == true) {
			// Same inverted, scaled formula as onTransparencyChanged.
			oSlider.item.transparency = (1.0f - _baseItem.item.transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
			if (_disableAllInteraction == false)
				oSlider.item.isInteractive = false;
			_sliderValue.item.transparency = (1.0f - _baseItem.item.transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
			if (_disableAllInteraction == false)
				_baseItem.item.isInteractive = false;
		} else {
			oSlider.item.transparency = _baseItem.item.transparency;
			if (_disableAllInteraction == false)
				oSlider.item.isInteractive = true;
			if (_isHide == false)
				_sliderValue.item.transparency = _baseItem.item.transparency;
			if (_disableAllInteraction == false)
				_baseItem.item.isInteractive = true;
		}
		// The base row updates last, after its interactivity has been set above.
		_baseItem.Update();		
	}
	public void SetIcon(IconModel icon) {
		// A null icon is ignored. The icon is stored for icon-style layout but applied at once
		// only to map-style rows.
		if (null != icon) {
			sliderIcon = icon;
			if (_baseItem.isMapStyle) {
				_sliderValue.item.mesh.texture = icon.Icon;
				_sliderValue.item.mesh.textureOffset = icon.IconTextureOffset;
				_sliderValue.item.mesh.textureSize = icon.IconTextureSize;
				_sliderValue.item.mesh.color = icon.IconTextureColor;
			}
		}
	}
}
