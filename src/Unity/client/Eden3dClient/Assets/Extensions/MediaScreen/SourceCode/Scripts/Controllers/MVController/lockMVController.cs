/*
 * Binds one lock node of the scene graph to a 3D lock row widget and keeps the two in step in both
 * directions. The constructor copies the node's bold text, name, password mode, password and value
 * onto the row and subscribes to node, password and edit-mode events; later changes flow through
 * onValueChangeCallback, onTimerChange, onPasswordChange and onGuiBehaviourChangeCallback.
 * Clicking the row calls onBuildOptions, which, depending on the global edit mode, opens a weekly
 * timer editor, opens the edit UI, adds a favorite, or opens a force-timer or timer-calendar list.
 * Those panels talk to the Eve logic over the scene's logic data tunnel: a response handler is
 * attached before each request is sent, and it filters replies by component reference, plugin and
 * command. Destroy must be called to detach every subscription and close any open panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using syvelin.Eden;
using syvelin.Unity.Gui;

/// <summary>
/// Implements IBaseMVController for lock nodes; one instance serves one row from its constructor
/// until Destroy.
/// </summary>
public class lockMVController : IBaseMVController {

    #region Members

	/// <summary>
	/// The model node; set to null by Destroy, which makes isValid return false.
	/// </summary>
	private syvelin.Eden.SceneGraph.Lock _lockNode;
	/// <summary>
	/// Receives the changes made on this side, through DispatchNodeValue for values and
	/// DispatchTimer for timers.
	/// </summary>
	private syvelin.Eden.IEveClientController _eve;
	private syvelinIGui3dEveRowLockProController _lockGfx;
	/// <summary>
	/// Weekly timer editor panel; non-null only while the panel opened in Timer edit mode is
	/// showing.
	/// </summary>
	private syvelinIGui3dEveTimerProController _timerGfx;
	/// <summary>
	/// Panel shared by the ForceTimer and TimerCalendar modes; non-null only while one of them is
	/// showing.
	/// </summary>
	private syvelinIGui3dEveForceTimerProController _forceTimerGfx;
    /// <summary>
    /// Working copy of the node's week timers that the timer editor lambdas read from; rebuilt when
    /// the panel opens and whenever Eve changes a timer.
    /// </summary>
    private syvelin.Eden.SceneWeekTimerCollection timers;
    /// <summary>
    /// Optional; when it is null, adding favorites, the refresh after removal and the favorite
    /// confirm bar are all skipped.
    /// </summary>
    private msSceneController _msSceneController;

    #endregion

    #region Public Methods
	/// <summary>
	/// Only the edit mode handler is attached unconditionally; everything else needs both lockNode
	/// and lockGfx, so with either one null the row is left unwired.
	/// </summary>
	public lockMVController(syvelin.Eden.SceneGraph.Lock lockNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowLockProController lockGfx, msSceneController msSceneController = null) {
		_lockNode = lockNode;
		_eve = eve;
		_lockGfx = lockGfx;
        _msSceneController = msSceneController;
        // Applied once before subscribing, so the row starts in whatever mode is already active.
        onChangeEditMode( msUtility.editMode );
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_lockNode != null && _lockGfx != null) {
            _lockGfx.baseItemRow.boldText = _lockNode.boldText;
            // Shows the feedback bar if the node is still waiting for a reply to an earlier
            // change.
            _lockGfx.isFeedbackBarVisible = _lockNode.isWaitingResponse;
            _lockGfx.baseItemRow.isTimed = _lockNode.isTimed;
            _lockGfx.text.text = _lockNode.name;
            _lockGfx.text.Update();
            // Unknown falls back to Always, so an unrecognised request mode asks for the password
            // every time.
            switch (_lockNode.passwordRequest) {
                case syvelin.Eden.SceneGraph.ELockPasswordRequest.Activation: _lockGfx.passwordMode = ELockRequestPasswordMode.Activation; break;
                case syvelin.Eden.SceneGraph.ELockPasswordRequest.Always: _lockGfx.passwordMode = ELockRequestPasswordMode.Always; break;
                case syvelin.Eden.SceneGraph.ELockPasswordRequest.Unknown: _lockGfx.passwordMode = ELockRequestPasswordMode.Always; break;
                case syvelin.Eden.SceneGraph.ELockPasswordRequest.Deactivation: _lockGfx.passwordMode = ELockRequestPasswordMode.Deactivation; break;
            }
            // A static password reaches the row as an MD5 hash, while a dynamic password value is
            // handed over as it is and is then followed through onPasswordChange.
            if (_lockNode.dynamicPassword == null) {
                _lockGfx.password = msUtility.CalculateMD5Hash( _lockNode.password );
            }
            else if (_lockNode.dynamicPassword.infoValue != null && !string.IsNullOrEmpty(_lockNode.dynamicPassword.infoValue.value)) {
                _lockNode.dynamicPassword.infoValue.onValueChangeCallback += onPasswordChange;
                _lockGfx.password = _lockNode.dynamicPassword.infoValue.value;
            }
            else {
                // Dynamic password with no value yet: it still listens for a value if the info
                // exists, and meanwhile the row uses the hash of a fixed default string.
                if (_lockNode.dynamicPassword.infoValue != null)
                    _lockNode.dynamicPassword.infoValue.onValueChangeCallback += onPasswordChange;
                _lockGfx.password = msUtility.CalculateMD5Hash( "0000" );
            }
			// Row toggles are written to the node as 1 for on and 0 for off; a change the node
			// then reports as Model-sourced is forwarded to Eve in onValueChangeCallback.
			_lockGfx.onValueChangeCallback += (syvelinIGui3dEveRowLockProController sender) => {
				if (sender.GetValue()) {
                    _lockNode.SetValue((byte)1);
				} else {
					_lockNode.SetValue((byte)0);
				}
			};
			_lockGfx.onClickComponentCallback += onBuildOptions;
			// Only 0 and 1 are mapped; any other node value leaves the row's state as it is.
			if (_lockNode.value == 0) {
				_lockGfx.SetValue(false);
			} else if (_lockNode.value == 1) {
				_lockGfx.SetValue(true);
			}
            _lockNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _lockNode.onValueChangeCallback += onValueChangeCallback;
            _lockNode.onTimerChangeCallback += onTimerChange;
            // Called after the handlers are attached, so any behaviour callback raised here
            // already updates the row's hide and disable state.
            _lockNode.ComputeGuiBehaviour();
		}
	}

    public syvelin.Eden.SceneGraph.Lock LockNode {
        get {
            return _lockNode;
        }
    }

	public syvelin.Eden.IEveClientController Eve {
		get {
			return _eve;
		}
	}

	public syvelinIGui3dEveRowLockProController LockGfx {
		get {
			return _lockGfx;
		}
	}

    public syvelinIGui3dBaseController baseGfx {
        get {
            return _lockGfx;
        }
    }

    /// <summary>
    /// Returns "-1" when no node is bound, for example after Destroy.
    /// </summary>
    public string referenceID {
        get {
            if (_lockNode != null)
                return _lockNode.reference;
            else
                return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase {
        get {
            return _lockNode;
        }
    }

	/// <summary>
	/// Undoes every subscription made by the constructor and by the option panels and closes any
	/// open panel; afterwards isValid is false, so a late value callback is ignored.
	/// </summary>
	public void Destroy() {
        msUtility.onChangeEditMode -= onChangeEditMode;
		if (_lockNode != null) {
			_lockNode.onValueChangeCallback -= onValueChangeCallback;
            _lockNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _lockNode.onTimerChangeCallback -= onTimerChange;
            if(_lockNode.dynamicPassword != null && _lockNode.dynamicPassword.infoValue != null)
                _lockNode.dynamicPassword.infoValue.onValueChangeCallback -= onPasswordChange;
        }
        if (_timerGfx != null) {
            _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }
        // Both tunnel handlers are removed because the panel may have been opened by either
        // ForceTimer or TimerCalendar mode; removing a delegate that was never added has no
        // effect.
        if (_forceTimerGfx != null) {
            _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }
        _eve = null;
		_lockNode = null;
		_lockGfx = null;
	}

    public void UpdatePresentation() {
        if (_lockGfx != null) {
            _lockGfx.Update();
        }
    }

    /// <summary>
    /// Mirrors the node's hidden and disabled flags onto the row.
    /// </summary>
    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender) {
        _lockGfx.IsHide = sender.isHide;
        _lockGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model marks a change made on this side: it is sent to Eve and the feedback bar is shown
    /// until a reply arrives. Eve marks a change that came back: the bar then follows
    /// isWaitingResponse, and the row takes the value, again for 0 and 1 only.
    /// </summary>
    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger) {
		if( !isValid() ) return;
		syvelin.Eden.SceneGraph.Lock oLock = sender as syvelin.Eden.SceneGraph.Lock;
		
		switch( eChanger ) {
			case syvelin.Eden.SceneGraph.EChanger.Model:
				_eve.DispatchNodeValue( sender );
				_lockGfx.isFeedbackBarVisible = true;
			break;
			
			case syvelin.Eden.SceneGraph.EChanger.Eve:
                _lockGfx.isFeedbackBarVisible = oLock.isWaitingResponse;
				if (oLock.value == 0) {
					_lockGfx.SetValue(false);
				} else if (oLock.value == 1) {
					_lockGfx.SetValue(true);
				}
			break;
		}
	}
	/// <summary>
	/// Runs when the row is clicked. What it opens depends on the global edit mode at that moment;
	/// modes not listed do nothing.
	/// </summary>
	private void onBuildOptions() {
		switch(msUtility.editMode) {
            case EEditMode.Timer:
                // Takes a fresh working copy of the node's week timers. The editor lambdas below
                // look up timer weeks in it by the panel's currentTimer index.
                timers = new syvelin.Eden.SceneWeekTimerCollection(_lockNode.GetTimers());
                _timerGfx = msFactory.CreateTimer("_timer_" + _lockGfx.baseItemRow.label);
                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Placed at z -1; the event editor below is set relative to this depth.
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
                _timerGfx.item.onScreenChangedCallback += (float w, float h) => {
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
                };
                // Keeps the panel on the same layer and transparency as reported by its item's
                // events, starting from the row's layer.
                _timerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) => {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += (float transparency) => {
                    _timerGfx.item.transparency = transparency;
                };
                _timerGfx.item.layer = _lockGfx.item.layer;
                _timerGfx.label = _lockGfx.baseItemRow.label;
                var labelsNames = _lockNode.GetTimers().GetAllTimersWeekNames();
                // Adds one selectable timer per week name, and the first one is selected.
                foreach (var labelName in labelsNames) {
                    _timerGfx.AddTimer(labelName);
                }
                _timerGfx.currentTimer = 0;
                // Fills the selected day with summaries. Each event matching the current day mask
                // becomes a summary bound to that event as user data, with a cloned lock component
                // showing the event's value (0 off, anything else on). Bit 128 of daysMask is the
                // enabled flag, and the last AddEvent argument is true when it is clear: mask 129
                // (bit 0 plus 128) gives false, and mask 1 gives true.
                syvelinGui3dEveTimerProControllerEvent onDayChange = (syvelinIGui3dEveTimerProController sender) => {
                    if (sender.currentTimer > -1) {
                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var dayEvents = timerWeek.GetEventsByDaysMask((byte)sender.currentDayMask);
                        for (int i = 0; i < dayEvents.Count; i++) {
                            var dayEvent = dayEvents[i];
                            var summary = sender.AddEvent(dayEvent.daysMask, dayEvent.hour, dayEvent.minutes, (dayEvent.daysMask & 128) != 128);
                            sender.SetEventUserData(summary, dayEvent);
                            // byte.Parse throws on a value that is not a number from 0 to 255.
                            var value = byte.Parse(dayEvent.value);
                            var component = CloneComponent();
                            if (value == 0) {
                                component.SetValue(false);
                            } else {
                                component.SetValue(true);
                            }
                            summary.AddComponent(component);
                            summary.Update();
                        }
                    }
                };
                // The same builder runs both on day selection and on a rebuild request.
                _timerGfx.onDayCallback += onDayChange;
                _timerGfx.onDayRebuildCallback += onDayChange;

                // A new summary becomes a new event with value "0". Its mask is the summary's day
                // mask plus 128 when it is not disabled, so maskDays 3, enabled, gives 131. The
                // summary is bound to the returned event, and the whole week is written back
                // through SetTimer.
                _timerGfx.onCreateEventSummary += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) => {
                    if (sender.currentTimer > -1) {
                        var day = (byte)summary.maskDays;
                        day |= (byte)(summary.disable == false ? 128 : 0);

                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);

                        var eventModel = timerWeek.AddEvent(summary.hours, summary.minutes, 0, day, "0");
                        sender.SetEventUserData(summary, eventModel);
                        _lockNode.SetTimer(timerWeek);
                    }
                };
                // Removal needs the event bound to the summary; summaries without user data are
                // ignored.
                _timerGfx.onEventRemoveCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) => {
                    if (sender.currentTimer > -1) {
                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var data = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (data != null) {
                            timerWeek.RemoveEvent(data);
                            _lockNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Edits are applied as remove-then-add. The old event's value is kept, time and
                // days come from the editor, and bit 128 is cleared when the summary is disabled
                // and set otherwise. Rebinding the summary to the new event keeps later edits and
                // removals pointing at the event that is actually in the week.
                _timerGfx.onEventEditCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) => {
                    if (sender.currentTimer > -1) {
                        var day = edit.maskDays;
                        day = summary.disable ? day &= ~128 : day |= 128;

                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var oldData = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (oldData != null) {
                            var value = oldData.value;
                            timerWeek.RemoveEvent(oldData);
                            var newData = timerWeek.AddEvent(edit.hours, edit.minutes, 0, (byte)day, value);
                            sender.SetEventUserData(summary, newData);
                            _lockNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Changes only the value: hour, minutes and day mask are copied from the old event
                // before it is removed.
                _timerGfx.onEventEditValueCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) => {
                    if (sender.currentTimer > -1) {
                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var oldData = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (oldData != null) {
                            var hour = oldData.hour;
                            var minutes = oldData.minutes;
                            var day = oldData.daysMask;
                            timerWeek.RemoveEvent(oldData);
                            var newData = timerWeek.AddEvent(hour, minutes, 0, day, summary.GetValue());
                            sender.SetEventUserData(summary, newData);
                            _lockNode.SetTimer(timerWeek);
                        }
                    }
                };
                // A state toggle rebuilds the event the same way as an edit, but takes days and
                // time from the summary itself instead of the editor.
                _timerGfx.onEventStateCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) => {
                    if (sender.currentTimer > -1) {
                        var day = summary.maskDays;
                        day = summary.disable ? day &= ~128 : day |= 128;

                        var timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        var oldData = (syvelin.Eden.SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (oldData != null) {
                            var value = oldData.value;
                            timerWeek.RemoveEvent(oldData);
                            var newData = timerWeek.AddEvent(summary.hours, summary.minutes, 0, (byte)day, value);
                            sender.SetEventUserData(summary, newData);
                            _lockNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Assigned rather than added, so it replaces any earlier back handler. Closing
                // drops the calendar-days subscription and destroys the panel.
                _timerGfx.onBackCallback = (syvelinIGui3dEveTimerProController sender) => {
                    _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
                    UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };
                // Sends the calendar selection under days_set as a JSON array of quoted
                // invariant-culture date strings. The trailing comma is cut only when at least one
                // day was added, so an empty selection sends [] and two dates give two
                // comma-separated quoted elements.
                _timerGfx.onCalendarDaysChangeCallback += (syvelinIGui3dEveTimerProController sender) => {
                    var selectedDays = sender.selectedDateInCalendar;
                    var daysJson = "[";
                    foreach (var selectedDay in selectedDays) {
                        daysJson = daysJson + "\"" + selectedDay.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",";
                    }
                    if (selectedDays != null && selectedDays.Length > 0) {
                        daysJson = daysJson.Substring(0, daysJson.Length - 1);
                    }
                    daysJson += "]";
                    var setParameters = new Dictionary<string, string>();
                    setParameters.Add("days_set", daysJson);
                    var setProtocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.Timer,
                        ELogicDataTunnelCommandType.Request,
                                        msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID,
                        _lockNode.reference,
                        setParameters
                    );
                    msUtility.logicDataTunnelManager().SendMessage(setProtocol);
                };

                #region events
                // Event editor shared with the timer panel; its back and delete handlers both end
                // by hiding it.
                syvelinIGui3dEventProController oEventGfx = null;
                oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
                oEventGfx.onBackCallback += (syvelinIGui3dEventProController senders) => {
                    int mask = senders.maskDays;

                    var oldMask = string.Empty;
                    if ((mask & (1 << 0)) == (1 << 0))
                        oldMask += "MO ";
                    if ((mask & (1 << 1)) == (1 << 1))
                        oldMask += "TU ";
                    if ((mask & (1 << 2)) == (1 << 2))
                        oldMask += "WE ";
                    if ((mask & (1 << 3)) == (1 << 3))
                        oldMask += "TH ";
                    if ((mask & (1 << 4)) == (1 << 4))
                        oldMask += "FR ";
                    if ((mask & (1 << 5)) == (1 << 5))
                        oldMask += "SA ";
                    if ((mask & (1 << 6)) == (1 << 6))
                        oldMask += "SU ";
                    oEventGfx.item.Show(false, true, 0.0f, true);
                };
                oEventGfx.onDeleteCallback += (syvelinIGui3dEventProController senders) => {
                    oEventGfx.item.Show(false, true, 0.0f, true);
                };
                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Sits 0.1 below the timer panel's z, so the two never share a depth; the
                // screen-change handler keeps that offset.
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);

                oEventGfx.item.onScreenChangedCallback = (float w, float h) => {
                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };
                // Starts inactive and is handed to the timer panel.
                oEventGfx.item.isActive = false;
                _timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();
                #endregion
                // Selects today, clears any summaries and redispatches events, so the panel is
                // rebuilt from the working copy.
                _timerGfx.SelectToday();
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();

                // Subscribed before days_get is sent, so the reply cannot arrive unhandled;
                // onBackCallback or Destroy removes it.
                _lockNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;

                var daysParameters = new Dictionary<string, string>();
                daysParameters.Add("days_get", string.Empty);
                var daysProtocol = new LogicDataTunnelProtocol(
                    ELogicDataTunnelPluginType.Timer,
                    ELogicDataTunnelCommandType.Request,
                                    msUtility.InstanceID(),
                    LogicDataTunnelProtocol.EVELogicID,
                    _lockNode.reference,
                    daysParameters
                );
                msUtility.logicDataTunnelManager().SendMessage(daysProtocol);
            break;
            case EEditMode.EditUI:
                // After the node is removed from its parent, the current node is refreshed when a
                // scene controller is present.
                editUIMVController editUI = new editUIMVController(_lockNode, _lockGfx, true);
                editUI.onRemoveClicked = (editUIMVController sender) => {
                    _lockNode.parent.RemoveChild(_lockNode);
                    if (_msSceneController != null)
                        _msSceneController.RefreshCurrentNode();
                };
                break;
            case EEditMode.Favorites:
                // Without a scene controller there is no favorites list to add to.
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_lockNode);
                // The confirm bar marks the lock as added; onChangeEditMode recomputes it on the
                // next mode change.
                _lockGfx.baseItemRow.isConfirmActionBarVisible = true;
                break;
            case EEditMode.ForceTimer:
                // Force timer list panel, laid out like the timer panel at z -1 and following the
                // row's layer and transparency.
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) => {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (UnityEngine.GameObject Obj, int previousLayer) => {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) => {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _lockGfx.item.layer;
                _forceTimerGfx.label = _lockGfx.baseItemRow.label;

                // On back, each row is stamped with this lock's reference, serialised by
                // ForceTimerModel.ToJSON and sent under set on the ForceTimer plugin. Then the
                // panel is destroyed and its response handler removed.
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) => {
                    var data = sender.GetData();
                    foreach (var item in data)
                        item.ComponentID = _lockNode.reference;
                    var JSON = ForceTimerModel.ToJSON(data);
                    var parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("set", JSON);
                    var protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.ForceTimer,
                        ELogicDataTunnelCommandType.Request,
                                        msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID,
                        _lockNode.reference,
                        parameters
                    );
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                    UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };
                // A new row spans a start and an end date and gets a cloned component preset from
                // the node: on only when the value is 1.
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) => {
                    var listItem = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    var component = CloneComponent();
                    component.SetValue(_lockNode.value == 1 ? true : false);
                    listItem.AddComponent(component);
                    listItem.Update();
                };
                // The reply to the get request below fills the list in
                // onForceTimerLogicDataMessage.
                _lockNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;
                {
                    var parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("get", string.Empty);
                    var protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.ForceTimer,
                        ELogicDataTunnelCommandType.Request,
                                        msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID,
                        _lockNode.reference,
                        parameters
                    );
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                }

                break;
            // Same flow as ForceTimer, but on the TimerCalendar plugin, with start-date-only rows
            // and onTimerCalendarLogicDataMessage as the reply handler.
            case EEditMode.TimerCalendar:
                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) => {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (UnityEngine.GameObject Obj, int previousLayer) => {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) => {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _lockGfx.item.layer;
                _forceTimerGfx.label = _lockGfx.baseItemRow.label;

                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) => {
                    var data = sender.GetData();
                    foreach (var item in data)
                        item.ComponentID = _lockNode.reference;
                    var JSON = ForceTimerModel.ToJSON(data);
                    var parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("set", JSON);
                    var protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.TimerCalendar,
                        ELogicDataTunnelCommandType.Request,
                                        msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID,
                        _lockNode.reference,
                        parameters
                    );
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                    UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _lockNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) => {
                    var listItem = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    var component = CloneComponent();
                    component.SetValue(_lockNode.value == 1 ? true : false);
                    listItem.AddComponent(component);
                    listItem.Update();
                };
                _lockNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;
                {
                    var parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("get", string.Empty);
                    var protocol = new LogicDataTunnelProtocol(
                        ELogicDataTunnelPluginType.TimerCalendar,
                        ELogicDataTunnelCommandType.Request,
                                        msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID,
                        _lockNode.reference,
                        parameters
                    );
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                }

                break;
        }
	}

    /// <summary>
    /// Keeps the row's timed marker current and, while the timer panel is open, shows its feedback
    /// bar as long as the node waits for a reply about this timer. Model changes are sent to Eve.
    /// Eve changes replace the working copy in timers and rebuild the open panel, so the indices
    /// used by the editor lambdas refer to the new copy.
    /// </summary>
    void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger) {
        _lockGfx.baseItemRow.isTimed = _lockNode.isTimed;
        if (_timerGfx != null) {
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse( oTimer );
        }
        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchTimer(oTimer);
                break;
            case syvelin.Eden.SceneGraph.EChanger.Eve:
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
    /// Builds a lock component for a summary or list row. It copies the row's label, icon and
    /// current value, has no background, uses the summary visual style, and takes the MD5 of the
    /// node's static password field.
    /// </summary>
    private syvelinIGui3dEveRowLockProController CloneComponent() {
        var comp = msFactory.CreateLock(_lockGfx.baseItemRow.label);
        comp.SetIcon(_lockGfx.GetIcon());
        comp.SetValue(_lockGfx.GetValue());
        comp.baseItemRow.withoutBackground = true;
        comp.password = msUtility.CalculateMD5Hash( _lockNode.password );
        comp.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
        return comp;
    }

    /// <summary>
    /// The confirm bar is hidden first, and only Favorites may show it again. Info, Normal and
    /// Recording turn timer mode off, the other listed modes turn it on, and a mode not listed
    /// leaves it unchanged.
    /// </summary>
    void onChangeEditMode( EEditMode mode ) {
        if (_lockGfx != null)
            _lockGfx.baseItemRow.isConfirmActionBarVisible = false;
        switch (mode) {
            case EEditMode.Info:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = false;
                break;
            case EEditMode.Normal:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = false;
                break;
            case EEditMode.Recording:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = false;
                break;
            case EEditMode.Timer:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = true;
                break;
            case EEditMode.EditUI:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = true;
                break;
            case EEditMode.Favorites:
                if (_lockGfx != null) {
                    _lockGfx.isTimerMode = true;
                    // Shows the bar when the current favorite node's list already holds an entry
                    // with this lock's reference.
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                        _lockGfx.baseItemRow.isConfirmActionBarVisible = (_msSceneController.currentFavoriteNode.favoriteList.Where( x => x.reference == _lockNode.reference ).Count() > 0);
                }
                break;
            case EEditMode.ForceTimer:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = true;
                break;
            case EEditMode.TimerCalendar:
                if (_lockGfx != null)
                    _lockGfx.isTimerMode = true;
                break;
        }
    }

    /// <summary>
    /// Only Eve-sourced changes reach the row, and the new value is used unhashed, like the dynamic
    /// value in the constructor.
    /// </summary>
    void onPasswordChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger) {
        syvelin.Eden.SceneGraph.Info info = sender as syvelin.Eden.SceneGraph.Info;
        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                if (info != null) {
                    _lockGfx.password = info.value;
                }
                break;
        }
    }
    /// <summary>
    /// Guards against events arriving after Destroy has cleared the fields.
    /// </summary>
    bool isValid() {
		return( _lockGfx != null && _eve != null && _lockNode != null );
	}

    /// <summary>
    /// Reply handler for days_get. Every tunnel change from Eve is parsed, but only a Timer
    /// response for this lock's reference is used. The Base64 payload is decoded and parsed as a
    /// JSON array, and each element becomes one date; one that fails to parse is left at DateTime's
    /// default, since TryParse sets that on failure. An empty payload changes nothing; otherwise
    /// the dates go to the open panel.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                var protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _lockNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.Timer &&
                        protocol.command == ELogicDataTunnelCommandType.Response) {
                        if (protocol.parameters.ContainsKey("days_get")) {
                            var days = new DateTime[] { };
                            var dayInText = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["days_get"]);
                            if (!string.IsNullOrEmpty(dayInText)) {
                                var items = syvelin.syvelinJson.ParseAsArray(dayInText);
                                if (items != null) {
                                    foreach (string day in items) {
                                        // Grows the array by one for each element, so its length
                                        // always equals the number of items read so far.
                                        Array.Resize(ref days, days.Length + 1);
                                        DateTime dateVal;
                                        DateTime.TryParse(day, System.Globalization.CultureInfo.InvariantCulture,
                                                    System.Globalization.DateTimeStyles.None, out dateVal);
                                        days[days.Length - 1] = dateVal;
                                    }
                                }
                                if (_timerGfx != null) {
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
    /// Reply handler for the ForceTimer get request; only a ForceTimer response for this reference
    /// is used. The decoded JSON replaces every row of the open panel with one start-and-end row
    /// per item, set on when the item's value is the string 1 and off otherwise.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                var protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _lockNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.ForceTimer &&
                        protocol.command == ELogicDataTunnelCommandType.Response) {
                        if (protocol.parameters.ContainsKey("get")) {
                            var JSON = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                            var data = ForceTimerModel.FromJSON(JSON);
                            syvelin.Console.WriteLine("DATA ARRIVED");
                            
                            if (_forceTimerGfx != null) {
                                _forceTimerGfx.removeAllItemToList();
                                foreach (var item in data) {
                                    var listItem = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                    var component = CloneComponent();
                                    component.SetValue(item.Value == "1" ? true : false);
                                    listItem.startDateTime = item.StartDate;
                                    listItem.endDateTime = item.EndDate;
                                    listItem.uiStyle = EForceTimerRowStyle.StartEndDate;
                                    listItem.AddComponent(component);
                                    listItem.Update();
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same as onForceTimerLogicDataMessage but for the TimerCalendar plugin. Rows are created with
    /// StartEndDate and then set to StartDate style through uiStyle before Update.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                var protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _lockNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.TimerCalendar &&
                        protocol.command == ELogicDataTunnelCommandType.Response) {
                        if (protocol.parameters.ContainsKey("get")) {
                            var JSON = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                            var data = ForceTimerModel.FromJSON(JSON);
                            syvelin.Console.WriteLine("DATA ARRIVED");

                            if (_forceTimerGfx != null) {
                                _forceTimerGfx.removeAllItemToList();
                                foreach (var item in data) {
                                    var listItem = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                    var component = CloneComponent();
                                    component.SetValue(item.Value == "1" ? true : false);
                                    listItem.startDateTime = item.StartDate;
                                    listItem.endDateTime = item.EndDate;
                                    listItem.uiStyle = EForceTimerRowStyle.StartDate;
                                    listItem.AddComponent(component);
                                    listItem.Update();
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    #endregion

}
