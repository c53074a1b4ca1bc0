/// <summary>
/// Numeric pad contract: ten digit buttons indexed by digit, two option buttons, the last digit
/// tapped, and its callback.
/// </summary>
public delegate void syvelinGui3dNumericPadProEvent(syvelinIGui3dNumericPadProController sender);

public interface syvelinIGui3dNumericPadProController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonProController[] numbers { get; }
	syvelinIGui3dButtonProController optionLeft { get; }
	syvelinIGui3dButtonProController optionRight { get; }
	int lastNumber { get; }
	syvelinGui3dNumericPadProEvent onNumberCallback { get; set; }
}
