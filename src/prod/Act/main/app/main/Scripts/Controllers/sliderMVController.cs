/*
 * Binds one slider node of the scene graph to its 3D GUI row, in both directions. The node stores
 * its value as a fraction that Mathf.Lerp maps onto min..max for display, and a released drag is
 * mapped back through NormalizedValueInRange and written to the node. Node changes marked Model
 * are forwarded to the eve controller, while those marked Eve only refresh the row. Clicking the
 * row branches on the global edit mode to open a weekly timer editor, a UI edit controller,
 * favorites marking, or a force-timer or timer-calendar panel that exchanges JSON with the logic
 * data tunnel. Destroy undoes the subscriptions and panels these paths create, and it needs the
 * node reference to still be set while it does so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using syvelin;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using syvelin.Unity.Gui;
using UnityEngine;

public class sliderMVController : IBaseMVController
{
    /// <summary>
    /// Scene-graph node this row shows; Destroy sets it to null, after which isValid is false and
    /// referenceID falls back to "-1".
    /// </summary>
    private Slider _sliderNode;
    private IEveClientController _eve;
    /// <summary>
    /// Main row widget; panel rows made by CloneComponent copy their range, digits and suffix from
    /// it.
    /// </summary>
    private syvelinIGui3dEveRowSliderProController _sliderGfx;
    /// <summary>
    /// Weekly timer panel, non-null only while the Timer editor is open; Destroy and onBackCallback
    /// use it as the sign that onCalendarDaysLogicDataMessage is subscribed.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar modes, so a single panel of either kind can be
    /// open at a time.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx;
    /// <summary>
    /// Working copy of the node's week timers, taken when the Timer editor opens and rebuilt when
    /// an Eve timer change arrives; the editor callbacks edit this copy and then push the changed
    /// week timer with SetTimer.
    /// </summary>
    private SceneWeekTimerCollection timers;

    private ResourcesManager _m_resources;

    /// <summary>
    /// Optional; when null, favorites marking does nothing and removing the row in EditUI mode
    /// skips the scene refresh.
    /// </summary>
    private msSceneController _msSceneController;

    public sliderMVController(Slider sliderNode, IEveClientController eve, syvelinIGui3dEveRowSliderProController sliderGfx, ResourcesManager m_resources, msSceneController msSceneController = null)
    {
        _sliderNode = sliderNode;
        _eve = eve;
        _sliderGfx = sliderGfx;
        _m_resources = m_resources;

        _msSceneController = msSceneController;
        // The current mode is applied straight away, because the subscription on the next line
        // only reacts to later mode changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        // If either the node or the widget is missing, none of the node subscriptions below are
        // made; Destroy still tolerates that state.
        if (_sliderNode != null && _sliderGfx != null)
        {
            _sliderGfx.baseItemRow.boldText = _sliderNode.boldText;
            _sliderGfx.isFeedbackBarVisible = _sliderNode.isWaitingResponse;
            _sliderGfx.baseItemRow.isTimed = _sliderNode.isTimed;
            _sliderNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _sliderNode.onValueChangeCallback += onValueChangeCallback;
            _sliderGfx.min = _sliderNode.min;
            _sliderGfx.max = _sliderNode.max;
            _sliderGfx.step = _sliderNode.step;

            // The node value is a fraction of the range: with min 10, max 30 and value 0.25 the
            // widget shows 15, and Mathf.Lerp clamps fractions outside 0..1 to the ends.
            _sliderGfx.SetValue(Mathf.Lerp(_sliderNode.min, _sliderNode.max, _sliderNode.value));

            if (_sliderNode.scene.isGuiMapStyle)
            {
                // Map-style scenes put the numeric pad at z -2; CloneComponent sets the same value
                // on every cloned row.
                _sliderGfx.zHeigthNumericPad = -2;
            }

            IconModel iconModel = new IconModel();
            // Only the first icon entry is read, so the node must carry at least one icon, or the
            // indexing throws.
            Texture2D _oIcon = _m_resources.GetTexture2D(_sliderNode.icons[0].srcId);
            // Offset and size use only two components each, which leaves z at 0.
            Vector3 offsetScale = new Vector3(_sliderNode.icons[0].textureTransform.offset[0], _sliderNode.icons[0].textureTransform.offset[1]);
            Vector3 iconSizeOnGui = new Vector3(_sliderNode.icons[0].textureTransform.size[0], _sliderNode.icons[0].textureTransform.size[1]);
            Color32 color = new Color32(_sliderNode.icons[0].color.r, _sliderNode.icons[0].color.g, _sliderNode.icons[0].color.b, _sliderNode.icons[0].color.a);

            // Only the texture, size, offset and tint come from the node; the remaining arguments
            // are fixed, including Normal edit mode.
            iconModel.Init(_oIcon, iconSizeOnGui, offsetScale, color, null, Vector2.one, Vector2.zero, Color.clear, EEditMode.Normal);
            _sliderGfx.SetIcon(iconModel);

            if (!_sliderNode.noLabel)
            {
                // When the label is hidden, the widget keeps whatever suffix it already had.
                _sliderGfx.suffix = _sliderNode.suffix;
            }

            _sliderGfx.digits = _sliderNode.digits;

            // Assigned with =, so it replaces any earlier release handler. On release, the
            // displayed value is converted back to the node's stored scale before SetValue.
            _sliderGfx.onSliderUpCallback = (sender) =>
            {
                float y = syvelinMathUtility.NormalizedValueInRange(_sliderGfx.value, _sliderNode.min, _sliderNode.max);
                _sliderNode.SetValue(y);
            };

            // A click on the row opens whatever onBuildOptions builds for the edit mode active at
            // that moment.
            _sliderGfx.onClickComponentCallback += onBuildOptions;


            _sliderNode.onTimerChangeCallback += onTimerChange;


            // Runs after the hide/disable handler is attached, so any behaviour change it raises
            // reaches onGuiBehaviourChangeCallback.
            _sliderNode.ComputeGuiBehaviour();
        }

    }


    public Slider SliderNode
    {
        get { return _sliderNode; }
    }

    public IEveClientController Eve { get { return _eve; } }

    public syvelinIGui3dEveRowSliderProController SliderGfx { get { return _sliderGfx; } }

    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _sliderGfx;
        }
    }

    public string referenceID
    {
        get
        {
            if (_sliderNode != null)
                return _sliderNode.reference;
            // Returned once the node has been released, so callers always get a non-null string.
            return ("-1");
        }
    }

    public SceneGraph.Base nodeBase
    {
        get
        {
            return _sliderNode;
        }
    }

    /// <summary>
    /// Releases the global edit-mode handler, the node handlers, any open panel with its tunnel
    /// handler, and then the references; the order matters because the panel cleanup reads
    /// _sliderNode.scene.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;

        if (_sliderNode != null)
        {
            _sliderNode.onValueChangeCallback -= onValueChangeCallback;
            _sliderNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _sliderNode.onTimerChangeCallback -= onTimerChange;
        }

        if (_timerGfx != null)
        {
            // Reached only when the Timer editor is still open; its back button does this same
            // cleanup and then clears _timerGfx.
            _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            MonoBehaviour.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

        if (_forceTimerGfx != null)
        {
            // Both tunnel handlers are removed because the open panel may belong to either mode;
            // removing a delegate that was never added leaves the event unchanged.
            _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }


        // Clearing these makes isValid fail, so a late value callback returns without touching the
        // widget.
        _eve = null;
        _sliderNode = null;
        _sliderGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_sliderGfx != null)
            _sliderGfx.Update();
    }

    /// <summary>
    /// Mirrors the node's computed hide and disable flags onto the widget.
    /// </summary>
    private void onGuiBehaviourChangeCallback(Base sender)
    {
        _sliderGfx.IsHide = sender.isHide;
        _sliderGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model means the change came from this side: the node is dispatched to eve, and the feedback
    /// bar stays shown until a reply. Eve means a remote update: the bar follows isWaitingResponse
    /// and the value is redrawn, with sender assumed to be a Slider. Any other changer is ignored.
    /// </summary>
    private void onValueChangeCallback(Base sender, EChanger eChanger)
    {
        if (!isValid()) return;
        Slider myNode = sender as Slider;
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _sliderGfx.isFeedbackBarVisible = true;
                break;
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _sliderGfx.isFeedbackBarVisible = _sliderNode.isWaitingResponse;
                _sliderGfx.SetValue(Mathf.Lerp(myNode.min, myNode.max, myNode.value));
                break;
        }
    }

    /// <summary>
    /// Only Timer, EditUI, Favorites, ForceTimer and TimerCalendar build anything; in every other
    /// mode the click does nothing here.
    /// </summary>
    private void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                #region modalitò di funzionamento del timer *_*

                // A copy of the node's timers, so edits stay local until a callback pushes a whole
                // week timer back with SetTimer.
                timers = new SceneWeekTimerCollection(_sliderNode.GetTimers());

                _timerGfx = msFactory.CreateTimer("_timer_" + _sliderGfx.baseItemRow.label);

                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Full-screen panel with z forced to -1; the screen-change handler reapplies this,
                // because AlignToScreen runs again there.
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1f);
                _timerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);

                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1f);
                };
                _timerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _timerGfx.item.transparency = transparency;
                };

                _timerGfx.item.layer = _sliderGfx.item.layer;

                _timerGfx.label = _sliderGfx.baseItemRow.label;

                // One entry per week timer, in the node's order, which is the index that later
                // GetTimerWeekByIndex calls rely on; currentTimer 0 selects the first.
                string[] alltimersnames = _sliderNode.GetTimers().GetAllTimersWeekNames();

                foreach (string item in alltimersnames)
                {
                    _timerGfx.AddTimer(item);
                }
                _timerGfx.currentTimer = 0;
                // Rebuilds the event rows for the selected timer and day mask, and does nothing
                // while currentTimer is -1. Bits 1 to 64 of a mask are Monday to Sunday, and bit
                // 128 marks an enabled event, so the last AddEvent argument is true only when that
                // bit is clear. For example, mask 131 is Monday and Tuesday, enabled, and passes
                // false.
                syvelinGui3dEveTimerProControllerEvent timerChanged = (sender) =>
                {

                    if (sender.currentTimer > -1)
                    {


                        SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);

                        List<SceneWeekTimer.Event> events = timer.GetEventsByDaysMask((byte)sender.currentDayMask);

                        for (int i = 0; i < events.Count; i++)
                        {
                            SceneWeekTimer.Event evt = events[i];
                            syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(evt.daysMask, evt.hour, evt.minutes, ((evt.daysMask & 128) == 128 ? false : true));
                            sender.SetEventUserData(summary, evt);
                            // Event values are stored as invariant-culture fractions, so "0.25" in
                            // a 10..30 slider shows 15; a value that does not parse makes
                            // float.Parse throw.
                            float sliderval = float.Parse(evt.value, System.Globalization.CultureInfo.InvariantCulture);
                            syvelinIGui3dEveRowSliderProController comp = CloneComponent();
                            comp.SetValue(Mathf.Lerp(comp.min, comp.max, sliderval));
                            summary.AddComponent(comp);
                            summary.Update();
                        }
                    }

                };

                // The same rebuild runs on a day change and on a day rebuild request.
                _timerGfx.onDayCallback += timerChanged;
                _timerGfx.onDayRebuildCallback += timerChanged;

                // A new summary becomes a week-timer event with second 0 and value "0", which is
                // the bottom of the range. Bit 128 is added unless the summary is disabled: days 5
                // enabled gives 133.
                _timerGfx.onCreateEventSummary += (sender, summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        byte daysMask = (byte)summary.maskDays;
                        daysMask |= (byte)((summary.disable == true) ? 0 : 128);
                        SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event evtadd = timerWeek.AddEvent(summary.hours, summary.minutes, 0, daysMask, "0");
                        // The summary keeps the event as user data, and the remove, edit, value
                        // and state callbacks use it to find which event to replace.
                        sender.SetEventUserData(summary, evtadd);
                        _sliderNode.SetTimer(timerWeek);
                    }
                };

                _timerGfx.onEventRemoveCallback += (sender, summary) =>
                {
                    if (sender.currentTimer > -1)
                    {

                        SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        // A summary with no bound event is left alone, and the node is not
                        // updated.
                        SceneWeekTimer.Event evtremove = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (evtremove != null)
                        {
                            timer.RemoveEvent(evtremove);
                            _sliderNode.SetTimer(timer);
                        }
                    }
                };
                // An edit cannot change an event in place: the old event is removed and a new one
                // is added with the edited time and days but the old value, then rebound to the
                // summary. Days 5 become 133 when enabled and stay 5 when disabled.
                _timerGfx.onEventEditCallback += (sender, edit, summary) =>
                {

                    if (sender.currentTimer > -1)
                    {
                        int daysMask = edit.maskDays;
                        //Aggiunge sull'ottavo bit il bit di abilitazione / disabilitazione
                        if (summary.disable)
                        {
                            daysMask &= ~(1 << 7);
                        }
                        else
                        {
                            daysMask |= (1 << 7);
                        }
                        SceneWeekTimer timerWeek = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event evtremove = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (evtremove != null)
                        {
                            string value = evtremove.value;
                            timerWeek.RemoveEvent(evtremove);
                            SceneWeekTimer.Event evtadd = timerWeek.AddEvent(edit.hours, edit.minutes, 0, (byte)daysMask, value);
                            sender.SetEventUserData(summary, evtadd);
                            _sliderNode.SetTimer(timerWeek);
                        }
                    }
                };

                // Keeps the time and days and replaces only the value. The displayed number is
                // mapped with the node's min and max, as onSliderUpCallback does, and written with
                // the invariant culture that timerChanged parses.
                _timerGfx.onEventEditValueCallback += (sender, summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event evt = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (evt != null)
                        {
                            byte hours = evt.hour;
                            byte minutes = evt.minutes;
                            byte maskDays = evt.daysMask;
                            timer.RemoveEvent(evt);

                            String valuetoadd = (syvelinMathUtility.NormalizedValueInRange(float.Parse(summary.GetValue()), _sliderNode.min, _sliderNode.max).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            SceneWeekTimer.Event evtadd = timer.AddEvent(hours, minutes, 0, maskDays, valuetoadd);
                            sender.SetEventUserData(summary, evtadd);
                            _sliderNode.SetTimer(timer);
                        }
                    }


                };
                // Same remove-and-re-add as the edit callback, but the time and days come from the
                // summary itself and the enable bit follows its disabled flag.
                _timerGfx.onEventStateCallback += (sender, summary) =>
                {
                    if (sender.currentTimer > -1)
                    {
                        int daysMask = summary.maskDays;
                        //Aggiunge sull'ottavo bit il bit di abilitazione / disabilitazione
                        if (summary.disable)
                        {
                            daysMask &= ~(1 << 7);
                        }
                        else
                        {
                            daysMask |= (1 << 7);
                        }
                        SceneWeekTimer timer = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event evt = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (evt != null)
                        {
                            String value = evt.value;
                            timer.RemoveEvent(evt);
                            SceneWeekTimer.Event evtadd = timer.AddEvent(summary.hours, summary.minutes, 0, (byte)daysMask, value);
                            sender.SetEventUserData(summary, evtadd);
                            _sliderNode.SetTimer(timer);
                        }
                    }
                };

                // Assigned with =, so only this handler closes the panel; it mirrors the Timer
                // cleanup in Destroy.
                _timerGfx.onBackCallback = (sender) =>
                {
                    _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
                    MonoBehaviour.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };

                // Sends the selected calendar days as a JSON array of invariant-culture date
                // strings under "days_set". The trailing comma is cut only when there is at least
                // one day, so two days give ["d1","d2"] and none gives [].
                _timerGfx.onCalendarDaysChangeCallback += (sender) =>
                {
                    DateTime[] days = sender.selectedDateInCalendar;
                    string json = "[";
                    foreach (DateTime day in days)
                    {
                        json += "\"" + day.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",";
                    }
                    if (days != null && days.Length > 0)
                    {
                        json = json.Substring(0, json.Length - 1);
                    }
                    json += "]";
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("days_set", json);
                    LogicDataTunnelProtocol proto = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(proto);
                };

                #region SCENA EDIT   IN ALTO A SINISTRA

                // Sub-editor for a single event; on back or delete it only hides itself.
                syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();

                oEventGfx.onBackCallback += (senders) =>
                {
                    // Bits 1 through 64 correspond to Monday through Sunday here, matching the
                    // masks used by the timer callbacks above.
                    int days = senders.maskDays;
                    String sdays = String.Empty;
                    if ((days & 1) == 1)
                        sdays += "MO ";
                    if ((days & 2) == 2)
                        sdays += "TU ";
                    if ((days & 4) == 4)
                        sdays += "WE ";
                    if ((days & 8) == 8)
                        sdays += "TH ";
                    if ((days & 16) == 16)
                        sdays += "FR ";
                    if ((days & 32) == 32)
                        sdays += "SA ";
                    if ((days & 64) == 64)
                        sdays += "SU ";

                    oEventGfx.item.Show(false, true, 0.0f, true);
                };

                oEventGfx.onDeleteCallback += (senders) =>
                {
                    oEventGfx.item.Show(false, true, 0.0f, true);
                };


                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Placed 0.1 below the timer panel's z, and re-placed relative to it after each
                // screen change, so the timer panel must exist before this line.
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                oEventGfx.item.onScreenChangedCallback = (float w, float h) =>
                {
                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);

                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };


                // Starts hidden; the timer panel owns showing it after SetEventController.
                oEventGfx.item.isActive = false;

                _timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();


                #endregion




                // These run after every handler is attached, so any rebuild they raise already
                // reaches timerChanged.
                _timerGfx.SelectToday();
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();
                // Subscribed before the "days_get" request is sent, so a reply delivered during
                // SendMessage is still handled.
                _sliderNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;


                Dictionary<string, string> parameters1 = new Dictionary<string, string>();
                parameters1.Add("days_get", string.Empty);
                LogicDataTunnelProtocol proto1 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters1);
                msUtility.logicDataTunnelManager().SendMessage(proto1);

                #endregion
                break;
            case EEditMode.EditUI:
                // The edit controller is built around the same node and widget; removing the row
                // detaches the node from its parent and, when possible, refreshes the scene view.
                editUIMVController EditUiController = new editUIMVController(this._sliderNode, this._sliderGfx, true);
                EditUiController.onRemoveClicked = (sender) =>
                {
                    this._sliderNode.parent.RemoveChild(this._sliderNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                /*Aggiunge/Rimuove i favoriti replicandone le gestioni*/
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_sliderNode);
                // Shows the confirm bar at once; onChangeEditMode clears it on the next mode
                // change.
                _sliderGfx.baseItemRow.isConfirmActionBarVisible = true;


                break;
            case EEditMode.ForceTimer:
                // Panel set up like the timer editor: full screen, z -1, the slider's layer and
                // label.
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1f);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);

                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1f);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _sliderGfx.item.layer;
                _forceTimerGfx.label = _sliderGfx.baseItemRow.label;
                // On back, every row is stamped with this node's reference and sent as one JSON
                // "set" request before the panel is destroyed and the response handler removed.
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    List<ForceTimerModel> ls = sender.GetData();
                    foreach (ForceTimerModel fm in ls)
                    {
                        fm.ComponentID = _sliderNode.reference;
                    }
                    string json = ForceTimerModel.ToJSON(ls);
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("set", json);
                    LogicDataTunnelProtocol proto = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(proto);
                    MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };
                // Each new row holds a cloned slider set to the node's stored value as is, and
                // uses start and end dates.
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowSliderProController comp = CloneComponent();
                    comp.SetValue(_sliderNode.value);
                    row.AddComponent(comp);
                    row.Update();
                };
                // Subscribed before the "get" request so the response can fill the rows.
                _sliderNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

                Dictionary<string, string> parameters2 = new Dictionary<string, string>();
                parameters2.Add("get", string.Empty);
                LogicDataTunnelProtocol proto2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters2);
                msUtility.logicDataTunnelManager().SendMessage(proto2);
                break;
            case EEditMode.TimerCalendar:
                // Same panel type and flow as ForceTimer, but requests use the TimerCalendar
                // plugin and new rows use only a start date.
                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1f);
                _forceTimerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);

                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1f);
                };
                _forceTimerGfx.item.onLayerChangedCallback += (GameObject Obj, int previousLayer) =>
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += (float transparency) =>
                {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _sliderGfx.item.layer;
                _forceTimerGfx.label = _sliderGfx.baseItemRow.label;
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    List<ForceTimerModel> ls = sender.GetData();
                    foreach (ForceTimerModel fm in ls)
                    {
                        fm.ComponentID = _sliderNode.reference;
                    }
                    string json = ForceTimerModel.ToJSON(ls);
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("set", json);
                    LogicDataTunnelProtocol proto = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(proto);
                    MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _sliderNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    syvelinIGui3dEveRowSliderProController comp = CloneComponent();
                    comp.SetValue(_sliderNode.value);
                    row.AddComponent(comp);
                    row.Update();
                };
                _sliderNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

                Dictionary<string, string> parameters3 = new Dictionary<string, string>();
                parameters3.Add("get", string.Empty);
                LogicDataTunnelProtocol proto3 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _sliderNode.reference, parameters3);
                msUtility.logicDataTunnelManager().SendMessage(proto3);
                break;
        }
    }

    /// <summary>
    /// Keeps the timed marker and the panel's feedback bar current. Model changes are sent to eve.
    /// Eve changes replace the working copy, so later edits start from the remote state, and redraw
    /// any open panel.
    /// </summary>
    private void onTimerChange(Base sender, SceneWeekTimer oTimer, EChanger eChanger)
    {
        _sliderGfx.baseItemRow.isTimed = _sliderNode.isTimed;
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
    /// Builds a standalone slider with the main row's value, range, step and format, without
    /// background and in icon style, for use inside panel rows; callers then set its value.
    /// </summary>
    private syvelinIGui3dEveRowSliderProController CloneComponent()
    {
        syvelinIGui3dEveRowSliderProController s = msFactory.CreateSlider(_sliderGfx.baseItemRow.label);
        s.SetValue(_sliderGfx.value);
        s.digits = _sliderGfx.digits;
        s.suffix = _sliderGfx.suffix;
        s.max = _sliderGfx.max;
        s.min = _sliderGfx.min;
        s.step = _sliderGfx.step;
        s.zHeigthNumericPad = -2;
        s.baseItemRow.withoutBackground = true;
        s.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
        return s;
    }

    /// <summary>
    /// Every mode change first hides the confirm bar. Info, Normal and Recording leave timer mode
    /// off, and the editor modes turn it on. Favorites also shows the bar when a favorite in the
    /// current list has this node's reference.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        if (_sliderGfx != null)
            _sliderGfx.baseItemRow.isConfirmActionBarVisible = false;
        switch (mode)
        {
            case EEditMode.Info:
                if (_sliderGfx != null)
                    _sliderGfx.isTimerMode = false;
                break;
            case EEditMode.Normal:
                if (_sliderGfx != null)
                    _sliderGfx.isTimerMode = false;
                break;
            case EEditMode.Recording:
                if (_sliderGfx != null)
                    _sliderGfx.isTimerMode = false;
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_sliderGfx != null)
                    _sliderGfx.isTimerMode = true;
                break;

            case EEditMode.Favorites:
                if (_sliderGfx != null)
                {
                    _sliderGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        _sliderGfx.baseItemRow.isConfirmActionBarVisible = (_msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _sliderNode.reference).Count() > 0);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// All three references must be set; Destroy clears them, which disables value handling.
    /// </summary>
    private bool isValid()
    {
        return _sliderGfx != null && _eve != null && _sliderNode != null;
    }


    /// <summary>
    /// The tunnel raises this for every message, so only a Timer response for this node's reference
    /// that carries "days_get" is used. Its Base64 payload is a JSON array of date strings, and an
    /// empty payload changes nothing.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol proto = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (proto != null && proto.componentReference == _sliderNode.reference && proto.plugin == ELogicDataTunnelPluginType.Timer && proto.command == ELogicDataTunnelCommandType.Response && proto.parameters.ContainsKey("days_get"))
                {
                    DateTime[] days = new DateTime[] { };
                    string dateInString = LogicDataTunnelProtocol.DecodeBase64(proto.parameters["days_get"]);
                    if (!string.IsNullOrEmpty(dateInString))
                    {
                        List<object> dts = syvelinJson.ParseAsArray(dateInString);
                        if (dts != null)
                        {
                            // Each element is cast to string, so a non-string element throws. A
                            // date that fails TryParse is left as DateTime.MinValue instead of
                            // being dropped.
                            foreach (string oDt in dts)
                            {
                                Array.Resize(ref days, days.Length + 1);
                                DateTime.TryParse(oDt, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out days[days.Length - 1]);
                            }
                        }
                        if (_timerGfx != null)
                        {
                            _timerGfx.selectedDateInCalendar = days;
                        }
                        syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Accepts only a ForceTimer response for this node that carries "get", decodes the Base64 JSON
    /// list and replaces every panel row with one row per entry.
    /// </summary>
    private void onForceTimerLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol proto = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (proto != null && proto.componentReference == _sliderNode.reference && proto.plugin == ELogicDataTunnelPluginType.ForceTimer && proto.command == ELogicDataTunnelCommandType.Response && proto.parameters.ContainsKey("get"))
                {
                    string forcetimers = LogicDataTunnelProtocol.DecodeBase64(proto.parameters["get"]);
                    List<ForceTimerModel> fts = ForceTimerModel.FromJSON(forcetimers);
                    syvelin.Console.WriteLine("DATA ARRIVED");
                    if (_forceTimerGfx != null)
                    {
                        _forceTimerGfx.removeAllItemToList();
                        foreach (ForceTimerModel fm in fts)
                        {
                            syvelinIGui3dEveRowForceTimerProController row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                            syvelinIGui3dEveRowSliderProController comp = CloneComponent();
                            float v = float.MinValue;
                            // When the value does not parse, the clone keeps the main row's value
                            // copied by CloneComponent.
                            if (float.TryParse(fm.Value, out v)) comp.SetValue(v);
                            row.startDateTime = fm.StartDate;
                            row.endDateTime = fm.EndDate;
                            row.uiStyle = EForceTimerRowStyle.StartEndDate;
                            row.AddComponent(comp);
                            row.Update();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same handling as the force-timer response, but for the TimerCalendar plugin; rows are
    /// created with start and end dates and then switched to the start-date style.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol proto = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (proto != null && proto.componentReference == _sliderNode.reference && proto.plugin == ELogicDataTunnelPluginType.TimerCalendar && proto.command == ELogicDataTunnelCommandType.Response && proto.parameters.ContainsKey("get"))
                {
                    string fductiers = LogicDataTunnelProtocol.DecodeBase64(proto.parameters["get"]);
                    List<ForceTimerModel> fts = ForceTimerModel.FromJSON(fductiers);
                    syvelin.Console.WriteLine("DATA ARRIVED");
                    if (_forceTimerGfx != null)
                    {
                        _forceTimerGfx.removeAllItemToList();
                        foreach (ForceTimerModel fm in fts)
                        {
                            syvelinIGui3dEveRowForceTimerProController row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                            syvelinIGui3dEveRowSliderProController comp = CloneComponent();
                            float v = float.MinValue;
                            if (float.TryParse(fm.Value, out v)) comp.SetValue(v);
                            row.startDateTime = fm.StartDate;
                            row.endDateTime = fm.EndDate;
                            row.uiStyle = EForceTimerRowStyle.StartDate;
                            row.AddComponent(comp);
                            row.Update();
                        }
                    }
                }
                break;
        }
    }
}
