/// <summary>
/// A label control whose only member of its own is a float text scale factor.
/// </summary>
public interface syvelinIGui3dEveLabelProController : syvelinIGui3dBaseController
{
    float textScaleFactor { get; set; }
}
