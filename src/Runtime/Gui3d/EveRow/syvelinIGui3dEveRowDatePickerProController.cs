/// <summary>
/// Defines the date-picker row, whose pop-up click passes only the sender. The row holds no date
/// itself, unlike the date picker panel with its SetValue and GetValue.
/// </summary>
public delegate void syvelinGui3dEveRowDatePickerProEvent(syvelinIGui3dEveRowDatePickerProController sender);

public interface syvelinIGui3dEveRowDatePickerProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    syvelinGui3dEveRowDatePickerProEvent onDatePickerPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    void SetIcon(IconModel icon);
}
