/*
 * Binds one shutter scene-graph node to its 3D row control in both directions and opens the
 * per-shutter editing panels that the global edit mode selects. The constructor pushes the node's
 * current state into the row and subscribes to node and row events. A node change marked Model is
 * forwarded to the host through _eve, and a change marked Eve is mirrored back into the row.
 * Clicking the row runs onBuildOptions, which builds one of four things: a weekly-timer panel, an
 * edit-UI controller, a favorite entry, or a force-timer or timer-calendar panel. The last two are
 * filled through request/response messages on the scene's logic data tunnel. Panels are closed by
 * their back callbacks or by Destroy, which also unhooks the subscriptions made in the
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using System.Linq;
using System;
using System.Globalization;


/// <summary>
/// Implements IBaseMVController for a shutter row. _timerGfx holds the most recently opened
/// weekly-timer panel, and _forceTimerGfx holds the most recently opened force-timer or
/// timer-calendar panel. timers is the week-timer collection that the weekly-timer panel callbacks
/// index by the panel's currentTimer.
/// </summary>
public class shutterMVController : IBaseMVController
{
	/**
	* Members
	* @var syvelin.Eden.SceneGraph.Shutter _shutterNode
	*/
	private Shutter								_shutterNode;
	/**
	* Members
	* @var IEveClientController _eve
	*/
	private IEveClientController				_eve;
	/**
	* Members
     * @var syvelinIGui3dEveRowShutterProController _shutterGfx
     */
	private syvelinIGui3dEveRowShutterProController	_shutterGfx;	
	/**
     * Members
     * @var syvelinIGui3dEveTimerProController _timerGfx
     */
	private syvelinIGui3dEveTimerProController		_timerGfx;
	/**
     * Members
     * @var syvelinIGui3dEveForceTimerProController _forceTimerGfx
     */
	private syvelinIGui3dEveForceTimerProController _forceTimerGfx;	
	/**
     * Members
     * @var SceneWeekTimerCollection timers
     */
	private SceneWeekTimerCollection	timers;
	/**
     * Members
     * @var msSceneController _msSceneController
     */
	private msSceneController			_msSceneController = null;

	/**
	 * Constructor
	 * 
	 */
	public shutterMVController(Shutter shutterNode, IEveClientController eve, syvelinIGui3dEveRowShutterProController shutterGfx, msSceneController msSceneController = null)
	{
		// The fields are assigned before onChangeEditMode runs, because that handler reads
		// _shutterGfx, _shutterNode and _msSceneController.
		_shutterNode = shutterNode;
		_eve         = eve;
		_shutterGfx  = shutterGfx;
		_msSceneController = msSceneController;

		// Applies the current edit mode at once, then subscribes so later mode changes update the
		// row; Destroy removes this subscription.
		onChangeEditMode(msUtility.editMode);
		msUtility.onChangeEditMode += onChangeEditMode;

		// Without both a node and a row there is nothing to bind, so the instance then only
		// follows edit-mode changes.
		if ((_shutterNode != null) && (_shutterGfx != null))
		{
			_shutterGfx.baseItemRow.boldText = _shutterNode.boldText;

			// A command still pending on the node shows the feedback bar from the start.
			_shutterGfx.isFeedbackBarVisible = _shutterNode.isWaitingResponse;

			// Destroy undoes these node subscriptions.
			_shutterNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
			_shutterNode.onValueChangeCallback += onValueChangeCallback;

			_shutterGfx.baseItemRow.isTimed = _shutterNode.isTimed;

			// Maps the node's enum value to the row's integer value. Any value other than Close,
			// Open or Stop leaves the row as created.
			if (_shutterNode.value == EShutterValue.Close)
			{
				_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_CLOSE);
			}
			else if (_shutterNode.value == EShutterValue.Open)
			{
				_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_OPEN);
			}
			else if (_shutterNode.value == EShutterValue.Stop)
			{
				_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_STOP);
			}

			// User input on the row is written back to the node. When the node then reports the
			// change as Model, onValueChangeCallback forwards it to the host.
			_shutterGfx.onValueChangeCallback += delegate(syvelinIGui3dEveRowShutterProController sender)
			{
				// An integer that matches none of the three shutter values is ignored.
				int state = sender.GetValue();
				if (state == (int)ShutterValue.SHUTTER_VALUE_CLOSE)
				{
					_shutterNode.SetValue(EShutterValue.Close);
				}
				else if (state == (int)ShutterValue.SHUTTER_VALUE_STOP)
				{
					_shutterNode.SetValue(EShutterValue.Stop);
				}
				else if (state == (int)ShutterValue.SHUTTER_VALUE_OPEN)
				{
					_shutterNode.SetValue(EShutterValue.Open);
				}
			};

			// A click opens the option panel for whichever edit mode is active at the time of the
			// click.
			_shutterGfx.onClickComponentCallback   += onBuildOptions;

			_shutterNode.onTimerChangeCallback     += onTimerChange;
			// Runs after the subscription above, so any behaviour change it reports reaches
			// onGuiBehaviourChangeCallback and sets the row's hide and disable flags.
			_shutterNode.ComputeGuiBehaviour();
		}
	}

	/**
	* Properties
	* Shutter ShutterNode
	* @var Shutter ShutterNode
	*/
	public Shutter ShutterNode { get { return _shutterNode; } }
	/**
	* Properties
	* IEveClientController Eve
	* @var IEveClientController Eve
	*/
	public IEveClientController Eve { get { return _eve; } }
	/**
	* Properties
	* syvelinIGui3dEveRowShutterProController ShutterGfx
	* @var syvelinIGui3dEveRowShutterProController ShutterGfx
	*/
	public syvelinIGui3dEveRowShutterProController ShutterGfx { get { return _shutterGfx; } }
	/**
	* Properties
	* syvelinIGui3dBaseController baseGfx
	* @var syvelinIGui3dBaseController baseGfx
	*/
	public syvelinIGui3dBaseController baseGfx { get { return _shutterGfx; } }
	/**
	* Properties
	* String referenceID
	* @var String referenceID
	*/
	public String referenceID
	{
		// Returns "-1" while no node is bound, which includes the time after Destroy.
		get
		{
			if (_shutterNode != null)
			{
				return _shutterNode.reference;
			}
			return "-1";
		}
	}
	/// <summary>
	/// The same node as ShutterNode, typed as the scene-graph base.
	/// </summary>
	public syvelin.Eden.SceneGraph.Base nodeBase { get { return _shutterNode; } }





	/**
	 * Destroy Directive
	 * 
	 */
	public void Destroy()
	{
		// Handlers are unsubscribed before the fields are nulled, because those handlers
		// dereference the fields.
		msUtility.onChangeEditMode -= onChangeEditMode;
		if (_shutterNode != null)
		{
			_shutterNode.onValueChangeCallback      -= onValueChangeCallback;
			_shutterNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
			_shutterNode.onTimerChangeCallback -= onTimerChange;
		}

		// An open weekly-timer panel is closed the same way as its back callback closes it: the
		// calendar-days listener is removed, then its GameObject is destroyed.
		if (_timerGfx != null)
		{
			_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
			UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
			_timerGfx = null;
		}

		// _forceTimerGfx may belong to either the force-timer panel or the timer-calendar panel,
		// so both tunnel listeners are removed. Removing a delegate that was never added has no
		// effect.
		if (_forceTimerGfx != null)
		{
			_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
			_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;

			UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
			_forceTimerGfx = null;
		}

		// With these fields null, isValid returns false, so value callbacks that arrive late
		// return early.
		_eve              = null;
		_shutterNode      = null;
		_shutterGfx       = null;
	}

	/**
	* UpdatePresentation Method
	* Update the gui element central
	* @return void
	*/
	public void UpdatePresentation()
	{
		// _shutterGfx is null after Destroy, which makes this call a no-op.
		if (_shutterGfx != null)
		{
			_shutterGfx.Update();
		}
	}

	/**
	 * Event Callback onGuiBehaviourChangeCallback
	 * @param syvelin.Eden.SceneGraph.Base sender
	 * @return void 
	 */
	private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
	{
		// Copies the node's visibility flags onto the row.
		_shutterGfx.IsHide = sender.isHide;
		_shutterGfx.IsDisable = sender.isDisable;
	}

	/**
	 * Event Callback onValueChangeCallback
	 * @param syvelin.Eden.SceneGraph.Base sender
	 * @param syvelin.Eden.SceneGraph.EChanger eChanger  
	 * @return void 
	 */
	private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
	{
		// Ignores events that arrive once the node, the row or the host has been cleared.
		if (!isValid())
		{
			return;
		}

		Shutter shutter = sender as Shutter;
		switch (eChanger)
		{
			// Model means the change started on this side. It is sent to the host, and the
			// feedback bar stays visible until the host answers.
			case EChanger.Model:
				//Send value event to the host
				_eve.DispatchNodeValue(sender);
				_shutterGfx.isFeedbackBarVisible = true;
				break;

			// Eve means the host is reporting state. The feedback bar follows isWaitingResponse,
			// and the row shows the reported value.
			case EChanger.Eve:
				_shutterGfx.isFeedbackBarVisible = shutter.isWaitingResponse;
				if (shutter.value == EShutterValue.Close)
				{
					_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_CLOSE);
				}
				else if (shutter.value == EShutterValue.Open)
				{
					_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_OPEN);
				}
				else if (shutter.value == EShutterValue.Stop)
				{
					_shutterGfx.SetValue((int)ShutterValue.SHUTTER_VALUE_STOP);
				}

				break;
		}
	}

	/**
	 * on Clock on Component
	 * 
	 */
	private void onBuildOptions()
	{
		// The global edit mode is read at click time. Modes without a case here, such as Info,
		// Normal and Recording, do nothing on click.
		switch (msUtility.editMode)
		{
			case EEditMode.Timer:
				// Wraps the node's week timers in the collection that the panel delegates below
				// use. Each delegate pushes its edited timer back with SetTimer.
				timers = new SceneWeekTimerCollection(_shutterNode.GetTimers());
				// The panel is sized to the camera's visible world width and the app height,
				// aligned to the screen, and placed at z = -1.0.
				_timerGfx = msFactory.CreateTimer("_timer_" + _shutterGfx.baseItemRow.label);
				_timerGfx.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, msScreen.AppHeight);
				_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);

				// Size, alignment and depth are applied again on every screen change, so the panel
				// follows new screen dimensions.
				_timerGfx.item.onScreenChangedCallback += delegate(float w, float h)
				{
					_timerGfx.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, msScreen.AppHeight);
					_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
					_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);
				};

				// The panel takes the layer and transparency reported by its own item callbacks.
				_timerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
				{
					_timerGfx.item.layer = Obj.layer;
				};
				_timerGfx.item.onTransparencyCallback += delegate(float transparency)
				{
					_timerGfx.item.transparency = transparency;
				};

				// The panel starts on the same layer as the row it was opened from, and shows the
				// same label.
				_timerGfx.item.layer = _shutterGfx.item.layer;
				_timerGfx.label = _shutterGfx.baseItemRow.label;

				// Adds one selectable timer per week-timer name and selects the first one, index
				// 0.
				string[] timerNames = _shutterNode.GetTimers().GetAllTimersWeekNames();
				foreach (string name in timerNames)
				{
					_timerGfx.AddTimer(name);
				}
				_timerGfx.currentTimer = 0;


				// Fills the panel with the events of the selected timer that match the selected
				// day mask. Each event gets a summary whose user data is the event object itself,
				// which later callbacks use to find it, plus a cloned shutter row showing the
				// event's stored value.
				syvelinGui3dEveTimerProControllerEvent fDelegateGetEvents = delegate(syvelinIGui3dEveTimerProController sender)
				{
					if (sender.currentTimer > -1)
					{
						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
						List<SceneWeekTimer.Event> list = timer.GetEventsByDaysMask((byte)sender.currentDayMask);
						for (int n = 0; n < list.Count; n++)
						{
							SceneWeekTimer.Event ev = list[n];

							// The last argument is false when bit 128 of daysMask is set and true
							// when it is clear. For example, mask 133 (128+4+1) gives false and
							// mask 5 gives true.
							syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(ev.daysMask, ev.hour, ev.minutes, (ev.daysMask & 128) == 128 ? false : true);
							sender.SetEventUserData(summary, ev);

							// ev.value is stored as text. byte.Parse throws if that text is not a
							// whole number from 0 to 255.
							byte value = byte.Parse(ev.value);
							syvelinIGui3dEveRowShutterProController item = CloneComponent();
							item.SetValue(value);

							summary.AddComponent(item);
							summary.Update();
						}
					}
				};

				// For a new summary, the stored mask is the day bits plus bit 128 unless the
				// summary is disabled; days 5 with an enabled summary gives 133. The event starts
				// at second 0 with value "0", and the timer is written to the node at once.
				syvelinGui3dEveTimerProControllerEventChange fDelegateCreateEvent = delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
				{
					if (sender.currentTimer > -1)
					{
						byte mask = (byte)summary.maskDays;
						mask |= (byte)(summary.disable ? 0 : 128);
						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
						SceneWeekTimer.Event newEvent = timer.AddEvent(summary.hours, summary.minutes, 0, mask, "0");
						sender.SetEventUserData(summary, newEvent);
                        _shutterNode.SetTimer(timer);
                    }
				};

				// Removes the event linked to the summary and saves the timer. A summary without
				// user data is ignored.
				syvelinGui3dEveTimerProControllerEventChange fDelegateRemoveEvent = delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
				{
					if (sender.currentTimer > -1)
					{
						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

						SceneWeekTimer.Event ev = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
						if (ev != null)
						{
							timer.RemoveEvent(ev);
							_shutterNode.SetTimer(timer);
						}
					}
				};


				// Hour, minutes and days come from the editor, the enabled bit comes from the
				// summary, and the value comes from the old event.
				syvelinGui3dEveTimerProControllerEventEdit fDelegateEditEvent = delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary)
				{
					if (sender.currentTimer > -1)
					{
						// Bit 128 is cleared or set to match the summary's state. For example,
						// editor days 3 with an enabled summary gives 131, and with a disabled
						// summary gives 3.
						int mask = edit.maskDays;
						if (summary.disable)
						{
							mask &= ~128;
						}
						else
						{
							mask |= 128;
						}

						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

						SceneWeekTimer.Event ev = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
						if (ev != null)
						{
							string value = ev.value;
							// An edit is done as remove-then-add. The summary must therefore be
							// linked to the new event, or later callbacks would look up the
							// removed one.
							timer.RemoveEvent(ev);

							SceneWeekTimer.Event editEvent = timer.AddEvent(edit.hours, edit.minutes, 0, (byte)mask, value);
							sender.SetEventUserData(summary, editEvent);

							_shutterNode.SetTimer(timer);
						}
					}
				};

				// Only the value changes here: hour, minutes and mask are kept from the old event,
				// and the new value text comes from the summary.
				syvelinGui3dEveTimerProControllerEventChange fDelegateEditValueEvent = delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
				{
					if (sender.currentTimer > -1)
					{
						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

						SceneWeekTimer.Event ev = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
						if (ev != null)
						{
							byte oldHour = ev.hour;
							byte oldMinutes = ev.minutes;
							byte oldMask = ev.daysMask;
							timer.RemoveEvent(ev);

							SceneWeekTimer.Event editEvent = timer.AddEvent(oldHour, oldMinutes, 0, oldMask, summary.GetValue());
							sender.SetEventUserData(summary, editEvent);

							_shutterNode.SetTimer(timer);
						}
					}
				};

				// Toggling a summary's enabled state rewrites its event using the summary's own
				// days, hour and minutes. It applies the same bit-128 rule as editing and keeps
				// the event's value.
				syvelinGui3dEveTimerProControllerEventChange fDelegateStateChange = delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
				{
					if (sender.currentTimer > -1)
					{
						int mask = summary.maskDays;
						if (summary.disable)
						{
							mask &= ~128;
						}
						else
						{
							mask |= 128;
						}

						SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

						SceneWeekTimer.Event ev = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
						if (ev != null)
						{
							string value = ev.value;
							timer.RemoveEvent(ev);

							SceneWeekTimer.Event editEvent = timer.AddEvent(summary.hours, summary.minutes, 0, (byte)mask, value);
							sender.SetEventUserData(summary, editEvent);

							_shutterNode.SetTimer(timer);
						}
					}
				};

				// Selecting a day and rebuilding a day both repopulate the summaries from the
				// timers collection.
				_timerGfx.onDayCallback      += fDelegateGetEvents;
				_timerGfx.onDayRebuildCallback += fDelegateGetEvents;

				_timerGfx.onCreateEventSummary += fDelegateCreateEvent;
				_timerGfx.onEventRemoveCallback   += fDelegateRemoveEvent;
				_timerGfx.onEventEditCallback	  += fDelegateEditEvent;
				_timerGfx.onEventEditValueCallback += fDelegateEditValueEvent;
				_timerGfx.onEventStateCallback     += fDelegateStateChange;

				// Back closes the panel: it removes the calendar-days listener, destroys the
				// GameObject and clears _timerGfx, so Destroy and onTimerChange skip the panel
				// afterwards.
				_timerGfx.onBackCallback  = delegate(syvelinIGui3dEveTimerProController sender)
				{
					_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
					UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
					_timerGfx = null;
				};

				// Sends the calendar's selected dates to the host under days_set. With two dates,
				// the loop builds ["d1","d2", and the Substring drops the final comma before ] is
				// appended; with no dates the text is []. Invariant-culture formatting matches the
				// invariant-culture parsing in onCalendarDaysLogicDataMessage.
				_timerGfx.onCalendarDaysChangeCallback += delegate(syvelinIGui3dEveTimerProController sender)
				{
					DateTime[] dates = sender.selectedDateInCalendar;
					string arrayDates = "[";
					foreach (DateTime date in dates)
					{
						arrayDates += "\"" + date.ToString(CultureInfo.InvariantCulture) + "\",";
					}
					if ((dates != null) && (dates.Length > 0))
					{
						arrayDates = arrayDates.Substring(0, arrayDates.Length - 1);
					}
					arrayDates += "]";

					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("days_set", arrayDates);
					LogicDataTunnelProtocol daysMessage = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _shutterNode.reference, parameters);
					msUtility.logicDataTunnelManager().SendMessage(daysMessage);
				};

				// An event editor that is handed to the timer panel. Its back and delete callbacks
				// both call Show(false, ...) on its item.
				syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
				oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders)
				{
					int bitMaskDays = senders.maskDays;
					string test = String.Empty;

					if ((bitMaskDays & 1) == 1)
					{
						test += "MO ";
					}
					if ((bitMaskDays & 2) == 2)
					{
						test += "TU ";
					}
					if ((bitMaskDays & 4) == 4)
					{
						test += "WE ";
					}
					if ((bitMaskDays & 8) == 8)
					{
						test += "TH ";
					}
					if ((bitMaskDays & 16) == 16)
					{
						test += "FR ";
					}
					if ((bitMaskDays & 32) == 32)
					{
						test += "SA ";
					}
					if ((bitMaskDays & 64) == 64)
					{
						test += "SU ";
					}

					oEventGfx.item.Show(false, true, 0, true);
				};
				oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders)
				{
					oEventGfx.item.Show(false, true, 0, true);
				};

				// The editor is placed 0.1 below the timer panel's z, and that offset is
				// recomputed from the panel's depth on every screen change.
				oEventGfx.item.size                        = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, msScreen.AppHeight);
				oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
				oEventGfx.item.transform.localPosition     = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
				oEventGfx.item.onScreenChangedCallback = delegate(float w, float h)
				{
					oEventGfx.item.size                    = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, msScreen.AppHeight);
					oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
					oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x,
																		 oEventGfx.item.transform.localPosition.y,
																		 _timerGfx.item.transform.localPosition.z - 0.1f);
				};
				// The editor is created inactive and then given to the timer panel through
				// SetEventController.
				oEventGfx.item.isActive = false;

				_timerGfx.SetEventController(oEventGfx);
				oEventGfx.Update();

				// Today is selected before the events are rebuilt. The clear, dispatch and update
				// calls are the same sequence onTimerChange runs after a host update.
				_timerGfx.SelectToday();
				_timerGfx.RemoveAllEvents();
				_timerGfx.DispatchEvents();
				_timerGfx.Update();

				//request the days to the server
				_shutterNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
				// The listener is attached before the days_get request is sent, so a response is
				// not missed. It stays attached until the back callback or Destroy removes it.
				Dictionary<string, string> daysParameters = new Dictionary<string, string>();
				daysParameters.Add("days_get", string.Empty);
				LogicDataTunnelProtocol request = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _shutterNode.reference, daysParameters);
				msUtility.logicDataTunnelManager().SendMessage(request);

				break;
			// Hands the row to an edit-UI controller. Its remove action detaches the node from its
			// parent and, when a scene controller was supplied, refreshes the current node view.
			case EEditMode.EditUI:
				editUIMVController _editUIController;
				_editUIController = new editUIMVController(_shutterNode, _shutterGfx, true);
				_editUIController.onRemoveClicked = delegate(editUIMVController sender)
				{
					_shutterNode.parent.RemoveChild(_shutterNode);
					if (_msSceneController != null)
					{
						_msSceneController.RefreshCurrentNode();
					}
				};

				break;
			case EEditMode.Favorites:
				// Favorites needs the scene controller; without one the click does nothing.
				// Showing the confirm bar marks the row as added, as onChangeEditMode does for
				// rows already in the favorite list.
				if (_msSceneController == null) break;
				_msSceneController.AddFavoriteToCurrentNode(_shutterNode);
				_shutterGfx.baseItemRow.isConfirmActionBarVisible = true; 
				break;
			case EEditMode.ForceTimer:
				
				// Opens a full-app-size panel at z = -1.0. Its rows come from the host's get
				// response and from the add callback.
				_forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
				_forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x,
					_forceTimerGfx.item.transform.localPosition.y,
					-1.0f);

				// Size, alignment and depth are applied again on every screen change.
				_forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h)
				{
					_forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
					_forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x,
						_forceTimerGfx.item.transform.localPosition.y,
						-1.0f);
				};

				_forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
				{
					_forceTimerGfx.item.layer = Obj.layer;
				};
				_forceTimerGfx.item.onTransparencyCallback += delegate(float transparency)
				{
					_forceTimerGfx.item.transparency = transparency;
				};

				// The panel starts on the row's layer and shows the row's label.
				_forceTimerGfx.item.layer = _shutterGfx.item.layer;
				_forceTimerGfx.label = _shutterGfx.baseItemRow.label;

				// Back sends every row to the host as JSON under set, with each row stamped with
				// this shutter's reference. It then destroys the panel and removes the response
				// listener.
				_forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
				{
					//retrieve all the rows' datas
					List<ForceTimerModel> data = sender.GetData();
					foreach (ForceTimerModel of in data)
					{
						of.ComponentID = _shutterNode.reference;
					}
					//transform the datas in a JSON string
					String json = ForceTimerModel.ToJSON(data);

					//send the datas
					var parameters = new Dictionary<string, string>();
					parameters.Add("set", json);

					var message = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
						ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
						LogicDataTunnelProtocol.EVELogicID,
						_shutterNode.reference, parameters);
					msUtility.logicDataTunnelManager().SendMessage(message);
					UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
					_forceTimerGfx = null;
					_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
				};

				// Add creates a start/end-date row holding a cloned shutter control set to the
				// node's current value. A value outside Close, Open and Stop keeps the value the
				// clone copied from the main row.
				_forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
				{
					syvelinIGui3dEveRowForceTimerProController item = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
					syvelinIGui3dEveRowShutterProController item2 = CloneComponent();
					if (_shutterNode.value == EShutterValue.Close)
					{
						item2.SetValue((int) ShutterValue.SHUTTER_VALUE_CLOSE);
					}
					else if (_shutterNode.value == EShutterValue.Open)
					{
						item2.SetValue((int) ShutterValue.SHUTTER_VALUE_OPEN);
					}
					else if (_shutterNode.value == EShutterValue.Stop)
					{
						item2.SetValue((int) ShutterValue.SHUTTER_VALUE_STOP);
					}

					item.AddComponent(item2);
					item.Update();
				};

				// The listener is attached before the get request, so the response can fill the
				// panel.
				_shutterNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

				Dictionary<string, string> parameters2 = new Dictionary<string, string>();
				parameters2.Add("get", string.Empty);
				LogicDataTunnelProtocol request2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
					ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
					LogicDataTunnelProtocol.EVELogicID,
					_shutterNode.reference, parameters2);
				msUtility.logicDataTunnelManager().SendMessage(request2);

				break;

			case EEditMode.TimerCalendar:
				// Timer-calendar mode reuses the force-timer panel and the _forceTimerGfx field.
				// It differs in its plugin type (TimerCalendar), its start-date-only rows and its
				// own response listener.
				_forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
				_forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_forceTimerGfx.item.transform.localPosition = new Vector3(
					_forceTimerGfx.item.transform.localPosition.x,
					_forceTimerGfx.item.transform.localPosition.y,
					-1.0f);

				// Size, alignment and depth are applied again on screen changes, as in force-timer
				// mode.
				_forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h)
				{
					_forceTimerGfx.item.size =
						new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					_forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
					_forceTimerGfx.item.transform.localPosition = new Vector3(
						_forceTimerGfx.item.transform.localPosition.x,
						_forceTimerGfx.item.transform.localPosition.y,
						-1.0f);
				};

				_forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
				{
					_forceTimerGfx.item.layer = Obj.layer;
				};
				_forceTimerGfx.item.onTransparencyCallback += delegate(float transparency)
				{
					_forceTimerGfx.item.transparency = transparency;
				};

				// The panel starts on the row's layer and shows the row's label.
				_forceTimerGfx.item.layer = _shutterGfx.item.layer;
				_forceTimerGfx.label = _shutterGfx.baseItemRow.label;

				// Back sends the rows under set with the TimerCalendar plugin type, then closes
				// the panel and removes its own listener.
				_forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
				{
					//retrieve all the rows' datas
					List<ForceTimerModel> data = sender.GetData();
					foreach (ForceTimerModel of in data)
					{
						of.ComponentID = _shutterNode.reference;
					}
					//transform the datas in a JSON string
					String json = ForceTimerModel.ToJSON(data);

					//send the datas
					var parameters = new Dictionary<string, string>();
					parameters.Add("set", json);

					var message = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
						ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
						LogicDataTunnelProtocol.EVELogicID,
						_shutterNode.reference, parameters);
					msUtility.logicDataTunnelManager().SendMessage(message);
					UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
					_forceTimerGfx = null;
					_shutterNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
				};

				// Add creates a start-date row with a cloned shutter control set to the node's
				// current value.
				_forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
				{
					syvelinIGui3dEveRowForceTimerProController item2 = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
					syvelinIGui3dEveRowShutterProController item = CloneComponent();
					if (_shutterNode.value == EShutterValue.Close)
					{
						item.SetValue((int) ShutterValue.SHUTTER_VALUE_CLOSE);
					}
					else if (_shutterNode.value == EShutterValue.Open)
					{
						item.SetValue((int) ShutterValue.SHUTTER_VALUE_OPEN);
					}
					else if (_shutterNode.value == EShutterValue.Stop)
					{
						item.SetValue((int) ShutterValue.SHUTTER_VALUE_STOP);
					}

					item2.AddComponent(item);
					item2.Update();
				};

				// The listener is attached before the get request is sent.
				_shutterNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

				Dictionary<string, string> parameters3 = new Dictionary<string, string>();
				parameters3.Add("get", string.Empty);
				LogicDataTunnelProtocol request3 = new LogicDataTunnelProtocol(
					ELogicDataTunnelPluginType.TimerCalendar,
					ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
					LogicDataTunnelProtocol.EVELogicID, _shutterNode.reference, parameters3);
				msUtility.logicDataTunnelManager().SendMessage(request3);

				break;
		}
	}

	/**
	 * Timer change on Eve
	 * 
	 */
	private void onTimerChange(Base sender, SceneWeekTimer oTimer, EChanger eChanger)
	{
		// Keeps the row's timed marker in step on every timer change. While the panel is open, its
		// feedback bar shows whether the host still owes a response for this timer.
		_shutterGfx.baseItemRow.isTimed = _shutterNode.isTimed;
		if (_timerGfx != null)
		{
			_timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
		}
		switch (eChanger)
		{
			// Model changes are sent to the host.
			case EChanger.Model:
				_eve.DispatchTimer(oTimer);
				break;
			case EChanger.Eve:
				// Eve changes replace the working collection with the node's timers. If the panel
				// is open, its summaries are rebuilt from that collection.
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

	/**
	 * Clone Component
	 * 
	 */
	private syvelinIGui3dEveRowShutterProController CloneComponent()
	{
		// Creates a fresh shutter row with this row's label, icons and current value, styled as a
		// background-less icon row for use inside timer summaries and force-timer rows. Callers
		// may overwrite the value afterwards.
		syvelinIGui3dEveRowShutterProController rowSlider = msFactory.CreateShutter(_shutterGfx.baseItemRow.label);

		var value = _shutterGfx.GetValue();
		rowSlider.SetIcons(_shutterGfx.arrowLeftIcon, _shutterGfx.handIcon, _shutterGfx.arrowRightIcon, _shutterGfx.GetValueAsEnum());
		rowSlider.SetValue(_shutterGfx.GetValue());

		rowSlider.baseItemRow.withoutBackground = true;
		rowSlider.isTimerRow = true;
		rowSlider.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
		return rowSlider;
	}

	private void onChangeEditMode(EEditMode mode)
    {
		// The confirm bar is reset on every mode change; only the Favorites case can turn it back
		// on.
		if (_shutterGfx != null)
		{
			_shutterGfx.baseItemRow.isConfirmActionBarVisible = false;
		}

		// Info, Normal and Recording use the plain row, while the editing modes switch the row to
		// timer mode. A mode with no case only resets the confirm bar.
		switch (mode)
		{
			case EEditMode.Info:
				if (_shutterGfx != null)
				{
					_shutterGfx.isTimerMode = false;
				}
				break;

			case EEditMode.Normal:
				if (_shutterGfx != null)
				{
					_shutterGfx.isTimerMode = false;
				}
				break;

			
			case EEditMode.Recording:
				if (_shutterGfx != null)
				{
					_shutterGfx.isTimerMode = false;
				}
				break;

			case EEditMode.Timer:
			case EEditMode.EditUI:
			case EEditMode.ForceTimer:
			case EEditMode.TimerCalendar:
				if (_shutterGfx != null)
				{
					_shutterGfx.isTimerMode = true;
				}
				break;
			case EEditMode.Favorites:
				if (_shutterGfx != null)
				{
					_shutterGfx.isTimerMode = true;

					// The confirm bar is shown when the current favorite node already lists a node
					// with this shutter's reference.
					if ((_msSceneController != null) && (_msSceneController.currentFavoriteNode != null) && (_msSceneController.currentFavoriteNode.favoriteList != null))
                    {
						_shutterGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _shutterNode.reference).Count() > 0;
					}
				}
				break;
        }
    }

	/**
	 * Is Valid
	 * 
	 */
	private Boolean isValid()
	{
		// Used by onValueChangeCallback to drop events that arrive after Destroy.
		return ((_shutterGfx != null)
		&& (_eve != null)
		&& (_shutterNode != null));
	}

	/**
	 * Callback onCalendarDaysLogicDataMessage
	 * 
	 * @param Base sender_base
	 * @param EChanger eChanger
	 */
	private void onCalendarDaysLogicDataMessage(Base sender_base, EChanger eChanger)
	{
		// All tunnel listeners receive every tunnel change; only host-originated ones are handled
		// here.
		if (eChanger != EChanger.Eve) return;

		// Parses the tunnel's current JSON and accepts it only if it is a Timer response addressed
		// to this shutter's reference.
		LogicDataTunnelProtocol message = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

		if ((message != null) && (message.componentReference == _shutterNode.reference) && (message.plugin == ELogicDataTunnelPluginType.Timer) && (message.command == ELogicDataTunnelCommandType.Response))
		{
			if (message.parameters.ContainsKey("days_get"))
			{
				DateTime[] dates = new DateTime[0];
				
				// The payload is Base64. If it decodes to empty text, the calendar is left
				// untouched.
				string datesAsArray = LogicDataTunnelProtocol.DecodeBase64(message.parameters["days_get"]);
                if (!String.IsNullOrEmpty(datesAsArray))
                {
					List<object> parsed = syvelin.syvelinJson.ParseAsArray(datesAsArray);
					if (parsed != null)
                    {
						// The array grows by one slot per entry. If an entry fails to parse,
						// TryParse leaves DateTime.MinValue in that slot.
						foreach (String adate in parsed)
						{
							Array.Resize(ref dates, dates.Length + 1);
							DateTime.TryParse(adate, CultureInfo.InvariantCulture, DateTimeStyles.None, out dates[dates.Length - 1]);
						}
					}

					// The panel may have been closed before the response arrived.
					if (_timerGfx != null)
					{
						_timerGfx.selectedDateInCalendar = dates;
					}

					syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
				}
			}
		}
	}

	/**
	 * Callback onForceTimerLogicDataMessage
	 * 
	 * @param Base sender_base
	 * @param EChanger eChanger
	 */
	private void onForceTimerLogicDataMessage(Base sender_base, EChanger eChanger)
	{
		// Only host-originated tunnel changes are handled.
		if (eChanger != EChanger.Eve) return;

		// Accepts only a ForceTimer response addressed to this shutter's reference.
		LogicDataTunnelProtocol message = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

		if ((message != null)
			&& (message.componentReference == _shutterNode.reference)
			&& (message.plugin == ELogicDataTunnelPluginType.ForceTimer)
			&& (message.command == ELogicDataTunnelCommandType.Response))
		{
			// The get payload is Base64-encoded JSON describing the rows.
			if (message.parameters.ContainsKey("get"))
			{
				//get the JSON string
				String json = LogicDataTunnelProtocol.DecodeBase64(message.parameters["get"]);
				//parse the JSON string to get the rows' data
				List<ForceTimerModel> fromJSON = ForceTimerModel.FromJSON(json);

				syvelin.Console.WriteLine("DATA ARRIVED");
				if (_forceTimerGfx != null)
				{
					// Existing rows are cleared first, so a repeated response replaces the list
					// instead of adding to it.
					_forceTimerGfx.removeAllItemToList();
					foreach (ForceTimerModel of in fromJSON)
					{
						//add item to slider pannel
						syvelinIGui3dEveRowForceTimerProController item = _forceTimerGfx.addEvent(
							EForceTimerRowStyle.StartEndDate);
						//create and set new shutter item
						syvelinIGui3dEveRowShutterProController item2 = CloneComponent();
						// If Value is not an integer, the clone keeps the value it copied from the
						// main row.
						int value = Int32.MinValue;
						if (Int32.TryParse(of.Value, out value))
						{
							item2.SetValue(value);
						}
						item.startDateTime = of.StartDate;
						item.endDateTime = of.EndDate;
						item.uiStyle = EForceTimerRowStyle.StartEndDate;

						//add row to list
						item.AddComponent(item2);
						
						
						item.Update(); // don't forget to update the row
					}

				}
			}
		}
	}

	/**
	 * Callback onTimerCalendarLogicDataMessage
	 * 
	 * @param Base sender_base
	 * @param EChanger eChanger
	 */
	private void onTimerCalendarLogicDataMessage(Base sender_base, EChanger eChanger)
	{
		// Only host-originated tunnel changes are handled.
		if (eChanger != EChanger.Eve) return;

		// Accepts only a TimerCalendar response addressed to this shutter's reference.
		LogicDataTunnelProtocol message = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

		if ((message != null)
			&& (message.componentReference == _shutterNode.reference)
			&& (message.plugin == ELogicDataTunnelPluginType.TimerCalendar)
			&& (message.command == ELogicDataTunnelCommandType.Response))
		{
			if (message.parameters.ContainsKey("get"))
			{
				//get the JSON string
				String json = LogicDataTunnelProtocol.DecodeBase64(message.parameters["get"]);
				//parse the JSON string to get the rows' data
				List<ForceTimerModel> fromJSON = ForceTimerModel.FromJSON(json);

				syvelin.Console.WriteLine("DATA ARRIVED");
				if (_forceTimerGfx != null)
				{
					// Existing rows are cleared first, so a repeated response replaces the list.
					_forceTimerGfx.removeAllItemToList();
					foreach (ForceTimerModel of in fromJSON)
					{
						//add item to slider pannel
						syvelinIGui3dEveRowForceTimerProController item = _forceTimerGfx.addEvent(
							EForceTimerRowStyle.StartEndDate);

						//create and set new item
						syvelinIGui3dEveRowShutterProController item2 = CloneComponent();

						// If Value is not an integer, the clone keeps the value it copied from the
						// main row.
						int value = Int32.MinValue;
						if (Int32.TryParse(of.Value, out value))
						{
							item2.SetValue(value);
						}
						item.startDateTime = of.StartDate;
						item.endDateTime = of.EndDate;
						// Rows are created with the start/end style and switched to the start-date
						// style here, matching the rows made by this mode's add callback.
						item.uiStyle = EForceTimerRowStyle.StartDate;

						//add row to list
						item.AddComponent(item2);
						item.Update(); // don't forget to update the row
					}
				}
			}
		}
	}
}
