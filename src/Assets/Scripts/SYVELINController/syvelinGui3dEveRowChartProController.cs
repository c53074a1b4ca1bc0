/*
 * Pairs a Unity component with a controller that adds a chart button to an event row. The
 * component's Awake turns off Unity's OnGUI layout pass and runs onAwake, which wakes the wrapped
 * base row, hooks its screen, layer, size and transparency callbacks, left-anchors the row text
 * and creates the button under the row; OnDestroy hands teardown to the base row.
 * update_presentation places the button for the row's visual style and reapplies hide and disable
 * state whenever the row's size or screen changes or those flags flip. A click goes to the chart
 * pop-up handler or, in timer mode, to the component-click handler.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelinGui = syvelin.Unity.Gui;

public class syvelinGui3dEveRowChartPro : MonoBehaviour
{
    private syvelinGui3dEveRowChartProController _controller = new syvelinGui3dEveRowChartProController();
    public syvelinIGui3dEveRowChartProController syvelinController { get { return _controller; } }

    private void Awake()
    {
        useGUILayout = false;
        // Waking the controller here makes the row and its button exist as soon as the component
        // wakes.
        _controller.onAwake(this);
    }

    private void OnDestroy()
    {
        _controller.onDestroy();
    }
}

public class syvelinGui3dEveRowChartProController : syvelinIGui3dEveRowChartProController
{
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }


    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    /// <summary>
    /// Created in onAwake, and the layout and callback methods all use it, so none may run earlier.
    /// </summary>
    private syvelinIGui3dButtonProController _chartButton;

    private IconModel _chartIcon;

    private syvelinGui3dEveRowChartProEvent _onChartPopUpClick;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    public syvelinGui3dEveRowChartProEvent onChartPopUpClick { get { return _onChartPopUpClick; } set { _onChartPopUpClick = value; } }
    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get { return _onClickComponentCallback; } set { _onClickComponentCallback = value; } }
    private float _zHeight;
    public float zHeight { get { return _zHeight; } }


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
            // Only a real change is passed to the base row and followed by a relayout.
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


        _baseItem.text.anchor = TextAnchor.MiddleLeft;
        // Sets the row mesh's texture size to 1 by 2; this affects the row's own mesh, not the
        // button.
        _baseItem.item.mesh.textureSize = new Vector2(1, 2);

        Vector3 buttonDelta3d = new Vector3(0, 0, -0.001f);

        _chartButton = syvelinGui.System.CreateButton();
        _chartButton.item.gameObject.transform.parent = _baseItem.item.transform;
        _chartButton.text.text = string.Empty;
        _chartButton.onGfxStateCallback = delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        // Outside timer mode the click passes this controller to onChartPopUpClick; in timer mode
        // it calls onClickComponentCallback. A null handler makes the click do nothing.
        _chartButton.onClickedCallback += delegate (syvelinIGui3dButtonProController sender)
        {

            if (!_isTimerMode)
            {
                if (_onChartPopUpClick != null)
                    _onChartPopUpClick(this);
            } else if (_onClickComponentCallback != null)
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

    void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // The button and the row are both set to the layer of the object that raised the change.
        _chartButton.item.layer = _baseItem.item.layer = oObj.layer;
    }

    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    void onTransparencyChanged(float transparency)
    {
        // A disabled row inverts the value and dims it by the skin's disable factor: 0.3 with a
        // factor of 0.5 gives (1-0.3)*0.5=0.35.
        if (_isDisable)
            _chartButton.item.transparency = (1 - transparency) * (1 - syvelinGui.System.skin.disableFactor);
        else
            _chartButton.item.transparency = transparency;
    }

    void update_presentation()
    {

        // SummaryStyle leaves the button's layout untouched; only the hide and disable steps below
        // apply.
        switch (_baseItem.item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                {
                    Vector3 itemSize = _baseItem.item.size;

                    Vector3 chartButtonSize = (Vector3)msUtility.CalculateComponentSize(itemSize.x, 1);

                    _chartButton.item.size = chartButtonSize;


                    // x is row width minus button width, so 10 and 2 give 8; y uses half the row
                    // and button heights; z is 0.001 less than the row's own local z.
                    _chartButton.item.gameObject.transform.localPosition = new Vector3(itemSize.x - _chartButton.item.size.x, -itemSize.y / 2 + _chartButton.item.size.y / 2, _baseItem.item.transform.localPosition.z - 0.001f);

                    _chartButton.item.mesh.scale = msUtility.CalculateScale(_chartButton.item.size, 0.75f);
                    _chartButton.item.mesh.Update();

                    // Text offset plus button width is checked against the row width, so the
                    // label's overflow scale leaves space for the button.
                    List<float> textParts1 = new List<float>();
                    textParts1.Add(_baseItem.text.offset.x);
                    textParts1.Add(_chartButton.item.size.x);

                    _baseItem.overflowScale = msUtility.TextOverFlowScale(textParts1, _baseItem.item.size.x);

                    _baseItem.text.Update();

                    break;
                }
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                {
                    Vector3 itemSize = _baseItem.item.size;

                    _chartButton.item.size = itemSize;
                    // With the button the same size as the row, both centring terms are zero, so
                    // it sits at x=0, y=0 over the whole row.
                    _chartButton.item.gameObject.transform.localPosition = new Vector3((itemSize.x - _chartButton.item.size.x) / 2, -(itemSize.y - _chartButton.item.size.y) / 2, _baseItem.item.transform.localPosition.z - 0.001f);
                    _chartButton.item.mesh.scale = msUtility.CalculateScale(_chartButton.item.size, 0.75f);
                    _chartButton.item.mesh.Update();

                }
                break;
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                {
                    break;
                }
        }

        if (_isHide)
            _chartButton.item.mesh.isTrasparent = true;
        else
            _chartButton.item.mesh.isTrasparent = false;

        if (_isDisable)
        {
            _chartButton.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelinGui.System.skin.disableFactor);
            // The disabled button also stops taking input, so no click handler runs.
            _chartButton.item.isInteractive = false;
        }
        else
        {
            _chartButton.item.transparency = _baseItem.item.transparency;
            _chartButton.item.isInteractive = true;
        }
    }

    public void SetIcon(IconModel icon)
    {
        _chartIcon = icon;

        // A null icon is stored, but the button mesh keeps its previous texture.
        if (icon != null)
        {
            _chartButton.item.mesh.texture = _chartIcon.Icon;

            _chartButton.item.mesh.textureSize = _chartIcon.IconTextureSize;
            _chartButton.item.mesh.textureOffset = _chartIcon.IconTextureOffset;
            _chartButton.item.mesh.color = _chartIcon.IconTextureColor;

            _chartButton.item.mesh.Update();
        }
    }
}
