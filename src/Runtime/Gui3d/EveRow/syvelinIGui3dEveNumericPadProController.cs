/// <summary>
/// Defines the save and close callbacks of a numeric pad, which is given a double through SetText.
/// </summary>
public delegate void syvelinGui3dEveNumericPadProEvent(syvelinIGui3dEveNumericPadProController sender);

public interface syvelinIGui3dEveNumericPadProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveNumericPadProEvent onSaveNumericPad { get; set; }
    syvelinGui3dEveNumericPadProEvent onCloseNumericPad { get; set; }
    void SetText(double value);
    /// <summary>
    /// Check isValid before using the returned double.
    /// </summary>
    double GetValue(out bool isValid);
}
