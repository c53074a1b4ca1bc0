// The check-in row: its tap raises onCheckInPopUpClick, where the check-in panel is opened.
public class syvelinGui3dEveRowCheckInProController : syvelinGui3dEveRowPageProController, syvelinIGui3dEveRowCheckInProController
{
	private syvelinGui3dEveRowCheckInProEvent _onCheckInPopUpClick;

	public syvelinGui3dEveRowCheckInProEvent onCheckInPopUpClick
	{
		get { return _onCheckInPopUpClick; }
		set { _onCheckInPopUpClick = value; }
	}

	protected override void open()
	{
		if (_onCheckInPopUpClick != null)
			_onCheckInPopUpClick(this);
	}
}
