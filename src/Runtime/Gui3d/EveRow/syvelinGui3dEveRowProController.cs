/*
 * Wraps a base button as the row and hangs three kinds of children on it: a feedback bar, a
 * sub-menu arrow and any option buttons made by SetOptions. onAwake must run first: it hooks the
 * item's screen, layer, size and transparency events, wires the click and long-down handlers and
 * creates the bar and the arrow. Most setters store a flag and call update_presentation, which
 * works out the label style, the background and each child's size, position and visibility from
 * the current item size and visual style. Clicks reach onClickedCallback from the row, inside
 * PercentualAreaRegion, or from the arrow.
 */
using System.Collections.Generic;
using UnityEngine;

// The row every Eve row widget stands on: background, label, feedback bar, sub-menu arrow,
// map (icon) or list (row) style, hide and disable, the row's click and long press, its timer
// marks and the option buttons (e.g. remove) that a tap raises when options are not ignored.
public class syvelinGui3dEveRowProController : syvelinIGui3dEveRowProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    private syvelinIGui3dButtonProController _feedbackBar;
    private syvelinIGui3dButtonProController _arrowSubMenu;

    private bool _isMapStyle = false;
    private bool _isFeedbackBarVisible = false;
    private bool _isArrowSubMenuVisible = false;
    private bool _withoutBackground = false;
    private bool _boldText = false;
    private bool _customFont = false;
    private bool _isHide = false;
    private bool _isDisable = false;
    private Vector3 _overflowScale = Vector3.one;
    private float _percentualAreaRegion = 100f;
    private bool _ignoreOptions = true;
    private List<syvelinIGui3dButtonProController> _options = new List<syvelinIGui3dButtonProController>();

    private float _zHeight;

    private syvelinGui3dEveRowProEvent _onClickedCallback;
    private syvelinGui3dEveRowProEvent _onLongDownCallback;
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

    /// <summary>
    /// Adds the offset stored at the end of onAwake, _base.zHeight - 0.001; before onAwake it adds
    /// 0. With _base.zHeight 0.01 the result is 0.01 + 0.009 = 0.019.
    /// </summary>
    public float zHeight
    {
        get { return _base.zHeight + _zHeight; }
    }

    public string label
    {
        get { return _base.text.text; }
        set
        {
            _base.text.text = value;
            _base.text.Update();
        }
    }

    /// <summary>
    /// _isMapStyle is not read by update_presentation here; the page row reads isMapStyle to size
    /// its icon, and this setter only triggers a refresh.
    /// </summary>
    public bool isMapStyle
    {
        get { return _isMapStyle; }
        set { _isMapStyle = value; update_presentation(); }
    }

    public bool isFeedbackBarVisible
    {
        get { return _isFeedbackBarVisible; }
        set { _isFeedbackBarVisible = value; update_presentation(); }
    }

    public bool isArrowSubMenuVisible
    {
        get { return _isArrowSubMenuVisible; }
        set { _isArrowSubMenuVisible = value; update_presentation(); }
    }

    public bool withoutBackground
    {
        get { return _withoutBackground; }
        set { _withoutBackground = value; update_presentation(); }
    }

    public bool boldText
    {
        get { return _boldText; }
        set { _boldText = value; update_presentation(); }
    }

    /// <summary>
    /// Unlike most setters this one does not refresh; the font size is kept or recalculated on the
    /// next update_presentation.
    /// </summary>
    public bool customFont
    {
        get { return _customFont; }
        set { _customFont = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        set { _isHide = value; update_presentation(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set
        {
            _isDisable = value;
            // Turns off the row's own interactivity; update_presentation dims the label using the
            // skin's disableFactor.
            item.isInteractive = !value;
            update_presentation();
        }
    }

    /// <summary>
    /// Applied as the label's localScale on the next refresh, not at once.
    /// </summary>
    public Vector3 overflowScale
    {
        get { return _overflowScale; }
        set { _overflowScale = value; }
    }

    public bool enableLongDown
    {
        get { return _base.item.selectionCallbacks.enableLongDown; }
        set { _base.item.selectionCallbacks.enableLongDown = value; }
    }

    // the part of the row (percent of its width, from the left) whose tap is the row's click
    public float PercentualAreaRegion
    {
        get { return _percentualAreaRegion; }
        set { _percentualAreaRegion = value; }
    }

    public bool isTimed { get; set; }
    public bool isConfirmActionBarVisible { get; set; }
    public bool withTimerBackground { get; set; }

    /// <summary>
    /// True by default, which keeps every option button inactive; setting it to false shows them at
    /// the next refresh.
    /// </summary>
    public bool ignoreOptions
    {
        get { return _ignoreOptions; }
        set { _ignoreOptions = value; update_presentation(); }
    }

    public event syvelinGui3dEveRowOptionProEvent onOptionElementClicked;

    // one button a option, on the right side of the row
    public void SetOptions(List<IconModel> options)
    {
        // The old option objects are destroyed before the list is rebuilt, so repeated calls
        // replace the options rather than adding to them. A null list throws at options.Count
        // after the old ones are gone.
        foreach (syvelinIGui3dButtonProController option in _options)
            Object.Destroy(option.item.gameObject);
        _options.Clear();
        for (int i = 0; i < options.Count; i++)
        {
            syvelinIGui3dButtonProController option = syvelin.Unity.Gui.System.CreateButton();
            option.item.name = "_option" + i;
            option.item.transform.parent = item.transform;
            option.text.text = string.Empty;
            option.text.Update();
            option.item.mesh.texture = options[i].Icon;
            option.item.mesh.textureSize = options[i].IconTextureSize;
            option.item.mesh.textureOffset = options[i].IconTextureOffset;
            option.item.mesh.color = options[i].IconTextureColor;
            option.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
            {
                // Every option raises the same event with the row and msUtility.editMode; the
                // option's index is not passed.
                if (onOptionElementClicked != null)
                    onOptionElementClicked(this, msUtility.editMode);
            };
            _options.Add(option);
        }
        update_presentation();
    }

    public syvelinGui3dEveRowProEvent onClickedCallback
    {
        get { return _onClickedCallback; }
        set { _onClickedCallback = value; }
    }

    public syvelinGui3dEveRowProEvent onLongDownCallback
    {
        get { return _onLongDownCallback; }
        set { _onLongDownCallback = value; }
    }

    /// <summary>
    /// Refreshes the base button, then lays out every child again on each call.
    /// </summary>
    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        item.onScreenChangedCallback += onScreenChanged;
        item.onLayerChangedCallback += onLayerChanged;
        item.onSizeChangedCallback += onSizeChanged;
        item.onTransparencyCallback += onTransparencyChanged;

        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        item.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;

        text.text = string.Empty;
        text.anchor = TextAnchor.MiddleLeft;
        text.color = syvelin.Unity.Gui.System.skin.textColor;
        text.Update();

        // Item clicks pass through inside_area_region, so taps beyond PercentualAreaRegion are
        // dropped. The arrow's own click below skips that check, and long-down has no such check.
        item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (_onClickedCallback != null && inside_area_region(oData))
                _onClickedCallback(this);
        };

        item.selectionCallbacks.onLongDownCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (_onLongDownCallback != null)
                _onLongDownCallback(this);
        };

        // Computed before any child is created: _base.zHeight - 0.001 places the children just in
        // front of the base, and its z is stored in _zHeight at the end.
        Vector3 offset = new Vector3(0, 0, _base.zHeight - 0.001f);

        // FEEDBACK BAR
        //
        _feedbackBar = syvelin.Unity.Gui.System.CreateButton();
        _feedbackBar.item.name = "_feedbackBar";
        _feedbackBar.item.transform.parent = item.transform;
        _feedbackBar.text.text = string.Empty;
        _feedbackBar.text.Update();
        _feedbackBar.item.mesh.texture = null;
        _feedbackBar.item.mesh.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
        _feedbackBar.item.isInteractive = false;
        // Created inactive and not interactive; update_presentation turns it on only when it is
        // set visible and the style is RowStyle.
        _feedbackBar.item.isActive = false;
        //
        // ENDOF "FEEDBACK BAR"

        // ARROW SUB MENU
        //
        _arrowSubMenu = syvelin.Unity.Gui.System.CreateButton();
        _arrowSubMenu.item.name = "_arrowSubMenu";
        _arrowSubMenu.item.transform.parent = item.transform;
        _arrowSubMenu.text.text = string.Empty;
        _arrowSubMenu.text.Update();
        _arrowSubMenu.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        // The skin atlas entry packs the size in x,y and the offset in z,w.
        Vector4 rt = syvelin.Unity.Gui.System.skin.icons.Get("arrow_right");
        _arrowSubMenu.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        _arrowSubMenu.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        _arrowSubMenu.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
        _arrowSubMenu.item.isActive = false;
        _arrowSubMenu.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (_onClickedCallback != null)
                _onClickedCallback(this);
        };
        //
        // ENDOF "ARROW SUB MENU"

        _zHeight = offset.z;
    }

    public void onDestroy()
    {
        _base.onDestroy();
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
        // Only the bar and the arrow follow layer and transparency changes; option buttons are not
        // updated here.
        _feedbackBar.item.layer = _arrowSubMenu.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        _feedbackBar.item.transparency = _arrowSubMenu.item.transparency = transparency;
    }

    private bool inside_area_region(syvelinSelectionManager.SelectionData oData)
    {
        // A value of 100 or more, missing selection data, or a zero or negative width all count as
        // inside.
        if (_percentualAreaRegion >= 100f || oData == null)
            return true;

        // Width in world units, so scaling of the row or of its parents is taken into account.
        float width = item.size.x * item.transform.lossyScale.x;
        if (width <= 0)
            return true;

        // Measured from the transform position, so taps left of it give a negative ratio and pass.
        // Example: width 10 and region 70; a tap 6 from the position gives 60 ≤ 70 and is inside,
        // while 8 gives 80 and is outside.
        float x = oData.point.x - item.transform.position.x;
        return (x / width) * 100f <= _percentualAreaRegion;
    }

    private void update_presentation()
    {
        // Null until onAwake has made the children; setters called earlier just store their value,
        // and it is applied on the next Update or size change.
        if (_feedbackBar == null)
            return;

        // Every size below scales from this row height: with 100, the font is 30, the label offset
        // 40 and the feedback bar 5 wide.
        float heightRow = msUtility.CalculateHeightRow();

        // Label.
        if (!_customFont)
            text.fontSize = heightRow * .3f;
        text.fontStyle = _boldText ? FontStyle.Bold : FontStyle.Normal;
        text.offset = new Vector3(heightRow * 0.4f, 0, 0);
        text.transform.localScale = _overflowScale;

        // Background.
        item.mesh.isTrasparent = _withoutBackground || _isHide;
        item.mesh.Update();

        // Feedback bar: a thin bar on the left side of the row.
        _feedbackBar.item.isActive = _isFeedbackBarVisible && item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        _feedbackBar.item.size = new Vector3(heightRow * 0.05f, item.size.y);
        _feedbackBar.item.transform.localPosition = new Vector3(0, 0, _zHeight);

        // Arrow: a square on the right side of the row.
        _arrowSubMenu.item.isActive = _isArrowSubMenuVisible && item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        // A square as high as the row, set at the right edge; with width 10 and height 1 it sits
        // at x 9.
        _arrowSubMenu.item.size = new Vector3(item.size.y, item.size.y);
        _arrowSubMenu.item.transform.localPosition = new Vector3(item.size.x - _arrowSubMenu.item.size.x, 0, _zHeight);
        _arrowSubMenu.item.mesh.scale = msUtility.CalculateScale(_arrowSubMenu.item.size, 0.5f);
        _arrowSubMenu.item.mesh.Update();

        // Options: squares from the right side of the row.
        for (int i = 0; i < _options.Count; i++)
        {
            _options[i].item.isActive = !_ignoreOptions;
            _options[i].item.size = new Vector3(item.size.y, item.size.y);
            // Option i sits i+1 row heights from the right edge, so option 0 is rightmost: width
            // 10 and height 1 put options 0 and 1 at x 9 and 8.
            _options[i].item.transform.localPosition = new Vector3(item.size.x - (i + 1) * item.size.y, 0, _zHeight);
        }

        // In the map (icon) style the widget shows itself, the label is not drawn.
        if (_isHide || item.eVisualStyle != syvelinGui3dItem.EVisualStyle.RowStyle)
            text.transparency = 1f;
        else if (_isDisable)
            text.transparency = (1 - item.transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
        else
            text.transparency = item.transparency;

        // Pushes all the label changes above in one refresh. Disabled example: item transparency
        // 0.2 and disableFactor 0.5 give (1 - 0.2) * 0.5 = 0.4.
        text.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
