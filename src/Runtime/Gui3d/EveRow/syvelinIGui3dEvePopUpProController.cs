/*
 * Defines a pop-up with a title, an inner list and an optional option button. Its icon is set by
 * texture, color, size, offset and scale. Callbacks report back, option-button clicks and closing,
 * and ClosePopUp closes it from code.
 */
using UnityEngine;

public delegate void syvelinGui3dEvePopUpProEvent(syvelinIGui3dEvePopUpProController sender);

public interface syvelinIGui3dEvePopUpProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinIGui3dListProController list { get; }
    string title { get; set; }
    Texture iconTexture { get; set; }
    Color iconColor { get; set; }
    Vector2 iconTextureSize { get; set; }
    Vector2 iconTextureOffset { get; set; }
    Vector2 iconTextureScale { get; set; }
    bool customSize { get; set; }
    bool showOptionButton { get; set; }
    bool closeOnClick { get; set; }
    bool oneItem { get; set; }

    syvelinGui3dEvePopUpProEvent onClickBack { get; set; }
    syvelinGui3dEvePopUpProEvent onClickOptionButton { get; set; }
    syvelinGui3dEvePopUpProEvent onClosePopUp { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void setOptionIcon(IconModel icon);
    void ClosePopUp();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
