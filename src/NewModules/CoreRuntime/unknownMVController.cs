/*
 * Binds a node that has no dedicated row type to a plain row. The constructor subscribes to the
 * node's value and hide/disable events and to the row's click. A local change (EChanger.Model) is
 * dispatched to the server and turns the feedback bar on at once. A server change (EChanger.Eve)
 * sets the bar back to the node's isWaitingResponse. Clicks go through onBuildOptions, which acts
 * only in EditUI and Favorites, and Destroy undoes the constructor's subscriptions, including the
 * click.
 */
using System.Linq;

// Joins a node of a type the app does not show with a plain row showing the node's name; in the edit modes
// the row's tap gives the edit UI (remove) and favourites as the other rows do.
public class unknownMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Base _unknownNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowProController _unknownGfx;
    msSceneController _msSceneController;

    public unknownMVController(syvelin.Eden.SceneGraph.Base unknownNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowProController unknownGfx, msSceneController msSceneController = null)
    {
        _unknownNode = unknownNode;
        _eve = eve;
        _unknownGfx = unknownGfx;
        _msSceneController = msSceneController;

        // Runs before the null check below, so the handler tests _unknownGfx itself.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_unknownNode != null && _unknownGfx != null)
        {
            _unknownGfx.boldText = _unknownNode.boldText;
            // Carries over a pending request, so a row built while the node still waits for an
            // answer shows the bar from the start.
            _unknownGfx.isFeedbackBarVisible = _unknownNode.isWaitingResponse;
            _unknownNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _unknownNode.onValueChangeCallback += onValueChangeCallback;
            _unknownGfx.onClickedCallback += onClicked;

            _unknownNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Base UnknownNode { get { return _unknownNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowProController UnknownGfx { get { return _unknownGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _unknownGfx; } }

    public string referenceID
    {
        get
        {
            if (_unknownNode != null)
            {
                return _unknownNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _unknownNode; } }

    /// <summary>
    /// The node and click handlers are removed only when their objects exist. The fields are then
    /// cleared so late callbacks fail isValid and return.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_unknownNode != null)
        {
            _unknownNode.onValueChangeCallback -= onValueChangeCallback;
            _unknownNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }
        if (_unknownGfx != null)
        {
            _unknownGfx.onClickedCallback -= onClicked;
        }

        _eve = null;
        _unknownNode = null;
        _unknownGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_unknownGfx != null)
        {
            _unknownGfx.Update();
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _unknownGfx.IsHide = sender.isHide;
        _unknownGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        // Example: a local edit dispatches and shows the bar; a later Eve change that finds
        // isWaitingResponse false hides it again. Other EChanger values are ignored.
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _unknownGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _unknownGfx.isFeedbackBarVisible = _unknownNode.isWaitingResponse;
                break;
        }
    }

    /// <summary>
    /// Every mode first hides the confirm bar. Only Favorites is handled after that, and this row
    /// has no timer mode to switch.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_unknownGfx != null)
        {
            _unknownGfx.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Favorites:
                if (_unknownGfx != null)
                {
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // The bar shows if any entry of the current favourite node's list has this
                        // node's reference.
                        _unknownGfx.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _unknownNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _unknownNode != null && _eve != null && _unknownGfx != null;
    }

    /// <summary>
    /// The sender is not needed; what a click does depends only on the global edit mode.
    /// </summary>
    void onClicked(syvelinIGui3dEveRowProController sender)
    {
        onBuildOptions();
    }

    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_unknownNode, _unknownGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // The node is detached before RefreshCurrentNode, so the refresh works on the
                    // tree without it.
                    _unknownNode.parent.RemoveChild(_unknownNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    // Shown right away rather than waiting for onChangeEditMode to recompute it
                    // from favoriteList.
                    _msSceneController.AddFavoriteToCurrentNode(_unknownNode);
                    _unknownGfx.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
