/*
 * Defines a date-time picker with OK and cancel callbacks and an optional day selector. It is
 * loaded either with a DateTime or with a TimeSpan offset, SetMode switches between the two forms,
 * and it is read back the same two ways.
 */
using System;

public delegate void syvelinGui3dEveDateTimePickerProEvent(syvelinIGui3dEveDateTimePickerProController sender);

public interface syvelinIGui3dEveDateTimePickerProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveDateTimePickerProEvent onCancelCallback { get; set; }
    syvelinGui3dEveDateTimePickerProEvent onOkCallback { get; set; }
    int daysMask { get; set; }
    string label { get; set; }
    bool isDaysSelectorEnabled { get; set; }
    void SetValue(DateTime date);
    /// <summary>
    /// inMinutes defaults to false here and in GetCurrentOffset. Pass the same flag to both.
    /// </summary>
    void SetValue(TimeSpan offset, bool inMinutes = false);
    void SetMode(EDateTimePickerMode mode);
    DateTime GetCurrentDateTime();
    TimeSpan GetCurrentOffset(bool inMinutes = false);
}
