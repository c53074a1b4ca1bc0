/*
 * Keeps one TextEntry node and its input row in step. The value lives in a separate Info node
 * reached through the entry's infoValue, and is read again on each use. The value subscription is
 * on that Info node, while the hide and disable events come from the entry itself. Typed text is
 * written into the Info node, hashed first for an MD5 entry, and the Info node's Model change is
 * what sends it to the server. An Eve change redraws the field, except that an MD5 entry always
 * shows empty. Destroy removes the info, entry and edit-mode subscriptions, then clears the
 * references.
 */
using System.Linq;

// Joins a TextEntry node and its input text row: the text shown is the node's info value (from the server); the
// text a person types sets that info (its MD5 hash when the node is an MD5 entry), which is sent to the server.
public class inputMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.TextEntry _inputNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveInputTextProController _inputGfx;
    msSceneController _msSceneController;

    public inputMVController(syvelin.Eden.SceneGraph.TextEntry inputNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveInputTextProController inputGfx, msSceneController msSceneController = null)
    {
        _inputNode = inputNode;
        _eve = eve;
        _inputGfx = inputGfx;
        _msSceneController = msSceneController;

        // Applied before the null check, so timer mode is set even without a node; each branch
        // guards _inputGfx.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_inputNode != null && _inputGfx != null)
        {
            _inputGfx.baseItemRow.boldText = _inputNode.boldText;
            _inputNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            // An entry without an info node gets no value handler and shows no value; its typed
            // text is also dropped by the check in the input handler below.
            if (info != null)
            {
                info.onValueChangeCallback += onValueChangeCallback;
                // An MD5 entry is a password field that starts empty, so the stored hash is never
                // put back into the field.
                _inputGfx.isPassword = _inputNode.isMd5Entry;
                _inputGfx.SetValue(_inputNode.isMd5Entry ? string.Empty : info.value);
            }
            _inputGfx.onValueChange += delegate (syvelinIGui3dEveInputTextProController sender)
            {
                if (info != null)
                {
                    // The text is read on each input. For an MD5 entry the hash replaces it, so
                    // only the hash is stored. The info's Model branch in onValueChangeCallback is
                    // what dispatches it.
                    info.SetValue(_inputNode.isMd5Entry ? msUtility.CalculateMD5Hash(sender.GetValue()) : sender.GetValue());
                }
            };
            _inputGfx.onClickComponentCallback += onBuildOptions;

            // Runs last, after the behaviour handler is subscribed, so hide and disable changes
            // reach the field.
            _inputNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.TextEntry InputNode { get { return _inputNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveInputTextProController InputGfx { get { return _inputGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _inputGfx; } }

    public string referenceID
    {
        get
        {
            if (_inputNode != null)
            {
                return _inputNode.reference;
            }
            // Returned when no entry is set, either none given or cleared by Destroy.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _inputNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_inputNode != null)
        {
            // info is read from the entry now, so it is checked again before unsubscribing.
            if (info != null)
            {
                info.onValueChangeCallback -= onValueChangeCallback;
            }
            _inputNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // With these cleared, isValid is false and late value events are ignored.
        _eve = null;
        _inputNode = null;
        _inputGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_inputGfx != null)
        {
            _inputGfx.Update();
        }
    }

    /// <summary>
    /// This is read through _inputNode each time, so it needs _inputNode set; Destroy uses it
    /// before clearing _inputNode.
    /// </summary>
    syvelin.Eden.SceneGraph.Info info { get { return _inputNode.infoValue; } }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // No isValid check is needed, since Destroy unsubscribes this before clearing _inputGfx.
        _inputGfx.IsHide = sender.isHide;
        _inputGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            // The sender here is the info node, not the entry, so the info's value is what gets
            // dispatched.
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _inputGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                // The waiting state comes from the info node, because that is the node whose value
                // went to the server.
                _inputGfx.isFeedbackBarVisible = info.isWaitingResponse;
                // Same rule as the constructor: an MD5 entry is cleared rather than shown the hash
                // from the server.
                _inputGfx.SetValue(_inputNode.isMd5Entry ? string.Empty : info.value);
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_inputGfx != null)
        {
            // Hidden first; only Favorites may show it again.
            _inputGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_inputGfx != null)
                {
                    _inputGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_inputGfx != null)
                {
                    _inputGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_inputGfx != null)
                {
                    _inputGfx.isTimerMode = true;
                    // If the scene controller, favorite node or list is missing, the confirm bar
                    // stays hidden.
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when any favorite has this entry's reference.
                        _inputGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _inputNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _inputNode != null && _eve != null && _inputGfx != null;
    }

    void onBuildOptions()
    {
        // Taps only act in EditUI and Favorites.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_inputNode, _inputGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // Detaches the entry from its parent, then refreshes the current node through
                    // the scene controller if there is one.
                    _inputNode.parent.RemoveChild(_inputNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_inputNode);
                    // Shown immediately instead of waiting for the next edit-mode recompute.
                    _inputGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
