/*
 * Declares a light row with an on/off switch, a Color32 colour, a brightness read as a float or as
 * a Color32, an icon and a HueLightType. Its callbacks cover switch, colour pop-up and brightness
 * changes.
 */
using UnityEngine;

public delegate void syvelinGui3dEveRowHUEProEvent(syvelinIGui3dEveRowHUEProController sender);

// What a HUE light is: white (brightness only) or colour.
public enum HueLightType
{
    /// <summary>
    /// White has the implicit value 0 and RGB has 1, so an unset HueLightType field, or
    /// default(HueLightType), reads as White.
    /// </summary>
    White,
    RGB
}

public interface syvelinIGui3dEveRowHUEProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool SwitchValue { get; }
    Color32 GetColor { get; }
    HueLightType lightType { get; set; }
    syvelinGui3dEveRowHUEProEvent onSwitchChangeValue { get; set; }
    syvelinGui3dEveRowHUEProEvent onColorPopUpClick { get; set; }
    syvelinGui3dEveRowHUEProEvent onBrightnessValueChange { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetSwitchState(bool value);
    void setColor(Color32 color, bool updateBrightness);
    float Brightness();
    Color32 getBrightness();
    void SetIcon(IconModel icon);
}
