/// <summary>
/// Defines a control that reports each change of edit mode by passing the new EEditMode.
/// </summary>
public delegate void syvelinGui3dEveEditModeProEvent(syvelinIGui3dEveEditModeProController sender, EEditMode mode);

public interface syvelinIGui3dEveEditModeProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveEditModeProEvent onEditModeChange { get; set; }
}
