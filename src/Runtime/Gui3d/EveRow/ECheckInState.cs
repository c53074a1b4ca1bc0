// The page the check-in panel shows; Back() leaves each one for its parent.
public enum ECheckInState
{
    Unknown,
    FirstPage,
    UsersPage,
    PermissionsPage,
    UserSettingsPage,
    PermissionSettingsPage,
    UserAccessCodes,
    ZonesPage,
    UserGatesPage,
    PermissionGatesPage
}
