/*
 * Keeps an info-colour row in step with an InfoColor node: the node's value, its hide and disable
 * state, and a feedback bar that stays up while a change awaits the server. The constructor hooks
 * the node's value and behaviour callbacks and the row's tap, then pushes the current value and
 * asks the node to compute its behaviour. Model changes are dispatched and raise the feedback bar,
 * while server changes set the row's value and bar from the node. Edit-mode changes switch timer
 * mode and favourite marking, and Destroy removes the subscriptions.
 */
using System.Linq;

// Joins an InfoColor node and its info-colour row: the server's state shows as the row's icon (its second look for any value but 0).
public class infoColorMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.InfoColor _infoColorNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowInfoColorProController _infoColorGfx;
    /// <summary>
    /// Optional: without it, favourite marking, adding favourites and the page refresh after
    /// removal are skipped.
    /// </summary>
    msSceneController _msSceneController;

    public infoColorMVController(syvelin.Eden.SceneGraph.InfoColor infoColorNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowInfoColorProController infoColorGfx, msSceneController msSceneController = null)
    {
        _infoColorNode = infoColorNode;
        _eve = eve;
        _infoColorGfx = infoColorGfx;
        _msSceneController = msSceneController;

        // Applies the current mode at once, since the subscription only reports later changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_infoColorNode != null && _infoColorGfx != null)
        {
            _infoColorGfx.baseItemRow.boldText = _infoColorNode.boldText;
            // The bar starts from the node's waiting flag, so a change that is already pending
            // shows at once.
            _infoColorGfx.isFeedbackBarVisible = _infoColorNode.isWaitingResponse;
            _infoColorNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _infoColorNode.onValueChangeCallback += onValueChangeCallback;
            _infoColorGfx.onClickComponentCallback += onBuildOptions;

            _infoColorGfx.SetValue(_infoColorNode.value);
            // Called after the behaviour subscription, so any behaviour change it reports reaches
            // onGuiBehaviourChangeCallback.
            _infoColorNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.InfoColor InfoColorNode { get { return _infoColorNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowInfoColorProController InfoColorGfx { get { return _infoColorGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _infoColorGfx; } }

    public string referenceID
    {
        get
        {
            if (_infoColorNode != null)
            {
                return _infoColorNode.reference;
            }
            // Stands for no node, either because none was given or because Destroy has run.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _infoColorNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_infoColorNode != null)
        {
            // Both node subscriptions are removed before the node reference is dropped.
            _infoColorNode.onValueChangeCallback -= onValueChangeCallback;
            _infoColorNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        _eve = null;
        _infoColorNode = null;
        _infoColorGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_infoColorGfx != null)
        {
            _infoColorGfx.Update();
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // Takes the flags from the sender rather than the stored node, and has no isValid check.
        _infoColorGfx.IsHide = sender.isHide;
        _infoColorGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                // The bar goes up as soon as the change is dispatched and comes down only when a
                // server update finds isWaitingResponse false.
                _infoColorGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _infoColorGfx.isFeedbackBarVisible = _infoColorNode.isWaitingResponse;
                // The row shows the node's stored value rather than anything carried by the
                // sender.
                _infoColorGfx.SetValue(_infoColorNode.value);
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_infoColorGfx != null)
        {
            // The confirm bar is hidden first and comes back only in Favorites mode when this node
            // is already a favourite.
            _infoColorGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        // Info, Normal and Recording turn timer mode off; Timer, EditUI, ForceTimer, TimerCalendar
        // and Favorites turn it on; other modes leave it as it was.
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_infoColorGfx != null)
                {
                    _infoColorGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_infoColorGfx != null)
                {
                    _infoColorGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_infoColorGfx != null)
                {
                    _infoColorGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when at least one entry in the current favourite list has this
                        // node's reference.
                        _infoColorGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _infoColorNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _infoColorNode != null && _eve != null && _infoColorGfx != null;
    }

    void onBuildOptions()
    {
        // A row tap acts only in EditUI and Favorites modes; in EditUI only the remove callback is
        // attached to the options popup.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_infoColorNode, _infoColorGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _infoColorNode.parent.RemoveChild(_infoColorNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_infoColorNode);
                    // The confirm bar is shown at once, without waiting for an edit-mode change.
                    _infoColorGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
