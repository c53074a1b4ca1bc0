/*
 * Each of the three buttons maps to one ShutterValue through press. GetValueAsEnum turns the
 * stored int into left, center, right or unknown, and show_icons uses that to select at most one
 * button. The value starts at -1, which maps to unknown, so no button is selected until SetValue,
 * SetIcons with a known state, or a tap. SetValue and SetIcons redraw without raising; only press
 * raises onValueChangeCallback.
 */
using UnityEngine;

// The shutter row: close (left arrow), stop (hand) and open (right arrow); a tap on one sets the
// value (ShutterValue), shows that button selected and raises onValueChangeCallback.
public class syvelinGui3dEveRowShutterProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowShutterProController
{
    private syvelinIGui3dButtonProController _buttonClose;
    private syvelinIGui3dButtonProController _buttonStop;
    private syvelinIGui3dButtonProController _buttonOpen;
    private IconModel _arrowLeftIcon;
    private IconModel _handIcon;
    private IconModel _arrowRightIcon;
    private int _value = -1;
    private bool _isTimerRow = false;
    private syvelinGui3dEveRowShutterProEvent _onValueChangeCallback;

    public bool isTimerRow
    {
        get { return _isTimerRow; }
        set { _isTimerRow = value; }
    }

    public IconModel arrowLeftIcon { get { return _arrowLeftIcon; } }
    public IconModel handIcon { get { return _handIcon; } }
    public IconModel arrowRightIcon { get { return _arrowRightIcon; } }

    public syvelinGui3dEveRowShutterProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _buttonClose = add_button("_buttonClose");
        _buttonStop = add_button("_buttonStop");
        _buttonOpen = add_button("_buttonOpen");
        _buttonClose.onClickedCallback = (syvelinIGui3dButtonProController sender) => { press(ShutterValue.SHUTTER_VALUE_CLOSE); };
        _buttonStop.onClickedCallback = (syvelinIGui3dButtonProController sender) => { press(ShutterValue.SHUTTER_VALUE_STOP); };
        _buttonOpen.onClickedCallback = (syvelinIGui3dButtonProController sender) => { press(ShutterValue.SHUTTER_VALUE_OPEN); };
        update_presentation();
    }

    public void SetValue(int value)
    {
        _value = value;
        show_icons();
    }

    public int GetValue()
    {
        return _value;
    }

    public EShutterState GetValueAsEnum()
    {
        // Any int other than the three ShutterValue codes, including the starting -1, gives
        // unknown.
        switch ((ShutterValue)_value)
        {
            case ShutterValue.SHUTTER_VALUE_CLOSE: return EShutterState.left;
            case ShutterValue.SHUTTER_VALUE_STOP: return EShutterState.center;
            case ShutterValue.SHUTTER_VALUE_OPEN: return EShutterState.right;
            default: return EShutterState.unknown;
        }
    }

    public void SetIcons(IconModel arrowLeft, IconModel hand, IconModel arrowRight, EShutterState eState)
    {
        _arrowLeftIcon = arrowLeft;
        _handIcon = hand;
        _arrowRightIcon = arrowRight;
        // An unknown eState leaves _value as it was, so SetIcons can swap the icons without
        // touching the state.
        if (eState == EShutterState.left)
            _value = (int)ShutterValue.SHUTTER_VALUE_CLOSE;
        else if (eState == EShutterState.center)
            _value = (int)ShutterValue.SHUTTER_VALUE_STOP;
        else if (eState == EShutterState.right)
            _value = (int)ShutterValue.SHUTTER_VALUE_OPEN;
        show_icons();
    }

    private void press(ShutterValue value)
    {
        // A tap taken by to_options sets nothing and raises nothing.
        if (to_options())
            return;
        // There is no check against the current value: tapping the selected button again still
        // raises the callback.
        SetValue((int)value);
        if (_onValueChangeCallback != null)
            _onValueChangeCallback(this);
    }

    private void show_icons()
    {
        // Example: with _value set to SHUTTER_VALUE_STOP this gives center, so only the stop
        // button is drawn selected.
        EShutterState eState = GetValueAsEnum();
        show_icon(_buttonClose, _arrowLeftIcon, eState == EShutterState.left);
        show_icon(_buttonStop, _handIcon, eState == EShutterState.center);
        show_icon(_buttonOpen, _arrowRightIcon, eState == EShutterState.right);
    }
}
