/*
 * Pairs a Unity component with a controller that adds a date-picker button to an event row. The
 * component's Awake turns off OnGUI layout and runs onAwake, which wakes the wrapped base row,
 * hooks its screen, layer, size and transparency callbacks, left-anchors the row text and creates
 * the button under the row. update_presentation then lays out the button for all three visual
 * styles and reapplies hide and disable state; the size and screen callbacks and changes to the
 * hide and disable flags all lead back to it. A click reaches either the date-picker pop-up
 * handler or, in timer mode, the component-click handler.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelinGui = syvelin.Unity.Gui;

public class syvelinGui3dEveRowDatePickerPro : MonoBehaviour
{
    private syvelinGui3dEveRowDatePickerProController _controller = new syvelinGui3dEveRowDatePickerProController();
    public syvelinIGui3dEveRowDatePickerProController syvelinController { get { return _controller; } }


    private void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    private void OnDestroy()
    {
        _controller.onDestroy();
    }
}

public class syvelinGui3dEveRowDatePickerProController : syvelinIGui3dEveRowDatePickerProController
{
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }


    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    private syvelinIGui3dButtonProController _datePickerButton;

    /// <summary>
    /// Holds the last icon given to SetIcon; only SetIcon reads it.
    /// </summary>
    private IconModel _weekTimerCalendarIcon;

    private syvelinGui3dEveRowDatePickerProEvent _onDatePickerPopUpClick;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    public syvelinGui3dEveRowDatePickerProEvent onDatePickerPopUpClick { get { return _onDatePickerPopUpClick; } set { _onDatePickerPopUpClick = value; } }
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
            // Only a real change reaches the base row and triggers a relayout.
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
        // Sets the row mesh's texture size to 1 by 2; the button's texture is set separately
        // through SetIcon.
        _baseItem.item.mesh.textureSize = new Vector2(1, 2);

        Vector3 buttonDelta3d = new Vector3(0, 0, -0.001f);

        _datePickerButton = syvelinGui.System.CreateButton();
        _datePickerButton.item.gameObject.transform.parent = _baseItem.item.transform;
        _datePickerButton.text.text = string.Empty;
        _datePickerButton.onGfxStateCallback = delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };

        _datePickerButton.onClickedCallback += delegate (syvelinIGui3dButtonProController sender)
        {
            // Outside timer mode the click passes this controller to onDatePickerPopUpClick; in
            // timer mode it calls onClickComponentCallback. A null handler makes the click do
            // nothing.
            if (!_isTimerMode)
            {
                if (_onDatePickerPopUpClick != null)
                    _onDatePickerPopUpClick(this);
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

    void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // The button and the row both take the layer of the object that raised the change.
        _datePickerButton.item.layer = _baseItem.item.layer = oObj.layer;
    }

    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    void onTransparencyChanged(float transparency)
    {
        // When disabled, the value is inverted and dimmed: 0.2 with a disable factor of 0.5 gives
        // 0.8*0.5=0.4.
        if (_isDisable)
            _datePickerButton.item.transparency = (1 - transparency) * (1 - syvelinGui.System.skin.disableFactor);
        else
            _datePickerButton.item.transparency = transparency;
    }

    void update_presentation()
    {

        // The row size is read once and shared by every style branch below.
        Vector3 itemSize = _baseItem.item.size;
        switch (_baseItem.item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                {
                    // Row style sizes the button from the row width and uses a fixed local z of
                    // -0.001, not the row's z.
                    Vector3 dateTimePickerButtonSize = (Vector3)msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);

                    _datePickerButton.item.size = dateTimePickerButtonSize;

                    // x is row width minus button width, so 10 and 2 give 8; y is minus half the
                    // row height plus half the button height.
                    _datePickerButton.item.gameObject.transform.localPosition = new Vector3(itemSize.x - _datePickerButton.item.size.x, -itemSize.y / 2 + _datePickerButton.item.size.y / 2, -0.001f);

                    _datePickerButton.item.mesh.scale = msUtility.CalculateScale(_datePickerButton.item.size, 0.75f);
                    _datePickerButton.item.mesh.Update();

                    // Text offset and button width are weighed against the row width so the
                    // label's overflow scale leaves room for the button.
                    List<float> textParts1 = new List<float>();
                    textParts1.Add(_baseItem.text.offset.x);
                    textParts1.Add(_datePickerButton.item.size.x);

                    _baseItem.overflowScale = msUtility.TextOverFlowScale(textParts1, _baseItem.item.size.x);

                    _baseItem.text.Update();
                }
                break;
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                {

                    _datePickerButton.item.size = itemSize;
                    // The button matches the row size, so both centring terms are zero and it sits
                    // at x=0, y=0 over the row.
                    _datePickerButton.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _datePickerButton.item.size.x) / 2, -(_baseItem.item.size.y - _datePickerButton.item.size.y) / 2, -0.001f);

                    // Icon style uses a unit mesh scale rather than the 0.75 factor that the other
                    // two styles apply.
                    _datePickerButton.item.mesh.scale = Vector3.one;

                    _datePickerButton.item.mesh.Update();

                }
                break;
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                {
                    // Summary style repeats the row-style layout, so here the button stays beside
                    // the text and the text still makes room for it.
                    Vector3 dateTimePickerButtonSize = (Vector3)msUtility.CalculateComponentSize(itemSize.x, 1);

                    _datePickerButton.item.size = dateTimePickerButtonSize;

                    _datePickerButton.item.gameObject.transform.localPosition = new Vector3(itemSize.x - _datePickerButton.item.size.x, -itemSize.y / 2 + _datePickerButton.item.size.y / 2, -0.001f);

                    _datePickerButton.item.mesh.scale = msUtility.CalculateScale(_datePickerButton.item.size, 0.75f);
                    _datePickerButton.item.mesh.Update();

                    List<float> textParts1 = new List<float>();
                    textParts1.Add(_baseItem.text.offset.x);
                    textParts1.Add(_datePickerButton.item.size.x);

                    _baseItem.overflowScale = msUtility.TextOverFlowScale(textParts1, _baseItem.item.size.x);

                    _baseItem.text.Update();
                }
                break;
        }

        // Hiding only flags the button mesh as transparent.
        if (_isHide)
            _datePickerButton.item.mesh.isTrasparent = true;
        else
            _datePickerButton.item.mesh.isTrasparent = false;

        if (_isDisable)
        {
            _datePickerButton.item.transparency = (1 - _baseItem.item.transparency) * (1 - syvelinGui.System.skin.disableFactor);
            // The disabled button also stops taking input, so neither handler can fire.
            _datePickerButton.item.isInteractive = false;
        }
        else
        {
            _datePickerButton.item.transparency = _baseItem.item.transparency;
            _datePickerButton.item.isInteractive = true;
        }
    }


    public void SetIcon(IconModel icon)
    {
        _weekTimerCalendarIcon = icon;

        // A null icon is stored, but the button mesh keeps showing its previous texture.
        if (icon != null)
        {
            _datePickerButton.item.mesh.texture = _weekTimerCalendarIcon.Icon;

            _datePickerButton.item.mesh.textureSize = _weekTimerCalendarIcon.IconTextureSize;
            _datePickerButton.item.mesh.textureOffset = _weekTimerCalendarIcon.IconTextureOffset;
            _datePickerButton.item.mesh.color = _weekTimerCalendarIcon.IconTextureColor;

            _datePickerButton.item.mesh.Update();
        }
    }

}
