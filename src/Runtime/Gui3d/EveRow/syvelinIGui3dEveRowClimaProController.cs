/// <summary>
/// Defines the clima row, whose pop-up click callback passes only the sender. Unlike the clima
/// panel, it holds no power or set-point values.
/// </summary>
public delegate void syvelinGui3dEveRowClimaProEvent(syvelinIGui3dEveRowClimaProController sender);

public interface syvelinIGui3dEveRowClimaProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool isTimerMode { get; set; }

    syvelinGui3dEveRowClimaProEvent onClimaPopUpClick { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }

    void SetIcon(IconModel icon);
}
