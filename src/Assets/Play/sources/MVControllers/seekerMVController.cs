/*
 * Binds one Seeker scene node to its 3D row control and to the editors opened from that row. The
 * constructor copies node state into the row and subscribes both ways: user choices go into the
 * node, node changes tagged Model are forwarded through the eve client, and changes tagged Eve
 * repaint the row. A click on the row opens an editor chosen by the global edit mode: a weekly
 * timer editor, a UI edit controller, a favorite toggle, or a list editor for force timers or
 * calendar timers. The timer-days and list editors load and save their data as request/response
 * messages over the scene's logic data tunnel, filtered by the node's reference. Destroy must be
 * called to drop the subscriptions and any open editor.
 */
using UnityEngine;
using syvelin;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;

/// <summary>
/// Each editor field holds the editor opened last; the list editor field is shared by the
/// ForceTimer and TimerCalendar modes.
/// </summary>
public class seekerMVController : IBaseMVController {
	private Seeker _seekerNode;
	private IEveClientController _eve;
	private syvelinIGui3dEveRowSeekerProController _seekerGfx;
	private syvelinIGui3dEveTimerProController _timerGfx;
	private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;
	/// <summary>
	/// Built from the node's timers when the timer editor opens and rebuilt on Eve timer changes;
	/// every timer-editor handler looks weeks up in it by the editor's currentTimer index.
	/// </summary>
	private SceneWeekTimerCollection timers;
	/// <summary>
	/// Optional; when null, the Favorites mode does nothing and removal from EditUI skips the view
	/// refresh.
	/// </summary>
	private msSceneController _msSceneController = null;
	
	public seekerMVController(Seeker seekerNode, IEveClientController eve, syvelinIGui3dEveRowSeekerProController seekerGfx, msSceneController msSceneController = null) {
		
		this._seekerNode = seekerNode;
		this._eve = eve;
		this._seekerGfx = seekerGfx;
		this._msSceneController = msSceneController;
		
		// Applied once with the current mode before subscribing, so the row starts in the right
		// state instead of waiting for the next mode change.
		onChangeEditMode(msUtility.editMode);
		msUtility.onChangeEditMode += new msUtilityEvent(onChangeEditMode);
		
		// Wire node and graphics only when both exist
		if(this._seekerNode != null && this._seekerGfx != null) {
			
			// Template
			_seekerGfx.baseItemRow.boldText = _seekerNode.boldText;
			
			// GFX changes the node
			_seekerNode.onGuiBehaviourChangeCallback += new Base.PtrOnGuiBehaviourChangeCallback(onGuiBehaviourChangeCallback);
			// Each node callback added here is removed again in Destroy; a new subscription needs
			// a matching removal there.
			_seekerNode.onValueChangeCallback += new Base.PtrOnValueChangeCallback(onValueChangeCallback);
			_seekerGfx.baseItemRow.isTimed = _seekerNode.isTimed;
			// User changes on the row go straight into the node; whether they reach the eve client
			// is decided in onValueChangeCallback from the EChanger tag the node reports.
			_seekerGfx.onValueChangeCallback += delegate(syvelinIGui3dEveRowSeekerProController sender, ESeekerValue value) {
				_seekerNode.SetValue(value);
			};
			
			// Advanced Edit
			_seekerGfx.onClickComponentCallback += new syvelinGui3dEveRowChildComponentProEvent(onBuildOptions);
			// Timer changes from either side update the row's timed marker and, when open, the
			// timer editor; see onTimerChange.
			_seekerNode.onTimerChangeCallback += new Base.PtrOnTimerChangeCallback(onTimerChange);
			
			// First Build Representation
			_seekerGfx.SetValue (_seekerNode.value);
			
			// Runs after the behaviour-change subscription, so any hide or disable state it
			// reports reaches the row.
			_seekerNode.ComputeGuiBehaviour();
		}
	}
	
	#region IBaseLayoutController
	public Seeker SeekerNode {
		get {return _seekerNode;}
	}
	
	public IEveClientController Eve {
		get {return _eve;}
	}
	
	public syvelinIGui3dEveRowSeekerProController SeekerGfx {
		get {return _seekerGfx;}
	}
	
	public syvelinIGui3dBaseController baseGfx {
		get {return _seekerGfx;}
	}
	
	/// <summary>
	/// Falls back to "-1" when there is no node, as after Destroy.
	/// </summary>
	public string referenceID {
		get {
			if(_seekerNode != null) {
				return _seekerNode.reference;
			}
			
			return "-1";
		}
	}
	
	public Base nodeBase {
		get {return _seekerNode;}
	}
	
	/// <summary>
	/// Undoes the constructor and any open editor. The tunnel handlers are reached through
	/// _seekerNode.scene, so the node reference is cleared only at the end; afterwards isValid is
	/// false and late value callbacks are ignored.
	/// </summary>
	public void Destroy() {
		
		// Local
		msUtility.onChangeEditMode -= onChangeEditMode;
		
		// Logic
		if(_seekerNode != null) {
			_seekerNode.onValueChangeCallback -= onValueChangeCallback;
			_seekerNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
			_seekerNode.onTimerChangeCallback -= onTimerChange;
		}
		
		// A non-null timer editor means onBuildOptions left the calendar-days listener attached,
		// so it is removed before the editor object is destroyed.
		if(_timerGfx != null) {
			
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
			
			MonoBehaviour.Destroy(_timerGfx.item.gameObject);
			_timerGfx = null;
			
		}
		
		// Which mode opened the list editor is not recorded, so both tunnel handlers are removed;
		// removing a delegate that was never added leaves the event unchanged.
		if(_forceTimerGfx != null) {
		
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
			
			MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
			_forceTimerGfx = null;
			
		}
		
		// GC
		
		_eve = null;
		_seekerNode = null;
		_seekerGfx = null;
	}
	/// <summary>
	/// Does nothing once Destroy has cleared the row.
	/// </summary>
	public void UpdatePresentation() {
		
		if(_seekerGfx != null) {
			_seekerGfx.Update();
		}
		
	}
	#endregion
	
	#region Logic & Messages
	/// <summary>
	/// Mirrors the node's hide and disable flags onto the row.
	/// </summary>
	private void onGuiBehaviourChangeCallback(Base sender) {
		
		_seekerGfx.IsHide = sender.isHide;
		_seekerGfx.IsDisable = sender.isDisable;
		
	}
	/// <summary>
	/// Model-tagged changes are forwarded to the eve client and turn the feedback bar on;
	/// Eve-tagged changes repaint the value and keep the bar only while the node reports
	/// isWaitingResponse. Other tags are ignored.
	/// </summary>
	private void onValueChangeCallback(Base sender, EChanger eChanger) {
		
		// Returns early after Destroy, when any of the three references is null.
		if(!isValid()) {
			return;
		}
		
		Seeker seeker = sender as Seeker;
		
		switch(eChanger) {
		case EChanger.Model:
			_eve.DispatchNodeValue(sender);
			_seekerGfx.isFeedbackBarVisible = true;
			break;
		case EChanger.Eve:
			_seekerGfx.isFeedbackBarVisible = seeker.isWaitingResponse;
			_seekerGfx.SetValue(seeker.value);
			break;
		
		}
		
	}
	/// <summary>
	/// Called when the row's component is clicked; the global edit mode picks what opens. Timer,
	/// ForceTimer and TimerCalendar create a new editor object on each click and store it in an
	/// editor field.
	/// </summary>
	private void onBuildOptions() {
		
		switch(msUtility.editMode) {
		case EEditMode.Timer:
			
			// Built before any handler below can run; they all resolve the selected week through
			// this collection and then push that whole week back with SetTimer.
			timers = new SceneWeekTimerCollection(_seekerNode.GetTimers());
			_timerGfx = msFactory.CreateTimer("_timer_" + _seekerGfx.baseItemRow.label);
			_timerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
			_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
			// Keeps the x and y from AlignToScreen and sets z to -1; the resize handler below
			// repeats the same three steps so the editor follows screen changes.
			_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
			
			_timerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
				_timerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
				_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
			};
			_timerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
				_timerGfx.item.layer = Obj.layer;
			};
			
			_timerGfx.item.onTransparencyCallback += delegate (float transparency) {
				_timerGfx.item.transparency = transparency;
			};
			
			// Starts on the same layer as the row that opened it.
			_timerGfx.item.layer = _seekerGfx.item.layer;
			_timerGfx.label = _seekerGfx.baseItemRow.label;
			
			// Names come from the node's timers, the same source as timers, so the index the
			// editor reports as currentTimer is the one passed to GetTimerWeekByIndex.
			string[] timerNames = _seekerNode.GetTimers().GetAllTimersWeekNames();
			foreach(string name in timerNames) {
				_timerGfx.AddTimer(name);
			}
			// Selects the first week; every handler below skips its work while currentTimer is -1.
			_timerGfx.currentTimer = 0;
			
			// Lists the selected week's events whose days match currentDayMask and adds one
			// summary per event, each with a cloned seeker showing its stored value.
			syvelinGui3dEveTimerProControllerEvent i = delegate(syvelinIGui3dEveTimerProController sender) {
			
				// Prepare our for
				if (sender.currentTimer > -1) {
				
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					List<SceneWeekTimer.Event> l = timerWeek.GetEventsByDaysMask((byte) sender.currentDayMask);
					
					for(int c = 0; c < l.Count; c++) {
						
						SceneWeekTimer.Event evt = l[c];
						
						// EveTimer, calculate if the day is active or note
						
						syvelinIGui3dEveEventSummaryProController evtGfx = sender.AddEvent(evt.daysMask, evt.hour, evt.minutes, ((evt.daysMask & 0x80) == 0x80) ? false : true);
						
						// Saving reference
						sender.SetEventUserData(evtGfx, evt);
						
						// Valore
						byte value = byte.Parse(evt.value);
						// value came from byte.Parse, which throws on text that is not a whole
						// number from 0 to 255. Values 0 to 4 pick a seeker state; any other
						// number leaves the clone at the row value copied in CloneComponent.
						syvelinIGui3dEveRowSeekerProController com = CloneComponent();
						switch(value) {
						case 0 : com.SetValue(ESeekerValue.Idle); break;
						case 1 : com.SetValue(ESeekerValue.PrevPlay); break;
						case 2 : com.SetValue(ESeekerValue.PrevStop); break;
						case 3 : com.SetValue(ESeekerValue.NextPlay); break;
						case 4 : com.SetValue(ESeekerValue.NextStop); break;
						}
						evtGfx.AddComponent(com);
						evtGfx.Update();
					}
					
				}
				
			};
			// The same delegate serves both callbacks, so day changes and rebuilds list events
			// identically.
			_timerGfx.onDayCallback += i;
			_timerGfx.onDayRebuildCallback += i;
			
			// A new summary becomes a new event in the selected week at its hours and minutes,
			// with seconds 0 and value "0", which maps to Idle when rows are listed.
			_timerGfx.onCreateEventSummary += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				// Prepare our for
				if (sender.currentTimer > -1) {
					
					// Example: days 0x05 on an enabled summary become 0x85; on a disabled one they
					// stay 0x05.
					byte days = (byte)summary.maskDays;
					days = (byte)(days | (summary.disable ? 0 : 0x80)); // 0x80 enabled
						
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					SceneWeekTimer.Event evt = timerWeek.AddEvent(summary.hours, summary.minutes, 0, days, "0");
					
					// Saving reference
					sender.SetEventUserData(summary, evt);
					
					// The whole week is handed back to the node after every edit, not only the
					// changed event.
					_seekerNode.SetTimer(timerWeek);
					
				}
					
			};
			// Finds the event through the user data attached when the summary was listed or
			// created; a summary without one is ignored.
			_timerGfx.onEventRemoveCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				// Prepare our for
				if (sender.currentTimer > -1) {
					
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					SceneWeekTimer.Event evt = (SceneWeekTimer.Event) sender.GetEventUserData(summary);
					
					if (evt != null) {
						
						timerWeek.RemoveEvent(evt);
					
						_seekerNode.SetTimer(timerWeek);
					
					}
					
				}
				
			};
			// Applied by removing the old event and adding a replacement with the edited time and
			// days but the old value, then pointing the summary's user data at the replacement so
			// later edits find it.
			_timerGfx.onEventEditCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {
				
				// Prepare our for
				if (sender.currentTimer > -1) {
					
					// Time and days come from the editor, the enabled state from the summary.
					// Example: maskDays 0x03 on an enabled summary gives 0x83; on a disabled one
					// 0x80 is cleared, leaving 0x03.
					int days = edit.maskDays;
					
					if(summary.disable) {
						days &= (~0x80);
					} else {
						days |= (0x80);
					}
					
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					SceneWeekTimer.Event evt = (SceneWeekTimer.Event) sender.GetEventUserData(summary);
					
					if (evt != null) {
					
						string value = evt.value;
						timerWeek.RemoveEvent(evt);
						
						SceneWeekTimer.Event evtReplacement = timerWeek.AddEvent(edit.hours, edit.minutes, 0, (byte) days, value);
						sender.SetEventUserData(summary, evtReplacement);
						
						_seekerNode.SetTimer(timerWeek);
						
					}
					
				}
				
			};
			// Changes only the value: hour, minutes and days are read from the old event before it
			// is removed, and the replacement takes summary.GetValue().
			_timerGfx.onEventEditValueCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				// Prepare our for
				if (sender.currentTimer > -1) {
					
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					SceneWeekTimer.Event evt = (SceneWeekTimer.Event) sender.GetEventUserData(summary);
					
					if (evt != null) {
					
						byte hours = evt.hour;
						byte minutes = evt.minutes;
						byte daysMask = evt.daysMask;
						
						timerWeek.RemoveEvent(evt);
						SceneWeekTimer.Event evtReplacement = timerWeek.AddEvent(hours, minutes, 0, daysMask, summary.GetValue());
						sender.SetEventUserData(summary, evtReplacement);
						
						_seekerNode.SetTimer(timerWeek);
						
					}
					
				}
				
			};
			// Same remove-and-replace as the edit handler, but time and days come from the summary
			// itself, so toggling its enabled state only flips bit 0x80.
			_timerGfx.onEventStateCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				// Prepare our for
				if (sender.currentTimer > -1) {
					
					int days = summary.maskDays;
					
					if(summary.disable) {
						days &= (~0x80);
					} else {
						days |= (0x80);
					}
					
					SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
					SceneWeekTimer.Event evt = (SceneWeekTimer.Event) sender.GetEventUserData(summary);
					
					if (evt != null) {
					
						string value = evt.value;
						timerWeek.RemoveEvent(evt);
						
						SceneWeekTimer.Event evtReplacement = timerWeek.AddEvent(summary.hours, summary.minutes, 0, (byte)days, value);
						sender.SetEventUserData(summary, evtReplacement);
						
						_seekerNode.SetTimer(timerWeek);
						
					}
					
				}
				
			};
			// Assigned with =, replacing any earlier back handler. Closing removes the
			// calendar-days listener and destroys the editor; the null field then keeps Destroy
			// and onTimerChange away from it.
			_timerGfx.onBackCallback = delegate(syvelinIGui3dEveTimerProController sender) {
				
				// remove callback
				_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
				
				// destroy gfx
				MonoBehaviour.Destroy(_timerGfx.item.gameObject);
				_timerGfx = null;
				
			};
			// Sends the calendar selection to the logic as a days_set request.
			_timerGfx.onCalendarDaysChangeCallback += delegate(syvelinIGui3dEveTimerProController sender) {
				
				System.DateTime[] days = sender.selectedDateInCalendar;
				
				// Builds a JSON-style array of quoted invariant-culture date strings. Example: two
				// dates give ["d1","d2"], since each date adds a trailing comma and the last one
				// is trimmed; with no dates the result is [].
				string value = "[";
				foreach(DateTime d in days) {
					value += "\"" + d.ToString(CultureInfo.InvariantCulture) + "\",";
				}
				if((days != null) && (days.Length > 0)) {
					value = value.Substring(0, value.Length -1);
				}
				value += "]";
				
				// Send Message
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("days_set", value);
				
				// Request for the Timer plugin from this instance to the EVE logic, addressed by
				// the node's reference.
				LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
																			ELogicDataTunnelCommandType.Request,
																			msUtility.InstanceID(),
																			LogicDataTunnelProtocol.EVELogicID,
																			_seekerNode.reference,
																			parameters);
				
				msUtility.logicDataTunnelManager().SendMessage(protocol);
				
			};
				
			// Overlapping Event Editor
			syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
			
			// Builds a day label from bits 0 to 6, bit 0 as MO through bit 6 as SU; maskDays 0x05
			// gives "MO WE ". The overlapping editor is then hidden with Show(false, ...).
			oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders) {
				
				// Build Label
				
				int days = senders.maskDays;
				
				string name = string.Empty;
				
				if((days & (0x1 << 0)) == (0x1 << 0)) {
					name += "MO ";
				} if((days & (0x1 << 1)) == (0x1 << 1)) {
					name += "TU ";
				} if((days & (0x1 << 2)) == (0x1 << 2)) {
					name += "WE ";
				} if((days & (0x1 << 3)) == (0x1 << 3)) {
					name += "TH ";
				} if((days & (0x1 << 4)) == (0x1 << 4)) {
					name += "FR ";
				} if((days & (0x1 << 5)) == (0x1 << 5)) {
					name += "SA ";
				} if((days & (0x1 << 6)) == (0x1 << 6)) {
					name += "SU ";
				}
				
				oEventGfx.item.Show(false, true, 0, true);
				
			};
			oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders) {
				
				oEventGfx.item.Show(false, true, 0, true);
				
			};
			oEventGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
			oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
			// Sits 0.1 lower on z than the timer editor so the two have distinct depths; the
			// resize handler keeps that offset.
			oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
			
			oEventGfx.item.onScreenChangedCallback = delegate(float w, float h) {
				oEventGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
				oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
				oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
			};
			
			// Starts hidden and is then handed to the timer editor through SetEventController.
			oEventGfx.item.isActive = false;
			
			_timerGfx.SetEventController(oEventGfx);
			
			oEventGfx.Update();
			
			// --
			
			_timerGfx.SelectToday();
			
			// Runs only after every handler above is attached, so whatever day callbacks
			// RemoveAllEvents and DispatchEvents lead to are already wired.
			_timerGfx.RemoveAllEvents();
			
			_timerGfx.DispatchEvents();
			
			_timerGfx.Update();
			// --
			
			
			// -- Get Calendar Days
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
			
			// Send Message
				
			Dictionary<string, string> getParameters = new Dictionary<string, string>();
			// The listener was attached before this days_get request goes out, so a response
			// arriving on the tunnel is not missed; it is removed by the editor's back handler or
			// in Destroy.
			getParameters.Add("days_get", string.Empty);
			
			LogicDataTunnelProtocol getProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
																		ELogicDataTunnelCommandType.Request,
																		msUtility.InstanceID(),
																		LogicDataTunnelProtocol.EVELogicID,
																		_seekerNode.reference,
																		getParameters);
				
			msUtility.logicDataTunnelManager().SendMessage(getProtocol);
			
			break;
		case EEditMode.EditUI:
			// The controller is not kept in a field. Removing detaches the node from its parent
			// and, when a scene controller was given, refreshes the current node view.
			editUIMVController gfx = new editUIMVController(_seekerNode, _seekerGfx, true);
				gfx.onRemoveClicked = delegate(editUIMVController sender) {
					
					// remove node
					_seekerNode.parent.RemoveChild(_seekerNode);
						
					// refresh ortogonal view
					if(_msSceneController != null) {
						_msSceneController.RefreshCurrentNode();
					}
					
				}; // and in onBackCallback we destroy it
			
			break;
		case EEditMode.Favorites :
			// Needs the scene controller; without one the click does nothing. Otherwise the node
			// is added to the current favorites and the confirm bar shown, the same bar
			// onChangeEditMode shows for nodes already listed.
			if (_msSceneController == null) break;
			_msSceneController.AddFavoriteToCurrentNode(_seekerNode);
			_seekerGfx.baseItemRow.isConfirmActionBarVisible = true;
			break;
		case EEditMode.ForceTimer:
			
			// ForceTimer and TimerCalendar build the same kind of list editor into _forceTimerGfx
			// and differ only in the tunnel plugin type, the row style and the listener used.
			_forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
			_forceTimerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
			_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
			_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
			
			_forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
				_forceTimerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
				_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
			};
			_forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
				_forceTimerGfx.item.layer = Obj.layer;
			};
			
			_forceTimerGfx.item.onTransparencyCallback += delegate (float transparency) {
				_forceTimerGfx.item.transparency = transparency;
			};
			
			_forceTimerGfx.item.layer = _seekerGfx.item.layer;
			_forceTimerGfx.label = _seekerGfx.baseItemRow.label;
			
			// Closing saves: every row model is stamped with this node's reference, the list is
			// serialized with ForceTimerModel.ToJSON and sent as a set request, then the editor is
			// destroyed and its listener removed.
			_forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
				
				// build string based on data
				
				List<ForceTimerModel> forceTimers = sender.GetData();
				foreach(ForceTimerModel f in forceTimers) {
					f.ComponentID = _seekerNode.reference;
				}
				
				string value = ForceTimerModel.ToJSON(forceTimers);
					
				// Send Message
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("set", value);
				
				LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
																			ELogicDataTunnelCommandType.Request,
																			msUtility.InstanceID(),
																			LogicDataTunnelProtocol.EVELogicID,
																			_seekerNode.reference,
																			parameters);
				
				msUtility.logicDataTunnelManager().SendMessage(protocol);
				
				// ---
				
				MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
				_forceTimerGfx = null;
				
				// remove logic data tunnel callback
				_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
				
			};
			// Adds a start/end date row carrying a cloned seeker that starts at the node's current
			// value.
			_forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
				
				syvelinIGui3dEveRowForceTimerProController forceTimerRowPointer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
				syvelinIGui3dEveRowSeekerProController c = CloneComponent();
				c.SetValue(_seekerNode.value);
				forceTimerRowPointer.AddComponent(c);
				forceTimerRowPointer.Update();
				
			};
			
			// Listen for Logic & Data
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;
			
			// Send Message
				
			Dictionary<string, string> getParameters2 = new Dictionary<string, string>();
			// As with the calendar days, the listener is attached before the get request goes out;
			// onForceTimerLogicDataMessage fills the list when the response arrives.
			getParameters2.Add("get", string.Empty);
			
			LogicDataTunnelProtocol getProtocol2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
																		ELogicDataTunnelCommandType.Request,
																		msUtility.InstanceID(),
																		LogicDataTunnelProtocol.EVELogicID,
																		_seekerNode.reference,
																		getParameters2);
				
			msUtility.logicDataTunnelManager().SendMessage(getProtocol2);
			
			
			break;
		case EEditMode.TimerCalendar:
			
			// Same flow as ForceTimer but with the TimerCalendar plugin, rows with only a start
			// date, and onTimerCalendarLogicDataMessage as the listener.
			_forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
			_forceTimerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
			_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
			_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
			
			_forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
				_forceTimerGfx.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
				_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1);
			};
			
			_forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer) {
				_forceTimerGfx.item.layer = Obj.layer;
			};
			
			_forceTimerGfx.item.onTransparencyCallback += delegate (float transparency) {
				_forceTimerGfx.item.transparency = transparency;
			};
			
			_forceTimerGfx.item.layer = _seekerGfx.item.layer;
			_forceTimerGfx.label = _seekerGfx.baseItemRow.label;
			
			_forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
				
				// build string based on data
				
				List<ForceTimerModel> forceTimers = sender.GetData();
				foreach(ForceTimerModel f in forceTimers) {
					f.ComponentID = _seekerNode.reference;
				}
				
				string value = ForceTimerModel.ToJSON(forceTimers);
					
				// Send Message
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("set", value);
				
				LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
																			ELogicDataTunnelCommandType.Request,
																			msUtility.InstanceID(),
																			LogicDataTunnelProtocol.EVELogicID,
																			_seekerNode.reference,
																			parameters);
				
				msUtility.logicDataTunnelManager().SendMessage(protocol);
				
				// ---
				
				MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
				_forceTimerGfx = null;
				
				// remove logic data tunnel callback
				_seekerNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
				
			};
			_forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
				
				syvelinIGui3dEveRowForceTimerProController forceTimerRowPointer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
				syvelinIGui3dEveRowSeekerProController c = CloneComponent();
				c.SetValue(_seekerNode.value);
				forceTimerRowPointer.AddComponent(c);
				forceTimerRowPointer.Update();
				
			};
			
			// Listen for Logic & Data
			_seekerNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;
			
			// Send Message
				
			Dictionary<string, string> getCalendarParameters = new Dictionary<string, string>();
			getCalendarParameters.Add("get", string.Empty);
			
			LogicDataTunnelProtocol getCalendarProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
																		ELogicDataTunnelCommandType.Request,
																		msUtility.InstanceID(),
																		LogicDataTunnelProtocol.EVELogicID,
																		_seekerNode.reference,
																		getCalendarParameters);
				
			msUtility.logicDataTunnelManager().SendMessage(getCalendarProtocol);
			
			break;
		}
		
	}
	
	/// <summary>
	/// Keeps the row's timed marker in step and, while the timer editor is open, shows its feedback
	/// bar when the node is waiting on a response for this timer. Model-tagged changes go to the
	/// eve client; Eve-tagged ones rebuild timers and refresh the editor's events.
	/// </summary>
	private void onTimerChange(Base sender, SceneWeekTimer oTimer, EChanger eChanger) {
		
		_seekerGfx.baseItemRow.isTimed = _seekerNode.isTimed;
		if(_timerGfx != null) {
			_timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
		}
		
		switch(eChanger) {
		case EChanger.Model :
			_eve.DispatchTimer(oTimer);
			break;
		case EChanger.Eve :
			// Rebuilt so the editor handlers look up the weeks the node now holds.
			timers = new SceneWeekTimerCollection(sender.GetTimers());
			
			if(_timerGfx != null) {
				_timerGfx.RemoveAllEvents();
				_timerGfx.DispatchEvents();
				_timerGfx.Update();
			}
			break;
		}
		
	}
	#endregion
	
	#region Private
	/// <summary>
	/// Creates a separate seeker control for editor rows with the row's label, icons and current
	/// value, no background, selection interaction and icon style; callers overwrite the value when
	/// they know the stored one.
	/// </summary>
	private syvelinIGui3dEveRowSeekerProController CloneComponent() {
		// Costruisce il componente vero e proprio
		syvelinIGui3dEveRowSeekerProController component = msFactory.CreateSeeker(_seekerGfx.baseItemRow.label);
		component.SetIcon(_seekerGfx.prevIcon, _seekerGfx.nextIcon);
		component.SetValue(_seekerGfx.GetValue());
		
		component.baseItemRow.withoutBackground = true;
		component.interactionMode = ESeekerInteractionMode.Selection;
		component.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
		
		return component;
	}
	
	/// <summary>
	/// Hides the confirm bar on every mode change, then turns timer mode off for Info, Normal and
	/// Recording and on for the editing modes; a mode not listed leaves isTimerMode as it was.
	/// </summary>
	private void onChangeEditMode (EEditMode mode) {
		
		if(_seekerGfx != null) {
			_seekerGfx.baseItemRow.isConfirmActionBarVisible = false;
		}
		
		switch(mode) {
		case EEditMode.Info :
			if(_seekerGfx != null) {
				_seekerGfx.isTimerMode = false;
			}
			break;
			
		case EEditMode.Normal :
			
			if(_seekerGfx != null) {
				_seekerGfx.isTimerMode = false;
			}
			
			break;
			
		case EEditMode.Recording :
			
			if(_seekerGfx != null) {
				_seekerGfx.isTimerMode = false;
			}
			
			break;
			
		case EEditMode.Timer :
		case EEditMode.EditUI :
		case EEditMode.ForceTimer :
		case EEditMode.TimerCalendar :
			if(_seekerGfx != null) {
				_seekerGfx.isTimerMode = true;
			}
			break;
			
		case EEditMode.Favorites :
				
			if(_seekerGfx != null) {
				
				_seekerGfx.isTimerMode = true;
					
				// The confirm bar comes back only when this node's reference is already in the
				// current favorite node's list, and only if the scene controller, favorite node
				// and list all exist.
				if(_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null) {
					_seekerGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => (x.reference == this._seekerNode.reference)).Count() > 0;
				}
				
			}
			
			break;
		}
		
	}
	#endregion
	
	#region Private
	/// <summary>
	/// True only while the row, the eve client and the node are all set; Destroy clears all three.
	/// </summary>
	private bool isValid() {
		return (_seekerGfx != null && _eve != null && _seekerNode != null);
	}
	
	// Timers
	private void onCalendarDaysLogicDataMessage(Base sender_base, EChanger eChanger) {
		
		// The tunnel's onValueChangeCallback carries every message, so only Eve-tagged changes are
		// read, and of those only a Timer response for this node's reference that carries
		// days_get.
		switch(eChanger) {
		case EChanger.Model :
			break;
		case EChanger.Eve :
			
			// Parsed with this instance's ID; a null result is skipped by the check below.
			LogicDataTunnelProtocol logicData = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
			if(logicData != null && logicData.componentReference == _seekerNode.reference
				&& logicData.plugin == ELogicDataTunnelPluginType.Timer
				&& logicData.command == ELogicDataTunnelCommandType.Response
				&& logicData.parameters.ContainsKey("days_get")) {
				
				// decode value
				System.DateTime[] selDays = new System.DateTime[0];
				
				// The payload is base64-decoded to a JSON array of date strings; an empty result
				// leaves the calendar untouched.
				string value = LogicDataTunnelProtocol.DecodeBase64(logicData.parameters["days_get"]);
				if(!string.IsNullOrEmpty(value)) {
					
					List<object> days = syvelinJson.ParseAsArray(value);
					
					if(days != null) {
						foreach(string d in days) {
							// The array grows by one per entry; a string DateTime.TryParse cannot
							// read leaves default(DateTime) in its slot rather than being skipped.
							System.Array.Resize(ref selDays, selDays.Length + 1);
							DateTime.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.None, out selDays[selDays.Length-1]);
						}
					}
					
					// The dates are dropped if the timer editor was closed before they arrived.
					if(_timerGfx != null) {
						_timerGfx.selectedDateInCalendar = selDays;
					}
						
					syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
					
				}
				
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Filters tunnel messages like onCalendarDaysLogicDataMessage, but for a ForceTimer response
	/// carrying get, then rebuilds the list editor from the decoded models.
	/// </summary>
	private void onForceTimerLogicDataMessage(Base sender_base, EChanger eChanger) {
		
		switch(eChanger) {
		case EChanger.Model :
			break;
		case EChanger.Eve :
			
			LogicDataTunnelProtocol logicData = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
			if(logicData != null && logicData.componentReference == _seekerNode.reference
				&& logicData.plugin == ELogicDataTunnelPluginType.ForceTimer
				&& logicData.command == ELogicDataTunnelCommandType.Response
				&& logicData.parameters.ContainsKey("get")) {
				
				// decode value
				
				string value = LogicDataTunnelProtocol.DecodeBase64(logicData.parameters["get"]);
				List<ForceTimerModel> forceTimers = ForceTimerModel.FromJSON(value);
			
				syvelin.Console.WriteLine("DATA ARRIVED");
				
				// Responses that arrive after the editor closed are ignored.
				if(_forceTimerGfx != null) {
				
					// Existing rows are cleared first so each response replaces the list rather
					// than appending to it.
					_forceTimerGfx.removeAllItemToList();
					
					foreach(ForceTimerModel f in forceTimers) {
						
						syvelinIGui3dEveRowForceTimerProController forceTimerRowPointer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
						syvelinIGui3dEveRowSeekerProController c = CloneComponent();
						// Values 0 to 4 map to seeker states; a non-numeric or other value leaves
						// the clone at the row value copied in CloneComponent.
						int valueCasted = int.MinValue;
						if(int.TryParse(f.Value, out valueCasted)) {
							switch(valueCasted) {
							case 0 : c.SetValue(ESeekerValue.Idle); break;
							case 1 : c.SetValue(ESeekerValue.PrevPlay); break;
							case 2 : c.SetValue(ESeekerValue.PrevStop); break;
							case 3 : c.SetValue(ESeekerValue.NextPlay); break;
							case 4 : c.SetValue(ESeekerValue.NextStop); break;
							}
						}
						forceTimerRowPointer.startDateTime = f.StartDate;
						forceTimerRowPointer.endDateTime = f.EndDate;
						forceTimerRowPointer.uiStyle = EForceTimerRowStyle.StartEndDate;
						forceTimerRowPointer.AddComponent(c);
						forceTimerRowPointer.Update();
					}
				}
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Mirror of onForceTimerLogicDataMessage for TimerCalendar responses.
	/// </summary>
	private void onTimerCalendarLogicDataMessage(Base sender_base, EChanger eChanger) {
		
		switch(eChanger) {
		case EChanger.Model :
			break;
		case EChanger.Eve :
			
			LogicDataTunnelProtocol logicData = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
			if(logicData != null && logicData.componentReference == _seekerNode.reference
				&& logicData.plugin == ELogicDataTunnelPluginType.TimerCalendar
				&& logicData.command == ELogicDataTunnelCommandType.Response
				&& logicData.parameters.ContainsKey("get")) {
				
				// decode value
				
				string value = LogicDataTunnelProtocol.DecodeBase64(logicData.parameters["get"]);
				List<ForceTimerModel> forceTimers = ForceTimerModel.FromJSON(value);
			
				syvelin.Console.WriteLine("DATA ARRIVED");
				
				if(_forceTimerGfx != null) {
				
					_forceTimerGfx.removeAllItemToList();
					
					foreach(ForceTimerModel f in forceTimers) {
						
						syvelinIGui3dEveRowForceTimerProController forceTimerRowPointer = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
						syvelinIGui3dEveRowSeekerProController c = CloneComponent();
						int valueCasted = int.MinValue;
						if(int.TryParse(f.Value, out valueCasted)) {
							switch(valueCasted) {
							case 0 : c.SetValue(ESeekerValue.Idle); break;
							case 1 : c.SetValue(ESeekerValue.PrevPlay); break;
							case 2 : c.SetValue(ESeekerValue.PrevStop); break;
							case 3 : c.SetValue(ESeekerValue.NextPlay); break;
							case 4 : c.SetValue(ESeekerValue.NextStop); break;
							}
						}
						forceTimerRowPointer.startDateTime = f.StartDate;
						forceTimerRowPointer.endDateTime = f.EndDate;
						// The row is created with the StartEndDate style and then switched to
						// StartDate, matching rows added through onAddCallback in this mode.
						forceTimerRowPointer.uiStyle = EForceTimerRowStyle.StartDate;
						forceTimerRowPointer.AddComponent(c);
						forceTimerRowPointer.Update();
					}
				}
			}
			break;
		}
		
	}
	#endregion
	
}
