/// <summary>
/// Defines a form with three buttons and a list of items. SetButtons gives all three captions in
/// one call, and each numbered callback reports its own button with the form as sender.
/// </summary>
public delegate void syvelinGui3dEveFormProControllerEvent(syvelinIGui3dEveFormProController sender);

public interface syvelinIGui3dEveFormProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveFormProControllerEvent onButton1Clicked { get; set; }
    syvelinGui3dEveFormProControllerEvent onButton2Clicked { get; set; }
    syvelinGui3dEveFormProControllerEvent onButton3Clicked { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void SetButtons(string button1Text, string button2Text, string button3Text);
    void addItemToList(syvelinIGui3dBaseController item);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
