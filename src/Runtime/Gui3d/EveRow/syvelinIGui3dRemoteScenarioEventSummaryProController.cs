/*
 * Declares a step summary that accepts one row kind per AddComponent overload and reports its
 * value as a string. It keeps a TimeSpan offset, set through setOffset and read through getOffset,
 * and has option and edit callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void syvelinGui3dRemoteScenarioEventSummaryProControllerEvent(syvelinIGui3dRemoteScenarioEventSummaryProController sender);

// One step of a recorded remote scenario: the component, its value and its offset from the start.
public interface syvelinIGui3dRemoteScenarioEventSummaryProController : syvelinIGui3dBaseController
{
    syvelinGui3dRemoteScenarioEventSummaryProControllerEvent onOptionClicked { get; set; }
    syvelinGui3dRemoteScenarioEventSummaryProControllerEvent onEditValueCallback { get; set; }
    string id { get; set; }
    string componentLabel { get; set; }
    void setOptionIcon(IconModel icon);
    /// <summary>
    /// These twelve overloads match those of the force-timer row one for one, so any component
    /// accepted there is accepted here. The RGB overload again needs preset colours and a title.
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
    string GetValue();
    TimeSpan getOffset();
    void setOffset(TimeSpan offset);
}
