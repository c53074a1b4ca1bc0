/*
 * Binds one switch node of the scene graph to its 3D switch row, keeping the node value, the row's
 * on/off state and a client controller in step in both directions. The constructor wires the node,
 * the row and the global edit-mode event to handlers, and Destroy must be called to remove those
 * handlers and any open panels. Clicking the row opens a tool chosen by the current edit mode: a
 * weekly timer panel, a UI editor, a force-timer or timer-calendar list, or a favorites action.
 * Timer data moves as Request messages through the logic data tunnel, and the replies come back as
 * Response messages on the scene's tunnel callback.
 */
using System;
using System.Collections.Generic;
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using System.Linq;

using UnityEngine;

/// <summary>
/// Change direction is carried by EChanger: Model means the change came from this side and is sent
/// on through the client controller, while Eve means the change arrived from the client side and
/// only the graphics are refreshed.
/// </summary>
public class switchMVController : IBaseMVController
{
    /// <summary>
    /// Null after Destroy; most handlers below read it without checking, so they must not run after
    /// teardown.
    /// </summary>
    private Switch _switchNode = null;
    public Switch SwitchNode
    {
        get { return _switchNode; }
    }
    /// <summary>
    /// Receives node values and timers to send whenever the change originates locally
    /// (EChanger.Model).
    /// </summary>
    private IEveClientController _eve = null;
    public IEveClientController Eve
    {
        get { return _eve; }
    }
    /// <summary>
    /// The visible row; every panel label and cloned summary switch copies its label, icons and
    /// layer.
    /// </summary>
    private syvelinIGui3dEveRowSwitchProController _switchGfx = null;
    public syvelinIGui3dEveRowSwitchProController SwitchGfx
    {
        get { return _switchGfx; }
    }

    /// <summary>
    /// The same row seen through its base controller type.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get { return (syvelinIGui3dBaseController)_switchGfx; }
    }

    /// <summary>
    /// Falls back to "-1" when no node is bound, so callers always get a string.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_switchNode != null) return _switchNode.reference;
            return "-1";
        }
    }




    /// <summary>
    /// Exposes the bound switch as the scene-graph base node.
    /// </summary>
    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _switchNode; } }

    /// <summary>
    /// Snapshot of the node's week timers, rebuilt when the timer panel opens and on each Eve timer
    /// change; the event callbacks index it by the panel's currentTimer.
    /// </summary>
    private SceneWeekTimerCollection timers = null;
    /// <summary>
    /// Non-null only while the weekly timer panel is open; onBackCallback and Destroy clear it.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx = null;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar modes, since only one of those panels is open at
    /// a time through this field.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;

    /// <summary>
    /// Optional; without it EditUI removal skips the refresh and Favorites mode does nothing.
    /// </summary>
    private msSceneController _msSceneController = null;

    /// <summary>
    /// Any argument may be null; when the node or the row is null only the edit-mode subscription
    /// is made and no binding happens.
    /// </summary>
    public switchMVController(Switch switchNode, IEveClientController eve, syvelinIGui3dEveRowSwitchProController switchGfx,msSceneController sceneController = null)
    {
        _switchNode = switchNode;
        _eve = eve;
        _switchGfx = switchGfx;
        _msSceneController = sceneController;		

        // Applies the current edit mode at once, then follows later changes through the global
        // event.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;
        
        if (_switchNode != null && _switchGfx != null)
        {
            _switchGfx.baseItemRow.boldText = _switchNode.boldText;
            _switchNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _switchNode.onValueChangeCallback += onValueChangeCallback;
            // Overflow scale for the row, with no z component given.
            _switchGfx.baseItemRow.overflowScale = new Vector3(0.8f, 1);

            // Restores the feedback bar if the node is still waiting for an answer to an earlier
            // send.
            _switchGfx.isFeedbackBarVisible = _switchNode.isWaitingResponse;

            

            // Only 0 and 1 are mapped; any other value leaves the row at whatever state it already
            // has.
            if (switchNode.value == 0)
            {
                _switchGfx.SetValue(false);
            }
            else if (switchNode.value == 1)
            {
                _switchGfx.SetValue(true);
            }

            // One-to-one copy of the node's switch mode into the graphics enum; a mode outside
            // these three cases is not copied.
            switch (_switchNode.switchMode)
            {
                case ESwitchMode.Normal:
                    _switchGfx.switchMode = EGfxSwitchMode.Normal;
                    break;

                case ESwitchMode.SendOnlyOff:
                    _switchGfx.switchMode = EGfxSwitchMode.SendOnlyOff;
                    break;

                case ESwitchMode.SendOnlyOn:
                    _switchGfx.switchMode = EGfxSwitchMode.SendOnlyOn;
                    break;
            }

            // User toggles write 1 or 0 back into the node, which then reaches
            // onValueChangeCallback as a Model change and is sent to the client.
            _switchGfx.onValueChangeCallback += delegate (syvelinIGui3dEveRowSwitchProController sender)
            {
                bool val = sender.GetValue();
                if (val == true)
                {
                    _switchNode.SetValue(1);
                }
                else
                {
                    _switchNode.SetValue(0);
                }
            };                       

            // Row clicks go to onBuildOptions, which acts by the edit mode in force at click time.
            _switchGfx.onClickComponentCallback += onBuildOptions;
            _switchNode.onTimerChangeCallback += onTimerChange;
            // Computes hide and disable state now so onGuiBehaviourChangeCallback can apply it,
            // since that handler was subscribed above.
            _switchNode.ComputeGuiBehaviour();
            _switchGfx.baseItemRow.isTimed = _switchNode.isTimed;
        }
    }

    /// <summary>
    /// Undoes the subscriptions made here and in onBuildOptions, destroys any open panel and drops
    /// the references; any exception is only logged.
    /// </summary>
    public void Destroy()
    {
        try
        {
            msUtility.onChangeEditMode -= onChangeEditMode;
            if (_switchNode != null)
            {
                _switchNode.onValueChangeCallback -= onValueChangeCallback;
                _switchNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
                _switchNode.onTimerChangeCallback -= onTimerChange;

            }
            // The weekly panel listens for calendar-day replies, so that tunnel handler is removed
            // with it.
            if(_timerGfx!=null)
            {
                _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
                GameObject.Destroy(_timerGfx.item.gameObject);
                _timerGfx = null;
            }
            // Both force-timer handlers are removed because this field may hold either the
            // ForceTimer or the TimerCalendar panel.
            if (_forceTimerGfx != null)
            {
                _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                
                GameObject.Destroy(_forceTimerGfx.item.gameObject);
                _forceTimerGfx = null;
            }
            _eve = null;
            _switchNode = null;
            _switchGfx = null;
        }
        catch (Exception err)
        {
            Debug.Log(err.Message);
        }
    }

    /// <summary>
    /// Called from outside each frame or tick; does nothing once the row is released.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_switchGfx != null)
        {
            _switchGfx.Update();
        }
    }

    /// <summary>
    /// Mirrors the node's hide and disable flags onto the row.
    /// </summary>
    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _switchGfx.IsHide = sender.isHide;
        _switchGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes are forwarded to the client and show the feedback bar; Eve changes only redraw
    /// the row.
    /// </summary>
    private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        // Skips the event once Destroy has cleared any of the three references.
        if (isValid() == false) return;
        Switch sender_switch = sender as Switch;

        switch (eChanger)
        {
            // The bar stays visible until a later Eve change reports isWaitingResponse as false.
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _switchGfx.isFeedbackBarVisible = true;
                break;

            // As in the constructor, only values 0 and 1 move the row; other values leave it
            // unchanged.
            case EChanger.Eve:
                _switchGfx.isFeedbackBarVisible = _switchNode.isWaitingResponse;
                if (sender_switch.value == 0)
                {
                    _switchGfx.SetValue(false);
                }
                else if (sender_switch.value == 1)
                {
                    _switchGfx.SetValue(true);
                }

                break;
        }
    }

    /// <summary>
    /// Runs on a row click and builds the tool for the active edit mode; modes not listed here do
    /// nothing.
    /// </summary>
    private void onBuildOptions()
    {
        
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                // Fresh copy of the node's timers; all edits made through the panel's callbacks
                // work on this copy and are pushed back with SetTimer.
                timers = new SceneWeekTimerCollection(_switchNode.GetTimers());
                // The panel is named after the row label so each switch gets its own timer object.
                _timerGfx = msFactory.CreateTimer("_timer_" + _switchGfx.baseItemRow.label);
                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);                
                // Fills the app screen at z -1 and re-applies size, alignment and z whenever the
                // screen changes.
                _timerGfx.item.onScreenChangedCallback += delegate (float w, float h)
                {
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
                };
                // Keeps the panel on the same layer and transparency as the object that raised the
                // change.
                _timerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer)
                {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += delegate (float transparency)
                {
                    _timerGfx.item.transparency = transparency;
                };

                // Starts on the same layer as the row that opened it.
                _timerGfx.item.layer = _switchGfx.item.layer;
                _timerGfx.label = _switchGfx.baseItemRow.label;

                // One panel entry per week timer, in the order the node returns them, so a panel
                // index equals an index into timers.
                string[] timersNames = _switchNode.GetTimers().GetAllTimersWeekNames();
                foreach (string timer in timersNames)
                {
                    _timerGfx.AddTimer(timer);
                }
                // Selects the first week timer by default.
                _timerGfx.currentTimer = 0;

                // Shared handler for day selection and day rebuild: draws one summary row per
                // event of the selected timer that matches the selected day mask.
                syvelinGui3dEveTimerProControllerEvent electedTimerCallback = delegate (syvelinIGui3dEveTimerProController sender)
                {
                    if (sender.currentTimer > -1)
                    {
                        SceneWeekTimer currentTimer = timers.GetTimerWeekByIndex(sender.currentTimer);


                        // The panel's day mask is narrowed to a byte, so only its low eight bits
                        // take part in the match.
                        List<SceneWeekTimer.Event> events = currentTimer.GetEventsByDaysMask((byte)sender.currentDayMask);

                        for (int i = 0; i < events.Count; i++)
                        {                            
                            SceneWeekTimer.Event _event = events[i];                                                        
                            // Bit 0x80 of the stored mask marks an enabled event, so the last
                            // argument is false when the bit is set; for example mask 0x85 gives
                            // false, mask 0x05 gives true.
                            syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(_event.daysMask, _event.hour, _event.minutes, ((_event.daysMask&0x80)==0x80 ? false : true)); 
                            sender.SetEventUserData(summary, _event);                            
                            // The event value is text; 0 shows the summary switch off and any
                            // other number shows it on.
                            byte val = byte.Parse(_event.value);         
                            syvelinIGui3dEveRowSwitchProController slotComp = CloneComponent();
                            if (val == 0)
                            {
                                slotComp.SetValue(false);
                            }
                            else
                            {
                                slotComp.SetValue(true);
                            }
                            summary.AddComponent(slotComp);
                            summary.Update();
                        }                       

                    }
                };

                // Both day events draw through the same handler, so a rebuild looks the same as a
                // fresh day pick.
                _timerGfx.onDayCallback += electedTimerCallback;
                _timerGfx.onDayRebuildCallback += electedTimerCallback;

                // Create, remove, edit, value and state changes each rewrite the week timer in
                // timers and push it to the node.
                _timerGfx.onCreateEventSummary += _createEventSummaryCallback;
                _timerGfx.onEventRemoveCallback += _removeCurrentSummaryCallback;
                _timerGfx.onEventEditCallback += _editCurrentCallback;
                _timerGfx.onEventEditValueCallback += _editValueCurrentCallback;
                _timerGfx.onEventStateCallback += _editStateForCurrentCallback;
                // Assigned with = rather than +=, so it replaces any previous back handler;
                // closing drops the calendar reply handler and destroys the panel.
                _timerGfx.onBackCallback = delegate (syvelinIGui3dEveTimerProController sender)
                {
                    _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
                    GameObject.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };

                // Sends the selected calendar dates to the Timer plugin as a JSON array of
                // invariant-culture strings under days_set.
                _timerGfx.onCalendarDaysChangeCallback += delegate (syvelinIGui3dEveTimerProController sender)
                {
                    System.DateTime[] days = sender.selectedDateInCalendar;
                    // Each date is added with a trailing comma, which is cut after the loop; with
                    // dates d1 and d2 the result is ["d1","d2"], and with none it is [].
                    string daysJsonString = "[";
                    foreach (System.DateTime today in days)
                    {
                        daysJsonString += ("\"" + today.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",");
                    }
                    if(days != null && days.Length > 0)
                        daysJsonString = daysJsonString.Substring(0, daysJsonString.Length - 1);
                    daysJsonString += "]";
                    Dictionary<string, string> pluginParam = new Dictionary<string, string>();
                    pluginParam.Add("days_set", daysJsonString);
                    // Request from this instance to the logic with EVELogicID, keyed by the switch
                    // reference so the reply can be matched.
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request,
                                                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                    _switchNode.reference, pluginParam);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                };

                // One event editor is built per opened panel and handed to it; back and delete
                // only hide the editor, they do not destroy it.
                syvelinIGui3dEventProController eventGfx = syvelin.Unity.Gui.System.CreateEvent();
                eventGfx.useSunriseSunsetOption = msUtility.isSunriseSunsetPresent;
                eventGfx.onBackCallback += delegate (syvelinIGui3dEventProController senders)
                {
                    eventGfx.item.Show(false, true, 0f, true);
                };
                eventGfx.onDeleteCallback += delegate (syvelinIGui3dEventProController senders)
                {
                    eventGfx.item.Show(false, true, 0f, true);
                };
                eventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                eventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Placed 0.1 below the timer panel's z, and kept there after screen changes, so
                // its depth stays relative to the panel.
                eventGfx.item.transform.localPosition = new Vector3(eventGfx.item.transform.localPosition.x, eventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                eventGfx.item.onScreenChangedCallback = delegate (float w, float h)
                {
                    eventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    eventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    eventGfx.item.transform.localPosition = new Vector3(eventGfx.item.transform.localPosition.x, eventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };
                // Starts inactive until the timer panel shows it.
                eventGfx.item.isActive = false;
                _timerGfx.SetEventController(eventGfx);
                eventGfx.Update();

                // Selects today, clears any events and redraws before the stored calendar days are
                // asked for.
                _timerGfx.SelectToday();
                
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();
                // Subscribes before sending the days_get request so the reply handler is already
                // in place.
                _switchNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
                Dictionary<string, string> pluginParam2 = new Dictionary<string, string>();
                pluginParam2.Add("days_get", string.Empty);
                LogicDataTunnelProtocol protocol2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request,
                                                msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                _switchNode.reference, pluginParam2);
                msUtility.logicDataTunnelManager().SendMessage(protocol2);
                break;
            // Opens the UI editor on this row; removal takes the node out of its parent and then
            // asks the scene controller to redraw.
            case EEditMode.EditUI:
                
                editUIMVController edit = new editUIMVController(_switchNode,_switchGfx,true);
                edit.onRemoveClicked = delegate (editUIMVController sender)
                {
                    
                    _switchNode.parent.RemoveChild(_switchNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                    
                };
                break;
            // Force-timer list: rows with start and end dates, loaded by a get request and saved
            // by a set request when the user goes back.
            case EEditMode.ForceTimer:
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                _forceTimerGfx.item.onScreenChangedCallback += delegate (float w, float h)
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                };
                _forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer)
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
                {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _switchGfx.item.layer;
                _forceTimerGfx.label = _switchGfx.baseItemRow.label;
                

                // On back, stamps each model with this switch's reference, sends the list as JSON
                // under set, destroys the panel and drops only the force-timer reply handler.
                _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
                {
                    List<ForceTimerModel> li = sender.GetData();
                    foreach (ForceTimerModel t in li)
                    {
                        t.ComponentID = _switchNode.reference;
                    }
                    string value = ForceTimerModel.ToJSON(li);
                    Dictionary<string, string> pluginParam = new Dictionary<string, string>();
                    pluginParam.Add("set", value);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request,
                                                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                    _switchNode.reference, pluginParam);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };

                // A new row gets a cloned switch preset to the node's value: 1 shows on, any other
                // value off.
                _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
                {
                    syvelinIGui3dEveRowForceTimerProController rowforcetimer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowSwitchProController eComponent = CloneComponent();
                    eComponent.SetValue(_switchNode.value == 1 ? true : false);
                    rowforcetimer.AddComponent(eComponent);
                    rowforcetimer.Update();
                };
                // Subscribes before sending get, so the reply can fill the list.
                _switchNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

                // The get parameter carries an empty string; the reply is handled by
                // onForceTimerLogicDataMessage.
                Dictionary<string, string> pluginParamForceTimerGET = new Dictionary<string, string>();
                pluginParamForceTimerGET.Add("get", string.Empty);
                LogicDataTunnelProtocol protocolForceTimerGET = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request,
                                                        msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                        _switchNode.reference, pluginParamForceTimerGET);
                msUtility.logicDataTunnelManager().SendMessage(protocolForceTimerGET);
                
                break;
            // Same flow as ForceTimer but on the TimerCalendar plugin, with start-date rows and
            // its own reply handler.
            case EEditMode.TimerCalendar:
                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                _forceTimerGfx.item.onScreenChangedCallback += delegate (float w, float h)
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                };
                _forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer)
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
                {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _switchGfx.item.layer;
                _forceTimerGfx.label = _switchGfx.baseItemRow.label;


                _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
                {
                    List<ForceTimerModel> li = sender.GetData();
                    foreach (ForceTimerModel t in li)
                    {
                        t.ComponentID = _switchNode.reference;
                    }
                    string value = ForceTimerModel.ToJSON(li);
                    Dictionary<string, string> pluginParam = new Dictionary<string, string>();
                    pluginParam.Add("set", value);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request,
                                                    msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                    _switchNode.reference, pluginParam);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _switchNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };

                // Rows added here use the StartDate style, unlike the StartEndDate rows of the
                // force-timer list.
                _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
                {
                    syvelinIGui3dEveRowForceTimerProController rowforcetimer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    syvelinIGui3dEveRowSwitchProController eComponent = CloneComponent();
                    eComponent.SetValue(_switchNode.value == 1 ? true : false);
                    rowforcetimer.AddComponent(eComponent);
                    rowforcetimer.Update();
                };
                // Matched by onTimerCalendarLogicDataMessage, which checks for the TimerCalendar
                // plugin.
                _switchNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

                Dictionary<string, string> pluginParamForceTimerGET2 = new Dictionary<string, string>();
                pluginParamForceTimerGET2.Add("get", string.Empty);
                LogicDataTunnelProtocol protocolForceTimerGET2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request,
                                                        msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID,
                                                        _switchNode.reference, pluginParamForceTimerGET2);
                msUtility.logicDataTunnelManager().SendMessage(protocolForceTimerGET2);

                break;
            // Adds this node to the scene controller's current favorite node and shows the confirm
            // bar; without a scene controller nothing happens.
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_switchNode);
                    _switchGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }

    }

    



    /// <summary>
    /// Runs when the node's timers change: refreshes the timed marker and the panel's feedback bar,
    /// then sends or redraws by change direction.
    /// </summary>
    private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, SceneWeekTimer oTimer, EChanger eChanger)
    {
        _switchGfx.baseItemRow.isTimed = _switchNode.isTimed;
        if(_timerGfx!=null)
        {
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
        }
        

        // Model sends the changed week timer to the client; Eve replaces the local timers snapshot
        // and redraws any open panel.
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchTimer(oTimer);

                break;

            // Rebuilding timers here means later panel edits start from the client's version, not
            // from the copy taken when the panel opened.
            case EChanger.Eve:
                timers = new SceneWeekTimerCollection(sender.GetTimers());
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
    /// Builds a compact copy of the row for use inside event summaries and force-timer rows: same
    /// label, first two icons and current value, without background and in summary style.
    /// </summary>
    private syvelinIGui3dEveRowSwitchProController CloneComponent()
    {   
        syvelinIGui3dEveRowSwitchProController switchPro = msFactory.CreateSwitch(_switchGfx.baseItemRow.label);
        // Reads icons at index 0 and 1, so the row's icon array must hold at least two entries.
        switchPro.SetIcon(_switchGfx.GetIcons()[0], _switchGfx.GetIcons()[1]);
        switchPro.SetValue(_switchGfx.GetValue());
        switchPro.baseItemRow.withoutBackground = true;
        switchPro.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
        return switchPro;
    }


    /// <summary>
    /// Hides the confirm bar on every mode change, then sets timer mode off for Info, Normal and
    /// Recording and on for the editing modes.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        if (_switchGfx != null) _switchGfx.baseItemRow.isConfirmActionBarVisible = false;
        switch (mode)
        {
            case EEditMode.Info:
                if (_switchGfx != null) _switchGfx.isTimerMode = false;
                break;

            case EEditMode.Normal:
                if (_switchGfx != null) _switchGfx.isTimerMode = false;
                break;

            case EEditMode.Recording:
                if (_switchGfx != null) _switchGfx.isTimerMode = false;
                break;
            case EEditMode.Timer:
                if (_switchGfx != null) _switchGfx.isTimerMode = true;
                break;

            case EEditMode.EditUI:
                if (_switchGfx != null) _switchGfx.isTimerMode = true;
                break;
            case EEditMode.ForceTimer:
                if (_switchGfx != null) _switchGfx.isTimerMode = true;
                break;
            case EEditMode.TimerCalendar:
                if (_switchGfx != null) _switchGfx.isTimerMode = true;
                break;
            // In Favorites mode the confirm bar shows again only if the current favorite list
            // already holds an entry with this switch's reference.
            case EEditMode.Favorites:
                if (_switchGfx != null)
                {
                    _switchGfx.isTimerMode = true;
                    if(_msSceneController!=null && _msSceneController.currentFavoriteNode!=null && _msSceneController.currentFavoriteNode.favoriteList!=null)
                    {
                        _switchGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _switchNode.reference).Count() > 0;
                    }
                    
                }
                break;
        }
    }
    /// <summary>
    /// True only while the row, the client controller and the node are all still bound.
    /// </summary>
    private bool isValid()
    {
        return _switchGfx != null && _eve != null && _switchNode != null;
    }

    /// <summary>
    /// Adds a new event to the selected week timer from a freshly created summary, with value "0",
    /// and pushes the timer to the node.
    /// </summary>
    private void _createEventSummaryCallback(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
    {
        if (sender.currentTimer > -1)
        {
            // Only the low eight bits of the summary's day mask are kept.
            byte daysmask = (byte)summary.maskDays;
            // Sets bit 0x80 when the summary is enabled; days 0x05 become 0x85 when enabled and
            // stay 0x05 when disabled.
            daysmask = (byte)(daysmask | ( summary.disable ? 0x00 : 0x80 ));
            SceneWeekTimer currentWeekTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
            // The third argument is fixed at 0 and the new event always starts with value "0".
            SceneWeekTimer.Event e = currentWeekTimer.AddEvent((byte)(summary.hours), (byte)(summary.minutes), 0, daysmask, "0");
            // Ties the summary to its event so later remove and edit callbacks can find it.
            sender.SetEventUserData(summary, e);
            _switchNode.SetTimer(currentWeekTimer);
        }
    }

    /// <summary>
    /// Removes the event tied to the summary and pushes the timer; a summary without user data is
    /// ignored.
    /// </summary>
    private void _removeCurrentSummaryCallback(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
    {
        if (sender.currentTimer > -1)
        {
            SceneWeekTimer currentWeekTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
            SceneWeekTimer.Event e = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
            if (e != null)
            {
                currentWeekTimer.RemoveEvent(e);
                _switchNode.SetTimer(currentWeekTimer);
            }

        }
    }

    /// <summary>
    /// Applies an edit from the event editor: the old event is removed and a new one added with the
    /// editor's hour, minute and days, keeping the old value.
    /// </summary>
    private void _editCurrentCallback(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary)
    {
        if (sender.currentTimer > -1)
        {
            // Days come from the editor, while the enabled bit 0x80 still follows the summary's
            // disable flag.
            int maskdays = edit.maskDays;
            if (summary.disable)
            {
                // unchecked((int)~0x80) is 0xFFFFFF7F, so only bit 7 is cleared; for example 0x85
                // becomes 0x05.
                maskdays = maskdays & unchecked((int)~0x80);
            }
            else
            {
                maskdays = maskdays | 0x80;
            }
            SceneWeekTimer currentWeekTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
            SceneWeekTimer.Event e = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
            if (e != null)
            {
                // Value is saved before removal and carried to the replacement event.
                string val = e.value;
                currentWeekTimer.RemoveEvent(e);
                SceneWeekTimer.Event new_even = currentWeekTimer.AddEvent((byte)(edit.hours), (byte)(edit.minutes), 0, (byte)maskdays,val);
                sender.SetEventUserData(summary, new_even);
                _switchNode.SetTimer(currentWeekTimer);
            }
        }
    }
    /// <summary>
    /// Changes only an event's value: hour, minutes and mask are copied from the old event and the
    /// value is taken from the summary's switch.
    /// </summary>
    private void _editValueCurrentCallback(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
    {
        if (sender.currentTimer > -1)
        {
            SceneWeekTimer currentWeekTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
            SceneWeekTimer.Event e = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
            if (e != null)
            {

                // Copied before RemoveEvent so the replacement keeps the same time and days.
                byte hour = e.hour;
                byte minutes = e.minutes;
                byte daysmaks = e.daysMask;

                currentWeekTimer.RemoveEvent(e);

                SceneWeekTimer.Event new_even = currentWeekTimer.AddEvent(hour, minutes, 0, daysmaks, summary.GetValue());
                sender.SetEventUserData(summary, new_even);
                _switchNode.SetTimer(currentWeekTimer);
            }
        }
    }
    /// <summary>
    /// Toggles an event between enabled and disabled by rewriting bit 0x80 from the summary's
    /// disable flag, keeping time, days and value.
    /// </summary>
    private void _editStateForCurrentCallback(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
    {
        if (sender.currentTimer > -1)
        {
            // Unlike the edit callback, the days here come from the summary itself.
            int maskdays = summary.maskDays;
            if (summary.disable)
            {
                maskdays = maskdays & unchecked((int)~0x80);
            }
            else
            {
                maskdays = maskdays | 0x80;
            }
            SceneWeekTimer currentWeekTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
            SceneWeekTimer.Event e = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
            if (e != null)
            {
                string val = e.value;
                currentWeekTimer.RemoveEvent(e);
                SceneWeekTimer.Event new_even = currentWeekTimer.AddEvent((byte)(summary.hours), (byte)(summary.minutes), 0, (byte)maskdays, val);
                sender.SetEventUserData(summary, new_even);
                _switchNode.SetTimer(currentWeekTimer);
            }
        }
    }


    #region Timer Calendar
    /// <summary>
    /// Fills the force-timer list from a get reply; Model changes are ignored.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger)
    {
        
        switch (eChanger)
        {
            case EChanger.Model:
                break;

            case EChanger.Eve:
                // Decodes the tunnel's current JSON for this instance; a null result is skipped.
                LogicDataTunnelProtocol receivedPackaged = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                // Handles only Response messages of the ForceTimer plugin addressed to this
                // switch.
                if (receivedPackaged != null && receivedPackaged.componentReference == _switchNode.reference && receivedPackaged.plugin == ELogicDataTunnelPluginType.ForceTimer && receivedPackaged.command == ELogicDataTunnelCommandType.Response)
                {
                    if (receivedPackaged.parameters.ContainsKey("get"))
                    {
                        // The get payload is Base64 text holding a JSON list of force-timer
                        // models.
                        string json = LogicDataTunnelProtocol.DecodeBase64(receivedPackaged.parameters["get"]);
                        List<ForceTimerModel> li = ForceTimerModel.FromJSON(json);
                        syvelin.Console.WriteLine("DATA ARRIVED");
                        if (_forceTimerGfx != null)
                        {
                            _forceTimerGfx.removeAllItemToList();
                            foreach (ForceTimerModel item in li)
                            {
                                syvelinIGui3dEveRowForceTimerProController rowforcetimer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                syvelinIGui3dEveRowSwitchProController switchRow = CloneComponent();
                                // Only the value "1" shows the row's switch on; any other value
                                // shows it off.
                                switchRow.SetValue(item.Value == "1" ? true : false);                                
                                rowforcetimer.startDateTime = item.StartDate;
                                rowforcetimer.endDateTime = item.EndDate;
                                rowforcetimer.uiStyle = EForceTimerRowStyle.StartEndDate;
                                rowforcetimer.AddComponent(switchRow);
                                rowforcetimer.Update();
                            }
                        }
                    }
                }
                

                break;
        }
    }
    /// <summary>
    /// Same as onForceTimerLogicDataMessage but for TimerCalendar replies.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger)
    {

        switch (eChanger)
        {
            case EChanger.Model:
                break;

            case EChanger.Eve:
                LogicDataTunnelProtocol receivedPackaged = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (receivedPackaged != null && receivedPackaged.componentReference == _switchNode.reference && receivedPackaged.plugin == ELogicDataTunnelPluginType.TimerCalendar && receivedPackaged.command == ELogicDataTunnelCommandType.Response)
                {
                    if (receivedPackaged.parameters.ContainsKey("get"))
                    {
                        string json = LogicDataTunnelProtocol.DecodeBase64(receivedPackaged.parameters["get"]);
                        List<ForceTimerModel> li = ForceTimerModel.FromJSON(json);
                        syvelin.Console.WriteLine("DATA ARRIVED");
                        if (_forceTimerGfx != null)
                        {
                            _forceTimerGfx.removeAllItemToList();
                            foreach (ForceTimerModel item in li)
                            {
                                // Rows are created with the StartEndDate style and then switched
                                // to StartDate below, after both dates are set.
                                syvelinIGui3dEveRowForceTimerProController rowforcetimer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                syvelinIGui3dEveRowSwitchProController switchRow = CloneComponent();
                                switchRow.SetValue(item.Value == "1" ? true : false);
                                rowforcetimer.startDateTime = item.StartDate;
                                rowforcetimer.endDateTime = item.EndDate;
                                // Shows only the start date for timer-calendar rows.
                                rowforcetimer.uiStyle = EForceTimerRowStyle.StartDate;
                                rowforcetimer.AddComponent(switchRow);
                                rowforcetimer.Update();
                            }
                        }
                    }
                }


                break;
        }
    }


    /// <summary>
    /// Loads the calendar days stored for this switch into the open timer panel from a Timer
    /// days_get reply.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger)
    {

        switch (eChanger)
        {
            case EChanger.Model:
                break;

            case EChanger.Eve:
                LogicDataTunnelProtocol receivedPackaged = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (receivedPackaged != null && receivedPackaged.componentReference == _switchNode.reference && receivedPackaged.plugin == ELogicDataTunnelPluginType.Timer && receivedPackaged.command == ELogicDataTunnelCommandType.Response)
                {
                    if (receivedPackaged.parameters.ContainsKey("days_get"))
                    {
                        // Starts empty so a reply with an empty list still clears the panel's
                        // selection.
                        System.DateTime[] days = new System.DateTime[0];
                        string json = LogicDataTunnelProtocol.DecodeBase64(receivedPackaged.parameters["days_get"]);
                        if(!string.IsNullOrEmpty(json))
                        {
                            // Each array item is read as a string; the array grows by one slot per
                            // item.
                            List<object> li = syvelin.syvelinJson.ParseAsArray(json);
                            if (li != null)
                            {
                                foreach (string item in li)
                                {
                                    System.Array.Resize(ref days, days.Length + 1);
                                    // Parses with the invariant culture, matching the format used
                                    // when days are sent; a string that fails to parse leaves
                                    // DateTime.MinValue in its slot.
                                    System.DateTime.TryParse(item, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out days[days.Length - 1]);
                                }
                            }

                            if (_timerGfx != null)
                            {
                                // Applied only while the timer panel is still open; otherwise the
                                // parsed days are dropped.
                                _timerGfx.selectedDateInCalendar = days;
                            }

                            syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                        }
                        
                    }
                }


                break;
        }
    }
   
   
    
    #endregion
}
