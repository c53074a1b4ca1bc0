/*
 * Declares a timed row that takes component rows through AddComponent, holds a start and an end
 * DateTime, and exposes its result as a read-only string. Its edit and delete callbacks pass only
 * the row itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void syvelinGui3dEveRowForceTimerProEvent(syvelinIGui3dEveRowForceTimerProController sender);

public interface syvelinIGui3dEveRowForceTimerProController : syvelinIGui3dBaseController
{
    string componentValue { get; }
    EForceTimerRowStyle uiStyle { get; set; }
    DateTime startDateTime { get; set; }
    DateTime endDateTime { get; set; }

    syvelinGui3dEveRowForceTimerProEvent onEditValueCallback { get; set; }
    syvelinGui3dEveRowForceTimerProEvent onDeleteCallback { get; set; }

    /// <summary>
    /// Each overload is chosen at compile time from the argument's static type, so a component held
    /// only as syvelinIGui3dBaseController matches none of them and must be cast first. Only the
    /// RGB overload also takes preset colours and a title.
    /// </summary>
    void AddComponent(syvelinIGui3dEveRowSwitchProController cmp);
    void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp);
    void AddComponent(syvelinIGui3dEveRowRemoteScenarioProController cmp);
    void AddComponent(syvelinIGui3dEveRowRGBProController cmp, List<Color32> presetColors, string title);
    void AddComponent(syvelinIGui3dEveRowLockProController cmp);
    void AddComponent(syvelinIGui3dEveRowPulseProController cmp);
    void AddComponent(syvelinIGui3dEveRowDropDownProController cmp);
    void AddComponent(syvelinIGui3dEveRowScenarioProController cmp);
    void AddComponent(syvelinIGui3dEveRowSeekerProController cmp);
    void AddComponent(syvelinIGui3dEveRowShutterProController cmp);
    void AddComponent(syvelinIGui3dEveRowSliderProController cmp);
    void AddComponent(syvelinIGui3dEveRowTunerProController cmp);
}
