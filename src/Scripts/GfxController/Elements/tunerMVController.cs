/*
 * Keeps a Tuner scene-graph node and its tuner row widget in step in both directions. Node values
 * are rounded to step and digits and shown in the widget, widget edits are written back to the
 * node, and node changes marked as Model are forwarded to the eve client controller. Clicking the
 * row opens an editor chosen by msUtility.editMode at click time: a weekly timer panel, an edit-UI
 * dialog, a favorites add, or a force-timer or timer-calendar list that trades JSON with the
 * scene's logic data tunnel. The timers collection, _timerGfx and _forceTimerGfx are shared by
 * onBuildOptions, onTimerChange and the tunnel handlers; tunnel handlers are subscribed when a
 * panel opens and removed by its back callback or by Destroy, which must be called to leave the
 * static edit-mode event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using syvelin;

/// <summary>
/// Controller pairing one Tuner node with its row widget; it owns any timer or force-timer panels
/// it opens and destroys them in Destroy or in their back callbacks.
/// </summary>
public class tunerMVController : IBaseMVController
{

    // model
    syvelin.Eden.SceneGraph.Tuner _tunerNode = null;
    syvelin.Eden.IEveClientController _eve = null;
    /// <summary>
    /// Working copy of the node's week timers that every weekly-timer callback indexes by
    /// currentTimer; onBuildOptions creates it and onTimerChange replaces it when eve reports new
    /// timers.
    /// </summary>
    syvelin.Eden.SceneWeekTimerCollection timers;
    /// <summary>
    /// Optional; when null the Favorites mode does nothing and removing the node from the edit-UI
    /// dialog skips the scene refresh.
    /// </summary>
    msSceneController _msSceneController = null;
    

    // view
    syvelinIGui3dEveRowTunerProController _tunerGfx = null;
    /// <summary>
    /// Non-null only while the weekly timer panel is open; handlers test it before touching the
    /// panel.
    /// </summary>
    syvelinIGui3dEveTimerProController _timerGfx = null;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar modes, which differ only in plugin type and row
    /// style.
    /// </summary>
    syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;


    /// <summary>
    /// Edit mode is applied first and the static event subscribed even when node or widget is null,
    /// because onChangeEditMode checks the widget itself; all node-to-widget wiring only happens
    /// when both are present.
    /// </summary>
    public tunerMVController(syvelin.Eden.SceneGraph.Tuner tunerNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowTunerProController tunerGfx, msSceneController msSceneController = null)
    {
        _tunerNode = tunerNode;
        _eve = eve;
        _tunerGfx = tunerGfx;
        _msSceneController = msSceneController;

        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += new msUtilityEvent(onChangeEditMode);

        if (_tunerNode != null && _tunerGfx != null) {
            // A KeepOpened view mode makes the row start with keepOpen set; other modes leave the
            // widget's default.
            if(_tunerNode.viewMode == syvelin.Eden.SceneGraph.EComponentGuiViewMode.KeepOpened)
                tunerGfx.keepOpen = true;

            _tunerGfx.baseItemRow.boldText = _tunerNode.boldText;
            _tunerGfx.isFeedbackBarVisible = _tunerNode.isWaitingResponse;
            // Subscribed before ComputeGuiBehaviour runs at the end, so the hide and disable state
            // it works out can reach the widget through onGuiBehaviourChangeCallback.
            _tunerNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _tunerNode.onValueChangeCallback += onValueChangeCallback;

            // Range, step and digit count are copied before the first SetValue so the widget
            // already holds them when it receives the value.
            _tunerGfx.minValue = _tunerNode.min;
            _tunerGfx.maxValue = _tunerNode.max;
            _tunerGfx.increment = _tunerNode.step;
            _tunerGfx.numberOfDigit = _tunerNode.digits;

            // A non-empty TextFormat list replaces the plain suffix as the unit display; both
            // branches show the same rounded node value.
            if (_tunerNode.TextFormat.Count > 0)
            {
                _tunerGfx.TextFormat = msUtility.AsMSTextFormat(_tunerNode.TextFormat);
                _tunerGfx.SetValue(msUtility.RoundWithStep(_tunerNode.value, _tunerNode.step, _tunerNode.digits));
            }
            else
            {
                _tunerGfx.measurementUnit = _tunerNode.suffix;
                _tunerGfx.SetValue(msUtility.RoundWithStep(_tunerNode.value, _tunerNode.step, _tunerNode.digits));
            }
                
            // Widget edits go back to the node as a float; when the node reports this as a Model
            // change, onValueChangeCallback forwards it to eve.
            _tunerGfx.onValueChangeCallback += delegate (syvelinIGui3dEveRowTunerProController sender) {
                _tunerNode.SetValue((float)sender.GetValue());
            };
            // Every click on the row goes to onBuildOptions, which decides by the current edit
            // mode.
            _tunerGfx.onClickComponentCallback += onBuildOptions;

            _tunerGfx.baseItemRow.isTimed = _tunerNode.isTimed;
            _tunerNode.onTimerChangeCallback += onTimerChange;

            // The widget is refreshed after all properties and callbacks are in place.
            _tunerNode.ComputeGuiBehaviour();
            _tunerGfx.Update();
        }
    }

    public syvelin.Eden.SceneGraph.Tuner TunerNode
    {
        get
        {
            return _tunerNode;
        }
    }

    public syvelin.Eden.IEveClientController Eve
    {
        get
        {
            return _eve;
        }
    }

    public syvelinIGui3dEveRowTunerProController TunerGfx
    {
        get
        {
            return _tunerGfx;
        }
    }

    /// <summary>
    /// Same widget as TunerGfx, exposed through the base controller type for callers that only need
    /// the generic view.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _tunerGfx;
        }
    }

    /// <summary>
    /// Falls back to "-1" when there is no node, which includes every call after Destroy.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_tunerNode != null)
                return _tunerNode.reference;

            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get
        {
            return _tunerNode;
        }
    }

    #region interface IBaseMVController
    /// <summary>
    /// Detaches from every event this controller joined and destroys any open panel; afterwards
    /// isValid is false, so a late value callback returns early.
    /// </summary>
    public void Destroy()
    {
        // A new delegate over the same instance method compares equal to the one added in the
        // constructor, so this removes that subscription.
        msUtility.onChangeEditMode -= new msUtilityEvent(onChangeEditMode);

        if (_tunerNode != null)
        {
            _tunerNode.onValueChangeCallback -= onValueChangeCallback;
            _tunerNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _tunerNode.onTimerChangeCallback -= onTimerChange;
        }

        if (_timerGfx != null)
        {
            _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

            GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

        if (_forceTimerGfx != null)
        {
            // Both tunnel handlers are removed because _forceTimerGfx serves ForceTimer and
            // TimerCalendar alike and only one of them was added; removing a delegate that was
            // never added has no effect.
            _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }

        _eve = null;
        _tunerNode = null;
        _tunerGfx = null;
    }

    /// <summary>
    /// Forwards a redraw to the widget; does nothing once Destroy has cleared it.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_tunerGfx != null)
            _tunerGfx.Update();
    }
    #endregion

    /// <summary>
    /// Mirrors the node's hide and disable flags onto the widget.
    /// </summary>
    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _tunerGfx.IsHide = sender.isHide;
        _tunerGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// A Model change is a local edit: it is sent to eve and the feedback bar is shown until a
    /// reply arrives. An Eve change is that reply or a remote update: the bar follows
    /// isWaitingResponse and the widget takes the rounded value. Any other changer is ignored.
    /// </summary>
    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
            return;

        // Only the Eve branch reads this cast; it is null when sender is not a Tuner.
        syvelin.Eden.SceneGraph.Tuner tuner = sender as syvelin.Eden.SceneGraph.Tuner;

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                {
                    _eve.DispatchNodeValue(sender);
                    _tunerGfx.isFeedbackBarVisible = true;
                    break;
                }

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                {
                    _tunerGfx.isFeedbackBarVisible = tuner.isWaitingResponse;
                    _tunerGfx.SetValue(msUtility.RoundWithStep(tuner.value, tuner.step, tuner.digits));
                    break;
                }
        }
    }

    /// <summary>
    /// Opens the editor for the mode active at click time; Info, Normal and Recording have no case
    /// here, so a click in those modes does nothing.
    /// </summary>
    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                {
                    // Snapshot taken afresh each time the panel opens; all event edits below
                    // modify timers in this collection and then push the whole timer back through
                    // SetTimer.
                    timers = new syvelin.Eden.SceneWeekTimerCollection(_tunerNode.GetTimers());

                    _timerGfx = msFactory.CreateTimer("_timer_" + _tunerGfx.baseItemRow.label);
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    // The panel fills the app screen at z of -1; the same size, alignment and z
                    // are applied again whenever the screen changes.
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
                    _timerGfx.item.onScreenChangedCallback += delegate (float w, float h) {
                        _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                        _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                        _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
                    };
                    // Layer and transparency changes reported by the item are copied onto it, and
                    // it starts on the tuner row's layer.
                    _timerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
                        _timerGfx.item.layer = Obj.layer;
                    };
                    _timerGfx.item.onTransparencyCallback += delegate (float transparency) {
                        _timerGfx.item.transparency = transparency;
                    };

                    _timerGfx.item.layer = _tunerGfx.item.layer;
                    _timerGfx.label = _tunerGfx.baseItemRow.label;

                    // adding timer set name
                    string[] timer_names = _tunerNode.GetTimers().GetAllTimersWeekNames();
                    // One selectable entry per week timer name; index 0 selects the first, and
                    // currentTimer indexes timers in the same order.
                    foreach (string name in timer_names)
                        _timerGfx.AddTimer(name);
                    _timerGfx.currentTimer = 0;

                    // Fills the selected day with the events of the current week timer whose mask
                    // matches currentDayMask, each shown with its own cloned tuner; currentTimer
                    // of -1 means no timer is selected and nothing is added.
                    syvelinGui3dEveTimerProControllerEvent timer_callback = delegate (syvelinIGui3dEveTimerProController sender) {
                        if (sender.currentTimer > -1)
                        {
                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            List<syvelin.Eden.SceneWeekTimer.Event> events = timer.GetEventsByDaysMask((byte)sender.currentDayMask);

                            for (int i = 0; i < events.Count; i++)
                            {
                                var item = events[i];
                                // Bit 0x80 of daysMask marks an enabled event, so the last
                                // argument is true exactly when that bit is clear: a mask of 0x83
                                // passes false and 0x03 passes true, mirroring
                                // onCreateEventSummary, which sets 0x80 only for summaries that
                                // are not disabled.
                                var eventSummary = sender.AddEvent(item.daysMask, item.hour, item.minutes, (item.daysMask & 0x80) == 0x80 ? false : true);

                                // Linking the summary to its model event is what lets the remove,
                                // edit, value and state callbacks find the event later.
                                sender.SetEventUserData(eventSummary, item);

                                // Event values are stored as invariant-culture text, for example
                                // "21.5" becomes 21.5; double.Parse throws FormatException for
                                // text that is not a number.
                                double val = double.Parse(item.value, CultureInfo.InvariantCulture);
                                var gfx = CloneComponent();
                                gfx.SetValue(val);
                                eventSummary.AddComponent(gfx);
                                eventSummary.Update();
                            }
                        }
                    };

                    // The same fill routine serves both a day change and a rebuild request from
                    // the panel.
                    _timerGfx.onDayCallback += timer_callback;
                    _timerGfx.onDayRebuildCallback += timer_callback;

                    // A newly created summary becomes a model event with value "0". Days and
                    // enabled flag share one byte: maskDays 0x05 on a summary that is not disabled
                    // gives 0x85, while a disabled one stays 0x05.
                    _timerGfx.onCreateEventSummary += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                        if (sender.currentTimer > -1)
                        {
                            byte t_days = (byte)summary.maskDays;
                            t_days |= (byte)(summary.disable ? 0 : 0x80);

                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            var evt = timer.AddEvent(summary.hours, summary.minutes, 0, t_days, "0");

                            sender.SetEventUserData(summary, evt);
                            // SetTimer hands the changed week timer back to the node;
                            // onTimerChange forwards it to eve when the node reports a Model
                            // change.
                            _tunerNode.SetTimer(timer);
                        }
                    };

                    // A summary with no linked event is ignored, so nothing is removed from the
                    // model for it.
                    _timerGfx.onEventRemoveCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                        if (sender.currentTimer > -1)
                        {
                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            var evt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                            if (evt != null)
                            {
                                timer.RemoveEvent(evt);
                                _tunerNode.SetTimer(timer);
                            }
                        }
                    };

                    // Events are replaced rather than changed in place: the old one is removed and
                    // a new one added with the edited time and days but the old value, and the
                    // summary is relinked to the new event so later callbacks find it. Example:
                    // edit.maskDays 0x85 on a disabled summary clears 0x80 and stores 0x05.
                    _timerGfx.onEventEditCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {
                        if (sender.currentTimer > -1)
                        {
                            int t_days = edit.maskDays;
                            if (summary.disable)
                                t_days &= ~0x80;
                            else
                                t_days |= 0x80;

                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            var evt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                            if (evt != null)
                            {
                                string value = evt.value;
                                timer.RemoveEvent(evt);

                                var evt2 = timer.AddEvent(edit.hours, edit.minutes, 0, (byte)t_days, value);
                                sender.SetEventUserData(summary, evt2);
                                _tunerNode.SetTimer(timer);
                            }
                        }
                    };

                    // Keeps the event's time and days and swaps only its value, read from the
                    // summary widget and stored in invariant format, so 21.5 is saved as "21.5"
                    // and timer_callback can parse it back.
                    _timerGfx.onEventEditValueCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                        if (sender.currentTimer > -1)
                        {
                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            var evt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                            if (evt != null)
                            {
                                Byte hour = evt.hour;
                                Byte minutes = evt.minutes;
                                Byte maskDays = evt.daysMask;

                                timer.RemoveEvent(evt);

                                var evt2 = timer.AddEvent(hour, minutes, 0, maskDays, double.Parse(summary.GetValue()).ToString(CultureInfo.InvariantCulture));
                                sender.SetEventUserData(summary, evt2);
                                _tunerNode.SetTimer(timer);
                            }
                        }
                    };

                    // Toggling enabled state rebuilds the event from the summary's time and days
                    // with 0x80 set or cleared, keeping the stored value; the same remove, add and
                    // relink steps as an edit.
                    _timerGfx.onEventStateCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                        if (sender.currentTimer > -1)
                        {
                            int t_days = summary.maskDays;
                            if (summary.disable)
                                t_days &= ~0x80;
                            else
                                t_days |= 0x80;

                            syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                            var evt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                            if (evt != null)
                            {
                                string value = evt.value;
                                timer.RemoveEvent(evt);

                                var evt2 = timer.AddEvent(summary.hours, summary.minutes, 0x0, (byte)t_days, value);
                                sender.SetEventUserData(summary, evt2);
                                _tunerNode.SetTimer(timer);
                            }

                        }
                    };

                    // Leaving the panel drops the calendar-days handler and clears _timerGfx,
                    // which makes onTimerChange and onCalendarDaysLogicDataMessage skip panel
                    // updates from then on.
                    _timerGfx.onBackCallback = delegate (syvelinIGui3dEveTimerProController sender) {
                        _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

                        GameObject.Destroy(_timerGfx.item.gameObject);
                        _timerGfx = null;
                    };

                    // Sends the calendar selection to eve as a JSON array of invariant-format date
                    // strings: two dates give ["d1","d2"] once the trailing comma is trimmed, and
                    // no dates give "[]".
                    _timerGfx.onCalendarDaysChangeCallback += delegate (syvelinIGui3dEveTimerProController sender) {
                        var days = sender.selectedDateInCalendar;

                        var days2 = "[";
                        foreach (System.DateTime item in days)
                            days2 += "\"" + item.ToString(CultureInfo.InvariantCulture) + "\",";
                        if (days != null && days.Length > 0)
                            days2 = days2.Substring(0, days2.Length - 1);
                        days2 += "]";

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("days_set", days2);
                        LogicDataTunnelProtocol tunnel_days = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, this._tunerNode.reference, parameters);
                        msUtility.logicDataTunnelManager().SendMessage(tunnel_days);
                    };

                    // One event-edit popup per panel; back and delete only hide it, so it can be
                    // shown again for the next edit.
                    syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();

                    oEventGfx.onBackCallback += delegate (syvelinIGui3dEventProController senders) {
                        oEventGfx.item.Show(false, true, 0, true);
                    };
                    oEventGfx.onDeleteCallback += delegate (syvelinIGui3dEventProController senders) {
                        oEventGfx.item.Show(false, true, 0, true);
                    };                    

                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    // Sits 0.1 nearer than the timer panel: with the panel at -1 the popup gets
                    // -1.1, recomputed from the panel's z after every screen change.
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                    oEventGfx.item.onScreenChangedCallback = delegate (float w, float h) {
                        oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                        oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                        oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                    };

                    // Starts inactive and is handed to the timer panel, which presents it when an
                    // event is edited.
                    oEventGfx.item.isActive = false;
                    _timerGfx.SetEventController(oEventGfx);
                    oEventGfx.Update();

                    // Today is selected before the same clear, dispatch and update sequence that
                    // onTimerChange runs after an eve update, so the panel opens showing today's
                    // events.
                    _timerGfx.SelectToday();
                    
                    _timerGfx.RemoveAllEvents();
                    _timerGfx.DispatchEvents();
                    _timerGfx.Update();


                    // The response handler is subscribed before the days_get request is sent, so
                    // the reply arriving on the shared tunnel event is not missed.
                    _tunerNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;

                    Dictionary<string, string> parameters2 = new Dictionary<string, string>();
                    parameters2.Add("days_get", string.Empty);
                    LogicDataTunnelProtocol tunnel2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _tunerNode.reference, parameters2);
                    msUtility.logicDataTunnelManager().SendMessage(tunnel2);

                    break;
                }

            // The edit dialog's remove action detaches the node from its parent and, when a scene
            // controller is present, refreshes the current node view.
            case EEditMode.EditUI:
                {
                    editUIMVController dialog = new editUIMVController(_tunerNode, _tunerGfx, true);
                    dialog.onRemoveClicked = delegate (editUIMVController sender) {
                        _tunerNode.parent.RemoveChild(_tunerNode);
                        if (_msSceneController != null)
                            _msSceneController.RefreshCurrentNode();
                    };
                    break;
                }

            // Adds the node to the current favorites and shows the confirm bar; without a scene
            // controller nothing happens.
            case EEditMode.Favorites:
                {
                    if (_msSceneController == null) break;
                    _msSceneController.AddFavoriteToCurrentNode(_tunerNode);
                    _tunerGfx.baseItemRow.isConfirmActionBarVisible = true;
                    break;
                }

            // Opens a start/end-date list in a full-screen panel set up like the weekly timer
            // panel, then asks eve for the stored entries with a "get" request.
            case EEditMode.ForceTimer:
                {
                    _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                    _forceTimerGfx.item.onScreenChangedCallback += delegate (float w, float h) {
                        _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                        _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                        _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                    };
                    _forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
                        _forceTimerGfx.item.layer = Obj.layer;
                    };
                    _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency) {
                        _forceTimerGfx.item.transparency = transparency;
                    };

                    _forceTimerGfx.item.layer = _tunerGfx.item.layer;
                    _forceTimerGfx.label = _tunerGfx.baseItemRow.label;

                    // On back, every row is stamped with this node's reference, serialized to JSON
                    // and sent as a "set" request; then the panel is destroyed and its tunnel
                    // handler removed.
                    _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender) {
                        List<ForceTimerModel> t = sender.GetData();
                        foreach (ForceTimerModel item in t)
                            item.ComponentID = _tunerNode.reference;

                        string json = ForceTimerModel.ToJSON(t);

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("set", json);
                        LogicDataTunnelProtocol tunnel_set = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _tunerNode.reference, parameters);
                        msUtility.logicDataTunnelManager().SendMessage(tunnel_set);

                        GameObject.Destroy(_forceTimerGfx.item.gameObject);
                        _forceTimerGfx = null;
                        _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                    };

                    // A new row starts with a cloned tuner showing the node's current value.
                    _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender) {
                        var row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                        var tuner_clone = CloneComponent();
                        tuner_clone.SetValue(_tunerNode.value);

                        row.AddComponent(tuner_clone);
                        row.Update();
                    };

                    // Subscribed before sending "get" so onForceTimerLogicDataMessage is in place
                    // to rebuild the rows from the reply.
                    _tunerNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

                    Dictionary<string, string> parameters2 = new Dictionary<string, string>();
                    parameters2.Add("get", string.Empty);
                    LogicDataTunnelProtocol tunnel = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _tunerNode.reference, parameters2);
                    msUtility.logicDataTunnelManager().SendMessage(tunnel);

                    break;
                }

            // Same flow as ForceTimer but with the TimerCalendar plugin, start-date-only rows, and
            // its own tunnel handler, while sharing the _forceTimerGfx field.
            case EEditMode.TimerCalendar:
                {
                    _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                    _forceTimerGfx.item.onScreenChangedCallback += delegate (float w, float h) {
                        _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                        _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                        _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                    };
                    _forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
                        _forceTimerGfx.item.layer = Obj.layer;
                    };
                    _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency) {
                        _forceTimerGfx.item.transparency = transparency;
                    };

                    _forceTimerGfx.item.layer = _tunerGfx.item.layer;
                    _forceTimerGfx.label = _tunerGfx.baseItemRow.label;

                    _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender) {
                        List<ForceTimerModel> t = sender.GetData();
                        foreach (ForceTimerModel item in t)
                            item.ComponentID = _tunerNode.reference;

                        string json = ForceTimerModel.ToJSON(t);

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("set", json);
                        LogicDataTunnelProtocol tunnel_set = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _tunerNode.reference, parameters);
                        msUtility.logicDataTunnelManager().SendMessage(tunnel_set);

                        GameObject.Destroy(_forceTimerGfx.item.gameObject);
                        _forceTimerGfx = null;
                        _tunerNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                    };

                    _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender) {
                        var row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);

                        var tuner_clone = CloneComponent();
                        tuner_clone.SetValue(_tunerNode.value);

                        row.AddComponent(tuner_clone);
                        row.Update();
                    };

                    _tunerNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

                    Dictionary<string, string> parameters2 = new Dictionary<string, string>();
                    parameters2.Add("get", string.Empty);
                    LogicDataTunnelProtocol tunnel = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _tunerNode.reference, parameters2);
                    msUtility.logicDataTunnelManager().SendMessage(tunnel);

                    break;
                }
        }
    }

    /// <summary>
    /// Refreshes the timed marker and the panel's feedback bar for this timer. A Model change sends
    /// the timer to eve; an Eve change rebuilds timers from the node and, if the panel is open,
    /// clears and redraws its events so the summaries link to events in the new collection instead
    /// of the replaced one.
    /// </summary>
    void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        _tunerGfx.baseItemRow.isTimed = _tunerNode.isTimed;

        if (_timerGfx != null)
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                {
                    _eve.DispatchTimer(oTimer);
                    break;
                }

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                {
                    timers = new syvelin.Eden.SceneWeekTimerCollection(sender.GetTimers());

                    if (_timerGfx != null)
                    {
                        _timerGfx.RemoveAllEvents();
                        _timerGfx.DispatchEvents();
                        _timerGfx.Update();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Builds a detached tuner for embedding in a summary or force-timer row, copying range, step,
    /// digits, unit and current value from the row widget rather than the node; its numeric pad
    /// uses z -2, past the -1 used for the panels.
    /// </summary>
    syvelinIGui3dEveRowTunerProController CloneComponent()
    {
        var gfx = msFactory.CreateTuner(_tunerGfx.baseItemRow.label);
        gfx.increment = _tunerGfx.increment;
        gfx.maxValue = _tunerGfx.maxValue;
        gfx.minValue = _tunerGfx.minValue;
        gfx.numberOfDigit = _tunerGfx.numberOfDigit;
        gfx.measurementUnit = _tunerGfx.measurementUnit;
        gfx.zHeigthNumericPad = -2;
        gfx.SetValue(_tunerGfx.GetValue());
        gfx.baseItemRow.withoutBackground = true;
        gfx.isTimerRow = true;
        gfx.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
        return gfx;
    }

    /// <summary>
    /// Runs once from the constructor and then on every global edit-mode change. The confirm bar is
    /// always reset first; editing modes switch the widget into timer mode and viewing modes switch
    /// it out, while any mode without a case leaves isTimerMode as it was.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_tunerGfx != null)
            _tunerGfx.baseItemRow.isConfirmActionBarVisible = false;

        switch (mode)
        {
            case EEditMode.Info:
                {
                    if (_tunerGfx != null)
                        _tunerGfx.isTimerMode = false;
                    break;
                }

            case EEditMode.Normal:
                {
                    if (_tunerGfx != null)
                        _tunerGfx.isTimerMode = false;
                    break;
                }

            case EEditMode.Recording:
                {
                    if (_tunerGfx != null)
                        _tunerGfx.isTimerMode = false;
                    break;
                }

            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                {
                    if (_tunerGfx != null)
                        _tunerGfx.isTimerMode = true;
                    break;
                }

            case EEditMode.Favorites:
                {
                    if (_tunerGfx != null)
                    {
                        _tunerGfx.isTimerMode = true;
                        if (_msSceneController != null && 
                            _msSceneController.currentFavoriteNode != null && 
                            _msSceneController.currentFavoriteNode.favoriteList != null)
                        {
                            // In Favorites mode the confirm bar is shown again when an entry in
                            // the current favorite list has the same reference as this node.
                            _tunerGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _tunerNode.reference).Count() > 0;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// True only while widget, eve controller and node are all set, that is, from construction
    /// until Destroy.
    /// </summary>
    bool isValid()
    {
        return _tunerGfx != null && _eve != null && _tunerNode != null;
    }

    /// <summary>
    /// All tunnel traffic arrives on one scene event, so a message is only used when it is a Timer
    /// response for this node's reference that carries "days_get". Its Base64-decoded JSON array of
    /// date strings becomes the panel's selected calendar days.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                {
                    var tunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                    if (tunnel != null && 
                        tunnel.componentReference == _tunerNode.reference &&
                        tunnel.plugin == ELogicDataTunnelPluginType.Timer &&
                        tunnel.command == ELogicDataTunnelCommandType.Response &&
                        tunnel.parameters.ContainsKey("days_get"))
                    {
                        DateTime[] t_days = new DateTime[] { };

                        string _days = LogicDataTunnelProtocol.DecodeBase64(tunnel.parameters["days_get"]);
                        if (!string.IsNullOrEmpty(_days))
                        {
                            var days_parsed = syvelinJson.ParseAsArray(_days);
                            if (days_parsed != null)
                            {
                                foreach (string item in days_parsed)
                                {
                                    Array.Resize(ref t_days, t_days.Length + 1);
                                    // The array grows by one for each item; a string that fails to
                                    // parse leaves that slot at DateTime.MinValue, since TryParse
                                    // sets its output to the default value on failure.
                                    DateTime.TryParse(item, CultureInfo.InvariantCulture, DateTimeStyles.None, out t_days[t_days.Length - 1]);
                                }
                            }

                            // A reply that arrives after the panel was closed is parsed but not
                            // shown.
                            if (_timerGfx != null)
                                _timerGfx.selectedDateInCalendar = t_days;

                            syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                        }                            
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Takes only ForceTimer responses for this node carrying "get"; the decoded JSON replaces all
    /// rows of the open list, each with start and end dates and a cloned tuner.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                {
                    var tunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                    if (tunnel != null &&
                        tunnel.componentReference == _tunerNode.reference &&
                        tunnel.plugin == ELogicDataTunnelPluginType.ForceTimer &&
                        tunnel.command == ELogicDataTunnelCommandType.Response &&
                        tunnel.parameters.ContainsKey("get"))
                    {
                        string _data = LogicDataTunnelProtocol.DecodeBase64(tunnel.parameters["get"]);
                        List<ForceTimerModel> li = ForceTimerModel.FromJSON(_data);

                        syvelin.Console.WriteLine("DATA ARRIVED");
                        if (_forceTimerGfx != null)
                        {
                            _forceTimerGfx.removeAllItemToList();

                            foreach (var item in li)
                            {
                                var row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                                var tuner_clone = CloneComponent();

                                float val = float.MinValue;
                                // float.TryParse here uses the current culture; when it fails, the
                                // clone keeps the value it copied from the row widget in
                                // CloneComponent.
                                if (float.TryParse(item.Value, out val))
                                    tuner_clone.SetValue(val);

                                row.startDateTime = item.StartDate;
                                row.endDateTime = item.EndDate;
                                row.uiStyle = EForceTimerRowStyle.StartEndDate;
                                row.AddComponent(tuner_clone);
                                row.Update();
                            }
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Same rebuild as onForceTimerLogicDataMessage for TimerCalendar responses; rows are created
    /// as StartEndDate, given both dates, and then switched to the StartDate style.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                {
                    var tunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                    if (tunnel != null &&
                        tunnel.componentReference == _tunerNode.reference &&
                        tunnel.plugin == ELogicDataTunnelPluginType.TimerCalendar &&
                        tunnel.command == ELogicDataTunnelCommandType.Response &&
                        tunnel.parameters.ContainsKey("get"))
                    {
                        string _data = LogicDataTunnelProtocol.DecodeBase64(tunnel.parameters["get"]);
                        List<ForceTimerModel> li = ForceTimerModel.FromJSON(_data);

                        syvelin.Console.WriteLine("DATA ARRIVED");
                        if (_forceTimerGfx != null)
                        {
                            _forceTimerGfx.removeAllItemToList();

                            foreach (var item in li)
                            {
                                var row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                                var tuner_clone = CloneComponent();

                                float val = float.MinValue;
                                if (float.TryParse(item.Value, out val))
                                    tuner_clone.SetValue(val);

                                row.startDateTime = item.StartDate;
                                row.endDateTime = item.EndDate;
                                row.uiStyle = EForceTimerRowStyle.StartDate;
                                row.AddComponent(tuner_clone);
                                row.Update();
                            }
                        }
                    }
                    break;
                }
        }
    }
}
