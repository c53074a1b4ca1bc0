/*
 * Each tap flips the stored bool through SetValue, which redraws the button in its selected look
 * when true, and then raises onValueChangeCallback. A tap taken by to_options changes nothing.
 * SetValue called from outside redraws without raising anything.
 */
using UnityEngine;

// The scenario row: a tap on its button turns the scenario on or off (the button shows it
// selected while on) and raises onValueChangeCallback.
public class syvelinGui3dEveRowScenarioProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowScenarioProController
{
    private syvelinIGui3dButtonProController _scenario;
    private IconModel _icon;
    private bool _value = false;
    private syvelinGui3dEveRowScenarioProEvent _onValueChangeCallback;

    public syvelinGui3dEveRowScenarioProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _scenario = add_button("_scenario");
        _scenario.onClickedCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (to_options())
                return;
            // Unlike the pulse and seeker rows, timer mode is not checked here.
            SetValue(!_value);
            if (_onValueChangeCallback != null)
                _onValueChangeCallback(this);
        };
        update_presentation();
    }

    public void SetValue(bool value)
    {
        _value = value;
        show_icon(_scenario, _icon, value);
    }

    public bool GetValue()
    {
        return _value;
    }

    public void SetIcon(IconModel icon)
    {
        _icon = icon;
        // Re-applies the current value so the new icon shows.
        SetValue(_value);
    }

    public IconModel GetIcon()
    {
        return _icon;
    }
}
