using System;

public delegate void syvelinGui3dEveDatePickerProEvent(syvelinIGui3dEveDatePickerProController sender);

// The date picker panel of a DatePicker node: a title bar with back over a month calendar.
public interface syvelinIGui3dEveDatePickerProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveDatePickerProEvent onBackCallback { get; set; }
    void SetValue(DateTime date);
    DateTime GetValue();
}
