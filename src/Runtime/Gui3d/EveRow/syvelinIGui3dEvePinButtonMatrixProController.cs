/// <summary>
/// Defines the save callback of a PIN button matrix. The entered PIN is read as a string through
/// getPin.
/// </summary>
public delegate void syvelinGui3dEvePinButtonMatrixProEvent(syvelinIGui3dEvePinButtonMatrixProController sender);

public interface syvelinIGui3dEvePinButtonMatrixProController : syvelinIGui3dBaseController
{
    syvelinGui3dEvePinButtonMatrixProEvent onSavePressed { get; set; }
    string getPin();
}
