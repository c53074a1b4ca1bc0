/*
 * Binds a main-bar scene-graph node to its 3D icon graphic and keeps the graphic's timer and
 * editable flags in step with the global edit mode. The constructor applies the current mode at
 * once, then subscribes to mode changes. Destroy unsubscribes again. A click on the graphic in
 * EditUI mode opens an edit controller whose remove action detaches the node from its parent.
 */
using static syvelin.Eden.SceneGraph;
using UnityEngine;

public class mainBarMVController : IBaseMVController
{
    private syvelin.Eden.SceneGraph.MainBar _mainBarNode;
    private syvelin.Eden.IEveClientController _eve;
    private syvelinIGui3dEveIconProController _mainBarGfx;
    private msSceneController _msSceneController;



    public mainBarMVController(
        syvelin.Eden.SceneGraph.MainBar mainBarNode,
       	syvelin.Eden.IEveClientController eve,
        syvelinIGui3dEveIconProController mainBarGfx,
		msSceneController msSceneController = null)
    {
        _mainBarNode = mainBarNode;
        _eve = eve;
        _mainBarGfx = mainBarGfx;
        _msSceneController = msSceneController;
        
        // Applying the current mode first matters because the subscription below only reports
        // later changes; without it the graphic would keep its default flags until the next mode
        // switch.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        // The bold text is copied once here, so later changes to the node's boldText do not reach
        // the graphic through this constructor.
        if (_mainBarNode != null && _mainBarGfx != null)
        {
            _mainBarGfx.boldText = _mainBarNode.boldText;
            _mainBarGfx.onClickComponentCallback += onBuildOptions;
        }
    }

    public syvelin.Eden.SceneGraph.MainBar MainBarNode { get { return _mainBarNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveIconProController MainBarGfx { get { return _mainBarGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _mainBarGfx; } }
    public string referenceID {
        get {
            // Returns "-1" once Destroy has cleared the node, or when none was given.
            if (_mainBarNode != null) return _mainBarNode.reference;
            return ("-1");
        }
    }
    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _mainBarNode; } }


    public void Destroy()
    {
        // Detaches from the global event so mode changes no longer call into this controller after
        // teardown.
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_mainBarNode != null)
        {
            _mainBarNode.onValueChangeCallback = null;
        }
        _eve = null;
        _mainBarNode = null;
        _mainBarGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_mainBarGfx != null) _mainBarGfx.Update();
    }

    /// <summary>
    /// EditUI sets both flags; Info, Normal and Recording clear both; the four timer-like modes set
    /// timer mode but leave the graphic uneditable. Modes not listed leave the flags as they are.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        switch (mode)
        {
            case EEditMode.Info:
				if (_mainBarGfx != null) { _mainBarGfx.isTimerMode = false; _mainBarGfx.isEditable = false; }
                break;
            case EEditMode.Normal:
                if (_mainBarGfx != null) { _mainBarGfx.isTimerMode = false; _mainBarGfx.isEditable = false; }
                break;
            case EEditMode.Recording:
                if (_mainBarGfx != null) { _mainBarGfx.isTimerMode = false; _mainBarGfx.isEditable = false; }
                break;
            case EEditMode.EditUI:
                if (_mainBarGfx != null) { _mainBarGfx.isTimerMode = true; _mainBarGfx.isEditable = true; }
                break;
            case EEditMode.Timer:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_mainBarGfx != null) { _mainBarGfx.isTimerMode = true; _mainBarGfx.isEditable = false; }
                break;
        }
    }

    void onBuildOptions()
    {
        // Only EditUI does anything; Timer and all other modes ignore the click.
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                {
					bool canMove = false;
					if(_msSceneController != null){
						// For example, in a scene that is not GUI-map style, with the main list
						// shown, moving is allowed. Without a scene controller, canMove stays
						// false.
						canMove = _mainBarNode.scene.isGuiMapStyle == false && _msSceneController.MainList.isHide == false;
					}
                    editUIMVController _editorController = new editUIMVController(_mainBarNode, _mainBarGfx, canMove);
                    _editorController.onRemoveClicked =
						delegate (editUIMVController sender)
						{
							// Removal needs the scene controller, because the node is detached and
							// then the current node view is refreshed.
							if(_msSceneController != null) {
                        		_mainBarNode.parent.RemoveChild(_mainBarNode);
								_msSceneController.RefreshCurrentNode();
							}
                        };
                    break;
                }
        }
    }

}
