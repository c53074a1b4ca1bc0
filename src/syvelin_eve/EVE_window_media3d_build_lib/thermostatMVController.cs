/*
 * Connects a thermostat scene-graph node to a tuner row in the 3D GUI. A value set on the tuner is
 * written into the node, and node changes go one of two ways: changes flagged Model are sent out
 * through the client controller, and changes flagged Eve are shown on the row. A global edit-mode
 * event switches the row in and out of timer mode. A click on the row opens a screen chosen by the
 * current mode: a weekly timer editor, an edit UI, a favorite toggle, or a force-timer or
 * timer-calendar list. The weekly editor works on a local week-timer collection held in `timers`
 * and pushes each edited week timer back to the node with SetTimer. The list screens and the
 * calendar days are fetched over the scene's logic data tunnel, and their handlers must be
 * unsubscribed and their popups destroyed on back or in Destroy.
 */
using System;
using System.Linq;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity.Gui;
using UnityEngine;

/// <summary>
/// Subscribes to msUtility.onChangeEditMode and to three node events in its constructor, so Destroy
/// must be called to detach them before the controller is dropped.
/// </summary>
public class thermostatMVController : IBaseMVController {
    /// <summary>
    /// The thermostat node this row edits; it is the source of range, step, value and timers, and
    /// its reference filters tunnel messages.
    /// </summary>
    syvelin.Eden.SceneGraph.Thermostat	    _thermostatNode;
    /// <summary>
    /// Client controller that receives outgoing values and timers; isValid requires it to be
    /// non-null.
    /// </summary>
    syvelin.Eden.IEveClientController		_eve;
    /// <summary>
    /// The main tuner row; its range, step, digits and unit are copied by CloneComponent into every
    /// tuner shown inside timer popups.
    /// </summary>
    syvelinIGui3dEveRowTunerProController	_thermostatGfx;
    /// <summary>
    /// Set only while the weekly timer popup is open; the popup's back callback and Destroy destroy
    /// its GameObject and null this field, and other code checks it for null before touching the
    /// popup.
    /// </summary>
    syvelinIGui3dEveTimerProController		_timerGfx;
    /// <summary>
    /// Holds the popup for both ForceTimer and TimerCalendar modes; which tunnel handler was
    /// subscribed depends on the mode that created it, so Destroy removes both.
    /// </summary>
    syvelinIGui3dEveForceTimerProController _forceTimerGfx;
    /// <summary>
    /// Working copy of the node's week timers, built when the Timer editor opens and rebuilt on Eve
    /// timer changes; the editor callbacks look up a week timer in it by the popup's currentTimer
    /// index.
    /// </summary>
    syvelin.Eden.SceneWeekTimerCollection   timers;
    /// <summary>
    /// Optional scene controller; the Favorites and remove actions skip their calls on it when it
    /// is null.
    /// </summary>
    msSceneController                   _msSceneController;

    public thermostatMVController(syvelin.Eden.SceneGraph.Thermostat thermostatNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowTunerProController thermostathGfx, msSceneController msSceneController = null) {
        _thermostatNode = thermostatNode;
        _eve			= eve;
        _thermostatGfx	= thermostathGfx;
        _msSceneController = msSceneController;

        // The current edit mode is applied before subscribing, so the row starts in the right
        // timer mode and later mode changes arrive through the event.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += new msUtilityEvent(onChangeEditMode);

        // All row wiring needs both the node and the row; if either is null the controller only
        // tracks edit-mode changes.
        if (_thermostatNode != null && _thermostatGfx != null) {
            if (_thermostatNode.viewMode == EComponentGuiViewMode.KeepOpened)
                _thermostatGfx.keepOpen = true;

            _thermostatGfx.baseItemRow.boldText			   = _thermostatNode.boldText;
            _thermostatGfx.isFeedbackBarVisible			   = _thermostatNode.isWaitingResponse;
            _thermostatNode.onGuiBehaviourChangeCallback	+= onGuiBehaviourChangeCallback;
            _thermostatNode.onValueChangeCallback			+= onValueChangeCallback;

            _thermostatGfx.minValue		 = _thermostatNode.min;
            _thermostatGfx.maxValue		 = _thermostatNode.max;
            _thermostatGfx.increment	 = _thermostatNode.step;
            // The main row shows one digit, and the same 1 is passed to RoundWithStep for the
            // initial value below.
            _thermostatGfx.numberOfDigit = 1;

            // A node-supplied TextFormat takes the place of the unit string; without one the row
            // falls back to a Celsius unit. Both branches show the node's value rounded to its
            // step.
            if (_thermostatNode.TextFormat.Count > 0) {
                _thermostatGfx.TextFormat = msUtility.AsMSTextFormat(_thermostatNode.TextFormat);
                _thermostatGfx.SetValue(msUtility.RoundWithStep(_thermostatNode.value, _thermostatNode.step, 1));
            } else {
                _thermostatGfx.measurementUnit = "°C";
                _thermostatGfx.SetValue(msUtility.RoundWithStep(_thermostatNode.value, _thermostatNode.step, 1));
            }


            // User changes on the tuner are narrowed from the row's double to float and written
            // into the node.
            _thermostatGfx.onValueChangeCallback	+= delegate(syvelinIGui3dEveRowTunerProController sender) { _thermostatNode.SetValue((float)sender.GetValue()); };
            // A click on the row opens the screen for the current edit mode through
            // onBuildOptions.
            _thermostatGfx.onClickComponentCallback	+= onBuildOptions;

            _thermostatGfx.baseItemRow.isTimed  = _thermostatNode.isTimed;
            _thermostatNode.onTimerChangeCallback += onTimerChange;
            // Called last, after every handler above is attached, so any callbacks it raises find
            // them in place.
            _thermostatNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Thermostat    ThermostatNode     { get { return _thermostatNode; } }
    public syvelin.Eden.IEveClientController   Eve     { get { return _eve;	} }
    public syvelinIGui3dEveRowTunerProController ThermostatGfx    { get { return _thermostatGfx; } }
    public syvelinIGui3dBaseController           baseGfx          { get { return _thermostatGfx; } }
    /// <summary>
    /// Returns "-1" when no node is held, for example after Destroy.
    /// </summary>
    public String                            referenceID      { get { return (_thermostatNode != null) ? _thermostatNode.reference : "-1"; } }
    public syvelin.Eden.SceneGraph.Base          nodeBase         { get { return _thermostatNode; } }

    /// <summary>
    /// Detaches every subscription, closes any open popup, then drops the references; afterwards
    /// isValid is false, so value callbacks that still arrive are ignored.
    /// </summary>
    public void Destroy() {
        // A freshly created delegate removes the earlier one because delegate equality compares
        // target and method.
        msUtility.onChangeEditMode -= new msUtilityEvent(onChangeEditMode);
        if (_thermostatNode != null) {
            _thermostatNode.onValueChangeCallback			-= onValueChangeCallback;
            _thermostatNode.onGuiBehaviourChangeCallback	-= onGuiBehaviourChangeCallback;
            _thermostatNode.onTimerChangeCallback			-= onTimerChange;
        }

        if (_timerGfx != null) {
            // The calendar-days handler can only be removed through the node's scene, so it is
            // skipped when there is no node.
            if (_thermostatNode != null)
                _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            UnityEngine.GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

	    if (_forceTimerGfx != null) {
            // Both list handlers are removed because the popup may come from either ForceTimer or
            // TimerCalendar mode; removing a handler that was never added changes nothing.
            _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            UnityEngine.GameObject.Destroy(_forceTimerGfx.item.gameObject);
		    _forceTimerGfx = null;
	    }
        // The node reference is cleared only after the popups are closed, because the unsubscribe
        // calls above reach the tunnel through it.
        _eve			= null;
        _thermostatNode    = null;
        _thermostatGfx		= null;
    }

    /// <summary>
    /// Forwards the frame update to the row; it does nothing once Destroy has cleared the row.
    /// </summary>
    public void UpdatePresentation() {
        if (_thermostatGfx!=null)
            _thermostatGfx.Update();
    }

    /// <summary>
    /// Copies hide and disable flags from the sending node onto the row.
    /// </summary>
    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender) {
        _thermostatGfx.IsHide    = sender.isHide;
        _thermostatGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Routes a node value change by its origin. Model changes are dispatched through the client
    /// controller and the feedback bar is shown. Eve changes set the bar from the node's waiting
    /// state and show the new value rounded to the step with 6 as the last argument.
    /// </summary>
    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger) {
        if (!isValid())																		return;       
        
        // t is read only in the Eve branch.
        syvelin.Eden.SceneGraph.Thermostat  t = sender as syvelin.Eden.SceneGraph.Thermostat;

        // Other EChanger values are ignored.
        switch(eChanger) {
        case EChanger.Model: 
            _eve.DispatchNodeValue(sender);
            _thermostatGfx.isFeedbackBarVisible = true;
            break;

        case EChanger.Eve:
            _thermostatGfx.isFeedbackBarVisible = _thermostatNode.isWaitingResponse;
            _thermostatGfx.SetValue(msUtility.RoundWithStep(t.value, t.step, 6));
            break;
        }
    }

    /// <summary>
    /// Runs on a row click and switches on the edit mode at click time; modes without a case here
    /// do nothing.
    /// </summary>
    void onBuildOptions() {
        switch (msUtility.editMode) {
        case EEditMode.Timer:
            // The collection is rebuilt from the node each time the editor opens, so edits start
            // from the node's current timers.
            timers = new syvelin.Eden.SceneWeekTimerCollection(_thermostatNode.GetTimers());

            _timerGfx		= msFactory.CreateTimer("_timer_" + _thermostatGfx.baseItemRow.label);
            _timerGfx.item.size  = new UnityEngine.Vector3(msScreen.AppWidth , msScreen.AppHeight);
            _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
            // The popup sits at z -1.0, and the event editor created below is placed 0.1 further
            // along z from it.
            _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x,  _timerGfx.item.transform.localPosition.y,  -1.0f);

            // On a screen change the popup's size, alignment and z are applied again, the same
            // steps used when it was opened.
            _timerGfx.item.onScreenChangedCallback				   += delegate(float w, float h) { _timerGfx.item.size = new Vector3(msScreen.AppWidth , msScreen.AppHeight); _timerGfx.item.AlignToScreen(msScreen.AlignmentMode); _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x,  _timerGfx.item.transform.localPosition.y,  -1.0f); };
            _timerGfx.item.onLayerChangedCallback				   +=  delegate(GameObject Obj, int previousLayer) { _timerGfx.item.layer = Obj.layer; };
            _timerGfx.item.onTransparencyCallback				   +=  delegate(float transparency) { _timerGfx.item.transparency = transparency; };
            _timerGfx.item.layer								    = _thermostatGfx.item.layer;
            _timerGfx.label										    = _thermostatGfx.baseItemRow.label;

            // One tab is added per week-timer name, in the order returned, so tab index i matches
            // GetTimerWeekByIndex(i) on timers, and currentTimer 0 selects the first.
            String[] namesWeekTimers = _thermostatNode.GetTimers().GetAllTimersWeekNames();
            foreach (String item in namesWeekTimers) {
                _timerGfx.AddTimer(item);
            }

            _timerGfx.currentTimer = 0;

            // Fills the day view. For the selected week timer, each event matching the chosen day
            // mask gets a summary row, keeps its Event as user data so the edit and remove
            // callbacks can find it, and gets a cloned tuner showing the event's value. A negative
            // currentTimer means no tab is selected and nothing is added.
            syvelinGui3dEveTimerProControllerEvent onDayCallbackEvent = (sender) => {
                // reading day mask
                if (sender.currentTimer > -1) {
                    syvelin.Eden.SceneWeekTimer    timer     = timers.GetTimerWeekByIndex(sender.currentTimer);
                    System.Collections.Generic.List<syvelin.Eden.SceneWeekTimer.Event>	    events    = timer.GetEventsByDaysMask((byte)sender.currentDayMask);

                    for (int index = 0; index < events.Count; index++) {
                        syvelin.Eden.SceneWeekTimer.Event    _event    = events[index];
                        // Bit 0x80 of daysMask marks an enabled event, so the last argument is
                        // false when the bit is set. For example, mask 0x85 passes false and mask
                        // 0x05 passes true.
                        syvelinIGui3dEveEventSummaryProController summaryGfx = sender.AddEvent(_event.daysMask,  _event.hour, _event.minutes, ((_event.daysMask & 128) == 128) ? false : true);
                        sender.SetEventUserData(summaryGfx, _event);
                        // Event values are strings; new events are stored with "0", and this parse
                        // uses the current culture.
                        double tempValue = double.Parse(_event.value);

                        // The clone starts at the main row's value and is then set to the event's
                        // value.
                        syvelinIGui3dEveRowTunerProController tuner = CloneComponent();
                        tuner.SetValue(tempValue);

                        summaryGfx.AddComponent(tuner);
                        summaryGfx.Update();
                    }
                }
            };
            // The same handler serves both a day selection and a rebuild of the day view.
            _timerGfx.onDayCallback									+= onDayCallbackEvent;
            _timerGfx.onDayRebuildCallback							+= onDayCallbackEvent;
            _timerGfx.onCreateEventSummary	    				   += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                // creating summary event
                if (sender.currentTimer > -1) {
                    // Builds the stored mask from the summary's days plus the enabled bit. For
                    // example, days 0x05 enabled give 0x85, and the same days disabled stay 0x05.
                    byte maskGfx = (byte)summary.maskDays;
                    maskGfx |= (byte)((summary.disable) ? 0x00 : 0x80);

                    syvelin.Eden.SceneWeekTimer    timer   = timers.GetTimerWeekByIndex(sender.currentTimer);
                    // New events start at second 0 with value "0"; the whole week timer is then
                    // handed to the node with SetTimer.
                    syvelin.Eden.SceneWeekTimer.Event	    _event = timer.AddEvent(summary.hours,	summary.minutes, 0, maskGfx, "0");
                    sender.SetEventUserData(summary, _event);

                    _thermostatNode.SetTimer(timer);
                }
            };

            // Removes the event stored as the summary's user data and pushes the week timer to the
            // node; without a stored event nothing changes.
            _timerGfx.onEventRemoveCallback						   += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                // removing summary event
                if (sender.currentTimer > -1) {
                    syvelin.Eden.SceneWeekTimer    timer  = timers.GetTimerWeekByIndex(sender.currentTimer);
                    syvelin.Eden.SceneWeekTimer.Event	    _event = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                    // A summary with no Event user data is left alone.
                    if (_event != null) {
                        timer.RemoveEvent(_event);
                        _thermostatNode.SetTimer(timer);
                    }
                }
            };

            // Events are replaced rather than modified: the old Event is removed and a new one is
            // added with the edit screen's time and days and the old value. The summary's user
            // data is then pointed at the new Event so later callbacks still find it.
            _timerGfx.onEventEditCallback						   += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {
                // editing summary event
                if (sender.currentTimer > -1) {
                    // The enabled bit is forced from the summary's disable flag. For example, edit
                    // mask 0x83 with the summary disabled becomes 0x03, and mask 0x03 with the
                    // summary enabled becomes 0x83.
                    Int32 maskGfx = edit.maskDays;

                    if (summary.disable)
                        maskGfx = maskGfx & (~0x80);
                    else
                        maskGfx = maskGfx |  (0x80);


                    syvelin.Eden.SceneWeekTimer    timer  = timers.GetTimerWeekByIndex(sender.currentTimer);
                    syvelin.Eden.SceneWeekTimer.Event	    _event = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                    if (_event != null) {
                        // The value is read before RemoveEvent so it can be carried into the
                        // replacement.
                        String oldValue = _event.value;
                        timer.RemoveEvent(_event);
                        // Seconds are always written as 0 in this controller's AddEvent calls.
                        syvelin.Eden.SceneWeekTimer.Event _newEv = timer.AddEvent(edit.hours, edit.minutes, 0, (byte)maskGfx, oldValue);
                        sender.SetEventUserData(summary, _newEv);
                        _thermostatNode.SetTimer(timer);
                    }
                }
            };

            // Replaces the event with one that keeps its hour, minutes and mask but takes the
            // summary's new value string.
            _timerGfx.onEventEditValueCallback					   += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                // editing event value
                if (sender.currentTimer > -1) {
                    syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                    syvelin.Eden.SceneWeekTimer.Event _event = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);

                    if (_event != null) {
                        // Time and mask are copied out before the event is removed.
                        byte   _h   = _event.hour;
                        byte   _m   = _event.minutes;
                        byte   _msk = _event.daysMask;

                        timer.RemoveEvent(_event);
                        // The replacement's seconds are 0, whatever the old event held.
                        syvelin.Eden.SceneWeekTimer.Event _newEv = timer.AddEvent(_h, _m, 0, _msk, summary.GetValue());
                        sender.SetEventUserData(summary, _newEv);
                        _thermostatNode.SetTimer(timer);
                    }
                }
            };

            // Same replacement as the edit callback, but the time and days come from the summary
            // itself and only the enabled bit follows the summary's disable flag.
            _timerGfx.onEventStateCallback						   += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                // editing event state
                if (sender.currentTimer > -1) {
                    // Bit 0x80 is cleared when the summary is disabled and set otherwise, as in
                    // the edit callback.
                    Int32 maskGfx = summary.maskDays;

                    if (summary.disable)
                        maskGfx = maskGfx & (~0x80);
                    else
                        maskGfx = maskGfx |  (0x80);


                    syvelin.Eden.SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                    syvelin.Eden.SceneWeekTimer.Event _event = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                    if (_event != null) {
                        String oldValue = _event.value;
                        timer.RemoveEvent(_event);
                        syvelin.Eden.SceneWeekTimer.Event _newEv = timer.AddEvent(summary.hours, summary.minutes, 0, (byte)maskGfx, oldValue);
                        sender.SetEventUserData(summary, _newEv);
                        _thermostatNode.SetTimer(timer);
                    }
                }
            };


            // Assigned with = so it replaces any earlier back handler. It unsubscribes the
            // calendar handler, destroys the popup and nulls _timerGfx so that onTimerChange and
            // the calendar handler stop touching it.
            _timerGfx.onBackCallback								= delegate(syvelinIGui3dEveTimerProController sender) { 
                _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
			    UnityEngine.GameObject.Destroy(_timerGfx.item.gameObject);
                _timerGfx = null;
            };

            // Sends the calendar's selected dates as a "days_set" Timer request. The JSON array is
            // built by hand with dates written in the invariant culture, so two dates give
            // ["d1","d2"].
            _timerGfx.onCalendarDaysChangeCallback				   += delegate(syvelinIGui3dEveTimerProController sender) {
                DateTime[] selectedDays = sender.selectedDateInCalendar;
                string     selectedDaysAsJson = "[";
                foreach (DateTime item in selectedDays) {
                    selectedDaysAsJson += "\"" + item.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",";
                }

                // The trailing comma is cut only when at least one date was written, so no dates
                // give "[]".
                if (selectedDays != null && selectedDays.Length > 0)
                    selectedDaysAsJson = selectedDaysAsJson.Substring(0, selectedDaysAsJson.Length - 1);
                
                selectedDaysAsJson += "]";

                // The request also carries this instance's ID, the EVE logic ID and the node's
                // reference.
                System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("days_set", selectedDaysAsJson);

                LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
                                                                               ELogicDataTunnelCommandType.Request,
                                                                               msUtility.InstanceID(),
                                                                               LogicDataTunnelProtocol.EVELogicID,
                                                                               _thermostatNode.reference,
                                                                               dic);

                msUtility.logicDataTunnelManager().SendMessage(protocol);
            };

            // One event editor is created per opened timer popup and handed to it; its back and
            // delete actions only hide it, and it is not destroyed here.
            syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();

            oEventGfx.onBackCallback += delegate (syvelinIGui3dEventProController senders) {
                oEventGfx.item.Show(false, true, 0.0f, true);
            };

            oEventGfx.onDeleteCallback += delegate (syvelinIGui3dEventProController senders) {
                oEventGfx.item.Show(false, true, 0.0f, true);
            };

            oEventGfx.item.size = new UnityEngine.Vector3(msScreen.AppWidth, msScreen.AppHeight);
            oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
            oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
            oEventGfx.item.onScreenChangedCallback = delegate (float w, float h) { oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight); oEventGfx.item.AlignToScreen(msScreen.AlignmentMode); oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f); };
            // The editor starts inactive and is shown later through the timer popup.
            oEventGfx.item.isActive = false;

            // The editor is attached before the first dispatch of events.
            _timerGfx.SetEventController(oEventGfx);

            oEventGfx.Update();
            
            // Order matters: today is selected, the view is cleared, then events are dispatched
            // and drawn from the freshly built collection.
            _timerGfx.SelectToday();
            _timerGfx.RemoveAllEvents();
            _timerGfx.DispatchEvents();
            _timerGfx.Update();

            // The response handler is subscribed before the "days_get" request is sent, and it
            // fills the calendar when a matching reply arrives.
            _thermostatNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
            System.Collections.Generic.Dictionary<string, string> comunicationProto = new System.Collections.Generic.Dictionary<string, string>();
            comunicationProto.Add("days_get", String.Empty);

            LogicDataTunnelProtocol proto = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
                                                                        ELogicDataTunnelCommandType.Request,
                                                                        msUtility.InstanceID(),
                                                                        LogicDataTunnelProtocol.EVELogicID,
                                                                        _thermostatNode.reference,
                                                                        comunicationProto);
            msUtility.logicDataTunnelManager().SendMessage(proto);
            break;

        // The edit controller is created on each click in EditUI mode.
        case EEditMode.EditUI:
            editUIMVController editController = new editUIMVController(_thermostatNode, _thermostatGfx, true);
            // Removing detaches the node from its parent and refreshes the scene controller's
            // current node when there is one.
            editController.onRemoveClicked	= delegate(editUIMVController sender) {
                                   _thermostatNode.parent.RemoveChild(_thermostatNode);
                                   if(_msSceneController!=null)
                                       _msSceneController.RefreshCurrentNode();
                               };
            break;

        // Without a scene controller the click does nothing.
        case EEditMode.Favorites:
            if (_msSceneController == null) break;
            _msSceneController.AddFavoriteToCurrentNode(_thermostatNode);
             // The confirm bar stays visible until the next mode change clears it in
             // onChangeEditMode.
             _thermostatGfx.baseItemRow.isConfirmActionBarVisible = true;
            break;
            
        // Opens the force-timer list: its back action saves all rows and closes the popup, adding
        // a row creates a start-and-end-date row with a tuner, and the saved list is requested
        // with "get".
        case EEditMode.ForceTimer:
            _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
            _forceTimerGfx.item.size =  new UnityEngine.Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
            _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);

            _forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {_forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight); _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode); _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f); };
            _forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer) { _forceTimerGfx.item.layer = Obj.layer; };
            _forceTimerGfx.item.onTransparencyCallback += delegate(float transparency) { _forceTimerGfx.item.transparency = transparency; };
            _forceTimerGfx.item.layer = _thermostatGfx.item.layer;
            _forceTimerGfx.label = _thermostatGfx.baseItemRow.label;

            // On back, every row is stamped with the node's reference and the list is sent as JSON
            // under "set" with plugin ForceTimer; the popup is then destroyed and its tunnel
            // handler removed.
            _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                System.Collections.Generic.List<ForceTimerModel> forceTimers = sender.GetData();

                // The component ID is written into each model before serialization so the saved
                // entries refer to this node.
                foreach(ForceTimerModel item in forceTimers) 
                    item.ComponentID = _thermostatNode.reference; 

                string											 JSONValue = ForceTimerModel.ToJSON(forceTimers);
                System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("set", JSONValue);

                LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                               ELogicDataTunnelCommandType.Request,
                                                                               msUtility.InstanceID(),
                                                                               LogicDataTunnelProtocol.EVELogicID,
                                                                               _thermostatNode.reference,
                                                                               dic);

                msUtility.logicDataTunnelManager().SendMessage(protocol);
                UnityEngine.GameObject.Destroy(_forceTimerGfx.item.gameObject);
                _forceTimerGfx = null;
                _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            };

            // New rows use the start-and-end-date style and a tuner set to the node's current
            // value.
            _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) { 
	            syvelinIGui3dEveRowForceTimerProController item  = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
	            syvelinIGui3dEveRowTunerProController	   tuner = CloneComponent();
                tuner.SetValue(_thermostatNode.value);
	            item.AddComponent(tuner);
	            item.Update();

            } ;

            // Subscribed before the "get" request so the reply can rebuild the list.
            _thermostatNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;
            System.Collections.Generic.Dictionary<string, string> comm = new System.Collections.Generic.Dictionary<string, string>();
            comm.Add("get", String.Empty);

            LogicDataTunnelProtocol prot = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _thermostatNode.reference,
                                                                       comm);
            msUtility.logicDataTunnelManager().SendMessage(prot); 
            break;
            
        // Same flow as ForceTimer but with plugin TimerCalendar, start-date-only rows and
        // onTimerCalendarLogicDataMessage as the handler.
        case EEditMode.TimerCalendar:
            _forceTimerGfx          = msFactory.CreateForceTimer("_timerCalendar");
            _forceTimerGfx.item.size =  new UnityEngine.Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
            _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);

            _forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) { _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight); _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode); _forceTimerGfx.item.transform.localPosition = new Vector3( _forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);}; 
            _forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer) { _forceTimerGfx.item.layer = Obj.layer; };
            _forceTimerGfx.item.onTransparencyCallback += delegate(float transparency) { _forceTimerGfx.item.transparency = transparency; };
            _forceTimerGfx.item.layer = _thermostatGfx.item.layer;
            _forceTimerGfx.label = _thermostatGfx.baseItemRow.label;

            // Saves under "set" with plugin TimerCalendar, then destroys the popup and removes the
            // timer-calendar handler.
            _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                System.Collections.Generic.List<ForceTimerModel> forceTimers = sender.GetData();
                foreach (ForceTimerModel item in forceTimers)
                    item.ComponentID = _thermostatNode.reference;

                string JSONValue = ForceTimerModel.ToJSON(forceTimers);

                System.Collections.Generic.Dictionary<string, string> dic_tcl = new System.Collections.Generic.Dictionary<string, string>();
                dic_tcl.Add("set", JSONValue);
                LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                               ELogicDataTunnelCommandType.Request,
                                                                               msUtility.InstanceID(),
                                                                               LogicDataTunnelProtocol.EVELogicID,
                                                                               _thermostatNode.reference,
				                                                                dic_tcl);


                msUtility.logicDataTunnelManager().SendMessage(protocol);
                UnityEngine.GameObject.Destroy(_forceTimerGfx.item.gameObject);
                _forceTimerGfx = null;
                _thermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            };

            // New rows here use the start-date-only style.
            _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                syvelinIGui3dEveRowForceTimerProController item = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                syvelinIGui3dEveRowTunerProController	   tuner = CloneComponent();
                tuner.SetValue(_thermostatNode.value);
                item.AddComponent(tuner);
                item.Update();
            };

            // The reply to this "get" request is handled by onTimerCalendarLogicDataMessage.
            _thermostatNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;
            System.Collections.Generic.Dictionary<string, string> command = new System.Collections.Generic.Dictionary<string, string>();
            command.Add("get", String.Empty);

            LogicDataTunnelProtocol p = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _thermostatNode.reference,
                                                                       command);
            msUtility.logicDataTunnelManager().SendMessage(p); 
            break;
        }
    }

    /// <summary>
    /// Handles a node timer change. Model changes are dispatched through the client controller, and
    /// Eve changes rebuild `timers` from the node and redraw an open editor. The timed flag and the
    /// editor's feedback bar are refreshed in both cases.
    /// </summary>
    void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, EChanger eChanger) {
        // The timed flag is refreshed whatever the origin of the change.
        _thermostatGfx.baseItemRow.isTimed = _thermostatNode.isTimed;
        if (_timerGfx != null)
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);

        // Other EChanger values only get the refresh above.
        switch (eChanger) {
        case EChanger.Model:	_eve.DispatchTimer(oTimer);
            break;

        case EChanger.Eve:
            // The copy is replaced, so Event objects stored as summary user data before this point
            // belong to the old collection; the redraw below creates new summaries from the new
            // one.
            timers = new syvelin.Eden.SceneWeekTimerCollection(sender.GetTimers());
            if (_timerGfx != null) {
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();
            }
            break;
        }
    }

    /// <summary>
    /// Builds a tuner matching the main row's label, range, step, digits and unit, styled as a
    /// borderless summary timer row, for use inside timer and list popups.
    /// </summary>
    syvelinIGui3dEveRowTunerProController CloneComponent() {
        System.String i_label = _thermostatGfx.baseItemRow.label;
        syvelinIGui3dEveRowTunerProController temp = msFactory.CreateTuner(i_label);
        temp.increment = this._thermostatGfx.increment;
        temp.maxValue = this._thermostatGfx.maxValue;
        temp.minValue = this._thermostatGfx.minValue;
        temp.numberOfDigit = this._thermostatGfx.numberOfDigit;
        temp.measurementUnit = this._thermostatGfx.measurementUnit;
        // The numeric pad is placed at z -2.0, beyond the popups at -1.0 and the event editor at
        // -1.1.
        temp.zHeigthNumericPad = -2.0f;
        // Starts at the main row's current value; callers overwrite it when they have a stored
        // value.
        temp.SetValue(_thermostatGfx.GetValue());
        temp.baseItemRow.withoutBackground = true;
        temp.isTimerRow = true;
        temp.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
        return temp;
    }

    /// <summary>
    /// Called once by the constructor and then on every global mode change. It always hides the
    /// confirm bar first and then sets timer mode for the new mode; modes not listed keep the
    /// previous timer mode.
    /// </summary>
    void onChangeEditMode(EEditMode mode) {
        // The row is checked for null in every branch because this also runs after Destroy clears
        // it.
        if(_thermostatGfx!=null)
            _thermostatGfx.baseItemRow.isConfirmActionBarVisible = false;
            
        // Info, Normal and Recording turn timer mode off; Timer, EditUI, ForceTimer, TimerCalendar
        // and Favorites turn it on.
        switch (mode) {
        case EEditMode.Info:
            if (_thermostatGfx != null)
                this._thermostatGfx.isTimerMode = false;
            break;
        case EEditMode.Normal:
            if (_thermostatGfx != null)
                this._thermostatGfx.isTimerMode = false;
            break;
        case EEditMode.Recording:
            if (_thermostatGfx != null)
                this._thermostatGfx.isTimerMode = false;
            break;

        case EEditMode.Timer:
        case EEditMode.EditUI:
	    case EEditMode.ForceTimer:
	    case EEditMode.TimerCalendar:
            if (_thermostatGfx != null)
                this._thermostatGfx.isTimerMode = true;
            break;
            
        // In Favorites mode the confirm bar shows whether this node's reference is already in the
        // current favorite list.
        case EEditMode.Favorites:
            if (_thermostatGfx != null) {
                _thermostatGfx.isTimerMode = true;

                // Each link of the chain is checked for null; if any is null the bar stays hidden.
                if(_msSceneController!=null&&_msSceneController.currentFavoriteNode!=null&&_msSceneController.currentFavoriteNode.favoriteList!=null)
                    _thermostatGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x=>x.reference == _thermostatNode.reference).Count() > 0;
            }
            break;
        }
    }

    /// <summary>
    /// True only while the row, the client controller and the node are all held, which is no longer
    /// the case after Destroy.
    /// </summary>
    Boolean isValid() { return (_thermostatGfx != null) && (_eve != null) && (_thermostatNode != null); }

    /// <summary>
    /// Tunnel handler for the calendar-days reply. The tunnel is shared, so each change is parsed
    /// and accepted only when it carries this node's reference, plugin Timer, command Response and
    /// a "days_get" key.
    /// </summary>
    void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger) {
        switch (eChanger) {
        case EChanger.Eve:
            // The message is read from the tunnel's current json and parsed with this instance's
            // ID.
            LogicDataTunnelProtocol talk = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

            // Messages meant for other components or other requests pass silently.
            if ((talk != null) &&
                (talk.componentReference == _thermostatNode.reference) &&
                (talk.plugin == ELogicDataTunnelPluginType.Timer) &&
                (talk.command == ELogicDataTunnelCommandType.Response) &&
                (talk.parameters.ContainsKey("days_get"))
                ) {
                DateTime[] values = new DateTime[0];
                // The payload is base64-decoded into a JSON array of date strings; an empty decode
                // leaves the calendar untouched.
                string tmpValues = LogicDataTunnelProtocol.DecodeBase64(talk.parameters["days_get"]);

                if (!String.IsNullOrEmpty(tmpValues)) {
                    System.Collections.Generic.List<object> days = syvelin.syvelinJson.ParseAsArray(tmpValues);
                    if (days != null) {
                        foreach (string item in days) {
                            Array.Resize(ref values, values.Length + 1);
                            // The array grows by one per string. A string that fails the
                            // invariant-culture parse leaves DateTime.MinValue in its slot, so
                            // three strings always give three dates.
                            DateTime.TryParse(item, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out values[values.Length - 1]);
                        }
                    }
                    // The dates are applied only while the timer popup is open.
                    if (_timerGfx != null) {
                        _timerGfx.selectedDateInCalendar = values;
                    }

                    syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                }
            }
            break;
        }
    }

    /// <summary>
    /// Tunnel handler for the force-timer "get" reply, filtered by node reference, plugin
    /// ForceTimer, command Response and key. It decodes base64 JSON into models and, if the popup
    /// is still open, replaces every row with one start-and-end-date row per model.
    /// </summary>
    void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger) {
        switch (eChanger) {
        case EChanger.Eve:
            LogicDataTunnelProtocol talk = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

            if ((talk != null) &&
                (talk.componentReference == _thermostatNode.reference) &&
                (talk.plugin == ELogicDataTunnelPluginType.ForceTimer) &&
                (talk.command == ELogicDataTunnelCommandType.Response) &&
                (talk.parameters.ContainsKey("get"))){
                // The list is decoded and parsed even when the popup has been closed; only the
                // rebuild below needs the popup.
                String tmpValue = LogicDataTunnelProtocol.DecodeBase64(talk.parameters["get"]);

                // Each model gives its start date, end date and value string to one row.
                System.Collections.Generic.List<ForceTimerModel> forceTimers	= ForceTimerModel.FromJSON(tmpValue);
                syvelin.Console.WriteLine("DATA ARRIVED");

                // Existing rows are cleared first, so a repeated reply replaces the list rather
                // than appending to it.
                if(_forceTimerGfx!=null){
                    _forceTimerGfx.removeAllItemToList();

                    foreach (ForceTimerModel item in forceTimers) {
                        syvelinIGui3dEveRowForceTimerProController data	 = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                        syvelinIGui3dEveRowTunerProController	   tuner = CloneComponent();

                        // The tuner is set only when the value parses as a float with the current
                        // culture; otherwise it keeps the main row's value from CloneComponent.
                        float temp_value = float.MinValue;
                        if (float.TryParse(item.Value, out temp_value) == true)
                            tuner.SetValue(temp_value);

                        data.startDateTime = item.StartDate;
                        data.endDateTime 	= item.EndDate;
                        data.uiStyle = EForceTimerRowStyle.StartEndDate;
                        data.AddComponent(tuner);
                        data.Update();
                    }
                }
            }


            break;
        }
    }


    /// <summary>
    /// Same as onForceTimerLogicDataMessage but accepts plugin TimerCalendar and shows each row in
    /// the start-date-only style.
    /// </summary>
    void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger) {
        switch (eChanger) {
        case EChanger.Eve:
            LogicDataTunnelProtocol talk = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

            if ((talk != null) &&
                (talk.componentReference == _thermostatNode.reference) &&
                (talk.plugin == ELogicDataTunnelPluginType.TimerCalendar) &&
                (talk.command == ELogicDataTunnelCommandType.Response) &&
                (talk.parameters.ContainsKey("get"))){
                String tmpValue = LogicDataTunnelProtocol.DecodeBase64(talk.parameters["get"]);

                // Timer-calendar entries use the same model and JSON format as force timers.
                System.Collections.Generic.List<ForceTimerModel> forceTimers	= ForceTimerModel.FromJSON(tmpValue);
                syvelin.Console.WriteLine("DATA ARRIVED");

                if (_forceTimerGfx != null) {
                    _forceTimerGfx.removeAllItemToList();

                    foreach (ForceTimerModel item in forceTimers) {
	                    syvelinIGui3dEveRowForceTimerProController data	 = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
	                    syvelinIGui3dEveRowTunerProController	   tuner = CloneComponent();

		                float temp_value = float.MinValue;
		                if (float.TryParse(item.Value, out temp_value) == true)
			                tuner.SetValue(temp_value);

	                    data.startDateTime = item.StartDate;
	                    data.endDateTime 	= item.EndDate;
                        // Rows are created in the start-and-end-date style and then switched to
                        // start-date only, matching rows added through the TimerCalendar add
                        // callback.
                        data.uiStyle = EForceTimerRowStyle.StartDate;
	                    data.AddComponent(tuner);
                        data.Update();
                    }
                }

            }


            break;
        }
    }


}
