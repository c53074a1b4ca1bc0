/// <summary>
/// Declares a pulse row with a sender-only callback type, a bool value, an icon and a call that
/// turns all interaction on or off.
/// </summary>
public delegate void syvelinGui3dEveRowPulseProEvent(syvelinIGui3dEveRowPulseProController sender);

public interface syvelinIGui3dEveRowPulseProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowPulseProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    void DisableAllInteraction(bool value);
}
