/*
 * Binds a scene-graph tab bar node to its 3D graphics controller and keeps the graphics' timer and
 * edit flags in step with the global edit mode. The constructor applies the current mode at once,
 * then subscribes to later mode changes. Destroy unsubscribes and drops the references. A click on
 * the graphics builds an edit UI controller only in EditUI mode. That controller's remove action
 * detaches the node from its parent and, if a scene controller was given, asks it to refresh.
 */
using UnityEngine;
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;

public class tabBarMVController:IBaseMVController
{
    #region private members	
    private syvelin.Eden.SceneGraph.TabBar _tabBarNode;
    private syvelin.Eden.IEveClientController _eve;
    private syvelinIGui3dEveIconProController _tabBarGfx;
    private msSceneController _msSceneController;

    #endregion

    #region public properties

    /// <summary>
    /// msSceneController is optional; when it is null, removing the tab still detaches the node but
    /// triggers no refresh.
    /// </summary>
    public tabBarMVController(syvelin.Eden.SceneGraph.TabBar tabBarNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveIconProController tabBarGfx,msSceneController msSceneController = null)
    {
        _tabBarNode = tabBarNode;
        _eve = eve;
        _tabBarGfx = tabBarGfx;
        _msSceneController = msSceneController;
        // Applies the mode that is already active before subscribing, so the graphics get correct
        // flags even if no change event ever fires.
        this.onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode+=new msUtilityEvent(this.onChangeEditMode);

        // The bold text and click hook are set only when both node and graphics exist; otherwise
        // clicks never reach onBuildOptions.
        if (_tabBarNode != null && _tabBarGfx != null)
        {
            _tabBarGfx.boldText = _tabBarNode.boldText;
            _tabBarGfx.onClickComponentCallback+=new syvelinGui3dEveRowChildComponentProEvent(this.onBuildOptions);
        }
    }

    public syvelin.Eden.SceneGraph.TabBar TabBarNode
    {
        get { return _tabBarNode; }
    }

    public syvelin.Eden.IEveClientController Eve
    {
        get { return _eve; }
    }

    public syvelinIGui3dEveIconProController TabBarGfx
    {
        get { return _tabBarGfx; }
    }

    public syvelinIGui3dBaseController baseGfx { get { return _tabBarGfx; } }

    public string referenceID
    {
        // Gives "-1" when there is no node, for example after Destroy has cleared it.
        get { return _tabBarNode != null ? _tabBarNode.reference : "-1"; }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _tabBarNode; } }

    public void Destroy()
    {
        // Removing a new delegate instance works because delegate removal matches by target and
        // method; without it the static event would keep this controller reachable and still
        // receiving mode changes.
        msUtility.onChangeEditMode-=new msUtilityEvent(this.onChangeEditMode);
        _eve = null;
        _tabBarNode = null;
        _tabBarGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_tabBarGfx != null)
        {
            _tabBarGfx.Update();
        }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Info, Normal and Recording clear both flags; EditUI sets both; the timer modes and Favorites
    /// set timer mode only. Any other mode leaves the flags as they were.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        switch (mode)
        {
            case EEditMode.Info:
                if (_tabBarGfx != null)
                {
                    _tabBarGfx.isTimerMode = false;
                    _tabBarGfx.isEditable = false;
                }
                break;
            case EEditMode.Normal:
                if (_tabBarGfx != null)
                {
                    _tabBarGfx.isTimerMode = false;
                    _tabBarGfx.isEditable = false;
                }
                break;
            case EEditMode.Recording:
                if (_tabBarGfx != null)
                {
                    _tabBarGfx.isTimerMode = false;
                    _tabBarGfx.isEditable = false;
                }
                break;
            case EEditMode.EditUI:
                if (_tabBarGfx != null)
                {
                    _tabBarGfx.isTimerMode = true;
                    _tabBarGfx.isEditable = true;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_tabBarGfx != null)
                {
                    _tabBarGfx.isTimerMode = true;
                    _tabBarGfx.isEditable = false;
                }
                break;
        }
    }

    /// <summary>
    /// Timer mode does nothing here; only EditUI builds options, and the new controller is not kept
    /// in a field.
    /// </summary>
    private void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                var vm = new editUIMVController(_tabBarNode,_tabBarGfx,true);
                vm.onRemoveClicked = (sender)=>
                {
                    // _tabBarNode is read when remove is clicked, not when the callback is
                    // created.
                    _tabBarNode.parent.RemoveChild(_tabBarNode);
                    if(_msSceneController != null)
                        _msSceneController.RefreshCurrentNode();
                };
                break;
        }
    }

    #endregion
}
