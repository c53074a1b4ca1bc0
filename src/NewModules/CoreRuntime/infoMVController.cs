/*
 * Keeps one Info node and its info row in step while the controller lives. The constructor copies
 * the node's bold flag and waiting state onto the row, subscribes to the node's value and
 * GUI-behaviour events and to the edit-mode event, shows the formatted value, and then has the
 * node compute its GUI behaviour. A value changed on this client (Model) is sent to the client
 * controller and the feedback bar is shown. A value from Eve redraws the text, and the bar then
 * follows isWaitingResponse. Destroy removes the node and edit-mode subscriptions and clears the
 * references, so the value handler then returns early.
 */
using System.Linq;

// Joins an Info node and its info row: the server's value shows on the row, in the node's text format.
public class infoMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Info _infoNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowInfoProController _infoGfx;
    msSceneController _msSceneController;

    public infoMVController(syvelin.Eden.SceneGraph.Info infoNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowInfoProController infoGfx, msSceneController msSceneController = null)
    {
        _infoNode = infoNode;
        _eve = eve;
        _infoGfx = infoGfx;
        _msSceneController = msSceneController;

        // Edit mode is applied before the null check below, so it runs even without a node; each
        // branch of the handler guards _infoGfx on its own.
        onChangeEditMode(msUtility.editMode);
        // This is a static event, so the subscription keeps this controller reachable until
        // Destroy removes it.
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_infoNode != null && _infoGfx != null)
        {
            _infoGfx.baseItemRow.boldText = _infoNode.boldText;
            _infoGfx.isFeedbackBarVisible = _infoNode.isWaitingResponse;
            _infoNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _infoNode.onValueChangeCallback += onValueChangeCallback;
            _infoGfx.onClickComponentCallback += onBuildOptions;

            // Shows the current value at once; the value handler only redraws the row when a later
            // change is raised.
            _infoGfx.SetValue(valueText(_infoNode));
            // Runs after the behaviour handler is subscribed, so any hide or disable change it
            // raises reaches the row.
            _infoNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Info InfoNode { get { return _infoNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowInfoProController InfoGfx { get { return _infoGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _infoGfx; } }

    public string referenceID
    {
        get
        {
            if (_infoNode != null)
            {
                return _infoNode.reference;
            }
            // Returned when no node is set, either because none was given or because Destroy has
            // cleared it.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _infoNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_infoNode != null)
        {
            _infoNode.onValueChangeCallback -= onValueChangeCallback;
            _infoNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // Clearing these makes isValid false, so a value event that still arrives does nothing.
        _eve = null;
        _infoNode = null;
        _infoGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_infoGfx != null)
        {
            _infoGfx.Update();
        }
    }

    // the value as the node's text format writes it
    static string valueText(syvelin.Eden.SceneGraph.Info node)
    {
        // Maps the node's TextFormat to the msUtility format, then writes the value with it. The
        // constructor and the Eve branch both use it, so both show the same text.
        return msUtility.AsTextFormatString(node.value, msUtility.AsMSTextFormat(node.TextFormat));
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // There is no isValid check here; Destroy unsubscribes this handler before it clears
        // _infoGfx.
        _infoGfx.IsHide = sender.isHide;
        _infoGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        // Model means the change started here: it is sent to the server and the bar stays up until
        // an Eve change reports the reply. Eve means the server sent a value. Any other changer is
        // ignored.
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _infoGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _infoGfx.isFeedbackBarVisible = _infoNode.isWaitingResponse;
                _infoGfx.SetValue(valueText(_infoNode));
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_infoGfx != null)
        {
            // Reset first, so that only the Favorites branch can turn the confirm bar back on.
            _infoGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_infoGfx != null)
                {
                    _infoGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_infoGfx != null)
                {
                    _infoGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_infoGfx != null)
                {
                    _infoGfx.isTimerMode = true;
                    // Each link may be missing: there may be no scene controller, no current
                    // favorite node or no list. If any is missing, the bar stays hidden.
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // The bar is visible when any favorite has this node's reference; for
                        // example, references "4" and "9" with node "9" give true.
                        _infoGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _infoNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _infoNode != null && _eve != null && _infoGfx != null;
    }

    void onBuildOptions()
    {
        // A tap acts only in EditUI, where it opens the edit panel, and in Favorites, where it
        // adds a favorite; other modes ignore it.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                // The panel controller is not kept; its remove callback captures what it needs.
                editUIMVController editUIMV = new editUIMVController(_infoNode, _infoGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // Removes the node from its parent; the scene controller, if set, then
                    // refreshes the current node so the removal shows.
                    _infoNode.parent.RemoveChild(_infoNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_infoNode);
                    // Shown at once rather than waiting for the next edit-mode change to recompute
                    // it from the favorite list.
                    _infoGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
