/*
 * Declares a garden row with a string-to-string zone map, a read-only selected zone index, a
 * manual state and GardenModel data. It raises callbacks for the option button, manual-state
 * changes and zone changes.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dRowGardenProControllerEvent(syvelinIGui3dRowGardenProController sender);

public interface syvelinIGui3dRowGardenProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    Dictionary<string, string> zones { get; set; }
    int selectedZone { get; }
    bool manualState { get; set; }

    syvelinGui3dRowGardenProControllerEvent onOptionClicked { get; set; }
    syvelinGui3dRowGardenProControllerEvent onManualStateStateChange { get; set; }
    syvelinGui3dRowGardenProControllerEvent onZoneChange { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void setOptionIcon(IconModel icon);
    GardenModel GetData();
    void SetData(GardenModel data, bool firstCreation = false, bool useMinutes = false);
    /// <summary>
    /// manualState also has a setter, so the state can be changed through either member.
    /// </summary>
    void SetManualState(bool value);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
