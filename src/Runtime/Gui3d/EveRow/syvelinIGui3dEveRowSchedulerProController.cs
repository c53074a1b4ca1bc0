/*
 * Declares a scheduled entry row with a start and an end DateTime, an int day mask, a string ID, a
 * daily-interval flag and a read-only string value. It has callbacks for edit, delete, the option
 * button, and changes to the interval flag or the dates.
 */
using System;

public delegate void syvelinGui3dEveRowSchedulerProEvent(syvelinIGui3dEveRowSchedulerProController sender);

public interface syvelinIGui3dEveRowSchedulerProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string componentValue { get; }
    DateTime startDateTime { get; set; }
    DateTime endDateTime { get; set; }
    int dayMask { get; set; }
    string ID { get; set; }
    bool isDailyInterval { get; set; }

    syvelinGui3dEveRowSchedulerProEvent onEditValueCallback { get; set; }
    syvelinGui3dEveRowSchedulerProEvent onDeleteCallback { get; set; }
    syvelinGui3dEveRowSchedulerProEvent onOptionButtonCallback { get; set; }
    syvelinGui3dEveRowSchedulerProEvent onDailyIntervalValueChangeCallback { get; set; }
    syvelinGui3dEveRowSchedulerProEvent onDateTimeValueChangeCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void SetOptionIcon(IconModel icon);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
