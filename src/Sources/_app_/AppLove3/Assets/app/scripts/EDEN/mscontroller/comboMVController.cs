/*
 * Binds one combo node of the scene graph to a 3D drop-down row and keeps the two in step. The
 * constructor fills the row from the node's descriptions and icons, then subscribes to node and
 * global edit-mode events; selecting an item writes the byte index back into the node. Clicking
 * the row runs onBuildOptions, whose branch depends on the global edit mode: it opens a weekly
 * timer overlay, a force-timer or timer-calendar overlay, an edit-UI controller, or marks the row
 * as a favorite. The overlays talk to the logic data tunnel by sending a request and then
 * filtering replies in the three *LogicDataMessage handlers. Destroy undoes the subscriptions and
 * tears down any open overlay.
 */
using System;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity.Gui;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;

public class comboMVController : IBaseMVController
{

    /// <summary>
    /// Model node this controller mirrors; set to null by Destroy, after which isValid fails and
    /// late value callbacks are ignored.
    /// </summary>
    private syvelin.Eden.SceneGraph.Combo                       _comboNode;
    /// <summary>
    /// Client used to dispatch value and timer changes that originate in the model (changer Model).
    /// </summary>
    private syvelin.Eden.IEveClientController                   _eve;
    /// <summary>
    /// The visible drop-down row; item indices in it match the node's description indices and the
    /// byte value of the node.
    /// </summary>
    private syvelinIGui3dEveRowDropDownProController            _comboGfx;
    /// <summary>
    /// Texture source for the icons, looked up by each icon's srcId.
    /// </summary>
    private syvelin.Unity.ResourcesManager                      _m_resources;
    /// <summary>
    /// Weekly timer overlay; non-null only while the Timer-mode overlay is open, and used by
    /// several handlers as a test of that.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar overlays, so at most one of the two can be held
    /// at a time.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx;
    /// <summary>
    /// Working copy of the node's week timers that the timer overlay edits by index; rebuilt
    /// whenever the node reports a timer change from Eve.
    /// </summary>
    private syvelin.Eden.SceneWeekTimerCollection _timers;
    /// <summary>
    /// Optional; when null, Favorites mode does nothing and removing the node in EditUI mode does
    /// not refresh the scene.
    /// </summary>
    private msSceneController _msSceneController;

    /// <summary>
    /// Fills and wires the row. isInListView changes only how labels and the drop-down arrow are
    /// set. With a null node or a null row nothing is bound, but the edit-mode subscription is
    /// still made.
    /// </summary>
    public comboMVController(Combo comboNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowDropDownProController comboGfx, syvelin.Unity.ResourcesManager m_resources, msSceneController msSceneController = null, bool isInListView = false)
    {
        _comboNode = comboNode;
        _eve = eve;
        _comboGfx = comboGfx;
        _m_resources = m_resources;
        _msSceneController = msSceneController;

        // Applies the current edit mode first so the row starts in the right state, then listens
        // for later mode changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += new msUtilityEvent(onChangeEditMode);
        if (_comboNode != null && _comboGfx != null)
        {
            _comboGfx.baseItemRow.boldText = _comboNode.boldText;
            _comboNode.onGuiBehaviourChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnGuiBehaviourChangeCallback(onGuiBehaviourChangeCallback);
            _comboNode.onValueChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onValueChangeCallback);
            _comboGfx.baseItemRow.isTimed = _comboNode.isTimed;
            _comboGfx.isReadOnly = _comboNode.onlyView;
            _comboGfx.isFeedbackBarVisible = _comboNode.isWaitingResponse;
            
            // One drop-down item per description, read by the same index from icons; descriptions
            // drives the count.
            for (int i = 0; i < comboNode.descriptions.Count; i++)
            {
                // An exception for one item, for example when icons has fewer entries than
                // descriptions or the texture lookup throws, is logged and that item is not added;
                // the loop goes on with the next index.
                try
                {
                    Texture2D icon = _m_resources.GetTexture2D(comboNode.icons[i].srcId);
                    Color32 color;
                    // Uses the icon's own RGBA only when colours are enabled; otherwise the icon
                    // is tinted white, leaving the texture unchanged.
                    if (_comboNode.icons[i].enableColors)
                    {
                        color = new Color32(comboNode.icons[i].color.r, comboNode.icons[i].color.g, comboNode.icons[i].color.b, comboNode.icons[i].color.a);
                    }else{
                        color = Color.white;
                    }
                    // Outside list view the map style decides the layout: ClassicWithText keeps
                    // the description and the arrow; any other non-TextOnly mode shows an icon
                    // with an empty label and no arrow; TextOnly keeps the description but hides
                    // the arrow. Without the map style every item gets its description.
                    if (!isInListView)
                    {
                        if (_comboNode.scene.isGuiMapStyle && _comboNode.viewMode == syvelin.Eden.SceneGraph.EComponentGuiViewMode.ClassicWithText)
                        {
                            _comboGfx.AddItem(comboNode.descriptions[i], color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                        else if (_comboNode.scene.isGuiMapStyle && _comboNode.viewMode != syvelin.Eden.SceneGraph.EComponentGuiViewMode.TextOnly)
                        {
                            _comboGfx.DisableDropDownArrow(true);
                            _comboGfx.AddItem(string.Empty, color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                        else if (_comboNode.scene.isGuiMapStyle && _comboNode.viewMode == syvelin.Eden.SceneGraph.EComponentGuiViewMode.TextOnly)
                        {
                            _comboGfx.DisableDropDownArrow(true);
                            _comboGfx.AddItem(comboNode.descriptions[i], color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                        else
                        {
                            _comboGfx.AddItem(comboNode.descriptions[i], color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                    }
                    else
                    {
                        // In list view both branches do the same thing: the arrow stays enabled
                        // and every item gets its description, whatever the view mode.
                        if (_comboNode.viewMode == syvelin.Eden.SceneGraph.EComponentGuiViewMode.TextOnly)
                        {
                            _comboGfx.DisableDropDownArrow(false);
                            _comboGfx.AddItem(comboNode.descriptions[i], color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                        else
                        {
                            _comboGfx.DisableDropDownArrow(false);
                            _comboGfx.AddItem(comboNode.descriptions[i], color, icon, msUtility.textureTransform(comboNode.icons[i].textureTransform.size, comboNode.icons[i].textureTransform.offset));
                        }
                    }
                }
                catch (Exception ex)
                {
                    syvelin.Console.WriteLine(ex.Message);
                }
            }
            // The node's byte value is the selected index; for example value 2 selects the third
            // item that was added.
            _comboGfx.selectedItem = comboNode.value;

            if (_comboNode.viewMode == syvelin.Eden.SceneGraph.EComponentGuiViewMode.TextOnly)
            {
                _comboGfx.isOnlyText = true;
            }
            else
            {
                _comboGfx.isOnlyText = false;
            }
            // Applies the settings above to the row before the event handlers are attached.
            _comboGfx.Update();

            //binding events
            _comboGfx.onSelectionChangedCallback += delegate(syvelinIGui3dEveRowDropDownProController sender)
            {
                // The row's selected index is cast to byte and stored in the node; the node then
                // reports it through onValueChangeCallback, and the Model branch there dispatches
                // it.
                _comboNode.SetValue((byte)sender.selectedItem);
            };
            _comboGfx.onClickComponentCallback += new syvelinGui3dEveRowChildComponentProEvent(onBuildOptions);
            _comboNode.onTimerChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnTimerChangeCallback(onTimerChange);
            // Runs after every handler is attached, so any behaviour change it raises already
            // reaches onGuiBehaviourChangeCallback.
            _comboNode.ComputeGuiBehaviour();
        }
    }
    public Combo ComboNode
    {
        get
        {
            return _comboNode;
        }
    }
    public syvelin.Eden.IEveClientController Eve
    {
        get
        {
            return _eve;
        }
    }
    public syvelinIGui3dEveRowDropDownProController ComboGfx
    {
        get
        {
            return _comboGfx;
        }
    }

    /// <summary>
    /// The node as its scene-graph base type, exposed for the IBaseMVController contract.
    /// </summary>
    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get
        {
            return _comboNode;
        }
    }
    /**Implemntation of IBaseMVController*/
    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _comboGfx;
        }
    }
    /// <summary>
    /// The node's reference, or "-1" once the node is gone, for example after Destroy.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_comboNode != null)
            {
                return _comboNode.reference;
            }
            
            return "-1";
        }
    }
    /// <summary>
    /// Removes the subscriptions made in the constructor and in onBuildOptions. Removal with a
    /// freshly made delegate works because delegates for the same method and target compare equal.
    /// Afterwards the node, client and row fields are null.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= new msUtilityEvent(onChangeEditMode);
        if (_comboNode != null)
        {
            _comboNode.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onValueChangeCallback);
            _comboNode.onGuiBehaviourChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnGuiBehaviourChangeCallback(onGuiBehaviourChangeCallback);
            _comboNode.onTimerChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnTimerChangeCallback(onTimerChange);
        }
        // A timer overlay still open holds a tunnel subscription and a scene object; both are
        // released here, just as its back button would release them.
        if (_timerGfx != null)
        {
            _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onCalendarDaysLogicDataMessage);
            GameObject.Destroy(_timerGfx.item.gameObject); 
            _timerGfx = null;
        }
        // The field serves both the ForceTimer and the TimerCalendar overlays and the code does
        // not record which one is open, so both tunnel handlers are removed.
        if (_forceTimerGfx != null) 
        {
            _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onForceTimerLogicDataMessage);
            _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onTimerCalendarLogicDataMessage);
            GameObject.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }       
        _eve = null;
        _comboNode = null;
        _comboGfx = null;


    }

    /// <summary>
    /// Redraws the row; does nothing after Destroy.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_comboGfx != null)
        {
            _comboGfx.Update();
        }
    }
    /* Private methods */

    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // Mirrors the node's hidden and disabled flags onto the row.
        _comboGfx.IsHide = sender.isHide;
        _comboGfx.IsDisable = sender.isDisable;
    }
    /// <summary>
    /// Routes a value change by its origin. A change made in the model (the user picked an item)
    /// goes out to Eve and shows the feedback bar until a reply comes. A change from Eve updates
    /// the row's selection and shows the feedback bar only while the node still waits for a
    /// response.
    /// </summary>
    private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        // Value events that arrive after Destroy are ignored.
        if (!isValid()) { return; }
        Combo node = sender as Combo;

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _comboGfx.isFeedbackBarVisible = true;
                
                break;
            case syvelin.Eden.SceneGraph.EChanger.Eve:

                _comboGfx.isFeedbackBarVisible = node.isWaitingResponse;
                _comboGfx.selectedItem = node.value;
                _comboGfx.Update();

                break;
        }
    }

    /// <summary>
    /// Click handler of the row. What it opens depends on the global edit mode; modes without a
    /// case here do nothing.
    /// </summary>
    private void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            
            case EEditMode.Timer:
                                            
                // A snapshot collection of the node's week timers; the overlay callbacks below
                // edit this copy by index and push each changed week back through SetTimer.
                _timers = new syvelin.Eden.SceneWeekTimerCollection(_comboNode.GetTimers());
                                
                _timerGfx = msFactory.CreateTimer(string.Concat("_timer_", _comboGfx.baseItemRow.label));
                // The overlay covers the app screen and sits at z = -1; the same three steps run
                // again on every screen change so size, alignment and depth stay right.
                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1F);
                _timerGfx.item.onScreenChangedCallback += delegate(float w, float h ){
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1F);
                };
                // The overlay follows the layer and transparency of whatever raises these
                // callbacks, so it is drawn with the surrounding UI.
                _timerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
                {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += delegate(float transparency)
                {
                    _timerGfx.item.transparency = transparency;
                };
                
                // Starts on the same layer as the combo row that opened it.
                _timerGfx.item.layer = _comboGfx.item.layer;
                
                _timerGfx.label = _comboGfx.baseItemRow.label;


                //populate
                
                string[] timersName = _comboNode.GetTimers().GetAllTimersWeekNames();
                // One overlay entry per week timer, in the order the node returns the names; that
                // order is the index later passed to GetTimerWeekByIndex.
                foreach (string name in timersName)
                {
                    _timerGfx.AddTimer(name);
                }
                _timerGfx.currentTimer = 0;
                //bind

                syvelinGui3dEveTimerProControllerEvent onTimerChange = delegate(syvelinIGui3dEveTimerProController sender)
                {
                    // currentTimer below zero means no week is selected; this callback and the
                    // edit callbacks below all skip that case.
                    if (sender.currentTimer > -1)
                    {
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        List<SceneWeekTimer.Event> oSceneWeekEventList = timerWeek.GetEventsByDaysMask((byte)sender.currentDayMask);
                       
                        for (int i = 0; i < oSceneWeekEventList.Count; i++)
                        {
                            SceneWeekTimer.Event sceneWeekEvent = oSceneWeekEventList[i];
                            
                            // Bit 128 of daysMask marks an enabled event, so the summary is
                            // created disabled when the bit is clear; for example mask 133 (128 +
                            // 5) gives an enabled event, mask 5 a disabled one.
                            syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(sceneWeekEvent.daysMask, sceneWeekEvent.hour, sceneWeekEvent.minutes, (sceneWeekEvent.daysMask & 128) == 128 ? false : true);
                            // The model event is stored on its summary so the remove and edit
                            // callbacks can find it again.
                            sender.SetEventUserData(summary, sceneWeekEvent);
                            
                            // The event value is the combo's item index as text; "2" selects the
                            // third item. byte.Parse throws on text that is not a number from 0 to
                            // 255.
                            byte value = byte.Parse(sceneWeekEvent.value);
                            // Each summary gets its own icon-style copy of the drop-down to show
                            // that value.
                            syvelinIGui3dEveRowDropDownProController component = CloneComponent();
                            component.selectedItem = value;
                            component.Update();
                            summary.AddComponent(component);
                            summary.Update();
                        }
                    }
                };
                _timerGfx.onDayCallback += onTimerChange;
                _timerGfx.onDayRebuildCallback += onTimerChange;


                // A new summary becomes a new model event with value "0", so it starts on the
                // first combo item. Bit 128 is set only when the summary is not disabled: mask 3
                // enabled gives 131, disabled stays 3.
                _timerGfx.onCreateEventSummary += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
                {
                    if (sender.currentTimer > -1)
                    {
                        byte newDays = (byte)summary.maskDays;
                        newDays = (byte)(newDays | (summary.disable ? (0) : (128)));
                       
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event sceneWeekEvent = timerWeek.AddEvent(summary.hours, summary.minutes, 0, newDays, "0");
                        sender.SetEventUserData(summary, sceneWeekEvent);
                        // Pushes the whole changed week to the node; onTimerChange then dispatches
                        // it when the change comes from the model.
                        _comboNode.SetTimer(timerWeek);
                    }
                };
                // Deletes the model event linked to the summary; a summary with no linked event
                // changes nothing.
                _timerGfx.onEventRemoveCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
                {
                    if (sender.currentTimer > -1)
                    {
                        //remove event
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event sceneWeekEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (sceneWeekEvent != null)
                        {
                            timerWeek.RemoveEvent(sceneWeekEvent);
                            _comboNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Applies new days and time from the editor while keeping the event's value. The
                // enabled bit follows the summary: edit mask 5 with the summary enabled gives 133,
                // with it disabled 5.
                _timerGfx.onEventEditCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary)
                {
                    if (sender.currentTimer > -1)
                    {
                        int maskDays = edit.maskDays;
                        if (summary.disable)
                        {
                            maskDays = maskDays & ~128;
                        }
                        else
                        {
                            maskDays = maskDays | 128;     
                        }
                       
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event sceneWeekEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (sceneWeekEvent != null)
                        {
                            // Events are replaced, not changed in place: the old one is removed, a
                            // new one is added, and the summary's user data is pointed at the new
                            // event. Without that step the next edit would look up an event that
                            // is no longer in the week.
                            string value = sceneWeekEvent.value;
                           
                            timerWeek.RemoveEvent(sceneWeekEvent);
                            //add the new event
                            SceneWeekTimer.Event oNewSceneWeekEvent = timerWeek.AddEvent(edit.hours, edit.minutes, 0, (byte)maskDays, value);
                            sender.SetEventUserData(summary, oNewSceneWeekEvent);

                            _comboNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Keeps time and day mask and takes the new value from the summary's drop-down;
                // the same remove, add and relink steps as above.
                _timerGfx.onEventEditValueCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
                {
                    if (sender.currentTimer > -1)
                    {
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event sceneWeekEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (sceneWeekEvent != null)
                        {
                            byte hour = sceneWeekEvent.hour;
                            byte minutes = sceneWeekEvent.minutes;
                            byte maskDays = sceneWeekEvent.daysMask;
                            timerWeek.RemoveEvent(sceneWeekEvent);
                            //add the new event
                            SceneWeekTimer.Event oNewSceneWeekEvent = timerWeek.AddEvent(hour, minutes, 0, maskDays, summary.GetValue());
                            sender.SetEventUserData(summary, oNewSceneWeekEvent);

                            _comboNode.SetTimer(timerWeek);
                            
                        }
                    }
                };
                // Called when the summary's enabled state flips; it rewrites only bit 128 of the
                // summary's mask and keeps time and value.
                _timerGfx.onEventStateCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary)
                {
                    if (sender.currentTimer > -1)
                    {
                        int maskDays = summary.maskDays;
                        if (summary.disable)
                        {
                            maskDays = maskDays & ~128;
                        }
                        else
                        {
                            maskDays = maskDays | 128;
                        }
                        SceneWeekTimer timerWeek = _timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event sceneWeekEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);
                        if (sceneWeekEvent != null)
                        {
                            string value = sceneWeekEvent.value;
                            timerWeek.RemoveEvent(sceneWeekEvent);
                            //add the new event
                            SceneWeekTimer.Event oNewSceneWeekEvent = timerWeek.AddEvent(summary.hours, summary.minutes, 0, (byte)maskDays, value);
                            sender.SetEventUserData(summary, oNewSceneWeekEvent);

                            _comboNode.SetTimer(timerWeek);
                        }
                    }
                };
                // Assigned with = so it replaces any earlier back handler. Closing removes the
                // calendar-days listener added below, destroys the overlay and clears the field,
                // which tells onTimerChange and onCalendarDaysLogicDataMessage that the overlay is
                // gone.
                _timerGfx.onBackCallback = delegate(syvelinIGui3dEveTimerProController sender)
                {
                    _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onCalendarDaysLogicDataMessage);
                    GameObject.Destroy(_timerGfx.item.gameObject); 
                    _timerGfx = null;
                };
                // Sends the picked calendar dates as a JSON array of invariant-culture strings
                // under "days_set". Each date is written followed by a comma, and the last comma
                // is cut off: two dates give ["d1","d2"], none give [].
                _timerGfx.onCalendarDaysChangeCallback += delegate(syvelinIGui3dEveTimerProController sender)
                {
                    DateTime[] dates = sender.selectedDateInCalendar;
                    string array = "[";
                    foreach (DateTime d in dates)
                    {
                        array += "\"" + d.ToString(CultureInfo.InvariantCulture) + "\",";
                    }
                    if (dates != null && dates.Length > 0)
                    {
                        array = array.Substring(0, array.Length - 1);
                    }
                    array += "]";

                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("days_set", array);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, Parameters);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                };

                // The event editor is created each time the overlay opens and stays hidden until
                // the overlay shows it.
                syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
                
                // Both the back and delete actions of the editor just hide it, using the same Show
                // arguments in both cases.
                oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders)
                {
                    int maskDays = senders.maskDays;
                    string s = string.Empty;
                    if ((maskDays & 1) == 1)
                    {
                        s += "MO ";
                    }
                    if ((maskDays & 2) == 2)
                    {
                        s += "TU ";
                    }
                    if ((maskDays & 4) == 4)
                    {
                        s += "WE ";
                    }
                    if ((maskDays & 8) == 8)
                    {
                        s += "TH ";
                    }
                    if ((maskDays & 16) == 16)
                    {
                        s += "FR ";
                    }
                    if ((maskDays & 32) == 32)
                    {
                        s += "SA ";
                    }
                    if ((maskDays & 64) == 64)
                    {
                        s += "SU ";
                    }
                    oEventGfx.item.Show(false, true, 0F, true);
                };
                oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders)
                {
                    oEventGfx.item.Show(false, true, 0F, true);
                };
                
                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Sits 0.1 lower in z than the timer overlay. The screen-change handler repeats
                // this, so the editor keeps that depth relative to the overlay.
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1F);
                oEventGfx.item.onScreenChangedCallback = delegate(float w, float h)
                {
                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1F);
                };
                oEventGfx.item.isActive = false;
                _timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();
                // Starts on today, clears any summaries, then has the overlay dispatch its events
                // and redraw.
                _timerGfx.SelectToday();
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update(); 
                // The listener is attached before the request goes out, so the "days_get" reply
                // can be handled when it arrives.
                _comboNode.scene.logicDataTunnel.onValueChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onCalendarDaysLogicDataMessage);
                Dictionary<string, string> timerParameters = new Dictionary<string, string>();
                timerParameters.Add("days_get", string.Empty);
                LogicDataTunnelProtocol timerProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, timerParameters);
                msUtility.logicDataTunnelManager().SendMessage(timerProtocol);
            break;

            // Opens the edit-UI controller for this row. Its remove action takes the node out of
            // its parent and refreshes the scene, but only when a scene controller was given.
            case EEditMode.EditUI:

            editUIMVController mvController = new editUIMVController(_comboNode, _comboGfx, true);
            mvController.onRemoveClicked = delegate(editUIMVController sender)
            {
                _comboNode.parent.RemoveChild(_comboNode);
                if (_msSceneController != null)
                    _msSceneController.RefreshCurrentNode();
                
            };
                
            break;
            // Adds the node to the current favorite node and shows the confirm bar. Without a
            // scene controller this does nothing.
            case EEditMode.Favorites:
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_comboNode);
                _comboGfx.baseItemRow.isConfirmActionBarVisible = true;
            break;
            // Force-timer overlay: a list of rows with start and end dates, each carrying a copy
            // of the drop-down. Layout, layer and transparency follow the same pattern as the
            // timer overlay.
            case EEditMode.ForceTimer:
                
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1F);
                _forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h )
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1F);
                };
                _forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += delegate(float transparency)
                {
                    _forceTimerGfx.item.transparency = transparency;
                };
                
                _forceTimerGfx.item.layer = _comboGfx.item.layer;
                
                _forceTimerGfx.label = _comboGfx.baseItemRow.label;

                // On back, every row is stamped with this combo's reference, sent as JSON under
                // "set", and then the overlay is destroyed and its tunnel listener removed.
                _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
                {    

                    List<ForceTimerModel> d = sender.GetData();
                    foreach(ForceTimerModel f1 in d){
                        f1.ComponentID = _comboNode.reference; 
                    }
                    string s = ForceTimerModel.ToJSON(d);
                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("set", s);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, Parameters);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);


                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;

                    _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onForceTimerLogicDataMessage);


                };
                
                
                // A new row shows a start and an end date and starts on the combo's current value.
                _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
                {
                    syvelinIGui3dEveRowForceTimerProController newForceTimerEvent = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    
                    syvelinIGui3dEveRowDropDownProController component = CloneComponent();
                    component.selectedItem = _comboNode.value;
                    
                    newForceTimerEvent.AddComponent(component);
                    newForceTimerEvent.Update();
                };

                // Listen first, then request the stored rows with "get"; the reply is handled by
                // onForceTimerLogicDataMessage.
                _comboNode.scene.logicDataTunnel.onValueChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onForceTimerLogicDataMessage);
                Dictionary<string, string> forceTimerParameters = new Dictionary<string, string>();
                forceTimerParameters.Add("get", string.Empty);
                LogicDataTunnelProtocol forceTimerProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, forceTimerParameters);
                msUtility.logicDataTunnelManager().SendMessage(forceTimerProtocol);
            break;

            // Same overlay as ForceTimer but on the TimerCalendar plugin: rows show only a start
            // date, and replies go to onTimerCalendarLogicDataMessage.
            case EEditMode.TimerCalendar:

                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1F);
                _forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h)
                {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1F);
                };
                _forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer)
                {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += delegate(float transparency)
                {
                    _forceTimerGfx.item.transparency = transparency;
                };

                _forceTimerGfx.item.layer = _comboGfx.item.layer;

                _forceTimerGfx.label = _comboGfx.baseItemRow.label;

                // Identical to the ForceTimer back handler except for the plugin type and the
                // listener it removes.
                _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
                {
                    List<ForceTimerModel> d = sender.GetData();
                    foreach (ForceTimerModel f1 in d)
                    {
                        f1.ComponentID = _comboNode.reference;
                    }
                    string s = ForceTimerModel.ToJSON(d);
                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("set", s);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, Parameters);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);


                    GameObject.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;
                    _comboNode.scene.logicDataTunnel.onValueChangeCallback -= new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onTimerCalendarLogicDataMessage);
                };


                _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender)
                {
                    syvelinIGui3dEveRowForceTimerProController newForceTimerEvent = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);

                    syvelinIGui3dEveRowDropDownProController component = CloneComponent();
                    component.selectedItem = _comboNode.value;

                    newForceTimerEvent.AddComponent(component);
                    newForceTimerEvent.Update();
                };

                _comboNode.scene.logicDataTunnel.onValueChangeCallback += new syvelin.Eden.SceneGraph.Base.PtrOnValueChangeCallback(onTimerCalendarLogicDataMessage);
                Dictionary<string, string> calendarParameters = new Dictionary<string, string>();
                calendarParameters.Add("get", string.Empty);
                LogicDataTunnelProtocol calendarProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _comboNode.reference, calendarParameters);
                msUtility.logicDataTunnelManager().SendMessage(calendarProtocol);  
            break;
        }

    }
    /// <summary>
    /// Runs on every timer change of the node. It refreshes the timed marker and, while the overlay
    /// is open, its feedback bar. A change from the model goes to Eve. A change from Eve rebuilds
    /// the working timer copy and redraws the overlay's events, so later index lookups see the new
    /// weeks.
    /// </summary>
    private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        _comboGfx.baseItemRow.isTimed = _comboNode.isTimed;
        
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
                _timers = new syvelin.Eden.SceneWeekTimerCollection(sender.GetTimers());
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
    /// Builds a detached icon-style drop-down with the same items and selection as the row; it is
    /// used inside timer summaries and force-timer rows. With the map style every item gets an
    /// empty label and the arrow is hidden; otherwise items get their descriptions. Unlike the
    /// constructor, there is no try around each item.
    /// </summary>
    private syvelinIGui3dEveRowDropDownProController CloneComponent()
    {
        syvelinIGui3dEveRowDropDownProController newComponent = msFactory.CreateDropDown(_comboGfx.baseItemRow.label);
        newComponent.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
        newComponent.Update();
        for (int i = 0; i < _comboNode.descriptions.Count; i++)
        {
            Texture2D icon = _m_resources.GetTexture2D(_comboNode.icons[i].srcId);
            Color32 color;
            if (_comboNode.icons[i].enableColors)
            {
                color = new Color32(_comboNode.icons[i].color.r, _comboNode.icons[i].color.g, _comboNode.icons[i].color.b, _comboNode.icons[i].color.a);
            }
            else
            {
                color = Color.white;
            }
            if (_comboNode.scene.isGuiMapStyle)
            {
                newComponent.DisableDropDownArrow(true);
                newComponent.AddItem(string.Empty, color, icon, msUtility.textureTransform(_comboNode.icons[i].textureTransform.size, _comboNode.icons[i].textureTransform.offset));
            }
            else
            {
                newComponent.AddItem(_comboNode.descriptions[i], color, icon, msUtility.textureTransform(_comboNode.icons[i].textureTransform.size, _comboNode.icons[i].textureTransform.offset));
            }
        }
        // Shown without background, so it blends into the row that hosts it.
        newComponent.baseItemRow.withoutBackground = true;
        newComponent.selectedItem = _comboGfx.selectedItem;
        newComponent.Update();
        return newComponent;
    }

    /// <summary>
    /// Handles a global edit-mode change; it also runs once from the constructor. The confirm bar
    /// is hidden first and only Favorites can turn it back on. Info, Normal and Recording switch
    /// timer mode off, and the editing modes switch it on. A mode with no case leaves isTimerMode
    /// as it was.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        if (_comboGfx != null)
        {
            _comboGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
                if (_comboGfx != null)
                {
                    _comboGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_comboGfx != null)
                {
                    _comboGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_comboGfx != null)
                {
                    _comboGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_comboGfx != null)
                {
                    _comboGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_comboGfx != null)
                {
                    _comboGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // Shows the confirm bar when the current favorite list already holds an
                        // entry with this node's reference.
                        _comboGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _comboNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// True only while the row, the client and the node are all set, that is, before Destroy.
    /// </summary>
    private bool isValid()
    {
        return _comboGfx != null && _eve != null && _comboNode != null;
    }

    /// <summary>
    /// Handles a "days_get" reply for the timer overlay. The tunnel is shared by the whole scene,
    /// so only Eve-originated Timer responses carrying this combo's reference and that key are
    /// used; other messages are ignored.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (eChanger != syvelin.Eden.SceneGraph.EChanger.Eve) { return; }

        LogicDataTunnelProtocol messageProtocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());                
        if (messageProtocol != null &&
            messageProtocol.componentReference == _comboNode.reference &&
            messageProtocol.plugin == ELogicDataTunnelPluginType.Timer &&
            messageProtocol.command == ELogicDataTunnelCommandType.Response &&
            messageProtocol.parameters.ContainsKey("days_get"))
        {
            DateTime[] numbers = new DateTime[] { };
            // The payload is base64 text holding a JSON array of date strings. An empty result
            // leaves the calendar untouched.
            string j = LogicDataTunnelProtocol.DecodeBase64(messageProtocol.parameters["days_get"]);
            if (!string.IsNullOrEmpty(j))
            {
                List<object> objs = syvelin.syvelinJson.ParseAsArray(j);
                if (objs != null){
                    // The array grows by one slot per entry, so ["a","b"] gives two dates. Text
                    // that fails invariant-culture parsing leaves DateTime.MinValue in its slot.
                    foreach(string d in objs){
                        Array.Resize(ref numbers, numbers.Length + 1);
                        DateTime.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.None, out numbers[numbers.Length - 1]);    
                    }
                }
                // The dates are applied only if the overlay is still open; the reply may arrive
                // after it was closed.
                if (_timerGfx != null)
                {
                    _timerGfx.selectedDateInCalendar = numbers;
                }

                syvelin.Console.WriteLine("TIMER DAYS ARRIVED");                
            }
        }
    }

    /// <summary>
    /// Handles a ForceTimer "get" reply for this combo. The decoded JSON becomes rows that replace
    /// the overlay's current list; each row gets a drop-down preset to the row's value. A value
    /// that is not a number from 0 to 255 makes byte.Parse throw.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (eChanger != syvelin.Eden.SceneGraph.EChanger.Eve) { return; }

        LogicDataTunnelProtocol messageProtocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());       
        if (messageProtocol != null &&
            messageProtocol.componentReference == _comboNode.reference &&
            messageProtocol.plugin == ELogicDataTunnelPluginType.ForceTimer &&
            messageProtocol.command == ELogicDataTunnelCommandType.Response &&
            messageProtocol.parameters.ContainsKey("get"))
        {
            string j = LogicDataTunnelProtocol.DecodeBase64(messageProtocol.parameters["get"]);
            List<ForceTimerModel> d = ForceTimerModel.FromJSON(j);
            syvelin.Console.WriteLine("DATA ARRIVED");                
            
            if (_forceTimerGfx != null)
            {
                _forceTimerGfx.removeAllItemToList();
                foreach (ForceTimerModel item in d)
                {
                    syvelinIGui3dEveRowForceTimerProController newForceTimerEvent = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowDropDownProController newDropDown = CloneComponent();
                    byte ri = byte.Parse(item.Value);
                    newDropDown.selectedItem = ri;
                    newDropDown.Update();
                    newForceTimerEvent.startDateTime = item.StartDate;
                    newForceTimerEvent.endDateTime = item.EndDate;
                    newForceTimerEvent.uiStyle = EForceTimerRowStyle.StartEndDate;
                    newForceTimerEvent.AddComponent(newDropDown);                                        
                    newForceTimerEvent.Update();
                }
            }            
        }
    }

    /// <summary>
    /// Same as the ForceTimer handler but for TimerCalendar replies. Rows are added in StartEndDate
    /// style and then switched to StartDate, matching rows created by the TimerCalendar add action.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (eChanger != syvelin.Eden.SceneGraph.EChanger.Eve) { return; }

        LogicDataTunnelProtocol messageProtocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
        if (messageProtocol != null &&
            messageProtocol.componentReference == _comboNode.reference &&
            messageProtocol.plugin == ELogicDataTunnelPluginType.TimerCalendar &&
            messageProtocol.command == ELogicDataTunnelCommandType.Response &&
            messageProtocol.parameters.ContainsKey("get"))
        {
            string j = LogicDataTunnelProtocol.DecodeBase64(messageProtocol.parameters["get"]);
            List<ForceTimerModel> d = ForceTimerModel.FromJSON(j);
            syvelin.Console.WriteLine("DATA ARRIVED");

            if (_forceTimerGfx != null)
            {
                _forceTimerGfx.removeAllItemToList();
                foreach (ForceTimerModel item in d)
                {
                    syvelinIGui3dEveRowForceTimerProController newForceTimerEvent = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowDropDownProController newDropDown = CloneComponent();
                    byte ri = byte.Parse(item.Value);
                    newDropDown.selectedItem = ri;
                    newDropDown.Update();
                    newForceTimerEvent.startDateTime = item.StartDate;
                    newForceTimerEvent.endDateTime = item.EndDate;
                    newForceTimerEvent.uiStyle = EForceTimerRowStyle.StartDate;
                    newForceTimerEvent.AddComponent(newDropDown);
                    newForceTimerEvent.Update();
                }
            }
        }
    }
}
