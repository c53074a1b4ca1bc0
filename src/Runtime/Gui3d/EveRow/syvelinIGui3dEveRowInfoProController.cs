/*
 * Declares a row that shows a single string value, read back with GetValue, with a settable text
 * colour and scale plus click, child-component and value-change callbacks.
 */
using UnityEngine;

public interface syvelinIGui3dEveRowInfoProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowSwitchProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    Color32 textColor { get; set; }
    float textScaleFactor { get; set; }
    void SetValue(string newValue);
    string GetValue();
}
