/*
 * Declares an info row that shows a text sub-controller whose text, colour, horizontal offset and
 * scale can be set, with a value-change callback that passes the row.
 */
using UnityEngine;

public delegate void syvelinGui3dEveRowInfoColorTextProEvent(syvelinIGui3dEveRowInfoColorTextProController sender);

public interface syvelinIGui3dEveRowInfoColorTextProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    syvelinGui3dEveRowInfoColorTextProEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinIGui3dTextProController infoText { get; }
    float textXOffest { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    float textScaleFactor { get; set; }
    void SetColor(Color newColor);
    /// <summary>
    /// Callers that leave out fontText pass -1 to the implementation.
    /// </summary>
    void SetText(string newText, float fontText = -1);
}
