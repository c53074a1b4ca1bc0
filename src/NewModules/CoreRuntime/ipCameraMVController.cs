/*
 * The protected constructor is shared with subclasses. It sets the widget label, subscribes to the
 * node and edit-mode events, computes GUI behaviour, and calls the virtual startStream, which
 * ipCameraImageMVController overrides for a still image. _streamUrl holds the address now playing.
 * An Eve change restarts the stream only when the node's url differs from it. stopStream lets the
 * widget leave its stream through onDestroyCamera and clears _streamUrl; Destroy calls it after
 * removing the node subscriptions. Unlike the other rows, this one has no feedback bar or favorite
 * confirm bar.
 */
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;

// Joins an IPCamera node and its camera widget: the stream at the node's address (the value the server
// sends) plays on the widget through MediaStreamManager; a new address restarts it, and the stream stops
// when the row goes. ipCameraImageMVController is the same join for a still image.
public class ipCameraMVController : IBaseMVController
{
    protected Base _ipCameraNode;
    syvelin.Eden.IEveClientController _eve;
    protected syvelinIGui3dEveIPCameraProController _ipCameraGfx;
    msSceneController _msSceneController;
    /// <summary>
    /// Empty means nothing is playing. Each Eve change compares it with the node's url.
    /// </summary>
    protected string _streamUrl = string.Empty;

    /// <summary>
    /// Public constructor for a live camera; it forwards the node as Base to the protected
    /// constructor, which subclasses also use.
    /// </summary>
    public ipCameraMVController(IPCamera ipCameraNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveIPCameraProController ipCameraGfx, ResourcesManager m_resources, msSceneController msSceneController = null)
        : this((Base)ipCameraNode, eve, ipCameraGfx, msSceneController)
    {
    }

    protected ipCameraMVController(Base ipCameraNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveIPCameraProController ipCameraGfx, msSceneController msSceneController)
    {
        _ipCameraNode = ipCameraNode;
        _eve = eve;
        _ipCameraGfx = ipCameraGfx;
        _msSceneController = msSceneController;

        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_ipCameraNode != null && _ipCameraGfx != null)
        {
            _ipCameraGfx.label = _ipCameraNode.name;
            _ipCameraNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _ipCameraNode.onValueChangeCallback += onValueChangeCallback;
            _ipCameraGfx.onClickComponentCallback += onBuildOptions;
            // Called after the behaviour handler is subscribed, so hide and disable reach the
            // widget.
            _ipCameraNode.ComputeGuiBehaviour();

            // Last step of the constructor: the label and subscriptions are already in place. It
            // starts nothing if the node has no url.
            startStream();
        }
    }

    public IPCamera IPCameraNode { get { return _ipCameraNode as IPCamera; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveIPCameraProController IPCameraGfx { get { return _ipCameraGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _ipCameraGfx; } }

    public string referenceID
    {
        get
        {
            if (_ipCameraNode != null)
            {
                return _ipCameraNode.reference;
            }
            // Returned when no node is set, either none given or cleared by Destroy.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _ipCameraNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_ipCameraNode != null)
        {
            _ipCameraNode.onValueChangeCallback -= onValueChangeCallback;
            _ipCameraNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }
        // Runs after the node events are removed, so no Eve change can start the stream again once
        // it has stopped.
        stopStream();

        // With these cleared, isValid is false and late value events are ignored.
        _eve = null;
        _ipCameraNode = null;
        _ipCameraGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_ipCameraGfx != null)
        {
            _ipCameraGfx.Update();
        }
    }

    /// <summary>
    /// A null or empty url starts nothing and leaves _streamUrl as it was. Otherwise the loader is
    /// shown and the node's format, useTCP and buffer settings go to MediaStreamManager with the
    /// widget.
    /// </summary>
    protected virtual void startStream()
    {
        IPCamera camera = (IPCamera)_ipCameraNode;
        if (string.IsNullOrEmpty(camera.url))
        {
            return;
        }
        _streamUrl = camera.url;
        _ipCameraGfx.ShowLoader();
        MediaStreamManager.AddStreaming(_streamUrl, camera.format, _ipCameraGfx, camera.useTCP, camera.buffer);
    }

    // the widget leaves its stream (the stream ends with its last widget), once: not again when the widget is destroyed
    void stopStream()
    {
        if (_ipCameraGfx != null && _ipCameraGfx.onDestroyCamera != null)
        {
            _ipCameraGfx.onDestroyCamera(_ipCameraGfx);
            _ipCameraGfx.onDestroyCamera = null;
        }
        // Cleared even when there was no handler, so the next Eve change with any non-empty url
        // starts a stream again.
        _streamUrl = string.Empty;
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // No isValid check is needed, since Destroy unsubscribes this before clearing
        // _ipCameraGfx.
        _ipCameraGfx.IsHide = sender.isHide;
        _ipCameraGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case EChanger.Model:
                // Model changes are only forwarded; no feedback bar is shown for a camera.
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                // For example, if "a" is playing and Eve sends "b", the old stream stops and "b"
                // starts. "a" again does nothing. An empty url stops the stream, and startStream
                // then returns without starting one.
                if (_ipCameraNode is IPCamera && ((IPCamera)_ipCameraNode).url != _streamUrl)
                {
                    stopStream();
                    startStream();
                }
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        // Without a widget there is nothing to set; the camera has no confirm bar, so Favorites
        // only sets timer mode.
        if (_ipCameraGfx == null)
        {
            return;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                _ipCameraGfx.isTimerMode = false;
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
            case EEditMode.Favorites:
                _ipCameraGfx.isTimerMode = true;
                break;
        }
    }

    bool isValid()
    {
        return _ipCameraNode != null && _eve != null && _ipCameraGfx != null;
    }

    void onBuildOptions()
    {
        // Only EditUI and Favorites react to a tap.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_ipCameraNode, _ipCameraGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // Detaches the node from its parent, then refreshes the current node through
                    // the scene controller if present.
                    _ipCameraNode.parent.RemoveChild(_ipCameraNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    // The favorite is added, but no confirm bar is shown for a camera.
                    _msSceneController.AddFavoriteToCurrentNode(_ipCameraNode);
                }
                break;
        }
    }
}
