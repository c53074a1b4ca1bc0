/*
 * Binds one Seat node to its row. The constructor puts the row into the current edit mode,
 * subscribes to the node's value and hide/disable events and to those of its seatName and seatID
 * children when they exist, and writes the row text. A change made on this side (EChanger.Model)
 * is forwarded with _eve.DispatchNodeValue. A change coming back from the server (EChanger.Eve)
 * only redraws the text. Taps are routed by msUtility.editMode, and Destroy must run before the
 * row is dropped, or the shared edit-mode event keeps calling this object.
 */
using System.Linq;

// Joins a Seat node and its seat row: the row shows the seat the server gives, its name (seatName), else its
// id (seatID), else the node's own value; each of them changing on the server shows again.
public class seatMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.Seat _seatNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveSeatProController _seatGfx;
    msSceneController _msSceneController;

    public seatMVController(syvelin.Eden.SceneGraph.Seat seatNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveSeatProController seatGfx, syvelin.Unity.ResourcesManager m_resources, msSceneController msSceneController = null)
    {
        _seatNode = seatNode;
        _eve = eve;
        _seatGfx = seatGfx;
        _msSceneController = msSceneController;

        // The mode handler runs once before it is subscribed, so the row starts in the current
        // mode. It tests _seatGfx for null itself because it runs ahead of the null check below.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_seatNode != null && _seatGfx != null)
        {
            _seatGfx.baseItemRow.boldText = _seatNode.boldText;
            _seatNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _seatNode.onValueChangeCallback += onValueChangeCallback;
            // seatName and seatID are optional child nodes with the same handler attached. A
            // server update of either one redraws the text, and a local change to one is
            // dispatched with that child as sender.
            if (_seatNode.seatName != null)
            {
                _seatNode.seatName.onValueChangeCallback += onValueChangeCallback;
            }
            if (_seatNode.seatID != null)
            {
                _seatNode.seatID.onValueChangeCallback += onValueChangeCallback;
            }
            _seatGfx.onClickComponentCallback += onBuildOptions;

            _seatGfx.SetText(seatText());
            // ComputeGuiBehaviour runs only after onGuiBehaviourChangeCallback is attached, so any
            // hide or disable state it reports reaches the row.
            _seatNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Seat SeatNode { get { return _seatNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveSeatProController SeatGfx { get { return _seatGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _seatGfx; } }

    /// <summary>
    /// Falls back to "-1" when there is no node, which is also the case after Destroy.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_seatNode != null)
            {
                return _seatNode.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _seatNode; } }

    /// <summary>
    /// Removes the node and edit-mode subscriptions made by the constructor, then clears the fields
    /// so isValid fails for any callback that still arrives.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_seatNode != null)
        {
            _seatNode.onValueChangeCallback -= onValueChangeCallback;
            if (_seatNode.seatName != null)
            {
                _seatNode.seatName.onValueChangeCallback -= onValueChangeCallback;
            }
            if (_seatNode.seatID != null)
            {
                _seatNode.seatID.onValueChangeCallback -= onValueChangeCallback;
            }
            _seatNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        _eve = null;
        _seatNode = null;
        _seatGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_seatGfx != null)
        {
            _seatGfx.Update();
        }
    }

    /// <summary>
    /// Takes the first non-empty of seatName and seatID, else the node's own value, which may
    /// itself be null or empty. Example: seatName "" and seatID "12" give "12". Needs _seatNode to
    /// be non-null.
    /// </summary>
    string seatText()
    {
        if (_seatNode.seatName != null && !string.IsNullOrEmpty(_seatNode.seatName.value))
        {
            return _seatNode.seatName.value;
        }
        if (_seatNode.seatID != null && !string.IsNullOrEmpty(_seatNode.seatID.value))
        {
            return _seatNode.seatID.value;
        }
        return _seatNode.value;
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _seatGfx.IsHide = sender.isHide;
        _seatGfx.IsDisable = sender.isDisable;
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

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                    _seatGfx.SetText(seatText());
                break;
        }
    }

    /// <summary>
    /// The confirm bar is hidden first for every mode, and only Favorites can show it again. Info,
    /// Normal and Recording clear timer mode, the timer, EditUI and Favorites modes set it, and any
    /// other mode leaves it as it was.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_seatGfx != null)
        {
            _seatGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_seatGfx != null)
                {
                    _seatGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_seatGfx != null)
                {
                    _seatGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_seatGfx != null)
                {
                    _seatGfx.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // Where(...).Count() > 0 is a membership test on reference. The bar shows
                        // only if the current favourite node already lists this seat.
                        _seatGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _seatNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _seatNode != null && _eve != null && _seatGfx != null;
    }

    /// <summary>
    /// A tap acts only in EditUI and Favorites. In Favorites the node is added and the confirm bar
    /// shown at once, without waiting for a mode change to recompute it.
    /// </summary>
    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_seatNode, _seatGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // The node is detached before RefreshCurrentNode, so the refresh works on the
                    // tree without it.
                    _seatNode.parent.RemoveChild(_seatNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_seatNode);
                    _seatGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
