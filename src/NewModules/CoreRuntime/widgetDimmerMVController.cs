/*
 * Binds one Dimmer scene node to one dimmer row widget for as long as the controller lives. The
 * constructor copies the node's current state onto the row, subscribes to node events, and wires
 * the row's switch and slider to the node. Node value changes go one of two ways. Locally made
 * changes are forwarded through the client controller and mark the row as waiting. Server changes
 * redraw the row. The current edit mode decides whether the row shows timer styling and the
 * favorites confirm bar, and what a click on the row does. Destroy detaches the node and edit-mode
 * handlers and drops the references.
 */
using System.Linq;

// Joins a Dimmer node and its widget-dimmer row: the row's switch sets the node's power and its slider the
// intensity (the node sends the one changed to the server); the server's power and intensity show on the row.
public class widgetDimmerMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Dimmer _dimmerNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowWidgetDimmerProController _dimmerGfx;
    msSceneController _msSceneController;

    public widgetDimmerMVController(syvelin.Eden.SceneGraph.Dimmer dimmerNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowWidgetDimmerProController dimmerGfx, msSceneController msSceneController = null)
    {
        _dimmerNode = dimmerNode;
        _eve = eve;
        _dimmerGfx = dimmerGfx;
        _msSceneController = msSceneController;

        // Applies the current edit mode before subscribing, so the row is styled correctly right
        // away rather than only after the next mode change.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        // Without both a node and a row there is nothing to bind, so the controller then only
        // tracks edit mode.
        if (_dimmerNode != null && _dimmerGfx != null)
        {
            _dimmerGfx.baseItemRow.boldText = _dimmerNode.boldText;
            _dimmerGfx.isFeedbackBarVisible = _dimmerNode.isWaitingResponse;
            _dimmerNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _dimmerNode.onValueChangeCallback += onValueChangeCallback;
            _dimmerGfx.onClickComponentCallback += onBuildOptions;

            // Runs before the switch and slider handlers are attached, so the initial values
            // written here cannot be sent back to the node through them.
            showValue();

            _dimmerGfx.onSwitchValueChangeCallback += delegate (syvelinIGui3dEveRowWidgetDimmerProController sender)
            {
                // The switch's bool becomes the node's byte power: on is 1, off is 0.
                _dimmerNode.SetPowerValue((byte)(sender.GetSwitchValue() ? 1 : 0));
            };
            _dimmerGfx.onSliderValueChangeCallback += delegate (syvelinIGui3dEveRowWidgetDimmerProController sender)
            {
                _dimmerNode.SetIntensityValue(sender.GetSliderValue());
            };
            // Runs after the behaviour handler is attached, so any hide or disable state it raises
            // reaches the row.
            _dimmerNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Dimmer DimmerNode { get { return _dimmerNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowWidgetDimmerProController DimmerGfx { get { return _dimmerGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _dimmerGfx; } }

    public string referenceID
    {
        get
        {
            if (_dimmerNode != null)
            {
                return _dimmerNode.reference;
            }
            // Without a node, "-1" is returned as the reference.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _dimmerNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_dimmerNode != null)
        {
            _dimmerNode.onValueChangeCallback -= onValueChangeCallback;
            _dimmerNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // Nulling these makes isValid false, so a value callback that still arrives afterwards
        // does nothing.
        _eve = null;
        _dimmerNode = null;
        _dimmerGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_dimmerGfx != null)
        {
            _dimmerGfx.Update();
        }
    }

    // the intensity's range and the switch's mode, then the power and intensity the server gave (the
    // intensity slider's own value until the dimmer has one)
    void showValue()
    {
        _dimmerGfx.min = _dimmerNode.intensity.min;
        _dimmerGfx.max = _dimmerNode.intensity.max;
        _dimmerGfx.step = _dimmerNode.intensity.step;
        _dimmerGfx.digits = _dimmerNode.intensity.digits;
        _dimmerGfx.suffix = _dimmerNode.intensity.suffix;
        // Only the three listed node modes are mapped; any other value leaves the row's switch
        // mode as it was.
        switch (_dimmerNode.power.switchMode)
        {
            case syvelin.Eden.SceneGraph.ESwitchMode.Normal:
                _dimmerGfx.switchMode = EGfxSwitchMode.Normal;
                break;
            case syvelin.Eden.SceneGraph.ESwitchMode.SendOnlyOff:
                _dimmerGfx.switchMode = EGfxSwitchMode.SendOnlyOff;
                break;
            case syvelin.Eden.SceneGraph.ESwitchMode.SendOnlyOn:
                _dimmerGfx.switchMode = EGfxSwitchMode.SendOnlyOn;
                break;
        }
        float intensity = _dimmerNode.GetIntensityValue();
        // float.MinValue is the node's marker for having no intensity yet.
        if (intensity == float.MinValue)
        {
            intensity = _dimmerNode.intensity.value;
        }
        // Any non-zero power shows the switch as on.
        _dimmerGfx.SetSwitchValue(_dimmerNode.GetPowerValue() != 0);
        _dimmerGfx.SetSliderValue(intensity);
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _dimmerGfx.IsHide = sender.isHide;
        _dimmerGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            // Model means the node was changed from this side (for example through SetPowerValue),
            // so the value is sent out and the feedback bar stays up while the reply is awaited.
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _dimmerGfx.isFeedbackBarVisible = true;
                break;

            // Eve means the value came from the server. The bar follows the node's waiting flag
            // and the row is redrawn; any other changer is ignored.
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _dimmerGfx.isFeedbackBarVisible = _dimmerNode.isWaitingResponse;
                showValue();
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_dimmerGfx != null)
        {
            // Cleared on every mode change, and only the Favorites case may show it again.
            _dimmerGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_dimmerGfx != null)
                {
                    _dimmerGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_dimmerGfx != null)
                {
                    _dimmerGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_dimmerGfx != null)
                {
                    _dimmerGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // The confirm bar shows only when the current favorite node already lists
                        // an entry with this dimmer's reference.
                        _dimmerGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _dimmerNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _dimmerNode != null && _eve != null && _dimmerGfx != null;
    }

    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                // In EditUI mode a click opens the edit-UI options for this row; removing the row
                // detaches the node from its parent and refreshes the current scene view.
                editUIMVController editUIMV = new editUIMVController(_dimmerNode, _dimmerGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _dimmerNode.parent.RemoveChild(_dimmerNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    // In Favorites mode a click adds the dimmer to the current favorite node and
                    // shows the confirm bar at once; other modes ignore the click.
                    _msSceneController.AddFavoriteToCurrentNode(_dimmerNode);
                    _dimmerGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
