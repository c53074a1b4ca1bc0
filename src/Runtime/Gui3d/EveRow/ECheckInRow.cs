// The rows of the check-in panel's first page.
public enum ECheckInRow
{
    Users,
    Permissions
}
