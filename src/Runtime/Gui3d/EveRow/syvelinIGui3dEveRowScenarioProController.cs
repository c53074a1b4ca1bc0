/// <summary>
/// Declares a scenario row with a bool value, an icon, the usual visibility and timer flags, and a
/// value-change callback that passes only the row.
/// </summary>
public delegate void syvelinGui3dEveRowScenarioProEvent(syvelinIGui3dEveRowScenarioProController sender);

public interface syvelinIGui3dEveRowScenarioProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowScenarioProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    void DisableAllInteraction(bool value);
}
