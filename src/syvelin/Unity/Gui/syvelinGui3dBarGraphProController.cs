// A bar graph: value between min and max lights its bars.
public class syvelinGui3dBarGraphProController : syvelinGui3dBaseProController, syvelinIGui3dBarGraphProController
{
	syvelinGui3dMeshBarGraph _mesh = new syvelinGui3dMeshBarGraph();
	float _value;

	public syvelinIGui3dMeshBarGraph meshBarGraph { get { return _mesh; } }
	public float min { get; set; } = 0f;
	public float max { get; set; } = 100f;

	public float value
	{
		get { return _value; }
		// Setting value redraws at once, but min and max only take effect on the next value set or
		// Update.
		set { _value = value; Update(); }
	}

	public override void Update()
	{
		_mesh.value = syvelinMathUtility.NormalizedValueInRange(_value, min, max);
		_mesh.Update();
		// Runs after the bar mesh so the base item and text are refreshed too.
		base.Update();
	}
}
