/*
 * Binds a WeekTimerCalendar node to its row and, on demand, to a full-screen timer panel held in
 * _timerGfx. A tap in Normal mode builds the panel with openCalendar, and taps in EditUI or
 * Favorites behave as for the other rows. While the panel exists, each change of its day selection
 * is written with SetValue as a JSON array of invariant-culture date strings. Each server update
 * (EChanger.Eve) re-reads the dates through days and refreshes the panel's feedback bar.
 * closeCalendar destroys the panel; it runs from the panel's back action and from Destroy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Joins a WeekTimerCalendar node and its row: the row's tap opens the week-timer panel with the node's week
// timers and, in its calendar, the days the node's value holds (a JSON array of dates, as the timer's days_set);
// the days a person picks become the node's value, sent to the server, and the server's value shows in the panel.
public class weekTimerCalendarMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.WeekTimerCalendar _calendarNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowWeekTimerCalendarProController _calendarGfx;
    msSceneController _msSceneController;
    /// <summary>
    /// Non-null only while the panel is open; closeCalendar sets it back to null.
    /// </summary>
    syvelinIGui3dEveTimerProController _timerGfx;

    public weekTimerCalendarMVController(syvelin.Eden.SceneGraph.WeekTimerCalendar calendarNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowWeekTimerCalendarProController calendarGfx, syvelin.Unity.ResourcesManager m_resources, msSceneController msSceneController = null)
    {
        _calendarNode = calendarNode;
        _eve = eve;
        _calendarGfx = calendarGfx;
        _msSceneController = msSceneController;

        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_calendarNode != null && _calendarGfx != null)
        {
            _calendarGfx.baseItemRow.boldText = _calendarNode.boldText;
            _calendarNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _calendarNode.onValueChangeCallback += onValueChangeCallback;
            _calendarGfx.onClickComponentCallback += onBuildOptions;

            _calendarNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.WeekTimerCalendar CalendarNode { get { return _calendarNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowWeekTimerCalendarProController CalendarGfx { get { return _calendarGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _calendarGfx; } }

    public string referenceID
    {
        get
        {
            if (_calendarNode != null)
            {
                return _calendarNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _calendarNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_calendarNode != null)
        {
            _calendarNode.onValueChangeCallback -= onValueChangeCallback;
            _calendarNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // Closes an open panel so it does not outlive the controller; with no panel open it does
        // nothing.
        closeCalendar();

        _eve = null;
        _calendarNode = null;
        _calendarGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_calendarGfx != null)
        {
            _calendarGfx.Update();
        }
    }

    // the dates of a value: a JSON array of dates in the invariant culture
    static DateTime[] days(string value)
    {
        List<DateTime> result = new List<DateTime>();
        // A null or empty value skips parsing and yields an empty array.
        List<object> items = string.IsNullOrEmpty(value) ? null : syvelin.syvelinJson.ParseAsArray(value);
        if (items != null)
        {
            foreach (object item in items)
            {
                DateTime day;
                // Items that are not strings become null through as and fail TryParse, so they are
                // skipped like unparsable strings. Example: an array of two date strings and one
                // number gives two dates.
                if (DateTime.TryParse(item as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                {
                    result.Add(day);
                }
            }
        }
        return result.ToArray();
    }

    void openCalendar()
    {
        // The panel is named after the row's label and then sized to the whole app area and
        // aligned to the screen.
        _timerGfx = msFactory.CreateTimer("_timer_" + _calendarGfx.baseItemRow.label);
        _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
        // Only z changes, to -1; the aligned x and y are kept.
        _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
        _timerGfx.item.layer = _calendarGfx.item.layer;
        _timerGfx.label = _calendarGfx.baseItemRow.label;

        syvelin.Eden.SceneWeekTimerCollection weeks = _calendarNode.GetWeekTimerCollection();
        // With no week-timer collection the panel gets no timers and currentTimer is not set.
        // Otherwise every week name is added and the first, index 0, is selected.
        if (weeks != null)
        {
            foreach (string name in weeks.GetAllTimersWeekNames())
            {
                _timerGfx.AddTimer(name);
            }
            _timerGfx.currentTimer = 0;
        }
        // Preselects the days already stored in the node's value.
        _timerGfx.selectedDateInCalendar = days(_calendarNode.value);

        _timerGfx.onCalendarDaysChangeCallback += delegate (syvelinIGui3dEveTimerProController sender)
        {
            // Example: two picked days give ["first","second"], each formatted by
            // DateTime.ToString with the invariant culture. days reads this back with TryParse in
            // the same culture. An empty selection gives [].
            string json = "[" + string.Join(",", sender.selectedDateInCalendar.Select(d => "\"" + d.ToString(CultureInfo.InvariantCulture) + "\"")) + "]";
            _calendarNode.SetValue(json);
        };
        // Assigned with =, so it replaces any back handler the panel had, unlike the += used for
        // the days callback.
        _timerGfx.onBackCallback = delegate (syvelinIGui3dEveTimerProController sender)
        {
            closeCalendar();
        };
        _timerGfx.Update();
    }

    void closeCalendar()
    {
        if (_timerGfx != null)
        {
            // Destroys the panel's whole GameObject and nulls the field, so later value callbacks
            // skip the panel and a second close does nothing.
            GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _calendarGfx.IsHide = sender.isHide;
        _calendarGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            // Only an open panel shows the feedback bar here; the row itself is not touched.
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                if (_timerGfx != null)
                {
                    _timerGfx.isFeedbackBarVisible = true;
                }
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                if (_timerGfx != null)
                {
                    _timerGfx.isFeedbackBarVisible = _calendarNode.isWaitingResponse;
                    // The selection is replaced by the dates in the latest server value, so the
                    // panel always follows what the node holds.
                    _timerGfx.selectedDateInCalendar = days(_calendarNode.value);
                }
                break;
        }
    }

    /// <summary>
    /// The confirm bar is hidden first for every mode, and only Favorites can show it again. Info,
    /// Normal and Recording clear the row's timer mode, the timer, EditUI and Favorites modes set
    /// it, and other modes leave it unchanged.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_calendarGfx != null)
        {
            _calendarGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_calendarGfx != null)
                {
                    _calendarGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_calendarGfx != null)
                {
                    _calendarGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_calendarGfx != null)
                {
                    _calendarGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // A membership test on reference: the bar shows if the current favourite
                        // node already lists this node.
                        _calendarGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _calendarNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _calendarNode != null && _eve != null && _calendarGfx != null;
    }

    void onBuildOptions()
    {
        // Normal mode builds a new panel on each tap. EditUI and Favorites act as in the other row
        // controllers, and any other mode does nothing.
        switch (msUtility.editMode)
        {
            case EEditMode.Normal:
                openCalendar();
                break;
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_calendarNode, _calendarGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // The node is detached before RefreshCurrentNode, so the refresh works on the
                    // tree without it.
                    _calendarNode.parent.RemoveChild(_calendarNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_calendarNode);
                    // Shown right away rather than waiting for onChangeEditMode to recompute it
                    // from favoriteList.
                    _calendarGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
