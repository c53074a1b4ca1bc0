/// <summary>
/// Defines the change callback of a text input row. It passes only the sender, so the handler reads
/// the new text through GetValue.
/// </summary>
public delegate void syvelinIGui3dEveInputTextProEvent(syvelinIGui3dEveInputTextProController sender);

public interface syvelinIGui3dEveInputTextProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool isPassword { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinIGui3dEveInputTextProEvent onValueChange { get; set; }
    string GetValue();
    /// <summary>
    /// SetValue and GetValue carry the text as a plain string, and isPassword is set separately.
    /// </summary>
    void SetValue(string value);
    void SetIcon(IconModel icon);
}
