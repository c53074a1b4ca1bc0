/// <summary>
/// Declares a row with a remote-control pop-up click callback, a child-component callback, an icon
/// and hide, disable and timer-mode flags.
/// </summary>
public delegate void syvelinGui3dEveRowRemoteControlProEvent(syvelinIGui3dEveRowRemoteControlProController sender);

public interface syvelinIGui3dEveRowRemoteControlProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    /// <summary>
    /// On this row the flags are spelled isHide and isDisable in lower case, unlike IsHide and
    /// IsDisable on the other rows.
    /// </summary>
    bool isHide { get; set; }
    bool isDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowRemoteControlProEvent onRemoteControlPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetIcon(IconModel icon);
}
