/*
 * Bridges one RGB light node in the scene graph and its on-screen row, so that changes on either
 * side reach the other. The constructor binds the row's switch, colour pop-up and brightness
 * events to the node. It also binds the node's value, timer and GUI-behaviour callbacks back to
 * the row. Values changed locally (EChanger.Model) are pushed through _eve, while values arriving
 * from it (EChanger.Eve) redraw the row and any open pop-up. Clicking the row opens a weekly
 * timer, force-timer or timer-calendar editor, marks a favourite, or opens UI editing, depending
 * on msUtility.editMode. The timer and calendar editors exchange data through the scene's logic
 * data tunnel as request/response messages. Destroy must be called to detach every handler this
 * class attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using syvelin.Unity.Gui;
using UnityEngine;

/// <summary>
/// Holds the node, the row and any open editors as fields, so that Destroy and the callbacks can
/// reach them. isValid reports false once Destroy has nulled the node, the row or _eve.
/// </summary>
public class rgbLightMVController : IBaseMVController {
    /// <summary>
    /// The model node being shown; every outgoing message uses its reference as the component
    /// reference.
    /// </summary>
    private syvelin.Eden.SceneGraph.RGBLight _rgbLightNode;
    /// <summary>
    /// Receives locally made node values and timers through DispatchNodeValue and DispatchTimer.
    /// </summary>
    private syvelin.Eden.IEveClientController _eve;
    /// <summary>
    /// The list row this controller drives; it also serves as the template that CloneComponent
    /// copies.
    /// </summary>
    private syvelinIGui3dEveRowRGBProController _rgbLightGfx;
    /// <summary>
    /// The colour picker shown inside the pop-up; it is non-null only while the pop-up is open.
    /// </summary>
    syvelinIGui3dEveRGBProController rgbPopUp;

    /// <summary>
    /// When true, the pop-up is placed at z -2 instead of -1, and closing it does not hide the
    /// pop-up layer.
    /// </summary>
    private bool _isListViewCmp;
    /// <summary>
    /// The pop-up frame opened from the row's colour button; it is set to null on close, on scene
    /// reload and in Destroy.
    /// </summary>
    private syvelinIGui3dEvePopUpProController _popupGfx;
    /// <summary>
    /// An optional icon that is copied onto the pop-up header; when it is null the header keeps its
    /// default icon.
    /// </summary>
    private syvelin.Eden.SceneGraph.Icon _iconPopUp;

    /// <summary>
    /// The weekly timer editor opened in Timer edit mode; it is non-null only while that screen
    /// exists.
    /// </summary>
    private syvelinIGui3dEveTimerProController _timerGfx;
    /// <summary>
    /// Serves both the force-timer and the timer-calendar editors; only one of them can use this
    /// field at a time.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx;
    /// <summary>
    /// A working copy of the node's weekly timers. The timer editor callbacks look entries up in it
    /// by sender.currentTimer, and an Eve timer change replaces it.
    /// </summary>
    syvelin.Eden.SceneWeekTimerCollection  timers;
    /// <summary>
    /// Optional. The Favorites and EditUI actions and the favourite check in onChangeEditMode use
    /// it only when it is non-null.
    /// </summary>
    msSceneController _msSceneController;
    
    /// <summary>
    /// When the node, the row or the resources are null, only the edit-mode hook and the reload
    /// hook are installed, and the row gets no bindings.
    /// </summary>
    public rgbLightMVController(RGBLight rgbLightNode, IEveClientController eve, syvelinIGui3dEveRowRGBProController rgbLightGfx, ResourcesManager m_resources, Icon iconPopUp, bool isListViewCmp = false, msSceneController msSceneController = null) {
        this._rgbLightNode = rgbLightNode;
        this._eve = eve;
        this._rgbLightGfx = rgbLightGfx;
        this._iconPopUp = iconPopUp;
        _msSceneController = msSceneController;
        this._isListViewCmp = isListViewCmp;

        // Applies the current mode first, so the row starts in the right timer or confirm state
        // before any later mode change arrives.
        onChangeEditMode(msUtility.editMode);
        // Subscribes to a static event, so Destroy has to remove this handler again, or the
        // controller stays reachable from it.
        msUtility.onChangeEditMode += onChangeEditMode;

        // A scene reload destroys any open pop-up's game object and drops the reference to it.
        // This does not run onClosePopUp, so the preset callbacks and rgbPopUp are left as they
        // are.
        global::msSceneController.onReloadScene += () => {
            if (_popupGfx != null) {
                UnityEngine.Object.Destroy(_popupGfx.item.gameObject);
            }
            _popupGfx = null;

        };

        // All the row wiring below needs these three objects; m_resources is needed later, when
        // the pop-up icon texture is loaded.
        if (this._rgbLightNode != null && this._rgbLightGfx != null && m_resources != null) {
            
            this._rgbLightGfx.baseItemRow.boldText = this._rgbLightNode.boldText;
            
            this._rgbLightGfx.text.text = this._rgbLightNode.name;
            // The node stores colour as a packed uint, and ColorFromUint32 unpacks it for the row.
            this._rgbLightGfx.setColor((Color32)syvelinMathUtility.ColorFromUint32(this._rgbLightNode.value),true);
            
            // virtualPower is a separate switch node. When it exists, the row switch mirrors its
            // value: 0 means off and any other value means on.
            if (this._rgbLightNode.virtualPower != null) {
                this._rgbLightNode.virtualPower.onValueChangeCallback += this.onSwitchColorChange;
                if (this._rgbLightNode.virtualPower.value == 0) {
                    this._rgbLightGfx.SetSwitchState(false);
                }else {
                    this._rgbLightGfx.SetSwitchState(true);
                }
            }

            // Routes a user toggle of the switch. Without a virtualPower node it sends a tunnel
            // request with "switchValue" set to the bool text ("True" or "False"). With a
            // virtualPower node it writes 1 or 0 to that node instead.
            this._rgbLightGfx.onSwitchChangeValue += delegate(syvelinIGui3dEveRowRGBProController sender) {
                if (this._rgbLightNode.virtualPower == null) {
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    args.Add("switchValue",sender.SwitchValue.ToString());
                    // The request is addressed from this instance to the EVE logic and tagged with
                    // the node's reference, so the receiving side can tell which light it is for.
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.RGBLight,ELogicDataTunnelCommandType.Request,msUtility.InstanceID(),LogicDataTunnelProtocol.EVELogicID,this._rgbLightNode.reference,args);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                }else {
                    if (sender.SwitchValue) {
                        this._rgbLightNode.virtualPower.SetValue(1);
                    }else {
                        this._rgbLightNode.virtualPower.SetValue(0);
                    }
                }            
            };
           
            // Builds the colour pop-up from scratch on every click: the frame, the optional icon,
            // the colour picker, the preset swatches and their callbacks. Then it shows the pop-up
            // on the pop-up layer.
            this._rgbLightGfx.onColorPopUpClick += delegate(syvelinIGui3dEveRowRGBProController sender) {
                // Clearing this flag makes the row's brightness handler ignore changes while the
                // pop-up is open.
                popUpisClose = false;
                _popupGfx = msFactory.CreatePopUp();
                
                if (_iconPopUp != null) {
                    _popupGfx.iconTexture = m_resources.GetTexture2D(_iconPopUp.srcId);
                    // When enableColors is false the icon is drawn untinted (white); otherwise it
                    // is tinted with the icon's RGBA.
                    if (_iconPopUp.enableColors) {
                        _popupGfx.iconColor = new Color32(_iconPopUp.color.r, _iconPopUp.color.g, _iconPopUp.color.b, _iconPopUp.color.a);
                    }else {
                        _popupGfx.iconColor = UnityEngine.Color.white;
                    }

                    // offset and size are read as two-element arrays: [0] for x and [1] for y.
                    _popupGfx.iconTextureOffset = new Vector2(_iconPopUp.textureTransform.offset[0], _iconPopUp.textureTransform.offset[1]);
                    _popupGfx.iconTextureSize = new Vector2(_iconPopUp.textureTransform.size[0], _iconPopUp.textureTransform.size[1]);
                }
                
                _popupGfx.title = this._rgbLightNode.name;
                // Only z changes; -2 for a list-view component and -1 otherwise, keeping x and y.
                _popupGfx.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y, (isListViewCmp ? -2 : -1));
                
                
                
                rgbPopUp = msFactory.CreateColor(_popupGfx.title);
                // The picker is one row height shorter than the frame. For example, a frame 400
                // high with a row height of 40 gives a picker 360 high.
                rgbPopUp.item.size = new Vector3(_popupGfx.item.size.x, _popupGfx.item.size.y - msUtility.CalculateHeightRow(0f), 0f);
                // Placed one row height below the frame's origin and 0.001 lower in z than the
                // frame, which keeps the two from sharing a depth.
                rgbPopUp.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0f), _popupGfx.item.transform.localPosition.z - 0.001f);


                _popupGfx.list.AddItem(rgbPopUp, null);
             
                // The brightness control is enabled only for map-style scenes, and it then starts
                // at the row's current brightness.
                if (_rgbLightNode.scene.isGuiMapStyle) {
                    rgbPopUp.SetBrightness(_rgbLightGfx.Brightness());
                    rgbPopUp.withBrightness = true;

                }else {
                    rgbPopUp.withBrightness = false;
                }
                rgbPopUp.SetColor(syvelinMathUtility.ColorFromUint32(_rgbLightNode.value));
                
                // A shared reference to the scene's preset list. The close handler and the preset
                // callbacks below both use this list, not a copy of it.
                List<ColorPreset> presets = _rgbLightNode.scene.colorPresets;
                
                // On close, this handler clears every preset's onValueChangeCallback. It assigns
                // null, so it removes every subscriber and not only the one added here. It then
                // marks the pop-up closed and drops both pop-up references.
                _popupGfx.onClosePopUp =
                    delegate(syvelinIGui3dEvePopUpProController sender_popup)
                    {
                        // A list-view component leaves the pop-up layer as it is when its pop-up
                        // closes.
                        if (!isListViewCmp) {

                            syvelin.Unity.Gui.System.HideLayerPopUp();
                        }
                        foreach (ColorPreset preset in presets) {
                            preset.onValueChangeCallback = null;
                        }

                        rgbPopUp = null;
                        popUpisClose = true;
                        _popupGfx = null;
                    };
                
                
                // Swatch slots are filled in list order, so slot i always shows presets[i].
                int i=0;
                foreach (ColorPreset preset in presets) {
                    rgbPopUp.SetPresetColor(i, syvelinMathUtility.ColorFromUint32(preset.value));
                    i++;
                }

                // When the user edits a preset swatch, the chosen colour keeps its hue and
                // saturation. Its brightness is replaced by the swatch button's shadeAlpha, and
                // the result is packed and written into presets[id].
                rgbPopUp.onColorPresetChangeCallback += delegate(syvelinIGui3dEveRGBProController senderss, int id, Color color) {
                    HSBColor altered_Color = new HSBColor(color);
                    altered_Color.b =  senderss.GetPresetButton(id).shadeAlpha; 
                    Color newColor = altered_Color.ToColor();

                    // presets[id] is indexed by the swatch id, which relies on the swatches having
                    // been filled in list order above.
                    presets[id].SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(newColor)));
                };
                // Releasing the mouse on the picker writes the picked colour to the node. Alpha is
                // cleared to 0 before packing, as on the brightness path.
                rgbPopUp.onMouseUpCallback += delegate(syvelinIGui3dEveRGBProController sendersss, Color color) {
                    _rgbLightNode.SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(new Color(color.r, color.g, color.b, 0f))));
                };
                // Clicking a preset swatch applies that swatch's colour to the light in the same
                // way as a mouse release on the picker.
                rgbPopUp.onColorPresetClickCallback += delegate(syvelinIGui3dEveRGBProController senderss, int id, Color color) {
                    _rgbLightNode.SetValue(syvelinMathUtility.ColorUint32FromColor(msUtility.colorToColor32(new Color(color.r, color.g, color.b, 0f))));
                };
                
                // Hooks a callback onto each of presets[0] through presets[11]. The close handler,
                // the reload of a new pop-up and Destroy remove these by assigning null.
                for (int k = 0; k < 12; k++) {
                    presets[k].onValueChangeCallback += delegate(syvelin.Eden.SceneGraph.Base senders, EChanger eChanger) {

                        // A locally changed preset is sent out through _eve. A preset changed from
                        // the Eve side is redrawn in its swatch.
                        switch (eChanger) {
                            case EChanger.Model:
                                _eve.DispatchNodeValue(senders);
                                break;
                            case EChanger.Eve:
                                
                                // The swatch index is looked up again in the scene's list, and
                                // nothing is redrawn when the preset is not in the list (index
                                // -1).
                                ColorPreset p= (senders as ColorPreset);
                                if (p != null) {

                                    int index = senders.scene.colorPresets.IndexOf(p);
                                    if (index >= 0) {
                                        rgbPopUp.SetPresetColor(index, syvelinMathUtility.ColorFromUint32(p.value));
                                    }
                                }
                                break;
                        }
                    };
                }
             
                // Refreshes the picker after all swatches and colours have been set, and before
                // the pop-up is shown.
                rgbPopUp.Update();
                syvelin.Unity.Gui.System.ShowLayerPopUp(_popupGfx);
            
            };
            
            // Row brightness changes are written to the node only while no pop-up is open; while
            // one is open, the picker drives the colour instead.
            this._rgbLightGfx.onBrightnessValueChange += delegate(syvelinIGui3dEveRowRGBProController senderBr) {

                if (popUpisClose) {
                    Color32 colorBr = senderBr.getBrightness();
                    // Alpha is forced to 0 before packing, the same as for picker colours, so both
                    // paths store the colour the same way.
                    colorBr.a = 0;
                    _rgbLightNode.SetValue(syvelinMathUtility.ColorUint32FromColor(colorBr));
                }
            };
           
            // A row click is handled by onBuildOptions, whose action depends on the global edit
            // mode at the time of the click.
            this._rgbLightGfx.onClickComponentCallback += this.onBuildOptions;
            _rgbLightGfx.baseItemRow.isTimed = _rgbLightNode.isTimed;
                            
            // These three subscriptions are removed again in Destroy; they must be kept matched
            // with it.
            this._rgbLightNode.onTimerChangeCallback += this.onTimerChange;
            this._rgbLightNode.onGuiBehaviourChangeCallback += this.onGuiBehaviourChangeCallback;
            this._rgbLightNode.onValueChangeCallback += this.onValueChangeCallback; 
            // Runs after onGuiBehaviourChangeCallback is attached, so any behaviour change it
            // raises reaches the row.
            this._rgbLightNode.ComputeGuiBehaviour();
        }
    }

    public RGBLight RGBLightNode {
        get { return _rgbLightNode; }
    }

    public IEveClientController Eve {
        get { return _eve; }
    }

    public syvelinIGui3dEveRowRGBProController RGBLightGfx {
        get { return _rgbLightGfx; }
    }

    public syvelinIGui3dBaseController baseGfx {
        get { return _rgbLightGfx; }
    }

    /// <summary>
    /// Falls back to "-1" once Destroy has nulled the node, or when no node was given.
    /// </summary>
    public string referenceID {
        get {
            if (_rgbLightNode != null) {
                return _rgbLightNode.reference;
            }else {
                return "-1";
            }
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase {
        get { return _rgbLightNode; }
    }
    
    /// <summary>
    /// Detaches from the static edit-mode event, the node, the power node and the presets. It
    /// destroys any timer or force-timer screens and closes the pop-up, then nulls the core
    /// references so that isValid fails from then on.
    /// </summary>
    public void Destroy() {
        // Must come before the node is nulled, because onChangeEditMode reads
        // _rgbLightNode.reference in Favorites mode.
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (this._rgbLightNode != null) {

            this._rgbLightNode.onValueChangeCallback -= this.onValueChangeCallback;
            this._rgbLightNode.onGuiBehaviourChangeCallback -= this.onGuiBehaviourChangeCallback;
            this._rgbLightNode.onTimerChangeCallback -= this.onTimerChange;
           
            // virtualPower was subscribed only when it existed, so it is unsubscribed under the
            // same condition.
            if (_rgbLightNode.virtualPower != null) {

                this._rgbLightNode.virtualPower.onValueChangeCallback -= this.onSwitchColorChange;
            }


            // Assigns null to every preset's callback, which drops the handlers added by an open
            // pop-up.
            if (this._rgbLightNode.scene != null && this._rgbLightNode.scene.colorPresets != null) {
                foreach (ColorPreset preset in _rgbLightNode.scene.colorPresets) {
                    preset.onValueChangeCallback = null;
                }
            }
            
        }
     

        // The tunnel handlers are removed here as well as by the screens' back buttons, because
        // Destroy can run while a screen is still open.
        if (_timerGfx != null) {
            _rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            UnityEngine.Object.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

        // _forceTimerGfx may belong to either the force-timer or the calendar editor, so both
        // tunnel handlers are removed. Removing a handler that was never added does nothing.
        if (_forceTimerGfx != null) {
            
            _rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            UnityEngine.Object.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }

        // onClosePopUp is cleared before ClosePopUp, so the close handler does not run during
        // teardown; the same clean-up is done just below.
        if (_popupGfx != null) {
            _popupGfx.onClosePopUp = null;
            _popupGfx.ClosePopUp();
            _popupGfx = null;

        }

        // Resets the pop-up state here, because the close handler was skipped above.
        rgbPopUp = null;
        popUpisClose = true;
        _eve = null;
        _rgbLightNode = null;
        _rgbLightGfx = null;
    }

    /// <summary>
    /// True while no colour pop-up is open. The brightness handler reads it, and opening, closing
    /// and Destroy set it.
    /// </summary>
    private bool popUpisClose = true;
    /// <summary>
    /// Called each frame or update pass to refresh the row, the picker and the pop-up; each one is
    /// skipped when it does not exist.
    /// </summary>
    public void UpdatePresentation() {
        if (this._rgbLightGfx != null) {
            this._rgbLightGfx.Update();
        }

        if (rgbPopUp != null) {
            rgbPopUp.Update();
        }

        if (_popupGfx != null) {
            _popupGfx.Update();

        }
    }

    #region Callbacks

    /// <summary>
    /// Copies the node's hide and disable flags onto the row.
    /// </summary>
    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender) {
        this._rgbLightGfx.IsHide = sender.isHide;
        this._rgbLightGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes go to _eve with the feedback bar shown, because the light is waiting for a
    /// reply. Eve changes set the bar from isWaitingResponse and redraw the row and any open picker
    /// with the new colour.
    /// </summary>
    private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger) {
        // Handles callbacks that arrive after Destroy has nulled the fields.
        if (!this.isValid()) {
            return;
        }

        RGBLight light = (sender as RGBLight);



        switch (eChanger) {
            case EChanger.Model:
                this._eve.DispatchNodeValue(sender);
                this._rgbLightGfx.isFeedbackBarVisible = true;
                break;

            case EChanger.Eve:

                // Assumes the sender is an RGBLight; light is null for any other node type.
                this._rgbLightGfx.isFeedbackBarVisible = light.isWaitingResponse;
                this._rgbLightGfx.setColor((Color32)syvelinMathUtility.ColorFromUint32(light.value),true);
                if (this.rgbPopUp != null) {
                    rgbPopUp.SetColor(syvelinMathUtility.ColorFromUint32(light.value));
                }
                break;
        }
    }

    #endregion


    /// <summary>
    /// Handles a row click according to msUtility.editMode. Timer opens the weekly timer editor,
    /// Favorites adds the node to the current favourite node, EditUI opens the UI editor, and
    /// ForceTimer and TimerCalendar open the shared force-timer screen. Any other mode does
    /// nothing.
    /// </summary>
    private void onBuildOptions() {
        switch (msUtility.editMode) {
            case EEditMode.Timer:
              
           
                // Takes a fresh working copy of the node's timers each time the editor opens;
                // every edit callback below reads from it.
                this.timers = new SceneWeekTimerCollection(this._rgbLightNode.GetTimers());
                // The screen name is "_timer_" followed by the row label.
                this._timerGfx = msFactory.CreateTimer("_timer_" + this._rgbLightGfx.baseItemRow.label);
                // Fills the whole app area, and is resized and realigned again whenever the screen
                // changes.
                this._timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                this._timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                this._timerGfx.item.transform.localPosition = new Vector3(this._timerGfx.item.transform.localPosition.x, this._timerGfx.item.transform.localPosition.y, -1f);
                // Keeps the editor full screen at z -1 after a screen change, because the size and
                // alignment are reset by this handler.
                this._timerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
                    this._timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    this._timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    this._timerGfx.item.transform.localPosition = new Vector3(this._timerGfx.item.transform.localPosition.x, this._timerGfx.item.transform.localPosition.y, -1f);
                };
                // Follows the layer and transparency changes of the owning object, so the editor
                // renders with it.
                this._timerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer){
                    this._timerGfx.item.layer = Obj.layer;
                };
                this._timerGfx.item.onTransparencyCallback += delegate(float transparency) {
                    this._timerGfx.item.transparency = transparency;
                };
                // Starts on the same render layer as the row.
                this._timerGfx.item.layer = _rgbLightGfx.item.layer;
                this._timerGfx.label = this._rgbLightGfx.baseItemRow.label;

                // Adds one tab per weekly timer name; tab indices match the indices used by
                // GetTimerWeekByIndex.
                String[] timerNames = this._rgbLightNode.GetTimers().GetAllTimersWeekNames();
                foreach (string name in timerNames)
                {
                    this._timerGfx.AddTimer(name);
                }

                // Selects the first timer. The callbacks below treat currentTimer -1 as "no timer
                // selected" and then do nothing.
                this._timerGfx.currentTimer = 0;



                // Fills the events for the selected day mask. Each event gets a summary entry,
                // with the event itself stored as that entry's user data, and an RGB row clone
                // showing the event's colour together with the scene presets.
                syvelinGui3dEveTimerProControllerEvent _updateDays = delegate(syvelinIGui3dEveTimerProController sender) {
                    // With no timer selected (-1), no events are listed.
                    if (sender.currentTimer > -1) {
                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);
                        // The day mask is cast to byte, so only its low 8 bits are used in the
                        // lookup.
                        List<SceneWeekTimer.Event> events = item.GetEventsByDaysMask((byte) sender.currentDayMask);
                        for (int index = 0; index < events.Count; ++index) {
                            SceneWeekTimer.Event _event = events[index];

                            // The last argument is true when bit 128 of daysMask is clear and
                            // false when it is set. For example, a mask of 129 gives false and a
                            // mask of 1 gives true.
                            syvelinIGui3dEveEventSummaryProController summary = sender.AddEvent(_event.daysMask, _event.hour, _event.minutes, (_event.daysMask & 128) == 128 ? false : true);
                            sender.SetEventUserData(summary, _event);

                            // Each event gets its own clone of the row; the clone's colour is then
                            // set from the event's stored value.
                            syvelinIGui3dEveRowRGBProController compSummary = CloneComponent();
                            
                            // The event value is stored as decimal text of a packed colour, and
                            // uint.Parse turns it back into the uint that ColorFromUint32 takes.
                            Debug.Log("Get : "+ _event.value);

                            compSummary.setColor(
                                (Color32) syvelinMathUtility.ColorFromUint32(uint.Parse(_event.value)),
                                true);
                            // The preset colours are read fresh for every event, so each summary
                            // shows the scene's presets as they are at that moment.
                            List<Color32> presets = new List<Color32>();
                            foreach (ColorPreset p in  this._rgbLightNode.scene.colorPresets) {
                                presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(p.value)));
                            }
                            summary.AddComponent(compSummary,presets,_rgbLightNode.name);
                            
                            summary.Update();
                        }
                    }
                };
                
                // The same filler runs both when a day is selected and when the day's list is
                // rebuilt.
                this._timerGfx.onDayCallback += _updateDays;
                this._timerGfx.onDayRebuildCallback += _updateDays;

                // Creates a model event for a summary the user has just added, at the summary's
                // hour and minute with seconds 0 and value "0". It links the event to the summary
                // and pushes the changed timer to the node.
                this._timerGfx.onCreateEventSummary += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                    if (sender.currentTimer > -1) {
                        byte bDays = (byte) summary.maskDays;
                        // Bit 128 is set when the summary is not disabled. For example, maskDays 3
                        // gives 131 when enabled and 3 when disabled.
                        bDays = (byte) (bDays | (summary.disable ? 0 : 128));
                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);
                        
                        
                        SceneWeekTimer.Event _event =  item.AddEvent(summary.hours, summary.minutes, 0, bDays, "0");
                        
                        // Storing the event on the summary lets the later remove and edit handlers
                        // find the exact event object again.
                        sender.SetEventUserData(summary,_event);
                     
                        
                        // SetTimer pushes the whole changed week timer to the node, not just the
                        // one event.
                        this._rgbLightNode.SetTimer(item);
                    }

                };


                // Deletes the summary's linked event from the selected timer. When the summary has
                // no linked event, nothing is sent.
                this._timerGfx.onEventRemoveCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                    if (sender.currentTimer > -1) {
                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event _event =   (SceneWeekTimer.Event) sender.GetEventUserData(summary);
                        if (_event != null) {
                            item.RemoveEvent(_event);
                            this._rgbLightNode.SetTimer(item);
                        }
                    }
                };

                // Applies an edited time and day mask by removing the old event and adding a new
                // one that keeps the old value. It then re-links the summary and pushes the timer.
                this._timerGfx.onEventEditCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {
                    if (sender.currentTimer > -1) {
                        
                        // The day mask comes from the edit form, while the enabled bit comes from
                        // the summary's disable flag. For example, an edit mask of 5 that is
                        // enabled becomes 133.
                        int maskDays = edit.maskDays;
                        if (summary.disable) {
                            maskDays &= ~128;
                        }
                        else {
                            maskDays |= 128;
                        }
                        

                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event _originalEvent = (SceneWeekTimer.Event) sender.GetEventUserData(summary);

                        if (_originalEvent != null) {
                            // Taken before RemoveEvent, so the colour value survives the
                            // remove-and-add.
                            string value = _originalEvent.value;
                            item.RemoveEvent(_originalEvent);
                            SceneWeekTimer.Event _event = item.AddEvent(edit.hours, edit.minutes, 0, (byte) maskDays, value);
                            // Re-linking is needed; otherwise the summary would still point at the
                            // removed event and later edits would find nothing.
                            sender.SetEventUserData(summary,_event);
                            this._rgbLightNode.SetTimer(item);
                        }
                    }
                };

                // Changes only an event's value. It keeps the original hour, minute and day mask
                // (including bit 128), and takes the new value from summary.GetValue().
                this._timerGfx.onEventEditValueCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                    if (sender.currentTimer > -1) {
                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);

                        SceneWeekTimer.Event _originalEvent = (SceneWeekTimer.Event) sender.GetEventUserData(summary);
                        if (_originalEvent != null) {
                            byte _hour = _originalEvent.hour;
                            byte _minute = _originalEvent.minutes;
                            byte _days = _originalEvent.daysMask;
                            // Hour, minute and day mask are read before the event is removed.
                            item.RemoveEvent(_originalEvent);
                            string value = summary.GetValue();
                            Debug.Log("Save: "+value);
                            SceneWeekTimer.Event _event = item.AddEvent(_hour, _minute, 0, _days,value);
                            sender.SetEventUserData(summary,_event);
                            // Only this handler checks the node for null before pushing the timer.
                            if (this._rgbLightNode != null) {
                                this._rgbLightNode.SetTimer(item);
                            }
                        }
                    }

                };

                // Toggles an event on or off. The event is rebuilt with bit 128 set or cleared
                // from summary.disable, using the summary's own hour, minute and day mask and
                // keeping the old value.
                this._timerGfx.onEventStateCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {
                    if (sender.currentTimer > -1) {
                        
                        // For example, maskDays 3 with disable false becomes 131, and maskDays 131
                        // with disable true becomes 3.
                        int maskDays = summary.maskDays;
                        if (summary.disable) {
                            maskDays &= ~128;
                        }
                        else {
                            maskDays |= 128;
                        }
                        

                        SceneWeekTimer item = this.timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event _originalEvent = (SceneWeekTimer.Event) sender.GetEventUserData(summary);

                        if (_originalEvent != null) {
                            string value = _originalEvent.value;
                            item.RemoveEvent(_originalEvent);

                            SceneWeekTimer.Event _event = item.AddEvent(summary.hours, summary.minutes, 0, (byte) maskDays, value);
                            sender.SetEventUserData(summary,_event);
                            this._rgbLightNode.SetTimer(item);
                        }
                    }
                };


                // Leaving the editor detaches the calendar-days tunnel handler and destroys the
                // screen. Assigning with = replaces any earlier back handler.
                this._timerGfx.onBackCallback = delegate(syvelinIGui3dEveTimerProController sender) {
                    this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= this.onCalendarDaysLogicDataMessage;
                    UnityEngine.Object.Destroy(this._timerGfx.item.gameObject);
                    this._timerGfx = null;
                };

                // Sends the selected calendar dates as a JSON-style array in the "days_set"
                // argument. Each date is quoted and formatted with the invariant culture.
                this._timerGfx.onCalendarDaysChangeCallback += delegate(syvelinIGui3dEveTimerProController sender) {
                    DateTime[] dates = sender.selectedDateInCalendar;
                    // Worked example: two dates give "[\"d1\",\"d2\"," after the loop. The
                    // trailing comma is then cut, giving "[\"d1\",\"d2\"]". No dates give "[]".
                    String args = "[";
                    foreach (DateTime date in dates) {
                      
                      
                        args += "\"" + date.ToString(System.Globalization.CultureInfo.InvariantCulture)+ "\",";
                    }
                    // The trailing comma is trimmed only when at least one date was written, so an
                    // empty selection stays "[".
                    if (dates != null && dates.Length > 0) {
                        args = args.Substring(0, args.Length - 1);
                    }
                    args += "]";
                   
                     Dictionary<string, string> _args = new Dictionary<string, string>();
                    _args.Add("days_set", args);

                    LogicDataTunnelProtocol _protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, _args);
                    msUtility.logicDataTunnelManager().SendMessage(_protocol);
                };

                // One shared event-edit form for the timer editor. Its back and delete buttons
                // only hide the form, and the timer editor takes it through SetEventController.
                syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
                oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders) {
                    oEventGfx.item.Show(false, true, 0f, true);
                };
                oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders) {
                    oEventGfx.item.Show(false, true, 0f, true);
                };
                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                // Sits 0.1 lower in z than the timer screen, and keeps that offset after each
                // screen change.
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, this._timerGfx.item.transform.localPosition.z - 0.1f);
                oEventGfx.item.onScreenChangedCallback = delegate(float w, float h) {
                    oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, this._timerGfx.item.transform.localPosition.z - 0.1f);
                };
                // Starts inactive and is shown only when an event is opened for editing.
                oEventGfx.item.isActive = false;
                this._timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();

                // Selects today, clears any stale events and refills the list before the first
                // draw.
                this._timerGfx.SelectToday();
                this._timerGfx.RemoveAllEvents();
                this._timerGfx.DispatchEvents();
                this._timerGfx.Update();
                
                // The handler is attached before the "days_get" request is sent, so the response
                // cannot arrive before anything is listening for it.
                this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback += this.onCalendarDaysLogicDataMessage;
                Dictionary<string, string> daysArgs = new Dictionary<string, string>();
                daysArgs.Add("days_get", string.Empty);
                LogicDataTunnelProtocol daysProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
                    LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, daysArgs);
                msUtility.logicDataTunnelManager().SendMessage(daysProtocol);
                break;
            // Adds the node to the current favourite node and shows the confirm bar. Without a
            // scene controller nothing happens.
            case EEditMode.Favorites:
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_rgbLightNode);
                _rgbLightGfx.baseItemRow.isConfirmActionBarVisible = true;
                break;
            case EEditMode.EditUI:
                // Creates the UI editor for this row. The editor's only hook is remove, which
                // detaches the node from its parent and refreshes the current node view.
                editUIMVController controller = new editUIMVController(_rgbLightNode,_rgbLightGfx, true);
                controller.onRemoveClicked = delegate(editUIMVController sender) {
                    _rgbLightNode.parent.RemoveChild(this._rgbLightNode);
                    if (_msSceneController != null) {
                        _msSceneController.RefreshCurrentNode();

                    }
                };
                break;
            // The force-timer screen fills the app area at z -1, like the weekly timer. Its rows
            // use the start-and-end-date style.
            case EEditMode.ForceTimer:
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");
                this._forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                this._forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                this._forceTimerGfx.item.transform.localPosition = new Vector3(this._forceTimerGfx.item.transform.localPosition.x, this._forceTimerGfx.item.transform.localPosition.y, -1f);
                this._forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    this._forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    this._forceTimerGfx.item.transform.localPosition = new Vector3(this._forceTimerGfx.item.transform.localPosition.x, this._forceTimerGfx.item.transform.localPosition.y,-1f);
                };
                this._forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer){
                    this._forceTimerGfx.item.layer = Obj.layer;
                };
                this._forceTimerGfx.item.onTransparencyCallback += delegate(float transparency) {
                    this._forceTimerGfx.item.transparency = transparency;
                };

                this._forceTimerGfx.item.layer = _rgbLightGfx.item.layer;
                
                
                
                this._forceTimerGfx.label = this._rgbLightGfx.baseItemRow.label;


                // On back, all rows are collected, stamped with this node's reference, and sent as
                // JSON under "set". The screen is then destroyed and its tunnel handler removed.
                this._forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                    List<ForceTimerModel> models= sender.GetData();
                    // Every model gets this node's reference as its ComponentID before
                    // serialising, whatever it held before.
                    foreach (ForceTimerModel model in models) model.ComponentID = this._rgbLightNode.reference;
                    String models_json = ForceTimerModel.ToJSON(models);
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    args.Add("set", models_json);
                    LogicDataTunnelProtocol protocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, args);
                    msUtility.logicDataTunnelManager().SendMessage(protocol);
                    
                    UnityEngine.Object.Destroy(this._forceTimerGfx.item.gameObject);
                    this._forceTimerGfx = null;
                    this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= this.onForceTimerLogicDataMessage;
                    
                };
                // A new row starts with the light's current colour and the scene presets; the row
                // is not stored in the model until the screen is left.
                this._forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                    
                    syvelinIGui3dEveRowForceTimerProController item = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowRGBProController cloneColorItem =CloneComponent();
                    cloneColorItem.setColor( (Color32) syvelinMathUtility.ColorFromUint32(_rgbLightNode.value),true);

                    List<Color32> presets = new List<Color32>();
                    foreach (ColorPreset p in  this._rgbLightNode.scene.colorPresets) {
                        presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(p.value)));
                    }

                    item.AddComponent(cloneColorItem, presets, _rgbLightNode.name);
                    item.Update();
                    
                };
                // Attached before the "get" request is sent, so the reply that fills the rows is
                // caught.
                this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback += this.onForceTimerLogicDataMessage;
                Dictionary<string, string> fArgs = new Dictionary<string, string>();
                fArgs.Add("get", string.Empty);
                LogicDataTunnelProtocol fProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
                    LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, fArgs);
                msUtility.logicDataTunnelManager().SendMessage(fProtocol);
                break;
            // The same screen and flow as ForceTimer, but it uses the TimerCalendar plugin type
            // and the name "_timerCalendar", and rows added here use the start-date-only style.
            case EEditMode.TimerCalendar:
                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");
                this._forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                this._forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                this._forceTimerGfx.item.transform.localPosition = new Vector3(this._forceTimerGfx.item.transform.localPosition.x, this._forceTimerGfx.item.transform.localPosition.y, -1f);
                this._forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    this._forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    this._forceTimerGfx.item.transform.localPosition = new Vector3(this._forceTimerGfx.item.transform.localPosition.x, this._forceTimerGfx.item.transform.localPosition.y,-1f);
                };
                this._forceTimerGfx.item.onLayerChangedCallback += delegate (GameObject Obj, int previousLayer){
                    this._forceTimerGfx.item.layer = Obj.layer;
                };
                this._forceTimerGfx.item.onTransparencyCallback += delegate(float transparency) {
                    this._forceTimerGfx.item.transparency = transparency;
                };

                this._forceTimerGfx.item.layer = _rgbLightGfx.item.layer;
                
                
                
                this._forceTimerGfx.label = this._rgbLightGfx.baseItemRow.label;
                
                // Identical to the force-timer back handler apart from the TimerCalendar plugin
                // type and the handler it removes.
                this._forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                    List<ForceTimerModel> models= sender.GetData();
                    foreach (ForceTimerModel model in models) model.ComponentID = this._rgbLightNode.reference;
                    String models_json = ForceTimerModel.ToJSON(models);
                    Dictionary<string, string> cArgs = new Dictionary<string, string>();
                    cArgs.Add("set", models_json);
                    LogicDataTunnelProtocol cProtocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
                        LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, cArgs);
                    msUtility.logicDataTunnelManager().SendMessage(cProtocol);
                    
                    UnityEngine.Object.Destroy(this._forceTimerGfx.item.gameObject);
                    this._forceTimerGfx = null;
                    this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback -= this.onTimerCalendarLogicDataMessage;

                };
                this._forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {
                    syvelinIGui3dEveRowForceTimerProController item= _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    syvelinIGui3dEveRowRGBProController cloneColorItem =CloneComponent();
                    cloneColorItem.setColor( (Color32) syvelinMathUtility.ColorFromUint32(_rgbLightNode.value),true);

                    List<Color32> presets = new List<Color32>();
                    foreach (ColorPreset p in  this._rgbLightNode.scene.colorPresets) {
                        presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(p.value)));
                    }

                    item.AddComponent(cloneColorItem,presets, _rgbLightNode.name);
                    item.Update();
                };
                // Attached before the request is sent, so the response reaches
                // onTimerCalendarLogicDataMessage.
                this._rgbLightNode.scene.logicDataTunnel.onValueChangeCallback += this.onTimerCalendarLogicDataMessage;
                
                
                Dictionary<string, string> cargs = new Dictionary<string, string>();
                cargs.Add("get", string.Empty);
                LogicDataTunnelProtocol cprotocol = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(),
                    LogicDataTunnelProtocol.EVELogicID, this._rgbLightNode.reference, cargs);
                msUtility.logicDataTunnelManager().SendMessage(cprotocol);
                break;
        }
    }


    /// <summary>
    /// Keeps the row's timed flag and the editor's feedback bar in step with the node. Model
    /// changes are sent to _eve. Eve changes rebuild the working timer copy and refill the open
    /// editor.
    /// </summary>
    private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, EChanger eChanger) {
        _rgbLightGfx.baseItemRow.isTimed = _rgbLightNode.isTimed;
        // The feedback bar shows while the node is still waiting for a reply about this timer.
        if (_timerGfx != null) {
            this._timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
        }
        switch (eChanger) {
            case EChanger.Model:
                this._eve.DispatchTimer(oTimer);
              
                break;
            case EChanger.Eve:
                // Replaces the working copy, so the editor callbacks then edit the timers as the
                // Eve side last reported them.
                this.timers = new SceneWeekTimerCollection(sender.GetTimers());
                if (this._timerGfx != null) {
                    this._timerGfx.RemoveAllEvents();
                    this._timerGfx.DispatchEvents();
                    this._timerGfx.Update();
                }
                break;
        }
    }
    
    
    /// <summary>
    /// Makes a background-less, summary-style copy of the row with the same label, icon and colour.
    /// Timer summaries and force-timer rows use it to show a colour.
    /// </summary>
    private syvelinIGui3dEveRowRGBProController CloneComponent() {
        
        syvelinIGui3dEveRowRGBProController  slider = msFactory.CreateRGBRow(this._rgbLightGfx.baseItemRow.label);

        slider.SetIcon(this._rgbLightGfx.GetIcon());
        // Starts from the row's current colour; callers override it with the event's or the
        // model's own value.
        slider.setColor(this._rgbLightGfx.GetColor,true);
        slider.baseItemRow.withoutBackground = true;
        slider.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
        return slider;
    }
    
    
    #region Callbacks

    /// <summary>
    /// Handles changes on the virtualPower switch node. Model changes go to _eve with the feedback
    /// bar shown; Eve changes set the bar from isWaitingResponse and redraw the row switch from the
    /// power value.
    /// </summary>
    private void onSwitchColorChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger) {
        if (!this.isValid()) {
            return;
        }

        // Expects a Switch sender; the Eve branch reads isWaitingResponse from it.
        syvelin.Eden.SceneGraph.Switch light = (sender as syvelin.Eden.SceneGraph.Switch);

        switch (eChanger) {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                this._eve.DispatchNodeValue(sender);
                this._rgbLightGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:

                this._rgbLightGfx.isFeedbackBarVisible = light.isWaitingResponse;
                if (_rgbLightNode.virtualPower != null) {
                    if (_rgbLightNode.virtualPower.value == 0) {
                        this._rgbLightGfx.SetSwitchState(false);
                    }else {
                        this._rgbLightGfx.SetSwitchState(true);
                    }
                }
                break;
        }
    }

    #endregion
    
    /// <summary>
    /// Hides the confirm bar on every mode change and sets timer mode on the row. Timer mode is off
    /// in Info, Normal and Recording, and on in the timer, calendar, EditUI and Favorites modes.
    /// </summary>
    private void onChangeEditMode(EEditMode mode) {
        if (_rgbLightGfx != null) {
            _rgbLightGfx.baseItemRow.isConfirmActionBarVisible = false;

        }
        switch (mode) {
            case EEditMode.Info:
                if (_rgbLightGfx != null) {
                    _rgbLightGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_rgbLightGfx != null) {
                    _rgbLightGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_rgbLightGfx != null) {
                    _rgbLightGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_rgbLightGfx != null) {
                    _rgbLightGfx.isTimerMode = true;
                }
                break;
            
            // In Favorites mode, the confirm bar is shown again when the current favourite node
            // already lists this node's reference.
            case EEditMode.Favorites:
                if (_rgbLightGfx != null) {
                    _rgbLightGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode!=null && _msSceneController.currentFavoriteNode.favoriteList != null) {
                        
                        // Any favourite whose reference matches counts; duplicates still give
                        // true.
                        _rgbLightGfx.baseItemRow.isConfirmActionBarVisible =
                            _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference==_rgbLightNode.reference).Count()>0;
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// True only while the row, _eve and the node are all still set, that is, before Destroy.
    /// </summary>
    private bool isValid() {
        return (this._rgbLightGfx != null && this._eve != null && this._rgbLightNode != null);
    }

    /// <summary>
    /// Handles tunnel replies for the calendar days. It acts only on Eve messages that are Timer
    /// responses for this node and carry "days_get". It then fills the open timer editor's calendar
    /// selection.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case EChanger.Eve:
                // The tunnel holds one JSON message for the whole scene, so each handler decodes
                // it and filters by component reference, plugin and command.
                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _rgbLightNode.reference) {
                        if (protocol.plugin ==ELogicDataTunnelPluginType.Timer) {
                            if (protocol.command ==ELogicDataTunnelCommandType.Response) {
                                if (protocol.parameters.ContainsKey("days_get")) {
                                    // Starts empty and grows by one slot for each value; for
                                    // example, three values give a three-element array after three
                                    // resizes.
                                    DateTime[] dates = new DateTime[0];
                                    
                                    // The reply value is Base64-encoded JSON; when it decodes to
                                    // null or an empty string, the selection is left unchanged.
                                    string jsonTimes = LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["days_get"]);
                                    if (!String.IsNullOrEmpty(jsonTimes)) {
                                        List<System.Object> values = syvelin.syvelinJson.ParseAsArray(jsonTimes);
                                        if (values != null) {
                                            foreach (string value in values) {
                                                Array.Resize(ref dates, dates.Length + 1);
                                                // Parsed with the invariant culture to match how the
                                                // dates are sent. When a value fails to parse, its
                                                // slot keeps DateTime's default value.
                                                DateTime.TryParse(value,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.None, out dates[dates.Length - 1]);
                                            }
                                        }
                                        // The reply may arrive after the editor is closed; then
                                        // the dates are parsed but not shown.
                                        if (_timerGfx != null) {
                                            this._timerGfx.selectedDateInCalendar = dates;
                                        }

                                        syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                                    }
                                    
                                    
                                }
                            }
                        }
                    }
                }

             
                break;

            case EChanger.Model:

                break;
        }
    }
    
    /// <summary>
    /// Handles force-timer replies for this node that carry "get". It replaces every row of the
    /// open screen with one row per model, in start-and-end-date style.
    /// </summary>
    private void onForceTimerLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case EChanger.Eve:
                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _rgbLightNode.reference) {
                        if (protocol.plugin ==ELogicDataTunnelPluginType.ForceTimer) {
                            if (protocol.command ==ELogicDataTunnelCommandType.Response) {
                                // The "get" value is Base64-encoded JSON that
                                // ForceTimerModel.FromJSON turns into models.
                                if (protocol.parameters.ContainsKey("get")) {
                                    string jsonForce=   LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                                    List<ForceTimerModel> _items= ForceTimerModel.FromJSON(jsonForce);
                                    syvelin.Console.WriteLine("DATA ARRIVED");
                                    if (this._forceTimerGfx != null) {
                                        // Clears the existing rows first, so a repeated reply does
                                        // not add duplicates.
                                        _forceTimerGfx.removeAllItemToList();
                                        foreach (ForceTimerModel _model in _items) {
                                            syvelinIGui3dEveRowForceTimerProController item= _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                            syvelinIGui3dEveRowRGBProController cloneColorItem =CloneComponent();
                                            // Each model's Value is decimal text of a packed
                                            // colour, parsed the same way as weekly timer event
                                            // values.
                                            cloneColorItem.setColor( (Color32) syvelinMathUtility.ColorFromUint32(uint.Parse(_model.Value)),true);

                                            List<Color32> presets = new List<Color32>();
                                            foreach (ColorPreset p in  this._rgbLightNode.scene.colorPresets) {
                                                presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(p.value)));
                                            }

                                            item.AddComponent(cloneColorItem, presets, _rgbLightNode.name);
                                            // The start and end dates are copied straight from the
                                            // model onto the row.
                                            item.startDateTime = _model.StartDate;
                                            item.endDateTime = _model.EndDate;
                                            item.uiStyle = EForceTimerRowStyle.StartEndDate;
                                            item.Update();
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                }
                break;
            case EChanger.Model:

                break;
        }

    }
    
    /// <summary>
    /// Handles timer-calendar replies for this node in the same way as the force-timer handler. It
    /// matches the TimerCalendar plugin and finally styles each row as start-date-only.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, syvelin.Eden.SceneGraph.EChanger eChanger) {
        switch (eChanger) {
            case EChanger.Eve:
                // Reads the same scene-wide tunnel message as the other two handlers; only the
                // plugin filter tells them apart.
                LogicDataTunnelProtocol protocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (protocol != null) {
                    if (protocol.componentReference == _rgbLightNode.reference) {
                        if (protocol.plugin ==ELogicDataTunnelPluginType.TimerCalendar) {
                            if (protocol.command ==ELogicDataTunnelCommandType.Response) {
                                if (protocol.parameters.ContainsKey("get")) {
                                    string jsonForce=   LogicDataTunnelProtocol.DecodeBase64(protocol.parameters["get"]);
                                    List<ForceTimerModel> _items= ForceTimerModel.FromJSON(jsonForce);
                                    syvelin.Console.WriteLine("DATA ARRIVED");
                                    if (this._forceTimerGfx != null) {
                                        _forceTimerGfx.removeAllItemToList();
                                        foreach (ForceTimerModel _model in _items) {
                                            syvelinIGui3dEveRowForceTimerProController item= _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                            syvelinIGui3dEveRowRGBProController cloneColorItem =CloneComponent();
                                            cloneColorItem.setColor( (Color32) syvelinMathUtility.ColorFromUint32(uint.Parse(_model.Value)),true);

                                            List<Color32> presets = new List<Color32>();
                                            foreach (ColorPreset p in  this._rgbLightNode.scene.colorPresets) {
                                                presets.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(p.value)));
                                            }

                                            item.AddComponent(cloneColorItem, presets, _rgbLightNode.name);
                                            item.startDateTime = _model.StartDate;
                                            item.endDateTime = _model.EndDate;
                                            // The row is created in start-and-end-date style, and
                                            // the style is then set to start-date here.
                                            item.uiStyle = EForceTimerRowStyle.StartDate;
                                            item.Update();
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                }
                break;
            case EChanger.Model:

                break;
        }

    }

}
