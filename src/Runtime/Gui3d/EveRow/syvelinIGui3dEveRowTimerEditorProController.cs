/// <summary>
/// Declares a row with a timer-button callback, a child-component callback, an icon, and hide,
/// disable and timer-mode flags.
/// </summary>
public delegate void syvelinGui3dEveRowTimerEditorProEvent(syvelinIGui3dEveRowTimerEditorProController sender);

public interface syvelinIGui3dEveRowTimerEditorProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowTimerEditorProEvent onTimerButtonClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    void SetIcon(IconModel icon);
}
