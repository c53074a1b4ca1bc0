/*
 * Draws the picture as a child button over the item's own background and uses the item's text as
 * the name. Touch state from the base's down and up callbacks, and the value set through SetValue,
 * both feed update_presentation, which picks the selected or normal picture from the IconModel. A
 * click goes to onClickComponentCallback in timer mode, otherwise to onValueChange on a scenario
 * icon, otherwise nowhere. Each setter that changes appearance calls update_presentation, which
 * does nothing until onAwake has created the child icon.
 */
using UnityEngine;

// An icon with its name under it: the main bar, tab bar, go-to and map-style scenario icons.
// A tap (the callers add theirs to item.selectionCallbacks) opens the options in timer mode, and
// on a scenario icon raises onValueChange; the icon shows selected while touched (when
// selectable) and while its value is on.
public class syvelinGui3dEveIconProController : syvelinIGui3dEveIconProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelin.Unity.Gui.syvelinGui3dButtonProController _base = new syvelin.Unity.Gui.syvelinGui3dButtonProController();
    /// <summary>
    /// Null until onAwake; update_presentation returns early while it is null.
    /// </summary>
    private syvelinIGui3dButtonProController _icon;
    /// <summary>
    /// A blank model until Init replaces it.
    /// </summary>
    private IconModel _iconModel = new IconModel();
    /// <summary>
    /// Its parity picks the background colour; the default -1 gives -1 % 2 == -1 in C#, so it takes
    /// the B colour like odd places.
    /// </summary>
    private int _id = -1;
    private bool _value = false;
    /// <summary>
    /// True only between a press and its release, and only if isSelectable was true at the press.
    /// </summary>
    private bool _touched = false;
    private bool _withoutBackgroud = false;
    private bool _isHide = false;
    private bool _isDisable = false;

    private syvelinGui3dEveIconProEvent _onValueChange;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }
    public IconModel icon { get { return _iconModel; } }

    public bool withoutBackgroud
    {
        get { return _withoutBackgroud; }
        set { _withoutBackgroud = value; update_presentation(); }
    }

    public bool boldText
    {
        get { return text.fontStyle == FontStyle.Bold; }
        // Refreshes the text at once after changing the style.
        set { text.fontStyle = value ? FontStyle.Bold : FontStyle.Normal; text.Update(); }
    }

    public bool isScenario { get; set; }
    /// <summary>
    /// When false, a press does not mark the icon as touched, so it does not show selected while
    /// held.
    /// </summary>
    public bool isSelectable { get; set; } = true;
    public bool isTabBarMapIcon { get; set; }
    public bool isMainBarMapIcon { get; set; }
    public bool isTimerMode { get; set; }
    public bool isEditable { get; set; }
    public bool isTimed { get; set; }
    public bool isFeedbackBarVisible { get; set; }
    public bool isConfirmActionBarVisible { get; set; }

    public bool IsHide
    {
        get { return _isHide; }
        set { _isHide = value; update_presentation(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        // Turning interaction off stops presses and clicks; update_presentation then dims the
        // name.
        set { _isDisable = value; item.isInteractive = !value; update_presentation(); }
    }

    public syvelinGui3dEveIconProEvent onValueChange
    {
        get { return _onValueChange; }
        set { _onValueChange = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    // the factory gives the icon and its place (-1: none) in its bar
    public void Init(IconModel iconModel, int id)
    {
        // Init replaces the model and the bar position together and redraws.
        _iconModel = iconModel;
        _id = id;
        update_presentation();
    }

    public void SetValue(bool value)
    {
        // SetValue only redraws; it does not raise onValueChange.
        _value = value;
        update_presentation();
    }

    public bool GetValue()
    {
        return _value;
    }

    public void Update()
    {
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { _icon.item.layer = oObj.layer; };
        // The name starts out as the GameObject's name.
        text.text = behaviour.gameObject.name;
        text.anchor = TextAnchor.LowerCenter;
        text.color = syvelin.Unity.Gui.System.skin.textColor;
        text.Update();

        // These handlers are assigned with =, so they replace any earlier down or up handler on
        // the base.
        _base.onDownCallback = (syvelinIGui3dButtonProController sender) => { _touched = isSelectable; update_presentation(); };
        _base.onUpCallback = (syvelinIGui3dButtonProController sender) => { _touched = false; update_presentation(); };
        // Timer mode takes priority: a scenario icon in timer mode raises
        // onClickComponentCallback, not onValueChange.
        item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (isTimerMode)
            {
                if (_onClickComponentCallback != null)
                    _onClickComponentCallback();
            }
            else if (isScenario && _onValueChange != null)
                _onValueChange(this);
        };

        _icon = syvelin.Unity.Gui.System.CreateButton();
        _icon.item.name = "_icon";
        _icon.item.transform.parent = item.transform;
        _icon.text.text = string.Empty;
        _icon.text.Update();
        // The child icon is for display only and takes no input of its own.
        _icon.item.isInteractive = false;
        update_presentation();
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void update_presentation()
    {
        // Skips drawing until onAwake has created the child icon.
        if (_icon == null)
            return;

        // the bars' icons alternate the two backgrounds of the rows
        item.mesh.color = _id % 2 == 0 ? syvelin.Unity.Gui.System.skin.eveBackgroundColorA : syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
        // The background is made transparent both for a bare icon and for a hidden one.
        item.mesh.isTrasparent = _withoutBackgroud || _isHide;
        item.mesh.Update();

        // the icon above the name; a map icon fills the item
        bool map = isTabBarMapIcon || isMainBarMapIcon;
        Vector3 size = item.size;
        // A plain icon keeps the lower 30% of the height for its name, which is anchored
        // LowerCenter: for an item of size 1 by 1, side is 0.7 and the icon sits at x 0.15; a map
        // icon gets side 1.
        float side = map ? Mathf.Min(size.x, size.y) : Mathf.Min(size.x, size.y * 0.7f);
        _icon.item.size = new Vector3(side, side);
        _icon.item.transform.localPosition = new Vector3((size.x - side) / 2, 0, -0.001f);
        bool selected = _value || _touched;
        // Only the texture falls back to Icon when there is no IconSelected; size, offset and
        // colour use the selected set whenever the icon is selected.
        _icon.item.mesh.texture = selected && _iconModel.IconSelected != null ? _iconModel.IconSelected : _iconModel.Icon;
        _icon.item.mesh.textureSize = selected ? _iconModel.IconSelectedTextureSize : _iconModel.IconTextureSize;
        _icon.item.mesh.textureOffset = selected ? _iconModel.IconSelectedTextureOffset : _iconModel.IconTextureOffset;
        _icon.item.mesh.color = selected ? _iconModel.IconSelectedTextureColor : _iconModel.IconTextureColor;
        _icon.item.mesh.isTrasparent = _isHide;
        _icon.item.mesh.Update();

        // A hidden name gets transparency 1. A disabled one scales with the item: item
        // transparency 0.2 and disableFactor 0.5 give 0.8 × 0.5 = 0.4.
        if (_isHide)
            text.transparency = 1f;
        else if (_isDisable)
            text.transparency = (1 - item.transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
        else
            text.transparency = item.transparency;
        text.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
