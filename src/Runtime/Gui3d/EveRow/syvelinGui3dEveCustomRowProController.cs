/*
 * The row wraps a base row, which draws the label and the arrow and takes clicks, and onAwake adds
 * four children: an input text, a component icon button, a toggle flag and a drop-down. Setters
 * store a value and call update_presentation, which places the right-hand widgets from the right
 * edge inward and gives the value the right half of what is left. It does nothing until _dropDown,
 * the last child, exists. Typed text is committed to _value only when the keyboard reports Done.
 * Row clicks, icon clicks and flag toggles come out as the row's own events, with the row as
 * sender.
 */
using UnityEngine;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;

// A settings row: the label, a value (read-only text or typed through the keyboard), and on the
// right a component icon, a check flag or the sub-menu arrow.
public class syvelinGui3dEveCustomRowProController : syvelinIGui3dEveCustomRowProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();

    private syvelinIGui3dTextProController _inputText;
    private syvelinIGui3dButtonProController _componentIcon;
    private syvelinIGui3dButtonProController _flag;
    private syvelinIGui3dDropDownProController _dropDown;

    private IconModel _icon;
    /// <summary>
    /// Fraction passed to CalculateScale for the icon mesh; it stays 0.65 until setComponentIcon
    /// passes another scale.
    /// </summary>
    private float _iconScale = 0.65f;

    /// <summary>
    /// The committed value, returned by value and getText. It is replaced only by setText or by a
    /// keyboard Done that ends on different text.
    /// </summary>
    private string _value = string.Empty;
    /// <summary>
    /// Stored for callers only; nothing in this class reads it.
    /// </summary>
    private EEditLoginRow _rowType = EEditLoginRow.Unknown;
    private bool _isTextEditable = false;
    private bool _isPassword = false;
    private bool _isOnlyText = false;
    private bool _isRequiredField = false;
    private bool _withoutIcon = false;
    private bool _isFlag = false;
    private bool _isDropDown = false;
    private bool _isAutoSearchRow = false;

    /// <summary>
    /// Depth for all children, set in onAwake to the base row's depth minus 0.001.
    /// </summary>
    private float _zHeight;

    private syvelinGui3dEveCustomRowProEvent _onClickedRow;
    private syvelinGui3dEveCustomRowProEvent _onClickedComponent;
    private syvelinGui3dEveCustomRowProTextEvent _onTextChange;
    private syvelinGui3dEveCustomRowProFlagEvent _onFlagValueChange;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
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
        get { return _baseItem.zHeight + _zHeight; }
    }

    public string value
    {
        get { return _value; }
    }

    // what the row edits on the login pages
    public EEditLoginRow rowType
    {
        get { return _rowType; }
        set { _rowType = value; }
    }

    public bool isTextEditable
    {
        get { return _isTextEditable; }
        set
        {
            // This writes _inputText directly, so it must only be set after onAwake; it then
            // redraws.
            _isTextEditable = value;
            _inputText.editable = value;
            update_presentation();
        }
    }

    public bool isPassword
    {
        get { return _isPassword; }
        set
        {
            _isPassword = value;
            // Only the text mesh's password setting changes, and no layout runs.
            _inputText.text.password = value;
            _inputText.Update();
        }
    }

    public bool isOnlyText
    {
        get { return _isOnlyText; }
        set { _isOnlyText = value; update_presentation(); }
    }

    public bool isRequiredField
    {
        get { return _isRequiredField; }
        set { _isRequiredField = value; update_presentation(); }
    }

    public bool isArrowSubMenuVisible
    {
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; update_presentation(); }
    }

    public bool withoutIcon
    {
        get { return _withoutIcon; }
        set { _withoutIcon = value; update_presentation(); }
    }

    public bool flag
    {
        get { return _isFlag; }
        set { _isFlag = value; update_presentation(); }
    }

    // the value is a drop-down (the edit-login page's servers found)
    public bool isDropDown
    {
        get { return _isDropDown; }
        set { _isDropDown = value; update_presentation(); }
    }

    public bool isAutoSearchRow
    {
        get { return _isAutoSearchRow; }
        // Stored only; unlike the other flags, setting it does not redraw.
        set { _isAutoSearchRow = value; }
    }

    public syvelinIGui3dDropDownProController dropDown
    {
        get { return _dropDown; }
    }

    public syvelinGui3dEveCustomRowProEvent onClickedRow
    {
        get { return _onClickedRow; }
        set { _onClickedRow = value; }
    }

    public syvelinGui3dEveCustomRowProEvent onClickedComponent
    {
        get { return _onClickedComponent; }
        set { _onClickedComponent = value; }
    }

    public syvelinGui3dEveCustomRowProTextEvent onTextChange
    {
        get { return _onTextChange; }
        set { _onTextChange = value; }
    }

    public syvelinGui3dEveCustomRowProFlagEvent onFlagValueChange
    {
        get { return _onFlagValueChange; }
        set { _onFlagValueChange = value; }
    }

    public void Update()
    {
        _baseItem.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);

        // The base item's screen, layer, size and transparency changes are passed on to the
        // children.
        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        _baseItem.onClickedCallback += (syvelinIGui3dEveRowProController sender) =>
        {
            if (_onClickedRow != null)
                _onClickedRow(this);
        };

        // Read after the base's onAwake, so it uses the base row's real depth.
        Vector3 offset = new Vector3(0, 0, _baseItem.zHeight - 0.001f);

        // INPUT TEXT
        //
        _inputText = syvelinGui3dSystem.CreateText();
        _inputText.item.name = "_inputText";
        _inputText.item.transform.parent = _baseItem.item.transform;
        _inputText.item.mesh.color = Color.clear;
        _inputText.item.mesh.texture = null;
        _inputText.text.text = string.Empty;
        _inputText.text.color = syvelinGui3dSystem.skin.textColor;
        _inputText.text.anchor = TextAnchor.MiddleCenter;
        _inputText.editable = false;
        // Only Done commits. If the text did not change, for example "abc" typed again as "abc",
        // onTextChange is not raised, but the row still redraws.
        _inputText.onKeyboardCallback += (sender, eAction, textController) =>
        {
            if (eAction == syvelinKeyboardManagerController.EKeybordAction.Done)
            {
                if (_value != textController.text.text)
                {
                    _value = textController.text.text;
                    if (_onTextChange != null)
                        _onTextChange(this, _value);
                }
                update_presentation();
            }
        };
        // a value that cannot be typed is part of the row
        _inputText.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            // When the text is editable, the tap is left to the text control and does not count as
            // a row click.
            if (!_isTextEditable && _onClickedRow != null)
                _onClickedRow(this);
        };
        _inputText.Update();
        //
        // ENDOF "INPUT TEXT"

        // COMPONENT ICON
        //
        _componentIcon = syvelinGui3dSystem.CreateButton();
        _componentIcon.item.name = "_componentIcon";
        _componentIcon.item.transform.parent = _baseItem.item.transform;
        _componentIcon.text.text = string.Empty;
        _componentIcon.text.Update();
        _componentIcon.item.mesh.color = Color.clear;
        _componentIcon.item.mesh.texture = null;
        // Switches between the icon's normal and selected texture sets on each state change, and
        // does nothing while no icon is set.
        _componentIcon.onGfxStateCallback += (syvelinIGui3dButtonProController sender, EGfxState eState) =>
        {
            if (_icon == null)
                return;

            if (eState == EGfxState.Selected)
            {
                sender.item.mesh.texture = _icon.IconSelected;
                sender.item.mesh.color = _icon.IconSelectedTextureColor;
                sender.item.mesh.textureSize = _icon.IconSelectedTextureSize;
                sender.item.mesh.textureOffset = _icon.IconSelectedTextureOffset;
            }
            else
            {
                sender.item.mesh.texture = _icon.Icon;
                sender.item.mesh.color = _icon.IconTextureColor;
                sender.item.mesh.textureSize = _icon.IconTextureSize;
                sender.item.mesh.textureOffset = _icon.IconTextureOffset;
            }
            sender.item.mesh.Update();
        };
        _componentIcon.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onClickedComponent != null)
                _onClickedComponent(this);
        };
        //
        // ENDOF "COMPONENT ICON"

        // FLAG
        //
        _flag = syvelinGui3dSystem.CreateButton();
        _flag.item.name = "_flag";
        _flag.item.transform.parent = _baseItem.item.transform;
        _flag.text.text = string.Empty;
        _flag.text.Update();
        _flag.toggle = true;
        // The flag draws from the skin's icon atlas; the state handler picks the region, with size
        // in rt.x, rt.y and offset in rt.z, rt.w.
        _flag.item.mesh.texture = syvelinGui3dSystem.skin.icons.texture;
        _flag.onGfxStateCallback += (syvelinIGui3dButtonProController sender, EGfxState eState) =>
        {
            Vector4 rt = syvelinGui3dSystem.skin.icons.Get(sender.selected ? "switch_on" : "switch_off");
            sender.item.mesh.textureSize = new Vector2(rt.x, rt.y);
            sender.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
            sender.item.mesh.color = sender.selected ? syvelinGui3dSystem.skin.eveSelectionColor : syvelinGui3dSystem.skin.eveDefaultIconColor;
            sender.item.mesh.Update();
        };
        _flag.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onFlagValueChange != null)
                _onFlagValueChange(this, sender.selected);
        };
        // Starts unselected; like setFlagValue, this assignment does not go through the click
        // handler.
        _flag.selected = false;
        //
        // ENDOF "FLAG"

        _dropDown = syvelinGui3dSystem.CreateDropDown();
        _dropDown.item.name = "_dropDown";
        _dropDown.item.transform.parent = _baseItem.item.transform;

        // onAwake does no layout itself; the first layout comes from Update, a setter, or a size
        // or screen change.
        _zHeight = offset.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    public void setText(string value, string placeholder, TextAnchor anchor)
    {
        // A null value is stored as empty, so value and getText never return null after this.
        _value = value ?? string.Empty;
        _inputText.text.text = _value;
        _inputText.text.anchor = anchor;
        // The placeholder is shown translated, and its colour is set in update_presentation from
        // isRequiredField.
        _inputText.placeholderValue = msUtility.Translate(placeholder);
        update_presentation();
    }

    public string getText()
    {
        return _value;
    }

    public void setComponentIcon(IconModel icon, float scale)
    {
        _icon = icon;
        _iconScale = scale;

        // Only the normal texture set is applied here; the selected set comes through the state
        // handler. A null icon leaves the old texture but hides the button on the next layout.
        if (_icon != null)
        {
            _componentIcon.item.mesh.texture = _icon.Icon;
            _componentIcon.item.mesh.color = _icon.IconTextureColor;
            _componentIcon.item.mesh.textureSize = _icon.IconTextureSize;
            _componentIcon.item.mesh.textureOffset = _icon.IconTextureOffset;
        }
        update_presentation();
    }

    // sets the flag without raising onFlagValueChange
    public void setFlagValue(bool value)
    {
        _flag.selected = value;
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // Children follow the base item's layer.
        _inputText.item.layer = _componentIcon.item.layer = _flag.item.layer = _dropDown.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        _inputText.item.transparency = _componentIcon.item.transparency = _flag.item.transparency = _dropDown.item.transparency = transparency;
    }

    private void update_presentation()
    {
        // _dropDown is created last in onAwake, so layout waits until every child exists.
        if (_dropDown == null)
            return;

        Vector3 size = _baseItem.item.size;
        // right is the running right edge, and it shrinks by one square of row height for each
        // widget. Example: width 10, height 1, with arrow, flag and icon: right goes 10→9→8→7, the
        // flag sits at x 8, the icon at x 7, and the value is max(0, 7 − 5) = 2 wide at x 5.
        float right = size.x;

        // Arrow (drawn by the row) or flag or component icon, on the right.
        if (_baseItem.isArrowSubMenuVisible)
            right -= size.y;

        _flag.item.isActive = _isFlag;
        if (_isFlag)
        {
            _flag.item.size = new Vector3(size.y, size.y);
            _flag.item.transform.localPosition = new Vector3(right - size.y, 0, _zHeight);
            _flag.item.mesh.scale = msUtility.CalculateScale(_flag.item.size, 0.6f);
            _flag.item.mesh.Update();
            right -= size.y;
        }

        // The icon shows only when one is set and neither isOnlyText nor withoutIcon is on; when
        // hidden it takes no space.
        _componentIcon.item.isActive = _icon != null && !_isOnlyText && !_withoutIcon;
        if (_componentIcon.item.isActive)
        {
            _componentIcon.item.size = new Vector3(size.y, size.y);
            _componentIcon.item.transform.localPosition = new Vector3(right - size.y, 0, _zHeight);
            _componentIcon.item.mesh.scale = msUtility.CalculateScale(_componentIcon.item.size, _iconScale);
            _componentIcon.item.mesh.Update();
            right -= size.y;
        }

        // Value: the right half of what is left.
        _inputText.item.size = new Vector3(Mathf.Max(0, right - size.x / 2f), size.y);
        _inputText.item.transform.localPosition = new Vector3(right - _inputText.item.size.x, 0, _zHeight);
        _inputText.text.fontSize = msUtility.CalculateFontSize(_inputText.item.size, msUtility.EFontSize.medium);
        // An empty required field draws its placeholder in the alert colour.
        _inputText.placeholderColor = (_isRequiredField && string.IsNullOrEmpty(_value)) ? syvelinGui3dSystem.skin.alertColor : syvelinGui3dSystem.skin.textDisabledColor;
        _inputText.Update();

        // The drop-down takes exactly the value's rectangle, and only one of the two is active at
        // a time.
        _inputText.item.isActive = !_isDropDown;
        _dropDown.item.isActive = _isDropDown;
        _dropDown.item.size = _inputText.item.size;
        _dropDown.item.transform.localPosition = _inputText.item.transform.localPosition;
        _dropDown.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
