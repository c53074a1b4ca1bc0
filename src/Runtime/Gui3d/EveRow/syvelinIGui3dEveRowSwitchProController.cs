/// <summary>
/// Declares a switch row with a bool value and its string form, an EGfxSwitchMode, off and on
/// icons, and a callback that passes only the row.
/// </summary>
public delegate void syvelinGui3dEveRowSwitchProEvent(syvelinIGui3dEveRowSwitchProController sender);

public interface syvelinIGui3dEveRowSwitchProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    EGfxSwitchMode switchMode { get; set; }
    syvelinGui3dEveRowSwitchProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
    string GetValueAsString();
    /// <summary>
    /// The off icon comes first, then the on icon.
    /// </summary>
    void SetIcon(IconModel iconOff, IconModel iconOn);
    IconModel[] GetIcons();
    void DisableAllInteraction(bool value);
}
