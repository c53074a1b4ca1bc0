using System.Collections.Generic;
using UnityEngine;

// The rows whose component is a set of buttons (switch, pulse, lock, scenario, shutter, seeker):
// the base row, the buttons on the row's right (row style) or filling it (icon and summary style),
// hide, disable, and the timer mode, where a tap on the component opens its options instead.
public abstract class syvelinGui3dEveRowButtonsProController : syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    protected syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    protected List<syvelinIGui3dButtonProController> _buttons = new List<syvelinIGui3dButtonProController>();

    private bool _isHide = false;
    private bool _isDisable = false;
    private bool _isTimerMode = false;
    private bool _disableAllInteraction = false;
    private float _zHeight;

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
        set { _baseItem.isArrowSubMenuVisible = value; update_presentation(); }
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

    public bool isTimerMode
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
        _baseItem.item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        _baseItem.item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            foreach (syvelinIGui3dButtonProController b in _buttons)
                b.item.layer = oObj.layer;
        };
        _baseItem.item.onTransparencyCallback += (float transparency) => { update_presentation(); };

        // the row reads as its name until the caller gives it a label
        _baseItem.label = behaviour.gameObject.name;
        _zHeight = _baseItem.zHeight - 0.001f;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    public void DisableAllInteraction(bool value)
    {
        _disableAllInteraction = value;
        update_presentation();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PROTECTED FUNCTIONS
    //
    protected syvelinIGui3dButtonProController add_button(string name)
    {
        syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
        b.item.name = name;
        b.item.transform.parent = _baseItem.item.transform;
        b.item.layer = _baseItem.item.layer;
        b.text.text = string.Empty;
        b.text.Update();
        _buttons.Add(b);
        return b;
    }

    // in timer mode a tap on the component opens its options: true when it did
    protected bool to_options()
    {
        if (!_isTimerMode)
            return false;
        if (_onClickComponentCallback != null)
            _onClickComponentCallback();
        return true;
    }

    // the button shows the icon, in its selected look when selected
    protected static void show_icon(syvelinIGui3dButtonProController b, IconModel icon, bool selected)
    {
        if (icon == null)
            return;
        if (selected && icon.IconSelected != null)
        {
            b.item.mesh.texture = icon.IconSelected;
            b.item.mesh.textureSize = icon.IconSelectedTextureSize;
            b.item.mesh.textureOffset = icon.IconSelectedTextureOffset;
            b.item.mesh.color = icon.IconSelectedTextureColor;
        }
        else
        {
            b.item.mesh.texture = icon.Icon;
            b.item.mesh.textureSize = icon.IconTextureSize;
            b.item.mesh.textureOffset = icon.IconTextureOffset;
            b.item.mesh.color = selected ? icon.IconSelectedTextureColor : icon.IconTextureColor;
        }
        b.item.mesh.Update();
    }

    protected virtual void update_presentation()
    {
        int n = _buttons.Count;
        if (n == 0)
            return;

        Vector3 size = _baseItem.item.size;
        bool row = item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        // row style: squares of the row's height on its right; else the buttons share the whole item
        float w = row ? size.y : size.x / n;
        float right = row && _baseItem.isArrowSubMenuVisible ? size.y : 0;
        float x = row ? size.x - right - n * w : 0;
        bool interactive = !_disableAllInteraction && !_isDisable;

        for (int i = 0; i < n; i++)
        {
            syvelinIGui3dButtonProController b = _buttons[i];
            b.item.size = new Vector3(w, size.y);
            b.item.transform.localPosition = new Vector3(x + i * w, 0, _zHeight);
            b.item.mesh.scale = msUtility.CalculateScale(b.item.size, 0.7f);
            b.item.mesh.isTrasparent = _isHide;
            b.item.isInteractive = interactive;
            if (_isDisable)
                b.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelin.Unity.Gui.System.skin.disableFactor);
            else
                b.item.transparency = _baseItem.item.transparency;
            b.item.mesh.Update();
        }

        _baseItem.item.isInteractive = !_disableAllInteraction && !_isDisable;
        _baseItem.Update();
    }
    //
    // ENDOF "PROTECTED FUNCTIONS"
}
