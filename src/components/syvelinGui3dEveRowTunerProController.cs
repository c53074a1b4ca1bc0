/*
 * Drives a numeric tuner row: a stored value with a minus button, a plus button and a tappable
 * value text, all created in onAwake as children of a base row item. Pressing a side button steps
 * the value by the increment, rounds and clamps it through SetValue and starts a coroutine on the
 * host MonoBehaviour. Releasing the button stops the coroutines and fires the value-change
 * callback. Tapping or long-pressing the text either toggles an expanded overlay view or opens a
 * numeric pad, whose saved value also goes through SetValue. update_presentation lays the children
 * out for the base item's visual style (row, icon or summary) and reruns on size, screen, hide,
 * disable and value changes, so onAwake must run before any of these.
 */
using syvelin.Unity.Gui;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using syvelinGui3dBase = syvelin.Unity.Gui.System;

public class syvelinGui3dEveRowTunerProController : syvelinIGui3dEveRowTunerProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Host behaviour from onAwake. co_Manager starts and stops coroutines on it by name, so it
    /// must declare co_Decrement and co_Increment.
    /// </summary>
    private MonoBehaviour _behaviour;
    private syvelinIGui3dButtonProController _buttonLeft;
    private syvelinIGui3dButtonProController _buttonRight;
    private syvelinIGui3dTextProController _textValue;
    /// <summary>
    /// Non-null only while a numeric pad is open. The text's click handlers check it so at most one
    /// pad exists, and the pad's close and save handlers null it after destroying the pad.
    /// </summary>
    private syvelinIGui3dEveNumericPadProController _numericPad = null;
    /// <summary>
    /// Culture whose decimal separator replaces "." in the shown value. onAwake sets it from the
    /// mesh text locale and falls back to en-US.
    /// </summary>
    private CultureInfo _cultureInfo;

    /// <summary>
    /// Icons given through setIcons. When _leftIcon or _rightIcon is null, the button state
    /// callbacks swap the skin's default "less" and "plus" sprites; otherwise they only recolour.
    /// </summary>
    private IconModel _componentIcon = null;
    private IconModel _rightIcon = null;
    private IconModel _leftIcon = null;
    /// <summary>
    /// Current value. SetValue clamps it into [minValue, maxValue], and so does each layout pass
    /// that shows the value text.
    /// </summary>
    private double _actualValue = 0;
    /// <summary>
    /// Set by DisableAllInteraction. While true, update_presentation leaves the text's
    /// interactivity alone, so the disable logic cannot undo the lock.
    /// </summary>
    private bool _disableAllInteraction = false;
    private bool _forceTextValueFontSize = false;

    /// <summary>
    /// Underlying row that owns the root item, the label text and the visual style. The item and
    /// text properties return its members, and every child is parented under its item.
    /// </summary>
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    /// <summary>
    /// When non-empty, the value is shown through msUtility.AsTextFormatString instead of the
    /// decimal-separator and measurementUnit path.
    /// </summary>
    private List<msTextFormat> _textFormat = new List<msTextFormat>();

    /// <summary>
    /// Local z the numeric pad gets after it is aligned to the screen, in each layout branch.
    /// </summary>
    private float _zHeigthNumericPad = -0.05f;
    public float zHeigthNumericPad
    {
        get { return _zHeigthNumericPad; }
        // Relayouts at once, so it must not be set before onAwake has created the children.
        set { _zHeigthNumericPad = value; update_presentation(); }
    }

    /// <summary>
    /// Defaults give a range of 5 to 30 stepped by 0.1 with one digit. These setters don't relayout
    /// or re-clamp; new bounds take effect on the next SetValue or on a layout that shows the
    /// value.
    /// </summary>
    private float _maxValue = 30;
    private float _minValue = 5;
    private float _increment = 0.1f;
    private int _numberOfDigit = 1;
    /// <summary>
    /// Z offset given to the side buttons in onAwake (-0.001), exposed through zHeight.
    /// </summary>
    private float _zHeight = 0;
    public syvelinIGui3dMeshText textValue { get { return _textValue.text; } }

    public int numberOfDigit { get => _numberOfDigit; set => _numberOfDigit = value; }
    public float maxValue { get => _maxValue; set => _maxValue = value; }
    public float minValue { get => _minValue; set => _minValue = value; }
    public float increment { get => _increment; set => _increment = value; }
    public List<msTextFormat> TextFormat { get => _textFormat; set => _textFormat = value; }

    /// <summary>
    /// Appended after a space when no text format is set. Empty means the bare number is shown.
    /// </summary>
    private string _measurementUnit = string.Empty;
    public string measurementUnit
    {
        get => _measurementUnit; set => _measurementUnit = value;
    }

    /// <summary>
    /// When true, no layout branch overwrites the value text's font size, so a size set by the
    /// caller is kept.
    /// </summary>
    public bool forceTextValueFontSize
    {
        get => _forceTextValueFontSize;
        set => _forceTextValueFontSize = value;
    }

    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }

    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }

    public float zHeight { get { return _zHeight; } }

    public bool isFeedbackBarVisible
    {
        get { return _baseItem.isFeedbackBarVisible; }
        set { _baseItem.isFeedbackBarVisible = value; }
    }
    public bool isArrowSubMenuVisible
    {
        get => _baseItem.isArrowSubMenuVisible;
        set => _baseItem.isArrowSubMenuVisible = value;
    }

    private bool _isVertical = false;

    public bool isVertical
    {
        get => _isVertical;
        set
        {
            _isVertical = value;
        }
    }

    // Callbacks.
    private syvelinGui3dEveRowTunerProEvent _onValueChangeCallback = null;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback = null;
    private syvelinGui3dEveRowProEvent _onClickedCallback = null;

    /// <summary>
    /// Fired on button release, on numeric-pad save and by DispatchEvents, but not on button press
    /// or SetValue.
    /// </summary>
    public syvelinGui3dEveRowTunerProEvent onValueChangeCallback { get => _onValueChangeCallback; set => _onValueChangeCallback = value; }

    /// <summary>
    /// Called when the value text is clicked in timer mode, in both map and non-map style.
    /// </summary>
    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get => _onClickComponentCallback; set => _onClickComponentCallback = value; }

    public syvelinGui3dEveRowProEvent onClickedCallback { get => _onClickedCallback; set => _onClickedCallback = value; }

    // Attributes.
    private bool _isHide = false;
    private bool _isDisable = false;
    /// <summary>
    /// In timer mode the buttons ignore presses and state changes, no numeric pad opens, and a text
    /// click goes to onClickComponentCallback.
    /// </summary>
    private bool _isTimerMode = false;
    /// <summary>
    /// setBaseItemUIView and onScreenChanged never move a timer row between icon and summary view,
    /// and in icon style the row keeps showing its value text.
    /// </summary>
    private bool _isTimerRow = false;

    /// <summary>
    /// Public entry point for a full relayout. It dereferences the children, so it needs onAwake to
    /// have run first.
    /// </summary>
    public void Update()
    {
        update_presentation();
    }

    public bool IsHide
    {
        get { return _isHide; }
        set
        {
            // Compares first so repeated assignments skip the relayout. The flag is mirrored on
            // the base row before the layout reads it.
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
        get { return _isDisable; }
        set
        {
            // Same pattern as IsHide: only a real change is forwarded to the base row and triggers
            // a relayout.
            if (_isDisable != value)
            {
                _isDisable = value;
                _baseItem.IsDisable = value;
                update_presentation();
            }
        }
    }

    /// <summary>
    /// Neither setter relayouts, so callers call Update for the change to show.
    /// </summary>
    public bool isTimerMode { get => _isTimerMode; set => _isTimerMode = value; }
    public bool isTimerRow { get => _isTimerRow; set => _isTimerRow = value; }

    private bool _valueChangeOnUp = true;

    /// <summary>
    /// True while the side buttons are shown in icon or summary view. Text clicks in map style
    /// toggle it; the overlay event and screen changes clear it.
    /// </summary>
    private bool _areLateralButtonsActive = false;
    /// <summary>
    /// Handed to ShowOverlayCamera when the row expands. The handler added in onAwake collapses the
    /// row again.
    /// </summary>
    private OverlayLayerEvent _onOverlayEvent = null;
    private bool _editMode = false;

    private bool _keepOpen = false;

    public bool valueChangeOnUp { get => _valueChangeOnUp; set => _valueChangeOnUp = value; }
    /// <summary>
    /// In icon style, keeps the value text instead of the component icon while collapsed. setIcons
    /// also skips the component icon while it is set.
    /// </summary>
    public bool keepOpen { get => _keepOpen; set
        {
            _keepOpen = value;
            update_presentation();
        } }

    public void onAwake(MonoBehaviour behaviour)
    {
        try
        {
            // GetCultureInfo throws for an unknown culture name. The catch falls back to en-US, so
            // formatting always has a culture.
            _cultureInfo = CultureInfo.GetCultureInfo(syvelinGui3dMeshText.locale);
        }
        catch (Exception)
        {
            _cultureInfo = CultureInfo.GetCultureInfo("en-US");
        }

        _behaviour = behaviour;

        // The base row must be awake first, because the callbacks below hook its item and the
        // children are parented to it.
        _baseItem.onAwake(behaviour);
        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        // Puts the buttons slightly in front of the row along z.
        Vector3 zHeigth = new Vector3(0, 0, -0.001f);

        // Left.
        _buttonLeft = syvelinGui3dBase.CreateButton();
        _buttonLeft.item.name = "_buttonLeft";
        _buttonLeft.item.gameObject.transform.parent = _baseItem.item.transform;
        _buttonLeft.item.gameObject.transform.localPosition = new Vector3(_buttonLeft.item.gameObject.transform.localPosition.x, _buttonLeft.item.gameObject.transform.localPosition.y, zHeigth.z);
        _buttonLeft.text.text = string.Empty;
        _buttonLeft.item.mesh.texture = syvelinGui3dBase.skin.eveIcons.texture;
        // The skin atlas lookup packs the sprite size in x,y and its offset in z,w. The state
        // lambdas below capture t and reassign it before each read.
        Vector4 t = syvelinGui3dBase.skin.eveIcons.Get("less");
        _buttonLeft.item.mesh.textureSize = new Vector2(t.x, t.y);
        _buttonLeft.item.mesh.textureOffset = new Vector2(t.z, t.w);
        _buttonLeft.item.mesh.scale = new Vector3(0.7f, 0.7f, 0);
        // For the default sprites, the Selected and NotSelected states swap both the atlas and the
        // colour. With a custom icon the texture stays as setIcons left it and only the colour
        // changes. Any other state leaves the mesh as is.
        _buttonLeft.onGfxStateCallback = (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            if (!_isTimerMode)
            {
                if (_leftIcon == null)
                {
                    if (eState == syvelinGui3dButtonProController.EGfxState.Selected)
                    {
                        _buttonLeft.item.mesh.texture = syvelinGui3dBase.skin.eveIconsSelected.texture;
                        t = syvelinGui3dBase.skin.eveIconsSelected.Get("less");
                        _buttonLeft.item.mesh.textureSize = new Vector2(t.x, t.y);
                        _buttonLeft.item.mesh.textureOffset = new Vector2(t.z, t.w);
                        _buttonLeft.item.mesh.color = syvelinGui3dBase.skin.eveSelectionColor;
                    }
                    else if (eState == syvelinGui3dButtonProController.EGfxState.NotSelected)
                    {
                        _buttonLeft.item.mesh.texture = syvelinGui3dBase.skin.eveIcons.texture;
                        t = syvelinGui3dBase.skin.eveIcons.Get("less");
                        _buttonLeft.item.mesh.textureSize = new Vector2(t.x, t.y);
                        _buttonLeft.item.mesh.textureOffset = new Vector2(t.z, t.w);
                        _buttonLeft.item.mesh.color = Color.white;
                    }
                }
                else
                {
                    if (eState == syvelinGui3dButtonProController.EGfxState.Selected)
                    {
                        _buttonLeft.item.mesh.color = _leftIcon.IconSelectedTextureColor;
                    }
                    else if (eState == syvelinGui3dButtonProController.EGfxState.NotSelected)
                    {
                        _buttonLeft.item.mesh.color = _leftIcon.IconTextureColor;
                    }
                }
            }
        };
        _buttonLeft.onDownCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (!_isTimerMode)
            {
                // Steps the raw value, then rounds it to the increment with 6 digits; SetValue
                // then rounds again with numberOfDigit and clamps. Example: 5.0 minus 0.1 gives
                // 4.9, which is clamped to the default minimum 5.
                _actualValue -= this.increment;
                SetValue(syvelinMathUtility.RoundWithStep(_actualValue, _increment, 6));
                // Starts co_Decrement on the host for auto-repeat while the button is held.
                // Listeners are notified only on release.
                co_Manager(ECommandTuner.MouseDownMinus);
            }
        };
        _buttonLeft.onUpCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (!_isTimerMode)
            {
                // StopAllCoroutines ends the repeat, along with any other coroutine running on the
                // host behaviour.
                co_Manager(ECommandTuner.MouseUpMinus);
                if (_onValueChangeCallback != null)
                {
                    _onValueChangeCallback.Invoke(this);
                }
            }
        };

        // Right.
        _buttonRight = syvelinGui3dBase.CreateButton();
        _buttonRight.item.name = "_buttonRight";
        _buttonRight.item.gameObject.transform.parent = _baseItem.item.transform;
        _buttonRight.item.gameObject.transform.localPosition = new Vector3(_buttonRight.item.gameObject.transform.localPosition.x, _buttonRight.item.gameObject.transform.localPosition.y, zHeigth.z);
        _buttonRight.text.text = string.Empty;
        _buttonRight.item.mesh.texture = syvelinGui3dBase.skin.eveIcons.texture;
        t = syvelinGui3dBase.skin.eveIcons.Get("plus");
        _buttonRight.item.mesh.textureSize = new Vector2(t.x, t.y);
        _buttonRight.item.mesh.textureOffset = new Vector2(t.z, t.w);
        _buttonRight.onGfxStateCallback = (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            if (!_isTimerMode)
            {
                if (_rightIcon == null)
                {
                    if (eState == syvelinGui3dButtonProController.EGfxState.Selected)
                    {
                        _buttonRight.item.mesh.texture = syvelinGui3dBase.skin.eveIconsSelected.texture;
                        t = syvelinGui3dBase.skin.eveIconsSelected.Get("plus");
                        _buttonRight.item.mesh.textureSize = new Vector2(t.x, t.y);
                        _buttonRight.item.mesh.textureOffset = new Vector2(t.z, t.w);
                        _buttonRight.item.mesh.color = syvelinGui3dBase.skin.eveSelectionColor;
                    }
                    else if (eState == syvelinGui3dButtonProController.EGfxState.NotSelected)
                    {
                        _buttonRight.item.mesh.texture = syvelinGui3dBase.skin.eveIcons.texture;
                        t = syvelinGui3dBase.skin.eveIcons.Get("plus");
                        _buttonRight.item.mesh.textureSize = new Vector2(t.x, t.y);
                        _buttonRight.item.mesh.textureOffset = new Vector2(t.z, t.w);
                        _buttonRight.item.mesh.color = Color.white;
                    }
                }
                else
                {
                    if (eState == syvelinGui3dButtonProController.EGfxState.Selected)
                    {
                        _buttonRight.item.mesh.color = _rightIcon.IconSelectedTextureColor;
                    }
                    else if (eState == syvelinGui3dButtonProController.EGfxState.NotSelected)
                    {
                        _buttonRight.item.mesh.color = _rightIcon.IconTextureColor;
                    }
                }
            }
        };
        _buttonRight.item.mesh.scale = new Vector3(0.7f, 0.7f, 0);
        _buttonRight.onDownCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (!_isTimerMode)
            {
                // Mirror of the minus button. Example: at the default maximum 30, adding 0.1 gives
                // 30.1, which SetValue clamps back to 30.
                _actualValue += this.increment;
                SetValue(syvelinMathUtility.RoundWithStep(_actualValue, _increment, 6));
                co_Manager(ECommandTuner.MouseDownPlus);
            }
        };
        _buttonRight.onUpCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (!_isTimerMode)
            {
                co_Manager(ECommandTuner.MouseUpPlus);
                if (_onValueChangeCallback != null)
                {
                    _onValueChangeCallback.Invoke(this);
                }
            }
        };

        // Text.
        _textValue = syvelinGui3dBase.CreateText();
        _textValue.item.name = "_textValue";
        _textValue.item.gameObject.transform.parent = _baseItem.item.transform;
        // Starts at the left button's x,y with z -0.002, in front of the buttons.
        // update_presentation repositions it afterwards.
        _textValue.item.gameObject.transform.localPosition = new Vector3(_buttonLeft.item.gameObject.transform.localPosition.x, _buttonLeft.item.gameObject.transform.localPosition.y, -0.002f);
        _textValue.text.text = string.Empty;
        // Untextured, fully transparent mesh, so only the glyphs show until setIcons gives it a
        // component icon.
        _textValue.item.mesh.texture = null;
        _textValue.item.mesh.color = Color.clear;
        _textValue.text.richText = true;
        _textValue.text.color = syvelinGui3dBase.skin.eveSelectionColor;
        // MiddleLeft is only the initial anchor; every layout branch sets MiddleCenter.
        _textValue.text.anchor = TextAnchor.MiddleLeft;
        _textValue.text.eOverflow = syvelinGui3dMeshText.EOverFlow.Continue;
        _textValue.text.overflow = true;
        _textValue.text.Update();

        // Background.
        _textValue.item.mesh.texture = null;
        _textValue.item.mesh.color = Color.clear;
        // The value text itself is the tap target. Long-down must be enabled for
        // onLongDownCallback to fire.
        _textValue.item.isInteractive = true;
        _textValue.item.selectionCallbacks.enableLongDown = true;
        _textValue.item.selectionCallbacks.onLongDownCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            // The long press opens the pad only in map style, where a plain click toggles the
            // expanded view instead. It also requires that timer mode is off and that no pad is
            // already open.
            if (_baseItem.isMapStyle && !_isTimerMode && _numericPad == null)
            {
                // The pad starts with the current value and the row's layer. The following
                // relayout sizes it to the screen and sets its z.
                _numericPad = msFactory.CreateEveNumericPad("_numPad");
                _numericPad.SetText(GetValue());
                _numericPad.item.layer = _baseItem.item.layer;
                update_presentation();
                _numericPad.onCloseNumericPad = (syvelinIGui3dEveNumericPadProController sender) => 
                {
                    // Destroying the pad's GameObject and nulling the field lets the next tap open
                    // a fresh pad.
                    GameObject.Destroy(sender.item.gameObject);
                    _numericPad = null;
                };
                _numericPad.onSaveNumericPad = (syvelinIGui3dEveNumericPadProController sender) =>
                {
                    bool isValid = false;
                    // Invalid input leaves the value unchanged, but listeners are still notified
                    // before the pad is destroyed.
                    var newValue = sender.GetValue(out isValid);
                    if (isValid)
                    {
                        this.SetValue(newValue);
                    }
                    if (_onValueChangeCallback != null)
                    {
                        _onValueChangeCallback.Invoke(this);
                    }
                    GameObject.Destroy(sender.item.gameObject);
                    _numericPad = null;
                };
                _numericPad.Update();
            }
        };
        // In map style a click toggles the lateral buttons and the expanded view, or forwards to
        // the component callback in timer mode. Otherwise it opens the numeric pad the same way
        // the long press does.
        _textValue.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (_baseItem.isMapStyle)
            {
                if (!_isTimerMode)
                {
                    _areLateralButtonsActive = !_areLateralButtonsActive;
                    // setBaseItemUIView switches the style first, then update_presentation lays
                    // out the side buttons for the new flag.
                    setBaseItemUIView();
                }
                else
                {
                    if (_onClickComponentCallback != null)
                    {
                        _onClickComponentCallback();
                    }
                }
                // Runs in timer mode too, after the component callback.
                update_presentation();
            }
            else
            {
                if (!_isTimerMode)
                {
                    if (_numericPad == null)
                    {
                        _numericPad = msFactory.CreateEveNumericPad("_numPad");
                        _numericPad.SetText(GetValue());
                        _numericPad.item.layer = _baseItem.item.layer;
                        update_presentation();
                        _numericPad.onCloseNumericPad = (syvelinIGui3dEveNumericPadProController sender) =>
                        {
                            GameObject.Destroy(sender.item.gameObject);
                            _numericPad = null;
                        };
                        _numericPad.onSaveNumericPad = (syvelinIGui3dEveNumericPadProController sender) =>
                        {
                            bool isValid = false;
                            var newValue = sender.GetValue(out isValid);
                            if (isValid)
                            {
                                this.SetValue(newValue);
                            }
                            if (_onValueChangeCallback != null)
                            {
                                _onValueChangeCallback.Invoke(this);
                            }
                            GameObject.Destroy(sender.item.gameObject);
                            _numericPad = null;
                        };
                        _numericPad.Update();
                    }
                }
                else
                {
                    if (_onClickComponentCallback != null)
                    {
                        _onClickComponentCallback();
                    }
                }
            }
        };

        // _onOverlayEvent is null here, so += makes this lambda the whole delegate. The flag is
        // cleared before setBaseItemUIView so the collapsed layout hides the side buttons.
        _onOverlayEvent += () =>
        {
            _areLateralButtonsActive = false;
            setBaseItemUIView();
        };
        _zHeight = zHeigth.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    private void onScreenChanged(float w, float h)
    {
        // Unless this is a timer row, any style other than row style collapses: side buttons off,
        // icon style, main layer, overlay camera hidden. The relayout below runs in every case.
        if (!isTimerRow)
        {
            if (_baseItem.item.eVisualStyle != syvelinGui3dItem.EVisualStyle.RowStyle)
            {
                _areLateralButtonsActive = false;
                _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                _editMode = false;

                item.layer = syvelinGui3dBase.mainLayerID;

                syvelinGui3dBase.ShowOverlayCamera(false);
            }
        }
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // Keeps the open pad and all three children on the row's layer, for example when
        // setBaseItemUIView moves the row to the overlay layer.
        if (_numericPad != null)
        {
            _numericPad.item.layer = oObj.layer;
        }

        _textValue.item.layer = _buttonLeft.item.layer = _buttonRight.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        // While disabled, the value text uses the disable formula from update_presentation, based
        // on the base item's own transparency. Only the buttons take the passed value.
        if (_isDisable)
        {
            _textValue.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelinGui3dBase.skin.disableFactor);
            _buttonLeft.item.transparency = _buttonRight.item.transparency = transparency;
        }
        else
        {
            _textValue.item.transparency = _buttonLeft.item.transparency = _buttonRight.item.transparency = transparency;
        }
    }

    /// <summary>
    /// The switch picks a branch by the base item's visual style. The hide and disable rules and
    /// the base row update after the switch run for every style.
    /// </summary>
    private void update_presentation()
    {
        switch (item.eVisualStyle)
        {
            // Row style lays out right to left: right button flush with the right edge, value text
            // to its left, left button to the left of the text, each centred vertically by the
            // -h/2 + childH/2 term.
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                // Right.
                {
                    var oSize = _baseItem.item.size;

                    // The button size is derived from the row width through msUtility. x = row
                    // width - button width puts the button's right edge on the row's right edge.
                    _buttonRight.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);
                    _buttonRight.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _buttonRight.item.size.x), -oSize.y / 2 + _buttonRight.item.size.y / 2, _buttonRight.item.gameObject.transform.localPosition.z);

                    _buttonRight.item.mesh.scale = msUtility.CalculateScale(_buttonRight.item.size, 0.75f);
                    _buttonRight.item.mesh.Update();
                }

                // Value.
                {
                    // The font size is computed from the text's size as set by the previous
                    // layout, since its new size is assigned below.
                    if (!_forceTextValueFontSize)
                        _textValue.text.fontSize = msUtility.CalculateFontSize(_textValue.item.size, msUtility.EFontSize.large);
                    _textValue.text.anchor = TextAnchor.MiddleCenter;
                    _textValue.text.Update();

                    // Width cap is half the row width minus two right-button heights. Example: a
                    // row 10 wide with a 1x1 button gives a cap of 3. A text 2 wide gets width 2,
                    // or the left button's width if that is larger; a text 4 wide is cut to 3.
                    var sizeText = _textValue.text.MeasureText(_textValue.text.text);
                    if (sizeText.x < (_baseItem.item.size.x / 2) - (_buttonRight.item.size.y * 2))
                    {
                        float width = sizeText.x;

                        // The left button size read here comes from the previous pass; the left
                        // block below recomputes it.
                        if (sizeText.x < _buttonLeft.item.size.x) width = _buttonLeft.item.size.x;

                        _textValue.item.size = new Vector3(width, _baseItem.item.size.y);
                    }
                    else
                    {
                        // Squared!
                        if (_buttonRight.item.size.x > _buttonRight.item.size.y)
                        {
                            // Uses the smaller side of the right button in the cap, the height
                            // when the button is wider than tall.
                            _textValue.item.size = new Vector3(_baseItem.item.size.x / 2 - (_buttonRight.item.size.y * 2), _baseItem.item.size.y);
                        }
                        else
                        {
                            _textValue.item.size = new Vector3(_baseItem.item.size.x / 2 - (_buttonRight.item.size.x * 2), _baseItem.item.size.y);
                        }
                    }

                    // Places the text so its right edge meets the right button's left edge.
                    _textValue.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _buttonRight.item.size.x) - _textValue.item.size.x, -_baseItem.item.size.y / 2 + _textValue.item.size.y / 2, _buttonRight.item.gameObject.transform.localPosition.z);
                    _textValue.text.Update();
                }

                // Left.
                {
                    var oSize = _baseItem.item.size;

                    _buttonLeft.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);
                    // x = row width - right button - text - left button, which puts the left
                    // button right before the text.
                    _buttonLeft.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _buttonRight.item.size.x - (_textValue.item.size.x)) - _buttonLeft.item.size.x, -oSize.y / 2 + _buttonLeft.item.size.y / 2, _buttonLeft.item.gameObject.transform.localPosition.z);

                    _buttonLeft.item.mesh.scale = msUtility.CalculateScale(_buttonLeft.item.size, 0.75f);
                    _buttonLeft.item.mesh.Update();
                }

                // Text.
                {
                    // The label offset and the three child widths go to TextOverFlowScale together
                    // with the row width. The result becomes the base row's overflowScale before
                    // its label is redrawn.
                    var list = new List<float>();
                    list.Add(_baseItem.text.offset.x);
                    list.Add(_buttonRight.item.size.x);
                    list.Add(_textValue.item.size.x);
                    list.Add(_buttonLeft.item.size.x);
                    _baseItem.overflowScale = msUtility.TextOverFlowScale(list, _baseItem.item.size.x);
                    _baseItem.text.Update();
                }

                if (_numericPad != null)
                {
                    // The pad is sized to the app screen and aligned to it, then only its z is
                    // replaced.
                    _numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _numericPad.item.AlignToScreen(msScreen.AlignmentMode);
                    _numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
                }
                break;
            // Collapsed view: the text fills the row and the side buttons sit outside it, the
            // right one at +width and the left one at -width. They are active only when lateral
            // buttons are on.
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                var oSizeIcon = _baseItem.item.size;

                //Right.
                if (!_areLateralButtonsActive)
                {
                    _buttonRight.item.isActive = false;
                    // x reads the button's size before the next line sets it to the row size, so
                    // it reflects the previous layout.
                    _buttonRight.item.transform.localPosition = new Vector3(_buttonRight.item.size.x, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonRight.item.size = _baseItem.item.size;
                }
                else
                {
                    _buttonRight.item.isActive = true;
                    _buttonRight.item.transform.localPosition = new Vector3(_buttonRight.item.size.x, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonRight.item.size = _baseItem.item.size;
                }

                // Text.
                if ((!_areLateralButtonsActive) && (!_keepOpen) && (!_isTimerRow))
                {
                    _textValue.text.text = string.Empty;
                    _textValue.text.Update();
                    _textValue.item.mesh.isEmpty = false;
                    _textValue.item.mesh.Update();
                    // Re-applies the stored icons, which puts the component icon back on the text
                    // mesh for map-style rows that are not kept open.
                    setIcons(_componentIcon, _rightIcon, _leftIcon);
                }
                else
                {
                    // This clamp also catches bounds changed since the last SetValue. Example:
                    // with min 5, a stored 3 is shown and kept as 5.
                    if (_actualValue < minValue)
                    {
                        _actualValue = minValue;
                    }
                    else if (_actualValue > maxValue)
                    {
                        _actualValue = maxValue;
                    }

                    if (_textFormat != null && _textFormat.Count > 0)
                    {
                        _textValue.text.text = msUtility.AsTextFormatString(_actualValue.ToString(), _textFormat);
                    }
                    else
                    {
                        // ToString output has "." replaced by the culture's separator. Example:
                        // 12.5 with a "," culture and unit "kg" shows "12,5 kg".
                        string value = _actualValue.ToString().Replace(".", _cultureInfo.NumberFormat.NumberDecimalSeparator);

                        if (measurementUnit != string.Empty)
                        {
                            _textValue.text.text = value + " " + measurementUnit;
                        }
                        else
                        {
                            _textValue.text.text = value;
                        }
                    }

                    // isEmpty is set true while the mesh carries text and false while it carries
                    // the component icon.
                    _textValue.item.mesh.isEmpty = true;
                    _textValue.item.mesh.Update();
                }
                // The icon view uses the medium font; row style uses large, and summary style uses
                // large with a 1.3 factor.
                if (!_forceTextValueFontSize)
                    _textValue.text.fontSize = msUtility.CalculateFontSize(_textValue.item.size, msUtility.EFontSize.medium);

                _textValue.text.anchor = TextAnchor.MiddleCenter;
                // The text covers the whole row, so the centring term (w - w)/2 gives x 0.
                _textValue.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);

                _textValue.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _textValue.item.size.x) / 2, -oSizeIcon.y / 2 + _textValue.item.size.y / 2, _buttonRight.item.gameObject.transform.localPosition.z);
                _textValue.text.Update();

                //Left.
                if (!_areLateralButtonsActive)
                {
                    _buttonLeft.item.isActive = false;
                    _buttonLeft.item.transform.localPosition = new Vector3(-_buttonLeft.item.size.x, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonLeft.item.size = _baseItem.item.size;
                }
                else
                {
                    _buttonLeft.item.isActive = true;
                    _buttonLeft.item.transform.localPosition = new Vector3(-_buttonLeft.item.size.x, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonLeft.item.size = _baseItem.item.size;
                }

                if (_numericPad != null)
                {
                    _numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _numericPad.item.AlignToScreen(msScreen.AlignmentMode);
                    _numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
                }
                break;
            // Expanded view. With lateral buttons on, each button takes a quarter of the row
            // width, the left one at x 0 and the right one at the right edge. With them off, both
            // are inactive, cover the row and sit at x 0.
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                var oSize2 = _baseItem.item.size;

                //Right.
                if (!_areLateralButtonsActive)
                {
                    _buttonRight.item.isActive = false;
                    _buttonRight.item.transform.localPosition = new Vector3(0, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonRight.item.size = _baseItem.item.size;
                    _buttonRight.item.mesh.scale = msUtility.CalculateScale(_buttonRight.item.size, 0.75f);
                    _buttonRight.item.mesh.Update();
                }
                else
                {
                    _buttonRight.item.isActive = true;
                    // x uses the right button's size before the quarter-width assignment on the
                    // next line, so after a width change it settles on the following layout.
                    _buttonRight.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _buttonRight.item.size.x), _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonRight.item.size = new Vector3(_baseItem.item.size.x / 4, _baseItem.item.size.y);
                    _buttonRight.item.mesh.scale = msUtility.CalculateScale(_buttonRight.item.size, 0.75f);
                    _buttonRight.item.mesh.Update();
                }

                // Text.
                if ((!_areLateralButtonsActive) && (_isTimerMode))
                {
                    _textValue.text.text = string.Empty;
                    _textValue.text.Update();
                    _textValue.item.mesh.isEmpty = false;
                    _textValue.item.mesh.Update();
                    setIcons(_componentIcon, _rightIcon, _leftIcon);
                }
                else
                {
                    if (_actualValue < minValue)
                    {
                        _actualValue = minValue;
                    }
                    else if (_actualValue > maxValue)
                    {
                        _actualValue = maxValue;
                    }

                    if (_textFormat != null && _textFormat.Count > 0)
                    {
                        _textValue.text.text = msUtility.AsTextFormatString(_actualValue.ToString(), _textFormat);
                    }
                    else
                    {
                        string value = _actualValue.ToString().Replace(".", _cultureInfo.NumberFormat.NumberDecimalSeparator);

                        if (measurementUnit != string.Empty)
                        {
                            _textValue.text.text = value + " " + measurementUnit;
                        }
                        else
                        {
                            _textValue.text.text = value;
                        }
                    }
                    _textValue.item.mesh.isEmpty = true;
                    _textValue.item.mesh.Update();
                }
                if (!_forceTextValueFontSize)
                    _textValue.text.fontSize = msUtility.CalculateFontSize(_textValue.item.size, msUtility.EFontSize.large, 1.3f);
                _textValue.text.anchor = TextAnchor.MiddleCenter;
                _textValue.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);

                // Uses a fixed z of -0.01 here, where the other branches take the right button's
                // z.
                _textValue.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _textValue.item.size.x) / 2, -oSize2.y / 2 + _textValue.item.size.y / 2, -0.01f);
                _textValue.text.Update();

                //Left.
                if (!_areLateralButtonsActive)
                {
                    _buttonLeft.item.isActive = false;
                    _buttonLeft.item.transform.localPosition = new Vector3(0, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonLeft.item.size = _baseItem.item.size;
                    _buttonLeft.item.mesh.scale = msUtility.CalculateScale(_buttonLeft.item.size, 0.75f);
                    _buttonLeft.item.mesh.Update();
                }
                else
                {
                    _buttonLeft.item.isActive = true;
                    _buttonLeft.item.size = new Vector3(_baseItem.item.size.x / 4, _baseItem.item.size.y);
                    _buttonLeft.item.transform.localPosition = new Vector3(0, _textValue.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z - 0.001f);
                    _buttonLeft.item.mesh.scale = msUtility.CalculateScale(_buttonLeft.item.size, 0.75f);
                    _buttonLeft.item.mesh.Update();
                }
                if (_numericPad != null)
                {
                    _numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _numericPad.item.AlignToScreen(msScreen.AlignmentMode);
                    _numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, _zHeigthNumericPad);
                }
                // When _editMode is set on a non-timer row, the style drops back to icon. The
                // nested call takes the IconStyle branch, so it recurses only once, and the row
                // then returns to the main layer with the overlay camera hidden.
                if (!_isTimerRow)
                {
                    if (_editMode)
                    {
                        _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                        update_presentation();// Riaggiorno e fatto il re-layout prima di rimettere al suo posto il componente.
                        _editMode = false;

                        item.layer = syvelinGui3dBase.mainLayerID;
                        syvelinGui3dBase.ShowOverlayCamera(false);
                    }
                }
                break;
        }

        // IsHide.
        if (_isHide)
        {
            _textValue.item.transparency = 1;
        }
        else
        {
            _textValue.item.transparency = 0;
        }

        // IsDisable.
        if (_isDisable)
        {
            // Example: base transparency 0.2 and disable factor 0.5 give (1 - 0.2) * (1 - 0.5) =
            // 0.4.
            _textValue.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelinGui3dBase.skin.disableFactor);

            if (!_disableAllInteraction)
            {
                _textValue.item.isInteractive = false;
            }
        }
        else
        {
            // When not disabled, a visible text follows the base item's transparency and a hidden
            // one stays at 1.
            if (!_isHide)
            {
                _textValue.item.transparency = _baseItem.item.transparency;
            }

            if (!_disableAllInteraction)
            {
                _textValue.item.isInteractive = true;
            }
        }

        _baseItem.item.eVisualStyle = item.eVisualStyle;
        // The base row redraws last, after its children are placed, using the style this pass
        // ended with.
        _baseItem.Update();
    }

    /// <summary>
    /// Rounds to the increment with numberOfDigit digits, clamps, and redraws, without notifying
    /// listeners. Example, with the default range: SetValue(42) ends at 30 and SetValue(-1) ends at
    /// 5.
    /// </summary>
    public void SetValue(double newValue)
    {
        _actualValue = syvelinMathUtility.RoundWithStep(newValue, _increment, _numberOfDigit);

        if (_actualValue < minValue)
        {
            _actualValue = minValue;
        }
        else if (_actualValue > maxValue)
        {
            _actualValue = maxValue;
        }

        setVisualValue(_actualValue);
    }

    /// <summary>
    /// Map-style rows get an empty text, since they show the icon, unless a text format is set. The
    /// format path formats the parameter and the other path formats _actualValue; SetValue passes
    /// the same number to both.
    /// </summary>
    private void setVisualValue(double value)
    {
        if (_textFormat != null && _textFormat.Count > 0)
        {
            _textValue.text.text = msUtility.AsTextFormatString(value.ToString(), _textFormat);
        }
        else
        {
            string s = _actualValue.ToString().Replace(".", _cultureInfo.NumberFormat.NumberDecimalSeparator);

            if (!_baseItem.isMapStyle)
            {
                if (measurementUnit != string.Empty)
                {
                    _textValue.text.text = s + " " + measurementUnit;
                }
                else
                {
                    _textValue.text.text = s;
                }
            }
            else
            {
                _textValue.text.text = string.Empty;
            }
        }

        _textValue.text.Update();
        // In icon and summary style this relayout may rewrite the text again.
        update_presentation();

    }
    public double GetValue()
    {
        return _actualValue;
    }

    /// <summary>
    /// Does nothing without a host behaviour. Starting a coroutine by string looks the method up on
    /// that behaviour; both release commands stop every coroutine on it.
    /// </summary>
    private void co_Manager(ECommandTuner eCommand)
    {
        if (_behaviour != null)
        {

            switch (eCommand)
            {
                case ECommandTuner.MouseDownMinus:
                    _behaviour.StartCoroutine("co_Decrement");
                    break;
                case ECommandTuner.MouseDownPlus:
                    _behaviour.StartCoroutine("co_Increment");
                    break;
                case ECommandTuner.MouseUpPlus:
                case ECommandTuner.MouseUpMinus:
                    _behaviour.StopAllCoroutines();
                    break;
                default:
                    break;
            };
        }
    }

    /// <summary>
    /// Locks or unlocks the row, both buttons and the text together. The stored flag keeps later
    /// disable and enable layouts from changing the text's interactivity.
    /// </summary>
    public void DisableAllInteraction(bool value)
    {
        _disableAllInteraction = value;
        this.item.isInteractive = !value;
        _buttonLeft.item.isInteractive = !value;
        _buttonRight.item.isInteractive = !value;
        _textValue.item.isInteractive = !value;
    }

    /// <summary>
    /// All three icons are stored even when null; a null side icon brings back the default sprites
    /// on the next state change. A non-null side icon replaces the button's texture, colour, offset
    /// and size immediately.
    /// </summary>
    public void setIcons(IconModel componentIcon, IconModel rightIcon, IconModel leftIcon)
    {
        _componentIcon = componentIcon;
        _leftIcon = leftIcon;
        _rightIcon = rightIcon;

        if(_leftIcon != null)
        {
            _buttonLeft.item.mesh.texture = _leftIcon.Icon;
            _buttonLeft.item.mesh.color = _leftIcon.IconTextureColor;
            _buttonLeft.item.mesh.textureOffset = _leftIcon.IconTextureOffset;
            _buttonLeft.item.mesh.textureSize = _leftIcon.IconTextureSize;
        }
        if (_rightIcon != null)
        {
            _buttonRight.item.mesh.texture = _rightIcon.Icon;
            _buttonRight.item.mesh.color = _rightIcon.IconTextureColor;
            _buttonRight.item.mesh.textureOffset = _rightIcon.IconTextureOffset;
            _buttonRight.item.mesh.textureSize = _rightIcon.IconTextureSize;
        }

        // The component icon goes on the value text only for map-style rows that are not kept
        // open. It clears the text so only the icon shows.
        if ((_componentIcon != null) && (_baseItem.isMapStyle) && (!_keepOpen))
        {
            _textValue.item.mesh.texture = _componentIcon.Icon;
            _textValue.item.mesh.textureOffset = _componentIcon.IconTextureOffset;
            _textValue.item.mesh.textureSize = _componentIcon.IconTextureSize;
            _textValue.item.mesh.color = _componentIcon.IconTextureColor;
            _textValue.text.text = string.Empty;
            _textValue.text.Update();
        }
    }

    /// <summary>
    /// Lets callers notify listeners after SetValue, which does not notify them itself.
    /// </summary>
    public void DispatchEvents()
    {
        if (_onValueChangeCallback != null)
        {
            _onValueChangeCallback.Invoke(this);
        }
    }

    /// <summary>
    /// Toggles between icon and summary view. Timer rows and any other style are left unchanged.
    /// </summary>
    private void setBaseItemUIView()
    {
        if (!_isTimerRow)
        {
            if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.IconStyle)
            {
                Debug.Log("Show");
                _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                _baseItem.item.layer = syvelinGui3dBase.overlayLayerID;

                // Converts the corner position to the centre, widens the row 4x, then sets the
                // corner back so the centre stays put. Example: x 0, width 2, scale 1 gives centre
                // 1 and width 8, so the new x is 1 - 4 = -3.
                var p = _baseItem.item.transform.position;
                p = new Vector3(p.x + (_baseItem.item.size.x / 2 * _baseItem.item.transform.lossyScale.x), p.y - (_baseItem.item.size.y / 2 * _baseItem.item.transform.lossyScale.y));

                _baseItem.item.size = new Vector2(_baseItem.item.size.x * 4, _baseItem.item.size.y);

                // Expanding also moves the row 0.1 along negative z; collapsing adds the 0.1 back.
                _baseItem.item.transform.position = new Vector3(p.x - (_baseItem.item.size.x / 2 * _baseItem.item.transform.lossyScale.x), p.y + (_baseItem.item.size.y / 2 * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z - 0.1f);

                _baseItem.item.layer = syvelinGui3dBase.overlayLayerID;
                
                // The overlay event is passed along so the overlay can collapse the row through
                // the handler set in onAwake.
                syvelinGui3dBase.ShowOverlayCamera(true, true, _onOverlayEvent);
                
                _baseItem.Update();
            }
            else if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.SummaryStyle)
            {
                Debug.Log("Hide");
                _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                _baseItem.item.layer = syvelinGui3dBase.mainLayerID;
                
                // Collapsing reverses the expansion: main layer, overlay camera hidden, width
                // divided by 4 around the same centre. Example: x -3 and width 8 give centre 1,
                // width 2 and x 0.
                syvelinGui3dBase.ShowOverlayCamera(false);

                var p = _baseItem.item.transform.position;
                p = new Vector3(p.x + (_baseItem.item.size.x / 2 * _baseItem.item.transform.lossyScale.x), p.y - (_baseItem.item.size.y / 2 * _baseItem.item.transform.lossyScale.y));

                _baseItem.item.size = new Vector2(_baseItem.item.size.x / 4, _baseItem.item.size.y);
                _baseItem.item.transform.position = new Vector3(p.x - (_baseItem.item.size.x / 2 * _baseItem.item.transform.lossyScale.x), p.y + (_baseItem.item.size.y / 2 * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z + 0.1f);
                _baseItem.Update();
            }
        }
    }
}
