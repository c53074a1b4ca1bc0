/*
 * Declares a colour light row with an on/off switch, a Color32 colour and a brightness read as a
 * float or a Color32, plus icon access and callbacks for switch, colour pop-up and brightness
 * changes.
 */
using UnityEngine;

public delegate void syvelinGui3dEveRowRGBProEvent(syvelinIGui3dEveRowRGBProController sender);

public interface syvelinIGui3dEveRowRGBProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool SwitchValue { get; }
    Color32 GetColor { get; }
    /// <summary>
    /// Each of these callbacks passes only the row, so a handler learns the new state by reading
    /// SwitchValue, GetColor or Brightness() from the sender.
    /// </summary>
    syvelinGui3dEveRowRGBProEvent onSwitchChangeValue { get; set; }
    syvelinGui3dEveRowRGBProEvent onColorPopUpClick { get; set; }
    syvelinGui3dEveRowRGBProEvent onBrightnessValueChange { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    void SetSwitchState(bool value);
    void setColor(Color32 color, bool updateBrightness);
    float Brightness();
    Color32 getBrightness();
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    void DisableAllInteraction(bool value);
}
