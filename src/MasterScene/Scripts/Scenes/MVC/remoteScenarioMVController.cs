/*
 * Binds one remote scenario scene node to its 3D GUI row and keeps the two in step in both
 * directions. The constructor wires row events (list open and close, value pick, play mode, option
 * click) to the node and the Eve client, and wires node callbacks back to the row. Changes made on
 * the model side are dispatched to Eve, while replies from Eve refresh the row and, once ready,
 * the recorded-component list. onBuildOptions opens an editor chosen by the current edit mode; its
 * results leave through SetTimer or logic data tunnel requests and return through the three
 * LogicDataMessage handlers. Destroy must run to detach every subscription, including the static
 * edit mode event.
 */
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using syvelin.Unity;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;
using Console = syvelin.Console;
using syvelin.Unity.Gui;

/// <summary>
/// One instance owns one node and row pair, plus whichever timer editor screen it has opened; the
/// properties below expose that pair to callers of IBaseMVController.
/// </summary>
public class remoteScenarioMVController : IBaseMVController {

    /// <summary>
    /// Model side of the pair; nearly every handler reads it, and Destroy sets it to null, after
    /// which isValid returns false and value callbacks stop acting.
    /// </summary>
    private syvelin.Eden.SceneGraph.RemoteScenario  _remoteScenarioNode = null;
    /// <summary>
    /// Client used to ask for the node's logic parameters and to send node values and timers that
    /// change on the model side.
    /// </summary>
    private syvelin.Eden.IEveClientController       _eve = null;
    
    /// <summary>
    /// View side of the pair; its callbacks are attached in the constructor, and the summary list,
    /// feedback bar and timer-mode flag are driven from here.
    /// </summary>
    private syvelinIGui3dEveRowRemoteScenarioProController _remoteScenarioGfx = null;
    /// <summary>
    /// Week timer screen, non-null only from the Timer branch of onBuildOptions until its back
    /// button or Destroy; onTimerChange and the calendar reply check it before touching it.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx = null;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar editors: both branches of onBuildOptions assign
    /// this same field, so opening one replaces the reference held for the other.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;

    /// <summary>
    /// Working copy of the node's week timers that the Timer editor handlers edit by index before
    /// pushing an entry back with SetTimer; onTimerChange rebuilds it from Eve's data.
    /// </summary>
    private syvelin.Eden.SceneWeekTimerCollection timers = null;

    /// <summary>
    /// Optional scene controller; only the EditUI remove handler uses it, to refresh the current
    /// node after the node is removed from its parent.
    /// </summary>
    private msSceneController       _msSceneController = null;
    /// <summary>
    /// Resource manager used to fetch icon textures when summary rows are built.
    /// </summary>
    private syvelin.Unity.ResourcesManager _resource_manager = null;

    /// <summary>
    /// Set to true each time a value change arrives from Eve in onValueChangeCallback.
    /// </summary>
    private bool logicRespose = false;

    /// <summary>
    /// The node and row may be null; then only the edit mode subscription is made and all the row
    /// and node wiring is skipped.
    /// </summary>
    public remoteScenarioMVController(
        syvelin.Eden.SceneGraph.RemoteScenario remoteScenarioNode,
        syvelin.Eden.IEveClientController eve,
        syvelinIGui3dEveRowRemoteScenarioProController remoteScenarioGfx,
        syvelin.Unity.ResourcesManager resource_manager,
        msSceneController msSceneController = null) { 
    
        this._remoteScenarioNode    = remoteScenarioNode;
        this._eve                   = eve;
        this._remoteScenarioGfx     = remoteScenarioGfx;
        this._msSceneController     = msSceneController;
        this._resource_manager      = resource_manager;

        // The current mode is applied once so the row starts with the right timer-mode flag, then
        // kept current through the static msUtility event, which Destroy must unsubscribe from.
        onChangeEditMode( msUtility.editMode );
        msUtility.onChangeEditMode += new msUtilityEvent( onChangeEditMode );

        if (_remoteScenarioNode != null && _remoteScenarioGfx != null) {

            // Bold text and the timed badge are copied once here; the timed badge is refreshed
            // later by onTimerChange.
            this._remoteScenarioGfx.baseItemRow.boldText = _remoteScenarioNode.boldText;

            // Node callbacks are attached with new delegate instances; Destroy removes them the
            // same way, which works because C# delegate removal matches by target and method
            // rather than by instance.
            _remoteScenarioNode.onGuiBehaviourChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnGuiBehaviourChangeCallback( onGuiBehaviourChangeCallback );
            _remoteScenarioNode.onValueChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback( onValueChangeCallback );

            _remoteScenarioGfx.baseItemRow.isTimed = _remoteScenarioNode.isTimed;

            // Opening the list asks Eve for the node's logic parameters and at once draws the rows
            // from the components the node already holds; when Eve answers and isListReady is
            // true, onValueChangeCallback draws the list again.
            _remoteScenarioGfx.onListButtonClickedCallback += delegate(syvelinIGui3dEveRowRemoteScenarioProController sender)
            {
                _eve.QueryLogicParameter(_remoteScenarioNode);

                if (_remoteScenarioNode.components != null)
                {
                    // Existing rows are cleared first, so reopening the list does not duplicate
                    // entries.
                    this._remoteScenarioGfx.removeItemsToList();

                    foreach (syvelin.Eden.SceneGraph.RemoteScenarioSummary summary in _remoteScenarioNode.components)
                    {
                        if (summary != null && summary.component != null)
                        {
                            // CreateGfxComponent returns null for node types it does not handle or
                            // when building fails, so such entries are left out of the list
                            // instead of showing an empty row.
                            syvelinIGui3dRemoteScenarioEventSummaryProController summary_row = this.CreateGfxComponent(summary.component, _resource_manager);

                            if (summary_row != null)
                            {
                                // The row's delete option removes only that row from the on-screen
                                // list; the node's recorded list changes only when the list is
                                // closed and onCloseListCallback writes the remaining rows back.
                                summary_row.onOptionClicked = (syvelinIGui3dRemoteScenarioEventSummaryProController senders) =>
                                {
                                    sender.removeItemToList(senders);
                                };
                                // Summary durations are stored in milliseconds: 2500 becomes an
                                // offset of 2.5 seconds here, and onCloseListCallback converts the
                                // offset back to 2500.
                                summary_row.setOffset(TimeSpan.FromMilliseconds(summary.duration));

                                sender.addItemToList(summary_row);
                            }
                        }
                    }

                    // Play mode is re-applied after the rows are added, and only when the node has
                    // a component list.
                    _remoteScenarioGfx.SetPlayMode(_remoteScenarioNode.playMode);
                }
            };

            // Closing the list writes the on-screen rows back to the model, unless the node value
            // is still Unknown. Each row's value string is parsed per node type and applied to the
            // scene node it refers to, and the rows, in their on-screen order, become the new
            // recorded list.
            _remoteScenarioGfx.onCloseListCallback +=  delegate(syvelinIGui3dEveRowRemoteScenarioProController sender)
            {
                if (_remoteScenarioNode.value != ESceneRecorderState.Unknown)
                {
                    // Every item is cast to the event summary controller type; an item of any
                    // other type throws, which the catch below turns into a logged message.
                    List<syvelinIGui3dBaseController> components = sender.GetItems();
                    List<syvelin.Eden.SceneGraph.RemoteScenarioSummary> list = new List<RemoteScenarioSummary>();

                    // Any exception inside the loop, for example a reference that no longer
                    // resolves to a node, ends the whole write-back: UpdateRecordedList is
                    // skipped, the node keeps its previous list, and only the exception message is
                    // logged.
                    try
                    {
                        for (int i = 0; i < components.Count; i++)
                        {
                            if (components != null && _remoteScenarioNode.components != null)
                            {
                                string value = ((syvelinIGui3dRemoteScenarioEventSummaryProController)components[i]).GetValue();
                                TimeSpan offset = ((syvelinIGui3dRemoteScenarioEventSummaryProController)components[i]).getOffset();
                                // The row's id was set to the node reference in
                                // CreateGfxComponent, so this lookup recovers the scene node the
                                // row was built from.
                                Base recorded = _remoteScenarioNode.scene.GetComponentByReference(((syvelinIGui3dRemoteScenarioEventSummaryProController)components[i]).id);

                                // Byte-valued types accept 0 to 255; a string such as "300" or
                                // "on" fails TryParse, leaves the node unchanged, yet the
                                // component is still added to the new list below. Types with no
                                // case here are added unchanged too.
                                switch (recorded.eType)
                                {
                                case EType.Switch:

                                    byte switch_val = 0;
                                    if (byte.TryParse(value, out switch_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Switch)recorded ).SetValue(switch_val);
                                    }

                                    break;

                                case EType.Pulse:

                                    byte pulse_val = 0;
                                    if (byte.TryParse(value, out pulse_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Pulse)recorded).SetValue(pulse_val);
                                    }

                                    break;

                                case EType.Lock:

                                    byte lock_val = 0;
                                    if (byte.TryParse(value, out lock_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Lock)recorded).SetValue(lock_val);
                                    }

                                    break;

                                // The parsed byte is cast straight to EShutterValue, so the row
                                // must return the enum's numeric value as text.
                                case EType.Shutter:

                                    byte shutter_val = 0;
                                    if (byte.TryParse(value, out shutter_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Shutter)recorded).SetValue((EShutterValue)shutter_val);
                                    }

                                    break;

                                case EType.Combo:

                                    byte combo_val = 0;
                                    if (byte.TryParse(value, out combo_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Combo)recorded).SetValue(combo_val);
                                    }

                                    break;

                                // Slider, tuner and thermostat values go through float.TryParse
                                // with the current culture, so the decimal separator accepted
                                // depends on the device's locale settings.
                                case EType.Slider:

                                    float slider_val = 0.0f;
                                    if ( float.TryParse( value, out slider_val) )
                                    {
                                        ((syvelin.Eden.SceneGraph.Slider)recorded).SetValue(slider_val);
                                    }

                                    break;

                                case EType.Tuner:

                                    float tuner_val = 0.0f;
                                    if ( float.TryParse( value, out tuner_val) )
                                    {
                                        ((syvelin.Eden.SceneGraph.Tuner)recorded).SetValue(tuner_val);
                                    }

                                    break;

                                case EType.Thermostat:

                                    float thermostat_val = 0.0f;
                                    if ( float.TryParse( value, out thermostat_val) )
                                    {
                                        ((syvelin.Eden.SceneGraph.Thermostat)recorded).SetValue(thermostat_val);
                                    }

                                    break;

                                // Timed thermostats take a byte here, the same 0 or 1 style value
                                // that CreateGfxComponent reads from the node's mode.
                                case EType.TimedThermostat:

                                    byte chronothermostat_val = 0;
                                    if (byte.TryParse(value, out chronothermostat_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.TimedThermostat)recorded).SetValue(chronothermostat_val);
                                    }

                                    break;

                                case EType.Scenario:

                                    byte scenario_val = 0;
                                    if (byte.TryParse(value, out scenario_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Scenario)recorded).SetValue(scenario_val);
                                    }
                                    break;

                                // RGB values are a packed unsigned 32-bit color, the form
                                // CreateGfxComponent unpacks with ColorFromUint32 when it builds
                                // the row.
                                case EType.RGBLight:

                                    uint typeNodeColor = 0;

                                    if (uint.TryParse(value, out typeNodeColor))
                                    {
                                        ((RGBLight)(recorded)).SetValue(typeNodeColor);
                                    }

                                    break;

                                // As with the shutter, the parsed byte is cast directly to
                                // ESeekerValue.
                                case EType.Seeker:

                                    byte seeker_val = 0;

                                    if(byte.TryParse(value, out seeker_val))
                                    {
                                        ((syvelin.Eden.SceneGraph.Seeker)recorded).SetValue((ESeekerValue)seeker_val);
                                    }

                                    break;
                                }

                                // The offset is truncated to whole milliseconds by the int cast:
                                // an offset of 1.2345 seconds is stored as 1234.
                                list.Add(new RemoteScenarioSummary
                                {
                                    component = recorded,
                                    duration  = (int)offset.TotalMilliseconds
                                });
                            }
                        }

                        // Reached only when every row was processed without an exception; the node
                        // receives the complete replacement list in one call.
                        _remoteScenarioNode.UpdateRecordedList(list);
                    }
                    catch (Exception ex)
                    {
                        syvelin.Console.WriteLine(ex.Message);
                    }
                }
            };

            // A value picked on the row first aborts the scene's recorder, then sets the node
            // value and updates the global recording state through setLogBar.
            _remoteScenarioGfx.onValueChangeCallback += delegate(syvelinIGui3dEveRowRemoteScenarioProController sender, ESceneRecorderState eState) {
                ESceneRecorderState value = sender.GetValue();

                _remoteScenarioNode.scene.sceneRecorder.Abort();

                _remoteScenarioNode.SetValue(value);
                setLogBar();
            };

            // Clicking the row's component area opens the editor that matches the current edit
            // mode.
            _remoteScenarioGfx.onClickComponentCallback += onBuildOptions;  

            // Initial sync of value and feedback bar; the bar stays visible while the node reports
            // it is waiting for a response.
            _remoteScenarioGfx.SetValue(this._remoteScenarioNode.value);
            _remoteScenarioGfx.isFeedbackBarVisible = _remoteScenarioNode.isWaitingResponse;

            // Play mode chosen on the row is stored on the node; the reverse direction happens
            // where the list is drawn.
            _remoteScenarioGfx.onPlayModeCallback += delegate(syvelinIGui3dEveRowRemoteScenarioProController sender, ESceneRecorderPlayMode eState)
            {
                _remoteScenarioNode.playMode = eState;
            };

            _remoteScenarioGfx.SetPlayMode(_remoteScenarioNode.playMode);
            // Timer changes from either side arrive in onTimerChange, which also keeps the timed
            // badge and an open timer screen current.
            _remoteScenarioNode.onTimerChangeCallback += onTimerChange;

            // Runs after all handlers are attached, so if it raises onGuiBehaviourChangeCallback
            // the row receives the hide and disable state.
            _remoteScenarioNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.RemoteScenario RemoteScenarioNode {
        get { return _remoteScenarioNode; }
    }

    public syvelin.Eden.IEveClientController Eve {
        get { return _eve; }        
    }

    public syvelinIGui3dEveRowRemoteScenarioProController RemoteScenarioGfx {
        get { return _remoteScenarioGfx; }        
    }

    public syvelinIGui3dBaseController baseGfx {
        get { return _remoteScenarioGfx; }
    }

    /// <summary>
    /// Falls back to the string "-1" when there is no node, which includes every call made after
    /// Destroy.
    /// </summary>
    public string referenceID {
        get 
        {
            if(_remoteScenarioNode != null)
                return _remoteScenarioNode.reference;    

            return "-1";
        }
    }

    public Base nodeBase     {
        get { return _remoteScenarioNode;}
    }

    /// <summary>
    /// Tears down in a fixed order: subscriptions first, then any open editor screen, then the
    /// references, so no handler can reach a destroyed row through this controller.
    /// </summary>
    public void Destroy() {

        // Removing from the static event is what stops msUtility from keeping this controller
        // reachable and calling it after teardown.
        msUtility.onChangeEditMode -= new msUtilityEvent( onChangeEditMode );

        if (_remoteScenarioNode != null) {
            _remoteScenarioNode.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback( onValueChangeCallback );
            _remoteScenarioNode.onGuiBehaviourChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnGuiBehaviourChangeCallback( onGuiBehaviourChangeCallback );
            _remoteScenarioNode.onTimerChangeCallback -= onTimerChange;           
        }

        // The calendar days listener is attached only while the week timer screen is open, so it
        // is detached together with that screen.
        if( _timerGfx != null)
        {
            _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

            GameObject.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

        if (_forceTimerGfx != null)
        {
            // Both listeners are removed because _forceTimerGfx may belong to either the
            // ForceTimer or the TimerCalendar editor; removing a handler that is not attached has
            // no effect.
            _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;

            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }

        // Clearing these makes isValid return false, so value callbacks that still arrive are
        // ignored.
        _eve                    = null;
        _remoteScenarioNode     = null;
        _remoteScenarioGfx      = null;        
    }

    /// <summary>
    /// Forwards the per-frame update to the row; after Destroy nothing happens.
    /// </summary>
    public void UpdatePresentation() {
        if (_remoteScenarioGfx != null) _remoteScenarioGfx.Update();
    }   

    /// <summary>
    /// Mirrors the node's hide and disable flags onto the row; Destroy detaches this handler before
    /// clearing the row reference.
    /// </summary>
    private void onGuiBehaviourChangeCallback(Base sender) {
        _remoteScenarioGfx.IsHide = sender.isHide;
        _remoteScenarioGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes start on the client: they are sent to Eve and the feedback bar is shown until
    /// a reply. Eve changes are those replies: the bar follows isWaitingResponse, the recording
    /// state is updated and the list may be redrawn.
    /// </summary>
    private void onValueChangeCallback(Base sender, EChanger eChanger )         {
        
        if( !isValid() )
            return;

        // Cast only to read isWaitingResponse in the Eve branch; the other reads use the stored
        // node.
        syvelin.Eden.SceneGraph.RemoteScenario _remoteScenario = sender as syvelin.Eden.SceneGraph.RemoteScenario;

        switch( eChanger ) {
            case EChanger.Model :    
                _eve.DispatchNodeValue( sender );

                // The bar is forced on because a request has just gone out; the Eve branch turns
                // it off once the node stops waiting.
                _remoteScenarioGfx.isFeedbackBarVisible = true;
                _remoteScenarioGfx.SetValue(_remoteScenarioNode.value);         
                break;
          
            case EChanger.Eve :       
                // Records that a reply from Eve has been seen.
                logicRespose = true;    
                _remoteScenarioGfx.isFeedbackBarVisible = _remoteScenario.isWaitingResponse;
                _remoteScenarioGfx.SetValue(_remoteScenarioNode.value);         
                // A reply may start or stop recording, so the global edit mode is brought in line
                // with the node value.
                setLogBar();

                // The list is redrawn only when the node reports it ready and the list panel is
                // currently open, answering the QueryLogicParameter request made by the list
                // button.
                if (_remoteScenarioNode.isListReady)
                {
                    if ( _remoteScenarioNode.components != null && _remoteScenarioGfx != null && _remoteScenarioGfx.isRemoteScenarioListGfxActive)
                    {
                        _remoteScenarioGfx.removeItemsToList();

                        foreach (syvelin.Eden.SceneGraph.RemoteScenarioSummary summary in _remoteScenarioNode.components)
                        {
                            if (summary != null && summary.component != null)
                            {
                                syvelinIGui3dRemoteScenarioEventSummaryProController summary_row = this.CreateGfxComponent(summary.component, _resource_manager);

                                if (summary_row != null)
                                {
                                    // Same row setup as in the list button handler, except the
                                    // delete option works through the stored row rather than the
                                    // event's sender.
                                    summary_row.onOptionClicked = (syvelinIGui3dRemoteScenarioEventSummaryProController senders) =>
                                    {
                                        _remoteScenarioGfx.removeItemToList(senders);
                                    };

                                    summary_row.setOffset(TimeSpan.FromMilliseconds(summary.duration));

                                    _remoteScenarioGfx.addItemToList(summary_row);
                                }
                            }
                        }

                        _remoteScenarioGfx.SetPlayMode(_remoteScenarioNode.playMode);
                    }
                }
                break;

        }
    }



    /// <summary>
    /// Opens the editor for the current edit mode; modes other than the four handled here do
    /// nothing.
    /// </summary>
    private void onBuildOptions() {

        switch( msUtility.editMode ) {

            case EEditMode.Timer:

                // The handlers below edit timers inside this copy by index and push each changed
                // timer back with SetTimer; onTimerChange replaces the copy when Eve reports new
                // timers.
                timers = new SceneWeekTimerCollection( _remoteScenarioNode.GetTimers() );

                // The screen fills the app area and sits at z -1; the same three steps run again
                // on each screen change so it stays aligned after a resize.
                _timerGfx = msFactory.CreateTimer("_timer_" + _remoteScenarioGfx.baseItemRow.label);
                _timerGfx.item.size = new Vector3( msScreen.AppWidth, msScreen.AppHeight );
                _timerGfx.item.AlignToScreen( msScreen.AlignmentMode );
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);

                _timerGfx.item.onScreenChangedCallback += (float w, float h) =>
                {
                    _timerGfx.item.size = new Vector3( msScreen.AppWidth, msScreen.AppHeight );
                    _timerGfx.item.AlignToScreen( msScreen.AlignmentMode );
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);
                };

                // Layer and transparency changes on the screen are reapplied to it, and the
                // starting layer is taken from the row.
                _timerGfx.item.onLayerChangedCallback += ( GameObject Obj, int previousLayer) =>
                {
                    _timerGfx.item.layer = Obj.layer;
                };

                _timerGfx.item.onTransparencyCallback += ( float transparency ) =>
                {
                    _timerGfx.item.transparency = transparency;
                };

                _timerGfx.item.layer = _remoteScenarioGfx.item.layer;
                _timerGfx.label = _remoteScenarioGfx.baseItemRow.label;
               
                // One tab per named week timer; the tab index is what GetTimerWeekByIndex receives
                // in every handler below, and the first timer starts selected.
                string[] names = _remoteScenarioNode.GetTimers().GetAllTimersWeekNames();
                foreach( string name in names ) {
                    _timerGfx.AddTimer( name );
                }                
                _timerGfx.currentTimer = 0;

                // Fills the day view for the selected timer and day mask. Each event summary
                // stores its SceneWeekTimer.Event as user data, which the remove, edit and state
                // handlers read back to find the event to replace.
                syvelinGui3dEveTimerProControllerEvent _onDayChange = delegate(syvelinIGui3dEveTimerProController sender) {

                    // A currentTimer of -1 means no timer is selected, and this handler and the
                    // ones below then do nothing.
                    if( sender.currentTimer > -1 )
                    {
                        SceneWeekTimer       timer        = timers.GetTimerWeekByIndex( sender.currentTimer );
                        List<SceneWeekTimer.Event>   events   = timer.GetEventsByDaysMask( (byte)sender.currentDayMask );

                        for( int i = 0; i < events.Count; i++) {

                            SceneWeekTimer.Event  _event  = events[i];                          
                            
                            // Bit 0x80 of the event's daysMask is passed as the enabled flag: a
                            // mask of 0x83 gives true, 0x03 gives false. The handlers below set or
                            // clear the same bit from summary.disable.
                            syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(_event.daysMask, _event.hour, _event.minutes, (_event.daysMask & 0x80) == 0x80 ? false : true );

                            sender.SetEventUserData(summary, _event);        
                                               
                            // Each event shows a copy of this row reset to Stop rather than the
                            // live row, so the day view never reflects or changes the current
                            // recording state.
                            syvelinIGui3dEveRowRemoteScenarioProController gfx = CloneComponent();
                                
                            gfx.SetValue(ESceneRecorderState.Stop);
                            
                            summary.AddComponent(gfx);

                            
                            summary.Update();
                        }
                    }
                }; 

                // The same fill routine serves both a day selection and a rebuild of the day view.
                _timerGfx.onDayCallback += _onDayChange;
                _timerGfx.onDayRebuildCallback += _onDayChange;

                // A new event takes hours, minutes and day mask from the summary, with 0x80 added
                // unless it is disabled: maskDays 0x05 enabled becomes 0x85. Its value string is
                // "1".
                _timerGfx.onCreateEventSummary += delegate( syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary ) {

                    if( sender.currentTimer > -1 ) {

                        byte maskDays = (byte)summary.maskDays;
                        maskDays |= (byte)(summary.disable ? (0x00) : (0x80));

                        SceneWeekTimer       timer   = timers.GetTimerWeekByIndex( sender.currentTimer );
                        SceneWeekTimer.Event _event  = timer.AddEvent((byte)summary.hours, (byte)summary.minutes,(byte) 0, (byte)maskDays, 1.ToString());                      
                        
                        sender.SetEventUserData(summary, _event);

                        // The whole edited timer is handed back to the node; the local collection
                        // already holds the change.
                        _remoteScenarioNode.SetTimer(timer);
                    }
                };

                // Removal needs the event stored as user data; a summary without it changes
                // nothing.
                _timerGfx.onEventRemoveCallback += delegate( syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary ) {
                
                    if( sender.currentTimer > -1 ) {

                        SceneWeekTimer  timer   = timers.GetTimerWeekByIndex( sender.currentTimer );
                        object          evt     = sender.GetEventUserData(summary);

                        if (evt != null) {

                            SceneWeekTimer.Event  _event  = (SceneWeekTimer.Event) evt;                            
                            
                            timer.RemoveEvent( _event );
                            _remoteScenarioNode.SetTimer(timer);
                        }
                    }
                }; 

                // Events are never changed in place: the old one is removed, a new one added, and
                // the summary's user data switched to the new event so later edits find it. Days
                // come from the editor and the enable bit from the summary: edit.maskDays 0x05
                // with disable false gives 0x85, with disable true stays 0x05.
                _timerGfx.onEventEditCallback += delegate( syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary ) {

                    if( sender.currentTimer > -1 ) {

                        int maskDays = edit.maskDays;
                        if(summary.disable) maskDays &= ~(0x80);
                        else maskDays |= 0x80;

                        SceneWeekTimer       timer   = timers.GetTimerWeekByIndex( sender.currentTimer );

                        object evt = sender.GetEventUserData(summary);

                        if (evt != null) {

                            SceneWeekTimer.Event _event  = (SceneWeekTimer.Event) evt;

                            timer.RemoveEvent(_event);
                        
                            SceneWeekTimer.Event _new_event = timer.AddEvent((byte)edit.hours,(byte) edit.minutes, (byte) 0, (byte) maskDays, 1.ToString());
                            sender.SetEventUserData(summary, _new_event);

                            _remoteScenarioNode.SetTimer(timer);
                        }

                    }
                };

                // Recreates the event with its own hour, minutes and mask but the value "1", so
                // only the stored value string can change here.
                _timerGfx.onEventEditValueCallback += delegate( syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary ) {
                
                    if( sender.currentTimer > -1 ) {

                        SceneWeekTimer       timer   = timers.GetTimerWeekByIndex( sender.currentTimer );
                        object               evt     = sender.GetEventUserData( summary );

                        if (evt != null) {                        

                            SceneWeekTimer.Event _event  = (SceneWeekTimer.Event) evt;
                            byte _hour = _event.hour;
                            byte _minutes = _event.minutes;
                            byte _daysMask = _event.daysMask;
                        
                            timer.RemoveEvent(_event);
                        
                            SceneWeekTimer.Event _new_event = timer.AddEvent((byte)_hour,(byte) _minutes, (byte) 0, ((byte) _daysMask), 1.ToString());
                            sender.SetEventUserData(summary, _new_event);

                            _remoteScenarioNode.SetTimer(timer);
                        }
                    }
                };

                // Toggling enable rebuilds the event from the summary's time and mask with the
                // 0x80 bit recomputed, and keeps the previous value string, unlike the create and
                // edit handlers, which store "1".
                _timerGfx.onEventStateCallback += delegate( syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary ) {
                
                    if( sender.currentTimer > -1 ) {
                        
                        int maskDays = summary.maskDays;
                        if(summary.disable) maskDays &= ~(0x80);
                        else maskDays |= 0x80;

                        SceneWeekTimer       timer   = timers.GetTimerWeekByIndex( sender.currentTimer );
                        object               evt     = sender.GetEventUserData( summary );

                        if (evt != null) {     
                    
                            SceneWeekTimer.Event _event  = (SceneWeekTimer.Event) evt;

                            string oldValue = _event.value;
                        
                            timer.RemoveEvent(_event);
                        
                            SceneWeekTimer.Event _new_event = timer.AddEvent(summary.hours, summary.minutes, 0, (byte)maskDays, oldValue);
                            sender.SetEventUserData(summary, _new_event);

                            _remoteScenarioNode.SetTimer(timer);
                        }
                    }
                };

                // Leaving the timer screen detaches the calendar listener and destroys the screen;
                // timer edits were already pushed one by one through SetTimer.
                _timerGfx.onBackCallback = delegate( syvelinIGui3dEveTimerProController sender ) {

                    _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;

                    GameObject.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };

                _timerGfx.onCalendarDaysChangeCallback += delegate( syvelinIGui3dEveTimerProController sender ) {

                    DateTime[] selectedDays = sender.selectedDateInCalendar;

                    // Builds a JSON string array by hand: two days give ["d1","d2"], the trailing
                    // comma being cut only when at least one day was added, and no days give [].
                    // Dates use the invariant culture, matching the invariant parse in
                    // onCalendarDaysLogicDataMessage.
                    string daysJson = "[";
                    foreach( DateTime day in selectedDays ) {
                        daysJson = daysJson + "\"" + day.ToString(CultureInfo.InvariantCulture) + "\",";
                    }

                    if (selectedDays != null && selectedDays.Length > 0) {
                        daysJson = daysJson.Substring(0, daysJson.Length - 1);
                    }

                    daysJson += "]";

                    Dictionary<string, string> daysParameters = new Dictionary<string, string>();
                    daysParameters.Add("days_set", daysJson);
                    // Sent as a Timer-plugin request addressed to the Eve logic, tagged with this
                    // instance's id and the node reference, under the key days_set.
                    LogicDataTunnelProtocol daysMessage = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, daysParameters);

                    msUtility.logicDataTunnelManager().SendMessage(daysMessage);
                };

                // Shared event editor for the timer screen: created hidden, and both its back and
                // delete buttons simply hide it again.
                syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
                oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders)
                {
                    oEventGfx.item.Show( false, true, 0.0f, true);
                };
                oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders)
                {
                    oEventGfx.item.Show( false, true, 0.0f, true);
                };
                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Placed 0.1 below the timer screen's z, so the two screens never share a depth.
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                // Assigned with = rather than +=, so this replaces any screen-change handler the
                // editor already had.
                oEventGfx.item.onScreenChangedCallback = (float w, float h) =>
                {
                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };
                oEventGfx.item.isActive = false;

                // The editor is handed to the timer screen, which uses it for the edit callbacks
                // above.
                _timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();

                // Today is selected, then events are cleared and dispatched again so the day view
                // is filled before the calendar request goes out.
                _timerGfx.SelectToday();

                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();

                // The listener is attached before the request is sent so the reply cannot arrive
                // unhandled; the back button or Destroy detaches it.
                _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;

                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // A days_get request with an empty parameter asks Eve for the stored calendar
                // days; the reply is matched on the same key.
                dictionary.Add("days_get", string.Empty);
                LogicDataTunnelProtocol message = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, dictionary);

                msUtility.logicDataTunnelManager().SendMessage(message);

                break;

            case EEditMode.EditUI:

                // Edit UI work is delegated to editUIMVController; only removal is handled here.
                editUIMVController editUIMVControl = new editUIMVController(this._remoteScenarioNode, _remoteScenarioGfx, true);

                editUIMVControl.onRemoveClicked = (editUIMVController sender) =>
                {
                    // Removes the node from its parent and, when a scene controller was supplied,
                    // refreshes the current node so the removed row disappears.
                    _remoteScenarioNode.parent.RemoveChild(_remoteScenarioNode);

                    if (_msSceneController != null)
                        _msSceneController.RefreshCurrentNode();
                };

                break;

            case EEditMode.ForceTimer:

                // Full-screen editor at z -1, kept aligned, layered and faded with the app exactly
                // like the week timer screen.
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

                _forceTimerGfx.item.layer = _remoteScenarioGfx.item.layer;
                _forceTimerGfx.label = _remoteScenarioGfx.baseItemRow.label;

                // Leaving the editor is the save point: every row is stamped with this node's
                // reference, serialized and sent as a set request, and only then is the screen
                // destroyed and the listener detached.
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    List<ForceTimerModel> data = sender.GetData();

                    foreach (ForceTimerModel element in data)
                    {
                        element.ComponentID = _remoteScenarioNode.reference;
                    }

                    string json = ForceTimerModel.ToJSON(data);

                    Dictionary<string, string> setParameters = new Dictionary<string, string>();
                    setParameters.Add("set", json);
                    LogicDataTunnelProtocol setMessage = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, setParameters);

                    msUtility.logicDataTunnelManager().SendMessage(setMessage);

                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;

                    _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };

                // Each added entry gets start and end dates and shows a stopped copy of the row.
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController timerRow = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowRemoteScenarioProController component = CloneComponent();
                    component.SetValue(ESceneRecorderState.Stop);
                    timerRow.AddComponent(component);
                    timerRow.Update();
                };

                // Listener first, then the get request, so onForceTimerLogicDataMessage can fill
                // the rows from Eve's reply.
                _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;

                Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                dictionary2.Add("get", string.Empty);
                LogicDataTunnelProtocol message2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, dictionary2);

                msUtility.logicDataTunnelManager().SendMessage(message2);

                break;

            // Same editor as ForceTimer with two differences: messages use the TimerCalendar
            // plugin and rows use the StartDate style.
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

                _forceTimerGfx.item.layer = _remoteScenarioGfx.item.layer;
                _forceTimerGfx.label = _remoteScenarioGfx.baseItemRow.label;

                // Saves the same way as the ForceTimer editor, but sends under the TimerCalendar
                // plugin and detaches the TimerCalendar listener.
                _forceTimerGfx.onBackCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    List<ForceTimerModel> data = sender.GetData();

                    foreach (ForceTimerModel element in data)
                    {
                        element.ComponentID = _remoteScenarioNode.reference;
                    }

                    string json = ForceTimerModel.ToJSON(data);

                    Dictionary<string, string> setParameters = new Dictionary<string, string>();
                    setParameters.Add("set", json);
                    LogicDataTunnelProtocol setMessage = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, setParameters);

                    msUtility.logicDataTunnelManager().SendMessage(setMessage);

                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;

                    _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };

                // Rows added here carry only a start date.
                _forceTimerGfx.onAddCallback = (syvelinIGui3dEveForceTimerProController sender) =>
                {
                    syvelinIGui3dEveRowForceTimerProController timerRow = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    syvelinIGui3dEveRowRemoteScenarioProController component = CloneComponent();
                    component.SetValue(ESceneRecorderState.Stop);
                    timerRow.AddComponent(component);
                    timerRow.Update();
                };

                // The reply to this get request is handled by onTimerCalendarLogicDataMessage,
                // which filters on the TimerCalendar plugin.
                _remoteScenarioNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;

                Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
                dictionary3.Add("get", string.Empty);
                LogicDataTunnelProtocol message3 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _remoteScenarioNode.reference, dictionary3);

                msUtility.logicDataTunnelManager().SendMessage(message3);

                break;
        }
    }

    /// <summary>
    /// Runs for timer changes from either side: it refreshes the timed badge and the timer screen's
    /// feedback bar, sends model-side changes to Eve and reloads Eve's timers into the open screen.
    /// </summary>
    private void onTimerChange( syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger )         {

        _remoteScenarioGfx.baseItemRow.isTimed = _remoteScenarioNode.isTimed;

        if( _timerGfx != null ) {
            // The bar stays visible while the node is waiting for Eve to confirm this particular
            // timer.
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse( oTimer );   
        }
        
        switch( eChanger ) {

            case EChanger.Model :
                // A model-side change is forwarded to Eve as a whole timer.
                _eve.DispatchTimer( oTimer );
                break;

            case EChanger.Eve :

                // Eve's timers replace the working collection, so the tab indices used by the
                // editor handlers resolve against the new data; the screen, if open, is then
                // cleared and refilled.
                timers = new SceneWeekTimerCollection( sender.GetTimers() );

                if( _timerGfx != null ) {

                    _timerGfx.RemoveAllEvents();
                    _timerGfx.DispatchEvents();
                    _timerGfx.Update();
                }

                break;
        }
    }     

    /// <summary>
    /// Builds a fresh read-only copy of the row with the same label, icon and current value, drawn
    /// without background in summary style; the timer editors set the copy to Stop.
    /// </summary>
    private syvelinIGui3dEveRowRemoteScenarioProController CloneComponent() {
        
        syvelinIGui3dEveRowRemoteScenarioProController rs = msFactory.CreateRemoteScenario(_remoteScenarioGfx.baseItemRow.label);
        rs.SetIcon(_remoteScenarioGfx.GetIcon());
        rs.SetValue(_remoteScenarioGfx.GetValue());
        rs.baseItemRow.withoutBackground = true;
        rs.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

        return rs;
    }

    /// <summary>
    /// Keeps the global mode in line with the node value: Recording sets both home state and edit
    /// mode to Recording; any other value while the mode is Recording returns both to Normal; any
    /// other value in another mode, such as Timer, leaves the mode alone.
    /// </summary>
    private void setLogBar() {

        if (_remoteScenarioNode != null) {
            if (_remoteScenarioNode.value == ESceneRecorderState.Recording) {
                msUtility.SetHomeState(EEditMode.Recording);
                msUtility.editMode = EEditMode.Recording;
            }
            else if (msUtility.editMode == EEditMode.Recording) {
                msUtility.SetHomeState(EEditMode.Normal);
                msUtility.editMode = EEditMode.Normal;
            }
        }
    }

    /// <summary>
    /// Called once from the constructor and then on every global edit mode change; every branch
    /// guards against a null row, because the subscription outlives the row check in the
    /// constructor.
    /// </summary>
    private void onChangeEditMode( EEditMode mode ) {

        // Any pending confirmation bar is hidden on every mode change.
        if (_remoteScenarioGfx != null) _remoteScenarioGfx.baseItemRow.isConfirmActionBarVisible = false;
        
        switch( mode ) {

            case EEditMode.Info:

                if (_remoteScenarioGfx != null) _remoteScenarioGfx.isTimerMode = false;                                   
                break;

            case EEditMode.Normal:

                if (_remoteScenarioGfx != null) {

                    _remoteScenarioGfx.isTimerMode = false;
                    // Returning to Normal while the row still shows Recording resets the row to
                    // Stop and sets the mode to Normal again.
                    if (_remoteScenarioGfx.GetValue() == ESceneRecorderState.Recording) {
                        _remoteScenarioGfx.SetValue(ESceneRecorderState.Stop);
                        msUtility.editMode = EEditMode.Normal;
                    }
                }
                
                break;

            case EEditMode.Recording:

                if (_remoteScenarioGfx != null) _remoteScenarioGfx.isTimerMode = false;
                break;

            // Modes that open an editor from onBuildOptions, plus Favorites, put the row in timer
            // mode; modes not named in this switch leave the flag unchanged.
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:

            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_remoteScenarioGfx != null) _remoteScenarioGfx.isTimerMode = true;
                break;
        }
    }

    /// <summary>
    /// True only while the node, the row and the Eve client are all present; Destroy clears all
    /// three.
    /// </summary>
    private bool isValid() {
        return _remoteScenarioGfx != null && _eve != null && _remoteScenarioNode != null;       
    }

    /// <summary>
    /// Builds one summary row for a recorded node: a wrapper carrying the node's reference as id, a
    /// delete icon and the node name, plus an inner row styled for summaries. Returns null after
    /// destroying the wrapper when nothing was added, which happens for types absent from the
    /// switch, when the node is not the class its eType names, or when building throws.
    /// </summary>
    private syvelinIGui3dRemoteScenarioEventSummaryProController CreateGfxComponent(syvelin.Eden.SceneGraph.Base node, syvelin.Unity.ResourcesManager m_resources)
    {
        bool isAnyComponentAdded = false;

        syvelinIGui3dRemoteScenarioEventSummaryProController controller = msFactory.CreateRemoteScenarioEventSummary(string.Empty);
        controller.item.name = "event_summary_" + node.name;
        
        // onCloseListCallback turns this id back into the scene node with GetComponentByReference.
        controller.id = node.reference;

        controller.setOptionIcon(IconModel.DeleteIcon);
        controller.componentLabel = node.name;

        try
        {
            switch (node.eType)
            {
                case EType.Switch:

                    try
                    {
                        syvelin.Eden.SceneGraph.Switch _switch = node as syvelin.Eden.SceneGraph.Switch;

                        if (_switch != null)
                        {
                            // iconToAdd0 pairs the idle and selected icons, while iconToAdd1 shows
                            // the selected icon as its idle state with no selection texture.
                            // Colors default to white and the skin's selection color unless an
                            // icon enables its own colors.
                            IconModel iconToAdd0 = new IconModel();
                            IconModel iconToAdd1 = new IconModel();

                            Texture2D iconIdleTexture0 = m_resources.GetTexture2D(_switch.icons[ 0 ].srcId);
                            Texture2D iconSelectTexture0 = m_resources.GetTexture2D(_switch.icons[ 1 ].srcId);
                            Vector3 texTransformIdleSize0 = new Vector3(_switch.icons[0].textureTransform.size[0], _switch.icons[0].textureTransform.size[1]);
                            Vector3 texTransformIdleOffset0 = new Vector3(_switch.icons[0].textureTransform.offset[0], _switch.icons[0].textureTransform.offset[1]);
                            Vector3 texTransformSizeSelected0 = new Vector3(_switch.icons[1].textureTransform.size[0], _switch.icons[1].textureTransform.size[1]);
                            Vector3 texTransformOffsetSelected0 = new Vector3(_switch.icons[1].textureTransform.offset[0], _switch.icons[1].textureTransform.offset[1]);

                            Color32 colorIdle0 = Color.white;
                            Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                            if(_switch.icons[0].enableColors)
                                colorIdle0 = new Color32(_switch.icons[0].color.r, _switch.icons[0].color.g, _switch.icons[0].color.b, _switch.icons[0].color.a);

                            if(_switch.icons[1].enableColors)
                                colorSelect0 = new Color32(_switch.icons[1].color.r, _switch.icons[1].color.g, _switch.icons[1].color.b, _switch.icons[1].color.a);

                            iconToAdd0.Init(iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                            iconToAdd1.Init(iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0,
                                        null, Vector3.one,
                                        Vector3.zero, Color.clear);

                            syvelinIGui3dEveRowSwitchProController switchC = msFactory.CreateSwitch(_switch.name);

                            switchC.SetIcon( iconToAdd0, iconToAdd1);
                            // Only a value of exactly 1 shows as on; every other value shows as
                            // off.
                            switchC.SetValue( _switch.value == 1 ? true : false);
                            switchC.baseItemRow.withoutBackground = true;
                            switchC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(switchC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Switch]: " + e.Message);
                    }

                    break;

                case EType.Pulse:

                    try
                    {
                        syvelin.Eden.SceneGraph.Pulse pulse = node as syvelin.Eden.SceneGraph.Pulse;

                        if (pulse != null)
                        {
                            // A single icon model pairs icons[0] as idle with icons[1] as
                            // selected, with the same color defaults as the switch.
                            IconModel iconToAdd = new IconModel();

                            Texture2D iconIdleTexture0    = m_resources.GetTexture2D(pulse.icons[ 0 ].srcId);
                            Texture2D iconSelectTexture0  = m_resources.GetTexture2D(pulse.icons[ 1 ].srcId);
                            Vector3 texTransformIdleSize0 = new Vector3(pulse.icons[0].textureTransform.size[0], pulse.icons[0].textureTransform.size[1]);
                            Vector3 texTransformIdleOffset0 = new Vector3(pulse.icons[0].textureTransform.offset[0], pulse.icons[0].textureTransform.offset[1]);
                            Vector3 texTransformSizeSelected0 = new Vector3(pulse.icons[1].textureTransform.size[0], pulse.icons[1].textureTransform.size[1]);
                            Vector3 texTransformOffsetSelected0 = new Vector3(pulse.icons[1].textureTransform.offset[0], pulse.icons[1].textureTransform.offset[1]);

                            Color32 colorIdle0 = Color.white;
                            Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                            if(pulse.icons[0].enableColors)
                                colorIdle0 = new Color32(pulse.icons[ 0 ].color.r, pulse.icons[ 0 ].color.g, pulse.icons[ 0 ].color.b, pulse.icons[ 0 ].color.a);

                            if(pulse.icons[1].enableColors)
                                colorSelect0 = new Color32(pulse.icons[1].color.r, pulse.icons[1].color.g, pulse.icons[1].color.b, pulse.icons[1].color.a);

                            iconToAdd.Init(iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                            syvelinIGui3dEveRowPulseProController pulseC = msFactory.CreatePulse(pulse.name);

                            pulseC.SetIcon(iconToAdd);
                            pulseC.SetValue(pulse.value == 1 ? true : false);
                            pulseC.baseItemRow.withoutBackground = true;
                            pulseC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(pulseC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Pulse]: " + e.Message);
                    }

                   break;

                case EType.Lock:

                    try
                    {
                        syvelin.Eden.SceneGraph.Lock _lock = node as syvelin.Eden.SceneGraph.Lock;

                        if (_lock != null)
                        {
                            IconModel iconToAdd = new IconModel();

                            Texture2D iconIdleTexture0    = m_resources.GetTexture2D(_lock.icons[ 0 ].srcId);
                            Texture2D iconSelectTexture0  = m_resources.GetTexture2D(_lock.icons[ 1 ].srcId);
                            Vector3 texTransformIdleSize0 = new Vector3(_lock.icons[0].textureTransform.size[0], _lock.icons[0].textureTransform.size[1]);
                            Vector3 texTransformIdleOffset0 = new Vector3(_lock.icons[0].textureTransform.offset[0], _lock.icons[0].textureTransform.offset[1]);
                            Vector3 texTransformSizeSelected0 = new Vector3(_lock.icons[1].textureTransform.size[0], _lock.icons[1].textureTransform.size[1]);
                            Vector3 texTransformOffsetSelected0	= new Vector3(_lock.icons[1].textureTransform.offset[0], _lock.icons[1].textureTransform.offset[1]);

                            Color32 colorIdle0 = Color.white;
                            Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                            if(_lock.icons[0].enableColors)
                                colorIdle0 = new Color32(_lock.icons[0].color.r, _lock.icons[0].color.g, _lock.icons[0].color.b, _lock.icons[0].color.a);

                            if(_lock.icons[1].enableColors)
                                colorSelect0 = new Color32(_lock.icons[1].color.r, _lock.icons[1].color.g, _lock.icons[1].color.b, _lock.icons[1].color.a);

                            iconToAdd.Init(iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                            syvelinIGui3dEveRowLockProController lockC = msFactory.CreateLock(_lock.name);

                            lockC.SetIcon(iconToAdd);
                            lockC.SetValue(_lock.value == 1 ? true : false);
                            lockC.baseItemRow.withoutBackground = true;
                            // The lock row receives the hash produced by
                            // msUtility.CalculateMD5Hash from the node's password, not the
                            // password itself.
                            lockC.password = msUtility.CalculateMD5Hash(_lock.password);
                            lockC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(lockC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Lock]: " + e.Message);
                    }

                    break;

                case EType.Shutter:

                    try {
                        syvelin.Eden.SceneGraph.Shutter shutter = node as syvelin.Eden.SceneGraph.Shutter;

                        if (shutter != null) {
                            
                            // Icons map by index: 0 is left, 1 is right and 2 is stop, and an
                            // index that is absent leaves its model null. The selected texture is
                            // looked up by srcId plus "_selected"; idle color is always white, and
                            // the selected color is the icon's own when enabled, else the skin's
                            // eveSelectionColor.
                            IconModel iconToAddLeft = null;
                            IconModel iconToAddStop = null;
                            IconModel iconToAddRight = null;

                            List<syvelin.Eden.SceneGraph.Icon> icons = shutter.icons;

                            for (int i = 0; i < icons.Count; i++)
                            {
                                switch(i)
                                {
                                    case 0:
                                        iconToAddLeft = new IconModel();

                                        if(icons[i].enableColors)
                                        {
                                            iconToAddLeft.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0], icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1]), new Color32(icons[ i ].color.r, icons[ i ].color.g, icons[ i ].color.b, icons[ i ].color.a) );
                                        }
                                        else
                                        {
                                            iconToAddLeft.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0], icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1]), syvelin.Unity.Gui.System.skin.eveSelectionColor );
                                        }

                                        break;

                                    case 2:
                                        iconToAddStop = new IconModel();

                                        if(icons[i].enableColors)
                                        {
                                            iconToAddStop.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]), new Color32(icons[ i ].color.r, icons[ i ].color.g, icons[ i ].color.b, icons[ i ].color.a) );
                                        }
                                        else
                                        {
                                            iconToAddStop.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0], icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1]), syvelin.Unity.Gui.System.skin.eveSelectionColor );
                                        }

                                        break;

                                    case 1:

                                        iconToAddRight = new IconModel();

                                        if(icons[i].enableColors)
                                        {
                                            iconToAddRight.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0],icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0],icons[i].textureTransform.offset[1]), new Color32(icons[ i ].color.r, icons[ i ].color.g, icons[ i ].color.b, icons[ i ].color.a) );
                                        }
                                        else
                                        {
                                            iconToAddRight.Init( m_resources.GetTexture2D( icons[i].srcId ),
                                                                new Vector3( icons[i].textureTransform.size[0], icons[i].textureTransform.size[1] ),
                                                                new Vector3( icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1] ),
                                                                Color.white,
                                                                m_resources.GetTexture2D(icons[ i ].srcId + "_selected"),
                                                                new Vector3(icons[i].textureTransform.size[0], icons[i].textureTransform.size[1]),
                                                                new Vector3(icons[i].textureTransform.offset[0], icons[i].textureTransform.offset[1]), syvelin.Unity.Gui.System.skin.eveSelectionColor );
                                        }

                                        break;
                                }
                            }

                            syvelinIGui3dEveRowShutterProController shutterC = msFactory.CreateShutter(shutter.name);
                            // Node value maps to the row's state and number: Stop gives center and
                            // 2, Close gives left and 1, Open gives right and 3, and any other
                            // value falls back to center and 2.
                            int shutterValue = -1;

                            if(shutter.value == EShutterValue.Stop)
                            {
                                shutterC.SetIcons(iconToAddLeft, iconToAddRight, iconToAddStop, EShutterState.center);
                                shutterValue = 2;
                            }
                            else if(shutter.value == EShutterValue.Close)
                            {
                                shutterC.SetIcons(iconToAddLeft, iconToAddRight, iconToAddStop, EShutterState.left);
                                shutterValue = 1;
                            }
                            else if(shutter.value == EShutterValue.Open)
                            {
                                shutterC.SetIcons(iconToAddLeft, iconToAddRight, iconToAddStop, EShutterState.right);
                                shutterValue = 3;
                            }
                            else
                            {
                                shutterC.SetIcons(iconToAddLeft, iconToAddRight, iconToAddStop, EShutterState.center);
                                shutterValue = 2;
                            }

                            shutterC.SetValue(shutterValue);
                            shutterC.baseItemRow.withoutBackground = true;
                            // Shutter, tuner and thermostat rows are marked as timer rows, which
                            // the other row types here are not.
                            shutterC.isTimerRow = true;
                            shutterC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;

                            controller.AddComponent(shutterC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Shutter]: " + e.Message);
                    }

                    break;

                case EType.Combo:

                    try {
                        syvelin.Eden.SceneGraph.Combo combo = node as syvelin.Eden.SceneGraph.Combo;

                        if (combo != null) {
                            
                            // The drop-down starts in icon style and is updated once before items
                            // are added and once after the selection is set.
                            syvelinIGui3dEveRowDropDownProController comboC = msFactory.CreateDropDown(combo.name);
                            comboC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
                            comboC.Update();

                            for (int i = 0; i < combo.descriptions.Count; i++) {

                                // Icons are fetched through the _resource_manager field rather
                                // than the m_resources parameter; the two are the same object only
                                // when the caller passes the field, as both list builders here do.
                                Texture2D icon = _resource_manager.GetTexture2D(combo.icons[i].srcId);
                                Color32 color;

                                if(combo.icons[i].enableColors)
                                    color = new Color32(combo.icons[i].color.r, combo.icons[i].color.g, combo.icons[i].color.b, combo.icons[i].color.a);
                                else
                                    color = Color.white;
                                // In map style each item is added with an empty label and the
                                // drop-down arrow is turned off; otherwise the description at the
                                // same index is the label.
                                if (combo.scene.isGuiMapStyle)
                                {
                                    comboC.DisableDropDownArrow(true);
                                    comboC.AddItem(string.Empty, color, icon, msUtility.textureTransform(combo.icons[i].textureTransform.size, combo.icons[i].textureTransform.offset));
                                }
                                else
                                {
                                    comboC.AddItem(combo.descriptions[i], color, icon, msUtility.textureTransform(combo.icons[i].textureTransform.size, combo.icons[i].textureTransform.offset));
                                
                                }
                            }

                            comboC.baseItemRow.withoutBackground = true;
                            // The node value is used directly as the selected item index, so it
                            // indexes the items added in the order of descriptions.
                            comboC.selectedItem = combo.value;
                            comboC.Update();

                            controller.AddComponent(comboC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [DropDown]: " + e.Message);
                    }

                    break;

                case EType.Slider:

                    try {
                        syvelin.Eden.SceneGraph.Slider slider = node as syvelin.Eden.SceneGraph.Slider;

                        if (slider != null) {
                            syvelinIGui3dEveRowSliderProController sliderC = msFactory.CreateSlider(slider.name);

                            sliderC.digits = slider.digits;
                            sliderC.suffix = slider.suffix;
                            sliderC.max = slider.max;
                            sliderC.min = slider.min;
                            sliderC.step = slider.step;
                            sliderC.zHeigthNumericPad = -2.0f;
                            sliderC.baseItemRow.withoutBackground = true;
                            sliderC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;

                            // The node value is a fraction between min and max: min 10, max 30 and
                            // value 0.25 show 15. Mathf.Lerp clamps the fraction to 0 to 1, so
                            // values outside that range show min or max.
                            sliderC.SetValue( Mathf.Lerp(slider.min, slider.max, slider.value) );
                            sliderC.Update();

                            controller.AddComponent(sliderC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Slider]: " + e.Message);
                    }

                    break;

                case EType.Tuner:

                    try {
                        syvelin.Eden.SceneGraph.Tuner tuner = node as syvelin.Eden.SceneGraph.Tuner;

                        if (tuner != null) {

                            syvelinIGui3dEveRowTunerProController tunerC = msFactory.CreateTuner(tuner.name);
                                
                            tunerC.increment = tuner.step;
                            tunerC.maxValue = tuner.max;
                            tunerC.minValue = tuner.min;
                            tunerC.numberOfDigit = tuner.digits;

                            // A tuner with text format entries uses them in place of its suffix;
                            // either way the value is rounded with msUtility.RoundWithStep to the
                            // tuner's step and digits.
                            if (tuner.TextFormat.Count > 0) {
                                tunerC.TextFormat = msUtility.AsMSTextFormat(tuner.TextFormat);
                                tunerC.SetValue( msUtility.RoundWithStep(tuner.value, tuner.step, tuner.digits) );
                            }
                            else {
                                tunerC.measurementUnit = tuner.suffix;
                                tunerC.SetValue( msUtility.RoundWithStep(tuner.value, tuner.step, tuner.digits) );
                            }

                            tunerC.zHeigthNumericPad = -2.0f;
                            tunerC.baseItemRow.withoutBackground = true;

                            tunerC.isTimerRow = true;
                            tunerC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(tunerC);
                            isAnyComponentAdded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Tuner]: " + e.Message);
                    }

                    break;

                case EType.Thermostat:

                    try {
                        syvelin.Eden.SceneGraph.Thermostat thermostat = node as syvelin.Eden.SceneGraph.Thermostat;

                        if (thermostat != null) {

                            syvelinIGui3dEveRowTunerProController thermostatC = msFactory.CreateTuner(thermostat.name);
                                
                            thermostatC.increment = thermostat.step;
                            thermostatC.maxValue = thermostat.max;
                            thermostatC.minValue = thermostat.min;
                            // Thermostats always show one digit and round to one digit, whatever
                            // the node holds.
                            thermostatC.numberOfDigit = 1;

                            if (thermostat.TextFormat.Count > 0) {
                                thermostatC.TextFormat = msUtility.AsMSTextFormat(thermostat.TextFormat);
                                thermostatC.SetValue(msUtility.RoundWithStep(thermostat.value, thermostat.step, 1));
                            }
                            else {
                                // Without a text format the unit is fixed to degrees Celsius.
                                thermostatC.measurementUnit = "°C";
                                thermostatC.SetValue(msUtility.RoundWithStep(thermostat.value, thermostat.step, 1));
                            }

                            thermostatC.zHeigthNumericPad = -2.0f;
                            thermostatC.baseItemRow.withoutBackground = true;
                            thermostatC.isTimerRow = true;
                            thermostatC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(thermostatC);
                            isAnyComponentAdded = true;

                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Thermostat]: " + e.Message);
                    }

                    break;

                case EType.TimedThermostat:

                    try {
                        syvelin.Eden.SceneGraph.TimedThermostat ctNode = node as syvelin.Eden.SceneGraph.TimedThermostat;

                        if (ctNode != null) {
                            IconModel iconToAdd = new IconModel();

                            Texture2D iconIdleTexture0    = m_resources.GetTexture2D(ctNode.icons[ 0 ].srcId);
                            Texture2D iconSelectTexture0  = m_resources.GetTexture2D(ctNode.icons[ 1 ].srcId);
                            Vector3 texTransformIdleSize0 = new Vector3(ctNode.icons[0].textureTransform.size[0], ctNode.icons[0].textureTransform.size[1]);
                            Vector3 texTransformIdleOffset0 = new Vector3(ctNode.icons[0].textureTransform.offset[0], ctNode.icons[0].textureTransform.offset[1]);
                            Vector3 texTransformSizeSelected0 = new Vector3(ctNode.icons[1].textureTransform.size[0], ctNode.icons[1].textureTransform.size[1]);
                            Vector3 texTransformOffsetSelected0 = new Vector3(ctNode.icons[1].textureTransform.offset[0], ctNode.icons[1].textureTransform.offset[1]);

                            Color32 colorIdle0 = Color.white;
                            Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                            if(ctNode.icons[0].enableColors)
                                colorIdle0 = new Color32(ctNode.icons[ 0 ].color.r, ctNode.icons[ 0 ].color.g, ctNode.icons[ 0 ].color.b, ctNode.icons[ 0 ].color.a);

                            if(ctNode.icons[1].enableColors)
                                colorSelect0 = new Color32(ctNode.icons[1].color.r, ctNode.icons[1].color.g, ctNode.icons[1].color.b, ctNode.icons[1].color.a);

                            iconToAdd.Init(iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                            syvelinIGui3dEveRowChronothermostatProController ctNodeC = msFactory.CreateChronotermostatRow(ctNode.name);                                

                            ctNodeC.SetIcon(iconToAdd);
                            // The timed thermostat row shows on only when the node's mode is
                            // exactly 1, matching the byte written back in onCloseListCallback.
                            ctNodeC.SetValue(ctNode.mode == 1 ? true : false);

                            ctNodeC.baseItemRow.withoutBackground = true;
                            ctNodeC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(ctNodeC);
                            isAnyComponentAdded = true;

                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [TimedThermostat]: " + e.Message);
                    }

                    break;

                case EType.Scenario:

                    try {
                        syvelin.Eden.SceneGraph.Scenario scenario = node as syvelin.Eden.SceneGraph.Scenario;

                        if (scenario != null) {

                            IconModel iconToAdd = new IconModel();

                            Texture2D iconIdleTexture0    = m_resources.GetTexture2D(scenario.icons[ 0 ].srcId);
                            // Scenario rows use icons[0] for both the idle and selected states,
                            // and the icon's color, when enabled, for both colors.
                            Texture2D iconSelectTexture0  = m_resources.GetTexture2D(scenario.icons[ 0 ].srcId);
                            Vector3 texTransformIdleSize0 = new Vector3(scenario.icons[0].textureTransform.size[0], scenario.icons[0].textureTransform.size[1]);
                            Vector3 texTransformIdleOffset0 = new Vector3(scenario.icons[0].textureTransform.offset[0], scenario.icons[0].textureTransform.offset[1]);
                            Vector3 texTransformSizeSelected0 = new Vector3(scenario.icons[0].textureTransform.size[0], scenario.icons[0].textureTransform.size[1]);
                            Vector3 texTransformOffsetSelected0 = new Vector3(scenario.icons[0].textureTransform.offset[0], scenario.icons[0].textureTransform.offset[1]);

                            Color32 colorIdle0 = Color.white;
                            Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                            if(scenario.icons[0].enableColors)
                            {
                                colorIdle0 = new Color32(scenario.icons[ 0 ].color.r, scenario.icons[ 0 ].color.g, scenario.icons[ 0 ].color.b, scenario.icons[ 0 ].color.a);
                                colorSelect0 = new Color32(scenario.icons[0].color.r, scenario.icons[0].color.g, scenario.icons[0].color.b, scenario.icons[0].color.a);
                            }
                                

                            iconToAdd.Init(iconIdleTexture0, texTransformIdleSize0,
                                texTransformIdleOffset0, colorIdle0,
                                iconSelectTexture0, texTransformSizeSelected0,
                                texTransformOffsetSelected0, colorSelect0);

                            syvelinIGui3dEveRowScenarioProController scenarioC = msFactory.CreateScenario(scenario.name);
                            
                            scenarioC.SetIcon( iconToAdd );
                            // Scenario rows always start off, whatever the node holds.
                            scenarioC.SetValue(false);

                            scenarioC.baseItemRow.withoutBackground = true;
                            scenarioC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                            controller.AddComponent(scenarioC);
                            isAnyComponentAdded = true;

                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Scenario]: " + e.Message);
                    }

                    break;

                case EType.RGBLight:

                try {

                    RGBLight light = node as RGBLight;

                    if (light != null) {

                        IconModel iconToAdd = new IconModel();

                        Texture2D iconIdleTexture0    = m_resources.GetTexture2D(light.icons[ 0 ].srcId);
                        Texture2D iconSelectTexture0  = m_resources.GetTexture2D(light.icons[ 1 ].srcId);
                        Vector3 texTransformIdleSize0 = new Vector3(light.icons[0].textureTransform.size[0], light.icons[0].textureTransform.size[1]);
                        Vector3 texTransformIdleOffset0 = new Vector3(light.icons[0].textureTransform.offset[0], light.icons[0].textureTransform.offset[1]);
                        Vector3 texTransformSizeSelected0 = new Vector3(light.icons[1].textureTransform.size[0], light.icons[1].textureTransform.size[1]);
                        Vector3 texTransformOffsetSelected0 = new Vector3(light.icons[1].textureTransform.offset[0], light.icons[1].textureTransform.offset[1]);

                        Color32 colorIdle0 = Color.white;
                        Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                        if(light.icons[0].enableColors)
                            colorIdle0 = new Color32(light.icons[0].color.r, light.icons[0].color.g, light.icons[0].color.b, light.icons[0].color.a);

                        if(light.icons[1].enableColors)
                            colorSelect0 = new Color32(light.icons[1].color.r, light.icons[1].color.g, light.icons[1].color.b, light.icons[1].color.a);

                        iconToAdd.Init(iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                        syvelinIGui3dEveRowRGBProController row = msFactory.CreateRGBRow(light.name);
                        row.SetIcon(iconToAdd);
                        // The node's packed color is unpacked with ColorFromUint32 and converted
                        // to Color32 for display.
                        row.setColor(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(light.value)), true);
                        row.baseItemRow.withoutBackground = true;
                        row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

                        List<Color32> presets = new List<Color32>();

                        // Every color preset of the scene is offered with the row, converted the
                        // same way as the light's own color.
                        foreach (ColorPreset color in light.scene.colorPresets)
                        {
                            presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(color.value)));
                        }

                        // RGB rows go in through the overload that also takes the presets and the
                        // light's name.
                        controller.AddComponent(row, presets, light.name);
                        isAnyComponentAdded = true;
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [RGBLight]: " + e.Message);
                }

                break;


            case EType.Seeker:

                try {
                    Seeker seeker = node as Seeker;

                    if (seeker != null) {

                        IconModel iconToAdd = new IconModel();

                        // Seekers build two icon models, one from icons[0] and one from icons[1],
                        // each using its single texture for both idle and selected states.
                        Texture2D iconIdleTexture0    = m_resources.GetTexture2D(seeker.icons[ 0 ].srcId);
                        Texture2D iconSelectTexture0  = m_resources.GetTexture2D(seeker.icons[ 0 ].srcId);
                        Vector3 texTransformIdleSize0 = new Vector3(seeker.icons[0].textureTransform.size[0], seeker.icons[0].textureTransform.size[1]);
                        Vector3 texTransformIdleOffset0 = new Vector3(seeker.icons[0].textureTransform.offset[0], seeker.icons[0].textureTransform.offset[1]);
                        Vector3 texTransformSizeSelected0 = new Vector3(seeker.icons[0].textureTransform.size[0], seeker.icons[0].textureTransform.size[1]);
                        Vector3 texTransformOffsetSelected0 = new Vector3(seeker.icons[0].textureTransform.offset[0], seeker.icons[0].textureTransform.offset[1]);

                        Color32 colorIdle0 = Color.white;
                        Color32 colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                        if(seeker.icons[0].enableColors)
                        {
                            colorIdle0 = new Color32(seeker.icons[ 0 ].color.r, seeker.icons[ 0 ].color.g, seeker.icons[ 0 ].color.b, seeker.icons[ 0 ].color.a);
                            colorSelect0 = new Color32(seeker.icons[0].color.r, seeker.icons[0].color.g, seeker.icons[0].color.b, seeker.icons[0].color.a);
                        }

                        iconToAdd.Init( iconIdleTexture0, texTransformIdleSize0,
                                        texTransformIdleOffset0, colorIdle0,
                                        iconSelectTexture0, texTransformSizeSelected0,
                                        texTransformOffsetSelected0, colorSelect0);

                        IconModel iconToAdd1 = new IconModel();

                        Texture2D iconIdleTexture1    = m_resources.GetTexture2D(seeker.icons[ 1 ].srcId);
                        Texture2D iconSelectTexture1  = m_resources.GetTexture2D(seeker.icons[ 1 ].srcId);
                        Vector3 texTransformIdleSize1 = new Vector3(seeker.icons[1].textureTransform.size[0], seeker.icons[1].textureTransform.size[1]);
                        Vector3 texTransformIdleOffset1 = new Vector3(seeker.icons[1].textureTransform.offset[0], seeker.icons[1].textureTransform.offset[1]);
                        Vector3 texTransformSizeSelected1 = new Vector3(seeker.icons[1].textureTransform.size[0], seeker.icons[1].textureTransform.size[1]);
                        Vector3 texTransformOffsetSelected1 = new Vector3(seeker.icons[1].textureTransform.offset[0], seeker.icons[1].textureTransform.offset[1]);

                        // The color variables are reset before the second icon so the first icon's
                        // colors do not carry over.
                        colorIdle0 = Color.white;
                        colorSelect0 = syvelin.Unity.Gui.System.skin.selectionColor;

                        if(seeker.icons[1].enableColors)
                        {
                            colorIdle0 = new Color32(seeker.icons[ 1 ].color.r, seeker.icons[ 1 ].color.g, seeker.icons[ 1 ].color.b, seeker.icons[ 1 ].color.a);
                            colorSelect0 = new Color32(seeker.icons[1].color.r, seeker.icons[1].color.g, seeker.icons[1].color.b, seeker.icons[1].color.a);
                        }

                        iconToAdd1.Init(iconIdleTexture1, texTransformIdleSize1,
                                        texTransformIdleOffset1, colorIdle0,
                                        iconSelectTexture1, texTransformSizeSelected1,
                                        texTransformOffsetSelected1, colorSelect0);

                        syvelinIGui3dEveRowSeekerProController seekerC = msFactory.CreateSeeker(seeker.name);
                        seekerC.SetIcon(iconToAdd, iconToAdd1);
                        // The row is set to selection interaction mode before its value is
                        // applied.
                        seekerC.interactionMode = ESeekerInteractionMode.Selection;
                        seekerC.SetValue(seeker.value);
                        seekerC.baseItemRow.withoutBackground = true;
                        seekerC.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;

                        controller.AddComponent(seekerC);
                        isAnyComponentAdded = true;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Seeker]: " + e.Message);
                }

                break;


        }
    } 
        catch (Exception) {
        }

        // A wrapper with no inner row is destroyed here rather than returned, so callers only ever
        // receive rows with content or null.
        if( !isAnyComponentAdded ) {
            GameObject.Destroy( controller.item.gameObject );
            controller = null;
        }

        return controller;

    }

    /// <summary>
    /// Handles tunnel messages while the week timer screen is open; only Eve-side changes are read,
    /// and only a Timer-plugin response to days_get for this node is used.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Eve:

                // The raw tunnel JSON is parsed for this instance's id; a null result means the
                // message is ignored.
                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                if (protocol != null)
                {
                    if (protocol.componentReference == this._remoteScenarioNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.Timer &&
                        protocol.command == ELogicDataTunnelCommandType.Response &&
                        protocol.parameters.ContainsKey("days_get"))
                    {
                        // parse json data output
                        DateTime[] days = new DateTime[ 0 ];

                        // The reply payload is Base64-encoded JSON and is decoded before parsing;
                        // an empty result leaves the calendar untouched.
                        string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters[ "days_get" ]);

                        if (!string.IsNullOrEmpty(json))
                        {
                            List<object> list = syvelin.syvelinJson.ParseAsArray(json);

                            if (list != null)
                            {
                                // Each entry is cast to string, and the array grows by one per
                                // entry, so ["a","b"] gives two dates. An entry that fails to
                                // parse keeps its slot as the default DateTime, which TryParse
                                // writes on failure.
                                foreach (string str in list)
                                {
                                    Array.Resize(ref days, days.Length + 1);
                                    DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out days[ days.Length - 1 ]);
                                }
                            }

                            // The screen may have been closed before the reply arrived, so the
                            // dates are applied only if it still exists.
                            if (_timerGfx != null)
                            {
                                _timerGfx.selectedDateInCalendar = days;
                            }

                            Console.WriteLine("TIMER DAYS ARRIVED");
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Loads the ForceTimer editor from Eve's reply to its get request: the decoded JSON becomes
    /// ForceTimerModel entries, and the open editor's rows are replaced by one start-and-end row
    /// per entry.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Eve:

                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                if (protocol != null)
                {
                    if (protocol.componentReference == this._remoteScenarioNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.ForceTimer &&
                        protocol.command == ELogicDataTunnelCommandType.Response &&
                        protocol.parameters.ContainsKey("get"))
                    {
                        string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);

                        List<ForceTimerModel> data = ForceTimerModel.FromJSON(json);

                        Console.WriteLine("DATA ARRIVED");

                        if (_forceTimerGfx != null)
                        {
                            // Existing rows are cleared first, so the reply always replaces
                            // whatever the editor showed.
                            _forceTimerGfx.removeAllItemToList();

                            foreach (ForceTimerModel element in data)
                            {
                                syvelinIGui3dEveRowForceTimerProController timerRow = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                // Each row holds a stopped copy of the remote scenario row, as
                                // rows added by hand in the editor do.
                                syvelinIGui3dEveRowRemoteScenarioProController component = CloneComponent();
                                component.SetValue(ESceneRecorderState.Stop);
                                timerRow.startDateTime = element.StartDate;
                                timerRow.endDateTime = element.EndDate;
                                timerRow.uiStyle = EForceTimerRowStyle.StartEndDate;
                                timerRow.AddComponent(component);
                                timerRow.Update();
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same as onForceTimerLogicDataMessage but filtered on the TimerCalendar plugin, so the two
    /// listeners ignore each other's replies.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Eve:

                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());

                if (protocol != null)
                {
                    if (protocol.componentReference == this._remoteScenarioNode.reference &&
                        protocol.plugin == ELogicDataTunnelPluginType.TimerCalendar &&
                        protocol.command == ELogicDataTunnelCommandType.Response &&
                        protocol.parameters.ContainsKey("get"))
                    {
                        string json = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);

                        List<ForceTimerModel> data = ForceTimerModel.FromJSON(json);

                        Console.WriteLine("DATA ARRIVED");

                        if (_forceTimerGfx != null)
                        {
                            _forceTimerGfx.removeAllItemToList();

                            foreach (ForceTimerModel element in data)
                            {
                                // Rows are created with the StartEndDate style and then switched
                                // to StartDate through uiStyle, the style the TimerCalendar editor
                                // uses for rows added by hand.
                                syvelinIGui3dEveRowForceTimerProController timerRow = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                syvelinIGui3dEveRowRemoteScenarioProController component = CloneComponent();
                                component.SetValue(ESceneRecorderState.Stop);
                                timerRow.startDateTime = element.StartDate;
                                timerRow.endDateTime = element.EndDate;
                                timerRow.uiStyle = EForceTimerRowStyle.StartDate;
                                timerRow.AddComponent(component);
                                timerRow.Update();
                            }
                        }
                    }
                }
                break;
        }
    }
}
