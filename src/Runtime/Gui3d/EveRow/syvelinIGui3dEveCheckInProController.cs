/*
 * Defines the contract of the check-in panel and the delegates its callbacks use. The panel is fed
 * users, zones and permissions through its Set methods, and it reports changes through callback
 * properties. Some callbacks pass only the sender, some also pass one CheckInUser, and some pass a
 * List of CheckInPermission. Passing the sender lets one handler serve several panels.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveCheckInProEvent(syvelinIGui3dEveCheckInProController sender);
public delegate void syvelinGui3dEveCheckInUserProEvent(syvelinIGui3dEveCheckInProController sender, CheckInUser user);
/// <summary>
/// The permission event carries a whole List, while the user event carries one CheckInUser, so a
/// permission add, update or delete can report several entries at once.
/// </summary>
public delegate void syvelinGui3dEveCheckInPermissionProEvent(syvelinIGui3dEveCheckInProController sender, List<CheckInPermission> permissions);

public interface syvelinIGui3dEveCheckInProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    ECheckInState state { get; }

    /// <summary>
    /// Callbacks are settable delegate properties, not events. Assigning one with = replaces any
    /// handler set before it, and += reads the property, combines the handlers and writes the
    /// result back.
    /// </summary>
    syvelinGui3dEveCheckInProEvent onClose { get; set; }
    syvelinGui3dEveCheckInProEvent onEnableNewUserOption { get; set; }
    syvelinGui3dEveCheckInProEvent onDisableNewUserOption { get; set; }
    syvelinGui3dEveCheckInProEvent onEnableNewPermissionOption { get; set; }
    syvelinGui3dEveCheckInProEvent onDisableNewPermissionOption { get; set; }
    syvelinGui3dEveCheckInProEvent onEnableNewUserAccessCodesOption { get; set; }
    syvelinGui3dEveCheckInProEvent onDisableNewUserAccessCodesOption { get; set; }

    syvelinGui3dEveCheckInUserProEvent onAddNewUser { get; set; }
    syvelinGui3dEveCheckInUserProEvent onUpdateUser { get; set; }
    syvelinGui3dEveCheckInUserProEvent onDeleteUser { get; set; }

    syvelinGui3dEveCheckInPermissionProEvent onAddNewPermission { get; set; }
    syvelinGui3dEveCheckInPermissionProEvent onUpdatePermission { get; set; }
    syvelinGui3dEveCheckInPermissionProEvent onDeletePermission { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void Back();
    void BackToFirstPage();
    void AddNewUser();
    void AddNewPermission();
    void AddNewAccessCode();
    void SetUsers(List<CheckInUser> users);
    void SetZones(List<CheckInZone> zones);
    void SetPermissions(List<CheckInPermission> permissions);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
