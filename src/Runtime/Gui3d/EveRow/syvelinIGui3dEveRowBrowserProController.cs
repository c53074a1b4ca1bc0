/// <summary>
/// Defines the open-browser callback of a browser row, which passes only the sender.
/// </summary>
public delegate void syvelinGui3dEveRowBrowserProEvent(syvelinIGui3dEveRowBrowserProController sender);

/// <summary>
/// Besides onOpenBrowserCallback, the row has onClickedCallback of the base row event type and the
/// shared component callback. That makes three separate callbacks of three delegate types.
/// </summary>
public interface syvelinIGui3dEveRowBrowserProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    syvelinGui3dEveRowBrowserProEvent onOpenBrowserCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    void SetIcon(IconModel icon);
}
