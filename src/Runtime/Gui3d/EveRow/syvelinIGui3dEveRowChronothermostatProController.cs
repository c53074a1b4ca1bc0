/// <summary>
/// Defines the callback type of a chronothermostat row, which passes only the sender.
/// </summary>
public delegate void syvelinGui3dEveRowChronothermostatProEvent(syvelinIGui3dEveRowChronothermostatProController sender);

/// <summary>
/// The row holds one bool value. It is read as a bool through GetValue or as a string through
/// GetValueAsString. Its icon can be set and also read back through GetIcon.
/// </summary>
public interface syvelinIGui3dEveRowChronothermostatProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowChronothermostatProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChronothermostatProEvent onChronothermostatPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
    string GetValueAsString();
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    /// <summary>
    /// DisableAllInteraction takes a bool, apart from the IsDisable property.
    /// </summary>
    void DisableAllInteraction(bool value);
}
