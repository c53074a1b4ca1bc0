/*
 * Defines a bar-graph row. It has a float value with settable min and max and a separate text form
 * of the value. SetMeshBarGraph sets the visual, the orientation, the bar count and four colors,
 * from low to high.
 */
using UnityEngine;

public interface syvelinIGui3dEveRowBarGraphProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool isHide { get; set; }
    bool isDisable { get; set; }
    bool isTimerMode { get; set; }
    float min { get; set; }
    float max { get; set; }
    float value { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetTextValue(string value);
    void SetMeshBarGraph(EBarGraphVisual eVisual, EBarGraphOrientation eOrientation, int bars, Color32 lowColor, Color32 midLowColor, Color32 midHighColor, Color32 highColor);
}
