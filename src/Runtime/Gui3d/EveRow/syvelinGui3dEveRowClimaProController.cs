// The clima row: its tap raises onClimaPopUpClick, where the clima panel is opened.
public class syvelinGui3dEveRowClimaProController : syvelinGui3dEveRowPageProController, syvelinIGui3dEveRowClimaProController
{
	private syvelinGui3dEveRowClimaProEvent _onClimaPopUpClick;

	public syvelinGui3dEveRowClimaProEvent onClimaPopUpClick
	{
		get { return _onClimaPopUpClick; }
		set { _onClimaPopUpClick = value; }
	}

	protected override void open()
	{
		if (_onClimaPopUpClick != null)
			_onClimaPopUpClick(this);
	}
}
