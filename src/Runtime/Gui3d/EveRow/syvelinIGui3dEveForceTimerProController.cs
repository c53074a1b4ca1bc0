using System.Collections.Generic;

public delegate void syvelinGui3dEveForceTimerProEvent(syvelinIGui3dEveForceTimerProController sender);

// The force-timer panel of a node (force timers and the timer calendar): its rows, each with
// its start and end dates and the row of its value.
public interface syvelinIGui3dEveForceTimerProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string label { get; set; }

    syvelinGui3dEveForceTimerProEvent onBackCallback { get; set; }
    syvelinGui3dEveForceTimerProEvent onAddCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    syvelinIGui3dEveRowForceTimerProController addEvent(EForceTimerRowStyle style);
    void removeAllItemToList();
    List<ForceTimerModel> GetData();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
