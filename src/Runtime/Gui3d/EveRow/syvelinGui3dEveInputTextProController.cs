/*
 * Drives an input-text row: a base row controller supplies the row item and label, and onAwake
 * adds an editable text child and a button child under it and hooks the row's screen, layer, size
 * and transparency events. update_presentation lays the children out for the current visual style
 * and reruns on those events, on Update and on hide or disable changes. A map-style row switches
 * between a compact IconStyle showing the button and a three-times-wider SummaryStyle edited on
 * the overlay layer; keyboard Done, or a refresh while editing, shrinks it back. onValueChange
 * fires only when Done commits text that differs from the stored value, and onAwake must run
 * before any member that touches the children.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelin.Unity.Gui;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;
using Event = syvelin.Unity.Gui.syvelinGui3dButtonProGfxEvent;

public class syvelinGui3dEveInputTextProController : syvelinIGui3dEveInputTextProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();

    /// <summary>
    /// Last committed text; SetValue writes it directly, while keyboard Done replaces it only when
    /// the edited text differs, which is what decides whether onValueChange fires.
    /// </summary>
    private string _actualValue = string.Empty;
    private IconModel _inputIcon;
    private syvelinIGui3dTextProController _inputText;
    private syvelinIGui3dButtonProController _icon;
    /// <summary>
    /// True from the icon click that opens the expanded editor until the overlay closes or a
    /// SummaryStyle refresh collapses the row.
    /// </summary>
    private bool _editMode = false;

    /// <summary>
    /// Passed to ShowOverlayCamera when editing starts; its handler, added at the end of onAwake,
    /// hides the keyboard and clears _editMode.
    /// </summary>
    private OverlayLayerEvent _onCloseEditMode;

    private float _zHeight;

    private bool _isHide;
    private bool _isDisable;

    private bool _isTimerMode;
    private bool _isPassword;

    syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    syvelinIGui3dEveInputTextProEvent _onValueChange;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinGui3dEveInputTextProController()
    {
    }

    public syvelinGui3dEveRowProController baseItemRow
    {
        get { return _baseItem; }
    }

    public syvelinIGui3dItem item
    {
        get { return _baseItem.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _baseItem.text; }
    }

    public float zHeight
    {
        get { return _zHeight; }
    }

    public void Update()
    {
        update_presentation();
    }

    public bool isFeedbackBarVisible
    {
        get { return _baseItem.isFeedbackBarVisible; }
        set { _baseItem.isFeedbackBarVisible = value; }
    }

    public bool isArrowSubMenuVisible
    {
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        set
        {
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
            if (_isDisable != value)
            {
                _isDisable = value;
                _baseItem.IsDisable = value;
                update_presentation();
            }
        }
    }

    /// <summary>
    /// Timer mode turns off the icon's interactivity and text editing, and makes icon clicks
    /// forward to onClickComponentCallback instead of opening the editor; the children must already
    /// exist, so onAwake has to have run.
    /// </summary>
    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set
        {
            _isTimerMode = value;
            _icon.item.isInteractive = !value;
            _inputText.editable = !value;
        }
    }

    public bool isPassword
    {
        get { return _isPassword; }
        set
        {
            _isPassword = value;
            _inputText.text.password = value;
            _inputText.text.Update();
        }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public syvelinIGui3dEveInputTextProEvent onValueChange
    {
        get { return _onValueChange; }
        set { _onValueChange = value; }
    }

    /// <summary>
    /// The base row is awakened first because every child below is parented to its item and the
    /// event hooks need that item.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);

        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        Vector3 offset = new Vector3(0, 0, -0.001f);

        // INPUT TEXT
        //

        _inputText = syvelinGui3dSystem.CreateText();
        _inputText.item.transform.parent = _baseItem.item.transform;
        _inputText.editable = true;
        _inputText.text.text = string.Empty;
        _inputText.text.anchor = TextAnchor.MiddleLeft;

        // Keyboard actions other than Done are ignored; on Done an expanded map row collapses and
        // the typed text is committed.
        _inputText.onKeyboardCallback += (sender, eAction, textController) =>
        {
            if (eAction == syvelinKeyboardManagerController.EKeybordAction.Done)
            {
                if (eAction == syvelinKeyboardManagerController.EKeybordAction.Done)
                {
                    // Only an expanded map row collapses: the icon returns, the text hides, the
                    // row goes back to the main layer and the overlay camera is switched off.
                    if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.SummaryStyle && _baseItem.isMapStyle)
                    {
                        _icon.item.isActive = true;
                        _inputText.item.isActive = false;
                        _baseItem.item.layer = syvelinGui3dSystem.mainLayerID;
                        syvelinGui3dSystem.ShowOverlayCamera(false, false, null);
                        Vector3 tmpPosition = _baseItem.item.transform.position;
                        // The anchor is position plus half the width times lossyScale.x and minus
                        // half the height times lossyScale.y, and the resize keeps that point
                        // fixed. With x 0, width 3 and scale 1 the anchor x is 1.5, width becomes
                        // 1 and new x is 1.5 - 0.5 = 1.0; y stays because height does. z moves 0.1
                        // along +z, undoing the -0.1 applied on expansion.
                        tmpPosition = new Vector3(tmpPosition.x + ((_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), tmpPosition.y - ((_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y), 0);

                        _baseItem.item.size = new Vector3(_baseItem.item.size.x / 3, _baseItem.item.size.y);
                        _baseItem.item.transform.position = new Vector3((tmpPosition.x - (_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), (tmpPosition.y + (_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y) , _baseItem.item.transform.position.z + .1f);

                        _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                        update_presentation();
                    }
                    // onValueChange fires only for a real change, so Done on unchanged text, or on
                    // text already stored by SetValue, raises nothing.
                    if (_actualValue != _inputText.text.text)
                    {
                        _actualValue = _inputText.text.text;
                        if(_onValueChange != null)
                            _onValueChange(this);
                    }
                }
            }
        };
        _inputText.item.mesh.color = syvelinGui3dSystem.skin.eveDropDownColor;
        _inputText.item.mesh.cornerMask = 15;
        _inputText.item.mesh.cornerRadius = .01f;
        _inputText.item.mesh.cornerResolution = 10;
        _inputText.item.mesh.Update();
        _inputText.Update();

        // The button child serves as the icon face; it starts with a clear colour, no texture and
        // no label until SetIcon supplies an image.
        _icon = syvelinGui3dSystem.CreateButton();
        _icon.item.name = "_icon";
        _icon.item.transform.parent = _baseItem.item.transform;
        _icon.onGfxStateCallback += (syvelinIGui3dButtonProController button, EGfxState state) =>
        {

        };
        _icon.item.mesh.color = Color.clear;
        _icon.item.mesh.texture = null;
        _icon.text.text = string.Empty;
        _icon.text.Update();

        _icon.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            // In timer mode a click only forwards to onClickComponentCallback; otherwise only a
            // compact map row reacts, by expanding into the editor.
            if (_isTimerMode)
            {
                if (_onClickComponentCallback != null)
                    _onClickComponentCallback.Invoke();
            }
            else
                if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.IconStyle && _baseItem.isMapStyle)
                {
                    _icon.item.isActive = false;
                    _inputText.item.isActive = true;
                    Vector3 tmpPosition = _baseItem.item.transform.position;
                    // Mirror of the collapse: the same anchor stays fixed while width triples and
                    // z moves 0.1 along -z. With x 1.0, width 1 and scale 1 the anchor x is 1.5,
                    // width becomes 3 and new x is 1.5 - 1.5 = 0.
                    tmpPosition = new Vector3(tmpPosition.x + ((_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), tmpPosition.y - ((_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y), 0);

                    _baseItem.item.size = new Vector3(_baseItem.item.size.x * 3, _baseItem.item.size.y);
                    _baseItem.item.transform.position = new Vector3((tmpPosition.x - (_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), (tmpPosition.y + (_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z - .1f);

                    _baseItem.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
                    // This refresh runs while _editMode is still false, so its SummaryStyle branch
                    // lays the text over the wider row instead of collapsing it again.
                    update_presentation();


                    // The delegate handed over here is read at click time, after onAwake has
                    // finished, so it already holds the close handler.
                    syvelinGui3dSystem.ShowOverlayCamera(true, true, _onCloseEditMode);
                    _baseItem.item.layer = syvelinGui3dSystem.overlayLayerID;
                    _editMode = true;
                    _inputText.editable = true;
                    // The icon's selection data is passed to the text's own click callback so text
                    // entry starts as if the text had been clicked.
                    _inputText.item.selectionCallbacks.onClickedCallback(oData);
                    _inputText.Update();

                }
        };

        _onCloseEditMode += () =>
        {
            syvelinGui3dSystem.HideKeyboard();
            _editMode = false;
        };

        _zHeight = offset.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _inputText.item.layer = _icon.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        // Disabled rows map transparency t to (1 - t) * (1 - disableFactor): with t 0.2 and
        // disableFactor 0.5 the children get 0.8 * 0.5 = 0.4.
        if (_isDisable)
        {
            float t = (1 - transparency) * (1f - syvelinGui3dSystem.skin.disableFactor);
            _inputText.item.transparency = _icon.item.transparency = t;
        }
        else
            _inputText.item.transparency = _icon.item.transparency = transparency;
            
    }

    /// <summary>
    /// Lays out text and icon for the row's current visual style, then applies hide and disable
    /// state and refreshes the base row with that style.
    /// </summary>
    private void update_presentation()
    {
        switch (item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
            {
                    // RowStyle: the text takes half the row width minus four camera pixels and
                    // half its height, placed with a four-pixel right margin and centred
                    // vertically. With a 2 by 1 row and pixel size 0.01: width 0.96, height 0.5, x
                    // = 2 - 0.96 - 0.04 = 1.0, y = -(1 - 0.5) / 2 = -0.25.
                    _inputText.item.size = new Vector3(_baseItem.item.size.x / 2f - syvelinGui3dSystem.mainCamera.pixelSize.x * 4, _baseItem.item.size.y / 2f, 0);
                    _inputText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _inputText.item.size.x - (syvelinGui3dSystem.mainCamera.pixelSize.x * 4), -(_baseItem.item.size.y - _inputText.item.size.y) / 2f, -0.002f);
                    _inputText.text.fontSize = msUtility.CalculateFontSize(_inputText.item.size, msUtility.EFontSize.large);
                    _inputText.text.offset = new Vector3(msUtility.CalculateHeightRow() * 0.4f, 0, 0);
                    _inputText.text.Update();

                    _icon.item.size = _inputText.item.size;
                    // The icon copies the text's size and place, 0.002 further along -z, but stays
                    // hidden in this style.
                    _icon.item.transform.localPosition = new Vector3(_inputText.item.transform.localPosition.x, _inputText.item.transform.localPosition.y, _inputText.item.transform.localPosition.z - 0.002f);
                    _icon.item.isActive = false;

                    // The label's x offset and the text width go to TextOverFlowScale with the row
                    // width, and the result becomes the base row's overflowScale before the label
                    // refresh.
                    List<float> values = new List<float>();
                    values.Add(_baseItem.text.offset.x);
                    values.Add(_inputText.item.size.x);
                    _baseItem.overflowScale = msUtility.TextOverFlowScale(values, _baseItem.item.size.x);
                    _baseItem.text.Update();
            }break;
            case syvelinGui3dItem.EVisualStyle.IconStyle:
            {
                    // IconStyle: the text fills the row and becomes read-only, and the active icon
                    // covers the same area 0.002 further along -z.
                    _inputText.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);
                    _inputText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _inputText.item.size.x, -(_baseItem.item.size.y - _inputText.item.size.y) / 2f, -0.002f);
                    _inputText.text.fontSize = msUtility.CalculateFontSize(_inputText.item.size, msUtility.EFontSize.large);
                    _inputText.text.offset = new Vector3(msUtility.CalculateHeightRow() * 0.4f, 0, 0);
                    _inputText.text.Update();
                    _inputText.editable = false;


                    _icon.item.isActive = true;
                    _icon.item.size = _inputText.item.size;
                    _icon.item.transform.localPosition = new Vector3(_inputText.item.transform.localPosition.x, _inputText.item.transform.localPosition.y, _inputText.item.transform.localPosition.z - 0.002f);
            }break;
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
            {
                    _inputText.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);
                    _inputText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _inputText.item.size.x, -(_baseItem.item.size.y - _inputText.item.size.y) / 2f, -0.002f);
                    _inputText.text.fontSize = msUtility.CalculateFontSize(_inputText.item.size, msUtility.EFontSize.large);
                    _inputText.text.offset = new Vector3(msUtility.CalculateHeightRow() * 0.4f, 0, 0);
                    _inputText.text.Update();

                    // A refresh while editing ends the edit: a nested call lays out IconStyle, the
                    // overlay and keyboard close without a Done action, the row shrinks to a third
                    // with the same fixed-anchor math as the Done handler, and the return skips
                    // the hide and disable steps the nested call already ran.
                    if (_editMode)
                    {
                        // The style changes first so the nested call takes the IconStyle branch
                        // instead of re-entering this one.
                        item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                        update_presentation();
                        _editMode = false;
                        item.layer = syvelinGui3dSystem.mainLayerID;
                        syvelinGui3dSystem.ShowOverlayCamera(false, false, null);

                        syvelinGui3dSystem.HideKeyboardWithoutDone();

                        Vector3 tmpPosition = _baseItem.item.transform.position;
                        tmpPosition = new Vector3(tmpPosition.x + ((_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), tmpPosition.y - ((_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y), 0);
                        _baseItem.item.size = new Vector3(_baseItem.item.size.x / 3, _baseItem.item.size.y);
                        _baseItem.item.transform.position = new Vector3((tmpPosition.x - (_baseItem.item.size.x / 2) * _baseItem.item.transform.lossyScale.x), (tmpPosition.y + (_baseItem.item.size.y / 2) * _baseItem.item.transform.lossyScale.y), _baseItem.item.transform.position.z + .1f);

                        _icon.item.isActive = true;
                        _inputText.item.isActive = false;
                        return;
                    }

                    _icon.item.isActive = false;
                    _icon.item.size = _inputText.item.size;
                    _icon.item.transform.localPosition = new Vector3(_inputText.item.transform.localPosition.x, _inputText.item.transform.localPosition.y, _inputText.item.transform.localPosition.z - 0.002f);
            }break;
        }

        if (_isHide == true)
            _inputText.item.mesh.isTrasparent = true;
        else
            _inputText.item.mesh.isTrasparent = false;

        // Disabled rows use the same fade as onTransparencyChanged and stop the text taking input;
        // enabled rows restore the row transparency and interactivity.
        if (_isDisable == true)
        {
            _inputText.item.transparency = (1 - _baseItem.item.transparency) * (1f - syvelinGui3dSystem.skin.disableFactor);
            _inputText.item.isInteractive = false;
        }
        else
        {
            _inputText.item.transparency = _baseItem.item.transparency;
            _inputText.item.isInteractive = true;
        }

        _inputText.Update();
        _baseItem.item.eVisualStyle = item.eVisualStyle;
        _baseItem.Update();
        
    }

    public string GetValue()
    {
        return _actualValue;
    }

    /// <summary>
    /// Sets both the committed value and the shown text without raising onValueChange.
    /// </summary>
    public void SetValue(string value)
    {
        _actualValue = value;

        _inputText.text.text = value;
        _inputText.text.Update();
    }

    /// <summary>
    /// A null icon only clears the stored model, leaving the previous texture and visibility; a
    /// non-null icon paints the button from its texture rect and colour, then shows the icon and
    /// hides the text.
    /// </summary>
    public void SetIcon(IconModel icon)
    {
        _inputIcon = icon;
        if (icon != null)
        {
            _icon.item.mesh.texture = _inputIcon.Icon;
            _icon.item.mesh.textureSize = _inputIcon.IconTextureSize;
            _icon.item.mesh.textureOffset = _inputIcon.IconTextureOffset;
            _icon.item.mesh.color = _inputIcon.IconTextureColor;
            _icon.item.mesh.Update();
            _icon.item.isActive = true;
            _inputText.item.isActive = false;
        }
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
