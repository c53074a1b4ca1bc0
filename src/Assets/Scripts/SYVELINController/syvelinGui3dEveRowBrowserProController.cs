/*
 * Adds a clickable button to an event row: the row itself is a wrapped base row controller, and
 * the button is created at wake-up, placed under the row and laid out beside or over it according
 * to the row's visual style. onAwake must run first, because it creates the button and hooks the
 * row's screen, layer, size and transparency callbacks that later keep the button in step with the
 * row. Hide and disable state is kept here, passed down to the base row, and each change re-runs
 * the layout. A click on the button goes to one of two handlers, chosen by the timer-mode flag at
 * the moment of the click.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelinGui = syvelin.Unity.Gui;

public class syvelinGui3dEveRowBrowserProController : syvelinIGui3dEveRowBrowserProController
{
    /// <summary>
    /// Owns the underlying row; item, text and the feedback and arrow flags all forward to it, so
    /// the only visual this controller adds is the button.
    /// </summary>
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }

    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    /// <summary>
    /// Null until onAwake creates it, and the layout and callback methods all use it, so none of
    /// them may run before onAwake.
    /// </summary>
    private syvelinIGui3dButtonProController _browser;

    private IconModel _browserIcon;

    /// <summary>
    /// Stays zero until onAwake sets it to the button's z offset of -0.001.
    /// </summary>
    private float _zHeight;
    public float zHeight { get { return _zHeight; } }

    public bool isFeedbackBarVisible
    {
        get
        {
            return _baseItem.isFeedbackBarVisible;
        }
        set
        {
            _baseItem.isFeedbackBarVisible = value;
        }
    }

    public bool isArrowSubMenuVisible
    {
        get
        {
            return _baseItem.isArrowSubMenuVisible;
        }
        set
        {
            _baseItem.isArrowSubMenuVisible = value;
        }
    }

    private syvelinGui3dEveRowBrowserProEvent _onOpenBrowserCallback;
    public syvelinGui3dEveRowBrowserProEvent onOpenBrowserCallback
    {
        get
        {
            return _onOpenBrowserCallback;
        }
        set
        {
            _onOpenBrowserCallback = value;
        }
    }

    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get
        {
            return _onClickComponentCallback;
        }
        set
        {
            _onClickComponentCallback = value;
        }
    }

    private syvelinGui3dEveRowProEvent _onClickedCallback;
    public syvelinGui3dEveRowProEvent onClickedCallback { get { return _onClickedCallback; } set { _onClickedCallback = value; } }

    public void Update()
    {
        update_presentation();
    }

    private bool _isHide = false;
    public bool IsHide
    {
        get
        {
            return _isHide;
        }
        set
        {
            // Only a real change reaches the base row and triggers a relayout, so setting the same
            // value again does nothing.
            if (_isHide != value)
            {
                _isHide = value;
                _baseItem.IsHide = value;
                update_presentation();
            }
        }
    }

    private bool _isDisable = false;
    public bool IsDisable
    {
        get
        {
            return _isDisable;
        }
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
    /// Read only when the button is clicked, so changing it needs no relayout; it picks which
    /// handler the click reaches.
    /// </summary>
    private bool _isTimerMode;

    public bool isTimerMode
    {
        get
        {
            return _isTimerMode;
        }
        set
        {
            _isTimerMode = value;
        }
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);

        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        // The button sits 0.001 units along negative z from the row, and the same offset is later
        // published as zHeight.
        Vector3 buttonDelta3d = new Vector3(0, 0, -0.001f);

        _browser = syvelinGui.System.CreateButton();
        _browser.item.gameObject.transform.parent = _baseItem.item.transform;
        // Keeps the new button's x and y and sets only its z; update_presentation overwrites x and
        // y for row and icon styles.
        _browser.item.gameObject.transform.localPosition = new Vector3(_browser.item.gameObject.transform.localPosition.x, _browser.item.gameObject.transform.localPosition.y, buttonDelta3d.z);
        _browser.text.text = string.Empty;
        _browser.item.mesh.Update();
        _browser.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        
        // Outside timer mode the click passes this controller to onOpenBrowserCallback; in timer
        // mode it calls onClickComponentCallback instead. If the handler for the active mode is
        // null, the click does nothing.
        _browser.onClickedCallback += delegate (syvelinIGui3dButtonProController sender) {

            if (!_isTimerMode)
            {
                if (_onOpenBrowserCallback != null)
                    _onOpenBrowserCallback(this);
            }
            else if (_onClickComponentCallback != null)
            {
                _onClickComponentCallback();
            }
        };


        _zHeight = buttonDelta3d.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// Only the button is moved to the new layer; the row's own layer is not set here.
    /// </summary>
    void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _browser.item.layer = oObj.layer;
    }

    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    void onTransparencyChanged(float transparency)
    {
        // When disabled, the incoming value is inverted and dimmed by the skin's disable factor,
        // the same formula update_presentation uses: 0.2 with a factor of 0.5 gives
        // (1-0.2)*(1-0.5)=0.4.
        if (_isDisable)
            _browser.item.transparency = (1 - transparency) * (1 - syvelinGui.System.skin.disableFactor);
        else
            _browser.item.transparency = transparency;
    }

    void update_presentation()
    {
        // SummaryStyle leaves the button's size and position as they were; only the hide and
        // disable steps below still apply to it.
        switch (item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                {
                    Vector3 itemSize = _baseItem.item.size;
                    Vector3 browserButtonPosition = _browser.item.gameObject.transform.localPosition;

                    Vector3 browserButtonSize = (Vector3)msUtility.CalculateComponentSize(itemSize.x, 1);

                    _browser.item.size = browserButtonSize;
                    // x is row width minus button width, so a 10-wide row and a 2-wide button give
                    // x=8; y is minus half the row height plus half the button height; z keeps the
                    // onAwake offset.
                    _browser.item.gameObject.transform.localPosition = new Vector3(itemSize.x - _browser.item.size.x, -itemSize.y / 2 + _browser.item.size.y / 2, browserButtonPosition.z);

                    _browser.item.mesh.scale = msUtility.CalculateScale(_browser.item.size, 0.75f);

                    // The text offset and the button width are measured against the row width, so
                    // the base row's label overflow scale leaves room for the button.
                    List<float> textParts1 = new List<float>();
                    textParts1.Add(_baseItem.text.offset.x);
                    textParts1.Add(_browser.item.size.x);

                    _baseItem.overflowScale = msUtility.TextOverFlowScale(textParts1, _baseItem.item.size.x);

                    _baseItem.text.Update();

                    break;
                }
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                {
                    Vector3 itemSize = _baseItem.item.size;
                    Vector3 browserButtonPosition = _browser.item.gameObject.transform.localPosition;

                    // The button takes the row's full size, so its y becomes -h/2 + h/2 = 0 and it
                    // covers the row.
                    _browser.item.size = itemSize;

                    _browser.item.mesh.scale = msUtility.CalculateScale(_browser.item.size, 0.75f);
                    _browser.item.mesh.Update();

                    _browser.item.gameObject.transform.localPosition = new Vector3(0, -itemSize.y / 2 + _browser.item.size.y / 2, browserButtonPosition.z);
                    break;
                }
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                {
                    break;
                }
        }

        // Hiding only marks the button mesh transparent; the button's object stays in place.
        if (_isHide)
            _browser.item.mesh.isTrasparent = true;
        else
            _browser.item.mesh.isTrasparent = false;

        if (_isDisable)
        {
            _browser.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelinGui.System.skin.disableFactor);
            // A disabled row's button also stops taking input, so neither click handler can fire.
            _browser.item.isInteractive = false;
        }
        else
        {
            _browser.item.transparency = _baseItem.item.transparency;
            _browser.item.isInteractive = true;
        }

        // The base row is refreshed last, after the button and the overflow scale are set.
        _baseItem.item.eVisualStyle = item.eVisualStyle;
        _baseItem.Update();
    }

    public void SetIcon(IconModel icon)
    {
        _browserIcon = icon;

        // A null icon is still stored, but the button mesh keeps whatever texture it had before.
        if (icon != null)
        {
            _browser.item.mesh.texture = _browserIcon.Icon;

            _browser.item.mesh.textureSize = _browserIcon.IconTextureSize;
            _browser.item.mesh.textureOffset = _browserIcon.IconTextureOffset;
            _browser.item.mesh.color = _browserIcon.IconTextureColor;

            _browser.item.mesh.Update();
        }
    }
}
