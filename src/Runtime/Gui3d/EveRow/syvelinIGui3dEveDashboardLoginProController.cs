// The dashboard login page: the account list with its edit-login and settings pages, in the dashboard style.
public delegate void syvelinIGui3dEveDashboardLoginProEvent(syvelinIGui3dEveDashboardLoginProController sender);
public delegate void syvelinIGui3dEveDashboardLoginProConnectionEvent(syvelinIGui3dEveDashboardLoginProController sender, LoginDataModel data);

public interface syvelinIGui3dEveDashboardLoginProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    string appVersion { get; set; }

    syvelinIGui3dEveDashboardLoginProConnectionEvent onConnectLoginCallback { get; set; }
    syvelinIGui3dEveDashboardLoginProConnectionEvent onEnterInEditMode { get; set; }
    syvelinIGui3dEveDashboardLoginProEvent onEditSetting { get; set; }
    syvelinIGui3dEveDashboardLoginProEvent onSaveAccount { get; set; }
    syvelinIGui3dEveDashboardLoginProConnectionEvent onRemoveLogin { get; set; }
    syvelinIGui3dEveDashboardLoginProEvent onChangePin { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void ClosePinPopUp();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
