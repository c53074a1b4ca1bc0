/// <summary>
/// Defines the check-in row, whose pop-up click callback passes only the sender. It has an icon,
/// arrow and timer-mode flags, but no hide or disable flags.
/// </summary>
public delegate void syvelinGui3dEveRowCheckInProEvent(syvelinIGui3dEveRowCheckInProController sender);

public interface syvelinIGui3dEveRowCheckInProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool isTimerMode { get; set; }

    syvelinGui3dEveRowCheckInProEvent onCheckInPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }

    void SetIcon(IconModel icon);
}
