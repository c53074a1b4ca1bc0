using System.Collections.Generic;

public delegate void syvelinGui3dTimingSchedulerProEvent(syvelinIGui3dTimingSchedulerProController sender);

// The timing scheduler: a panel with a title bar (back, option button), a bar of options (one
// selected), the days (when enabled) and a list of items.
public interface syvelinIGui3dTimingSchedulerProController : syvelinIGui3dBaseController
{
    string label { get; set; }
    bool enableDays { get; set; }
    int optionsSelected { get; set; }
    syvelinGui3dTimingSchedulerProEvent onBackCallback { get; set; }
    syvelinGui3dTimingSchedulerProEvent onOptionBarButtonClickedCallback { get; set; }
    syvelinGui3dTimingSchedulerProEvent onOptionsButtonClickedCallback { get; set; }
    void setOptionIcon(IconModel icon);
    void setOptionsIcon(List<IconModel> icons);
    void addItem(syvelinIGui3dBaseController item);
    void removeItem(syvelinIGui3dBaseController item);
    void removeItems();
    List<syvelinIGui3dBaseController> GetItems();
}
