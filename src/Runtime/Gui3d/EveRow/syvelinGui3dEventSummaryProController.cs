/*
 * Builds a timer-event row on top of a plain button. onAwake clears the button's own look and
 * creates three children: a time button, a days text and an enable toggle. update_presentation
 * lays those out around one value row handed in through an AddComponent overload. Each overload
 * stores the row's current value as a string in _value and hooks its change, so edit_value stores
 * the new string and raises onEditValueCallback. Setting hours, minutes or maskDays redraws the
 * labels, and layer and transparency changes are passed to every child. The label and layout
 * helpers return early until onAwake has run, but disable needs onAwake first.
 */
using System.Collections.Generic;
using UnityEngine;

// The event summary of the week-timer panel: a row with the event's time (a tap edits the event),
// its days, the row of its value (a person's change there is raised) and a button that enables
// or disables the event.
public class syvelinGui3dEventSummaryProController : syvelinIGui3dEveEventSummaryProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    private syvelinIGui3dButtonProController _time;
    private syvelinIGui3dTextProController _days;
    private syvelinIGui3dButtonProController _itemDisable;
    /// <summary>
    /// The single value row; add_component replaces it, destroying the previous one.
    /// </summary>
    private syvelinIGui3dBaseController _component;

    private int _maskDays;
    private byte _hours;
    private byte _minutes;
    private bool _disable;
    private string _value = string.Empty;
    /// <summary>
    /// Z offset of the children from the summary, set to -0.001 in onAwake and added to the base
    /// height in zHeight.
    /// </summary>
    private float _zHeight;

    private syvelinGui3dEveEventSummaryProEvent _onTimeClickedCallback;
    private syvelinGui3dEveEventSummaryProEvent _onStateCallback;
    private syvelinGui3dEveEventSummaryProEvent _onEditValueCallback;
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
        get { return _base.zHeight + _zHeight; }
    }

    public int maskDays
    {
        get { return _maskDays; }
        // Only the low seven bits are kept, one per day; 0x1FF becomes 0x7F, all seven days.
        set { _maskDays = value & 0x7F; update_labels(); }
    }

    public byte hours
    {
        get { return _hours; }
        // Values above 23 are clamped, not wrapped, so 30 becomes 23; minutes clamp at 59 the same
        // way.
        set { _hours = (byte)Mathf.Min(value, 23); update_labels(); }
    }

    public byte minutes
    {
        get { return _minutes; }
        set { _minutes = (byte)Mathf.Min(value, 59); update_labels(); }
    }

    public bool disable
    {
        get { return _disable; }
        // The toggle shows the opposite: selected means enabled. _itemDisable is created in
        // onAwake, so this setter needs onAwake to have run, and it doesn't raise onStateCallback.
        set { _disable = value; _itemDisable.selected = !value; }
    }

    public syvelinGui3dEveEventSummaryProEvent onTimeClickedCallback
    {
        get { return _onTimeClickedCallback; }
        set { _onTimeClickedCallback = value; }
    }

    public syvelinGui3dEveEventSummaryProEvent onStateCallback
    {
        get { return _onStateCallback; }
        set { _onStateCallback = value; }
    }

    public syvelinGui3dEveEventSummaryProEvent onEditValueCallback
    {
        get { return _onEditValueCallback; }
        set { _onEditValueCallback = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        item.onScreenChangedCallback += (float w, float h) => { update_presentation(); };
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += onLayerChanged;
        item.onTransparencyCallback += onTransparencyChanged;
        // The summary's own button draws only a flat background with no texture and no label; the
        // children carry the content.
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        item.mesh.texture = null;
        text.text = string.Empty;
        text.Update();

        _time = syvelin.Unity.Gui.System.CreateButton();
        _time.item.name = "_time";
        _time.item.transform.parent = item.transform;
        _time.item.mesh.color = Color.clear;
        _time.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onTimeClickedCallback != null)
                _onTimeClickedCallback(this);
        };

        _days = syvelin.Unity.Gui.System.CreateText();
        _days.item.name = "_days";
        _days.item.transform.parent = item.transform;
        _days.item.mesh.color = Color.clear;
        _days.text.color = syvelin.Unity.Gui.System.skin.textDisabledColor;

        _itemDisable = syvelin.Unity.Gui.System.CreateButton();
        _itemDisable.item.name = "_itemDisable";
        _itemDisable.item.transform.parent = item.transform;
        _itemDisable.toggle = true;
        // Starts selected, that is enabled, matching _disable starting false.
        _itemDisable.selected = true;
        _itemDisable.onGfxStateCallback += (syvelinIGui3dButtonProController sender, syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState eState) =>
        {
            // Redrawn on each graphic state change: the selection colour when enabled, black when
            // disabled.
            sender.item.mesh.color = sender.selected ? syvelin.Unity.Gui.System.skin.eveSelectionColor : Color.black;
        };
        _itemDisable.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // The click has already flipped selected, so _disable takes its inverse before
            // onStateCallback is raised.
            _disable = !sender.selected;
            if (_onStateCallback != null)
                _onStateCallback(this);
        };

        _zHeight = -0.001f;
        // The children now exist, so hours, minutes and days set before onAwake are drawn here.
        update_labels();
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public string GetValue()
    {
        return _value;
    }

    public void AddComponent(syvelinIGui3dEveRowSliderProController cmp)
    {
        // Seeding _value makes GetValue right before any edit; the slider reports only on release,
        // not while dragging.
        _value = cmp.value.ToString();
        cmp.isTimerMode = true;
        cmp.onSliderUpCallback += (syvelinIGui3dEveRowSliderProController sender) => { edit_value(sender.value.ToString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowTunerProController cmp)
    {
        _value = cmp.GetValue().ToString();
        cmp.isTimerRow = true;
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowTunerProController sender) => { edit_value(sender.GetValue().ToString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowSwitchProController cmp)
    {
        _value = cmp.GetValueAsString();
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowSwitchProController sender) => { edit_value(sender.GetValueAsString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowLockProController cmp)
    {
        _value = cmp.GetValueAsString();
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowLockProController sender) => { edit_value(sender.GetValueAsString()); };
        add_component(cmp);
    }

    // a pulse or a scenario event only runs it: its value is 1
    public void AddComponent(syvelinIGui3dEveRowPulseProController cmp)
    {
        _value = 1.ToString();
        // Interaction is turned off, so the row can't be edited and _value stays "1".
        cmp.DisableAllInteraction(true);
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowScenarioProController cmp)
    {
        _value = 1.ToString();
        cmp.DisableAllInteraction(true);
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowSeekerProController cmp)
    {
        // The seeker's enum value is stored as its integer in decimal, here and on each change.
        _value = ((int)cmp.GetValue()).ToString();
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowSeekerProController sender, syvelin.Eden.SceneGraph.ESeekerValue eValue) => { edit_value(((int)eValue).ToString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowShutterProController cmp)
    {
        _value = cmp.GetValue().ToString();
        cmp.isTimerRow = true;
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowShutterProController sender) => { edit_value(sender.GetValue().ToString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp)
    {
        _value = cmp.GetValueAsString();
        cmp.onValueChangeCallback += (syvelinIGui3dEveRowChronothermostatProController sender) => { edit_value(sender.GetValueAsString()); };
        add_component(cmp);
    }

    public void AddComponent(syvelinIGui3dEveRowDropDownProController cmp)
    {
        _value = cmp.selectedItem.ToString();
        cmp.onSelectionChangedCallback += (syvelinIGui3dEveRowDropDownProController sender) => { edit_value(sender.selectedItem.ToString()); };
        add_component(cmp);
    }

    // a remote scenario event plays it: its value is 1
    public void AddComponent(syvelinIGui3dEveRowRemoteScenarioProController cmp)
    {
        _value = 1.ToString();
        cmp.DisableAllInteraction(true);
        add_component(cmp);
    }

    // the light's colour; a tap on it opens the colour panel (titled, with the presets), and the
    // colour chosen there is the event's value when the panel closes
    public void AddComponent(syvelinIGui3dEveRowRGBProController cmp, List<Color32> presetColors, string title)
    {
        // The colour is stored as its packed 32-bit number in decimal, via syvelinMathUtility.
        _value = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();
        cmp.isTimerMode = true;
        cmp.onClickComponentCallback += () =>
        {
            // A new popup and colour picker are built on every tap.
            syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
            popUp.title = title;
            // The popup takes the summary's layer so it draws with the summary.
            popUp.item.layer = item.layer;
            syvelinIGui3dEveRGBProController color = msFactory.CreateColor("rgbPopUp");
            color.withBrightness = true;
            popUp.list.AddItem(color, null);
            // A null preset list leaves the picker's presets unset.
            for (int i = 0; presetColors != null && i < presetColors.Count; i++)
                color.SetPresetColor(i, presetColors[i]);
            color.SetColor(cmp.GetColor);
            color.SetBrightness(cmp.Brightness());
            // Dragging and releasing both update the row with false; a preset click passes true
            // instead.
            syvelinGui3dEveRGBProEvent setColor = (syvelinIGui3dEveRGBProController sender, Color c) => { cmp.setColor(c, false); };
            color.onColorChangeCallback += setColor;
            color.onMouseUpCallback += setColor;
            color.onColorPresetClickCallback += (syvelinIGui3dEveRGBProController sender, int id, Color c) => { cmp.setColor(c, true); };
            popUp.onClosePopUp = (syvelinIGui3dEvePopUpProController sender) =>
            {
                // Closing hides the popup layer and only then commits the row's colour as the
                // event's value, so onEditValueCallback fires once per popup, not per drag.
                syvelin.Unity.Gui.System.HideLayerPopUp();
                edit_value(syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString());
            };
            syvelin.Unity.Gui.System.ShowLayerPopUp(popUp);
        };
        add_component(cmp);
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // the row of the event's value sits in the summary, on its layer
    private void add_component(syvelinIGui3dBaseController cmp)
    {
        // Destroying the old row's game object keeps one row at a time; the new row copies the
        // summary's layer and transparency so later changes start in step.
        if (_component != null)
            Object.Destroy(_component.item.gameObject);
        _component = cmp;
        cmp.item.transform.parent = item.transform;
        cmp.item.layer = item.layer;
        cmp.item.transparency = item.transparency;
        update_presentation();
    }

    /// <summary>
    /// Common end of every value hook: stores the string, then raises onEditValueCallback so the
    /// listener can read it with GetValue.
    /// </summary>
    private void edit_value(string value)
    {
        _value = value;
        if (_onEditValueCallback != null)
            _onEditValueCallback(this);
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // The chained assignment gives the three fixed children the new layer; the value row gets
        // it only when present.
        _time.item.layer = _days.item.layer = _itemDisable.item.layer = oObj.layer;
        if (_component != null)
            _component.item.layer = oObj.layer;
    }

    private void onTransparencyChanged(float transparency)
    {
        _time.item.transparency = _days.item.transparency = _itemDisable.item.transparency = transparency;
        if (_component != null)
            _component.item.transparency = transparency;
    }

    // "HH : MM" and the short names of the days, Monday first
    private void update_labels()
    {
        // Returns until onAwake has created the children, so setters used earlier only store their
        // values.
        if (_time == null)
            return;
        // D2 pads to two digits: 7 hours and 5 minutes show "07 : 05".
        _time.label = _hours.ToString("D2") + " : " + _minutes.ToString("D2");
        _time.Update();

        string[] names = syvelin.Unity.Gui.System.GetShortDays();
        string days = string.Empty;
        // Bit i maps to names[(i + 1) % 7], so bit 0 takes names[1] and bit 6 wraps to names[0];
        // mask 0x03 shows names[1] and names[2] with a space between them, and mask 0 shows an
        // empty text.
        for (int i = 0; i < 7; i++)
            if ((_maskDays & (1 << i)) != 0)
                days += (days.Length > 0 ? " " : string.Empty) + names[(i + 1) % 7];
        _days.text.text = days;
        _days.text.Update();
    }

    /// <summary>
    /// Positions run from the summary's top-left with y going down. For a 200 by 40 summary: time
    /// 50 by 24 at x 0, days 50 by 16 at y -24, the value row 110 by 40 at x 50, and the 40 by 40
    /// toggle at x 160.
    /// </summary>
    private void update_presentation()
    {
        if (_time == null)
            return;
        Vector3 size = item.size;
        float side = size.y;

        _time.item.size = new Vector3(size.x * 0.25f, size.y * 0.6f);
        _time.item.transform.localPosition = new Vector3(0, 0, _zHeight);
        _time.Update();
        _days.item.size = new Vector3(size.x * 0.25f, size.y * 0.4f);
        _days.item.transform.localPosition = new Vector3(0, -size.y * 0.6f, _zHeight);
        _days.Update();

        if (_component != null)
        {
            // The row fills the space between the left quarter and the square toggle, clamped at 0
            // when the summary is narrow.
            _component.item.size = new Vector3(Mathf.Max(0, size.x * 0.75f - side), size.y);
            _component.item.transform.localPosition = new Vector3(size.x * 0.25f, 0, _zHeight);
            _component.Update();
        }

        _itemDisable.item.size = new Vector3(side, side);
        _itemDisable.item.transform.localPosition = new Vector3(size.x - side, 0, _zHeight);
        _itemDisable.item.mesh.scale = msUtility.CalculateScale(_itemDisable.item.size, 0.4f);
        _itemDisable.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
