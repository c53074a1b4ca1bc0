/*
 * Declares a time picker that holds hours and minutes as bytes and an int days mask, which can be
 * set from the current time or from a given DateTime. It has optional day-time and days-selector
 * parts, a numeric pad, and back, delete and days-mask callbacks.
 */
using System;

public delegate void syvelinGui3dTimePickerProControllerEvent(syvelinIGui3dTimePickerProController sender);

public interface syvelinIGui3dTimePickerProController : syvelinIGui3dBaseController
{
    bool useDayTime { get; set; }
    bool useDaysSelector { get; set; }
    syvelinIGui3dNumericPadProController numericPad { get; }
    byte hours { get; set; }
    byte minutes { get; set; }
    void SetNowDateTime();
    int daysMask { get; set; }
    void SetDateTime(DateTime date);
    syvelinGui3dTimePickerProControllerEvent onBackCallback { get; set; }
    syvelinGui3dTimePickerProControllerEvent onDeleteCallback { get; set; }
    syvelinGui3dTimePickerProControllerEvent onDaysMaskChangeCallback { get; set; }
    float titleBarSizeY { get; set; }
}
