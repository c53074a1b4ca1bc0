/// <summary>
/// Slider contract: range and step can be set, while value is read-only and changes through
/// SetValue, which raises onChangeCallback when the value changes.
/// </summary>
public delegate void syvelinGui3dSliderProEvent(syvelinIGui3dSliderProController sender);

public interface syvelinIGui3dSliderProController : syvelinIGui3dBaseController
{
	float min { get; set; }
	float max { get; set; }
	float step { get; set; }
	float value { get; }
	syvelinIGui3dButtonProController handler { get; }
	syvelinGui3dSliderProEvent onChangeCallback { get; set; }
	void SetValue(float value);
}
