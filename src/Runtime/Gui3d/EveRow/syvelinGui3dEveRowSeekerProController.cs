/*
 * wire gives both buttons the same three handlers, which differ only in the play and stop values
 * they send. interactionMode decides which handler acts: Normal uses down and up, Selection uses
 * the tap. isTimerMode blocks down and up but not the Selection tap. raise stores the value,
 * redraws both buttons and then passes the value to onValueChangeCallback.
 */
using UnityEngine;
using static syvelin.Eden.SceneGraph;

// The seeker row: a previous and a next arrow. Held, an arrow plays (PrevPlay, NextPlay) and
// released stops (PrevStop, NextStop); in Selection mode a tap picks PrevPlay or NextPlay.
// Each value is raised through onValueChangeCallback.
public class syvelinGui3dEveRowSeekerProController : syvelinGui3dEveRowButtonsProController, syvelinIGui3dEveRowSeekerProController
{
    private syvelinIGui3dButtonProController _buttonPrev;
    private syvelinIGui3dButtonProController _buttonNext;
    private IconModel _prevIcon;
    private IconModel _nextIcon;
    private ESeekerValue _value = ESeekerValue.Idle;
    private ESeekerInteractionMode _interactionMode = ESeekerInteractionMode.Normal;
    private syvelinGui3dEveRowSeekerProEvent _onValueChangeCallback;

    public ESeekerInteractionMode interactionMode
    {
        get { return _interactionMode; }
        set { _interactionMode = value; }
    }

    public IconModel prevIcon { get { return _prevIcon; } }
    public IconModel nextIcon { get { return _nextIcon; } }

    public syvelinGui3dEveRowSeekerProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _buttonPrev = add_button("_buttonPrev");
        _buttonNext = add_button("_buttonNext");
        wire(_buttonPrev, ESeekerValue.PrevPlay, ESeekerValue.PrevStop);
        wire(_buttonNext, ESeekerValue.NextPlay, ESeekerValue.NextStop);
        update_presentation();
    }

    public void SetValue(ESeekerValue value)
    {
        _value = value;
        // Only PrevPlay and NextPlay select a button; Idle and both Stop values show both buttons
        // in their first look.
        show_icon(_buttonPrev, _prevIcon, value == ESeekerValue.PrevPlay);
        show_icon(_buttonNext, _nextIcon, value == ESeekerValue.NextPlay);
    }

    public ESeekerValue GetValue()
    {
        return _value;
    }

    public void SetIcon(IconModel prev, IconModel next)
    {
        _prevIcon = prev;
        _nextIcon = next;
        // Redraws with the current value so the new icons show at once.
        SetValue(_value);
    }

    private void wire(syvelinIGui3dButtonProController button, ESeekerValue play, ESeekerValue stop)
    {
        button.onDownCallback = (syvelinIGui3dButtonProController sender) =>
        {
            // In Selection mode down and up are ignored, so a held arrow sends no Stop.
            if (!isTimerMode && _interactionMode == ESeekerInteractionMode.Normal)
                raise(play);
        };
        button.onUpCallback = (syvelinIGui3dButtonProController sender) =>
        {
            if (!isTimerMode && _interactionMode == ESeekerInteractionMode.Normal)
                raise(stop);
        };
        button.onClickedCallback = (syvelinIGui3dButtonProController sender) =>
        {
            // to_options() runs first on every tap in either mode; when it returns true the tap
            // raises nothing.
            if (!to_options() && _interactionMode == ESeekerInteractionMode.Selection)
                raise(play);
        };
    }

    private void raise(ESeekerValue value)
    {
        SetValue(value);
        // The value is passed along too, so handlers need not call GetValue.
        if (_onValueChangeCallback != null)
            _onValueChangeCallback(this, value);
    }
}
