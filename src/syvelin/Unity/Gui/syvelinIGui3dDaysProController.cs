/// <summary>
/// Days picker contract: its day buttons, maskDays, toggle and selection options, and a change
/// callback that passes the picker.
/// </summary>
public delegate void syvelinGui3dDaysProEvent(syvelinIGui3dDaysProController sender);

public interface syvelinIGui3dDaysProController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonProController[] days { get; }
	int maskDays { get; set; }
	bool toggle { get; set; }
	bool multiSelection { get; set; }
	bool alwaysOneSelected { get; set; }
	syvelinGui3dDaysProEvent onChangeCallback { get; set; }
}
