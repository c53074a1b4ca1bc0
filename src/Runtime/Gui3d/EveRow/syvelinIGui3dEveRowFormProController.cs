/// <summary>
/// Contract of the form row: its base row, timer mode and icon, plus two tap events, one for the
/// form pop-up and one for the component.
/// </summary>
public delegate void syvelinGui3dEveRowFormProEvent(syvelinIGui3dEveRowFormProController sender);

public interface syvelinIGui3dEveRowFormProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isTimerMode { get; set; }

    syvelinGui3dEveRowFormProEvent onFormPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }

    void SetIcon(IconModel icon);
}
