/// <summary>
/// Defines the change callback of an icon control, which passes only the sender.
/// </summary>
public delegate void syvelinGui3dEveIconProEvent(syvelinIGui3dEveIconProController sender);

/// <summary>
/// The control holds one bool, read with GetValue and written with SetValue, beside many display
/// flags. A handler of onValueChange calls GetValue to learn the new state.
/// </summary>
public interface syvelinIGui3dEveIconProController : syvelinIGui3dBaseController
{
    /// <summary>
    /// icon has no setter in this contract.
    /// </summary>
    IconModel icon { get; }
    bool withoutBackgroud { get; set; }
    bool boldText { get; set; }
    bool isScenario { get; set; }
    bool isSelectable { get; set; }
    bool isTabBarMapIcon { get; set; }
    bool isMainBarMapIcon { get; set; }
    bool isTimerMode { get; set; }
    bool isEditable { get; set; }
    bool isTimed { get; set; }
    bool isFeedbackBarVisible { get; set; }
    bool isConfirmActionBarVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    syvelinGui3dEveIconProEvent onValueChange { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(bool value);
    bool GetValue();
}
