// The login page: the account list, the edit-login and settings pages it opens, and the debug window.
public delegate void syvelinIGui3dEveLoginProEvent(syvelinIGui3dEveLoginProController sender);
public delegate void syvelinIGui3dEveLoginProConnectionEvent(syvelinIGui3dEveLoginProController sender, LoginDataModel data);

public interface syvelinIGui3dEveLoginProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string appVersion { get; set; }

    syvelinIGui3dEveLoginProConnectionEvent onConnectLoginCallback { get; set; }
    syvelinIGui3dEveLoginProConnectionEvent onEnterInEditMode { get; set; }
    syvelinIGui3dEveLoginProEvent onEditSetting { get; set; }
    syvelinIGui3dEveLoginProEvent onSaveAccount { get; set; }
    syvelinIGui3dEveLoginProEvent onRemoveLogin { get; set; }
    syvelinIGui3dEveLoginProEvent onChangePin { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void ClosePinPopUp();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
