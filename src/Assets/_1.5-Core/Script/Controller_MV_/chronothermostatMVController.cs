/*
 * Binds one timed thermostat scene node to its list row and, when asked, to a popup editor and to
 * full-screen timer, forced-timer and timer-calendar screens. The constructor wires the row and
 * the node in both directions: row toggles call SetValue on the node, and node value,
 * GUI-behaviour and timer events update the row. Changes flagged EChanger.Model are sent on to the
 * Eve client controller, and changes flagged EChanger.Eve refresh the widgets. The timer-type
 * screens exchange data through the scene's logic data tunnel. Each screen attaches its response
 * handler before sending a request and removes it when the screen closes or Destroy runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using syvelin;
using syvelin.Unity;
using syvelin.Unity.Gui;


using syvelin.Eden;
using static syvelin.Eden.SceneGraph;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements IBaseMVController: the owning view reads baseGfx, referenceID and nodeBase, and calls
/// UpdatePresentation each refresh and Destroy when the controller is discarded.
/// </summary>
public class chronothermostatMVController : IBaseMVController {

    #region members

    /// <summary>
    /// Set by the constructor and cleared at the end of Destroy, after every node subscription has
    /// been removed; the popup, timer and tunnel handlers read it directly.
    /// </summary>
    private TimedThermostat         _chronothermostatNode    = null;
    /// <summary>
    /// Receives outbound changes: DispatchNodeValue for value changes and DispatchTimer for timer
    /// changes that came from the model side.
    /// </summary>
    private IEveClientController    _eve                     = null;
    /// <summary>
    /// The list row that shows the node's name and on/off state; its popup click opens the editor
    /// and its component click opens the edit-mode screens.
    /// </summary>
    private syvelinIGui3dEveRowChronothermostatProController _chronothermostatGfx = null;
    /// <summary>
    /// Thermostat editor inside the popup. It is non-null only while the popup is open, which is
    /// how UpdatePresentation and onPopUpValueChangeCallback decide whether to touch it.
    /// </summary>
    private syvelinIGui3dEveChronothermostatProController _chronothermostatGfxPopUp = null;
    /// <summary>
    /// Popup frame hosting the editor; created on each row popup click and set back to null by the
    /// close handler, the scene-reload handler and Destroy.
    /// </summary>
    private syvelinIGui3dEvePopUpProController _popupGfx        = null;
	/// <summary>
	/// Starts as the constructor's switch icon, but each popup opening replaces it with a new
	/// IconModel built from node icons 0 and 1.
	/// </summary>
	private IconModel _iconSwitch                           = new IconModel();
	/// <summary>
	/// Header icon for the popup: its texture, optional colour, and texture offset and size are
	/// copied into the popup each time it opens.
	/// </summary>
	private Icon tmpIcon                                    = null;
	/// <summary>
	/// Looks up textures by icon source id for the popup header and the editor icons.
	/// </summary>
	private ResourcesManager _m_resources                   = null;
	/// <summary>
	/// Full-screen week timer editor, alive only between a Timer-mode click and its back button or
	/// Destroy.
	/// </summary>
	private syvelinIGui3dEveTimerProController  _timerGfx       = null;
    /// <summary>
    /// Shared by the ForceTimer and TimerCalendar screens; whichever mode opened last owns this
    /// field, and Destroy treats it the same for both.
    /// </summary>
    private syvelinIGui3dEveForceTimerProController _forceTimerGfx = null;
	/// <summary>
	/// Working copy of the node's week timers that the timer-screen handlers edit. Handlers read it
	/// through the field at call time, so when onTimerChange replaces it, later edits use the fresh
	/// copy.
	/// </summary>
	private SceneWeekTimerCollection timers                 = null;
    /// <summary>
    /// Optional; when given, removing the node in EditUI mode asks it to refresh the current node.
    /// </summary>
    private msSceneController _msSceneController            = null;
    /// <summary>
    /// When true, closing the popup, either by its own button or through Destroy, does not call
    /// HideLayerPopUp.
    /// </summary>
    private bool _isListViewCmp                             = false;
    #endregion members

    /// <summary>
    /// Wires the row to the node. If either the node or the row is null, only edit-mode tracking
    /// and the scene-reload handler are set up, and no row or node events are connected.
    /// </summary>
    public chronothermostatMVController(TimedThermostat                  chronothermostatNode,
                                        IEveClientController             eve,
                                        syvelinIGui3dEveRowChronothermostatProController  chronothermostatGfx,
                                        ResourcesManager                 m_resources,
                                        Icon                             popUpIcon,
                                        IconModel                        iconSwitch,
                                        bool                             isListViewCmp = false,
                                        msSceneController                msSceneController = null)
    {
        _chronothermostatNode  = chronothermostatNode;
        _eve                   = eve;
        _chronothermostatGfx   = chronothermostatGfx;
        tmpIcon                = popUpIcon;
        _m_resources           = m_resources;
        _msSceneController     = msSceneController;
        _isListViewCmp = isListViewCmp;

        #region manage_edit_mode 

        // Runs after the row field is assigned, so the current edit mode sets isTimerMode at once;
        // the subscription then keeps it in step until Destroy removes it.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

		#endregion manage_edit_mode 

		// Keeps the caller's switch icon until a popup opening builds its own.
		_iconSwitch = iconSwitch;
        // On scene reload, drops any open popup. It clears the editor's callbacks so they can no
        // longer write to the node, resyncs the row from the node's mode, destroys the popup
        // GameObject and removes the popup's node listener.
        global::msSceneController.onReloadScene += delegate() {
            if (_chronothermostatGfxPopUp != null && _chronothermostatNode != null) {
                _chronothermostatGfxPopUp.onTemperatureChangeCallback = null;
                _chronothermostatGfxPopUp.onTemperaturesChangeCallback = null;
                _chronothermostatGfxPopUp.onStateChangeCallback = null;
                _chronothermostatGfxPopUp = null;

                // Mode 0 shows off and mode 1 shows on; any other mode leaves the row as it was.
                if (_chronothermostatNode.mode == 0)
                {
                    _chronothermostatGfx.SetValue(false);
                }
                else if (_chronothermostatNode.mode == 1)
                {
                    _chronothermostatGfx.SetValue(true);
                }
            }
            // Independent of the block above: it runs even if the node is already null, and only
            // the unsubscribe step needs the node.
            if (_popupGfx != null)
            {
                MonoBehaviour.Destroy(_popupGfx.item.gameObject);
                if (_chronothermostatNode != null)
                {
                    _chronothermostatNode.onValueChangeCallback -= onPopUpValueChangeCallback;
                }
                _chronothermostatGfxPopUp = null;
                _popupGfx = null;
            }
        };
        if (_chronothermostatNode != null && _chronothermostatGfx != null) {
            // Bold text, feedback bar and timed marker are copied from the node before any event
            // is attached, so the row starts consistent with the model.
            _chronothermostatGfx.baseItemRow.boldText = _chronothermostatNode.boldText;
            _chronothermostatGfx.isFeedbackBarVisible = _chronothermostatNode.isWaitingResponse;
            _chronothermostatGfx.baseItemRow.isTimed = _chronothermostatNode.isTimed;

            // Initial on/off state, with the same rule as the reload handler: 0 off, 1 on, other
            // values untouched.
            if (_chronothermostatNode.mode == 0) {
                _chronothermostatGfx.SetValue(false);
            } else if (_chronothermostatNode.mode == 1) {
                _chronothermostatGfx.SetValue(true);
            }

            // model watching changed values
            _chronothermostatNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            // Row and popup both listen on onValueChangeCallback. This row handler stays attached
            // for the controller's lifetime and is removed only in Destroy.
            _chronothermostatNode.onValueChangeCallback        += onValueChangeCallback;
            // gui
            _chronothermostatGfx.onValueChangeCallback         += delegate(syvelinIGui3dEveRowChronothermostatProController sender) 
            {
                // The row's boolean is written to the node as a byte: true becomes 1 and false 0.
                // The closure captures the constructor parameter, not the field, so Destroy
                // clearing the field does not change which node it writes.
                if (sender.GetValue())
                {
                    chronothermostatNode.SetValue((byte)1);
                }
                else {
                    chronothermostatNode.SetValue((byte)0);
                }
            };

            // Builds a fresh popup on every click. It sets the header from tmpIcon and the node
            // name, then the editor with five icons, limits, mode and schedule, and last the
            // handlers that write edits back to the node.
            _chronothermostatGfx.onChronothermostatPopUpClick += delegate(syvelinIGui3dEveRowChronothermostatProController sender)
            {
				_popupGfx = msFactory.CreatePopUp();
                _popupGfx.iconTexture = _m_resources.GetTexture2D(tmpIcon.srcId);
                // Without enableColors the header icon colour is white instead of the icon's
                // stored colour.
                if (tmpIcon.enableColors) {
                    _popupGfx.iconColor = new Color32((byte)tmpIcon.color.r, (byte)tmpIcon.color.g, (byte)tmpIcon.color.b, (byte)tmpIcon.color.a);
                } else {
                    _popupGfx.iconColor = Color.white;
                }

                // Offset and size are arrays whose first two entries become the x and y of the
                // icon's texture window.
                _popupGfx.iconTextureOffset = new Vector2((float)tmpIcon.textureTransform.offset[0], (float)tmpIcon.textureTransform.offset[1]);
                _popupGfx.iconTextureSize = new Vector2((float)tmpIcon.textureTransform.size[0], (float)tmpIcon.textureTransform.size[1]);

                _popupGfx.title = _chronothermostatNode.name;
                // Keeps x and y and sets z to -1; the editor is later placed 0.001 further along
                // negative z than the popup.
                _popupGfx.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y, -1.0f);

				// The editor is named after the popup title, which is the node name set just
				// above.
				_chronothermostatGfxPopUp = msFactory.CreateChronothermostat(_popupGfx.title);

                _iconSwitch = new IconModel();
                // Node icons are read by index 0 to 4, so the node must carry at least five icons
                // or the click throws. Icons 0 and 1 feed the switch's two states, 2 the cold
                // icon, 3 the hot icon and 4 the floor icon.
                Texture2D tSkullOnTex           = m_resources.GetTexture2D(_chronothermostatNode.icons[0].srcId);
                Texture2D tLogoTex              = m_resources.GetTexture2D(_chronothermostatNode.icons[1].srcId);
                Vector3 tSmallOnTextureSize     = new Vector3((float)_chronothermostatNode.icons[0].textureTransform.size[0], (float)_chronothermostatNode.icons[0].textureTransform.size[1]);
                Vector3 tSmallOnTextureSourceId = new Vector3((float)_chronothermostatNode.icons[0].textureTransform.offset[0], (float)_chronothermostatNode.icons[0].textureTransform.offset[1]);
                Vector3 tSmallOffTextureSize    = new Vector3((float)_chronothermostatNode.icons[1].textureTransform.size[0], (float)_chronothermostatNode.icons[1].textureTransform.size[1]);
                Vector3 tSmallOffTextureSourceId= new Vector3((float)_chronothermostatNode.icons[1].textureTransform.offset[0], (float)_chronothermostatNode.icons[1].textureTransform.offset[1]);

                // Defaults used when an icon has enableColors off: white for the first switch
                // state and the GUI skin's selection colour for the second.
                Color32 dOnColor  = Color.white;
                Color32 dOffColor = syvelin.Unity.Gui.System.skin.selectionColor;
                if (_chronothermostatNode.icons[0].enableColors) {
                    dOnColor = new Color32(_chronothermostatNode.icons[0].color.r, _chronothermostatNode.icons[0].color.g, _chronothermostatNode.icons[0].color.b, _chronothermostatNode.icons[0].color.a);
                }
                if (_chronothermostatNode.icons[1].enableColors) {
                    dOffColor = new Color32(_chronothermostatNode.icons[1].color.r, _chronothermostatNode.icons[1].color.g, _chronothermostatNode.icons[1].color.b, _chronothermostatNode.icons[1].color.a);
                }
                // Init takes texture, size, offset and colour for the first state, then the same
                // four for the second.
                _iconSwitch.Init(tSkullOnTex,
                                 tSmallOnTextureSize,
                                 tSmallOnTextureSourceId,
                                 dOnColor,
                                 tLogoTex,
                                 tSmallOffTextureSize,
                                 tSmallOffTextureSourceId,
                                 dOffColor);
                // The cold, hot and floor icons use the single-state form of Init, each defaulting
                // to white.
                IconModel dIconCold = new IconModel();
                Texture2D tSkullColdTex = m_resources.GetTexture2D(_chronothermostatNode.icons[2].srcId);
                Vector3 tColdTextureSize = new Vector3((float)_chronothermostatNode.icons[2].textureTransform.size[0], (float)_chronothermostatNode.icons[2].textureTransform.size[1]);
                Vector3 tColdTextureSourceId = new Vector3((float)_chronothermostatNode.icons[2].textureTransform.offset[0], (float)_chronothermostatNode.icons[2].textureTransform.offset[1]);
                Color32 dColdColor = Color.white;
                if (_chronothermostatNode.icons[2].enableColors) {
                    dColdColor = new Color32(_chronothermostatNode.icons[2].color.r, _chronothermostatNode.icons[2].color.g, _chronothermostatNode.icons[2].color.b, _chronothermostatNode.icons[2].color.a);
                }
                dIconCold.Init(tSkullColdTex,
                               tColdTextureSize,
                               tColdTextureSourceId,
                               dColdColor);
                IconModel dIconHot = new IconModel();
                Texture2D tSkullHotTex = m_resources.GetTexture2D(_chronothermostatNode.icons[3].srcId);
                Vector3 tHotTextureSize = new Vector3((float)_chronothermostatNode.icons[3].textureTransform.size[0], (float)_chronothermostatNode.icons[3].textureTransform.size[1]);
                Vector3 tHotTextureSourceId = new Vector3((float)_chronothermostatNode.icons[3].textureTransform.offset[0], (float)_chronothermostatNode.icons[3].textureTransform.offset[1]);
                Color32 dHotColor = Color.white;
                if (_chronothermostatNode.icons[3].enableColors) {
                    dHotColor = new Color32(_chronothermostatNode.icons[3].color.r, _chronothermostatNode.icons[3].color.g, _chronothermostatNode.icons[3].color.b, _chronothermostatNode.icons[3].color.a);
                }
                dIconHot.Init(tSkullHotTex,
                              tHotTextureSize,
                              tHotTextureSourceId,
                              dHotColor);

                IconModel dIconFloor = new IconModel();
                Texture2D tFloorTexture = m_resources.GetTexture2D(_chronothermostatNode.icons[4].srcId);
                Vector3 tFloorTextureSize = new Vector3((float)_chronothermostatNode.icons[4].textureTransform.size[0], (float)_chronothermostatNode.icons[4].textureTransform.size[1]);
                Vector3 tFloorTextureSourceId = new Vector3((float)_chronothermostatNode.icons[4].textureTransform.offset[0], (float)_chronothermostatNode.icons[4].textureTransform.offset[1]);
                Color32 dFloorColor = Color.white;
                if (_chronothermostatNode.icons[4].enableColors) {
                    dFloorColor = new Color32(_chronothermostatNode.icons[4].color.r, _chronothermostatNode.icons[4].color.g, _chronothermostatNode.icons[4].color.b, _chronothermostatNode.icons[4].color.a);
                }
                dIconFloor.Init(tFloorTexture,
                                tFloorTextureSize,
                                tFloorTextureSourceId,
                                dFloorColor);

                // Argument order is floor, cold, hot, switch, which differs from the order the
                // icons are read above.
                _chronothermostatGfxPopUp.SetIcon(dIconFloor, dIconCold ,dIconHot,_iconSwitch);

                // The editor is one row height shorter than the popup and moved down by one row,
                // which leaves one row height at the top of the popup uncovered. Its z is 0.001
                // below the popup's.
                _chronothermostatGfxPopUp.item.size = new Vector3(_popupGfx.item.size.x, _popupGfx.item.size.y - (msUtility.CalculateHeightRow(0.0f)));
                _chronothermostatGfxPopUp.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0.0f), _popupGfx.item.transform.localPosition.z - 0.001f);

                // Added to the popup's list with no extra data before limits and values are set.
                _popupGfx.list.AddItem(_chronothermostatGfxPopUp, null);
                // Min, max and step are copied on each opening; an open popup is never updated
                // with later changes to them, because onPopUpValueChangeCallback sets only
                // temperatures and mode.
                _chronothermostatGfxPopUp.valueMin  = _chronothermostatNode.min;
                _chronothermostatGfxPopUp.valueMax  = _chronothermostatNode.max;
                _chronothermostatGfxPopUp.valueStep = _chronothermostatNode.step;

                if (_chronothermostatNode.mode == 0)
                {
                    _chronothermostatGfxPopUp.SetValue(false);

                }
                else if (_chronothermostatNode.mode == 1)
                {
                    _chronothermostatGfxPopUp.SetValue(true);
                }

                // This SetValue overload loads the node's full temperature schedule; the bool
                // overload above sets only the on/off state.
                _chronothermostatGfxPopUp.SetValue(_chronothermostatNode.temperatures);

                // The popup is shown only after it is fully built and filled.
                syvelin.Unity.Gui.System.ShowLayerPopUp(_popupGfx);

                // Close handler: hides the popup layer unless this is a list view, removes the
                // popup listener from the node, and drops both popup references so the next click
                // builds a new popup.
                _popupGfx.onClosePopUp = delegate(syvelinIGui3dEvePopUpProController s)
                {
                    if (!isListViewCmp)
                    {
                        syvelin.Unity.Gui.System.HideLayerPopUp();
                    }

                    _chronothermostatNode.onValueChangeCallback -= onPopUpValueChangeCallback;
                    _chronothermostatGfxPopUp = null;
                    _popupGfx = null;
                };

                // Editor on/off toggles follow the same rule as the row: true writes byte 1 and
                // false writes byte 0.
                _chronothermostatGfxPopUp.onStateChangeCallback = delegate(syvelinIGui3dEveChronothermostatProController sende)
                                                                            {
                                                                                if (sende.GetStateValue())
                                                                                {
                                                                                    _chronothermostatNode.SetValue((byte)1);
                                                                                }
                                                                                else
                                                                                {
                                                                                    _chronothermostatNode.SetValue((byte)0);
                                                                                }
                                                                        };

                // A single cell edit sends its day, hour and value; the next handler sends the
                // whole schedule when the editor reports a bulk change.
                _chronothermostatGfxPopUp.onTemperatureChangeCallback = delegate(syvelinIGui3dEveChronothermostatProController send, int day, int hour, float value)
                                                                                            {
                                                                                                _chronothermostatNode.SetValue(day, hour, value);
                                                                                };
                _chronothermostatGfxPopUp.onTemperaturesChangeCallback = delegate(syvelinIGui3dEveChronothermostatProController sen)
                                                                                            {
                                                                                                _chronothermostatNode.SetValue(sen.GetTemperaturesValue());
                                                                                                };
                /* model watching changed values */
                _chronothermostatNode.onValueChangeCallback += onPopUpValueChangeCallback;
            };

            // Row clicks open whichever edit-mode screen matches msUtility.editMode at click time.
            _chronothermostatGfx.onClickComponentCallback += onBuildOptions;            
            // The row label is the node name; the timer screens later reuse this label for their
            // own titles and cloned rows.
            _chronothermostatGfx.text.text = _chronothermostatNode.name;
            // Timer changes from either side keep the row's timed marker current and drive the
            // open timer screen.
            _chronothermostatNode.onTimerChangeCallback += onTimerChange;
            // Called last, after onGuiBehaviourChangeCallback is attached, so any callback it
            // raises reaches the row.
            _chronothermostatNode.ComputeGuiBehaviour();
        }
    }

    #region properties

    /// <summary>
    /// The node passed to the constructor, or null after Destroy.
    /// </summary>
    public TimedThermostat ChronoThermostatNode
    {
        get {
            return _chronothermostatNode;
        }
    }

    public IEveClientController Eve {
        get {
            return _eve;
        }
    }

    public syvelinIGui3dEveRowChronothermostatProController ChronoThermostatGfx {
        get {
            return _chronothermostatGfx;
        }
    }

    #endregion properties

    #region IBaseController

    /// <summary>
    /// The row is the GUI item the owning view associates with this controller.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx {
        get {
            return _chronothermostatGfx;
        }
    }
    /// <summary>
    /// Falls back to "-1" once Destroy has cleared the node, or when no node was given.
    /// </summary>
    public string referenceID {
        get {
            if (_chronothermostatNode != null){
                return _chronothermostatNode.reference;
            }
            return "-1";
        }
    }

    /// <summary>
    /// Same node as ChronoThermostatNode, exposed through its Base type for the shared interface.
    /// </summary>
    public Base nodeBase {
        get {
            return _chronothermostatNode;
        }
    }

    /// <summary>
    /// Tears down in order: edit-mode listener, node listeners, any open timer or forced-timer
    /// screen with its tunnel listeners, the popup, then the references. The screen blocks read
    /// _chronothermostatNode.scene, so they must run before the node field is cleared.
    /// </summary>
    public void Destroy() {

        msUtility.onChangeEditMode -= onChangeEditMode;

        if (_chronothermostatNode != null) {
            _chronothermostatNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _chronothermostatNode.onValueChangeCallback -= onValueChangeCallback;
            // The popup listener is removed here whether or not a popup is open; removing a
            // handler that is not attached leaves a C# event unchanged.
            _chronothermostatNode.onValueChangeCallback -= onPopUpValueChangeCallback;
            _chronothermostatNode.onTimerChangeCallback -= onTimerChange;
        }

        // The calendar-days listener is attached only when the timer screen is built, so it is
        // removed together with that screen.
        if (_timerGfx != null) {
            _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
            MonoBehaviour.Destroy(_timerGfx.item.gameObject);
            _timerGfx = null;
        }

        // This field serves both the ForceTimer and TimerCalendar screens, so both tunnel
        // listeners are removed; only the one the screen actually added has any effect.
        if (_forceTimerGfx != null) {
            _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
            _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
            UnityEngine.MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
            _forceTimerGfx = null;
        }

        // onClosePopUp is cleared before ClosePopUp so the click handler's close logic does not
        // also run; this block hides the layer and clears the references itself.
        if (_popupGfx != null)
        {
            _popupGfx.onClosePopUp = null;
            _popupGfx.ClosePopUp();
            if (!_isListViewCmp)
            {
                syvelin.Unity.Gui.System.HideLayerPopUp();
            }
            _chronothermostatGfxPopUp = null;
            _popupGfx = null;
        }

        // Cleared last; if onValueChangeCallback is raised afterwards, isValid sees these nulls
        // and returns early.
        _eve                        = null;
        _chronothermostatNode       = null;
        _chronothermostatGfx        = null;
        _chronothermostatGfxPopUp   = null;
    }

    /// <summary>
    /// Called by the owner to refresh the row and, if a popup is open, its editor; after Destroy
    /// both are null and nothing happens.
    /// </summary>
    public void UpdatePresentation() {
        if (_chronothermostatGfx != null) {
            _chronothermostatGfx.Update();
        }

        if (_chronothermostatGfxPopUp != null) {
            _chronothermostatGfxPopUp.Update();
        }
    }


    #endregion IBaseController

    #region methods


    #endregion methods

    #region events

    /// <summary>
    /// Mirrors the node's hide and disable flags onto the row whenever the node recomputes its GUI
    /// behaviour.
    /// </summary>
    private void onGuiBehaviourChangeCallback(Base sender) {
        _chronothermostatGfx.IsHide = sender.isHide;
        _chronothermostatGfx.IsDisable = sender.isDisable;
    }

    /// <summary>
    /// Model changes send the node's new value to Eve and show the feedback bar. Eve changes set
    /// the bar from isWaitingResponse and show off for mode 0 and on for any other mode.
    /// </summary>
    private void onValueChangeCallback(Base sender, EChanger eChanger)
    {
        // Returns early when row, Eve client or node is missing, including after Destroy.
        if (!isValid())
        {
            return;
        }

        // An as-cast gives null for a non-TimedThermostat sender; only the Eve branch reads it.
        TimedThermostat tThermostat = sender as TimedThermostat;

        switch (eChanger)
        {
            case EChanger.Model:

                _eve.DispatchNodeValue(sender);
                _chronothermostatGfx.isFeedbackBarVisible = true;
                break;
            case EChanger.Eve:
                _chronothermostatGfx.isFeedbackBarVisible = _chronothermostatNode.isWaitingResponse;
                if (tThermostat.mode == 0)
                {
                    _chronothermostatGfx.SetValue(false);
                }
                else
                {
                    _chronothermostatGfx.SetValue(true);
                }
                break;
        }
    }


    /// <summary>
    /// Attached while the popup is open. Model changes are dispatched to Eve, and Eve changes
    /// reload the editor's schedule and on/off state, with any non-zero mode shown as on.
    /// </summary>
    private void onPopUpValueChangeCallback(Base senders, EChanger eChanger) {
        TimedThermostat tThermostat = senders as TimedThermostat;
        switch (eChanger) {
            case EChanger.Model:
                _eve.DispatchNodeValue(senders);
                break;
            case EChanger.Eve:

                // Skips the refresh when no editor is open.
                if (_chronothermostatGfxPopUp != null) {
                    _chronothermostatGfxPopUp.SetValue(tThermostat.temperatures);

                    if (tThermostat.mode == 0) {
                        _chronothermostatGfxPopUp.SetValue(false);
                    } else {
                        _chronothermostatGfxPopUp.SetValue(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Opens the screen for the current edit mode; modes without a case here, such as Normal, do
    /// nothing on click.
    /// </summary>
    private void onBuildOptions() {
        switch (msUtility.editMode) {
            case EEditMode.Timer:

                // Takes a fresh working copy of the node's timers each time the timer screen
                // opens.
                timers = new SceneWeekTimerCollection(_chronothermostatNode.GetTimers());

                // Named from the row label and sized to the whole app area at z -1; the three item
                // callbacks below keep size, position, layer and transparency in step afterwards.
                _timerGfx = msFactory.CreateTimer("_timer_" + _chronothermostatGfx.baseItemRow.label);


                _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);

                _timerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
                    _timerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _timerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _timerGfx.item.transform.localPosition = new Vector3(_timerGfx.item.transform.localPosition.x, _timerGfx.item.transform.localPosition.y, -1.0f);
                };
                _timerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer) {
                    _timerGfx.item.layer = Obj.layer;
                };
                _timerGfx.item.onTransparencyCallback += delegate(float transparency) {
                    _timerGfx.item.transparency = transparency;
                };
                _timerGfx.item.layer = _chronothermostatGfx.item.layer;

                _timerGfx.label = _chronothermostatGfx.baseItemRow.label;

                // Adds one tab per week timer name. currentTimer 0 selects the first, and the
                // handlers below treat -1 as no selection and do nothing.
                string[] tNameTimers = _chronothermostatNode.GetTimers().GetAllTimersWeekNames();

                foreach (string tTimerName in tNameTimers) {
                    _timerGfx.AddTimer(tTimerName);
                }

                _timerGfx.currentTimer = 0;
                // Shared by day selection and day rebuild. For the selected timer and day mask, it
                // adds one summary per matching event, binds the summary to its event as user data
                // and attaches a cloned row showing the event's value.
                syvelinGui3dEveTimerProControllerEvent tOnAddOrRebuildEventCallback = delegate(syvelinIGui3dEveTimerProController sender) {

                    if (sender.currentTimer > -1) {

                        SceneWeekTimer              tTimer    = timers.GetTimerWeekByIndex(sender.currentTimer);
                        // The screen's current day mask is narrowed to a byte before it selects
                        // events.
                        List<SceneWeekTimer.Event>  tManyDays = tTimer.GetEventsByDaysMask((byte)sender.currentDayMask);

                        for (int i = 0; i < tManyDays.Count; i++) {

                            SceneWeekTimer.Event oNewEvent = tManyDays[i]; 

                            // The fourth argument is true when bit 0x80 of the event mask is
                            // clear. The create, edit and state handlers clear that bit for a
                            // disabled summary and set it otherwise, so a set bit marks an enabled
                            // event.
                            syvelinIGui3dEveEventSummaryProController oEventSummary = sender.AddEvent(oNewEvent.daysMask,
                                                                                                  oNewEvent.hour,
                                                                                                  oNewEvent.minutes,
                                                                                                  (oNewEvent.daysMask & (0x80)) == (0x80) ? false : true);

                            sender.SetEventUserData(oEventSummary, oNewEvent);

                            // Event values are stored as text. byte.Parse turns "0" into off and
                            // any other byte into on; text that is not a number in byte range
                            // throws.
                            byte                    tEventValue = byte.Parse(oNewEvent.value);
                            syvelinIGui3dEveRowChronothermostatProController gfxControllerRow = CloneComponent();

                            if (tEventValue == 0) {
                                gfxControllerRow.SetValue(false);
                            }
                            else {
                                gfxControllerRow.SetValue(true);
                            }

                            oEventSummary.AddComponent(gfxControllerRow);
                            oEventSummary.Update();
                        }
                    }
                };

                _timerGfx.onDayCallback         += tOnAddOrRebuildEventCallback;
                _timerGfx.onDayRebuildCallback  += tOnAddOrRebuildEventCallback;

                // A new summary becomes an event with value "0", seconds 0 and its day mask plus
                // the enable bit. Example: maskDays 0x05, not disabled, gives 0x85; disabled
                // leaves 0x05.
                _timerGfx.onCreateEventSummary += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {

                    if (sender.currentTimer > -1) {

                        byte tMaskDays = (byte)summary.maskDays;
                             tMaskDays |= (summary.disable ? (byte)0 : (byte)0x80);

                        var                         tTimers             = timers.GetTimerWeekByIndex(sender.currentTimer);
                        // The returned event is stored on the summary so the later edit, remove
                        // and state callbacks can find it through GetEventUserData.
                        SceneWeekTimer.Event        tNewEvent           = tTimers.AddEvent(summary.hours, summary.minutes, 0, tMaskDays, "0");

                        sender.SetEventUserData(summary, tNewEvent);
                        // Every timer handler ends by handing the whole edited week timer to the
                        // node.
                        _chronothermostatNode.SetTimer(tTimers);
                    }
                };

                // Removes the event bound to the summary; a summary without user data is ignored.
                _timerGfx.onEventRemoveCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) { 
                    
                    if (sender.currentTimer > -1) {

                        SceneWeekTimer                  tTimers = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event            tEvent  = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (tEvent != null) {

                            tTimers.RemoveEvent(tEvent);
                            _chronothermostatNode.SetTimer(tTimers);
                        }
                    }                    
                };

                // An edit replaces the event: the old one is removed and a new one added with the
                // edited time and days, the summary's enable bit and the old value. The summary is
                // rebound to the new event, otherwise its next lookup would return the removed
                // one.
                _timerGfx.onEventEditCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEventProController edit, syvelinIGui3dEveEventSummaryProController summary) {

                    if (sender.currentTimer > -1) {

                        // Example: edit.maskDays 0x83 with the summary disabled becomes 0x03; 0x03
                        // with the summary enabled becomes 0x83.
                        int tMaskDays = edit.maskDays;

                        if (summary.disable) {
                            tMaskDays &= ~(int)(0x80);
                        }
                        else {
                            tMaskDays |= 0x80;
                        }
                        
                        SceneWeekTimer tTimers = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event tEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (tEvent != null) {

                            // The value is saved before RemoveEvent so the replacement event
                            // carries it over unchanged.
                            string tlastEventValue = tEvent.value;
                            tTimers.RemoveEvent(tEvent);

                            SceneWeekTimer.Event tNewEvent = tTimers.AddEvent(edit.hours, edit.minutes, 0, (byte)tMaskDays, tlastEventValue);

                            sender.SetEventUserData(summary, tNewEvent);
                            _chronothermostatNode.SetTimer(tTimers);
                        }
                    }
                };

                // A value-only change keeps the old event's hour, minutes and day mask, including
                // its enable bit, and stores the summary's current value.
                _timerGfx.onEventEditValueCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {

                    if (sender.currentTimer > -1) {

                        SceneWeekTimer          tTimers = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event    tEvent  = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (tEvent != null) {

                            byte    tHours      = tEvent.hour;
                            byte    tMinutes    = tEvent.minutes;
                            byte    tMaskDays   = tEvent.daysMask;

                            tTimers.RemoveEvent(tEvent);

                            SceneWeekTimer.Event tNewEvent = tTimers.AddEvent(tHours, tMinutes, 0, tMaskDays, summary.GetValue());

                            sender.SetEventUserData(summary, tNewEvent);
                            _chronothermostatNode.SetTimer(tTimers);
                        }
                    }
                };

                // Toggling enable keeps the summary's own days and time; only bit 0x80 changes,
                // following summary.disable.
                _timerGfx.onEventStateCallback += delegate(syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) {

                    if (sender.currentTimer > -1) {

                        int tMaskDays = summary.maskDays;

                        if (summary.disable) {
                            tMaskDays &= ~(int)(0x80);
                        } else {
                            tMaskDays |= (int)0x80;
                        }

                        SceneWeekTimer tTimers = timers.GetTimerWeekByIndex(sender.currentTimer);
                        SceneWeekTimer.Event tEvent = (SceneWeekTimer.Event)sender.GetEventUserData(summary);

                        if (tEvent != null) {

                            string tlastEventValue = tEvent.value;
                            tTimers.RemoveEvent(tEvent);

                            SceneWeekTimer.Event tNewEvent = tTimers.AddEvent(summary.hours, summary.minutes, 0, (byte)tMaskDays, tlastEventValue);

                            sender.SetEventUserData(summary, tNewEvent);
                            _chronothermostatNode.SetTimer(tTimers);
                        }
                    }
                };

                // Back closes the timer screen: first the calendar listener is removed, then the
                // GameObject is destroyed, and the field is nulled so Destroy skips it.
                _timerGfx.onBackCallback = delegate(syvelinIGui3dEveTimerProController sender) {

                    _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onCalendarDaysLogicDataMessage;
                    MonoBehaviour.Destroy(_timerGfx.item.gameObject);
                    _timerGfx = null;
                };

                // Sends the calendar selection as a JSON-style array of invariant-culture date
                // strings. Example: two days first build [ "d1", "d2", with a trailing comma; the
                // comma is cut and ] closes the array. No days give [].
                _timerGfx.onCalendarDaysChangeCallback += delegate(syvelinIGui3dEveTimerProController sender) {
					
					System.DateTime[] _days = sender.selectedDateInCalendar;
					
					string data = "[";

					foreach(System.DateTime _day in _days)
					{
						data += "\""+_day.ToString(CultureInfo.InvariantCulture)+"\",";
					}
					
					if (_days != null && _days.Length > 0)
					{
						data = data.Substring(0, (data.Length - 1));
					}
					
					data += "]";
						
					Dictionary<string, string> _parameters = new Dictionary<string, string>();
					_parameters.Add("days_set", data);
					// A Timer-plugin request addressed with this instance's id and the node
					// reference; onCalendarDaysLogicDataMessage reads only replies carrying
					// days_get, so a reply to days_set is not handled there.
					LogicDataTunnelProtocol _lpd = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request,msUtility.InstanceID(),LogicDataTunnelProtocol.EVELogicID, _chronothermostatNode.reference, _parameters);
						msUtility.logicDataTunnelManager().SendMessage(_lpd);
                };

                // Event editor used by the timer screen. It starts inactive, its back and delete
                // buttons hide it again, and it sits at a z 0.1 below the timer screen's; on
                // resize it takes the camera's world view width instead of AppWidth.
                syvelinIGui3dEventProController oEventGfx = syvelin.Unity.Gui.System.CreateEvent();
                oEventGfx.onBackCallback += delegate(syvelinIGui3dEventProController senders) {
                    oEventGfx.item.Show(false, true, 0.0f, true);
                };
                oEventGfx.onDeleteCallback += delegate(syvelinIGui3dEventProController senders) {
                    oEventGfx.item.Show(false, true, 0.0f, true);
                };
                oEventGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                oEventGfx.item.onScreenChangedCallback = delegate(float w, float h) {
                    oEventGfx.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, msScreen.AppHeight);
                    oEventGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    oEventGfx.item.transform.localPosition = new Vector3(oEventGfx.item.transform.localPosition.x, oEventGfx.item.transform.localPosition.y, _timerGfx.item.transform.localPosition.z - 0.1f);
                };
                oEventGfx.item.isActive = false;
                _timerGfx.SetEventController(oEventGfx);
                oEventGfx.Update();

                // Runs after all timer handlers are attached, so any callback raised while today
                // is selected and events are dispatched again reaches them.
                _timerGfx.SelectToday();
                _timerGfx.RemoveAllEvents();
                _timerGfx.DispatchEvents();
                _timerGfx.Update();

                // ask for days in calendar
                _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback += onCalendarDaysLogicDataMessage;

                // The calendar listener above is attached before the days_get request goes out, so
                // the reply cannot arrive before anything is listening.
                Dictionary<string, string> _parameters0 = new Dictionary<string, string>();
                _parameters0.Add("days_get", string.Empty);
                LogicDataTunnelProtocol _lpd0 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.Timer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _chronothermostatNode.reference, _parameters0);
                    msUtility.logicDataTunnelManager().SendMessage(_lpd0);

                break;
            case EEditMode.EditUI:
                // Opens the edit controller on this node and row. Its remove button detaches the
                // node from its parent and, when a scene controller was supplied, refreshes the
                // current node view.
                editUIMVController _edit_mv = new editUIMVController(_chronothermostatNode, _chronothermostatGfx, true);
                _edit_mv.onRemoveClicked = delegate(editUIMVController sender) {
                    _chronothermostatNode.parent.RemoveChild(_chronothermostatNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.ForceTimer:

                // The ForceTimer screen lists start/end date rows, each with a cloned row showing
                // the forced state; its back button sends all rows and closes the screen.
                _forceTimerGfx = msFactory.CreateForceTimer("_forceTimer");

                _forceTimerGfx.item.size                = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);

                _forceTimerGfx.item.onScreenChangedCallback     += delegate(float w, float h) {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                };
                _forceTimerGfx.item.onLayerChangedCallback      += delegate(GameObject Obj, int previousLayer) {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback      += delegate(float transparency) {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _chronothermostatGfx.item.layer;

                _forceTimerGfx.label = _chronothermostatGfx.baseItemRow.label;

                _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {

                    // Each model is stamped with this node's reference before serialising, then
                    // the list is sent as the set parameter of a ForceTimer request.
                    List<ForceTimerModel> _models = sender.GetData();
                    foreach (ForceTimerModel _model in _models)
                    {
                        _model.ComponentID = _chronothermostatNode.reference;
                    }

                    string _protocol = ForceTimerModel.ToJSON(_models);
                    //update ep
                    Dictionary<string, string> _parameters = new Dictionary<string, string>();
                    _parameters.Add("set", _protocol);
                    LogicDataTunnelProtocol _lpd = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _chronothermostatNode.reference, _parameters);
                    msUtility.logicDataTunnelManager().SendMessage(_lpd);

                    // The screen is destroyed and its listener removed right after sending, so any
                    // reply to set is not observed here.
                    UnityEngine.MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;

                    _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onForceTimerLogicDataMessage;
                };

                _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) { 
                    
                    // A new row starts with the node's current state: on for mode 1, off for any
                    // other mode.
                    syvelinIGui3dEveRowForceTimerProController _row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                    syvelinIGui3dEveRowChronothermostatProController _component = CloneComponent();
                    _component.SetValue((_chronothermostatNode.mode == 1) ? true : false);
                    _row.AddComponent(_component);
                    _row.Update();
                };

                // The listener is attached before the get request; the reply fills the screen in
                // onForceTimerLogicDataMessage.
                _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback += onForceTimerLogicDataMessage;
                Dictionary<string, string> _parameters1 = new Dictionary<string, string>();
                _parameters1.Add("get", string.Empty);
                LogicDataTunnelProtocol _lpd1 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.ForceTimer, ELogicDataTunnelCommandType.Request,msUtility.InstanceID(),LogicDataTunnelProtocol.EVELogicID, _chronothermostatNode.reference, _parameters1);
                    msUtility.logicDataTunnelManager().SendMessage(_lpd1);

                break;
            case EEditMode.TimerCalendar:

                // TimerCalendar reuses the forced-timer screen and field, but with start-date-only
                // rows and the TimerCalendar plugin.
                _forceTimerGfx = msFactory.CreateForceTimer("_timerCalendar");

                _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);

                _forceTimerGfx.item.onScreenChangedCallback += delegate(float w, float h) {
                    _forceTimerGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _forceTimerGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _forceTimerGfx.item.transform.localPosition = new Vector3(_forceTimerGfx.item.transform.localPosition.x, _forceTimerGfx.item.transform.localPosition.y, -1.0f);
                };
                _forceTimerGfx.item.onLayerChangedCallback += delegate(GameObject Obj, int previousLayer) {
                    _forceTimerGfx.item.layer = Obj.layer;
                };
                _forceTimerGfx.item.onTransparencyCallback += delegate(float transparency) {
                    _forceTimerGfx.item.transparency = transparency;
                };
                _forceTimerGfx.item.layer = _chronothermostatGfx.item.layer;

                _forceTimerGfx.label = _chronothermostatGfx.baseItemRow.label;

                _forceTimerGfx.onBackCallback = delegate(syvelinIGui3dEveForceTimerProController sender) {

                    // Same serialisation as the ForceTimer back handler, but the request is sent
                    // on the TimerCalendar plugin.
                    List<ForceTimerModel> _models = sender.GetData();
                    foreach (ForceTimerModel _model in _models)
                    {
                        _model.ComponentID = _chronothermostatNode.reference;
                    }

                    string _protocol = ForceTimerModel.ToJSON(_models);
                    //update ep
                    Dictionary<string, string> _parameters = new Dictionary<string, string>();
                    _parameters.Add("set", _protocol);
                    LogicDataTunnelProtocol _lpd = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar
                                                                                , ELogicDataTunnelCommandType.Request,msUtility.InstanceID()
                                                                                ,LogicDataTunnelProtocol.EVELogicID
                                                                                , _chronothermostatNode.reference
                                                                                , _parameters);
                    msUtility.logicDataTunnelManager().SendMessage(_lpd);

                    UnityEngine.MonoBehaviour.Destroy(_forceTimerGfx.item.gameObject);
                    _forceTimerGfx = null;

                    _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback -= onTimerCalendarLogicDataMessage;
                };

                _forceTimerGfx.onAddCallback = delegate(syvelinIGui3dEveForceTimerProController sender) { 
                    
                    // Rows added by hand use the start-date style, with the node's current state
                    // as their initial value.
                    syvelinIGui3dEveRowForceTimerProController _row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartDate);
                    syvelinIGui3dEveRowChronothermostatProController _component = CloneComponent();
                    _component.SetValue((_chronothermostatNode.mode == 1) ? true : false);
                    _row.AddComponent(_component);
                    _row.Update();
                };

                // The reply to this get request is handled by onTimerCalendarLogicDataMessage.
                _chronothermostatNode.scene.logicDataTunnel.onValueChangeCallback += onTimerCalendarLogicDataMessage;
                Dictionary<string, string> _parameters2 = new Dictionary<string, string>();
                _parameters2.Add("get", string.Empty);
                LogicDataTunnelProtocol _lpd2 = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.TimerCalendar, ELogicDataTunnelCommandType.Request,msUtility.InstanceID(),LogicDataTunnelProtocol.EVELogicID, _chronothermostatNode.reference, _parameters2);
                    msUtility.logicDataTunnelManager().SendMessage(_lpd2);
                break;
        }
    }

    /// <summary>
    /// Keeps the row's timed marker and the timer screen's feedback bar current. Model changes are
    /// sent to Eve; Eve changes replace the working timer copy and redraw the timer screen's
    /// events.
    /// </summary>
    private void onTimerChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneWeekTimer oTimer, EChanger eChanger) {

        _chronothermostatGfx.baseItemRow.isTimed = _chronothermostatNode.isTimed;

        if (_timerGfx != null) {
            _timerGfx.isFeedbackBarVisible = sender.IsWaitingTimerResponse(oTimer);
        }

        switch (eChanger) {
            case EChanger.Model:
                _eve.DispatchTimer(oTimer);
                break;
            case EChanger.Eve:
                // Replacing the field means the open screen's handlers, which read timers at call
                // time, edit the updated copy.
                timers = new SceneWeekTimerCollection(sender.GetTimers());

                if (_timerGfx != null) {
                    _timerGfx.RemoveAllEvents();
                    _timerGfx.DispatchEvents();
                    _timerGfx.Update();
                }
                break;
        }
    }

    /// <summary>
    /// Builds a new summary-style row without background that copies this row's label, icon and
    /// on/off value; callers then overwrite the value they need.
    /// </summary>
    private syvelinIGui3dEveRowChronothermostatProController CloneComponent(){
        syvelinIGui3dEveRowChronothermostatProController oRowThermostat                 = msFactory.CreateChronotermostatRow(_chronothermostatGfx.baseItemRow.label);
                                                     oRowThermostat.SetIcon         (_chronothermostatGfx.GetIcon());
                                                     oRowThermostat.SetValue        (_chronothermostatGfx.GetValue());
                                                     oRowThermostat.baseItemRow.withoutBackground = true;
                                                     oRowThermostat.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;

        return oRowThermostat;
    }

    /// <summary>
    /// The timer-type modes, EditUI and Favorites put the row in timer mode, and Info, Normal and
    /// Recording take it out of it; any mode not listed leaves the flag unchanged.
    /// </summary>
    private void onChangeEditMode(EEditMode mode) {
        switch (mode) {
            case EEditMode.Info:
                if (_chronothermostatGfx != null) {
                    _chronothermostatGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_chronothermostatGfx != null) {
                    _chronothermostatGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_chronothermostatGfx != null) {
                    _chronothermostatGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_chronothermostatGfx != null) {
                    _chronothermostatGfx.isTimerMode = true;
                }
                break;
        }
    }

    /// <summary>
    /// True only while the row, the Eve client and the node are all set.
    /// </summary>
    private bool isValid() {
        return (_chronothermostatGfx != null && _eve != null && _chronothermostatNode != null);
    }

    /// <summary>
    /// Handles calendar-day replies. Model changes are ignored; Eve changes parse the tunnel JSON
    /// and accept only Timer responses for this node that carry days_get.
    /// </summary>
    private void onCalendarDaysLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol _lpd = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                // Every tunnel listener shares one event, so this filter keeps out replies for
                // other nodes, plugins or request messages.
                if (_lpd != null &&
                    _lpd.componentReference == _chronothermostatNode.reference &&
                    _lpd.plugin == ELogicDataTunnelPluginType.Timer &&
                    _lpd.command == ELogicDataTunnelCommandType.Response)
                {
                    if (_lpd.parameters.ContainsKey("days_get"))
                    {
                        DateTime[] diasArray = new DateTime[0];

                        // The payload is Base64-decoded text holding a JSON array; an empty result
                        // leaves the calendar untouched.
                        string rawData = LogicDataTunnelProtocol.DecodeBase64(_lpd.parameters["days_get"]);
                        if (!string.IsNullOrEmpty(rawData))
                        {
                            List<object> _dias = syvelinJson.ParseAsArray(rawData);
                            if (_dias != null)
                            {
                                foreach (string dia in _dias)
                                {
                                    // The array grows by one slot per entry; a string that fails
                                    // TryParse leaves DateTime.MinValue in its slot.
                                    Array.Resize(ref diasArray, diasArray.Length + 1);
                                    DateTime.TryParse(dia, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out diasArray[diasArray.Length - 1]);
                                }
                            }
                        
                            // The parsed days are applied only if the timer screen is still open.
                            if (_timerGfx != null)
                            {
                                _timerGfx.selectedDateInCalendar = diasArray;
                            }

                            syvelin.Console.WriteLine("TIMER DAYS ARRIVED");
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same filtering as the calendar handler, for ForceTimer responses carrying get; the decoded
    /// JSON becomes a list of ForceTimerModel entries.
    /// </summary>
    private void onForceTimerLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol _lpd = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (_lpd != null &&
                    _lpd.componentReference == _chronothermostatNode.reference &&
                    _lpd.plugin == ELogicDataTunnelPluginType.ForceTimer &&
                    _lpd.command == ELogicDataTunnelCommandType.Response)
                {
                    if (_lpd.parameters.ContainsKey("get"))
                    {
                        string rawData = LogicDataTunnelProtocol.DecodeBase64(_lpd.parameters["get"]);
                        List<ForceTimerModel> _models = ForceTimerModel.FromJSON(rawData);

                        syvelin.Console.WriteLine("DATA ARRIVED");

                        if (_forceTimerGfx != null)
                        {
                            // The list is cleared before refilling so a repeated reply does not
                            // add rows twice. A model value of "1" shows on and anything else
                            // shows off.
                            _forceTimerGfx.removeAllItemToList();
                            foreach (ForceTimerModel _model in _models)
                            {
                                syvelinIGui3dEveRowForceTimerProController _row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                syvelinIGui3dEveRowChronothermostatProController _component = CloneComponent();
                                _component.SetValue((_model.Value == "1") ? true : false);

                                _row.startDateTime = _model.StartDate;
                                _row.endDateTime = _model.EndDate;
                                _row.uiStyle = EForceTimerRowStyle.StartEndDate;
                                _row.AddComponent(_component);
                                _row.Update();
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles TimerCalendar replies the same way as the ForceTimer handler; each row is created in
    /// the start/end style, given both dates, then switched to the start-date style.
    /// </summary>
    private void onTimerCalendarLogicDataMessage(Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                break;
            case EChanger.Eve:
                LogicDataTunnelProtocol _lpd = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (_lpd != null &&
                    _lpd.componentReference == _chronothermostatNode.reference &&
                    _lpd.plugin == ELogicDataTunnelPluginType.TimerCalendar &&
                    _lpd.command == ELogicDataTunnelCommandType.Response)
                {
                    if (_lpd.parameters.ContainsKey("get"))
                    {
                        string rawData = LogicDataTunnelProtocol.DecodeBase64(_lpd.parameters["get"]);
                        List<ForceTimerModel> _models = ForceTimerModel.FromJSON(rawData);

                        syvelin.Console.WriteLine("DATA ARRIVED");

                        if (_forceTimerGfx != null)
                        {
                            // Same clear-then-refill order as the ForceTimer handler, so each
                            // reply replaces the whole list.
                            _forceTimerGfx.removeAllItemToList();
                            foreach (ForceTimerModel _model in _models)
                            {
                                syvelinIGui3dEveRowForceTimerProController _row = _forceTimerGfx.addEvent(EForceTimerRowStyle.StartEndDate);
                                syvelinIGui3dEveRowChronothermostatProController _component = CloneComponent();
                                _component.SetValue((_model.Value == "1") ? true : false);

                                _row.startDateTime = _model.StartDate;
                                _row.endDateTime = _model.EndDate;
                                _row.uiStyle = EForceTimerRowStyle.StartDate;
                                _row.AddComponent(_component);
                                _row.Update();
                            }
                        }
                    }
                }
                break;
        }
    }

    #endregion events

}
