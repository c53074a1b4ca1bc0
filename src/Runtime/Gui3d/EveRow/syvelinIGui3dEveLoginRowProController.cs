/*
 * Defines a saved-login row. setData fills the name, ip, credentials, image, both colors and the
 * favourite flag in one call. data and ID are read-only. Callbacks report login, edit, animation
 * and favourite clicks.
 */
using UnityEngine;

public delegate void syvelinGui3dEveLoginRowProEvent(syvelinIGui3dEveLoginRowProController sender);
/// <summary>
/// The favourite event carries the new bool value, while the other row events pass only the sender.
/// </summary>
public delegate void syvelinGui3dEveLoginRowProFavoriteEvent(syvelinIGui3dEveLoginRowProController sender, bool value);

public interface syvelinIGui3dEveLoginRowProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string ID { get; }
    LoginDataModel data { get; }
    ELoginRowStyle rowStyle { get; set; }

    syvelinGui3dEveLoginRowProEvent onLogin { get; set; }
    syvelinGui3dEveLoginRowProEvent onEditClicked { get; set; }
    syvelinGui3dEveLoginRowProEvent onShowAnimation { get; set; }
    syvelinGui3dEveLoginRowProFavoriteEvent onFavoriteClick { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void setData(string name, string ip, string username, string password, Texture2D image, Color32 nameColor, Color32 imageColor, bool isFavourite);
    void Hide();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
