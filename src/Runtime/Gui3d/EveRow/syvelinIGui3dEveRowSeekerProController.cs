/*
 * Declares a seeker row with prev and next icons, an interaction mode and an ESeekerValue that its
 * callback also carries. The using static line lets the static members and nested types of
 * syvelin.Eden.SceneGraph be named without qualification.
 */
using static syvelin.Eden.SceneGraph;

public delegate void syvelinGui3dEveRowSeekerProEvent(syvelinIGui3dEveRowSeekerProController sender, ESeekerValue value);

public interface syvelinIGui3dEveRowSeekerProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    ESeekerInteractionMode interactionMode { get; set; }
    IconModel prevIcon { get; }
    IconModel nextIcon { get; }
    syvelinGui3dEveRowSeekerProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetValue(ESeekerValue value);
    ESeekerValue GetValue();
    /// <summary>
    /// Both icons are set together in one call, and each is read back through its own read-only
    /// property.
    /// </summary>
    void SetIcon(IconModel prev, IconModel next);
    void DisableAllInteraction(bool value);
}
