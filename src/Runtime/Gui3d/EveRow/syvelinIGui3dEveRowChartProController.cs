/// <summary>
/// Defines the chart row, whose pop-up click callback passes only the sender. Hide, disable and
/// timer-mode flags and an icon sit beside it.
/// </summary>
public delegate void syvelinGui3dEveRowChartProEvent(syvelinIGui3dEveRowChartProController sender);

public interface syvelinIGui3dEveRowChartProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    syvelinGui3dEveRowChartProEvent onChartPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    void SetIcon(IconModel icon);
}
