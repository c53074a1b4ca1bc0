// The HUE light row: switch, colour and brightness as the RGB row; a white light has no colour button.
public class syvelinGui3dEveRowHUEProController : syvelinGui3dEveRowLightProController, syvelinIGui3dEveRowHUEProController
{
    private HueLightType _lightType = HueLightType.RGB;

    public syvelinGui3dEveRowHUEProEvent onSwitchChangeValue { get; set; }
    public syvelinGui3dEveRowHUEProEvent onColorPopUpClick { get; set; }
    public syvelinGui3dEveRowHUEProEvent onBrightnessValueChange { get; set; }

    /// <summary>
    /// Changing the type refreshes at once, so the colour button appears or disappears straight
    /// away.
    /// </summary>
    public HueLightType lightType
    {
        get { return _lightType; }
        set { _lightType = value; update_presentation(); }
    }

    /// <summary>
    /// The three raise overrides pass the light row's switch, colour and brightness events to the
    /// HUE events, and do nothing when no handler is set.
    /// </summary>
    protected override void raiseSwitch()
    {
        if (onSwitchChangeValue != null)
            onSwitchChangeValue(this);
    }

    protected override void raiseColorPopUp()
    {
        if (onColorPopUpClick != null)
            onColorPopUpClick(this);
    }

    protected override void raiseBrightness()
    {
        if (onBrightnessValueChange != null)
            onBrightnessValueChange(this);
    }

    protected override void update_presentation()
    {
        base.update_presentation();
        // Runs after the base layout, so it overrides the active state the base gave the colour
        // button; a White light keeps it hidden.
        if (_colorButton != null && _lightType == HueLightType.White)
            _colorButton.item.isActive = false;
    }
}
