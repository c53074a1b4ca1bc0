/*
 * Builds a pop-up on a wrapped button, with a title bar holding back and option buttons, a
 * non-interactive icon inside the bar, and a scrollable vertical list below. onAwake must run
 * before any property that touches these children. It hooks the item's screen, layer, size and
 * transparency callbacks, which re-lay out the children or copy settings to them.
 * update_presentation recomputes all geometry from the item's size and one row height, and several
 * setters call it. Closing always goes through ClosePopUp, which raises onClosePopUp once and then
 * destroys the game object.
 */
using UnityEngine;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;

// A full-screen panel: a title bar (back, icon, title, option button) over a list.
public class syvelinGui3dEvePopUpProController : syvelinIGui3dEvePopUpProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    private syvelinIGui3dTitleBarProController _titleBar;
    private syvelinIGui3dButtonProController _icon;
    private syvelinIGui3dListProController _list;

    /// <summary>
    /// Holds the option button's normal and selected look; while it is null, the gfx-state callback
    /// changes nothing.
    /// </summary>
    private IconModel _optionIcon;
    private bool _showOptionButton = false;
    private bool _closeOnClick = true;
    private bool _oneItem = false;
    /// <summary>
    /// Set by the first ClosePopUp, so later calls (body tap, back, caller) neither raise
    /// onClosePopUp again nor destroy twice.
    /// </summary>
    private bool _closed = false;
    private bool _customSize = false;
    private Vector2 _iconTextureScale = new Vector2(0.6f, 0.6f);

    /// <summary>
    /// The z of the title bar and the list, relative to the item; onAwake sets it to base.zHeight -
    /// 0.001.
    /// </summary>
    private float _zHeight;

    private syvelinGui3dEvePopUpProEvent _onClickBack;
    private syvelinGui3dEvePopUpProEvent _onClickOptionButton;
    private syvelinGui3dEvePopUpProEvent _onClosePopUp;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item
    {
        get { return _base.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _base.text; }
    }

    public float zHeight
    {
        // Adds the children's offset to the base depth; a base zHeight of 0.01 gives 0.01 + 0.009
        // = 0.019.
        get { return _base.zHeight + _zHeight; }
    }

    public syvelinIGui3dListProController list
    {
        get { return _list; }
    }

    public string title
    {
        get { return _titleBar.label; }
        set { _titleBar.label = value; update_presentation(); }
    }

    public Texture iconTexture
    {
        get { return _icon.item.mesh.texture; }
        set
        {
            _icon.item.mesh.texture = value;
            // A null texture turns the icon clear, so nothing shows. A non-null texture keeps the
            // current colour, which is still clear from onAwake until iconColor is set.
            _icon.item.mesh.color = value != null ? _icon.item.mesh.color : Color.clear;
            update_presentation();
        }
    }

    /// <summary>
    /// The colour, cell and offset setters only refresh the mesh; they do not re-lay out the panel.
    /// </summary>
    public Color iconColor
    {
        get { return _icon.item.mesh.color; }
        set { _icon.item.mesh.color = value; _icon.item.mesh.Update(); }
    }

    // the icon's cell in its texture
    public Vector2 iconTextureSize
    {
        get { return _icon.item.mesh.textureSize; }
        set { _icon.item.mesh.textureSize = value; _icon.item.mesh.Update(); }
    }

    public Vector2 iconTextureOffset
    {
        get { return _icon.item.mesh.textureOffset; }
        set { _icon.item.mesh.textureOffset = value; _icon.item.mesh.Update(); }
    }

    // the icon's share of its square, across and down
    public Vector2 iconTextureScale
    {
        get { return _iconTextureScale; }
        set { _iconTextureScale = value; update_presentation(); }
    }

    // the caller sizes the panel and follows the screen's changes; else a screen change fills the app's screen with it
    public bool customSize
    {
        get { return _customSize; }
        set { _customSize = value; }
    }

    public bool showOptionButton
    {
        get { return _showOptionButton; }
        set { _showOptionButton = value; update_presentation(); }
    }

    // a tap on the panel outside its list closes it
    public bool closeOnClick
    {
        get { return _closeOnClick; }
        set { _closeOnClick = value; }
    }

    // the list holds one item that fills it
    public bool oneItem
    {
        get { return _oneItem; }
        set { _oneItem = value; update_presentation(); }
    }

    public syvelinGui3dEvePopUpProEvent onClickBack
    {
        get { return _onClickBack; }
        set { _onClickBack = value; }
    }

    public syvelinGui3dEvePopUpProEvent onClickOptionButton
    {
        get { return _onClickOptionButton; }
        set { _onClickOptionButton = value; }
    }

    public syvelinGui3dEvePopUpProEvent onClosePopUp
    {
        get { return _onClosePopUp; }
        set { _onClosePopUp = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        // The item's changes drive the children: screen and size changes re-lay them out, and
        // layer and transparency are copied to them.
        item.onScreenChangedCallback += onScreenChanged;
        item.onLayerChangedCallback += onLayerChanged;
        item.onSizeChangedCallback += onSizeChanged;
        item.onTransparencyCallback += onTransparencyChanged;

        item.mesh.color = syvelinGui3dSystem.skin.eveBackgroundColorB;
        item.mesh.texture = null;

        text.text = string.Empty;
        text.anchor = TextAnchor.MiddleCenter;
        text.Update();

        _base.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_closeOnClick)
                ClosePopUp();
        };

        // Sits just in front of the base's depth; for example, a base zHeight of 0.01 gives 0.009,
        // which is stored in _zHeight at the end.
        Vector3 offset = new Vector3(0, 0, _base.zHeight - 0.001f);

        // TITLE BAR
        //
        _titleBar = syvelinGui3dSystem.CreateTitleBar();
        _titleBar.item.name = "_titleBar";
        _titleBar.item.transform.parent = item.transform;
        _titleBar.item.mesh.color = syvelinGui3dSystem.skin.eveBackgroundColorA;
        _titleBar.label = string.Empty;

        syvelinIGui3dButtonProController back = _titleBar.buttonLeft;
        back.item.isActive = true;
        back.toggle = false;
        back.item.mesh.texture = syvelinGui3dSystem.skin.icons.texture;
        // The atlas returns the sprite's cell as a Vector4: x and y give its size and z and w its
        // offset in the texture, as the next two lines use them.
        Vector4 rt = syvelinGui3dSystem.skin.icons.Get("arrow_left");
        back.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        back.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        back.item.mesh.color = syvelinGui3dSystem.skin.eveDefaultIconColor;
        // back: the owner's onClickBack, then the panel closes (onClosePopUp), unless an owner that
        // keeps it open on a click (closeOnClick false) handles the back (the check-in's pages)
        back.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onClickBack != null)
                _onClickBack(this);
            if (_closeOnClick || _onClickBack == null)
                ClosePopUp();
        };

        syvelinIGui3dButtonProController option = _titleBar.buttonRight;
        option.toggle = false;
        // The option button starts hidden; update_presentation shows it only when showOptionButton
        // is true.
        option.item.isActive = false;
        option.onGfxStateCallback += (syvelinIGui3dButtonProController sender, EGfxState eState) =>
        {
            // Without an option icon, the state change leaves the button's mesh as it is.
            if (_optionIcon == null)
                return;

            // The Selected state swaps in the selected texture, colour, size and offset; every
            // other state uses the normal ones.
            bool selected = eState == EGfxState.Selected;
            sender.item.mesh.texture = selected ? _optionIcon.IconSelected : _optionIcon.Icon;
            sender.item.mesh.color = selected ? _optionIcon.IconSelectedTextureColor : _optionIcon.IconTextureColor;
            sender.item.mesh.textureSize = selected ? _optionIcon.IconSelectedTextureSize : _optionIcon.IconTextureSize;
            sender.item.mesh.textureOffset = selected ? _optionIcon.IconSelectedTextureOffset : _optionIcon.IconTextureOffset;
            sender.item.mesh.Update();
        };
        option.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onClickOptionButton != null)
                _onClickOptionButton(this);
        };
        //
        // ENDOF "TITLE BAR"

        // ICON
        //
        _icon = syvelinGui3dSystem.CreateButton();
        _icon.item.name = "_icon";
        // Parented to the title bar, so its local position is measured from the bar.
        _icon.item.transform.parent = _titleBar.item.transform;
        _icon.text.text = string.Empty;
        _icon.text.Update();
        _icon.item.mesh.texture = null;
        _icon.item.mesh.color = Color.clear;
        // The icon is decoration only and takes no clicks.
        _icon.item.isInteractive = false;
        //
        // ENDOF "ICON"

        // LIST
        //
        _list = syvelinGui3dSystem.CreateList();
        _list.item.name = "_list";
        _list.item.transform.parent = item.transform;
        _list.item.mesh.texture = null;
        _list.item.mesh.color = Color.clear;
        // A vertical, scrollable list with a clear background, so the panel's colour shows
        // through.
        _list.horizontal = false;
        _list.outline = false;
        _list.centerItems = false;
        _list.scrollable = true;
        //
        // ENDOF "LIST"

        _zHeight = offset.z;
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void setOptionIcon(IconModel icon)
    {
        // Stored so the gfx-state callback can restyle the button later; passing null clears it
        // but leaves the button's current mesh unchanged.
        _optionIcon = icon;

        syvelinIGui3dButtonProController option = _titleBar.buttonRight;
        if (icon != null)
        {
            option.item.mesh.texture = icon.Icon;
            option.item.mesh.color = icon.IconTextureColor;
            option.item.mesh.textureSize = icon.IconTextureSize;
            option.item.mesh.textureOffset = icon.IconTextureOffset;
            option.item.mesh.Update();
        }
        // The icon does not make the button visible; showOptionButton alone decides that.
        update_presentation();
    }

    // raises onClosePopUp and removes the panel
    public void ClosePopUp()
    {
        // Returns early on every call after the first.
        if (_closed)
            return;
        _closed = true;

        // Raised before Destroy is called, so handlers still see the panel and its children.
        if (_onClosePopUp != null)
            _onClosePopUp(this);

        // Destroys the whole game object, children included; Unity carries this out at the end of
        // the frame.
        Object.Destroy(item.gameObject);
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void onScreenChanged(float w, float h)
    {
        // With customSize set, the caller's size is kept and only the layout is redone.
        if (!_customSize)
        {
            item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            item.AlignToScreen(msScreen.AlignmentMode);
        }
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _titleBar.item.layer = _icon.item.layer = _list.item.layer = oObj.layer;
        // Items already in the list are moved to the new layer as well; items added later are not
        // touched here.
        foreach (syvelinIGui3dBaseController child in _list.children)
            child.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        // The same transparency goes to the bar, the icon and the list; list items are not set one
        // by one here.
        _titleBar.item.transparency = _icon.item.transparency = _list.item.transparency = transparency;
    }

    private void update_presentation()
    {
        // Returns until onAwake has built the children.
        if (_list == null)
            return;

        float heightRow = msUtility.CalculateHeightRow(0);
        Vector3 size = item.size;

        // The title bar is one row high across the full width; for example, size 300×500 with row
        // 50 gives a bar of 300×50 at y 0.
        _titleBar.item.size = new Vector3(size.x, heightRow);
        _titleBar.item.transform.localPosition = new Vector3(0, 0, _zHeight);
        _titleBar.buttonRight.item.isActive = _showOptionButton;
        _titleBar.Update();

        // The icon is shown only while it has a texture.
        _icon.item.isActive = _icon.item.mesh.texture != null;
        _icon.item.size = new Vector3(heightRow, heightRow);
        // A row-sized square placed one row in from the bar's left edge, e.g. x 50 for row 50.
        _icon.item.transform.localPosition = new Vector3(heightRow, 0, -0.001f);
        Vector2 iconScale = msUtility.CalculateScale(_icon.item.size, 1f);
        // Takes the fit that CalculateScale gives for the icon square, then shrinks it by
        // iconTextureScale; the default 0.6 uses 60% of it each way.
        _icon.item.mesh.scale = new Vector2(iconScale.x * _iconTextureScale.x, iconScale.y * _iconTextureScale.y);
        _icon.item.mesh.Update();

        // The list fills the height under the bar, clamped at zero, so a panel shorter than one
        // row gives an empty list rather than a negative height; 500 with row 50 gives 450 at y
        // -50.
        _list.item.size = new Vector3(size.x, Mathf.Max(0, size.y - heightRow));
        _list.item.transform.localPosition = new Vector3(0, -heightRow, _zHeight);
        // oneItem stretches the sole child to the list's size; with zero children or several it
        // has no effect.
        if (_oneItem && _list.children.Count == 1)
            _list.children[0].item.size = _list.item.size;

        // The panel's own text, cleared in onAwake, is laid out over the whole panel.
        text.containerSize = size;
        text.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
