/*
 * Defines an image button. It has a normal texture and a selected texture, each with its own
 * color, texture size and offset, plus an overall scale and a letterBox flag. A click reports an
 * int buttonId, and a graphic state change reports an EGfxState from
 * syvelinGui3dEveButtonPresetProController.
 */
using UnityEngine;

public delegate void syvelinGui3dImageProEvent(syvelinIGui3dEveImageProController sender, int buttonId);
public delegate void syvelinGui3dImageProGfxEvent(syvelinIGui3dEveImageProController sender, syvelinGui3dEveButtonPresetProController.EGfxState eState);

public interface syvelinIGui3dEveImageProController : syvelinIGui3dBaseController
{
    Texture image { get; set; }
    Color imageColor { get; set; }
    Vector2 imageScale { get; set; }
    Vector2 imageTextureSize { get; set; }
    Vector2 imageTextureOffset { get; set; }
    Texture imageSelected { get; set; }
    Color imageSelectedColor { get; set; }
    Vector2 imageSelectedTextureSize { get; set; }
    Vector2 imageSelectedTextureOffset { get; set; }
    bool letterBox { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    syvelinGui3dImageProEvent onClickedCallback { get; set; }
    syvelinGui3dImageProGfxEvent onGfxStateCallback { get; set; }
}
