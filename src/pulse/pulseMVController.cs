/*
 * Binds one two-state pulse node from the scene graph to its 3D row control, keeping the node's
 * value, hide/disable state and timed flag in step with the row in both directions. Local toggles
 * go through the node to _eve, and changes reported by _eve come back through the node's callbacks
 * to repaint the row. A click on the row opens a different panel depending on the global edit
 * mode: a weekly timer editor, a UI edit controller, a favorites action, or a force-timer or
 * timer-calendar list. Timer and calendar panels talk to a logic plugin over the scene's logic
 * data tunnel: a request goes out through msUtility's tunnel manager, and the matching handler
 * subscribed on the tunnel filters and applies the response. Destroy must be called to detach
 * every subscription and tear down any panel that is still open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Holds the node, the row control, the open panels and a working copy of the node's weekly timers;
/// every handler reads these shared fields.
/// </summary>
public class pulseMVController : IBaseMVController
{
    private syvelin.Eden.SceneGraph.Pulse _pulseNode = null;
    private syvelin.Eden.IEveClientController _eve = null;
    /// <summary>
    /// Row control for the node; null after Destroy, which makes isValid fail and stops value
    /// updates.
    /// </summary>
    private syvelinIGui3dEveRowPulseProController _pulseGfx = null;
    /// <summary>
    /// Weekly timer panel; non-null only while the panel built in Timer mode is open, and the
    /// calendar-days handler is attached for exactly that span.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx = null;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar panels, so only one of the two can be open at a
    /// time through this field.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;
    /// <summary>
    /// Working copy of the node's weekly timers, rebuilt when the Timer panel opens and when _eve
    /// reports a timer change; panel edits change it and then push the edited timer back with
    /// SetTimer.
    /// </summary>
    private syvelin.Eden.SceneWeekTimerCollection timers = null;
    /// <summary>
    /// Optional; when null the Favorites action does nothing and removing the node in EditUI mode
    /// skips the scene refresh.
    /// </summary>
    private msSceneController _msSceneController = null;
    public pulseMVController(syvelin.Eden.SceneGraph.Pulse pulseNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowPulseProController pulseGfx, msSceneController msSceneController = null)
    {
        _pulseNode = pulseNode;
        _eve = eve;
        _pulseGfx = pulseGfx;
        _msSceneController = msSceneController;

        // Applies the current edit mode before subscribing, so the row starts in the right mode;
        // the handler checks _pulseGfx itself, so it is harmless if the row is null.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_pulseNode != null && _pulseGfx != null)
        {
            _pulseGfx.baseItemRow.boldText = _pulseNode.boldText;
            // Node values other than 0 and 1 below leave the row's checked state untouched.
            _pulseGfx.baseItemRow.overflowScale = new Vector3(0.8f, 1.0f);
            _pulseGfx.isFeedbackBarVisible = _pulseNode.isWaitingResponse;
            _pulseGfx.baseItemRow.isTimed = _pulseNode.isTimed;

            _pulseNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _pulseNode.onValueChangeCallback += onValueChangeCallback;

            if(_pulseNode.value == 0)
            {
               _pulseGfx.SetValue(false); 
            }
            else if (_pulseNode.value == 1)
            {
                _pulseGfx.SetValue(true); 
            }

            // Row-to-node direction: the row's boolean is written back as 1 or 0, and the node's
            // own value callback then decides whether to dispatch it to _eve.
            _pulseGfx.onValueChangeCallback += (syvelinIGui3dEveRowPulseProController sender) =>
            {
                if(_pulseGfx.GetValue()){
                    _pulseNode.SetValue(1);
                }
                else{
                    _pulseNode.SetValue(0); 
                }
            };

            _pulseGfx.onClickComponentCallback += onBuildOptions;
            _pulseNode.onTimerChangeCallback += onTimerChange;

            // Runs after the handlers above are attached, so if it raises
            // onGuiBehaviourChangeCallback the hide/disable state reaches the row.
            _pulseNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Pulse PulseNode
    {
        get { return _pulseNode; }
    }

    public syvelin.Eden.IEveClientController Eve
    {
        get { return _eve; }
    }

    public syvelinIGui3dEveRowPulseProController PulseGfx
    {
        get { return _pulseGfx; }
    }

    public syvelinIGui3dBaseController baseGfx
    {
        get { return _pulseGfx as syvelinIGui3dBaseController; }
    }

    /// <summary>
    /// Returns the node's reference, or "-1" when no node was given.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_pulseNode != null)
            {
                return _pulseNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get { return _pulseNode as syvelin.Eden.SceneGraph.Base; }
    }

    /// <summary>
    /// Detaches in the reverse direction of setup, closes any open timer or force-timer panel with
    /// its tunnel handlers, and clears the references so later callbacks fail isValid.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;

        if (_pulseNode != null)
        {
            _pulseNode.onValueChangeCallback -= onValueChangeCallback;
            _pulseNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _pulseNode.onTimerChangeCallback -= onTimerChange;
        }

        if (_timerGfx != null)
        {
            _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

            UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }
        
        if (_forceTimerGfx != null)
        {
            // Both tunnel handlers are removed because the open panel could come from either
            // ForceTimer or TimerCalendar mode; removing a handler that was never added leaves the
            // delegate unchanged.
            _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;

            UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }

        _eve = null;
        _pulseNode = null;
        _pulseGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_pulseGfx != null)
        {
            _pulseGfx.Update();
        }
    }

    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _pulseGfx.IsHide = sender.isHide;
        _pulseGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes come from this side and are sent to _eve with the feedback bar shown as
    /// pending; Eve changes are replies, so the bar follows the node's isWaitingResponse and the
    /// row's state is taken from the node's 0 or 1 value.
    /// </summary>
    private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid()) return;

        syvelin.Eden.SceneGraph.Pulse pulse = sender as syvelin.Eden.SceneGraph.Pulse;

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _pulseGfx.isFeedbackBarVisible = true;
                break;
            case syvelin.Eden.SceneGraph.EChanger.Eve:

                _pulseGfx.isFeedbackBarVisible = pulse.isWaitingResponse;

                if (pulse.value == 0)
                {
                    _pulseGfx.SetValue(false); 
                }
                else if (pulse.value == 1)
                {
                    _pulseGfx.SetValue(true); 
                }

                break;
        }
    }

    /// <summary>
    /// Click handler for the row; what it builds depends on the global edit mode read at click
    /// time, and modes not listed here do nothing.
    /// </summary>
    private void onBuildOptions()
    {
        switch(msUtility.editMode)
        {
            case EEditMode.Timer:

                // Snapshot of the node's timers; the panel's index-based callbacks below look
                // timers up in this copy, not in the node.
                timers = new syvelin.Eden.SceneWeekTimerCollection(_pulseNode.GetTimers());

                _timerGfx = msFactory.CreateTimer("_timer_" + _pulseGfx.baseItemRow.label);
                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Sizing to the full screen and moving to z -1 puts the panel in front of the row
                // list; the screen-change handler repeats the same three steps after each resize.
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);
                _timerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);
                };
                _timerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _timerGfx.item.transparency = transparency;
                };

                _timerGfx.item.layer = _pulseGfx.item.layer;

                _timerGfx.label = _pulseGfx.baseItemRow.label;

                var names = _pulseNode.GetTimers().GetAllTimersWeekNames();
                foreach (var item in names)
                {
                    _timerGfx.AddTimer(item);
                }
                // Starts on the first timer in the list; callbacks below ignore a currentTimer of
                // -1, which means no timer is selected.
                _timerGfx.currentTimer = 0;

                // Fills the selected day with events: each event whose mask matches currentDayMask
                // gets a summary row plus a cloned, unchecked pulse component. The 0x80 bit of
                // daysMask marks an enabled event, so a mask of 0x85 passes false as the last
                // AddEvent argument and 0x05 passes true.
                syvelinGui3dEveTimerProControllerEvent onDayCallback = (syvelinIGui3dEveTimerProController sender) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var events = timer.GetEventsByDaysMask((byte)sender.currentDayMask);
                        for (int i = 0; i < events.Count; i++)
                        {
                            var evnt = events[i];
                            syvelinIGui3dEveEventSummaryProController eventGfx = sender.AddEvent(evnt.daysMask, evnt.hour, evnt.minutes, (evnt.daysMask & (byte)0x80) == (byte)0x80 ? false : true);
                            sender.SetEventUserData(eventGfx, evnt);

                            syvelinIGui3dEveRowPulseProController component = CloneComponent();
                            component.SetValue(false);
                            eventGfx.AddComponent(component);
                            eventGfx.Update();
                        }
                    }
                };

                _timerGfx.onDayCallback += onDayCallback;
                // The same filler serves both the first display of a day and a rebuild.
                _timerGfx.onDayRebuildCallback += onDayCallback;

                // Adds a new event to the selected timer: the summary's seven day bits are kept
                // and 0x80 is set unless the summary is disabled, e.g. days 0x05 enabled becomes
                // 0x85. The new event is stored as the summary's user data so later edits and
                // removals can find it.
                _timerGfx.onCreateEventSummary += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        byte days = (byte)summary.maskDays;
                        days |= (byte)(summary.disable ? 0 : 0x80);
                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var evnt = timer.AddEvent(summary.hours, summary.minutes, 0, days, "1");
                        sender.SetEventUserData(summary, evnt);
                        _pulseNode.SetTimer(timer);
                    }
                };

                _timerGfx.onEventRemoveCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        // User data holds the timer event set when the summary was created or last
                        // edited; a summary without one is ignored.
                        var evnt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (evnt != null)
                        {
                            timer.RemoveEvent(evnt);
                            _pulseNode.SetTimer(timer);
                        }
                    }
                };

                // Edits replace the event instead of changing it: the old event is removed, a new
                // one is added from the editor's time and days, and the summary's user data is
                // pointed at the replacement. The enabled bit comes from the summary, not the
                // editor; e.g. editor days 0x03 with an enabled summary become 0x83.
                _timerGfx.onEventEditCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        int days = edit.maskDays;
                        if (summary.disable)
                        {
                            // ~(byte)0x80 widens to the int 0xFFFFFF7F, so only bit 7 is cleared
                            // and the day bits stay.
                            days &= ~(byte)0x80; 
                        }
                        else
                        {
                            days |= (byte)0x80;
                        }

                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var evnt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (evnt != null)
                        {
                            timer.RemoveEvent(evnt);
                            var evntNewProp = timer.AddEvent(edit.hours, edit.minutes, 0, (byte)days, "1");
                            sender.SetEventUserData(summary, evntNewProp);
                            _pulseNode.SetTimer(timer);
                        }
                    }
                };

                // Replaces the event with a new one carrying the same hour, minutes and day mask,
                // then pushes the timer to the node so the node receives it again.
                _timerGfx.onEventEditValueCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var evnt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (evnt != null)
                        {
                            byte hora = evnt.hour;
                            byte minutos = evnt.minutes;
                            byte dias = evnt.daysMask;

                            timer.RemoveEvent(evnt);
                            var evntNewValue = timer.AddEvent(hora, minutos, 0, (byte)dias, "1");
                            sender.SetEventUserData(summary, evntNewValue);
                            _pulseNode.SetTimer(timer);
                        }
                    }
                };

                // Toggling the enabled state rebuilds the event from the summary's own time and
                // days with bit 0x80 set or cleared, e.g. a disabled summary with days 0x41 gives
                // 0x41 and an enabled one gives 0xC1.
                _timerGfx.onEventStateCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        int days = summary.maskDays;
                        if (summary.disable)
                        {
                            days &= ~(byte)0x80;
                        }
                        else
                        {
                            days |= (byte)0x80;
                        }
                        var timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var evnt = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);


                        if (evnt != null)
                        {
                            timer.RemoveEvent(evnt);
                            var evntEnabled = timer.AddEvent(summary.hours, summary.minutes, (byte)0, (byte)days, "1");
                            sender.SetEventUserData(summary, evntEnabled);
                            _pulseNode.SetTimer(timer);
                        }
                    }
                };

                // Closing the panel drops the calendar-days handler first, then destroys the panel
                // and clears the field so onTimerChange and Destroy skip it.
                _timerGfx.onBackCallback = (syvelinIGui3dEveTimerProController sender) =>
                {
                    _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

                    UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };


                // Sends the selected calendar dates to the Timer plugin as a JSON array of
                // invariant-culture date strings under "days_set". Two dates build "[\"a\",\"b\","
                // and the trailing comma is trimmed to "[\"a\",\"b\"]"; with zero dates nothing is
                // trimmed and the result is "[]".
                _timerGfx.onCalendarDaysChangeCallback += (syvelinIGui3dEveTimerProController sender) =>
                {
                    DateTime[] days = sender.selectedDateInCalendar;
                    string json = "[";
                    foreach (var day in days)
                        json +=  "\"" + day.ToString(CultureInfo.InvariantCulture) + "\",";

                    if (days != null && days.Length > 0)
                        json = json.Substring(0, json.Length - 1);

                    json +=  "]";

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("days_set", json);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.Timer,
                        ELogicDataTunnelCommandType.Request,
                        msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                        _pulseNode.reference,
                        data
                        );
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                };

                // Create Event Summary
                syvelinIGui3dEventProController eventGfx = syvelin.Unity.Gui.System.CreateEvent();
                // Builds a day label string from the seven low mask bits, 0x01 as "MO" up to 0x40
                // as "SU", then hides the event editor.
                eventGfx.onBackCallback += (syvelinIGui3dEventProController senders) =>
                {
                    int days = senders.maskDays;
                    string diasCadena = string.Empty;
                    if ((days & 0x1) == 0x01)
                    {
                        // Lunes
                        diasCadena += "MO ";
                    }

                    if ((days & 0x02) == 0x02)
                    {   
                        // Martes
                        diasCadena += "TU ";
                    }

                    if ((days & 0x04) == 0x04)
                    {
                        // Miercoles
                        diasCadena += "WE ";
                    }

                    if ((days & 0x08) == 0x08)
                    {
                        // Jueves
                        diasCadena += "TH ";
                    }

                    if ((days & 0x10) == 0x10)
                    {
                        // Viernes
                        diasCadena += "FR ";
                    }

                    if ((days & 0x20) == 0x20)
                    {
                        // Sabado
                        diasCadena += "SA ";
                    }

                    if ((days & 0x40) == 0x40)
                    {
                        // Domingo
                        diasCadena += "SU ";
                    }

                    eventGfx.item.Show(false, true, 0);
                };

                eventGfx.onDeleteCallback += (syvelinIGui3dEventProController senders) =>
                {
                    eventGfx.item.Show(false, true, 0);
                };

                eventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                eventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // The event editor sits 0.1 nearer than the timer panel (z -1.1 with the panel at
                // -1), so it draws in front when shown.
                eventGfx.item.transform.localPosition = new Vector3(eventGfx.item.transform.localPosition.x, eventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                eventGfx.item.onScreenChangedCallback = (float w, float h) =>
                {
                    eventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    eventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    eventGfx.item.transform.localPosition = new Vector3(eventGfx.item.transform.localPosition.x, eventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };
                // Created hidden; the timer panel receives it through SetEventController and shows
                // it when an event is edited.
                eventGfx.item.isActive = false;

                _timerGfx.SetEventController(eventGfx);
                eventGfx.Update();

                // Bring to today
                _timerGfx.SelectToday();
                // Clears and redispatches events for the day chosen by SelectToday, so the filler
                // above runs for that day.
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();

                // Install handler for get current days in calendar
                _pulseNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
                // The handler is attached before the "days_get" request is sent, so the reply
                // cannot arrive unobserved.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("days_get", string.Empty);

                LogicDataTunnelProtocol protocol1 = new LogicDataTunnelProtocol(
                    ELogicDataTunnelPluginType.Timer,
                    ELogicDataTunnelCommandType.Request,
                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                    _pulseNode.reference,
                    parameters
                    );

                msUtility.logicDataTunnelManager().SendMessage(protocol1);
            
                break;
            case EEditMode.EditUI:

                // The edit controller is not kept in a field; only its remove callback is wired
                // here.
                editUIMVController editComponent = new editUIMVController(_pulseNode, _pulseGfx, true);

                // Removing detaches the node from its parent and asks the scene controller, if
                // any, to redraw the current node.
                editComponent.onRemoveClicked = (editUIMVController sender) => {
                    _pulseNode.parent.RemoveChild(_pulseNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_pulseNode);
                // The confirm bar marks this row as added; onChangeEditMode clears it on the next
                // mode change.
                _pulseGfx.baseItemRow.isConfirmActionBarVisible = true;
                break;
            case EEditMode.ForceTimer:

                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _forceTimerGfx.item.transparency = transparency;
                };

                _forceTimerGfx.item.layer = _pulseGfx.item.layer;

                _forceTimerGfx.label = _pulseGfx.baseItemRow.label;

                // Closing sends every row from the panel to the ForceTimer plugin under "set",
                // each stamped with this node's reference, then destroys the panel and detaches
                // its tunnel handler.
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    var datos = sender.GetData();

                    foreach (var item in datos)
                    {
                        item.ComponentID = _pulseNode.reference;
                    }

                    string json = ForceTimerModel.ToJSON(datos);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("set", json);

                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.ForceTimer,
                        ELogicDataTunnelCommandType.Request,
                        msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                        _pulseNode.reference,
                        parameters
                        );

                    msUtility.logicDataTunnelManager().SendMessage(protocol);

                    UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };

                // New rows carry start and end dates and a cloned pulse whose state mirrors the
                // node: checked only when the node value is 1.
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController evnt = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                    syvelinIGui3dEveRowPulseProController component = CloneComponent();
                    component.SetValue( _pulseNode.value == 1 ? true : false);
                                        
                    evnt.AddComponent(component);
                    evnt.Update();
                };

                // Subscribes before sending "get", so the ForceTimer reply reaches
                // onForceTimerLogicDataMessage and fills the list.
                _pulseNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;
                Dictionary<string, string> parameters1 = new Dictionary<string, string>();
                parameters1.Add("get", string.Empty);

                LogicDataTunnelProtocol protocol2 = new LogicDataTunnelProtocol(
                    ELogicDataTunnelPluginType.ForceTimer,
                    ELogicDataTunnelCommandType.Request,
                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                    _pulseNode.reference,
                    parameters1
                    );

                msUtility.logicDataTunnelManager().SendMessage(protocol2);

                break;
            // Same layout and flow as ForceTimer, but tied to the TimerCalendar plugin, with
            // start-date rows and cloned pulses that start unchecked.
            case EEditMode.TimerCalendar:

                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _forceTimerGfx.item.transparency = transparency;
                };

                _forceTimerGfx.item.layer = _pulseGfx.item.layer;

                _forceTimerGfx.label = _pulseGfx.baseItemRow.label;

                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    var datos = sender.GetData();

                    foreach (var item in datos)
                    {
                        item.ComponentID = _pulseNode.reference;
                    }
                
                    string json = ForceTimerModel.ToJSON(datos);

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("set", json);

                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.TimerCalendar,
                        ELogicDataTunnelCommandType.Request,
                        msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                        _pulseNode.reference,
                        parameters
                        );

                    msUtility.logicDataTunnelManager().SendMessage(protocol);

                    UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    // Detaches the TimerCalendar handler only after the "set" request has been
                    // sent and the panel is gone.
                    _pulseNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };

                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController evnt = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);

                    syvelinIGui3dEveRowPulseProController component = CloneComponent();
                    component.SetValue(false);

                    evnt.AddComponent(component);
                    evnt.Update();
                };

                _pulseNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;
                Dictionary<string, string> parameters2 = new Dictionary<string, string>();
                parameters2.Add("get", string.Empty);

                LogicDataTunnelProtocol protocol3 = new LogicDataTunnelProtocol(
                    ELogicDataTunnelPluginType.TimerCalendar,
                    ELogicDataTunnelCommandType.Request,
                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                    _pulseNode.reference,
                    parameters2
                    );

                msUtility.logicDataTunnelManager().SendMessage(protocol3);

                break;
        }
    }

    /// <summary>
    /// Handles timer changes reported by the node: Model changes are sent to _eve, while Eve
    /// changes rebuild the working copy of timers and refresh the open timer panel so it shows the
    /// new events.
    /// </summary>
    private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        _pulseGfx.baseItemRow.isTimed = _pulseNode.isTimed;

        if (_timerGfx != null)
        {
            // The timer panel's feedback bar follows whether the node is still waiting for a reply
            // about this timer.
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
        }

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchTimer(oTimer);
                break;
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                // Replaces the working copy, so panel callbacks that look up timers by index from
                // now on see the values from _eve.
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

    /// <summary>
    /// Builds a new pulse row with the same label, icon and checked state as this row, drawn
    /// without background in summary style, for use inside event and force-timer rows.
    /// </summary>
    private syvelinIGui3dEveRowPulseProController CloneComponent()
    {
        syvelinIGui3dEveRowPulseProController component = msFactory.CreatePulse(_pulseGfx.baseItemRow.label);
        component.SetIcon(_pulseGfx.GetIcon());
        component.SetValue(_pulseGfx.GetValue());
        component.baseItemRow.withoutBackground = true;
        component.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

        return component;
    }

    /// <summary>
    /// Each mode change first hides the confirm bar, then sets timer mode on the row: off for Info,
    /// Normal and Recording, on for the editing modes and Favorites.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        if (_pulseGfx != null)
        {
            _pulseGfx.baseItemRow.isConfirmActionBarVisible = false;
        }

        switch(mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_pulseGfx != null)
                {
                    _pulseGfx.isTimerMode = false;
                }

                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_pulseGfx != null)
                {
                    _pulseGfx.isTimerMode = true;
                }
                
                break;
            case EEditMode.Favorites:
                if (_pulseGfx != null)
                {
                    _pulseGfx.isTimerMode = true;
                    if(_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // In Favorites mode the confirm bar reappears when this node's reference
                        // is already in the current favorite node's list.
                        _pulseGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _pulseNode.reference).Count() > 0;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// True only while the node, the row and _eve are all set; cleared by Destroy.
    /// </summary>
    private bool isValid()
    {
        return (_pulseGfx != null && _eve != null && _pulseNode != null);
    }

    /// <summary>
    /// Reply handler for "days_get": only Eve-side tunnel changes are read, and only a Timer
    /// Response addressed to this node's reference is used. The Base64 payload is decoded and
    /// parsed as a JSON array of date strings, and the result goes to the open timer panel's
    /// calendar.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:

                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null)
                {
                    if (protocol.componentReference == _pulseNode.reference && protocol.plugin == ELogicDataTunnelPluginType.Timer && protocol.command == ELogicDataTunnelCommandType.Response)
                    {
                        if (protocol.parameters.ContainsKey("days_get"))
                        {
                            DateTime[] days = new DateTime[0];
                            
                            string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["days_get"]);
                            if (!string.IsNullOrEmpty(json))
                            {
                                var lista = syvelin.syvelinJson.ParseAsArray(json);
                                if (lista != null)
                                {
                                    foreach (string text in lista)
                                    {
                                        // The array grows by one per string; a string that fails
                                        // to parse leaves DateTime.MinValue in its slot instead of
                                        // being skipped.
                                        Array.Resize(ref days, days.Length + 1);
                                        DateTime.TryParse(
                                            text,
                                            CultureInfo.InvariantCulture,
                                            DateTimeStyles.None,
                                            out days[days.Length - 1]);
                                    }
                                }

                                if (_timerGfx != null)
                                {
                                    _timerGfx.selectedDateInCalendar = days;
                                }

                                syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                            }
                        }

                    }
                }

                break;
        }
    }

    /// <summary>
    /// Reply handler for the ForceTimer "get" request: it decodes the Base64 payload into
    /// ForceTimerModel items and, if the panel is still open, replaces its rows with one
    /// StartEndDate row per item, each with an unchecked cloned pulse.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:

                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null)
                {
                    if (protocol.componentReference == _pulseNode.reference && protocol.plugin == ELogicDataTunnelPluginType.ForceTimer && protocol.command == ELogicDataTunnelCommandType.Response)
                    {
                        if (protocol.parameters.ContainsKey("get"))
                        {
                            string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                        
                            var datos = ForceTimerModel.FromJSON(json);
                            syvelin.Console.WriteLine("DATA ARRIVED"); 
                        
                            if(_forceTimerGfx != null)
                            {
                                // The list is cleared first, so each reply fully replaces the rows
                                // instead of adding to them.
                                _forceTimerGfx.removeAllItemToList();

                                foreach (var item in datos)
                                {
                                    syvelinIGui3dEveRowForceTimerProController evnt = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                                    syvelinIGui3dEveRowPulseProController component = CloneComponent();
                                    component.SetValue(false);

                                    evnt.startDateTime = item.StartDate;
                                    evnt.endDateTime = item.EndDate;
                                    evnt.uiStyle = EForceTimerRowStyle.StartEndDate;

                                    evnt.AddComponent(component);
                                    evnt.Update();
                                }
                            }
                        }

                    }
                }

                break;
        }
    }

    /// <summary>
    /// Reply handler for the TimerCalendar "get" request; it matches on the TimerCalendar plugin
    /// and fills the shared panel in the same way as the ForceTimer handler.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Eve:

                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null)
                {
                    if (protocol.componentReference == _pulseNode.reference && protocol.plugin == ELogicDataTunnelPluginType.TimerCalendar && protocol.command == ELogicDataTunnelCommandType.Response)
                    {
                        if (protocol.parameters.ContainsKey("get"))
                        {
                            string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                        
                            var datos = ForceTimerModel.FromJSON(json);
                            syvelin.Console.WriteLine("DATA ARRIVED"); 
                        
                            if(_forceTimerGfx != null)
                            {
                                _forceTimerGfx.removeAllItemToList();

                                foreach (var item in datos)
                                {
                                    syvelinIGui3dEveRowForceTimerProController evnt = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                                    syvelinIGui3dEveRowPulseProController component = CloneComponent();
                                    component.SetValue(false);

                                    evnt.startDateTime = item.StartDate;
                                    evnt.endDateTime = item.EndDate;
                                    // Rows are created in StartEndDate style and then switched to
                                    // StartDate, matching rows added by hand in TimerCalendar
                                    // mode, while the end date read from the reply stays stored on
                                    // each row.
                                    evnt.uiStyle = EForceTimerRowStyle.StartDate;

                                    evnt.AddComponent(component);
                                    evnt.Update();
                                }
                            }
                        }

                    }
                }

                break;
        }
    }
}
