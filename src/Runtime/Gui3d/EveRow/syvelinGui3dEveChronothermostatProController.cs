/*
 * Drives a weekly heating schedule panel. It holds a set point for each of the 7 days times 24
 * hours in one flat array, read through the single day selected in the days control and the single
 * hour selected among the hour buttons. onAwake builds all child buttons and wires them. The
 * colder and hotter buttons change one value and raise the per-hour callback. "All days" copies
 * the shown day over the others and raises the whole-week callback. SetValue loads state or
 * temperatures without raising callbacks, and Update lays the children out in eight row units.
 */
using System;
using UnityEngine;

// The chronothermostat panel: the on/off mode, the days of the week (Monday first, one shown),
// the 24 hours of that day with their set points (a tap selects an hour), colder and hotter
// (one step on the hour selected, within min and max) and "all days" (the day shown copied to
// the whole week).
public class syvelinGui3dEveChronothermostatProController : syvelinIGui3dEveChronothermostatProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private const int DAYS = 7;
    /// <summary>
    /// Each day's hours are stored together at day*HOURS+hour. Tuesday (day 1) at 13:00 is index
    /// 1*24+13 = 37.
    /// </summary>
    private const int HOURS = 24;

    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    private syvelinIGui3dButtonProController _state;
    private syvelinIGui3dDaysProController _days;
    private syvelinIGui3dButtonProController[] _hours = new syvelinIGui3dButtonProController[HOURS];
    private syvelinIGui3dButtonProController _cold;
    private syvelinIGui3dButtonProController _hot;
    private syvelinIGui3dButtonProController _allDays;

    private float[] _temperatures = new float[DAYS * HOURS];
    /// <summary>
    /// The selected hour is shared by all days, so switching days keeps the same hour selected.
    /// </summary>
    private int _hour = 0;
    /// <summary>
    /// The limits apply only when a step is taken; values loaded through SetValue are not clamped.
    /// </summary>
    private float _valueMin = 5f;
    private float _valueMax = 35f;
    private float _valueStep = 0.5f;

    private syvelinGui3dEveChronothermostatProEvent _onStateChangeCallback;
    private syvelinGui3dEveChronothermostatProTemperatureEvent _onTemperatureChangeCallback;
    private syvelinGui3dEveChronothermostatProEvent _onTemperaturesChangeCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item
    {
        get { return _base.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _base.text; }
    }

    public float zHeight
    {
        // Reports 0.001 more than the base because the children are placed 0.001 in front of it.
        get { return _base.zHeight + 0.001f; }
    }

    public float valueMin
    {
        get { return _valueMin; }
        set { _valueMin = value; }
    }

    public float valueMax
    {
        get { return _valueMax; }
        set { _valueMax = value; }
    }

    public float valueStep
    {
        get { return _valueStep; }
        set { _valueStep = value; }
    }

    public syvelinGui3dEveChronothermostatProEvent onStateChangeCallback
    {
        get { return _onStateChangeCallback; }
        set { _onStateChangeCallback = value; }
    }

    public syvelinGui3dEveChronothermostatProTemperatureEvent onTemperatureChangeCallback
    {
        get { return _onTemperatureChangeCallback; }
        set { _onTemperatureChangeCallback = value; }
    }

    public syvelinGui3dEveChronothermostatProEvent onTemperaturesChangeCallback
    {
        get { return _onTemperaturesChangeCallback; }
        set { _onTemperaturesChangeCallback = value; }
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
        item.mesh.texture = null;
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
        item.onScreenChangedCallback += (float w, float h) => { Update(); };
        // Layer and transparency go to all 29 children listed by children().
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { foreach (syvelinIGui3dBaseController c in children()) c.item.layer = oObj.layer; };
        item.onTransparencyCallback += (float transparency) => { foreach (syvelinIGui3dBaseController c in children()) c.item.transparency = transparency; };

        _state = button("_state", "ON");
        _state.toggle = true;
        _state.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // After a click the label follows the toggle's selected state, then the state callback
            // is raised.
            sender.label = sender.selected ? "ON" : "OFF";
            sender.Update();
            if (_onStateChangeCallback != null)
                _onStateChangeCallback(this);
        };

        _days = syvelin.Unity.Gui.System.CreateDays();
        _days.item.name = "_days";
        _days.item.transform.parent = item.transform;
        _days.toggle = true;
        _days.alwaysOneSelected = true;
        // Starts on today's day, with bit 0 for Monday. Sunday is (0+6)%7 = 6, so the mask is
        // 1<<6.
        _days.maskDays = 1 << (((int)DateTime.Now.DayOfWeek + 6) % 7);
        _days.onChangeCallback += (syvelinIGui3dDaysProController sender) => { update_hours(); };

        for (int i = 0; i < HOURS; i++)
        {
            // A copy per iteration, so each hour button's lambda captures its own hour rather than
            // the shared loop variable.
            int hour = i;
            _hours[i] = button("hour" + i, string.Empty);
            _hours[i].onClickedCallback += (syvelinIGui3dButtonProController sender) => { _hour = hour; update_hours(); };
        }

        _cold = button("_cold", "-");
        _cold.onClickedCallback += (syvelinIGui3dButtonProController sender) => { step(-_valueStep); };
        _hot = button("_hot", "+");
        _hot.onClickedCallback += (syvelinIGui3dButtonProController sender) => { step(_valueStep); };

        _allDays = button("_allDays", "ALL DAYS");
        _allDays.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Copies the shown day's 24 values over each other day. Only one whole-week callback
            // is raised, with no per-hour callbacks.
            int day = current_day();
            for (int d = 0; d < DAYS; d++)
                if (d != day)
                    Array.Copy(_temperatures, day * HOURS, _temperatures, d * HOURS, HOURS);
            if (_onTemperaturesChangeCallback != null)
                _onTemperaturesChangeCallback(this);
        };
        // Until SetValue is called, every hour reads 0.0.
        update_hours();
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void SetIcon(IconModel floor, IconModel cold, IconModel hot, IconModel state)
    {
        // The floor icon is shown on the "all days" button; a null icon leaves that button
        // unchanged.
        set_icon(_allDays, floor);
        set_icon(_cold, cold);
        set_icon(_hot, hot);
        set_icon(_state, state);
    }

    public void SetValue(bool state)
    {
        // Raises no state callback, unlike a click on the button.
        _state.selected = state;
        _state.label = state ? "ON" : "OFF";
        _state.Update();
    }

    public void SetValue(float[] temperatures)
    {
        if (temperatures == null)
            return;
        // Copies as many values as both arrays hold. A 24-value array fills only Monday; values
        // past 168 are ignored.
        Array.Copy(temperatures, _temperatures, Math.Min(temperatures.Length, _temperatures.Length));
        update_hours();
    }

    public bool GetStateValue()
    {
        return _state.selected;
    }

    public float[] GetTemperaturesValue()
    {
        // Returns a copy, so callers cannot change the panel's values through it.
        return (float[])_temperatures.Clone();
    }

    // the mode and the days on top, the hours in 4 rows of 6, then colder, all days, hotter
    public void Update()
    {
        _base.Update();
        Vector3 size = item.size;
        // The height is split into eight units: mode row, days row, four hour rows of 1.25 units
        // each (units 2 to 7), and the button row at unit 7. At a height of 400, hour rows start
        // at 100 and are 62.5 high, and the buttons sit at 350.
        float rowY = size.y / 8f;
        place(_state, 0, 0, size.x, rowY);
        _days.item.size = new Vector3(size.x, rowY);
        _days.item.transform.localPosition = new Vector3(0, -rowY, -0.001f);
        _days.Update();
        float cellX = size.x / 6f;
        float cellY = rowY * 1.25f;
        for (int i = 0; i < HOURS; i++)
            place(_hours[i], (i % 6) * cellX, rowY * 2f + (i / 6) * cellY, cellX, cellY);
        float third = size.x / 3f;
        place(_cold, 0, rowY * 7f, third, rowY);
        place(_allDays, third, rowY * 7f, third, rowY);
        place(_hot, third * 2f, rowY * 7f, third, rowY);
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private syvelinIGui3dButtonProController button(string name, string label)
    {
        syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
        b.item.name = name;
        b.item.transform.parent = item.transform;
        b.label = label;
        return b;
    }

    private void set_icon(syvelinIGui3dButtonProController b, IconModel icon)
    {
        if (icon == null)
            return;
        b.item.mesh.texture = icon.Icon;
        b.item.mesh.color = icon.IconTextureColor;
        b.item.mesh.textureSize = icon.IconTextureSize;
        b.item.mesh.textureOffset = icon.IconTextureOffset;
        b.item.mesh.Update();
    }

    private void place(syvelinIGui3dButtonProController b, float x, float y, float w, float h)
    {
        b.item.size = new Vector3(w, h);
        // y is measured downward from the top, so it is negated for the local position.
        b.item.transform.localPosition = new Vector3(x, -y, -0.001f);
        b.Update();
    }

    private syvelinIGui3dBaseController[] children()
    {
        // Holds the 24 hour buttons plus the five other children.
        syvelinIGui3dBaseController[] all = new syvelinIGui3dBaseController[HOURS + 5];
        Array.Copy(_hours, all, HOURS);
        all[HOURS] = _state;
        all[HOURS + 1] = _days;
        all[HOURS + 2] = _cold;
        all[HOURS + 3] = _hot;
        all[HOURS + 4] = _allDays;
        return all;
    }

    private int current_day()
    {
        // Returns the lowest selected day, or Monday (0) if no bit is set.
        for (int d = 0; d < DAYS; d++)
            if ((_days.maskDays & (1 << d)) != 0)
                return d;
        return 0;
    }

    // one step on the hour selected of the day shown, kept within min and max
    private void step(float delta)
    {
        int day = current_day();
        int index = day * HOURS + _hour;
        // For example 34.8 + 0.5 gives 35 with the default maximum; 21.0 − 0.5 gives 20.5.
        float value = Mathf.Clamp(_temperatures[index] + delta, _valueMin, _valueMax);
        // If clamping leaves the value unchanged (already at the limit), neither a redraw nor a
        // callback happens.
        if (value == _temperatures[index])
            return;
        _temperatures[index] = value;
        update_hours();
        if (_onTemperatureChangeCallback != null)
            _onTemperatureChangeCallback(this, day, _hour, value);
    }

    // each hour reads "HH: set point", the one selected shown selected
    private void update_hours()
    {
        int day = current_day();
        for (int i = 0; i < HOURS; i++)
        {
            // Gives labels like "07: 21.5". The invariant culture always writes a dot as the
            // decimal separator.
            _hours[i].label = i.ToString("D2") + ": " + _temperatures[day * HOURS + i].ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
            _hours[i].selected = i == _hour;
            _hours[i].Update();
        }
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
