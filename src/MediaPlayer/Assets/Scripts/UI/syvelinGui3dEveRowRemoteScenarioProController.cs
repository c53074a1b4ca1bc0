/*
 * Drives a row that carries a star-icon button for a scene recorder scenario, built on a base row
 * controller. A click toggles between Play and Stop. A long press either opens a full-screen
 * timing scheduler overlay or ends a recording with StopAndSave. Each state change is reported
 * through the assigned callbacks, and co_Manager recolours the icon or starts blinking on the host
 * component. update_presentation lays out the button for the row's visual style. It runs again on
 * screen, size, hide and disable changes. onAwake must run first, because it creates the button
 * that every other member uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dEveRowRemoteScenarioProController : syvelinIGui3dEveRowRemoteScenarioProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Host component, set in onAwake. co_Manager starts and stops the "co_Blink" coroutine on it,
    /// so it must declare a coroutine by that name.
    /// </summary>
    MonoBehaviour _behaviour;

    syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();

    /// <summary>
    /// Last icon passed to SetIcon, which may be null. It is kept only so GetIcon can return it.
    /// </summary>
    IconModel _iconScenario = new IconModel();
    syvelinIGui3dButtonProController _remoteScenario;
    /// <summary>
    /// Overlay that exists only between OpenTimingScheduler and the moment it closes. Null means no
    /// list is shown, and every list method checks for that.
    /// </summary>
    syvelinIGui3dTimingSchedulerProController _timingScheduler;

    /// <summary>
    /// Local z offset of the button, set to -0.001 in onAwake so the button sits just off the row's
    /// surface.
    /// </summary>
    float _zHeight;
    syvelin.Eden.ESceneRecorderState _scenarioState;
    /// <summary>
    /// Remembered so a newly opened scheduler can preselect it. It changes only through
    /// SetPlayMode, not when the user picks an option.
    /// </summary>
    syvelin.Eden.ESceneRecorderPlayMode _playMode = syvelin.Eden.ESceneRecorderPlayMode.Normal;

    syvelinGui3dEveRowRemoteScenarioProValueEvent _onValueChangeCallback;
    syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    syvelinGui3dEveRowRemoteScenarioProEvent _onListButtonClickedCallback;
    syvelinGui3dEveRowRemoteScenarioProEvent _onCloseListCallback;
    syvelinGui3dEveRowRemoteScenarioProModeEvent _onPlayModeCallback;
    syvelinGui3dEveRowProEvent _onClickedCallback;

    bool _isHide;
    bool _isDisable;

    public syvelinIGui3dMesh remoteScenarioMesh { get { return (this._remoteScenario.item.mesh); } }
    public bool isRemoteScenarioGfxActive { get { return (this._remoteScenario.item.isActive); } }
    /// <summary>
    /// True exactly while the scheduler overlay is open.
    /// </summary>
    public bool isRemoteScenarioListGfxActive { get { return (this._timingScheduler == null) ? false : true; } }

    public syvelinGui3dEveRowProController baseItemRow { get { return (this._baseItem); } }
    public syvelinIGui3dItem item { get { return (this._baseItem.item); } }
    public syvelinIGui3dMeshText text { get { return (this._baseItem.text); } }
    public float zHeight { get { return (this._zHeight); } }

    public bool isFeedbackBarVisible
    {
        get
        {
            return (this._baseItem.isFeedbackBarVisible);
        }
        set
        {
            this._baseItem.isFeedbackBarVisible = value;
        }
    }

    public bool isArrowSubMenuVisible
    {
        get
        {
            return (this._baseItem.isArrowSubMenuVisible);
        }
        set
        {
            this._baseItem.isArrowSubMenuVisible = value;
        }
    }

    public syvelinGui3dEveRowRemoteScenarioProValueEvent onValueChangeCallback
    {
        get
        {
            return (this._onValueChangeCallback);
        }
        set
        {
            this._onValueChangeCallback = value;
        }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get
        {
            return (this._onClickComponentCallback);
        }
        set
        {
            this._onClickComponentCallback = value;
        }
    }

    public syvelinGui3dEveRowRemoteScenarioProEvent onListButtonClickedCallback
    {
        get
        {
            return (this._onListButtonClickedCallback);
        }
        set
        {
            this._onListButtonClickedCallback = value;
        }
    }

    public syvelinGui3dEveRowRemoteScenarioProEvent onCloseListCallback
    {
        get
        {
            return (this._onCloseListCallback);
        }
        set
        {
            this._onCloseListCallback = value;
        }
    }

    public syvelinGui3dEveRowRemoteScenarioProModeEvent onPlayModeCallback
    {
        get
        {
            return (this._onPlayModeCallback);
        }
        set
        {
            this._onPlayModeCallback = value;
        }
    }

    public syvelinGui3dEveRowProEvent onClickedCallback
    {
        get
        {
            return (this._onClickedCallback);
        }
        set
        {
            this._onClickedCallback = value;
        }
    }

    /// <summary>
    /// Re-runs the whole layout on each call, not just when something changed.
    /// </summary>
    public void Update()
    {
        this.update_presentation();
    }

    public bool IsHide
    {
        get
        {
            return this._isHide;
        }
        // Acts only on a real change. It forwards the flag to the base row and re-lays out, which
        // switches the button mesh's transparent flag.
        set
        {
            if (this._isHide != value)
            {
                this._isHide = value;

                this._baseItem.IsHide = value;
                this.update_presentation();
            }
        }
    }

    public bool IsDisable
    {
        get
        {
            return this._isDisable;
        }
        // Acts only on a real change. update_presentation then dims the button and, unless
        // DisableAllInteraction is in force, makes it non-interactive.
        set
        {
            if (this._isDisable != value)
            {
                this._isDisable = value;

                this._baseItem.IsDisable = value;
                this.update_presentation();
            }
        }
    }

    private bool _isTimerMode;
    /// <summary>
    /// While true, clicks go to onClickComponentCallback instead of changing the scenario state,
    /// and long presses do nothing.
    /// </summary>
    public bool isTimerMode
    {
        get
        {
            return this._isTimerMode;
        }
        set
        {
            this._isTimerMode = value;
        }
    }

    /// <summary>
    /// Sets up the base row first, because its item is needed for the event subscriptions and as
    /// the button's parent. The button is created, parented under the row, pushed to z -0.001, and
    /// given the skin's "star" icon.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        this._behaviour = behaviour;

        this._baseItem.onAwake(behaviour);

        this._baseItem.item.onScreenChangedCallback += this.onScreenChanged;
        this._baseItem.item.onLayerChangedCallback += this.onLayerChanged;
        this._baseItem.item.onSizeChangedCallback += this.onSizeChanged;
        this._baseItem.item.onTransparencyCallback += this.onTransparencyChanged;

        Vector3 offset = new Vector3(0, 0, -0.001f);

        this._remoteScenario = syvelin.Unity.Gui.System.CreateButton();
        this._remoteScenario.item.gameObject.transform.parent = this._baseItem.item.transform;
        this._remoteScenario.item.gameObject.transform.localPosition = new Vector3(this._remoteScenario.item.gameObject.transform.localPosition.x, this._remoteScenario.item.gameObject.transform.localPosition.y, offset.z);
        this._remoteScenario.text.text = string.Empty;
        this._remoteScenario.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveIcons.texture;

        // The skin returns the icon rect packed as size in x,y and texture offset in z,w.
        Vector4 rect = syvelin.Unity.Gui.System.skin.eveIcons.Get("star");
        this._remoteScenario.item.mesh.textureSize = new Vector2(rect.x, rect.y);
        this._remoteScenario.item.mesh.textureOffset = new Vector2(rect.z, rect.w);
        this._remoteScenario.item.mesh.color = Color.white;

        this._remoteScenario.toggle = false;
        // Turns on the long-press event handled below, alongside plain clicks.
        this._remoteScenario.longDown = true;
        this._remoteScenario.onGfxStateCallback = delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {

        };
        // In normal mode, a click moves Play or Recording to Stop and Stop or StopAndSave to Play,
        // and reports the new state. Any other state is left unchanged. co_Manager runs either way
        // so the icon colour and blinking follow the state.
        this._remoteScenario.onClickedCallback = delegate(syvelinIGui3dButtonProController sender)
        {
            if (this._isTimerMode == false)
            {
                switch (this._scenarioState)
                {
                    case syvelin.Eden.ESceneRecorderState.Play:
                    case syvelin.Eden.ESceneRecorderState.Recording:
                        this._scenarioState = syvelin.Eden.ESceneRecorderState.Stop;
                        if (this._onValueChangeCallback != null)
                        {
                            this._onValueChangeCallback(this, this._scenarioState);
                        }
                        break;
                    case syvelin.Eden.ESceneRecorderState.Stop:
                    case syvelin.Eden.ESceneRecorderState.StopAndSave:
                        this._scenarioState = syvelin.Eden.ESceneRecorderState.Play;

                        if (this._onValueChangeCallback != null)
                        {
                            this._onValueChangeCallback(this, this._scenarioState);
                        }
                        break;
                    default:
                        break;
                }
                this.co_Manager();
            }
            else if (this._onClickComponentCallback != null)
            {
                this._onClickComponentCallback();
            }
        };

        // When not recording, a long press opens the scheduler and then raises
        // onListButtonClickedCallback. While recording, it sets StopAndSave and reports it without
        // calling co_Manager.
        this._remoteScenario.onLongDownCallback = delegate(syvelinIGui3dButtonProController sender)
        {
            if (this._isTimerMode == false)
            {
                if (this._scenarioState != syvelin.Eden.ESceneRecorderState.Recording)
                {
                    this.OpenTimingScheduler();
                    if (this._onListButtonClickedCallback != null)
                    {
                        this._onListButtonClickedCallback(this);
                    }
                }
                else
                {
                    this._scenarioState = syvelin.Eden.ESceneRecorderState.StopAndSave;
                    if (this._onValueChangeCallback != null)
                    {
                        this._onValueChangeCallback(this, this._scenarioState);
                    }
                }
            }
        };

        this._zHeight = offset.z;
    }

    /// <summary>
    /// Destroys the overlay here because only this controller holds a reference to it, then lets
    /// the base row clean up.
    /// </summary>
    public void onDestroy()
    {
        if (this._timingScheduler != null)
        {
            UnityEngine.GameObject.Destroy(this._timingScheduler.item.gameObject);
            this._timingScheduler = null;
        }

        this._baseItem.onDestroy();
    }

    private void onScreenChanged(float w, float h)
    {
        this.update_presentation();
    }

    /// <summary>
    /// Moves the overlay and the button to the row's new layer so all three render on the same
    /// layer.
    /// </summary>
    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        if (this._timingScheduler != null)
        {
            this._timingScheduler.item.layer = oObj.layer;
        }
        this._remoteScenario.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        this.update_presentation();
    }

    /// <summary>
    /// When disabled, the incoming value is turned into (1 - t) * (1 - disableFactor). For example,
    /// t = 0.2 with a factor of 0.6 gives 0.8 * 0.4 = 0.32. update_presentation applies the same
    /// formula.
    /// </summary>
    private void onTransparencyChanged(float transparency)
    {
        if (this._isDisable == true)
        {
            if (this._timingScheduler != null)
            {
                this._timingScheduler.item.transparency = (1f - transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
            }

            this._remoteScenario.item.transparency = (1f - transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
        }
        else
        {
            if (this._timingScheduler != null)
            {
                this._timingScheduler.item.transparency = transparency;
            }

            this._remoteScenario.item.transparency = transparency;
        }
    }

    /// <summary>
    /// Lays out the button for the current visual style. It then sizes the overlay, applies the
    /// hide and disable flags, and finally pushes the style to the base row before updating it. The
    /// base row therefore repaints after the button has been placed.
    /// </summary>
    private void update_presentation()
    {
        switch (this.item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                {
                    Vector3 size = this._baseItem.item.size;

                    // In row style, the button size comes from the row width, and its mesh is
                    // drawn at 0.75 of that size.
                    this._remoteScenario.item.size = (Vector3)msUtility.CalculateComponentSize(this._baseItem.item.size.x, 1);
                    this._remoteScenario.item.mesh.scale = msUtility.CalculateScale(this._remoteScenario.item.size, 0.75f);
                    this._remoteScenario.item.mesh.Update();

                    Vector3 offset = this._remoteScenario.item.gameObject.transform.localPosition;
                    {
                        // Right-aligns the button: x = rowWidth - buttonWidth. For a 400x60 row
                        // with a 60x60 button, this gives x = 340 and y = -30 + 30 = 0.
                        this._remoteScenario.item.gameObject.transform.localPosition = new Vector3(size.x - this._remoteScenario.item.size.x, -size.y / 2 + this._remoteScenario.item.size.y / 2, offset.z);
                    }

                    {
                        // The label's offset and the button width are the space the text must
                        // share with the row width. The resulting overflow scale shrinks the label
                        // so it does not run under the button.
                        List<float> list = new List<float>();
                        list.Add(this._baseItem.text.offset.x);
                        list.Add(this._remoteScenario.item.size.x);

                        Vector3 factor = msUtility.TextOverFlowScale(list, this._baseItem.item.size.x);
                        this._baseItem.overflowScale = factor;
                        this._baseItem.text.Update();
                    }
                }
                break;
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                {
                    Vector3 size = this._baseItem.item.size;

                    // In icon style, the button takes the whole row size, so the centring term
                    // (size.x - button.x) / 2 comes out as 0.
                    this._remoteScenario.item.size = size;
                    this._remoteScenario.item.mesh.scale = msUtility.CalculateScale(this._remoteScenario.item.size, 0.75f);
                    this._remoteScenario.item.mesh.Update();

                    Vector3 offset = this._remoteScenario.item.gameObject.transform.localPosition;
                    {
                        this._remoteScenario.item.gameObject.transform.localPosition = new Vector3((size.x - this._remoteScenario.item.size.x) / 2f, -size.y / 2 + this._remoteScenario.item.size.y / 2, offset.z);
                    }
                }
                break;
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                {
                    Vector3 size = this._baseItem.item.size;

                    // Summary style lays out the button exactly as icon style does.
                    this._remoteScenario.item.size = size;
                    this._remoteScenario.item.mesh.scale = msUtility.CalculateScale(this._remoteScenario.item.size, 0.75f);
                    this._remoteScenario.item.mesh.Update();

                    Vector3 offset = this._remoteScenario.item.gameObject.transform.localPosition;
                    {
                        this._remoteScenario.item.gameObject.transform.localPosition = new Vector3((size.x - this._remoteScenario.item.size.x) / 2f, -size.y / 2 + this._remoteScenario.item.size.y / 2, offset.z);
                    }
                }
                break;
        }

        if (this._timingScheduler != null)
        {
            // The overlay covers the whole app screen. It is placed 1 unit lower in z than the
            // row, and this is recomputed on every layout pass.
            this._timingScheduler.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            this._timingScheduler.item.AlignToScreen(msScreen.AlignmentMode);
            this._timingScheduler.item.transform.position = new Vector3(this._timingScheduler.item.transform.position.x, this._timingScheduler.item.transform.position.y, this._baseItem.item.transform.position.z - 1f);
        }

        if (this._isHide == true)
        {
            this._remoteScenario.item.mesh.isTrasparent = true;
        }
        else
        {
            this._remoteScenario.item.mesh.isTrasparent = false;
        }

        if (this._isDisable == true)
        {
            this._remoteScenario.item.transparency = (1f - this._baseItem.item.transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor);
            // Leaves interactivity alone while DisableAllInteraction is set, so that lock is not
            // undone by a disable or enable change.
            if (this._disableAllInteraction == false)
            {
                this._remoteScenario.item.isInteractive = false;
            }
        }
        else
        {
            this._remoteScenario.item.transparency = this._baseItem.item.transparency;
            if (this._disableAllInteraction == false)
            {
                this._remoteScenario.item.isInteractive = true;
            }
        }

        this._baseItem.item.eVisualStyle = this.item.eVisualStyle;
        this._baseItem.Update();
    }

    public syvelin.Eden.ESceneRecorderState GetValue()
    {
        return (this._scenarioState);
    }

    /// <summary>
    /// Changes the state without raising onValueChangeCallback, so outside code can sync the row.
    /// Only the icon colour and blinking are refreshed.
    /// </summary>
    public void SetValue(syvelin.Eden.ESceneRecorderState eNewValue)
    {
        this._scenarioState = eNewValue;
        this.co_Manager();
    }

    /// <summary>
    /// A null icon is stored, so GetIcon then returns null, but the mesh keeps its current texture.
    /// </summary>
    public void SetIcon(IconModel icon)
    {
        this._iconScenario = icon;
        if (icon != null)
        {
            this._remoteScenario.item.mesh.texture = this._iconScenario.Icon;
            this._remoteScenario.item.mesh.textureSize = this._iconScenario.IconTextureSize;
            this._remoteScenario.item.mesh.textureOffset = this._iconScenario.IconTextureOffset;
            this._remoteScenario.item.mesh.Update();
        }
    }

    public IconModel GetIcon()
    {
        return (this._iconScenario);
    }

    /// <summary>
    /// Play restarts blinking, but only if the row's item is active, since a coroutine cannot be
    /// started on an inactive object. The host's OnEnable starts it later in that case. Every other
    /// state stops blinking and paints the icon solid: red while Recording, white otherwise.
    /// </summary>
    private void co_Manager()
    {
        if (this._scenarioState == syvelin.Eden.ESceneRecorderState.Play)
        {
            this._behaviour.StopAllCoroutines();
            if (this._baseItem.item.isActive == true)
            {
                this._behaviour.StartCoroutine("co_Blink");
            }
        }
        else
        {
            Color32 cl = (Color32)this._remoteScenario.item.mesh.color;

            this._behaviour.StopAllCoroutines();
            this._remoteScenario.item.mesh.color = (Color)new Color32(cl.r, cl.g, cl.b, (byte)255);
            if (this._scenarioState == syvelin.Eden.ESceneRecorderState.Recording)
            {
                this._remoteScenario.item.mesh.color = Color.red;
            }
            else
            {
                this._remoteScenario.item.mesh.color = Color.white;
            }
            this._remoteScenario.item.mesh.Update();
        }
    }

    private bool _disableAllInteraction;
    /// <summary>
    /// Sets interactivity on both the row and the button at once. The flag also keeps
    /// update_presentation from changing the button's interactivity afterwards.
    /// </summary>
    public void DisableAllInteraction(bool value)
    {
        this._disableAllInteraction = value;

        this.item.isInteractive = !value;
        this._remoteScenario.item.isInteractive = !value;
    }

    /// <summary>
    /// Destroys any open overlay first, so at most one exists at a time. The new one copies the
    /// row's transparency, layer and label.
    /// </summary>
    private void OpenTimingScheduler()
    {
        if (this._timingScheduler != null)
        {
            GameObject.Destroy(this._timingScheduler.item.gameObject);
            this._timingScheduler = null;
        }

        this._timingScheduler = msFactory.CreateTimingScheduler("_timingScheduler");
        this._timingScheduler.item.transparency = this._baseItem.item.transparency;
        this._timingScheduler.item.layer = this._baseItem.item.layer;
        this._timingScheduler.item.name = "_timingScheduler";
        this._timingScheduler.label = this._baseItem.label;
        this._timingScheduler.setOptionIcon(IconModel.Rec);

        // The option icons are indexed 0, 1 and 2 for Normal, Sunrise and Sunset. The preselection
        // below, the options callback and SetPlayMode all use this same order.
        List<IconModel> listIcon = new List<IconModel>();
        listIcon.Add(IconModel.SwitchOnIcon);
        listIcon.Add(IconModel.SunriseIcon);
        listIcon.Add(IconModel.SunsetIcon);
        this._timingScheduler.setOptionsIcon(listIcon);

        switch (this._playMode)
        {
            case syvelin.Eden.ESceneRecorderPlayMode.Normal:
                this._timingScheduler.optionsSelected = 0;
                break;
            case syvelin.Eden.ESceneRecorderPlayMode.Sunrise:
                this._timingScheduler.optionsSelected = 1;
                break;
            case syvelin.Eden.ESceneRecorderPlayMode.Sunset:
                this._timingScheduler.optionsSelected = 2;
                break;
        }

        this._timingScheduler.enableDays = false;

        // The option bar button moves Recording to StopAndSave, Play to Stop, and Stop or
        // StopAndSave to Recording. It reports the new state, refreshes the icon and closes the
        // overlay without raising onCloseListCallback.
        this._timingScheduler.onOptionBarButtonClickedCallback += delegate(syvelinIGui3dTimingSchedulerProController a)
        {
            switch (this._scenarioState)
            {
                case syvelin.Eden.ESceneRecorderState.Recording:
                    this._scenarioState = syvelin.Eden.ESceneRecorderState.StopAndSave;
                    if (this._onValueChangeCallback != null)
                    {
                        this._onValueChangeCallback(this, this._scenarioState);
                    }
                    break;
                case syvelin.Eden.ESceneRecorderState.Play:
                    this._scenarioState = syvelin.Eden.ESceneRecorderState.Stop;
                    if (this._onValueChangeCallback != null)
                    {
                        this._onValueChangeCallback(this, this._scenarioState);
                    }
                    break;
                case syvelin.Eden.ESceneRecorderState.Stop:
                case syvelin.Eden.ESceneRecorderState.StopAndSave:
                    this._scenarioState = syvelin.Eden.ESceneRecorderState.Recording;
                    if (this._onValueChangeCallback != null)
                    {
                        this._onValueChangeCallback(this, this._scenarioState);
                    }
                    break;
            }
            this.co_Manager();

            GameObject.Destroy(this._timingScheduler.item.gameObject);
            this._timingScheduler = null;
        };

        // Back raises onCloseListCallback before the list is emptied and the overlay is destroyed,
        // so the listener can still read the items.
        this._timingScheduler.onBackCallback += delegate(syvelinIGui3dTimingSchedulerProController a)
        {
            if (this._onCloseListCallback != null)
            {
                this._onCloseListCallback(this);
            }

            this._timingScheduler.removeItems();

            GameObject.Destroy(this._timingScheduler.item.gameObject);
            this._timingScheduler = null;
        };

        // Maps the selected index back to a play mode and reports it. Indices outside 0 to 2 are
        // ignored.
        this._timingScheduler.onOptionsButtonClickedCallback += delegate(syvelinIGui3dTimingSchedulerProController sender)
        {
            if (this._onPlayModeCallback != null)
            {
                switch (sender.optionsSelected)
                {
                    case 0:
                        this._onPlayModeCallback(this, syvelin.Eden.ESceneRecorderPlayMode.Normal);
                        break;
                    case 1:
                        this._onPlayModeCallback(this, syvelin.Eden.ESceneRecorderPlayMode.Sunrise);
                        break;
                    case 2:
                        this._onPlayModeCallback(this, syvelin.Eden.ESceneRecorderPlayMode.Sunset);
                        break;
                }
            }
        };

        this.update_presentation();
    }

    /// <summary>
    /// Does nothing while the overlay is closed or when the item is null.
    /// </summary>
    public void addItemToList(syvelinIGui3dBaseController item)
    {
        if (this._timingScheduler != null && item != null)
        {
            this._timingScheduler.addItem(item);
        }
    }

    public void removeItemToList(syvelinIGui3dBaseController item)
    {
        if (this._timingScheduler != null && item != null)
        {
            this._timingScheduler.removeItem(item);
        }
    }

    public void removeItemsToList()
    {
        if (this._timingScheduler != null && this.item != null)
        {
            this._timingScheduler.removeItems();
        }
    }

    /// <summary>
    /// Returns null, not an empty list, while the overlay is closed.
    /// </summary>
    public List<syvelinIGui3dBaseController> GetItems()
    {
        if (this._timingScheduler != null)
        {
            return this._timingScheduler.GetItems();
        }
        return null;
    }

    /// <summary>
    /// Stores the mode so a later overlay opens with it preselected, and updates the selection at
    /// once if an overlay is already open.
    /// </summary>
    public void SetPlayMode(syvelin.Eden.ESceneRecorderPlayMode playMode)
    {
        this._playMode = playMode;

        if (this._timingScheduler != null)
        {
            switch (playMode)
            {
                case syvelin.Eden.ESceneRecorderPlayMode.Normal:
                    this._timingScheduler.optionsSelected = 0;
                    break;
                case syvelin.Eden.ESceneRecorderPlayMode.Sunrise:
                    this._timingScheduler.optionsSelected = 1;
                    break;
                case syvelin.Eden.ESceneRecorderPlayMode.Sunset:
                    this._timingScheduler.optionsSelected = 2;
                    break;
                default:
                    break;
            }
        }   
    }
}
