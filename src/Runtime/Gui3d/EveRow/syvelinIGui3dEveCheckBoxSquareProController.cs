/// <summary>
/// Declares a square checkbox's contract: a boolean value with optional text and icon, and
/// onFlagValueChange, which passes the checkbox as sender.
/// </summary>
public delegate void syvelinGui3dEveCheckBoxSquareProControllerEvent(syvelinIGui3dEveCheckBoxSquareProController sender);

public interface syvelinIGui3dEveCheckBoxSquareProController : syvelinIGui3dBaseController
{
    bool enableText { get; set; }
    bool value { get; set; }
    syvelinGui3dEveCheckBoxSquareProControllerEvent onFlagValueChange { get; set; }
    void setText(string text);
    void setIcon(IconModel icon);
}
