/*
 * Binds one Scenario node of the scene graph to a 3D GUI widget, either a row or an icon, and
 * keeps the widget's on/off state, hide and disable flags, feedback bar and timed marker in step
 * with the node. User toggles on the widget are written back to the node; Model-side value and
 * timer changes are forwarded to the eve client, while Eve-side changes redraw the widget.
 * Clicking the widget calls onBuildOptions, which opens a panel chosen by the global edit mode: a
 * weekly timer editor, the edit-UI controller, a favorites marker, or a force-timer or
 * timer-calendar list. Those last lists fetch and save their data through the scene's logic data
 * tunnel. Destroy must be called before the controller is dropped, to unhook it from the static
 * edit-mode event, the node and the tunnel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using syvelin.Unity.Gui;
using static syvelin.Eden.SceneGraph;
using System.Globalization;
using syvelin.Eden;

public class scenarioMVController : IBaseMVController
{
  /// <summary>
  /// Node mirrored by this controller. Most handlers dereference it without a null check, so they
  /// rely on Destroy having unhooked them before it clears this field.
  /// </summary>
  private Scenario _scenarioNode = null;
  /// <summary>
  /// Receives Model-side value and timer changes through DispatchNodeValue and DispatchTimer; it
  /// must be set for isValid to pass.
  /// </summary>
  private IEveClientController _eve = null;
  /// <summary>
  /// Row-style widget. When it is non-null it takes precedence over the icon widget in every branch
  /// of this class.
  /// </summary>
  private syvelinIGui3dEveRowScenarioProController _scenarioGfx = null;
  /// <summary>
  /// Icon-style widget, used for the node only when no row widget was passed to the constructor.
  /// </summary>
  private syvelinIGui3dEveIconProController _scenarioGfxIcon = null;
  /// <summary>
  /// Weekly timer panel built in Timer mode. It is non-null while that panel is open; onTimerChange
  /// uses it to refresh the panel and Destroy uses it to tear the panel down.
  /// </summary>
  private syvelinIGui3dEveTimerProController _timerGfx = null;
  /// <summary>
  /// Panel built by both the ForceTimer and TimerCalendar modes. The field does not record which
  /// mode created it, so Destroy unhooks both tunnel handlers when it is set.
  /// </summary>
  private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;
  /// <summary>
  /// Working copy of the node's weekly timers, built when the Timer panel opens and rebuilt on
  /// every Eve timer change. The panel callbacks edit events in this copy and then hand the edited
  /// timer back to the node with SetTimer.
  /// </summary>
  private SceneWeekTimerCollection timers = null;
  /// <summary>
  /// Optional owner, used to record favorites and to refresh the view after a removal; each use
  /// below is guarded against null.
  /// </summary>
  private msSceneController _msSceneController = null;
  /// <summary>
  /// Fixed in the constructor; tells the value, behaviour and validity code which of the two
  /// widgets to use.
  /// </summary>
  private bool _isIcon = false;

  /// <summary>
  /// The row widget wins when both widgets are given. With a null node, or with neither widget, no
  /// node events are hooked, but the edit-mode handler is still subscribed and Destroy still has to
  /// be called to remove it.
  /// </summary>
  public scenarioMVController(Scenario scenarioNode, IEveClientController eve, syvelinIGui3dEveRowScenarioProController scenarioGfx, syvelinIGui3dEveIconProController scenarioGfxIcon = null, msSceneController msSceneController = null)
  {
    _scenarioNode = scenarioNode;
    _eve = eve;
    _scenarioGfx = scenarioGfx;
    _scenarioGfxIcon = scenarioGfxIcon;
    _msSceneController = msSceneController;

    // Applies the current edit mode before any node wiring, so the widget starts with the right
    // timer-mode and confirm-bar state.
    onChangeEditMode(msUtility.editMode);

    // Destroy removes this with a new delegate built from the same method; C# delegate removal
    // matches on target and method, so the pair cancels out.
    msUtility.onChangeEditMode += new msUtilityEvent(onChangeEditMode);

    if (_scenarioGfx != null)
    {
      _isIcon = false;

      if (_scenarioNode != null && _scenarioGfx != null)
      {
        // Presentation flags are copied once here; afterwards only the callbacks below update the
        // feedback bar and timed marker.
        _scenarioGfx.baseItemRow.boldText = _scenarioNode.boldText;
        _scenarioGfx.baseItemRow.overflowScale = new Vector3(0.8f, 1);
        _scenarioGfx.isFeedbackBarVisible = _scenarioNode.isWaitingResponse;
        _scenarioGfx.baseItemRow.isTimed = _scenarioNode.isTimed;

        _scenarioNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
        _scenarioNode.onValueChangeCallback += onValueChangeCallback;

        // A checked row writes node value 1 and an unchecked row writes 0; this handler only ever
        // writes those two values.
        _scenarioGfx.onValueChangeCallback += delegate (syvelinIGui3dEveRowScenarioProController sender)
        {
          if (sender.GetValue())
          {
            _scenarioNode.SetValue((byte)1);
          }
          else
          {
            _scenarioNode.SetValue((byte)0);
          }
        };

        // A click opens the panel for the current edit mode, and timer changes keep the timed
        // marker and any open timer panel current.
        _scenarioGfx.onClickComponentCallback += onBuildOptions;
        _scenarioNode.onTimerChangeCallback += onTimerChange;

        // Node value to display: 0 shows off, 1 and 2 both show on, and any other value leaves the
        // widget as the factory made it.
        if (_scenarioNode.value == 0)
        {
          _scenarioGfx.SetValue(false);
        }
        else if (_scenarioNode.value == 1)
        {
          _scenarioGfx.SetValue(true);
        }
        else if (_scenarioNode.value == 2)
        {
          _scenarioGfx.SetValue(true);
        }

        // Called after onGuiBehaviourChangeCallback is hooked, so if the node raises that callback
        // here the widget receives the initial hide and disable state.
        _scenarioNode.ComputeGuiBehaviour();
      }
    }
    else if ((_scenarioNode != null) && (scenarioGfxIcon != null))
    {
      _isIcon = true;

      // The icon branch hooks the same three node events as the row branch, but in a different
      // order.
      _scenarioNode.onValueChangeCallback += onValueChangeCallback;

      _scenarioGfxIcon.boldText = _scenarioNode.boldText;
      _scenarioGfxIcon.isFeedbackBarVisible = _scenarioNode.isWaitingResponse;

      // The icon mapping is the reverse of the row's: a checked icon writes 0 and an unchecked
      // icon writes 1. The check reads the field rather than the sender argument.
      _scenarioGfxIcon.onValueChange += delegate (syvelinIGui3dEveIconProController sender)
      {
        if (_scenarioGfxIcon.GetValue())
        {
          _scenarioNode.SetValue((byte)0);
        }
        else
        {
          _scenarioNode.SetValue((byte)1);
        }
      };

      _scenarioGfxIcon.onClickComponentCallback += onBuildOptions;
      _scenarioNode.onTimerChangeCallback += onTimerChange;
      _scenarioNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;

      // The initial display uses the same mapping as the row: 0 shows off, while 1 and 2 show on.
      if (_scenarioNode.value == 0)
      {
        _scenarioGfxIcon.SetValue(false);
      }
      else if (_scenarioNode.value == 1)
      {
        _scenarioGfxIcon.SetValue(true);
      }
      else if (_scenarioNode.value == 2)
      {
        _scenarioGfxIcon.SetValue(true);
      }

      _scenarioNode.ComputeGuiBehaviour();
    }
  }

  //Properties

  public Scenario ScenarioNode
  {
    get
    {
      return _scenarioNode;
    }
  }

  public IEveClientController Eve
  {
    get
    {
      return _eve;
    }
  }

  public syvelinIGui3dEveRowScenarioProController ScenarioGfx
  {
    get
    {
      return _scenarioGfx;
    }
  }

  public syvelinIGui3dEveIconProController ScenarioGfxIcon
  {
    get
    {
      return _scenarioGfxIcon;
    }
  }

  /// <summary>
  /// Returns the row widget when present, otherwise the icon widget, which can itself be null if
  /// neither was given or after Destroy.
  /// </summary>
  public syvelinIGui3dBaseController baseGfx
  {
    get
    {
      if (_scenarioGfx != null)
      {
        return _scenarioGfx;
      }

      return _scenarioGfxIcon;
    }
  }

  /// <summary>
  /// Returns the node's reference, or "-1" when there is no node, either because none was given or
  /// because Destroy has cleared it.
  /// </summary>
  public string referenceID
  {
    get
    {
      if (_scenarioNode != null)
      {
        return _scenarioNode.reference;
      }

      return "-1";
    }
  }

  /// <summary>
  /// Returns the same object as ScenarioNode, typed as the scene-graph base node.
  /// </summary>
  public syvelin.Eden.SceneGraph.Base nodeBase
  {
    get
    {
      return _scenarioNode;
    }
  }

  //Métodos

  public void Destroy()
  {
    // Undoes the constructor's static subscription. Without this, the static event would keep the
    // controller reachable and would keep changing a widget this controller no longer owns.
    msUtility.onChangeEditMode -= new msUtilityEvent(onChangeEditMode);

    // The node handlers are removed whether or not they were added; removing a delegate that is
    // absent has no effect.
    if (_scenarioNode != null)
    {
      _scenarioNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
      _scenarioNode.onValueChangeCallback -= onValueChangeCallback;
      _scenarioNode.onTimerChangeCallback -= onTimerChange;
    }

    // Uses _scenarioNode without a check, so this must run before the node field is cleared below.
    // Only the row Timer panel hooks the calendar handler; for an icon panel the removal is a
    // no-op.
    if (_timerGfx != null)
    {
      _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
      GameObject.Destroy(_timerGfx.item.gameObject);
      _timerGfx = null;
    }

    // Both tunnel handlers are removed because this field can hold either a ForceTimer or a
    // TimerCalendar panel.
    if (_forceTimerGfx != null)
    {
      _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
      _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
      GameObject.Destroy(_forceTimerGfx.item.gameObject);
      _forceTimerGfx = null;
    }

    // After these are cleared isValid returns false, so a late value callback returns early
    // instead of touching a dropped widget.
    _eve = null;
    _scenarioNode = null;
    _scenarioGfx = null;
    _scenarioGfxIcon = null;
  }

  /// <summary>
  /// Forwards the refresh to whichever widgets exist; if both were given, both are updated even
  /// though only one is bound to the node.
  /// </summary>
  public void UpdatePresentation()
  {
    if (_scenarioGfx != null)
    {
      _scenarioGfx.Update();
    }

    if (_scenarioGfxIcon != null)
    {
      _scenarioGfxIcon.Update();
    }
  }

  /// <summary>
  /// Copies the sender's hide and disable flags to the bound widget. It has no null checks, so it
  /// must not run after Destroy has cleared the widgets.
  /// </summary>
  private void onGuiBehaviourChangeCallback(Base sender)
  {
    if (_isIcon)
    {
      _scenarioGfxIcon.IsHide = sender.isHide;
      _scenarioGfxIcon.IsDisable = sender.isDisable;
    }
    else
    {
      _scenarioGfx.IsHide = sender.isHide;
      _scenarioGfx.IsDisable = sender.isDisable;
    }
  }

  /// <summary>
  /// A Model change is forwarded to the eve client and shows the feedback bar. An Eve change sets
  /// the bar from the node's isWaitingResponse and redraws the value, so the bar stays up from the
  /// local edit until the node reports it is no longer waiting.
  /// </summary>
  private void onValueChangeCallback(Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
  {
    if (!isValid())
      return;

    // Used only in the Eve branch; the sender is expected to be a Scenario for its waiting flag
    // and value to be read.
    Scenario aux = sender as Scenario;

    switch (eChanger)
    {
      case syvelin.Eden.SceneGraph.EChanger.Model:
        _eve.DispatchNodeValue(sender);

        if (!_isIcon)
        {
          _scenarioGfx.isFeedbackBarVisible = true;
        }
        else
        {
          _scenarioGfxIcon.isFeedbackBarVisible = true;
        }
        break;
      case syvelin.Eden.SceneGraph.EChanger.Eve:
        if (!_isIcon)
        {
          _scenarioGfx.isFeedbackBarVisible = aux.isWaitingResponse;
        }
        else
        {
          _scenarioGfxIcon.isFeedbackBarVisible = aux.isWaitingResponse;
        }

        // Same value mapping as the constructor: 0 is off, 1 and 2 are on, and other values leave
        // the widget as it was.
        if (!_isIcon)
        {
          if (aux.value == 0)
          {
            _scenarioGfx.SetValue(false);
          }
          else if (aux.value == 1)
          {
            _scenarioGfx.SetValue(true);
          }
          else if (aux.value == 2)
          {
            _scenarioGfx.SetValue(true);
          }
        }
        else
        {
          if (aux.value == 0)
          {
            _scenarioGfxIcon.SetValue(false);
          }
          else if (aux.value == 1)
          {
            _scenarioGfxIcon.SetValue(true);
          }
          else if (aux.value == 2)
          {
            _scenarioGfxIcon.SetValue(true);
          }
        }

        break;
    }
  }

  /// <summary>
  /// Runs on a widget click. What it builds depends on msUtility.editMode at click time; modes
  /// without a case here, such as Normal, Info and Recording, do nothing. Each click in a panel
  /// mode builds a fresh panel and stores it in the matching field.
  /// </summary>
  private void onBuildOptions()
  {
    if (_scenarioGfx != null)
    {
      switch (msUtility.editMode)
      {
        case EEditMode.Timer:
          // Snapshot the panel callbacks edit; each edit is handed back to the node through
          // SetTimer.
          timers = new SceneWeekTimerCollection(_scenarioNode.GetTimers());
          _timerGfx = msFactory.CreateTimer("_timer_" + _scenarioGfx.baseItemRow.label);
          // Sizes the panel to the app area, aligns it the same way as the screen, and moves it to
          // local z -1. The event editor below is placed 0.1 lower than this z.
          _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
          _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
          _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);

          // Repeats the layout whenever the screen changes, so the panel keeps covering the app
          // area after a resize.
          _timerGfx.item.onScreenChangedCallback += delegate (float w, float h)
          {
            _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
            _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
          };

          // Keeps the panel on the same layer as the object that raised the change, and the next
          // handler keeps its transparency in step in the same way.
          _timerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _timerGfx.item.layer = Obj.layer;
          };

          _timerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _timerGfx.item.transparency = transparency;
          };

          // The panel starts on the widget's layer.
          _timerGfx.item.layer = _scenarioGfx.item.layer;
          _timerGfx.label = _scenarioGfx.baseItemRow.label;

          // One tab per non-null scene week timer. The callbacks below look up timers in the
          // timers copy by sender.currentTimer, so the order of these tabs is what links a tab to
          // a timer.
          foreach (WeekTimer oTimer in _scenarioNode.scene.weekTimers.Values)
          {
            if (oTimer != null)
            {
              _timerGfx.AddTimer(oTimer.name);
            }
          }

          _timerGfx.currentTimer = 0;

          // Builds the day view. For the selected timer, each event that matches the selected day
          // mask becomes a summary row, linked back to its event through user data and holding a
          // copy of this scenario's widget. The fourth AddEvent argument is false when bit 0x80 of
          // the mask is set and true otherwise: 0x85 gives false and 0x05 gives true. This matches
          // how summary.disable is turned back into that bit in the handlers below.
          syvelinGui3dEveTimerProControllerEvent dayClickCallback = delegate (syvelinIGui3dEveTimerProController sender)
          {
            // A negative index means no timer tab is selected, so nothing is listed.
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
              List<SceneWeekTimer.Event> events = oTimer.GetEventsByDaysMask((byte)sender.currentDayMask);

              for (int i = 0; i < events.Count; i++)
              {
                SceneWeekTimer.Event eventTimer = events[i];

                syvelinIGui3dEveEventSummaryProController dayGfx = sender.AddEvent(eventTimer.daysMask, eventTimer.hour, eventTimer.minutes, (eventTimer.daysMask & 0x80) == 0x80 ? false : true);

                // The event stored here is what the remove, edit and state handlers read back with
                // GetEventUserData.
                sender.SetEventUserData(dayGfx, eventTimer);

                // The copy is shown switched off whatever the live widget's state is.
                syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

                auxScenarioGfx.SetValue(false);
                dayGfx.AddComponent(auxScenarioGfx);

                dayGfx.Update();
              }
            }
          };

          // The same builder serves both a day click and a rebuild of the day view.
          _timerGfx.onDayCallback += dayClickCallback;
          _timerGfx.onDayRebuildCallback += dayClickCallback;

          // Stores a new event from a summary row. The low bits come from maskDays, and 0x80 is
          // added when the row is not disabled, so maskDays 0x03 with disable false gives 0x83.
          // The new event is linked to the summary and the edited timer is handed to the node.
          _timerGfx.onCreateEventSummary += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              byte maskday = (byte)summary.maskDays;

              maskday |= (byte)((summary.disable) ? 0 : 0x80);

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = oTimer.AddEvent(summary.hours, summary.minutes, 0, maskday, "1");

              sender.SetEventUserData(summary, oEvent);

              _scenarioNode.SetTimer(oTimer);
            }
          };

          // Removes the event linked to the summary from the working copy and hands the timer to
          // the node. If the summary has no linked event, nothing changes.
          _timerGfx.onEventRemoveCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          // Applies editor values. Days, hours and minutes come from the editor, and the enabled
          // bit comes from summary.disable: 0x7f clears bit 7 and 0x80 sets it, so maskDays 0x85
          // with disable true gives 0x05. The old event is removed and a new one added, then the
          // new one is linked to the summary so later edits find it.
          _timerGfx.onEventEditCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              int maskday = edit.maskDays;

              if (summary.disable)
              {
                maskday &= 0x7f;
              }
              else
              {
                maskday |= 0x80;
              }

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(edit.hours, edit.minutes, 0, (byte)maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          // Rebuilds the linked event from its own hour, minutes and mask, using the same fixed
          // third and fifth AddEvent arguments as the other handlers, then relinks it and hands
          // the timer to the node.
          _timerGfx.onEventEditValueCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                byte hours = oEvent.hour;
                byte minutes = oEvent.minutes;
                byte maskday = oEvent.daysMask;

                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(hours, minutes, 0, maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          // Same bit rule as the edit handler, but the days and time come from the summary itself
          // rather than from the editor.
          _timerGfx.onEventStateCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              int maskday = summary.maskDays;

              if (summary.disable)
              {
                maskday &= 0x7f;
              }
              else
              {
                maskday |= 0x80;
              }

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(summary.hours, summary.minutes, 0, (byte)maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          // Assignment replaces any earlier back handler. Leaving the panel unhooks the calendar
          // handler and destroys the panel; the event edits were already handed to the node as
          // they were made.
          _timerGfx.onBackCallback = delegate (syvelinIGui3dEveTimerProController sender)
          {
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
          };

          //request calendar days data
          {
            // Sends the calendar selection as a bracketed list of quoted invariant-culture date
            // strings under "days_set". Two dates build "[\"a\",\"b\"," and the trailing comma is
            // cut before "]" is added; an empty selection gives "[]". The invariant format has no
            // quote characters, so no escaping is applied.
            _timerGfx.onCalendarDaysChangeCallback += delegate (syvelinIGui3dEveTimerProController sender)
            {
              DateTime[] days = sender.selectedDateInCalendar;
              string value = "[";

              foreach (DateTime it in days)
              {
                value += "\"" + it.ToString(CultureInfo.InvariantCulture) + "\"" + ",";
              }

              if (days != null && days.Length > 0)
              {
                value = value.Substring(0, value.Length - 1);
              }

              value += "]";

              Dictionary<string, string> parameters = new Dictionary<string, string>();
              parameters.Add("days_set", value);

              // Arguments in order: plugin type, command, this app instance id, the EVE logic id,
              // and the node reference the reply is matched on.
              LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
                                                                         ELogicDataTunnelCommandType.Request,
                                                                         msUtility.InstanceID(),
                                                                         LogicDataTunnelProtocol.EVELogicID,
                                                                         _scenarioNode.reference,
                                                                         parameters);

              msUtility.logicDataTunnelManager().SendMessage(data);
            };

            // Event editor shared by the timer panel. Both back and delete only hide it; they do
            // not destroy it.
            syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();

            oEventGfx.onBackCallback += delegate (syvelinIGui3dEventProController senders)
            {
              oEventGfx.item.Show(false, true, 0f, true);
            };

            oEventGfx.onDeleteCallback += delegate (syvelinIGui3dEventProController senders)
            {
              oEventGfx.item.Show(false, true, 0f, true);
            };

            oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
            // Places the editor 0.1 lower in local z than the timer panel, and the resize handler
            // below keeps that offset.
            oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);

            // Assignment replaces any handler the factory attached, unlike the += used on the
            // panel.
            oEventGfx.item.onScreenChangedCallback = delegate (float w, float h)
            {
              oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
              oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
              oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
            };

            // The editor starts inactive until the timer panel brings it up.
            oEventGfx.item.isActive = false;

            _timerGfx.SetEventController(oEventGfx);
            oEventGfx.Update();
            // Selects today, clears the list and dispatches events; onTimerChange uses the same
            // clear-and-dispatch sequence after an Eve timer update.
            _timerGfx.SelectToday();
            _timerGfx.RemoveAllEvents();
            _timerGfx.DispatchEvents();
            _timerGfx.Update();

            // The reply handler is hooked before the request is sent, so a reply raised while
            // SendMessage runs is still seen.
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;
            Dictionary<string, string> parameters_send = new Dictionary<string, string>();
            // The key has an empty value; the reply carries the days under the same key, and
            // onCalendarDaysLogicDataMessage matches on that key.
            parameters_send.Add("days_get", string.Empty);

            LogicDataTunnelProtocol data_send = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer,
                                                                            ELogicDataTunnelCommandType.Request,
                                                                            msUtility.InstanceID(),
                                                                            LogicDataTunnelProtocol.EVELogicID,
                                                                            _scenarioNode.reference,
                                                                            parameters_send);

            msUtility.logicDataTunnelManager().SendMessage(data_send);
          }

          break;
        case EEditMode.EditUI:
          // The controller is kept only in a local variable. Its remove callback detaches the node
          // from its parent and refreshes the current view if an owner exists.
          editUIMVController edUi = new editUIMVController(_scenarioNode, _scenarioGfx, true);
          edUi.onRemoveClicked = delegate (editUIMVController sender)
          {
            _scenarioNode.parent.RemoveChild(_scenarioNode);

            if (_msSceneController != null)
            {
              _msSceneController.RefreshCurrentNode();
            }
          };
          break;
        case EEditMode.Favorites:
          // Needs the owner to record the favorite. The confirm bar then marks the row as a
          // favorite; onChangeEditMode recomputes the same flag from the owner's favorite list.
          if (_msSceneController == null) break;
          _msSceneController.AddFavoriteToCurrentNode(_scenarioNode);
          _scenarioGfx.baseItemRow.isConfirmActionBarVisible = true;
          break;
        case EEditMode.ForceTimer:
          // The Force Timer panel uses the same layout and layer handling as the timer panel, and
          // its rows hold a start and an end date.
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

          _forceTimerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _forceTimerGfx.item.layer = Obj.layer;
          };

          _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _forceTimerGfx.item.transparency = transparency;
          };

          _forceTimerGfx.item.layer = _scenarioGfx.item.layer;
          _forceTimerGfx.label = _scenarioGfx.baseItemRow.label;

          // Leaving the panel is what saves it. Every row is stamped with this node's reference,
          // serialized and sent under "set"; then the panel is destroyed and the reply handler is
          // unhooked.
          _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            List<ForceTimerModel> Model = sender.GetData();

            foreach (ForceTimerModel it in Model)
            {
              it.ComponentID = _scenarioNode.reference;
            }

            string value = ForceTimerModel.ToJSON(Model);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("set", value);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
          };

          // Adds an empty start/end row carrying a switched-off copy of the widget.
          _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

            syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

            auxScenarioGfx.SetValue(false);
            force.AddComponent(auxScenarioGfx);
            force.Update();
          };

          // Hooked before the "get" request is sent; the reply fills the rows in
          // onForceTimerLogicDataMessage.
          _scenarioNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

          {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("get", string.Empty);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);
          }
          break;
        case EEditMode.TimerCalendar:
          // Same panel type and flow as ForceTimer, but using the TimerCalendar plugin and rows
          // that show only a start date.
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

          _forceTimerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _forceTimerGfx.item.layer = Obj.layer;
          };

          _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _forceTimerGfx.item.transparency = transparency;
          };

          _forceTimerGfx.item.layer = _scenarioGfx.item.layer;
          _forceTimerGfx.label = _scenarioGfx.baseItemRow.label;

          // Saves under "set" to the TimerCalendar plugin, then destroys the panel and unhooks the
          // TimerCalendar reply handler.
          _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            List<ForceTimerModel> Model = sender.GetData();

            foreach (ForceTimerModel it in Model)
            {
              it.ComponentID = _scenarioNode.reference;
            }

            string value = ForceTimerModel.ToJSON(Model);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("set", value);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
          };

          // New rows use the start-date-only style.
          _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);

            syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

            auxScenarioGfx.SetValue(false);
            force.AddComponent(auxScenarioGfx);
            force.Update();
          };

          // Hooked before the request so the reply handler is in place;
          // onTimerCalendarLogicDataMessage fills the rows.
          _scenarioNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

          {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("get", string.Empty);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);
          }
          break;
      }
    }
    else if (_scenarioGfxIcon != null)
    {
      // Icon-widget versions of the same panels. Labels come from the node's name rather than a
      // row label, and the timer tabs come from the node's own timers. This Timer panel makes no
      // calendar days request, the EditUI case sets no remove callback, and Favorites marks the
      // icon's confirm bar.
      switch (msUtility.editMode)
      {
        case EEditMode.Timer:
          timers = new SceneWeekTimerCollection(_scenarioNode.GetTimers());
          _timerGfx = msFactory.CreateTimer("_timer_" + _scenarioNode.name);
          _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
          _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
          _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);

          _timerGfx.item.onScreenChangedCallback += delegate (float w, float h)
          {
            _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
            _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1);
          };

          _timerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _timerGfx.item.layer = Obj.layer;
          };

          _timerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _timerGfx.item.transparency = transparency;
          };

          _timerGfx.item.layer = _scenarioGfxIcon.item.layer;
          _timerGfx.label = _scenarioNode.name;

          // Tab names come from the node's timers, the same source the timers copy was built from
          // a few lines above.
          string[] names = _scenarioNode.GetTimers().GetAllTimersWeekNames();

          foreach (string name in names)
          {
            _timerGfx.AddTimer(name);
          }

          _timerGfx.currentTimer = 0;

          // Same day-view builder as the row branch: an event is shown enabled when bit 0x80 of
          // its mask is set.
          syvelinGui3dEveTimerProControllerEvent dayClickCallback2 = delegate (syvelinIGui3dEveTimerProController sender)
          {
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);
              List<SceneWeekTimer.Event> events = oTimer.GetEventsByDaysMask((byte)sender.currentDayMask);

              for (int i = 0; i < events.Count; i++)
              {
                SceneWeekTimer.Event eventTimer = events[i];

                syvelinIGui3dEveEventSummaryProController dayGfx = sender.AddEvent(eventTimer.daysMask, eventTimer.hour, eventTimer.minutes, (eventTimer.daysMask & 0x80) == 0x80 ? false : true);

                sender.SetEventUserData(dayGfx, eventTimer);

                syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

                auxScenarioGfx.SetValue(false);
                dayGfx.AddComponent(auxScenarioGfx);

                dayGfx.Update();
              }
            }
          };

          _timerGfx.onDayCallback += dayClickCallback2;
          _timerGfx.onDayRebuildCallback += dayClickCallback2;

          // Same add, remove, edit, value-edit and state handlers as the row branch, with the same
          // 0x80 enabled-bit rule.
          _timerGfx.onCreateEventSummary += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              byte maskday = (byte)summary.maskDays;

              maskday |= (byte)((summary.disable) ? 0 : 0x80);

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = oTimer.AddEvent(summary.hours, summary.minutes, 0, maskday, "1");

              sender.SetEventUserData(summary, oEvent);

              _scenarioNode.SetTimer(oTimer);
            }
          };

          _timerGfx.onEventRemoveCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          _timerGfx.onEventEditCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              int maskday = edit.maskDays;

              if (summary.disable)
              {
                maskday &= 0x7f;
              }
              else
              {
                maskday |= 0x80;
              }

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(edit.hours, edit.minutes, 0, (byte)maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          _timerGfx.onEventEditValueCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                byte hours = oEvent.hour;
                byte minutes = oEvent.minutes;
                byte maskday = oEvent.daysMask;

                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(hours, minutes, 0, maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          _timerGfx.onEventStateCallback += delegate (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
          {
            if (sender.currentTimer > -1)
            {
              int maskday = summary.maskDays;

              if (summary.disable)
              {
                maskday &= 0x7f;
              }
              else
              {
                maskday |= 0x80;
              }

              SceneWeekTimer oTimer = timers.GetTimerWeekByIndex(sender.currentTimer);

              SceneWeekTimer.Event oEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

              if (oEvent != null)
              {
                oTimer.RemoveEvent(oEvent);

                SceneWeekTimer.Event oEvent_new = oTimer.AddEvent(summary.hours, summary.minutes, 0, (byte)maskday, "1");

                sender.SetEventUserData(summary, oEvent_new);
                _scenarioNode.SetTimer(oTimer);
              }
            }
          };

          // Only destroys the panel, because this branch hooked no tunnel handler for the Timer
          // panel.
          _timerGfx.onBackCallback = delegate (syvelinIGui3dEveTimerProController sender)
          {
            GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
          };

          // Same hidden event editor as the row branch, placed 0.1 lower in local z than the
          // panel.
          syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();

          oEventGfx.onBackCallback += delegate (syvelinIGui3dEventProController senders)
          {
            oEventGfx.item.Show(false, true, 0f, true);
          };

          oEventGfx.onDeleteCallback += delegate (syvelinIGui3dEventProController senders)
          {
            oEventGfx.item.Show(false, true, 0f, true);
          };

          oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
          oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
          oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);

          oEventGfx.item.onScreenChangedCallback = delegate (float w, float h)
          {
            oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
            oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
          };

          oEventGfx.item.isActive = false;

          _timerGfx.SetEventController(oEventGfx);
          oEventGfx.Update();
          _timerGfx.SelectToday();
          _timerGfx.RemoveAllEvents();
          _timerGfx.DispatchEvents();
          _timerGfx.Update();
          break;
        case EEditMode.EditUI:
          // The controller is created but not stored, and no remove callback is attached to it.
          editUIMVController edUi = new editUIMVController(_scenarioNode, _scenarioGfxIcon, true);
          break;
        case EEditMode.Favorites:
          if (_msSceneController == null) break;
          _msSceneController.AddFavoriteToCurrentNode(_scenarioNode);
          _scenarioGfxIcon.isConfirmActionBarVisible = true;
          break;
        case EEditMode.ForceTimer:
          // Force Timer panel for the icon widget. Its save, add and fetch flow matches the row
          // branch.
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

          _forceTimerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _forceTimerGfx.item.layer = Obj.layer;
          };

          _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _forceTimerGfx.item.transparency = transparency;
          };

          _forceTimerGfx.item.layer = _scenarioGfxIcon.item.layer;
          _forceTimerGfx.label = _scenarioNode.name;

          _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            List<ForceTimerModel> Model = sender.GetData();

            foreach (ForceTimerModel it in Model)
            {
              it.ComponentID = _scenarioNode.reference;
            }

            string value = ForceTimerModel.ToJSON(Model);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("set", value);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
          };

          _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

            syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

            auxScenarioGfx.SetValue(false);
            force.AddComponent(auxScenarioGfx);
            force.Update();
          };

          _scenarioNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

          {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("get", string.Empty);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);
          }
          break;
        case EEditMode.TimerCalendar:
          // Timer Calendar panel for the icon widget. Its save, add and fetch flow matches the row
          // branch.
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

          _forceTimerGfx.item.onLayerChangedCallback += delegate (UnityEngine.GameObject Obj, int previousLayer)
          {
            _forceTimerGfx.item.layer = Obj.layer;
          };

          _forceTimerGfx.item.onTransparencyCallback += delegate (float transparency)
          {
            _forceTimerGfx.item.transparency = transparency;
          };

          _forceTimerGfx.item.layer = _scenarioGfxIcon.item.layer;
          _forceTimerGfx.label = _scenarioNode.name;

          _forceTimerGfx.onBackCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            List<ForceTimerModel> Model = sender.GetData();

            foreach (ForceTimerModel it in Model)
            {
              it.ComponentID = _scenarioNode.reference;
            }

            string value = ForceTimerModel.ToJSON(Model);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("set", value);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
            _scenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
          };

          _forceTimerGfx.onAddCallback = delegate (syvelinIGui3dEveForceTimerProController sender)
          {
            syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);

            syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

            auxScenarioGfx.SetValue(false);
            force.AddComponent(auxScenarioGfx);
            force.Update();
          };

          _scenarioNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

          {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("get", string.Empty);

            LogicDataTunnelProtocol data = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar,
                                                                       ELogicDataTunnelCommandType.Request,
                                                                       msUtility.InstanceID(),
                                                                       LogicDataTunnelProtocol.EVELogicID,
                                                                       _scenarioNode.reference,
                                                                       parameters);

            msUtility.logicDataTunnelManager().SendMessage(data);
          }
          break;
      }
    }
  }

  /// <summary>
  /// Refreshes the timed marker, then sets the open timer panel's feedback bar from the sender's
  /// waiting state for that timer. A Model change is dispatched to eve. An Eve change rebuilds the
  /// working copy from the node and redraws any open panel, so edits made afterwards apply to the
  /// fresh copy.
  /// </summary>
  private void onTimerChange(Base sender, SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger)
  {
    if (_scenarioGfx != null)
    {
      _scenarioGfx.baseItemRow.isTimed = _scenarioNode.isTimed;
    }
    else if (_scenarioGfxIcon != null)
    {
      _scenarioGfxIcon.isTimed = _scenarioNode.isTimed;
    }

    if (_timerGfx != null)
    {
      _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
    }

    switch (eChanger)
    {
      case syvelin.Eden.SceneGraph.EChanger.Model:
        _eve.DispatchTimer(oTimer);
        break;
      case syvelin.Eden.SceneGraph.EChanger.Eve:

        // Replaces the working copy; events linked to the old panel rows are refreshed by the
        // clear-and-dispatch below when the panel is open.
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
  /// Builds a row widget named after the node, copying the icon and on/off value from the bound
  /// widget and styling it as a summary without background. Every caller sets its value to off
  /// afterwards, so only the icon and style carry over. With neither widget, the factory's row is
  /// returned unstyled.
  /// </summary>
  private syvelinIGui3dEveRowScenarioProController CloneComponent()
  {
    syvelinIGui3dEveRowScenarioProController tmp = msFactory.CreateScenario(_scenarioNode.name);

    if (_scenarioGfx != null)
    {
      tmp.SetIcon(_scenarioGfx.GetIcon());
      tmp.SetValue(_scenarioGfx.GetValue());

      tmp.baseItemRow.withoutBackground = true;
      tmp.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
    }
    else if (_scenarioGfxIcon != null)
    {
      tmp.SetIcon(_scenarioGfxIcon.icon);
      tmp.SetValue(_scenarioGfxIcon.GetValue());

      tmp.baseItemRow.withoutBackground = true;
      tmp.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
    }

    return tmp;
  }

  /// <summary>
  /// First hides the confirm bar on both widgets, then sets timer mode. It is off in Info, Normal
  /// and Recording, and on in Timer, EditUI, ForceTimer, TimerCalendar and Favorites; any other
  /// mode leaves it as it was. When both widgets exist, only the row is changed.
  /// </summary>
  private void onChangeEditMode(EEditMode mode)
  {
    if (_scenarioGfx != null)
    {
      _scenarioGfx.baseItemRow.isConfirmActionBarVisible = false;
    }

    if (_scenarioGfxIcon != null)
    {
      _scenarioGfxIcon.isConfirmActionBarVisible = false;
    }

    switch (mode)
    {
      case EEditMode.Info:
        if (_scenarioGfx != null)
        {
          _scenarioGfx.isTimerMode = false;
        }
        else if (_scenarioGfxIcon != null)
        {
          _scenarioGfxIcon.isTimerMode = false;
        }
        break;
      case EEditMode.Normal:
        if (_scenarioGfx != null)
        {
          _scenarioGfx.isTimerMode = false;
        }
        else if (_scenarioGfxIcon != null)
        {
          _scenarioGfxIcon.isTimerMode = false;
        }
        break;
      case EEditMode.Recording:
        if (_scenarioGfx != null)
        {
          _scenarioGfx.isTimerMode = false;
        }
        else if (_scenarioGfxIcon != null)
        {
          _scenarioGfxIcon.isTimerMode = false;
        }
        break;
      case EEditMode.Timer:
      case EEditMode.EditUI:
      case EEditMode.ForceTimer:
      case EEditMode.TimerCalendar:
        if (_scenarioGfx != null)
        {
          _scenarioGfx.isTimerMode = true;
        }
        else if (_scenarioGfxIcon != null)
        {
          _scenarioGfxIcon.isTimerMode = true;
        }
        break;
      // In Favorites mode the confirm bar is shown when the owner's current favorite list holds an
      // entry with this node's reference. For a list with references "12" and "40" and a node
      // "40", the bar is shown; with no owner, no favorite node or no list, it stays hidden.
      case EEditMode.Favorites:
        if (_scenarioGfx != null)
        {
          _scenarioGfx.isTimerMode = true;

          if (_msSceneController != null && _msSceneController.currentFavoriteNode != null)
          {
            if (_msSceneController.currentFavoriteNode.favoriteList != null)
            {
              _scenarioGfx.baseItemRow.isConfirmActionBarVisible =
              _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _scenarioNode.reference).Count() > 0;
            }
          }
        }
        else if (_scenarioGfxIcon != null)
        {
          _scenarioGfxIcon.isTimerMode = true;

          if (_msSceneController != null && _msSceneController.currentFavoriteNode != null)
          {
            if (_msSceneController.currentFavoriteNode.favoriteList != null)
            {
              _scenarioGfxIcon.isConfirmActionBarVisible =
              _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _scenarioNode.reference).Count() > 0;
            }
          }
        }
        break;
    }
  }

  /// <summary>
  /// True only when the eve client, the node and the widget matching _isIcon are all set, which is
  /// no longer the case after Destroy.
  /// </summary>
  private bool isValid()
  {
    if (!_isIcon)
    {
      return (_scenarioGfx != null && _eve != null && _scenarioNode != null);
    }
    else
    {
      return (_eve != null && _scenarioGfxIcon != null && _scenarioNode != null);
    }
  }

  /// <summary>
  /// The tunnel is shared by the whole scene, so each message is filtered by this node's reference,
  /// the Timer plugin, a Response command and the "days_get" key. The payload is base64-decoded
  /// into a JSON array of date strings, and each string is parsed with the invariant culture. If
  /// the decoded text is empty, nothing changes.
  /// </summary>
  private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
  {
    switch (eChanger)
    {
      case syvelin.Eden.SceneGraph.EChanger.Model:
        break;
      case syvelin.Eden.SceneGraph.EChanger.Eve:

        // Rereads the tunnel's current JSON from the sender's scene rather than taking it from the
        // event arguments.
        LogicDataTunnelProtocol dataTunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

        if (dataTunnel != null)
        {
          if (dataTunnel.componentReference == _scenarioNode.reference && dataTunnel.plugin == ELogicDataTunnelPluginType.Timer &&
             dataTunnel.command == ELogicDataTunnelCommandType.Response && dataTunnel.parameters.ContainsKey("days_get"))
          {
            // Grows by one slot per element, so ["a","b"] gives a two-date array. A string that
            // fails to parse leaves DateTime.MinValue in its slot, because TryParse writes the
            // default on failure.
            DateTime[] days = new DateTime[0];
            string jsonData = LogicDataTunnelProtocol.DecodeBase64(dataTunnel.parameters["days_get"]);

            if (!string.IsNullOrEmpty(jsonData))
            {
              object parsedData = syvelin.syvelinJson.ParseAsArray(jsonData);

              if (parsedData != null)
              {
                // Each element must be a string, since the loop variable is typed string.
                foreach (string it in (parsedData as List<object>))
                {
                  Array.Resize(ref days, days.Length + 1);
                  DateTime.TryParse(it, CultureInfo.InvariantCulture, DateTimeStyles.None, out days[days.Length - 1]);
                }
              }

              // Applied only if the timer panel is still open; if the JSON did not parse as an
              // array, an empty selection is applied.
              if (_timerGfx != null)
              {
                _timerGfx.selectedDateInCalendar = days;
              }

              syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
            }
          }
        }

        break;
    }
  }

  /// <summary>
  /// Fills the ForceTimer panel from a Response carrying "get" for this node. The existing rows are
  /// cleared first, then one start/end row is added per model with its dates and a switched-off
  /// widget copy. Nothing is drawn if the panel has already closed.
  /// </summary>
  private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
  {
    switch (eChanger)
    {
      case syvelin.Eden.SceneGraph.EChanger.Model:
        break;
      case syvelin.Eden.SceneGraph.EChanger.Eve:

        LogicDataTunnelProtocol dataTunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

        if (dataTunnel != null)
        {
          if (dataTunnel.componentReference == _scenarioNode.reference && dataTunnel.plugin == ELogicDataTunnelPluginType.ForceTimer && 
             dataTunnel.command == ELogicDataTunnelCommandType.Response && dataTunnel.parameters.ContainsKey("get"))
          {
            string json = LogicDataTunnelProtocol.DecodeBase64(dataTunnel.parameters["get"]);

            // The base64-decoded payload is parsed into models in the same format the back handler
            // writes under "set".
            List<ForceTimerModel> elements = ForceTimerModel.FromJSON(json);

            syvelin.Console.WriteLine("DATA ARRIVED");

            if (_forceTimerGfx != null)
            {
              _forceTimerGfx.removeAllItemToList();

              foreach (ForceTimerModel it in elements)
              {
                syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

                auxScenarioGfx.SetValue(false);

                force.startDateTime = it.StartDate;
                force.endDateTime = it.EndDate;
                force.uiStyle = EForceTimerRowStyle.StartEndDate;
                force.AddComponent(auxScenarioGfx);
                force.Update();
              }
            }
          }
        }

        break;
    }
  }

  /// <summary>
  /// Same as the ForceTimer reply handler, but for the TimerCalendar plugin. Rows are created in
  /// the start/end style and then switched to start-only through uiStyle, while the end date is
  /// still copied across.
  /// </summary>
  private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
  {
    switch (eChanger)
    {
      case syvelin.Eden.SceneGraph.EChanger.Model:
        break;
      case syvelin.Eden.SceneGraph.EChanger.Eve:

        LogicDataTunnelProtocol dataTunnel = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

        if (dataTunnel != null)
        {
          if (dataTunnel.componentReference == _scenarioNode.reference && dataTunnel.plugin == ELogicDataTunnelPluginType.TimerCalendar && 
             dataTunnel.command == ELogicDataTunnelCommandType.Response && dataTunnel.parameters.ContainsKey("get"))
          {
            string json = LogicDataTunnelProtocol.DecodeBase64(dataTunnel.parameters["get"]);

            List<ForceTimerModel> elements = ForceTimerModel.FromJSON(json);

            syvelin.Console.WriteLine("DATA ARRIVED");

            if (_forceTimerGfx != null)
            {
              _forceTimerGfx.removeAllItemToList();

              foreach (ForceTimerModel it in elements)
              {
                syvelinIGui3dEveRowForceTimerProController force = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);

                syvelinIGui3dEveRowScenarioProController auxScenarioGfx = CloneComponent();

                auxScenarioGfx.SetValue(false);

                force.startDateTime = it.StartDate;
                force.endDateTime = it.EndDate;
                force.uiStyle = EForceTimerRowStyle.StartDate;
                force.AddComponent(auxScenarioGfx);
                force.Update();
              }
            }
          }
        }

        break;
    }
  }
}
