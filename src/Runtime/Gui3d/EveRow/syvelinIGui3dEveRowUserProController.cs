/// <summary>
/// Declares a row showing one CheckInUser, with a click callback that passes the row.
/// </summary>
public delegate void syvelinGui3dEveRowUserProEvent(syvelinIGui3dEveRowUserProController sender);

public interface syvelinIGui3dEveRowUserProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    CheckInUser user { get; set; }

    syvelinGui3dEveRowUserProEvent onUserClick { get; set; }
}
