/*
 * Shared light-row logic on top of the icon row. A tap on the icon flips _componentSelected and
 * calls raiseSwitch. The "_color" button calls raiseColorPopUp. Releasing the 0–1 "_brightness"
 * slider stores _brightness and calls raiseBrightness. setColor can derive the brightness from the
 * colour, and getBrightness scales _color back to that brightness. update_presentation does
 * nothing until onAwake has created the slider.
 */
using UnityEngine;

// The part the RGB and HUE light rows share: the icon is the light's switch (a tap toggles it),
// the "_color" button shows the colour and opens the colour panel, and the "_brightness" slider
// sets the brightness (raised on its release).
public abstract class syvelinGui3dEveRowLightProController : syvelinGui3dEveRowIconProController
{
    protected syvelinIGui3dButtonProController _colorButton;
    protected syvelinIGui3dSliderProController _brightnessSlider;
    private Color32 _color = Color.white;
    private float _brightness = 1f;

    public bool SwitchValue { get { return _componentSelected; } }
    public Color32 GetColor { get { return _color; } }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _colorButton = CreateButton("_color");
        // A tap is ignored while the row is disabled; in timer mode it counts as a component tap
        // instead of opening the colour panel.
        _colorButton.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (IsDisable)
                return;
            if (_isTimerMode)
                raiseClickComponent();
            else
                raiseColorPopUp();
        };
        _brightnessSlider = AddChild(syvelin.Unity.Gui.System.CreateSlider(), "_brightness");
        _brightnessSlider.min = 0f;
        _brightnessSlider.max = 1f;
        _brightnessSlider.step = 0.01f;
        _brightnessSlider.SetValue(_brightness);
        // Only the release commits a value. On a disabled row the slider snaps back to the stored
        // brightness; in timer mode the dragged value is neither stored nor raised.
        _brightnessSlider.handler.onUpCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (IsDisable)
            {
                _brightnessSlider.SetValue(_brightness);
                return;
            }
            if (_isTimerMode)
                return;
            _brightness = _brightnessSlider.value;
            raiseBrightness();
        };
        update_presentation();
    }

    public void SetSwitchState(bool value)
    {
        _componentSelected = value;
        update_presentation();
    }

    // the colour shown; with updateBrightness its brightness (its largest channel) moves the slider
    public void setColor(Color32 color, bool updateBrightness)
    {
        _color = color;
        if (updateBrightness)
        {
            // Brightness is the largest channel over 255, so (128, 64, 0) gives 128/255 ≈ 0.502.
            _brightness = Mathf.Max(color.r, Mathf.Max(color.g, color.b)) / 255f;
            _brightnessSlider.SetValue(_brightness);
        }
        update_presentation();
    }

    public float Brightness()
    {
        return _brightness;
    }

    // the colour's hue at the slider's brightness
    public Color32 getBrightness()
    {
        float max = Mathf.Max(_color.r, Mathf.Max(_color.g, _color.b)) / 255f;
        Color c = _color;
        // k scales the largest channel up to the brightness: (128, 64, 0) at brightness 1 gives k
        // ≈ 1.99 and about (255, 128, 0). Black falls back to a grey at the brightness. Alpha is
        // always 1.
        float k = max > 0 ? _brightness / max : _brightness;
        return max > 0 ? new Color(c.r * k, c.g * k, c.b * k, 1f) : new Color(k, k, k, 1f);
    }

    protected override void onComponentClicked()
    {
        // The switch state is set before raising, so handlers already read the new SwitchValue.
        SetSwitchState(!_componentSelected);
        raiseSwitch();
    }

    protected abstract void raiseSwitch();
    protected abstract void raiseColorPopUp();
    protected abstract void raiseBrightness();

    protected override void update_presentation()
    {
        if (_brightnessSlider == null)
            return;
        bool row = !_isHide && _baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        _colorButton.item.isActive = row;
        PlaceSquare(_colorButton, 1);
        _colorButton.item.mesh.color = _color;
        _colorButton.item.mesh.scale = msUtility.CalculateScale(_colorButton.item.size, 0.5f);
        _colorButton.item.mesh.Update();
        _brightnessSlider.item.isActive = row;
        float h = _baseItem.item.size.y;
        // The width is the larger of a quarter of the row and half the row minus two heights:
        // width 10 and height 1 give max(2.5, 3) = 3.
        _brightnessSlider.item.size = new Vector3(Mathf.Max(_baseItem.item.size.x / 4f, _baseItem.item.size.x / 2f - h * 2), h * 0.9f);
        _brightnessSlider.item.transform.localPosition = new Vector3(_baseItem.item.size.x / 2f, 0, zHeight);
        base.update_presentation();
    }
}
