/*
 * Declares a generic row contract with a label, styling and visibility flags, click and long-press
 * callbacks, and an option event raised with an EEditMode.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void syvelinGui3dEveRowProEvent(syvelinIGui3dEveRowProController sender);
/// <summary>
/// This delegate carries no arguments, so a handler that needs to know which row raised it must
/// capture that row when the handler is assigned.
/// </summary>
public delegate void syvelinGui3dEveRowChildComponentProEvent();
public delegate void syvelinGui3dEveRowOptionProEvent(syvelinIGui3dEveRowProController sender, EEditMode eMode);

public interface syvelinIGui3dEveRowProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string label { get; set; }
    bool isMapStyle { get; set; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool withoutBackground { get; set; }
    bool boldText { get; set; }
    bool customFont { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    Vector3 overflowScale { get; set; }
    bool enableLongDown { get; set; }
    float PercentualAreaRegion { get; set; }
    bool isTimed { get; set; }
    bool isConfirmActionBarVisible { get; set; }
    bool withTimerBackground { get; set; }
    bool ignoreOptions { get; set; }

    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    syvelinGui3dEveRowProEvent onLongDownCallback { get; set; }
    /// <summary>
    /// This is an event, not a delegate property, so code outside the implementing class can only
    /// add or remove handlers with += and -=; it cannot assign or invoke it.
    /// </summary>
    event syvelinGui3dEveRowOptionProEvent onOptionElementClicked;
    //
    // ENDOF "PUBLIC PROPERTIES"

    void SetOptions(List<IconModel> options);
}
