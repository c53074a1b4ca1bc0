/*
 * A tap on the lock works out the value it would switch to and, from passwordMode, whether a
 * password is needed. If none is needed, change applies the flipped value at once. Otherwise the
 * hidden _passwordText is cleared, given a fresh keyboard callback and opened on the keyboard.
 * Only a Done whose typed text hashes to _password, with hex case ignored, applies the flip.
 * change is the one path that raises onValueChangeCallback; SetValue alone only redraws.
 */
using System;
using UnityEngine;

// The lock row: a tap on its lock asks for the password on the keyboard when the passwordMode
// wants it for that change; with the right password (password holds its MD5) the value changes
// and onValueChangeCallback is raised, with a wrong one nothing happens.
public class syvelinGui3dEveRowLockProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowLockProController
{
    private syvelinIGui3dButtonProController _lock;
    private syvelinIGui3dTextProController _passwordText;
    private IconModel _icon;
    private bool _value = false;
    private string _password = string.Empty;
    private ELockRequestPasswordMode _passwordMode = ELockRequestPasswordMode.Always;
    private syvelinGui3dEveRowLockProEvent _onValueChangeCallback;

    public string password
    {
        get { return _password; }
        set { _password = value; }
    }

    public ELockRequestPasswordMode passwordMode
    {
        get { return _passwordMode; }
        set { _passwordMode = value; }
    }

    public syvelinGui3dEveRowLockProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _lock = add_button("_lock");
        _lock.onClickedCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (to_options())
                return;
            // newValue is fixed at tap time and captured by the keyboard callback below. With
            // Activation and _value false, newValue is true and a password is asked for; with
            // _value true, newValue is false and the lock switches without one.
            bool newValue = !_value;
            bool ask = _passwordMode == ELockRequestPasswordMode.Always
                || (_passwordMode == ELockRequestPasswordMode.Activation && newValue)
                || (_passwordMode == ELockRequestPasswordMode.Deactivation && !newValue);
            if (!ask)
            {
                change(newValue);
                return;
            }
            _passwordText.text.text = string.Empty;
            _passwordText.onKeyboardCallback = (syvelinIKeyboardManagerController keyboard, syvelinKeyboardManagerController.EKeybordAction eAction, syvelinIGui3dTextProController textController) =>
            {
                if (eAction == syvelinKeyboardManagerController.EKeybordAction.Done
                    && string.Equals(msUtility.CalculateMD5Hash(textController.text.text), _password, StringComparison.OrdinalIgnoreCase))
                    change(newValue);
                // Runs on every keyboard action, not only Done, so the typed text never stays in
                // the field.
                textController.text.text = string.Empty;
            };
            syvelin.Unity.Gui.System.keyboard.Open(_passwordText);
        };

        // what the person types for the password: never shown
        _passwordText = syvelin.Unity.Gui.System.CreateText();
        _passwordText.item.name = "_password";
        _passwordText.item.transform.parent = _baseItem.item.transform;
        _passwordText.text.password = true;
        _passwordText.item.isActive = false;
        // _passwordText is created after the click handler is set; the handler only uses it on a
        // later tap, once onAwake has finished.
        update_presentation();
    }

    /// <summary>
    /// Only stores and redraws; it raises no callback.
    /// </summary>
    public void SetValue(bool value)
    {
        _value = value;
        show_icon(_lock, _icon, value);
    }

    public bool GetValue()
    {
        return _value;
    }

    public string GetValueAsString()
    {
        return _value ? "1" : "0";
    }

    public void SetIcon(IconModel icon)
    {
        _icon = icon;
        // Re-applies the current value so the new icon is drawn in the matching look.
        SetValue(_value);
    }

    public IconModel GetIcon()
    {
        return _icon;
    }

    private void change(bool value)
    {
        SetValue(value);
        if (_onValueChangeCallback != null)
            _onValueChangeCallback(this);
    }
}
