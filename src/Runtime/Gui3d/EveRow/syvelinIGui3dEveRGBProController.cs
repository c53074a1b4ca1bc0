/*
 * Defines a color picker. SetColor and SetBrightness load it, and withBrightness switches its
 * brightness control. Numbered preset buttons are set by SetPresetColor and fetched by
 * GetPresetButton. Color events pass the Color, and preset events also pass the int preset id.
 */
using UnityEngine;

public delegate void syvelinGui3dEveRGBProEvent(syvelinIGui3dEveRGBProController sender, Color color);
public delegate void syvelinGui3dEveRGBProPresetEvent(syvelinIGui3dEveRGBProController sender, int id, Color color);

public interface syvelinIGui3dEveRGBProController : syvelinIGui3dBaseController
{
    bool withBrightness { get; set; }
    syvelinGui3dEveRGBProEvent onColorChangeCallback { get; set; }
    syvelinGui3dEveRGBProEvent onMouseUpCallback { get; set; }
    syvelinGui3dEveRGBProPresetEvent onColorPresetClickCallback { get; set; }
    syvelinGui3dEveRGBProPresetEvent onColorPresetChangeCallback { get; set; }
    void SetColor(Color color);
    void SetBrightness(float brightness);
    void SetPresetColor(int id, Color color);
    syvelinGui3dEveRGBPresetProController GetPresetButton(int id);
}
