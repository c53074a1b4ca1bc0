/// <summary>
/// Declares a numeric slider row with min, max, step, a digit count, a suffix and a numeric-pad
/// height, plus a value-change callback and a separate slider-up callback.
/// </summary>
public delegate void syvelinGui3dEveRowSliderProEvent(syvelinIGui3dEveRowSliderProController sender);

public interface syvelinIGui3dEveRowSliderProController : syvelinIGui3dBaseController
{
    float zHeigthNumericPad { get; set; }
    bool isTimerMode { get; set; }
    string suffix { get; set; }
    int digits { get; set; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    syvelinGui3dEveRowSliderProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowSliderProEvent onSliderUpCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    float min { get; set; }
    float max { get; set; }
    float step { get; set; }
    /// <summary>
    /// This property has no setter, so writes go through SetValue(float).
    /// </summary>
    float value { get; }
    void DisableAllInteraction(bool value);
    void SetValue(float value);
    void SetIcon(IconModel icon);
}
