/*
 * Binds a GoTo scene-graph node to its 3D icon control. The constructor copies the bold-text flag
 * to the icon and mirrors the node's hide/disable state through the node's GUI-behaviour callback.
 * It also follows the global edit mode to switch the icon's timer look. A click on the icon does
 * something only in EditUI mode: it opens an edit-UI controller whose remove action detaches the
 * node from its parent. Destroy undoes the edit-mode and GUI-behaviour subscriptions and drops the
 * references.
 */
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using syvelin.Unity;
using syvelin.Unity.Gui;

public class goToMVController : IBaseMVController
{
	private GoTo _goToNode;
	private IEveClientController _eve;
	private syvelinIGui3dEveIconProController _iconGfx;
	private msSceneController _msSceneController;


	public goToMVController(GoTo goToNode, IEveClientController eve, syvelinIGui3dEveIconProController iconGfx,msSceneController msSceneController = null)
	{
		_goToNode = goToNode;
		_eve = eve;
		_iconGfx = iconGfx;
        _msSceneController = msSceneController;
		// Applied once before subscribing so the icon starts in the look of the current mode
		// instead of waiting for the next mode change.
		onChangeEditMode(msUtility.editMode);

		msUtility.onChangeEditMode += onChangeEditMode;

		if (_goToNode != null && _iconGfx != null) {
			_iconGfx.boldText = goToNode.boldText;
			_goToNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
			_iconGfx.onClickComponentCallback += onBuildOptions;
            // Runs after the callback is attached, so the starting hide/disable state reaches the
            // icon through onGuiBehaviourChangeCallback.
            _goToNode.ComputeGuiBehaviour();
		}
	}

	public GoTo GoToNode {
		get {
			return _goToNode;
		}
	}

	public IEveClientController Eve {
		get {
			return _eve;
		}
	}

	public syvelinIGui3dEveIconProController GoToGfx {
		get {
			return _iconGfx;
		}
	}

	public syvelinIGui3dBaseController baseGfx {
		get {
			return _iconGfx;
		}
	}

	public string referenceID {
		get {
			if (_goToNode != null)
				return _goToNode.reference;
			// Fallback when the node is null, as it is after Destroy.
			return "-1";
		}
	}

    public Base nodeBase {
        get {
            return _goToNode;
        }
    }

	public void Destroy ()
	{
		msUtility.onChangeEditMode -= onChangeEditMode;
		if (_goToNode != null) {
			_goToNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
		}
		_eve = null;
		_goToNode = null;
		_iconGfx = null;
	}

	public void UpdatePresentation ()
	{
		if (_iconGfx != null) {
			_iconGfx.Update ();
		}
	}

	/// <summary>
	/// Relies on _iconGfx being set; this handler is only subscribed when both node and icon were
	/// non-null.
	/// </summary>
	private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
	{
		_iconGfx.IsHide = sender.isHide;
        _iconGfx.IsDisable = sender.isDisable;
	}

	/// <summary>
	/// Info, Normal and Recording clear the timer look; Timer, EditUI, ForceTimer, Favorites and
	/// TimerCalendar set it; any other mode leaves the icon unchanged.
	/// </summary>
	void onChangeEditMode (EEditMode mode)
	{
		switch (mode) {
			case EEditMode.Info:
                if (_iconGfx != null) {
                    _iconGfx.isTimerMode = false;
                }
                break;
			case EEditMode.Normal:
                if (_iconGfx != null) {
                    _iconGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_iconGfx != null) {
                    _iconGfx.isTimerMode = false;
                }
                break;
			case EEditMode.Timer:
			case EEditMode.EditUI:
			case EEditMode.ForceTimer:
            case EEditMode.Favorites:
			case EEditMode.TimerCalendar:
				if (_iconGfx != null) {
					_iconGfx.isTimerMode = true; 
                }
				break;
		}
	}

	private void onBuildOptions ()
	{
		// Timer and any mode other than EditUI leave the click without effect.
		switch (msUtility.editMode) {
			case EEditMode.Timer:
				break;
			case EEditMode.EditUI:
				// The new editUIMVController is not kept in a field; only its removal callback
				// refers back to this node.
				var editUI = new editUIMVController (_goToNode, _iconGfx,true);
                editUI.onRemoveClicked = (editUIMVController sender) =>
                {
                    // Removes the node from its parent's children; the scene refresh happens only
                    // when a scene controller was passed to the constructor.
                    _goToNode.parent.RemoveChild(_goToNode);
                    if (_msSceneController != null) {
                        _msSceneController.RefreshCurrentNode();
                    }
                };

				break;
		}
	}
}
