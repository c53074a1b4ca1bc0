/*
 * Defines the contract of a week-timer event entry and its callbacks. The time lives in hours and
 * minutes, and the days live in the int maskDays. The value row is attached through one
 * AddComponent overload per row kind, and GetValue returns the value as a string. The RGB overload
 * also takes the preset colors and a title.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void syvelinGui3dEveEventSummaryProEvent(syvelinIGui3dEveEventSummaryProController sender);

// One event of a week timer: its time, its days, enabled or not, and the row that shows its value.
public interface syvelinIGui3dEveEventSummaryProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    int maskDays { get; set; }
    /// <summary>
    /// hours and minutes are bytes, so each holds any value from 0 to 255. Nothing in this contract
    /// limits them to a clock range.
    /// </summary>
    byte hours { get; set; }
    byte minutes { get; set; }
    bool disable { get; set; }

    /// <summary>
    /// All three callbacks pass only the sender. A handler reads hours, minutes, disable or
    /// GetValue from it to learn what changed.
    /// </summary>
    syvelinGui3dEveEventSummaryProEvent onTimeClickedCallback { get; set; }
    syvelinGui3dEveEventSummaryProEvent onStateCallback { get; set; }
    syvelinGui3dEveEventSummaryProEvent onEditValueCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    string GetValue();
    /// <summary>
    /// There are twelve AddComponent overloads, and the compiler picks one by the static type of
    /// cmp. A row held only as syvelinIGui3dBaseController matches none of them.
    /// </summary>
    void AddComponent(syvelinIGui3dEveRowSliderProController cmp);
    void AddComponent(syvelinIGui3dEveRowTunerProController cmp);
    void AddComponent(syvelinIGui3dEveRowSwitchProController cmp);
    void AddComponent(syvelinIGui3dEveRowLockProController cmp);
    void AddComponent(syvelinIGui3dEveRowPulseProController cmp);
    void AddComponent(syvelinIGui3dEveRowScenarioProController cmp);
    void AddComponent(syvelinIGui3dEveRowSeekerProController cmp);
    void AddComponent(syvelinIGui3dEveRowShutterProController cmp);
    void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp);
    void AddComponent(syvelinIGui3dEveRowDropDownProController cmp);
    void AddComponent(syvelinIGui3dEveRowRemoteScenarioProController cmp);
    void AddComponent(syvelinIGui3dEveRowRGBProController cmp, List<Color32> presetColors, string title);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
