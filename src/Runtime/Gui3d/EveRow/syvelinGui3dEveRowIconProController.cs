using UnityEngine;

// The part the icon rows share (chronothermostat, RGB and HUE light, remote control, bar graph,
// list view, info colour, week timer calendar): the Eve row with one component on its right side,
// drawn with the row's icon (its selected look when _componentSelected). In timer mode a tap on
// the row or its component raises onClickComponentCallback; else the component's tap is the row's own.
public abstract class syvelinGui3dEveRowIconProController : syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    protected syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    protected syvelinIGui3dButtonProController _component;
    protected IconModel _icon = new IconModel();
    protected bool _componentSelected = false;
    protected bool _isHide = false;
    protected bool _isDisable = false;
    protected bool _isTimerMode = false;
    protected bool _disableAllInteraction = false;
    private float _zHeight;
    private System.Collections.Generic.List<syvelinIGui3dBaseController> _children = new System.Collections.Generic.List<syvelinIGui3dBaseController>();

    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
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
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        set { _isHide = value; _baseItem.IsHide = value; update_presentation(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set { _isDisable = value; _baseItem.IsDisable = value; update_presentation(); }
    }

    public virtual bool isTimerMode
    {
        get { return _isTimerMode; }
        set { _isTimerMode = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public void Update()
    {
        update_presentation();
    }

    public virtual void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);
        _baseItem.item.onScreenChangedCallback += (float w, float h) => { update_presentation(); };
        _baseItem.item.onSizeChangedCallback += (syvelinIGui3dItem o, Vector3 n, Vector3 p) => { update_presentation(); };
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;
        _baseItem.onClickedCallback += (syvelinIGui3dEveRowProController sender) =>
        {
            if (_isTimerMode)
                raiseClickComponent();
        };

        _component = CreateButton("_component");
        _component.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_isTimerMode)
                raiseClickComponent();
            else
                onComponentClicked();
        };
        _zHeight = -0.001f;
        update_presentation();
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    public void SetIcon(IconModel icon)
    {
        if (icon == null)
            return;
        _icon = icon;
        update_presentation();
    }

    public IconModel GetIcon()
    {
        return _icon;
    }

    public void DisableAllInteraction(bool value)
    {
        _disableAllInteraction = value;
        foreach (syvelinIGui3dBaseController child in _children)
            child.item.isInteractive = !value;
        _baseItem.item.isInteractive = !value;
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // the component's own tap when not in timer mode
    protected virtual void onComponentClicked()
    {
        raiseClickComponent();
    }

    protected void raiseClickComponent()
    {
        if (_onClickComponentCallback != null)
            _onClickComponentCallback();
    }

    // a button child of the row
    protected syvelinIGui3dButtonProController CreateButton(string name)
    {
        syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
        b.text.text = string.Empty;
        b.text.Update();
        b.item.mesh.color = Color.clear;
        return AddChild(b, name);
    }

    // a widget child of the row: it follows the row's layer and DisableAllInteraction
    protected T AddChild<T>(T c, string name) where T : syvelinIGui3dBaseController
    {
        c.item.name = name;
        c.item.transform.parent = _baseItem.item.transform;
        c.item.layer = _baseItem.item.layer;
        _children.Add(c);
        return c;
    }

    protected virtual void onLayerChanged(GameObject oObj, int previousLayer)
    {
        foreach (syvelinIGui3dBaseController child in _children)
            child.item.layer = oObj.layer;
    }

    private void onTransparencyChanged(float transparency)
    {
        float t = _isDisable ? (1f - transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor) : transparency;
        foreach (syvelinIGui3dBaseController child in _children)
            child.item.transparency = _isHide ? 1f : t;
    }

    // a square of the row's height, at x from the row's right side
    protected void PlaceSquare(syvelinIGui3dBaseController c, float fromRight)
    {
        float h = _baseItem.item.size.y;
        c.item.size = new Vector3(h, h);
        c.item.transform.localPosition = new Vector3(_baseItem.item.size.x - h * (fromRight + 1), 0, _zHeight);
    }

    protected virtual void update_presentation()
    {
        if (_component == null)
            return;

        // the component fills the icon in the map style, and sits on the right of the row in the list style
        if (_baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle)
            PlaceSquare(_component, 0);
        else
        {
            _component.item.size = _baseItem.item.size;
            _component.item.transform.localPosition = new Vector3(0, 0, _zHeight);
        }

        bool selected = _componentSelected && _icon.IconSelected != null;
        _component.item.mesh.texture = selected ? _icon.IconSelected : _icon.Icon;
        _component.item.mesh.textureSize = selected ? _icon.IconSelectedTextureSize : _icon.IconTextureSize;
        _component.item.mesh.textureOffset = selected ? _icon.IconSelectedTextureOffset : _icon.IconTextureOffset;
        _component.item.mesh.color = _componentSelected ? _icon.IconSelectedTextureColor : _icon.IconTextureColor;
        _component.item.mesh.scale = msUtility.CalculateScale(_component.item.size, 0.7f);
        _component.item.mesh.Update();
        _component.item.isActive = !_isHide;

        if (!_disableAllInteraction)
            _component.item.isInteractive = !_isDisable;

        _baseItem.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
