/// <summary>
/// A list-view row with hide, disable and timer-mode flags, an icon and a component click callback.
/// It declares no item or selection members of its own.
/// </summary>
public interface syvelinIGui3dEveListViewProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetIcon(IconModel icon);
}
