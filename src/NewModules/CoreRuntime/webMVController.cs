/*
 * Binds a Web node to a browser row. The constructor applies the current edit mode and subscribes
 * to the node's value and hide/disable events and to the row's tap and open-browser events. The
 * open-browser event calls openPage, which fetches the page manager on first use, loads the node's
 * value and records in _isPageOpen that it did so. Destroy hides the page only when that flag is
 * set. Local changes are dispatched and show the feedback bar, and server changes set the bar from
 * isWaitingResponse.
 */
using System.Linq;

// Joins a Web node and its browser row: the row opens the node's address (the value the server sends) in the
// app's shared web page (msUtility.WebPageManager()); a new address from the server is the one the next tap opens.
public class webMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Web _webNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowBrowserProController _webGfx;
    msSceneController _msSceneController;
    /// <summary>
    /// Null until the first openPage call that has a non-empty address.
    /// </summary>
    WebPageManager _webManager;
    /// <summary>
    /// Set by the first load and cleared only in Destroy; nothing in this class resets it when the
    /// page is closed some other way.
    /// </summary>
    bool _isPageOpen = false;

    public webMVController(syvelin.Eden.SceneGraph.Web webNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowBrowserProController webGfx, msSceneController msSceneController = null, bool isInListView = false)
    {
        _webNode = webNode;
        _eve = eve;
        _webGfx = webGfx;
        _msSceneController = msSceneController;

        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_webNode != null && _webGfx != null)
        {
            _webGfx.baseItemRow.boldText = _webNode.boldText;
            _webGfx.isFeedbackBarVisible = _webNode.isWaitingResponse;
            _webNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _webNode.onValueChangeCallback += onValueChangeCallback;
            _webGfx.onClickComponentCallback += onBuildOptions;

            // The open-browser event is separate from onClickComponentCallback and opens the page
            // in any edit mode, since openPage does not look at the mode.
            _webGfx.onOpenBrowserCallback += delegate (syvelinIGui3dEveRowBrowserProController sender)
            {
                openPage();
            };
            _webNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Web WebNode { get { return _webNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowBrowserProController WebGfx { get { return _webGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _webGfx; } }

    public string referenceID
    {
        get
        {
            if (_webNode != null)
            {
                return _webNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _webNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_webNode != null)
        {
            _webNode.onValueChangeCallback -= onValueChangeCallback;
            _webNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // Hides the shared page only if this controller loaded something into it. A controller
        // that never opened a page leaves it alone.
        if (_isPageOpen && _webManager != null)
        {
            _webManager.Hide();
        }
        _isPageOpen = false;

        _eve = null;
        _webNode = null;
        _webGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_webGfx != null)
        {
            _webGfx.Update();
        }
    }

    // the node's address in the shared web page
    void openPage()
    {
        // A null or empty address does nothing, leaving _webManager and _isPageOpen as they were.
        if (string.IsNullOrEmpty(_webNode.value))
        {
            return;
        }
        // Fetched lazily, so a row that is never opened never asks for the manager; later calls
        // reuse the same one.
        if (_webManager == null)
        {
            _webManager = msUtility.WebPageManager();
        }
        // Reads _webNode.value at call time rather than a stored copy.
        _webManager.Load(_webNode.value, UnityEngine.Color.white, true);
        _isPageOpen = true;
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _webGfx.IsHide = sender.isHide;
        _webGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        // Example: a local edit shows the feedback bar; a later Eve change with isWaitingResponse
        // false hides it. Other EChanger values are ignored.
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _webGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _webGfx.isFeedbackBarVisible = _webNode.isWaitingResponse;
                break;
        }
    }

    /// <summary>
    /// The confirm bar is hidden first for every mode, and only Favorites can show it again. Info,
    /// Normal and Recording clear timer mode, the timer, EditUI and Favorites modes set it, and
    /// other modes leave it unchanged.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_webGfx != null)
        {
            _webGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_webGfx != null)
                {
                    _webGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_webGfx != null)
                {
                    _webGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_webGfx != null)
                {
                    _webGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // A membership test on reference: the bar shows if the current favourite
                        // node already lists this node.
                        _webGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _webNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _webNode != null && _eve != null && _webGfx != null;
    }

    /// <summary>
    /// There is no Normal case; opening the page is left to onOpenBrowserCallback. In Favorites the
    /// confirm bar is shown at once instead of waiting for a mode change.
    /// </summary>
    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_webNode, _webGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // The node is detached before RefreshCurrentNode, so the refresh works on the
                    // tree without it.
                    _webNode.parent.RemoveChild(_webNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_webNode);
                    _webGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
