/// <summary>
/// Declares a row that shows a text sub-controller set through SetText, with visibility, timer and
/// child-component click members.
/// </summary>
public interface syvelinIGui3dEveSeatProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinIGui3dTextProController seatText { get; }
    void SetText(string value);
}
