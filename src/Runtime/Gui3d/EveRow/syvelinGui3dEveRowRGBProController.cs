// The RGB light row: switch, colour and brightness (see syvelinGui3dEveRowLightProController).
public class syvelinGui3dEveRowRGBProController : syvelinGui3dEveRowLightProController, syvelinIGui3dEveRowRGBProController
{
    /// <summary>
    /// Plain auto-properties: assigning one replaces any earlier handler rather than adding to it.
    /// </summary>
    public syvelinGui3dEveRowRGBProEvent onSwitchChangeValue { get; set; }
    public syvelinGui3dEveRowRGBProEvent onColorPopUpClick { get; set; }
    public syvelinGui3dEveRowRGBProEvent onBrightnessValueChange { get; set; }

    /// <summary>
    /// Each override forwards the base row's hook to its event, with this row as sender, and does
    /// nothing when no handler is set.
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
}
