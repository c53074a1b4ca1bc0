// raised with the address of each Eve server that the edit-login page's search finds
public delegate void syvelinIGui3dEveEditLoginProAutoSearchEvent(string foundEve);

public interface syvelinIGui3dEveEditLoginProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinIGui3dListProController list { get; }
    System.Collections.Generic.List<syvelinIGui3dBaseController> children { get; }
    syvelinIGui3dEveEditLoginProAutoSearchEvent onFoundNewEve { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void AddEditRow(syvelinIGui3dBaseController item);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
