/*
 * Down and up both go through press, which is skipped entirely in timer mode and leaves the value
 * and the icon unchanged. Otherwise the icon is redrawn before the callback runs, so a handler
 * reading GetValue sees the new state. A completed tap goes only to to_options, and its result is
 * ignored.
 */
using UnityEngine;

// The pulse row: its button is on while touched; the touch raises onValueChangeCallback with the
// value on, the release with the value off.
public class syvelinGui3dEveRowPulseProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowPulseProController
{
    private syvelinIGui3dButtonProController _pulse;
    private IconModel _icon;
    private bool _value = false;
    private syvelinGui3dEveRowPulseProEvent _onValueChangeCallback;

    public syvelinGui3dEveRowPulseProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _pulse = add_button("_pulse");
        _pulse.onDownCallback = (syvelinIGui3dButtonProController sender) => { press(true); };
        _pulse.onUpCallback = (syvelinIGui3dButtonProController sender) => { press(false); };
        // The tap does not change the value; down and up have already done that.
        _pulse.onClickedCallback = (syvelinIGui3dButtonProController sender) => { to_options(); };
        update_presentation();
    }

    public void SetValue(bool value)
    {
        _value = value;
        show_icon(_pulse, _icon, value);
    }

    public bool GetValue()
    {
        return _value;
    }

    public void SetIcon(IconModel icon)
    {
        _icon = icon;
        // Redraws with the current value so the new icon appears right away.
        SetValue(_value);
    }

    public IconModel GetIcon()
    {
        return _icon;
    }

    private void press(bool value)
    {
        if (isTimerMode)
            return;
        SetValue(value);
        if (_onValueChangeCallback != null)
            _onValueChangeCallback(this);
    }
}
