/*
 * Builds on the buttons-row controller by adding one button, named "_switch", in onAwake, and
 * keeps a boolean value with a pair of icons. SetValue stores the value and shows the matching
 * icon, and SetIcon stores both icons and then reapplies the current value. The click handler
 * picks the new value from the switch mode before it raises the change callback.
 */
using UnityEngine;

// The switch row: a tap on its switch toggles the value (Normal) or sets it on (SendOnlyOn) or
// off (SendOnlyOff), and raises onValueChangeCallback; the switch shows the off or the on icon.
public class syvelinGui3dEveRowSwitchProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowSwitchProController
{
    private syvelinIGui3dButtonProController _switch;
    private IconModel _iconOff;
    private IconModel _iconOn;
    private bool _value = false;
    private EGfxSwitchMode _switchMode = EGfxSwitchMode.Normal;
    private syvelinGui3dEveRowSwitchProEvent _onValueChangeCallback;

    public EGfxSwitchMode switchMode
    {
        get { return _switchMode; }
        set { _switchMode = value; }
    }

    public syvelinGui3dEveRowSwitchProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _switch = add_button("_switch");
        _switch.onClickedCallback = (syvelinIGui3dButtonProController sender) =>
        {
            // When to_options() returns true, the tap ends here: the value stays the same and no
            // callback is raised.
            if (to_options())
                return;
            if (_switchMode == EGfxSwitchMode.SendOnlyOn)
                SetValue(true);
            else if (_switchMode == EGfxSwitchMode.SendOnlyOff)
                SetValue(false);
            else
                SetValue(!_value);
            // This is raised after every handled tap, even when the value did not change, as with
            // SendOnlyOn on a switch that is already on.
            if (_onValueChangeCallback != null)
                _onValueChangeCallback(this);
        };
        update_presentation();
    }

    public void SetValue(bool value)
    {
        _value = value;
        show_icon(_switch, value ? _iconOn : _iconOff, false);
    }

    public bool GetValue()
    {
        return _value;
    }

    public string GetValueAsString()
    {
        return _value ? "1" : "0";
    }

    public void SetIcon(IconModel iconOff, IconModel iconOn)
    {
        _iconOff = iconOff;
        _iconOn = iconOn;
        // Reapplies the stored value so that the new icons show at once.
        SetValue(_value);
    }

    public IconModel[] GetIcons()
    {
        // The order is off then on, the same as the SetIcon parameters.
        return new IconModel[] { _iconOff, _iconOn };
    }
}
