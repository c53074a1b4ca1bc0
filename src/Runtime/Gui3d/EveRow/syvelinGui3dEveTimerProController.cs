/*
 * Holds no events of its own: whenever the timer or the day shown changes, it clears the list and
 * asks its owner through onDayCallback or onDayRebuildCallback, and the owner refills it by
 * calling AddEvent for each event. Any object the owner attaches with SetEventUserData is keyed by
 * summary and dropped whenever the list is cleared. The event page is shared, and the _adding and
 * _editing fields record why it was opened so that its back and delete callbacks know whether to
 * create, edit or remove. SetEventController must be called before the add button or a time tap
 * can open anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The week-timer panel: a title bar (back, add), the node's timers (a tap on the timer's name
// goes to the next one), the days of the week (one is shown), the calendar of the timer's days
// and the list of the event summaries of the day shown. Adding and editing go through the event
// page given with SetEventController; its delete removes the event being edited.
public class syvelinGui3dEveTimerProController : syvelinIGui3dEveTimerProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    private syvelinIGui3dTitleBarProController _titleBar;
    private syvelinIGui3dButtonProController _timer;
    private syvelinIGui3dDaysProController _days;
    private syvelinIGui3dButtonProController _calendarButton;
    private syvelinIGui3dYearCalendarProController _calendar;
    private syvelinIGui3dListProController _list;
    private syvelinIGui3dLoaderProController _feedbackBar;
    private syvelinIGui3dEventProController _event;
    /// <summary>
    /// The summary whose event page is open for editing; it is null while adding or when the page
    /// is closed.
    /// </summary>
    private syvelinIGui3dEveEventSummaryProController _editing;

    private List<string> _timers = new List<string>();
    /// <summary>
    /// Caller-supplied data for each summary, cleared together with the list.
    /// </summary>
    private Dictionary<syvelinIGui3dEveEventSummaryProController, object> _userData = new Dictionary<syvelinIGui3dEveEventSummaryProController, object>();
    /// <summary>
    /// Dates with the time part removed, so Remove in the calendar handler matches a day whatever
    /// its time.
    /// </summary>
    private List<DateTime> _calendarDays = new List<DateTime>();
    private int _currentTimer = -1;
    /// <summary>
    /// True from open_event(null) until the page's back or delete.
    /// </summary>
    private bool _adding = false;
    /// <summary>
    /// Set to -0.001 in onAwake; the sections are placed at this z, and it is added to the base
    /// zHeight.
    /// </summary>
    private float _zHeight;

    private syvelinGui3dEveTimerProControllerEvent _onBackCallback;
    private syvelinGui3dEveTimerProControllerEvent _onDayCallback;
    private syvelinGui3dEveTimerProControllerEvent _onDayRebuildCallback;
    private syvelinGui3dEveTimerProControllerEvent _onCalendarDaysChangeCallback;
    private syvelinGui3dEveTimerProControllerEventChange _onCreateEventSummary;
    private syvelinGui3dEveTimerProControllerEventChange _onEventRemoveCallback;
    private syvelinGui3dEveTimerProControllerEventChange _onEventEditValueCallback;
    private syvelinGui3dEveTimerProControllerEventChange _onEventStateCallback;
    private syvelinGui3dEveTimerProControllerEventEdit _onEventEditCallback;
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

    public string label
    {
        get { return _titleBar.label; }
        set { _titleBar.label = value; _titleBar.Update(); }
    }

    // the timer shown (-1: none); changing it shows that timer's events of the day
    public int currentTimer
    {
        get { return _currentTimer; }
        set
        {
            // An index out of range becomes -1: with 3 timers, 3 or -5 both give -1, the timer
            // label empties and DispatchEvents asks for nothing.
            _currentTimer = (value >= 0 && value < _timers.Count) ? value : -1;
            _timer.label = _currentTimer > -1 ? _timers[_currentTimer] : string.Empty;
            _timer.Update();
            RemoveAllEvents();
            DispatchEvents();
        }
    }

    public int currentDayMask
    {
        get { return _days.maskDays; }
    }

    public DateTime[] selectedDateInCalendar
    {
        // Returns a copy, so changes made by the caller do not reach the panel.
        get { return _calendarDays.ToArray(); }
        set
        {
            // Null clears the set; each date has its time stripped before it is stored.
            _calendarDays = new List<DateTime>();
            if (value != null)
                foreach (DateTime d in value)
                    _calendarDays.Add(d.Date);
            // Marks the days on the calendar; this setter does not itself raise
            // onCalendarDaysChangeCallback.
            _calendar.SelectDays(_calendarDays.ToArray());
        }
    }

    public bool isFeedbackBarVisible
    {
        get { return _feedbackBar.item.isActive; }
        set { _feedbackBar.item.isActive = value; }
    }

    public syvelinGui3dEveTimerProControllerEvent onBackCallback
    {
        get { return _onBackCallback; }
        set { _onBackCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEvent onDayCallback
    {
        get { return _onDayCallback; }
        set { _onDayCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEvent onDayRebuildCallback
    {
        get { return _onDayRebuildCallback; }
        set { _onDayRebuildCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEvent onCalendarDaysChangeCallback
    {
        get { return _onCalendarDaysChangeCallback; }
        set { _onCalendarDaysChangeCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEventChange onCreateEventSummary
    {
        get { return _onCreateEventSummary; }
        set { _onCreateEventSummary = value; }
    }

    public syvelinGui3dEveTimerProControllerEventChange onEventRemoveCallback
    {
        get { return _onEventRemoveCallback; }
        set { _onEventRemoveCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEventChange onEventEditValueCallback
    {
        get { return _onEventEditValueCallback; }
        set { _onEventEditValueCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEventChange onEventStateCallback
    {
        get { return _onEventStateCallback; }
        set { _onEventStateCallback = value; }
    }

    public syvelinGui3dEveTimerProControllerEventEdit onEventEditCallback
    {
        get { return _onEventEditCallback; }
        set { _onEventEditCallback = value; }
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
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
        item.mesh.texture = null;

        // TITLE BAR: back and add
        //
        _titleBar = syvelin.Unity.Gui.System.CreateTitleBar();
        _titleBar.item.name = "_titleBar";
        _titleBar.item.transform.parent = item.transform;
        _titleBar.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        set_icon(_titleBar.buttonLeft, "arrow_left");
        set_icon(_titleBar.buttonRight, "add");
        _titleBar.buttonLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onBackCallback != null)
                _onBackCallback(this);
        };
        // The add button opens the event page for a new event.
        _titleBar.buttonRight.onClickedCallback += (syvelinIGui3dButtonProController sender) => { open_event(null); };

        _timer = syvelin.Unity.Gui.System.CreateButton();
        _timer.item.name = "_timer";
        _timer.item.transform.parent = item.transform;
        _timer.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Cycles through the timers: with 3 of them, index 2 goes back to 0. With none, a tap
            // does nothing.
            if (_timers.Count > 0)
                currentTimer = (_currentTimer + 1) % _timers.Count;
        };

        _days = syvelin.Unity.Gui.System.CreateDays();
        _days.item.name = "_days";
        _days.item.transform.parent = item.transform;
        _days.toggle = true;
        _days.alwaysOneSelected = true;
        // A change of day clears the list and, only when a timer is shown, asks the owner for that
        // day's events; the layout runs afterwards so the new summaries get sized.
        _days.onChangeCallback += (syvelinIGui3dDaysProController sender) =>
        {
            RemoveAllEvents();
            if (_currentTimer > -1 && _onDayCallback != null)
                _onDayCallback(this);
            update_presentation();
        };

        // CALENDAR: the days the timer runs; a tap on a day adds or removes it
        //
        _calendarButton = syvelin.Unity.Gui.System.CreateButton();
        _calendarButton.item.name = "_calendarButton";
        _calendarButton.item.transform.parent = item.transform;
        _calendarButton.label = "CALENDAR";
        // Its selected state decides in update_presentation whether the calendar or the list is
        // shown; the click only triggers a new layout.
        _calendarButton.toggle = true;
        _calendarButton.onClickedCallback += (syvelinIGui3dButtonProController sender) => { update_presentation(); };

        _calendar = syvelin.Unity.Gui.System.CreateYearCalendar();
        _calendar.item.name = "_calendar";
        _calendar.item.transform.parent = item.transform;
        _calendar.onDaySelectedCallback += (syvelinIGui3dYearCalendarProController sender, syvelinIGui3dButtonProController selectedDay) =>
        {
            DateTime day = sender.selectedDate.Date;
            // Toggles membership: Remove returns false when the day was absent, and then the day
            // is added.
            if (!_calendarDays.Remove(day))
                _calendarDays.Add(day);
            // Marks the whole current set again on the calendar.
            _calendar.SelectDays(_calendarDays.ToArray());
            if (_onCalendarDaysChangeCallback != null)
                _onCalendarDaysChangeCallback(this);
        };

        _list = syvelin.Unity.Gui.System.CreateList();
        _list.item.name = "_list";
        _list.item.transform.parent = item.transform;
        _list.item.mesh.texture = null;
        _list.item.mesh.color = Color.clear;
        _list.horizontal = false;
        _list.scrollable = true;

        // FEEDBACK BAR: shown while the server has not answered
        //
        _feedbackBar = syvelin.Unity.Gui.System.CreateLoader();
        _feedbackBar.item.name = "_feedbackBar";
        // Parented to the title bar; the layout makes it a strip one tenth of a row high along the
        // title bar's bottom edge.
        _feedbackBar.item.transform.parent = _titleBar.item.transform;
        _feedbackBar.item.isActive = false;

        // Set before SelectToday so that any layout from then on uses the offset.
        _zHeight = -0.001f;
        SelectToday();
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void AddTimer(string name)
    {
        _timers.Add(name);
    }

    // the event page that adds and edits the events (hidden until used)
    public void SetEventController(syvelinIGui3dEventProController eventController)
    {
        _event = eventController;
        // The event page allows several days to be picked for one event.
        _event.days.multiSelection = true;
        _event.onBackCallback += on_event_back;
        _event.onDeleteCallback += on_event_delete;
    }

    public void SelectToday()
    {
        // DayOfWeek counts Sunday as 0, and +6 mod 7 shifts Monday to bit 0 and Sunday to bit 6:
        // Wednesday (3) gives (3 + 6) % 7 = 2, so the mask is 4.
        _days.maskDays = 1 << (((int)DateTime.Now.DayOfWeek + 6) % 7);
    }

    // (called from onDayCallback and onDayRebuildCallback: the panel is laid out once they return)
    public syvelinIGui3dEveEventSummaryProController AddEvent(int maskDays, byte hours, byte minutes, bool disable)
    {
        // Each summary is a new GameObject carrying the summary component; its controller is what
        // the list holds and what this method returns.
        syvelinIGui3dEveEventSummaryProController summary = new GameObject("_event").AddComponent<syvelinGui3dEventSummaryPro>().syvelinController;
        summary.item.layer = item.layer;
        // Matches the panel's layer and width at one row high.
        summary.item.size = new Vector3(item.size.x, msUtility.CalculateHeightRow(0));
        summary.maskDays = maskDays;
        summary.hours = hours;
        summary.minutes = minutes;
        summary.disable = disable;
        // Tapping a summary's time opens the event page to edit that summary.
        summary.onTimeClickedCallback += (syvelinIGui3dEveEventSummaryProController sender) => { open_event(sender); };
        summary.onStateCallback += (syvelinIGui3dEveEventSummaryProController sender) =>
        {
            if (_onEventStateCallback != null)
                _onEventStateCallback(this, sender);
        };
        summary.onEditValueCallback += (syvelinIGui3dEveEventSummaryProController sender) =>
        {
            if (_onEventEditValueCallback != null)
                _onEventEditValueCallback(this, sender);
        };
        _list.AddItem(summary);
        // Applies the values just set before the summary is handed back.
        summary.Update();
        return summary;
    }

    public void SetEventUserData(syvelinIGui3dEveEventSummaryProController summary, object data)
    {
        // A second call for the same summary replaces the earlier data.
        _userData[summary] = data;
    }

    public object GetEventUserData(syvelinIGui3dEveEventSummaryProController summary)
    {
        object data;
        // Null for a summary that has no data, including every summary after RemoveAllEvents.
        return _userData.TryGetValue(summary, out data) ? data : null;
    }

    public void RemoveAllEvents()
    {
        _list.RemoveAllItems(true);
        // Cleared together with the list, so no data outlives its summary.
        _userData.Clear();
    }

    // asks for the events of the day shown again
    public void DispatchEvents()
    {
        // Asks only when a timer is shown; the layout runs after the handler so the summaries it
        // added are sized and ordered.
        if (_currentTimer > -1 && _onDayRebuildCallback != null)
            _onDayRebuildCallback(this);
        update_presentation();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void set_icon(syvelinIGui3dButtonProController button, string icon)
    {
        // The icon's rectangle in the skin's icon atlas: x and y are used as the texture size, z
        // and w as the offset.
        Vector4 rt = syvelin.Unity.Gui.System.skin.icons.Get(icon);
        button.item.isActive = true;
        button.toggle = false;
        button.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        button.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        button.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        button.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
    }

    // the event page, for a new event on the day shown (summary null) or for that summary's event
    private void open_event(syvelinIGui3dEveEventSummaryProController summary)
    {
        // Nothing opens without a page, when the page's GameObject has been destroyed (Unity's ==
        // treats that as null), or with no timer shown.
        if (_event == null || _event.item.gameObject == null || _currentTimer < 0)
            return;
        _adding = summary == null;
        _editing = summary;
        if (_adding)
        {
            // A new event starts on the days shown at 00:00; an edited event copies the summary's
            // days and time.
            _event.maskDays = _days.maskDays;
            _event.hours = 0;
            _event.minutes = 0;
        }
        else
        {
            _event.maskDays = summary.maskDays;
            _event.hours = summary.hours;
            _event.minutes = summary.minutes;
        }
        // The page takes the panel's layer and is then shown.
        _event.item.layer = item.layer;
        _event.item.isActive = true;
        _event.Update();
    }

    // back on the event page: the new event is raised, or the edited one
    private void on_event_back(syvelinIGui3dEventProController sender)
    {
        // The page is hidden first, whatever follows.
        sender.item.isActive = false;
        if (_adding)
        {
            _adding = false;
            // The new event is added enabled and passed to onCreateEventSummary. The whole list is
            // then cleared and requested again below, so this summary and any data set on it are
            // discarded, and the rebuilt list shows what the owner supplies.
            syvelinIGui3dEveEventSummaryProController summary = AddEvent(sender.maskDays, sender.hours, sender.minutes, false);
            if (_onCreateEventSummary != null)
                _onCreateEventSummary(this, summary);
        }
        else if (_editing != null)
        {
            // The handler receives the page, which holds the new values, and the summary being
            // edited; _editing is cleared afterwards.
            if (_onEventEditCallback != null)
                _onEventEditCallback(this, sender, _editing);
            _editing = null;
        }
        else
            return;
        RemoveAllEvents();
        DispatchEvents();
    }

    // delete on the event page: the edited event goes
    private void on_event_delete(syvelinIGui3dEventProController sender)
    {
        // The state is reset before any callback, so after a delete while adding the page simply
        // closes.
        sender.item.isActive = false;
        _adding = false;
        syvelinIGui3dEveEventSummaryProController summary = _editing;
        _editing = null;
        if (summary == null)
            return;
        if (_onEventRemoveCallback != null)
            _onEventRemoveCallback(this, summary);
        // Only this summary and its data are removed; unlike back, the list is not requested
        // again.
        _list.RemoveItem(summary);
        _userData.Remove(summary);
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _titleBar.item.layer = _timer.item.layer = _days.item.layer = oObj.layer;
        _calendarButton.item.layer = _calendar.item.layer = _list.item.layer = oObj.layer;
        // List children follow the layer too; the event page gets the layer when it opens.
        foreach (syvelinIGui3dBaseController child in _list.children)
            child.item.layer = oObj.layer;
    }

    private void onTransparencyChanged(float transparency)
    {
        _titleBar.item.transparency = _timer.item.transparency = _days.item.transparency = transparency;
        _calendarButton.item.transparency = _calendar.item.transparency = _list.item.transparency = transparency;
    }

    // title bar, timer, days and calendar button one under the other, then the list (or the calendar)
    private void update_presentation()
    {
        // _list is created near the end of onAwake, so a layout requested before then does
        // nothing.
        if (_list == null)
            return;
        // For a 400 × 600 panel with rows 50 high: title bar at y 0; timer and calendar button at
        // y -50, each 200 wide, the button at x 200; days at y -100; list or calendar at y -150
        // with a height of 450.
        float heightRow = msUtility.CalculateHeightRow(0);
        Vector3 size = item.size;
        Vector3 row = new Vector3(size.x, heightRow);

        _titleBar.item.size = row;
        _titleBar.item.transform.localPosition = new Vector3(0, 0, _zHeight);
        _titleBar.Update();
        _feedbackBar.item.size = new Vector3(size.x, heightRow * 0.1f);
        _feedbackBar.item.transform.localPosition = new Vector3(0, -heightRow * 0.9f, -0.001f);
        _timer.item.size = new Vector3(size.x / 2f, heightRow);
        _timer.item.transform.localPosition = new Vector3(0, -heightRow, _zHeight);
        _timer.Update();
        _calendarButton.item.size = new Vector3(size.x / 2f, heightRow);
        _calendarButton.item.transform.localPosition = new Vector3(size.x / 2f, -heightRow, _zHeight);
        _calendarButton.Update();
        _days.item.size = row;
        _days.item.transform.localPosition = new Vector3(0, -heightRow * 2f, _zHeight);
        _days.Update();

        // Max keeps the height at 0 when the panel is shorter than three rows.
        Vector3 rest = new Vector3(size.x, Mathf.Max(0, size.y - heightRow * 3f));
        // Exactly one of the calendar and the list is active, chosen by the calendar button's
        // toggle.
        _calendar.item.isActive = _calendarButton.selected;
        _list.item.isActive = !_calendarButton.selected;
        _calendar.item.size = _list.item.size = rest;
        _calendar.item.transform.localPosition = _list.item.transform.localPosition = new Vector3(0, -heightRow * 3f, _zHeight);
        // Each summary is resized to full width and one row before the list reorders.
        foreach (syvelinIGui3dBaseController child in _list.children)
            child.item.size = new Vector3(size.x, heightRow);
        _list.Reorder();
        _list.Update();
        _calendar.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
