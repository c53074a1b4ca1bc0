/// <summary>
/// Declares the sender-only callback type and a lock row holding a bool value and its string form,
/// a password with a request mode, and an icon, plus a call that turns all interaction on or off.
/// </summary>
public delegate void syvelinGui3dEveRowLockProEvent(syvelinIGui3dEveRowLockProController sender);

public interface syvelinIGui3dEveRowLockProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    string password { get; set; }
    ELockRequestPasswordMode passwordMode { get; set; }
    syvelinGui3dEveRowLockProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
    string GetValueAsString();
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    void DisableAllInteraction(bool value);
}
