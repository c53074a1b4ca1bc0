/*
 * Timers are added by name and one of them is current. Events are added by day mask and time, and
 * each is returned as a summary controller that can carry caller data. The panel receives an event
 * editor through SetEventController. It reports day, calendar and event changes through callbacks
 * that pass the affected summary, and for edits the editor as well.
 */
using System;

public delegate void syvelinGui3dEveTimerProControllerEvent(syvelinIGui3dEveTimerProController sender);
public delegate void syvelinGui3dEveTimerProControllerEventChange(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary);
public delegate void syvelinGui3dEveTimerProControllerEventEdit(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary);

// The week-timer panel of a node: its timers, the day shown and the event summaries of that day.
public interface syvelinIGui3dEveTimerProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string label { get; set; }
    int currentTimer { get; set; }
    int currentDayMask { get; }
    DateTime[] selectedDateInCalendar { get; set; }
    bool isFeedbackBarVisible { get; set; }

    syvelinGui3dEveTimerProControllerEvent onBackCallback { get; set; }
    syvelinGui3dEveTimerProControllerEvent onDayCallback { get; set; }
    syvelinGui3dEveTimerProControllerEvent onDayRebuildCallback { get; set; }
    syvelinGui3dEveTimerProControllerEvent onCalendarDaysChangeCallback { get; set; }
    syvelinGui3dEveTimerProControllerEventChange onCreateEventSummary { get; set; }
    syvelinGui3dEveTimerProControllerEventChange onEventRemoveCallback { get; set; }
    syvelinGui3dEveTimerProControllerEventChange onEventEditValueCallback { get; set; }
    syvelinGui3dEveTimerProControllerEventChange onEventStateCallback { get; set; }
    syvelinGui3dEveTimerProControllerEventEdit onEventEditCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void AddTimer(string name);
    void SetEventController(syvelinIGui3dEventProController eventController);
    void SelectToday();
    /// <summary>
    /// Hours and minutes are bytes, so the type alone admits 0 to 255; nothing in this signature
    /// limits them to clock ranges.
    /// </summary>
    syvelinIGui3dEveEventSummaryProController AddEvent(int maskDays, byte hours, byte minutes, bool disable);
    /// <summary>
    /// User data is keyed by the summary that AddEvent returned and is typed as object, so readers
    /// must cast it back to the type they stored.
    /// </summary>
    void SetEventUserData(syvelinIGui3dEveEventSummaryProController summary, object data);
    object GetEventUserData(syvelinIGui3dEveEventSummaryProController summary);
    void RemoveAllEvents();
    void DispatchEvents();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
