// The form row: its tap raises onFormPopUpClick, where the form panel is opened.
public class syvelinGui3dEveRowFormProController : syvelinGui3dEveRowPageProController, syvelinIGui3dEveRowFormProController
{
	private syvelinGui3dEveRowFormProEvent _onFormPopUpClick;

	public syvelinGui3dEveRowFormProEvent onFormPopUpClick
	{
		get { return _onFormPopUpClick; }
		set { _onFormPopUpClick = value; }
	}

	protected override void open()
	{
		if (_onFormPopUpClick != null)
			_onFormPopUpClick(this);
	}
}
