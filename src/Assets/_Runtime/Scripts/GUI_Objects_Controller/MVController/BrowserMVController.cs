/*
 * Binds a browser scene-graph node to its 3D GUI row. The row's open-browser event opens the
 * node's URL through Application.OpenURL. Model-originated value changes are forwarded to the
 * client controller, and Eve-originated ones are ignored. In Favorites mode, the row shows its
 * confirm action bar when the node's reference is in the current favorite node's list. A click in
 * that mode adds the node to that list. Destroy must be called to drop the static edit-mode
 * subscription.
 */
using System;
using System.Linq;


public class browserMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Browser _browserNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowBrowserProController _browserGfx;
    msSceneController _msSceneController;

    public browserMVController(syvelin.Eden.SceneGraph.Browser browserNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowBrowserProController browserGfx, msSceneController msSceneController = null)
    {
        _browserNode = browserNode;
        _eve = eve;
        _browserGfx = browserGfx;
        _msSceneController = msSceneController;

        // Applies the current edit mode before subscribing, including the Favorites confirm-bar
        // check.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;


        if (_browserNode != null && _browserGfx != null)
        {

            _browserGfx.baseItemRow.boldText = _browserNode.boldText;
            _browserNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;

            _browserNode.onValueChangeCallback += onValueChangeCallback;

            _browserGfx.onClickComponentCallback += onBuildOptions;

            _browserGfx.onOpenBrowserCallback += delegate (syvelinIGui3dEveRowBrowserProController sender)
            {
                // The URL is read from the node each time the event fires, so a changed URL is
                // picked up.
                UnityEngine.Application.OpenURL(_browserNode.url);
            };

            // Runs after the subscriptions above, so any behaviour-change event it raises is
            // already handled by onGuiBehaviourChangeCallback.
            _browserNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Browser BrowserNode { get { return _browserNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowBrowserProController BrowserGfx { get { return _browserGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _browserGfx; } }

    public string referenceID
    {
        get
        {
            if (_browserNode != null)
            {
                return _browserNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _browserNode; } }

    /// <summary>
    /// Mirrors the bar-graph teardown: the static event is dropped first, and node events are
    /// dropped only while a node is held.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_browserNode != null)
        {

            _browserNode.onValueChangeCallback -= onValueChangeCallback;
            _browserNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        _eve = null;
        _browserNode = null;
        _browserGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_browserGfx != null)
        {
            _browserGfx.Update();
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _browserGfx.IsHide = sender.isHide;
        _browserGfx.IsDisable = sender.isDisable;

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
                break;

            // Eve-originated changes leave the graphic untouched; a browser row shows no value.
            case syvelin.Eden.SceneGraph.EChanger.Eve:
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        // Every mode change first hides the confirm bar, and only the Favorites case below can
        // turn it back on.
        if (_browserGfx != null)
        {
            _browserGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
                if (_browserGfx != null)
                {
                    _browserGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_browserGfx != null)
                {
                    _browserGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_browserGfx != null)
                {
                    _browserGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_browserGfx != null)
                {
                    _browserGfx.isTimerMode = true;
                }
                break;
            // Favorites also enables timer mode, and it additionally reflects whether this node is
            // already a favorite.
            case EEditMode.Favorites:
                if (_browserGfx != null)
                {
                    _browserGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // Visible when any list entry shares this node's reference; for example,
                        // with entry references "4" and "7" and a node reference of "7", the bar
                        // is shown.
                        _browserGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _browserNode.reference).Count() > 0 ? true : false;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _browserNode != null && _eve != null && _browserGfx != null;
    }

    void onBuildOptions()
    {

        // Timer ignores clicks. EditUI opens an edit controller whose remove action detaches the
        // node and refreshes the scene.
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_browserNode, _browserGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _browserNode.parent.RemoveChild(_browserNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            // Favorites needs a scene controller. It adds the node to the current favorite node
            // and shows the confirm bar at once, rather than waiting for the next mode change.
            case EEditMode.Favorites:
                if (_msSceneController == null) break;
                _msSceneController.AddFavoriteToCurrentNode(_browserNode);
                _browserGfx.baseItemRow.isConfirmActionBarVisible = true;
                break;
        }
    }
}
