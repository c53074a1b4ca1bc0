/*
 * Keeps one InfoText node and its coloured text row in step. The constructor copies the bold flag
 * and waiting state and subscribes to the node's value and behaviour events and to the global
 * edit-mode event. It then draws the current state and has the node compute its GUI behaviour, so
 * hide and disable reach the row. A Model change is sent to the client controller with the
 * feedback bar shown. An Eve change sets the bar from isWaitingResponse and redraws both text and
 * colour through showState. Edit mode sets the row's timer mode and, in Favorites, its confirm
 * bar. Destroy removes the node and edit-mode subscriptions and clears the references.
 */
using UnityEngine;
using System.Linq;

// Joins an InfoText node and its info-text row: the server's state shows as the node's text and colour for 0 (text0, color0) or any other value (text1, color1).
public class infoTextMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.InfoText _infoTextNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowInfoColorTextProController _infoTextGfx;
    msSceneController _msSceneController;

    public infoTextMVController(syvelin.Eden.SceneGraph.InfoText infoTextNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowInfoColorTextProController infoTextGfx, msSceneController msSceneController = null)
    {
        _infoTextNode = infoTextNode;
        _eve = eve;
        _infoTextGfx = infoTextGfx;
        _msSceneController = msSceneController;

        // Applied before the null check, so timer mode is set even without a node; each branch
        // guards _infoTextGfx itself.
        onChangeEditMode(msUtility.editMode);
        // This static event holds this controller until Destroy unsubscribes it.
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_infoTextNode != null && _infoTextGfx != null)
        {
            _infoTextGfx.baseItemRow.boldText = _infoTextNode.boldText;
            _infoTextGfx.isFeedbackBarVisible = _infoTextNode.isWaitingResponse;
            _infoTextNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _infoTextNode.onValueChangeCallback += onValueChangeCallback;
            _infoTextGfx.onClickComponentCallback += onBuildOptions;

            // Draws the state at once; the value handler only redraws on later Eve changes.
            showState();
            // Runs after the behaviour handler is subscribed, so a hide or disable change it
            // raises lands on the row.
            _infoTextNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.InfoText InfoTextNode { get { return _infoTextNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowInfoColorTextProController InfoTextGfx { get { return _infoTextGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _infoTextGfx; } }

    public string referenceID
    {
        get
        {
            if (_infoTextNode != null)
            {
                return _infoTextNode.reference;
            }
            // Returned when there is no node, either none given or cleared by Destroy.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _infoTextNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_infoTextNode != null)
        {
            _infoTextNode.onValueChangeCallback -= onValueChangeCallback;
            _infoTextNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        // After this, isValid is false and a late value event is ignored.
        _eve = null;
        _infoTextNode = null;
        _infoTextGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_infoTextGfx != null)
        {
            _infoTextGfx.Update();
        }
    }

    // the text and colour of the node's state
    void showState()
    {
        // Colour and text below use the same test, so they always belong to the same state: value
        // 0 gives color0 with text0, and any non-zero value gives color1 with text1.
        syvelin.Eden.SceneGraph.ColorByte color = _infoTextNode.value == 0 ? _infoTextNode.color0 : _infoTextNode.color1;
        // The byte channels are copied one by one into a Unity Color32.
        _infoTextGfx.SetColor(new Color32(color.r, color.g, color.b, color.a));
        _infoTextGfx.SetText(_infoTextNode.value == 0 ? _infoTextNode.text0 : _infoTextNode.text1);
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // No isValid check is needed, since Destroy unsubscribes this before clearing
        // _infoTextGfx.
        _infoTextGfx.IsHide = sender.isHide;
        _infoTextGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        // A Model change is sent to the server and the bar stays up until the Eve reply. An Eve
        // change sets the bar from the node's waiting state and redraws text and colour. Other
        // changers are ignored.
        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _infoTextGfx.isFeedbackBarVisible = true;
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                _infoTextGfx.isFeedbackBarVisible = _infoTextNode.isWaitingResponse;
                showState();
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_infoTextGfx != null)
        {
            // Hidden first; only the Favorites branch may show it again.
            _infoTextGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_infoTextGfx != null)
                {
                    _infoTextGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_infoTextGfx != null)
                {
                    _infoTextGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_infoTextGfx != null)
                {
                    _infoTextGfx.isTimerMode = true;
                    // Any missing link (scene controller, favorite node or list) leaves the
                    // confirm bar hidden.
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when any favorite in the list has this node's reference.
                        _infoTextGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _infoTextNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _infoTextNode != null && _eve != null && _infoTextGfx != null;
    }

    void onBuildOptions()
    {
        // Only EditUI and Favorites react to a tap; other modes ignore it.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                // Not kept: its remove callback captures the node and scene controller.
                editUIMVController editUIMV = new editUIMVController(_infoTextNode, _infoTextGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // Detaches the node from its parent, then has the scene controller, if
                    // present, refresh the current node.
                    _infoTextNode.parent.RemoveChild(_infoTextNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_infoTextNode);
                    // Shown at once; otherwise it would wait for the next edit-mode change to
                    // recompute it.
                    _infoTextGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
