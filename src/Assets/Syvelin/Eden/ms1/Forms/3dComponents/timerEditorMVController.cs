/*
 * Links one timer-editor scene node to its row widget and to the EVE client, and opens a
 * full-screen weekly timer panel for the component that node edits. The constructor wires node,
 * row and edit-mode events, and `Destroy` removes most of those subscriptions. A row click stamps
 * a new value on the node and calls `OpenComponentTimer`. That method copies the component's week
 * timers into `timers`, builds the panel, and attaches callbacks; each event create, edit or
 * remove changes a week in `timers` and writes it back with `SetTimer`. Model-side changes go to
 * the EVE through `DispatchNodeValue` and `DispatchTimer`. EVE-side timer changes rebuild
 * `timers`, and calendar days travel as requests and responses over the scene's logic data tunnel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using syvelin.Unity.Gui;

/******************************************************************
** Descripción: 
** Controlador del Componente Timer.
** Con este clase se crea la Logica del Timer.
** Se debe organizar los Eventos Where que se insertan
** en el controlador del Timer, donde se coloca la
** Lógica que relaciona los elementos visuales 
** con la Lógica de los mensajes del EVE.
*****************************************************************/
public class timerEditorMVController : IBaseMVController
{
	/// <summary>
	/// All five references are stored first, because the handlers attached below read these fields.
	/// `msSceneController` is optional and is only used when a removal needs the current node
	/// refreshed.
	/// </summary>
	public timerEditorMVController(TimerEditor timerEditorNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowTimerEditorProController timerEditorGfx, ResourcesManager m_resources, msSceneController msSceneController = null)
	{
		_timerEditorNode			= timerEditorNode;				//Guarde los datos del componente 
		_eve						= eve;							//Guarde la referencia del EVE. 
		_timerEditorGfx				= timerEditorGfx;				//Guarde el Componente Timer (Gráfico) 
		_msSceneController			= msSceneController;			//Guarde el Scene Controller
		_m_resources				= m_resources;					//Guarde el Cargar Recursos
		
		// Applies the current edit mode at once, so the row starts in the right timer-mode state
		// before any mode change arrives; `onChangeEditMode` checks for a null row itself.
		onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

		// With either the node or the row missing, no node or row events are hooked, and the
		// controller only reacts to edit-mode changes.
		if(_timerEditorNode != null && _timerEditorGfx != null)
		{
			_timerEditorGfx.baseItemRow.boldText = _timerEditorNode.boldText;

			_timerEditorNode.onGuiBehaviourChangeCallback	+= onGuiBehaviourChangeCallback;
			_timerEditorNode.onValueChangeCallback 			+= onValueChangeCallback;
			// `componentToEdit` is dereferenced here without a check, so a node passed in with
			// both references present must already have a component to edit.
			_timerEditorNode.componentToEdit.onTimerChangeCallback 	+= onTimerChange;

			// Each button click writes a fresh GUID string as the node value, so the value always
			// differs from the one before, and then tries to open the timer panel.
			_timerEditorGfx.onTimerButtonClick += delegate(syvelinIGui3dEveRowTimerEditorProController a)
			{
				_timerEditorNode.SetValue(Guid.NewGuid().ToString());
				OpenComponentTimer();
			};

			_timerEditorGfx.onClickComponentCallback	+= onBuildOptions;
			
			// Runs after `onGuiBehaviourChangeCallback` is attached, so the row can get the node's
			// hide and disable state through that handler.
			_timerEditorNode.ComputeGuiBehaviour();
		}
	}

	/// <summary>
	/// Null only after `Destroy`; `referenceID` and `isValid` both test it.
	/// </summary>
	private syvelin.Eden.SceneGraph.TimerEditor _timerEditorNode;
	
	public syvelin.Eden.SceneGraph.TimerEditor FormNode
	{
		get
		{
			return _timerEditorNode;
		}
	}

	private IEveClientController _eve;
	
	public IEveClientController Eve
	{
		get
		{
			return _eve;
		}
	}

	private syvelinIGui3dEveRowTimerEditorProController _timerEditorGfx;

	private msSceneController _msSceneController;

	private ResourcesManager _m_resources;

	/// <summary>
	/// Working copy of the edited component's week timers. It is built when the panel opens and
	/// rebuilt when the EVE reports a timer change. Every panel callback looks up weeks in it by
	/// `currentTimer`.
	/// </summary>
	private SceneWeekTimerCollection timers;

	/// <summary>
	/// Open timer panel, or null when none is open. `OpenComponentTimer` only builds a panel while
	/// this is null, and the panel's back callback clears it, so at most one panel per controller
	/// exists at a time.
	/// </summary>
	private syvelinIGui3dEveTimerProController _timerGfx;
	
	public syvelinIGui3dEveRowTimerEditorProController FormGfx
	{
		get
		{
			return _timerEditorGfx;
		}
	}
	
	public syvelinIGui3dBaseController baseGfx
	{
		get
		{
			return _timerEditorGfx;
		}
	}
	
	/// <summary>
	/// Gives the node's reference, or the string "-1" once the node is gone, for example after
	/// `Destroy` has cleared it.
	/// </summary>
	public string referenceID
	{
		get
		{
			if (_timerEditorNode != null)
			{
				return _timerEditorNode.reference;
			} else {
				return "-1";
			}
		}
	}
	
	public syvelin.Eden.SceneGraph.Base nodeBase
	{
		get
		{
			return _timerEditorNode;
		}
	}
	
	/// <summary>
	/// Unhooks the edit-mode, node, tunnel and timer handlers, then drops the references, so later
	/// callbacks fail `isValid` and return early.
	/// </summary>
	public void Destroy()
	{
		msUtility.onChangeEditMode -= onChangeEditMode;

		if(_timerEditorNode != null)
		{
			_timerEditorNode.onValueChangeCallback 			-= onValueChangeCallback;
			_timerEditorNode.onGuiBehaviourChangeCallback	-= onGuiBehaviourChangeCallback;
			// Removing a handler that was never added is allowed for C# events, so this runs even
			// when no panel was ever opened.
			_timerEditorNode.scene.logicDataTunnel.onValueChangeCallback	-= onCalendarDaysLogicDataMessage;

			if(_timerEditorNode.componentToEdit != null)
			{
				_timerEditorNode.componentToEdit.onTimerChangeCallback 	-= onTimerChange;
			}
		}
		
		// The row and node are dropped after unsubscribing, because the unsubscribe lines above
		// still need them.
		_eve						= null;
		_timerEditorNode			= null;
		_timerEditorGfx				= null;
	}
	
	public void UpdatePresentation()
	{
		if (_timerEditorGfx != null) 
		{
			_timerEditorGfx.Update();
		}
	}
	
	/// <summary>
	/// Copies the node's hide and disable flags straight onto the row; the row is not null-checked
	/// here, because the constructor only subscribes this handler when the row exists.
	/// </summary>
	private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
	{
		_timerEditorGfx.IsHide = sender.isHide;
		_timerEditorGfx.IsDisable = sender.isDisable;
	}
	
	/// <summary>
	/// Returns before anything else once `Destroy` has cleared the EVE, node or row.
	/// </summary>
	private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
	{
		if (!isValid())
		{
			return;
		}

		TimerEditor editor = sender as TimerEditor;

		// Only changes made on the model side are sent to the EVE. Values that came from the EVE
		// are not sent back, and any other changer value is ignored.
		switch (eChanger) 
		{
		case EChanger.Model:
			//Sí el valor fue cambiado por el Model, entonces
			// actualice el valor en el EVE.
			_eve.DispatchNodeValue(sender);
			break;
		case EChanger.Eve:
			break;
		}
	}

	private void onChangeEditMode(EEditMode mode)
    {
		// Info, Normal and Recording turn timer mode off. Timer, EditUI, ForceTimer, Favorites and
		// TimerCalendar turn it on. Any other mode leaves the row's flag unchanged.
		switch (mode) 
		{
		case EEditMode.Info:
			if(_timerEditorGfx != null)
			{
				_timerEditorGfx.isTimerMode = false;
			}
			break;
		case EEditMode.Normal:
			if(_timerEditorGfx != null)
			{
				_timerEditorGfx.isTimerMode = false;
			}
			break;
		case EEditMode.Recording:
			if(_timerEditorGfx != null)
			{
				_timerEditorGfx.isTimerMode = false;
			}
			break;
		case EEditMode.Timer:
		case EEditMode.EditUI:
		case EEditMode.ForceTimer:
		case EEditMode.Favorites:
		case EEditMode.TimerCalendar:
			if(_timerEditorGfx != null)
			{
				_timerEditorGfx.isTimerMode = true;
			}
			break;
		}
    }

	/// <summary>
	/// Builds the full timer panel in a fixed order: the week data, the panel and its screen hooks,
	/// the week tabs, the day and event callbacks, the event editor, the first display, and then
	/// the calendar-days request.
	/// </summary>
	private void OpenComponentTimer()
	{
		// Opens only when there is a component, `isValidTimerNode` accepts its type, no panel is
		// already open, and the global `isTimed` flag is set. Otherwise the call does nothing.
		if(_timerEditorNode.componentToEdit != null && 
			isValidTimerNode(_timerEditorNode.componentToEdit) && 
			_timerGfx == null && 
			msUtility.isTimed)
		{		
			// Takes a snapshot of the component's timers; the edit callbacks change this copy and
			// push whole weeks back through `SetTimer`.
			timers = new SceneWeekTimerCollection(_timerEditorNode.componentToEdit.GetTimers());
			_timerGfx = msFactory.CreateTimer("_timer_"+_timerEditorNode.componentToEdit.name);
			// Sizes the panel to the app screen, aligns it and sets its local z to -1. The
			// screen-change hook below repeats the same three steps after every resize.
			_timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
			_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
			_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
			
			_timerGfx.item.onScreenChangedCallback += delegate(float w, float h)
			{
				_timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				_timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
				_timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
			};
			
			// Keeps the panel on the same layer as the object whose layer changed, and the
			// transparency hook forwards each new transparency in the same way.
			_timerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
			{
				_timerGfx.item.layer = Obj.layer;
			};
			
			_timerGfx.item.onTransparencyCallback += delegate(float transparency)
			{
				_timerGfx.item.transparency = transparency;
			};
			
			// Starts the panel on the row's layer; the event editor copies the panel's layer
			// later.
			_timerGfx.item.layer = _timerEditorGfx.item.layer;
			
			_timerGfx.label = _timerEditorNode.componentToEdit.name;

			// Adds one tab per week name, in the order `GetAllTimersWeekNames` returns them. That
			// tab position is the same index later passed to `GetTimerWeekByIndex`.
			string[] weekNames = _timerEditorNode.componentToEdit.GetTimers().GetAllTimersWeekNames();

			foreach (var value in weekNames) 
			{
				_timerGfx.AddTimer(value);
			}
			
			// Selects the first week, so `currentTimer` is 0 and not -1 when the day callbacks
			// first run.
			_timerGfx.currentTimer = 0;
			
			// One handler serves both a day click and a day rebuild. It adds one summary row for
			// each event of the selected week whose mask matches the current day mask.
			syvelinGui3dEveTimerProControllerEvent onDayClickOrReDayCallback = delegate(syvelinIGui3dEveTimerProController sender) 
			{
				// -1 means no week is selected, and then nothing is listed; every panel callback
				// below uses the same guard.
				if(sender.currentTimer > -1)
				{					
					/*
			         * Por defecto se buscan todos los Eventos del Día
			         * para agregarlos a la Lista que se despliega en la fecha,
			         * no importa que esten desabilitados.
			         */
					
					SceneWeekTimer week = timers.GetTimerWeekByIndex(sender.currentTimer);
					
					// The day mask is cast to a byte, so only its low eight bits reach
					// `GetEventsByDaysMask`.
					List<SceneWeekTimer.Event> events = week.GetEventsByDaysMask((byte)sender.currentDayMask);
					
					for (int i = 0; i < events.Count; i++) 
					{
						SceneWeekTimer.Event events_entry = events[i];
						
						// The last argument is true exactly when bit 0x80 of the event's mask is
						// clear. This matches `onCreateEventSummary`, which sets that bit only for
						// summaries that are not disabled. For example, a mask of 0x85 gives false
						// and 0x05 gives true.
						syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(
							events_entry.daysMask,
							events_entry.hour,
							events_entry.minutes,
							((events_entry.daysMask & 0x80) == 0x80) ? false : true);
						
						// Ties the summary to its event object, so the remove, edit and state
						// callbacks can find the event again from the summary alone.
						sender.SetEventUserData(summary,events_entry);
						
						
						// Builds a small copy of the component's own widget for the summary and
						// sets it to the event's stored value. How `value` is read depends on the
						// type: a byte, a uint colour, an invariant-culture float, or nothing at
						// all.
						switch (_timerEditorNode.componentToEdit.eType) 
						{
						case EType.Switch:
							Switch switchNode = _timerEditorNode.componentToEdit as Switch;
							syvelinIGui3dEveRowSwitchProController switchSummary = CloneComponentSwitch(switchNode);
							// Any non-zero byte counts as on and only "0" counts as off;
							// `byte.Parse` throws on text that is not a number from 0 to 255.
							byte onSwitchValue = byte.Parse(events_entry.value);
							
							if(onSwitchValue == 0)
							{
								switchSummary.SetValue(false);
							}
							else
							{
								switchSummary.SetValue(true);
							}
							summary.AddComponent(switchSummary);
							break;	
							
						case EType.TimedThermostat:
							TimedThermostat chronothermosNode = _timerEditorNode.componentToEdit as TimedThermostat;
							syvelinIGui3dEveRowChronothermostatProController chronothermosSummary = CloneComponentChronothermostat(chronothermosNode);
							byte onchronothermosValue = byte.Parse(events_entry.value);
							
							if(onchronothermosValue == 0)
							{
								chronothermosSummary.SetValue(false);
							}
							else
							{
								chronothermosSummary.SetValue(true);
							}
							summary.AddComponent(chronothermosSummary);
							break;
							
						case EType.RemoteScenario:
							RemoteScenario remoteScenarioNode = _timerEditorNode.componentToEdit as RemoteScenario;
							syvelinIGui3dEveRowRemoteScenarioProController remoteScenarioSummary = CloneComponentRemoteScenario(remoteScenarioNode);
							// Remote scenario and, further down, pulse and scenario summaries
							// ignore the event's value and always show a fixed stopped or off
							// state.
							remoteScenarioSummary.SetValue(ESceneRecorderState.Stop);
							summary.AddComponent(remoteScenarioSummary);
							break;
							
						case EType.RGBLight:
							RGBLight rgbNode = _timerEditorNode.componentToEdit as RGBLight;
							syvelinIGui3dEveRowRGBProController rgbSummary = CloneComponentRGB(rgbNode);
							// The event value is read as an unsigned integer colour and applied
							// with the same `ColorFromUint32` conversion used for the node's live
							// value.
							rgbSummary.setColor(
								(Color32)syvelinMathUtility.ColorFromUint32(uint.Parse(events_entry.value)),
								true
								);
							
							// The scene's colour presets are converted the same way, so the
							// summary shows the same palette as the RGB component.
							List<Color32> colors = new List<Color32>();
							
							foreach (var color in rgbNode.scene.colorPresets) 
							{
								colors.Add((Color32)syvelinMathUtility.ColorFromUint32(color.value));
							}
							
							summary.AddComponent(rgbSummary,colors,rgbNode.name);
							break;
							
						case EType.Lock:
							Lock lockNode = _timerEditorNode.componentToEdit as Lock;
							syvelinIGui3dEveRowLockProController lockSummary = CloneComponentLock(lockNode);
							
							byte onLockValue = byte.Parse(events_entry.value);
							
							if(onLockValue == 0)
							{
								lockSummary.SetValue(false);
							}
							else
							{
								lockSummary.SetValue(true);
							}
							
							summary.AddComponent(lockSummary);
							break;
							
						case EType.Pulse:
							Pulse pulseNode = _timerEditorNode.componentToEdit as Pulse;
							syvelinIGui3dEveRowPulseProController pulseSummary = CloneComponentPulse(pulseNode);
							pulseSummary.SetValue(false);
							
							summary.AddComponent(pulseSummary);
							break;	
							
						case EType.Combo:
							Combo comboNode = _timerEditorNode.componentToEdit as Combo;
							syvelinIGui3dEveRowDropDownProController dropDownSummary = CloneComponentDropDown(comboNode);
							
							// The stored byte is used directly as the drop-down's selected index.
							byte dropIndex = byte.Parse(events_entry.value);
							
							dropDownSummary.selectedItem = dropIndex;
							
							summary.AddComponent(dropDownSummary);
							break;	
							
						case EType.Scenario:
							Scenario scenarioNode = _timerEditorNode.componentToEdit as Scenario;
							syvelinIGui3dEveRowScenarioProController scenarioSummary  = CloneComponentScenario(scenarioNode);
							scenarioSummary.SetValue(false);
							summary.AddComponent(scenarioSummary);
							break;	
							
						case EType.Seeker:
							Seeker seekerNode = _timerEditorNode.componentToEdit as Seeker;
							syvelinIGui3dEveRowSeekerProController seekerSummary = CloneComponentSeeker(seekerNode);
							
							// Bytes 0 to 4 map to Idle, PrevPlay, PrevStop, NextPlay and NextStop.
							// Any other byte leaves the value that `CloneComponentSeeker` copied
							// from the node.
							byte seekerVaue = byte.Parse(events_entry.value);
							switch (seekerVaue) 
							{
							case 0:
								seekerSummary.SetValue(ESeekerValue.Idle);
								break;
							case 1:
								seekerSummary.SetValue(ESeekerValue.PrevPlay);
								break;
							case 2:
								seekerSummary.SetValue(ESeekerValue.PrevStop);
								break;
							case 3:
								seekerSummary.SetValue(ESeekerValue.NextPlay);
								break;
							case 4:
								seekerSummary.SetValue(ESeekerValue.NextStop);
								break;
							}

							summary.AddComponent(seekerSummary);
							break;	
							
						case EType.Shutter:
							Shutter shutterNode = _timerEditorNode.componentToEdit as Shutter;
							syvelinIGui3dEveRowShutterProController shutterSummary = CloneComponentShutter(shutterNode);
							byte onShutterValue = byte.Parse(events_entry.value);
							
							// The shutter summary gets the raw byte, on the same numeric scale
							// `CloneComponentShutter` uses: 1 for Close, 2 for Stop, 3 for Open.
							shutterSummary.SetValue(onShutterValue);
							summary.AddComponent(shutterSummary);
							break;	
							
						case EType.Slider:
							Slider sliderNode = _timerEditorNode.componentToEdit as Slider;
							syvelinIGui3dEveRowSliderProController sliderSummary = CloneComponentSlider(sliderNode);		
							
							// Parsed with the invariant culture, so the stored text always uses a
							// dot as the decimal mark, whatever the device locale.
							float sliderValue = float.Parse(events_entry.value, System.Globalization.CultureInfo.InvariantCulture);

							// The stored value is a 0 to 1 fraction of the range. For example,
							// with min 10, max 30 and a stored 0.25, the slider shows 10 + 0.25 ×
							// 20 = 15. `Mathf.Lerp` clamps the fraction to 0 to 1.
							sliderSummary.SetValue(Mathf.Lerp(sliderSummary.min, sliderSummary.max, sliderValue));
							summary.AddComponent(sliderSummary);
							break;	
							
						case EType.Tuner:
							Tuner tunerNode = _timerEditorNode.componentToEdit as Tuner;
							syvelinIGui3dEveRowTunerProController tunerSummary = CloneComponentTuner(tunerNode);
							
							byte onTunerValue = byte.Parse(events_entry.value);
							
							tunerSummary.SetValue(onTunerValue);
							
							summary.AddComponent(tunerSummary);
							break;
						}

						summary.Update();						
					}
				}
			};
			
			// The same handler is attached to both events, so clicking a day and rebuilding it
			// fill the list in the same way.
			_timerGfx.onDayCallback 				+= onDayClickOrReDayCallback;
			_timerGfx.onDayRebuildCallback			+= onDayClickOrReDayCallback;
			
			// A summary created in the panel becomes a new event in the current week, with the
			// default value "0".
			_timerGfx.onCreateEventSummary			+=	delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				if(sender.currentTimer > -1)
				{
					// Bit 0x80 is set only when the summary is not disabled. For example, Monday
					// and Wednesday (0x05) enabled gives 0x85, and disabled stays 0x05.
					byte days = (byte)summary.maskDays;
					days |= (byte)(summary.disable ? 0x00 : 0x80);
					
					SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);					
					// The new event is bound to the summary at once, and the whole week is written
					// back to the component with `SetTimer`.
					SceneWeekTimer.Event events_entry = timer.AddEvent(summary.hours,summary.minutes,0,days,"0");
					sender.SetEventUserData(summary,events_entry);
					_timerEditorNode.componentToEdit.SetTimer(timer);

				}
			};
			
			// Removes the event bound to the summary from the current week and writes the week
			// back. A summary with no bound event changes nothing.
			_timerGfx.onEventRemoveCallback			+=	delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				if(sender.currentTimer > -1)
				{
					SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
					
					SceneWeekTimer.Event events_entry = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
					
					if(events_entry != null)
					{
						timer.RemoveEvent(events_entry);
						_timerEditorNode.componentToEdit.SetTimer(timer);
					}
				}
			};

			// Replaces the bound event with one that takes its days and time from the event
			// editor, keeps the event's old value, and takes the enabled state from the summary.
			_timerGfx.onEventEditCallback			+=	delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {
				if(sender.currentTimer > -1)
				{
					// The day bits come from the editor, but bit 0x80 is set from the summary. For
					// example, editor mask 0x03 (MO, TU) on an enabled summary gives 0x83; on a
					// disabled one `& 0x7f` leaves 0x03.
					int days = edit.maskDays;
					
					if (summary.disable)
					{
						days &= 0x7f;		
					} else {
						days |= 0x80;
					}
					
					
					SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
					
					SceneWeekTimer.Event events_entry = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
					
					if(events_entry != null)
					{
						// The value is read before the old event is removed, so the replacement
						// event keeps it.
						string value = events_entry.value;
						timer.RemoveEvent(events_entry);
						SceneWeekTimer.Event events_entry_new = timer.AddEvent(edit.hours,edit.minutes,0,(byte)days,value);
						// The summary is rebound to the new event object, so later edits or
						// removals find the current event and not the removed one.
						sender.SetEventUserData(summary,events_entry_new);
						_timerEditorNode.componentToEdit.SetTimer(timer);
					}
				}			
			};

			// Keeps the event's hour, minutes and mask, and swaps in the value the summary now
			// reports through `GetValue`, by removing the event and adding it again.
			_timerGfx.onEventEditValueCallback	+=	delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				if(sender.currentTimer > -1)
				{
					SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

					SceneWeekTimer.Event events_entry = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

					if(events_entry != null)
					{
						byte hour 		= events_entry.hour;
						byte min 		= events_entry.minutes;
						byte days		= events_entry.daysMask;

						timer.RemoveEvent(events_entry);

						// The mask is copied unchanged, so this edit keeps the enabled bit exactly
						// as it was.
						SceneWeekTimer.Event events_entry_New 	= timer.AddEvent(hour, min, 0, days, summary.GetValue());
						
						sender.SetEventUserData(summary,events_entry_New);

						_timerEditorNode.componentToEdit.SetTimer(timer);
					}
				}
			};
			
			// Runs when a summary's enabled state changes. It rebuilds the event from the
			// summary's own days and time, sets bit 0x80 from `disable` as the edit callback does,
			// and keeps the old value.
			_timerGfx.onEventStateCallback 			+= 	delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
				
				if(sender.currentTimer > -1)
				{
					int days = summary.maskDays;
					
					if (summary.disable)
					{
						days &= 0x7f;		
					} else {
						days |= 0x80;
					}
					
					
					SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
					
					SceneWeekTimer.Event events_entry = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
					
					if(events_entry != null)
					{
						string value = events_entry.value;
						timer.RemoveEvent(events_entry);
						SceneWeekTimer.Event events_entry_new = timer.AddEvent(summary.hours,summary.minutes,0,(byte)days,value);
						sender.SetEventUserData(summary,events_entry_new);
						_timerEditorNode.componentToEdit.SetTimer(timer);
					}
				}
			};
			
			// The back callback is assigned with `=`, not added, so it replaces any earlier back
			// handler on the panel.
			_timerGfx.onBackCallback = delegate(syvelinIGui3dEveTimerProController sender)
			{
				// Stops listening for calendar-day responses before the panel goes away, because
				// that handler writes into `_timerGfx`.
				_timerEditorNode.scene.logicDataTunnel.onValueChangeCallback	-= onCalendarDaysLogicDataMessage;
				
				// Destroys the panel object and clears `_timerGfx`, which lets
				// `OpenComponentTimer` build a new panel next time.
				UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
				_timerGfx = null;
			};

			// Sends the calendar's selected dates to the logic side as a JSON array of
			// invariant-culture date strings under the key "days_set".
			_timerGfx.onCalendarDaysChangeCallback 			+= 	delegate(syvelinIGui3dEveTimerProController sender) 
			{
				DateTime[] days_list = sender.selectedDateInCalendar;
				
				// Each date is written as a quoted string followed by a comma, and the last comma
				// is then cut. For two dates this gives ["d1","d2"]; for an empty array it gives
				// [].
				string json = "[";
				
				foreach (DateTime day in days_list) 
				{
					json += "\"" + day.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",";
				}
				
				if(days_list != null && days_list.Length > 0)
				{
					json = json.Substring(0, json.Length - 1);
				}
				
				json += "]";
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("days_set", json);

				// The request is addressed to the EVE logic ID and tagged with this instance's ID
				// and the edited component's reference. `onCalendarDaysLogicDataMessage` matches
				// replies on that same component reference.
				LogicDataTunnelProtocol msg = new LogicDataTunnelProtocol(
                    ELogicDataTunnelPluginType.Timer,
                    ELogicDataTunnelCommandType.Request,
                    msUtility.InstanceID(),
                    LogicDataTunnelProtocol.EVELogicID,
                    _timerEditorNode.componentToEdit.reference,
                    parameters
                );
				
				msUtility.logicDataTunnelManager().SendMessage(msg);
			};

			// Creates the separate event-editor panel and hands it to the timer panel with
			// `SetEventController`.
			syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent() ;
			
			oEventGfx.onBackCallback 		+= delegate(syvelinIGui3dEventProController senders)
			{
				
				// Collects the selected weekdays as text, bit by bit: 0x01 is MO, 0x02 TU, 0x04
				// WE, 0x08 TH, 0x10 FR, 0x20 SA and 0x40 SU. For example, mask 0x05 gives "MO WE
				// ".
				int chk = senders.maskDays;
				string cmd = string.Empty;
				
				if ((chk & 0x01) == (0x01))
					cmd += "MO ";
				
				if ((chk & 0x02) == (0x02))
					cmd += "TU ";
				
				if ((chk & 0x04) == (0x04))
					cmd += "WE ";
				
				if ((chk & 0x08) == (0x08))
					cmd += "TH ";
				
				if ((chk & 0x10) == (0x10))
					cmd += "FR ";
				
				if ((chk & 0x20) == (0x20))
					cmd += "SA ";		
				
				if ((chk & 0x40) == (0x40))
					cmd += "SU ";		
				
				// Closing or deleting in the event editor only hides it with `Show(false, ...)`;
				// the object stays alive for reuse.
				oEventGfx.item.Show(false, true, 0f, true);
			};
			
			oEventGfx.onDeleteCallback 			+= delegate(syvelinIGui3dEventProController senders)
			{
				oEventGfx.item.Show(false, true, 0f, true);
			};				
			
			//Ajuste el Evento
			oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
			oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
			// The editor's z is 0.1 less than the panel's z, and the screen-change hook below
			// keeps that gap after every resize.
			oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - .1f);
			
			oEventGfx.item.onScreenChangedCallback = delegate(float w, float h) 
			{
				oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
				oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
				oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - .1f);
			};
			
			// The editor starts inactive and on the panel's layer, and `Update` is called so these
			// settings take effect before it is first shown.
			oEventGfx.item.isActive 						= false;
			oEventGfx.item.layer 							= _timerGfx.item.layer;
			oEventGfx.Update();
			
			_timerGfx.SetEventController(oEventGfx);

			//Dirija al Día de Hoy
			_timerGfx.SelectToday();
			_timerGfx.RemoveAllEvents();
			_timerGfx.DispatchEvents();
			
			_timerGfx.Update();
			
			// Subscribed before the "days_get" request is sent, so a reply cannot arrive while
			// nobody is listening.
			_timerEditorNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
			
			// The request carries the key "days_get" with an empty value; the reply is expected
			// under the same key.
			Dictionary<string, string> parameters_get = new Dictionary<string, string>();
			parameters_get.Add("days_get", string.Empty);
			
			LogicDataTunnelProtocol msg_get = new LogicDataTunnelProtocol(
				ELogicDataTunnelPluginType.Timer,
				ELogicDataTunnelCommandType.Request,
				msUtility.InstanceID(),
				LogicDataTunnelProtocol.EVELogicID,
				_timerEditorNode.componentToEdit.reference,
				parameters_get
				);
			
			msUtility.logicDataTunnelManager().SendMessage(msg_get);
			
		}
	}

	/***********************************
	* Condicionales para cargar Forms
	************************************/
	#region Cargar Forms
	
	private syvelinIGui3dEveRowSwitchProController CloneComponentSwitch(Switch node)
	{
		
		// Creates a switch summary row with two icon models. The on icon shows icon 0, with icon 1
		// as its selected image; the off icon shows icon 1's image alone. `node.icons` must hold
		// at least two entries.
		syvelinIGui3dEveRowSwitchProController formtimerSwitch = msFactory.CreateSwitch(node.name); 
		
		
		
		IconModel iconOn = new IconModel();
		IconModel iconOff = new IconModel();
		
		// Textures are looked up by the icons' source IDs; each size and offset takes only the
		// first two components of the icon's texture transform.
		Texture2D imgOn 				=  _m_resources.GetTexture2D(node.icons[0].srcId);										
		Texture2D imgOnSelected			=  _m_resources.GetTexture2D(node.icons[1].srcId);										
		
		Vector3 imgOn_Size				= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]); 
		Vector3 imgOn_Offset			= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]);
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		
		// By default the normal image is white and the selected image uses the skin's selection
		// colour. An icon with `enableColors` set overrides these with its own RGBA colour.
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		if (node.icons[1].enableColors) {
			imgOnSelectedColor = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
		}
		
		iconOn.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		// The off icon reuses the selected image, size, offset and colour as its main image and
		// has no selected image of its own.
		iconOff.Init(
			imgOnSelected,
			imgOnSelected_Size,
			imgOnSelected_Offset,
			imgOnSelectedColor,
			null,
			Vector3.one,
			Vector3.zero,
			Color.clear,
			String.Empty,
			false,false
			);
		
		formtimerSwitch.SetIcon(iconOn,iconOff);
		
		
		// The row starts from the node's live value, and any non-zero value means on. The day
		// callback then overrides it with the event's value.
		formtimerSwitch.SetValue(node.value == 0 ? false : true);	
		
		
		//Esconda el Contorno del row.
		formtimerSwitch.baseItemRow.withoutBackground			= true;			
		formtimerSwitch.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerSwitch;
		
	}
	
	/// <summary>
	/// Builds a chronothermostat summary row with one icon model, whose normal and selected images
	/// come from icons 0 and 1.
	/// </summary>
	private syvelinIGui3dEveRowChronothermostatProController CloneComponentChronothermostat(TimedThermostat node)
	{
		syvelinIGui3dEveRowChronothermostatProController formtimerChronothermostat = msFactory.CreateChronotermostatRow(node.name);
		
		IconModel icon = new IconModel();
		
		Texture2D imgOn 				= _m_resources.GetTexture2D(node.icons[0].srcId);
		Texture2D imgOnSelected			=  _m_resources.GetTexture2D(node.icons[1].srcId);
		
		Vector3 imgOn_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);
		Vector3 imgOn_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]);
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		
		if (node.icons[1].enableColors) {
			imgOnSelectedColor = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
		}
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		formtimerChronothermostat.SetIcon(icon);
		
		// The node's `mode`, not its `value`, sets the row state; zero is off and any other number
		// is on.
		formtimerChronothermostat.SetValue(node.mode == 0 ? false : true);
		
		//Esconda el Contorno del row.
		formtimerChronothermostat.baseItemRow.withoutBackground			= true;			
		formtimerChronothermostat.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerChronothermostat;
		
	}
	
	
	/// <summary>
	/// Builds a remote-scenario summary row from icon 0 only, with no selected image and a fully
	/// transparent selected colour.
	/// </summary>
	private syvelinIGui3dEveRowRemoteScenarioProController CloneComponentRemoteScenario(RemoteScenario node)
	{
		syvelinIGui3dEveRowRemoteScenarioProController formTimerRemote = msFactory.CreateRemoteScenario(node.name); 
		
		IconModel icon = new IconModel();
		
		Texture2D imgOn 				=  _m_resources.GetTexture2D(node.icons[0].srcId);										
		
		Vector3 imgOn_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);	
		Vector3 imgOn_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,						
			imgOnColor,
			null,
			Vector2.zero,
			Vector2.zero,
			new Color(0f, 0f, 0f, 0f),
			String.Empty,
			false,false
			);
		
		formTimerRemote.SetIcon(icon);
		
		// The row starts from the node's value; the day callback then sets it to Stop for every
		// event.
		formTimerRemote.SetValue(node.value);
		
		//Esconda el Contorno del row.
		formTimerRemote.baseItemRow.withoutBackground			= true;			
		formTimerRemote.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formTimerRemote;
		
	}
	
	/// <summary>
	/// Builds an RGB summary row whose icon has icons 0 and 1 as its normal and selected images,
	/// and starts it on the node's current colour.
	/// </summary>
	private syvelinIGui3dEveRowRGBProController CloneComponentRGB(RGBLight node)
	{
		syvelinIGui3dEveRowRGBProController formtimerRGB = msFactory.CreateRGBRow(node.name); 
		
		IconModel icon = new IconModel();
		
		
		Texture2D imgOn 				=  _m_resources.GetTexture2D(node.icons[0].srcId);										
		Texture2D imgOnSelected			=  _m_resources.GetTexture2D(node.icons[1].srcId);										
		
		Vector3 imgOn_Size				= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);
		Vector3 imgOn_Offset			= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]); 
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		if (node.icons[1].enableColors) 
		{
			imgOnSelectedColor = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
		}
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		formtimerRGB.SetIcon(icon);
		
		formtimerRGB.setColor((Color32)syvelinMathUtility.ColorFromUint32(node.value), true);
		
		//Esconda el Contorno del row.
		formtimerRGB.baseItemRow.withoutBackground			= true;			
		formtimerRGB.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerRGB;
	}
	
	/// <summary>
	/// Builds a lock summary row from icons 0 and 1 and starts it locked or unlocked from the
	/// node's value, where zero means off.
	/// </summary>
	private syvelinIGui3dEveRowLockProController CloneComponentLock(Lock node)
	{
		syvelinIGui3dEveRowLockProController formtimerLock = msFactory.CreateLock(node.name); 
		
		IconModel icon = new IconModel();
		
		Texture2D imgOn 				= _m_resources.GetTexture2D(node.icons[0].srcId);
		Texture2D imgOnSelected			= _m_resources.GetTexture2D(node.icons[1].srcId);
		
		Vector3 imgOn_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);
		Vector3 imgOn_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]);
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		if (node.icons[1].enableColors) {
			imgOnSelectedColor = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
		}
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		formtimerLock.SetIcon(icon);
		
		formtimerLock.SetValue(node.value == 0 ? false : true);
		
		
		//Esconda el Contorno del row.
		formtimerLock.baseItemRow.withoutBackground			= true;
		
		// The row is given the MD5 hash of the node's password as computed by
		// `msUtility.CalculateMD5Hash`, not the password itself.
		formtimerLock.password = msUtility.CalculateMD5Hash(node.password);
		
		formtimerLock.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerLock;
		
	}
	
	/// <summary>
	/// Builds a pulse summary row from icons 0 and 1 and sets its starting state from the node's
	/// value.
	/// </summary>
	private syvelinIGui3dEveRowPulseProController CloneComponentPulse(Pulse node)
	{
		syvelinIGui3dEveRowPulseProController formtimerPulse = msFactory.CreatePulse(node.name); 
		
		IconModel icon = new IconModel();
		
		Texture2D imgOn 				=  _m_resources.GetTexture2D(node.icons[0].srcId);											
		Texture2D imgOnSelected			=  _m_resources.GetTexture2D(node.icons[1].srcId);										
		
		Vector3 imgOn_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);		
		Vector3 imgOn_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]); 	
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		} 
		
		if (node.icons[1].enableColors) {
			imgOnSelectedColor = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
		}
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		formtimerPulse.SetIcon(icon);
		
		// Zero means off and any other value means on; the day callback afterwards resets pulse
		// summaries to off.
		formtimerPulse.SetValue(node.value == 0 ? false : true);
		
		
		//Esconda el Contorno del row.
		formtimerPulse.baseItemRow.withoutBackground			= true;
		
		formtimerPulse.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerPulse;
	}
	
	/// <summary>
	/// Builds a drop-down summary with one item per description, each using the icon at the same
	/// index, so `node.icons` needs at least as many entries as `node.descriptions`.
	/// </summary>
	private syvelinIGui3dEveRowDropDownProController CloneComponentDropDown(Combo node)
	{
		syvelinIGui3dEveRowDropDownProController formtimerDropDown	= msFactory.CreateDropDown(node.name); 
		formtimerDropDown.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.IconStyle;
		formtimerDropDown.Update();
		
		for (int i = 0; i < node.descriptions.Count; i++) {
			
			Texture2D srcId 				= _m_resources.GetTexture2D(node.icons[i].srcId);											
			
			Color32 srcId_Color;
			
			if (node.icons[i].enableColors)
			{
				srcId_Color = new Color32(
					node.icons[i].color.r,
					node.icons[i].color.g,
					node.icons[i].color.b,
					node.icons[i].color.a);
			} else {
				srcId_Color = Color.white;
			}
			
			// In the scene's map style, items carry no text and the drop-down arrow is turned off.
			// Otherwise each item shows its description next to its icon.
			if (node.scene.isGuiMapStyle) {
				formtimerDropDown.DisableDropDownArrow(true);
				formtimerDropDown.AddItem(String.Empty,
				                srcId_Color,
				                srcId,
								msUtility.textureTransform(node.icons[i].textureTransform.size, node.icons[i].textureTransform.offset)
				                );
			} else {
				formtimerDropDown.AddItem(node.descriptions[i],
				                srcId_Color,
				                srcId,
								msUtility.textureTransform(node.icons[i].textureTransform.size, node.icons[i].textureTransform.offset)
				                );
			}
		}
		
		
		formtimerDropDown.baseItemRow.withoutBackground	= true;
		// Starts on the node's current index; the day callback replaces it with the event's stored
		// index.
		formtimerDropDown.selectedItem		= node.value;
		
		
		formtimerDropDown.Update();

		return formtimerDropDown;		
		
	}
	
	/// <summary>
	/// Builds a scenario summary row whose normal and selected images both come from icon 0.
	/// </summary>
	private syvelinIGui3dEveRowScenarioProController CloneComponentScenario(Scenario node)
	{
		syvelinIGui3dEveRowScenarioProController formtimerScenario 	= msFactory.CreateScenario(node.name); 
		
		IconModel icon = new IconModel();
		
		Texture2D imgOn 				= _m_resources.GetTexture2D(node.icons[0].srcId);
		// Both states use icon 0's texture, size and offset. When icon 0 has colours enabled, its
		// colour replaces both the white default and the skin selection colour.
		Texture2D imgOnSelected			= _m_resources.GetTexture2D(node.icons[0].srcId);
		
		Vector3 imgOn_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]); 
		Vector3 imgOn_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);	
		Vector3 imgOnSelected_Offset		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Color32 imgOnColor 	= Color.white;
		Color32 imgOnSelectedColor			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
			imgOnSelectedColor = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		}
		
		icon.Init(
			imgOn,
			imgOn_Size,
			imgOn_Offset,
			imgOnColor,
			imgOnSelected,
			imgOnSelectedSize: imgOnSelected_Size,
			imgOnSelectedOffset: imgOnSelected_Offset,
			imgOnSelectedColor: imgOnSelectedColor,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		formtimerScenario.SetIcon(icon);
		
		formtimerScenario.SetValue(node.value == 0 ? false : true);
		
		//Esconda el Contorno del row.
		formtimerScenario.baseItemRow.withoutBackground			= true;	
		
		formtimerScenario.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formtimerScenario;
	}
	
	/// <summary>
	/// Builds a seeker summary row with two icon models. The first takes both its images from icon
	/// 0, the second from icon 1, and the row starts on the node's value.
	/// </summary>
	private syvelinIGui3dEveRowSeekerProController CloneComponentSeeker(Seeker node)
	{
		syvelinIGui3dEveRowSeekerProController formtimerSeeker 	= msFactory.CreateSeeker(node.name); 
		
		IconModel icon1 = new IconModel();
		IconModel icon2 = new IconModel();
		
		Texture2D imgOn1 				= _m_resources.GetTexture2D(node.icons[0].srcId);
		Texture2D imgOnSelected1			= _m_resources.GetTexture2D(node.icons[0].srcId);
		
		Vector3 imgOn_Size1			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);
		Vector3 imgOn_Offset1		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size1			= new Vector3(node.icons[0].textureTransform.size[0],node.icons[0].textureTransform.size[1]);
		Vector3 imgOnSelected_Offset1		= new Vector3(node.icons[0].textureTransform.offset[0],node.icons[0].textureTransform.offset[1]);
		
		Color32 imgOnColor1 	= Color.white;
		Color32 imgOnSelectedColo1			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[0].enableColors)
		{
			imgOnColor1 = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
            imgOnSelectedColo1 = new Color32(
				node.icons[0].color.r,
				node.icons[0].color.g,
				node.icons[0].color.b,
				node.icons[0].color.a);
		}
		
		
		icon1.Init(
			imgOn1,
			imgOn_Size1,
			imgOn_Offset1,
			imgOnColor1,
			imgOnSelected1,
			imgOnSelectedSize: imgOnSelected_Size1,
			imgOnSelectedOffset: imgOnSelected_Offset1,
			imgOnSelectedColor: imgOnSelectedColo1,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		Texture2D imgOn2 				= _m_resources.GetTexture2D(node.icons[1].srcId);
		Texture2D imgOnSelected2			= _m_resources.GetTexture2D(node.icons[1].srcId);
		
		Vector3 imgOn_Size2			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]);
		Vector3 imgOn_Offset2		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		Vector3 imgOnSelected_Size2			= new Vector3(node.icons[1].textureTransform.size[0],node.icons[1].textureTransform.size[1]);
		Vector3 imgOnSelected_Offset2		= new Vector3(node.icons[1].textureTransform.offset[0],node.icons[1].textureTransform.offset[1]);
		
		// The colour locals are reset to white and the skin selection colour, so colours set for
		// icon 0 do not carry over into icon 1.
		imgOnColor1 	= Color.white;
		imgOnSelectedColo1			= syvelin.Unity.Gui.System.skin.selectionColor;
		
		if (node.icons[1].enableColors)
		{
			imgOnColor1 = new Color32(
				node.icons[1].color.r,
				node.icons[1].color.g,
				node.icons[1].color.b,
				node.icons[1].color.a);
            imgOnSelectedColo1 = new Color32(
                node.icons[1].color.r,
                node.icons[1].color.g,
                node.icons[1].color.b,
                node.icons[1].color.a);
		}
		
		icon2.Init(
			imgOn2,
			imgOn_Size2,
			imgOn_Offset2,
			imgOnColor1,
			imgOnSelected2,
			imgOnSelectedSize: imgOnSelected_Size2,
			imgOnSelectedOffset: imgOnSelected_Offset2,
			imgOnSelectedColor: imgOnSelectedColo1,
			text: String.Empty,
			textSelectedAppearance: false,
			isBackGroundVisible: false
			);
		
		
		
		
		// The second icon model is built from icon 1.
		formtimerSeeker.SetIcon(icon1,icon2);
		
		formtimerSeeker.SetValue(node.value);

		//Esconda el Contorno del row.
		formtimerSeeker.baseItemRow.withoutBackground			= true;			
		formtimerSeeker.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.IconStyle;
		
		return formtimerSeeker;
	}
	
	/// <summary>
	/// Builds a shutter summary row with three icon models picked by list position. The positions
	/// that equal `EShutterState.left`, `right` and `center` fill `icon1`, `icon2` and `icon3`; a
	/// model whose position is missing from the list stays null.
	/// </summary>
	private syvelinIGui3dEveRowShutterProController CloneComponentShutter(Shutter node)
	{
		syvelinIGui3dEveRowShutterProController formSummaryShutter 		= msFactory.CreateShutter(node.name); 
		
		IconModel icon1 = null;
		IconModel icon2 = null;
		IconModel icon3 = null;
		
		
		
		Shutter shutterNode =  node;

		List<Icon> icons = shutterNode.icons;
			
		for (int i = 0; i < icons.Count; i++) 
		{
			// Each icon's selected texture is looked up under its source ID with "_selected"
			// appended. The base image is always white, and `enableColors` only decides whether
			// the selected colour is the icon's own or the skin's eve selection colour.
			if (i == (int)EShutterState.left)
			{
				icon1 = new IconModel();					
				if (icons[i].enableColors)
				{
					icon1.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						new Color32(icons[i].color.r,icons[i].color.g,icons[i].color.b,icons[i].color.a),
						String.Empty,
						false,false
						);	
				} else {
					icon1.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						syvelin.Unity.Gui.System.skin.eveSelectionColor,
						String.Empty,
						false,false);
				}
			} else if (i == (int)EShutterState.right)
			{
				icon2 = new IconModel();					
				if (icons[i].enableColors)
				{
					icon2.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						new Color32(icons[i].color.r,icons[i].color.g,icons[i].color.b,icons[i].color.a),
						String.Empty,
						false,false
						);	
				} else {
					icon2.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						syvelin.Unity.Gui.System.skin.eveSelectionColor,
						String.Empty,
						false,false);
				}
			} else if (i == (int)EShutterState.center)
			{
				icon3 = new IconModel();					
				if (icons[i].enableColors)
				{
					icon3.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						new Color32(icons[i].color.r,icons[i].color.g,icons[i].color.b,icons[i].color.a),
						String.Empty,
						false,false
						);	
				} else {
					icon3.Init(
						_m_resources.GetTexture2D(icons[i].srcId),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						Color.white,
						_m_resources.GetTexture2D(icons[i].srcId+"_selected"),
						new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
						new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]),
						syvelin.Unity.Gui.System.skin.eveSelectionColor,
						String.Empty,
						false,false);
				}
			} 
			
		}
		

		// Icons are passed in left, center, right order. The highlighted state follows the node:
		// Close marks left, Open marks right, and Stop or any other value marks center.
		if (shutterNode.value == EShutterValue.Stop) 
		{
			formSummaryShutter.SetIcons(icon1,icon3,icon2,EShutterState.center);
			
		} else if (shutterNode.value == EShutterValue.Close) 
		{
			formSummaryShutter.SetIcons(icon1,icon3,icon2,EShutterState.left);
		} else if (shutterNode.value == EShutterValue.Open) 
		{
			formSummaryShutter.SetIcons(icon1,icon3,icon2,EShutterState.right);
		} else {
			formSummaryShutter.SetIcons(icon1,icon3,icon2,EShutterState.center);
		}
		
		// The numeric value is 1 for Close, 3 for Open and 2 for Stop. Any other node value leaves
		// the row's value unchanged.
		if (node.value == EShutterValue.Close) {
			
			formSummaryShutter.SetValue(1); 
			
		} else if (node.value == EShutterValue.Open) {
			
			formSummaryShutter.SetValue(3);
			
		} else if (node.value == EShutterValue.Stop) {
			
			formSummaryShutter.SetValue(2);
			
		} 

		//Esconda el Contorno del row.
		formSummaryShutter.baseItemRow.withoutBackground			= true;			
		
		// Marks the row as a timer row; the tuner summary below sets the same flag.
		formSummaryShutter.isTimerRow								= true;
		
		formSummaryShutter.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.IconStyle;
		
		return formSummaryShutter;
	}
	
	/// <summary>
	/// Copies the slider's value, digits, suffix, range and step into a new summary row. The day
	/// callback reads the `min` and `max` copied here to scale the event's fraction.
	/// </summary>
	private syvelinIGui3dEveRowSliderProController CloneComponentSlider(Slider node)
	{
		syvelinIGui3dEveRowSliderProController formSummarySlider		= msFactory.CreateSlider(node.name); 
		
		formSummarySlider.SetValue(node.value);
		
		formSummarySlider.digits 					= node.digits;
		formSummarySlider.suffix			 		= node.suffix;
		formSummarySlider.max						= node.max;
		formSummarySlider.min						= node.min;
		formSummarySlider.step						= node.step;
		formSummarySlider.zHeigthNumericPad			= -2.0f ;

		//Esconda el Contorno del row.
		formSummarySlider.baseItemRow.withoutBackground			= true;			
		formSummarySlider.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.IconStyle;
		
		return formSummarySlider;
	}
	
	/// <summary>
	/// Copies the tuner's step, range, digits and unit into a new summary row and starts it on the
	/// node's value.
	/// </summary>
	private syvelinIGui3dEveRowTunerProController CloneComponentTuner(Tuner node)
	{
		syvelinIGui3dEveRowTunerProController formSummaryTuner 		= msFactory.CreateTuner(node.name); 
		
		formSummaryTuner.increment 				= node.step;
		formSummaryTuner.maxValue			 	= node.max;
		formSummaryTuner.minValue				= node.min;
		formSummaryTuner.numberOfDigit			= node.digits;
		formSummaryTuner.measurementUnit		= node.suffix;
		formSummaryTuner.zHeigthNumericPad		= -2.0f;
		
		
		formSummaryTuner.SetValue(node.value);
		
		//Esconda el Contorno del row.
		formSummaryTuner.baseItemRow.withoutBackground			= true;			
		
		formSummaryTuner.isTimerRow								= true;
		
		formSummaryTuner.item.eVisualStyle						= syvelinGui3dItem.EVisualStyle.SummaryStyle;
		
		return formSummaryTuner;
	}
	#endregion

	#region Validar componentes
	/// <summary>
	/// True while the row, the EVE client and the node are all still set; `Destroy` clears all
	/// three, so handlers that check this become no-ops after it.
	/// </summary>
	private bool isValid()
	{
		return  _timerEditorGfx != null && 
				_eve != null &&
				_timerEditorNode != null;
	}
	
	/// <summary>
	/// Row clicks do nothing in Timer mode or in any mode other than EditUI.
	/// </summary>
	private void onBuildOptions()
	{
		switch (msUtility.editMode) 
		{
		case EEditMode.Timer:
			break;
		case EEditMode.EditUI:
			// In EditUI mode a new edit controller is built for this node and row, and it is given
			// a remove handler.
			editUIMVController editUIMVController = new editUIMVController(_timerEditorNode, _timerEditorGfx, true);
			editUIMVController.onRemoveClicked = delegate(editUIMVController sender) 
			{
				// Removing the node detaches it from its parent, and then the scene controller,
				// when one was passed in, refreshes its current node.
				_timerEditorNode.parent.RemoveChild(_timerEditorNode);
				if(_msSceneController!=null)
				{
					_msSceneController.RefreshCurrentNode();
				}
			};
			break;
		}
	}
	#endregion
	/********************************
	* Componente Editor del Timer
	********************************/

	private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, SceneWeekTimer oTimer, EChanger eChanger)
	{
		// Handles timer changes on the edited component, after the same validity check used for
		// value changes.
		if (!isValid())
		{
			return;
		}
		
		// While a panel is open, its feedback bar shows whether the component is still waiting for
		// a timer response.
		if (_timerGfx != null) 
		{
			_timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
		}
		
		switch (eChanger) 
		{
			// A timer changed on the model side, for example by the panel's `SetTimer` calls, is
			// sent to the EVE as a whole week.
			case EChanger.Model:
				_eve.DispatchTimer(oTimer);

				break;
			// A timer that came from the EVE replaces the working copy, and an open panel clears
			// and re-dispatches its events, so its lists show the new data and not the stale copy.
			case EChanger.Eve:

				//Establezca la refrencia al nuevo Timer.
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
	/// The twelve types accepted here are exactly the types the day callback has a summary case
	/// for.
	/// </summary>
	private bool isValidTimerNode(Base node)
	{
		return  node.eType == EType.Switch 			||					
				node.eType == EType.TimedThermostat ||
				node.eType == EType.RemoteScenario 	||
				node.eType == EType.RGBLight 		||	
				node.eType == EType.Lock 			||
				node.eType == EType.Pulse 			||
		        node.eType == EType.Combo 			||
				node.eType == EType.Scenario 		||
				node.eType == EType.Seeker 			||
				node.eType == EType.Shutter 		||
				node.eType == EType.Slider 			||
				node.eType == EType.Tuner ;
	}

	///<summary>
	///Evento que recibe los mensajes del Dl tunnel del escenario y el propio sender
	///</summary>
	private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger)
	{
		// Only EVE-side tunnel updates are handled; model-side ones are ignored.
		switch (eChanger) 
		{
		case EChanger.Model:

			break;
		case EChanger.Eve:


			LogicDataTunnelProtocol msg;
			
			// Decodes the tunnel's current JSON for this instance; when that gives null, nothing
			// happens.
			msg = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
			
			if (msg != null)
			{
				// Only accepts a Timer response for this editor's component that carries
				// "days_get". Replies for other components, plugins or keys are ignored.
				if(msg.componentReference == _timerEditorNode.componentToEdit.reference &&
				   msg.plugin == ELogicDataTunnelPluginType.Timer &&
				   msg.command == ELogicDataTunnelCommandType.Response &&
				   msg.parameters.ContainsKey("days_get")
				){
					
					// The payload is Base64-decoded first; an empty or null result leaves the
					// calendar untouched.
					DateTime[] days = new DateTime[0];
					
					string decode64 = LogicDataTunnelProtocol.DecodeBase64(msg.parameters["days_get"]); 
					
					if (!string.IsNullOrEmpty(decode64)) 
					{
						List<object> days_list = syvelin.syvelinJson.ParseAsArray(decode64);
						
						if (days_list != null)
						{
							foreach (string day in days_list) 
							{
								// The array grows by one for each entry. A date that
								// `DateTime.TryParse` cannot read is still stored, as
								// `DateTime.MinValue`, so the count of days always equals the
								// count of entries.
								Array.Resize(ref days, days.Length + 1);
								
								DateTime result;
								DateTime.TryParse(day,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.None, out result);
								
								days[days.Length - 1] = result;
							}
						}
						
						if (_timerGfx != null)
						{						
							// The decoded days only reach the calendar while a panel is open.
							_timerGfx.selectedDateInCalendar = days;
						}

						syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
					}
					
				}
			}
			
			break;
		} 
	}
}
