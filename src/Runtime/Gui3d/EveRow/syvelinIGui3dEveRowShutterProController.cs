/// <summary>
/// Declares the sender-only callback type and a shutter row whose value reads as an int or as an
/// EShutterState, with three icons (left arrow, hand, right arrow) and a timer-row flag.
/// </summary>
public delegate void syvelinGui3dEveRowShutterProEvent(syvelinIGui3dEveRowShutterProController sender);

public interface syvelinIGui3dEveRowShutterProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool isTimerRow { get; set; }
    IconModel arrowLeftIcon { get; }
    IconModel handIcon { get; }
    IconModel arrowRightIcon { get; }
    syvelinGui3dEveRowShutterProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(int value);
    int GetValue();
    EShutterState GetValueAsEnum();
    /// <summary>
    /// All three icons and a state are passed in one call; the icons are read back through separate
    /// read-only properties.
    /// </summary>
    void SetIcons(IconModel arrowLeft, IconModel hand, IconModel arrowRight, EShutterState eState);
    void DisableAllInteraction(bool value);
}
