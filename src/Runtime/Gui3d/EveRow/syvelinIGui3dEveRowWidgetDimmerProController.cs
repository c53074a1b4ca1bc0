/*
 * Declares a dimmer row that combines a switch (bool value, off and on icons, EGfxSwitchMode, a
 * mesh text) with a slider (float value, min, max, step, digits, suffix). Each part has its own
 * value-change callback, and there is also a callback for building a timer interface.
 */
using System.Collections.Generic;

public delegate void syvelinIGui3dEveRowWidgetDimmerProEvent(syvelinIGui3dEveRowWidgetDimmerProController sender);

public interface syvelinIGui3dEveRowWidgetDimmerProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinIGui3dEveRowWidgetDimmerProEvent onSwitchValueChangeCallback { get; set; }
    syvelinIGui3dEveRowWidgetDimmerProEvent onSliderValueChangeCallback { get; set; }
    syvelinIGui3dEveRowWidgetDimmerProEvent onBuildTimerInterface { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    float zHeigthNumericPad { get; set; }
    string suffix { get; set; }
    int digits { get; set; }
    float min { get; set; }
    float max { get; set; }
    float step { get; set; }
    float sliderValue { get; }
    syvelinIGui3dMeshText switchText { get; }
    EGfxSwitchMode switchMode { get; set; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    List<IconModel> GetIcons();
    void SetIcon(IconModel iconOff, IconModel iconOn);
    void SetSwitchValue(bool newValue);
    bool GetSwitchValue();
    void SetSliderValue(float value);
    float GetSliderValue();
    void DisableAllInteraction(bool value);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
