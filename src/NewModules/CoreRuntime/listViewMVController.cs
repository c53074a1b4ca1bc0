/*
 * The controller owns the popup and every child controller it creates. openList builds the popup
 * only on a Normal-mode tap. fillList makes one row and controller for each component the
 * ListViewModel keeps and stores the controllers in _mvcList. UpdatePresentation then drives them
 * along with the list row. Each way out of the list calls destroyRows, so no child controller
 * stays subscribed to its node: closing the popup, a scene reload, a change of components, or
 * Destroy. A non-null _popUpGfx marks the list as open; it blocks a second open and gates rebuilds
 * on component changes.
 */
using System.Collections.Generic;
using System.Linq;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using UnityEngine;

// Joins a ListView node and its row: the row's tap opens a popup that lists the node's components (the
// filtered ones when the node has a filter value; kept in a ListViewModel), each as its own row joined by
// its own MVController, so a change there goes to the server like the same row elsewhere. The list is
// rebuilt when the node's components change.
public class listViewMVController : IBaseMVController
{
    ListView _listViewNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveListViewProController _listViewGfx;
    /// <summary>
    /// Set only while the list is open; null means closed.
    /// </summary>
    syvelinIGui3dEvePopUpProController _popUpGfx;
    ResourcesManager _m_resources;
    Icon _tmpIcon;
    msSceneController _msSceneController;
    /// <summary>
    /// Rebuilt by each fillList and only read while the popup is open, when
    /// onComponentsChangeCallback compares it with the node's components.
    /// </summary>
    ListViewModel _model;
    /// <summary>
    /// Child controllers of the open list; destroyRows destroys each one, then empties it.
    /// </summary>
    List<IBaseMVController> _mvcList = new List<IBaseMVController>();

    public listViewMVController(ListView listViewNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveListViewProController listViewGfx, ResourcesManager m_resources, Icon tmpIcon, msSceneController msSceneController = null)
    {
        _listViewNode = listViewNode;
        _eve = eve;
        _listViewGfx = listViewGfx;
        _m_resources = m_resources;
        _tmpIcon = tmpIcon;
        _msSceneController = msSceneController;

        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;
        // A scene reload tears down the popup and rows directly, without the popup's close
        // callback.
        msSceneController.onReloadScene += onReloadScene;

        if (_listViewNode != null && _listViewGfx != null)
        {
            _listViewGfx.baseItemRow.boldText = _listViewNode.boldText;
            _listViewNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _listViewNode.onValueChangeCallback += onValueChangeCallback;
            _listViewNode.onComponentsChangeCallback += onComponentsChangeCallback;
            _listViewGfx.onClickComponentCallback += onBuildOptions;
            // Called after the behaviour handler is subscribed, so hide and disable reach the row.
            _listViewNode.ComputeGuiBehaviour();
        }
    }

    public ListView ListViewNode { get { return _listViewNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveListViewProController ListViewGfx { get { return _listViewGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _listViewGfx; } }

    public string referenceID
    {
        get
        {
            if (_listViewNode != null)
            {
                return _listViewNode.reference;
            }
            // Returned when no node is set, either none given or cleared by Destroy.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _listViewNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        // Removes the reload handler so a reload after Destroy does not reach this controller.
        msSceneController.onReloadScene -= onReloadScene;
        if (_listViewNode != null)
        {
            _listViewNode.onValueChangeCallback -= onValueChangeCallback;
            _listViewNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            _listViewNode.onComponentsChangeCallback -= onComponentsChangeCallback;
        }
        if (_popUpGfx != null)
        {
            // The close callback is cleared first, so closing from here cannot run it; the rows
            // are destroyed just after instead.
            _popUpGfx.onClosePopUp = null;
            _popUpGfx.ClosePopUp();
            _popUpGfx = null;
        }
        // Child controllers are destroyed even when the popup was already closed, which leaves the
        // list empty.
        destroyRows();

        _eve = null;
        _listViewNode = null;
        _listViewGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_listViewGfx != null)
        {
            _listViewGfx.Update();
        }
        // Children are updated with the list row on every call; when the list is closed, _mvcList
        // is empty.
        foreach (IBaseMVController mvc in _mvcList)
        {
            mvc.UpdatePresentation();
        }
    }

    void onReloadScene()
    {
        if (_popUpGfx != null)
        {
            // Destroys the popup's GameObject directly; neither the close callback nor
            // HideLayerPopUp runs on this path.
            GameObject.Destroy(_popUpGfx.item.gameObject);
            _popUpGfx = null;
        }
        destroyRows();
    }

    void openList()
    {
        _popUpGfx = msFactory.CreatePopUp();
        // The popup's icon is the one given to the constructor. Its colour applies only when
        // enableColors is set; otherwise it is white.
        _popUpGfx.iconTexture = _m_resources.GetTexture2D(_tmpIcon.srcId);
        _popUpGfx.iconColor = _tmpIcon.enableColors ? (Color)new Color32(_tmpIcon.color.r, _tmpIcon.color.g, _tmpIcon.color.b, _tmpIcon.color.a) : Color.white;
        // Sized to the whole app screen, aligned to it, then moved to z = -0.05 with x and y kept.
        _popUpGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _popUpGfx.item.AlignToScreen(msScreen.AlignmentMode);
        _popUpGfx.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y, -0.05f);
        _popUpGfx.closeOnClick = false;
        _popUpGfx.title = _listViewNode.name;
        // Closing from the popup hides the popup layer, destroys the rows and clears _popUpGfx,
        // which lets the next Normal tap open it again.
        _popUpGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController sender)
        {
            syvelin.Unity.Gui.System.HideLayerPopUp();
            destroyRows();
            _popUpGfx = null;
        };
        // Filled before the layer is shown, so the popup appears with its rows.
        fillList();
        syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);
    }

    // one row a component, joined by the MVController of its type
    void fillList()
    {
        // Each of the node's components is offered to a new model. The rows are then built from
        // what the model keeps in componentsSceneGraph, which can be fewer than the node holds.
        _model = new ListViewModel(null);
        foreach (Base component in _listViewNode.components)
        {
            _model.AddComponentSceneGraph(component);
        }

        foreach (Base component in _model.componentsSceneGraph)
        {
            syvelinIGui3dBaseController row = null;
            // Switch, Slider, Combo and Info each get their own row and controller; any other type
            // gets a plain row driven by unknownMVController.
            switch (component.eType)
            {
                case EType.Switch:
                    {
                        syvelinIGui3dEveRowSwitchProController switchRow = msFactory.CreateSwitch(component.name);
                        // Uses the icons at index 0 and 1; a missing one becomes an empty
                        // IconModel (see iconModel).
                        switchRow.SetIcon(iconModel(component, 0), iconModel(component, 1));
                        _mvcList.Add(new switchMVController(component as Switch, _eve, switchRow, _msSceneController));
                        row = switchRow;
                        break;
                    }
                case EType.Slider:
                    {
                        syvelinIGui3dEveRowSliderProController sliderRow = msFactory.CreateSlider(component.name);
                        _mvcList.Add(new sliderMVController(component as Slider, _eve, sliderRow, _m_resources, _msSceneController));
                        row = sliderRow;
                        break;
                    }
                case EType.Combo:
                    {
                        syvelinIGui3dEveRowDropDownProController comboRow = msFactory.CreateDropDown(component.name);
                        _mvcList.Add(new comboMVController(component as Combo, _eve, comboRow, _m_resources, _msSceneController, true));
                        row = comboRow;
                        break;
                    }
                case EType.Info:
                    {
                        syvelinIGui3dEveRowInfoProController infoRow = msFactory.CreateInfo(component.name);
                        _mvcList.Add(new infoMVController(component as Info, _eve, infoRow, _msSceneController));
                        row = infoRow;
                        break;
                    }
                default:
                    {
                        syvelinIGui3dEveRowProController plainRow = msFactory.CreateRow(component.name);
                        _mvcList.Add(new unknownMVController(component, _eve, plainRow, _msSceneController));
                        row = plainRow;
                        break;
                    }
            }
            // The name is set again and the text updated. The row then takes the popup's width and
            // the height from CalculateHeightRow(0f).
            row.text.text = component.name;
            row.text.Update();
            row.item.size = new Vector3(_popUpGfx.item.size.x, msUtility.CalculateHeightRow(0f));
            // Each row is added to the popup's list together with its component.
            _popUpGfx.list.AddItem(row, component);
        }
        // One popup update after all rows are added.
        _popUpGfx.Update();
    }

    IconModel iconModel(Base node, int i)
    {
        IconModel model = new IconModel();
        // Count > i guards the index; for example, a node with one icon asked for i = 1 gets an
        // empty model instead of an exception.
        if (node.icons.Count > i)
        {
            Icon icon = node.icons[i];
            Color32 color = icon.enableColors ? new Color32(icon.color.r, icon.color.g, icon.color.b, icon.color.a) : (Color32)Color.white;
            // The size and offset arrays hold x at [0] and y at [1].
            model.Init(_m_resources.GetTexture2D(icon.srcId), new Vector2(icon.textureTransform.size[0], icon.textureTransform.size[1]),
                new Vector2(icon.textureTransform.offset[0], icon.textureTransform.offset[1]), color);
        }
        return model;
    }

    void destroyRows()
    {
        // Each child controller drops its own subscriptions in Destroy; Clear then stops
        // UpdatePresentation from reaching them.
        foreach (IBaseMVController mvc in _mvcList)
        {
            mvc.Destroy();
        }
        _mvcList.Clear();
    }

    // a component's own change leaves the rows as they are: its row still has to send it
    void onComponentsChangeCallback(ListView sender)
    {
        // Only while open, and only when the node's components differ from the model's, element by
        // element in order. For example, model [A, B] against node [A, B, C] or [B, A] rebuilds,
        // while [A, B] against [A, B] does not.
        if (_popUpGfx != null && !_model.componentsSceneGraph.SequenceEqual(_listViewNode.components))
        {
            destroyRows();
            // Old items are removed between destroying the controllers and refilling, so old rows
            // never stay beside new ones.
            _popUpGfx.list.RemoveAllItems();
            fillList();
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // No isValid check is needed, since Destroy unsubscribes this before clearing
        // _listViewGfx.
        _listViewGfx.IsHide = sender.isHide;
        _listViewGfx.IsDisable = sender.isDisable;
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case EChanger.Model:
                // A Model change of the list node is forwarded to the server.
                _eve.DispatchNodeValue(sender);
                break;

            // Nothing to draw for the list's own value; the popup follows changes to its
            // components instead.
            case EChanger.Eve:
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_listViewGfx != null)
        {
            // Hidden first; only Favorites may show it again.
            _listViewGfx.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_listViewGfx != null)
                {
                    _listViewGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_listViewGfx != null)
                {
                    _listViewGfx.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_listViewGfx != null)
                {
                    _listViewGfx.isTimerMode = true;
                    // If the scene controller, favorite node or list is missing, the bar stays
                    // hidden.
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when any favorite has this node's reference.
                        _listViewGfx.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _listViewNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _listViewNode != null && _eve != null && _listViewGfx != null;
    }

    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Normal:
                // A tap while the list is open does nothing, so at most one popup exists.
                if (_popUpGfx == null)
                {
                    openList();
                }
                break;
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_listViewNode, _listViewGfx, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    // Detaches the node from its parent, then refreshes the current node through
                    // the scene controller if present.
                    _listViewNode.parent.RemoveChild(_listViewNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_listViewNode);
                    // Shown at once instead of waiting for the next edit-mode recompute.
                    _listViewGfx.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
