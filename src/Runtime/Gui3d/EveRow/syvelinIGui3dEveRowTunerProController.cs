/*
 * Declares a numeric tuner row that holds a double value with float minValue, maxValue and
 * increment. The value is shown through a mesh text with formats, a digit count and a measurement
 * unit, and the row has layout flags and click and value-change callbacks.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveRowTunerProEvent(syvelinIGui3dEveRowTunerProController sender);

public interface syvelinIGui3dEveRowTunerProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveRowProController baseItemRow { get; }
    syvelinIGui3dMeshText textValue { get; }

    float zHeigthNumericPad { get; set; }
    int numberOfDigit { get; set; }
    float maxValue { get; set; }
    float minValue { get; set; }
    float increment { get; set; }
    List<msTextFormat> TextFormat { get; set; }
    string measurementUnit { get; set; }
    bool forceTextValueFontSize { get; set; }

    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool isVertical { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool isTimerRow { get; set; }
    bool valueChangeOnUp { get; set; }
    bool keepOpen { get; set; }

    syvelinGui3dEveRowTunerProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void SetValue(double newValue);
    double GetValue();
    void DisableAllInteraction(bool value);
    void setIcons(IconModel componentIcon, IconModel rightIcon, IconModel leftIcon);
    void DispatchEvents();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
