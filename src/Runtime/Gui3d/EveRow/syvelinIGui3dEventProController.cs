/*
 * Declares an event editor with a day mask, an hour and a minute, optional sunrise and sunset
 * flags with their own callbacks, back and delete callbacks, and title-bar, days and numeric-pad
 * sub-controllers.
 */
using System;

public delegate void syvelinGui3dEventProControllerEvent(syvelinIGui3dEventProController sender);

public interface syvelinIGui3dEventProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    bool useSunriseSunsetOption { get; set; }
    syvelinIGui3dTitleBarProController titleBar { get; }
    syvelinIGui3dDaysProController days { get; }
    syvelinIGui3dNumericPadProController numericPad { get; }
    int maskDays { get; set; }
    /// <summary>
    /// Byte is System.Byte, the same type as the lowercase byte used elsewhere, so these values
    /// range from 0 to 255 by type.
    /// </summary>
    Byte hours { get; set; }
    Byte minutes { get; set; }
    float titleBarSizeY { get; set; }
    bool sunrise { get; set; }
    bool sunset { get; set; }

    syvelinGui3dEventProControllerEvent onBackCallback { get; set; }
    syvelinGui3dEventProControllerEvent onDeleteCallback { get; set; }
    syvelinGui3dEventProControllerEvent onSunriseChangeValueCallback { get; set; }
    syvelinGui3dEventProControllerEvent onSunsetChangeValueCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void SetNowDateTime();
    void SetDateTime(DateTime date);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
