/*
 * Binds a favorites scene-graph node to its favorites row widget. When the row's popup opens, it
 * builds one summary row per referenced node, and each row is driven by its own per-type child
 * controller kept in mvcList. Value changes that come from the model are forwarded to the Eve
 * client, and the node's hide and disable flags are mirrored onto the widget. The shared edit mode
 * decides whether the row shows in timer mode and whether a click offers editing options. Closing
 * the popup writes the remaining row ids back into the node as a JSON array and then tears the
 * child controllers down; ending recording only writes the ids.
 */
using UnityEngine;
using System.Collections.Generic;
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using syvelin.Unity;
using syvelin.Unity.Gui;

/// <summary>
/// Create one instance per favorites row and call Destroy when the row goes away. The constructor
/// subscribes to the shared edit-mode event and to the node's callbacks, and those handlers keep
/// running on this instance until Destroy removes them.
/// </summary>
public class favoritesMVController : IBaseMVController
{
    /// <summary>
    /// Model node whose favoriteList supplies the popup rows and whose SetValue receives the saved
    /// id array. Destroy sets it to null, which makes isValid fail and referenceID fall back to
    /// "-1".
    /// </summary>
    private syvelin.Eden.SceneGraph.Favorites _favoritesNode;
    /// <summary>
    /// Client that receives model-originated value changes through DispatchNodeValue. It is also
    /// handed to every child controller built for a popup row, so those rows talk to the same
    /// client.
    /// </summary>
    private IEveClientController _eve;
    /// <summary>
    /// View for the favorites row. Its popup list holds the summary rows, and SaveData reads its
    /// children. Destroy clears it only after the node callbacks that write to it have been
    /// detached.
    /// </summary>
    private syvelinIGui3dEveFavoritesRowProController _favoritesGfx;
    /// <summary>
    /// Optional. When it is null, the start and end recording buttons do nothing, the Favorites
    /// edit-mode case never turns timer mode on, and removing this node through the edit options
    /// skips the refresh.
    /// </summary>
    private msSceneController _msSceneController;
    /// <summary>
    /// Source of every icon texture that CreateGfxComponent looks up by srcId. It is also passed on
    /// to the combo, slider, chronothermostat and RGB light child controllers.
    /// </summary>
    private syvelin.Unity.ResourcesManager _resource_manager;
    private syvelin.Eden.SceneGraph.Icon _tmpIcon;

    /// <summary>
    /// Child controllers for the rows currently shown in the popup. A row's delete option destroys
    /// and removes its own controller; Clean destroys whatever is left and starts a fresh list.
    /// </summary>
    private List<IBaseMVController> mvcList = new List<IBaseMVController>();

    /// <summary>
    /// Wires node and view together. When infoNode or favoritesGfx is null, only the fields are
    /// stored and the edit-mode subscription is made. Such an instance never forwards values,
    /// mirrors flags or fills a popup, because none of the node or view handlers get attached.
    /// </summary>
    public favoritesMVController(syvelin.Eden.SceneGraph.Favorites infoNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveFavoritesRowProController favoritesGfx, syvelin.Unity.ResourcesManager resourcesManager, syvelin.Eden.SceneGraph.Icon tmpIcon, msSceneController msSceneController = null)
    {
        _favoritesNode = infoNode;
        _eve = eve;
        _favoritesGfx = favoritesGfx;
        _msSceneController = msSceneController;
        _resource_manager = resourcesManager;
        _tmpIcon = tmpIcon;

        // Applies the current edit mode once before subscribing, so the row starts in the right
        // timer state instead of waiting for the next mode change.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_favoritesNode != null && _favoritesGfx != null)
        {
			// Bold text is copied a single time here; no handler in this class copies it again
			// when the node changes.
			_favoritesGfx.baseItemRow.boldText = _favoritesNode.boldText;
			_favoritesNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _favoritesNode.onValueChangeCallback += onValueChangeCallback;

            // Runs after the two node handlers are attached. If it raises
            // onGuiBehaviourChangeCallback, the node's hide and disable flags reach the view
            // straight away.
            _favoritesNode.ComputeGuiBehaviour();
            
            // A click on the row goes to onBuildOptions, which uses the current edit mode to
            // decide whether any options are built.
            _favoritesGfx.onClickComponentCallback += onBuildOptions;
            // The ids of the rows still in the popup are saved before Clean destroys their
            // controllers. Rows removed with their delete option are no longer in the view's
            // children, so they drop out of the stored list.
            _favoritesGfx.onFavoritesPopUpClose += (sender) =>
            {
                _favoritesNode.SetValue(SaveData());
                Clean();
            };
            // Fills the popup with one summary row for each non-null entry of favoriteList, in
            // list order. CreateGfxComponent returns null for a type it has no case for, or when
            // building throws. Such entries are skipped with no placeholder, so the popup can show
            // fewer rows than the list holds.
            _favoritesGfx.onFavoritesPopUpClick += ((sender) =>
            {
                foreach (syvelin.Eden.SceneGraph.Base baseNode in _favoritesNode.favoriteList)
                {
                    if (baseNode != null)
                    {
                        syvelinIGui3dFavoriteEventSummaryProController component = CreateGfxComponent(baseNode, _resource_manager);
                        if (component != null)
                        {
                            // The row's id is what SaveData writes later, so it has to be the
                            // node's reference for the stored list to point at the same nodes
                            // again.
                            component.id = baseNode.reference;
                            sender.addItemToList(component);
                        }
                    }

                }
            });
            // Starts recording favorites. This node is made the scene controller's current
            // favorites node before the mode changes, so anything that reacts to the new mode can
            // compare against it. The Favorites case of onChangeEditMode in other favorites
            // controllers does exactly that.
            _favoritesGfx.onStartRecordingModeClick += ((sender) =>
            {
                if (_msSceneController != null)
                {
                    _msSceneController.currentFavoriteNode = _favoritesNode;
                    msUtility.SetHomeState(EEditMode.Favorites);
                    msUtility.editMode = EEditMode.Favorites;
                }
            });
            // Ends recording. The mode returns to Normal, the current favorites node is cleared,
            // and the current row ids are stored in the node. Unlike closing the popup, this
            // leaves the child controllers alive.
            _favoritesGfx.onEndRecordingModeClick += ((sender) =>
            {
                if (_msSceneController != null)
                {
                    msUtility.SetHomeState(EEditMode.Normal);
                    msUtility.editMode = EEditMode.Normal;
                    _msSceneController.currentFavoriteNode = null;
                    _favoritesNode.SetValue(SaveData());
                }
            });

        }
    }

    public syvelin.Eden.SceneGraph.Favorites FavoritesNode
    {
        get { return _favoritesNode; }
    }

    public IEveClientController Eve
    {
        get { return _eve; }
    }

    public syvelinIGui3dEveFavoritesRowProController FavoritesGfx
    {
        get { return _favoritesGfx; }
    }

    /// <summary>
    /// Returns the same view object as FavoritesGfx, typed as the base controller.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get { return _favoritesGfx; }
    }

    /// <summary>
    /// Falls back to the text "-1" when there is no node, for example after Destroy, so callers get
    /// a placeholder id instead of a null dereference.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_favoritesNode != null)
            {
                return _favoritesNode.reference;
            }
            return "-1";
        }
    }

    /// <summary>
    /// The favorites node typed as its scene-graph base; it is null after Destroy.
    /// </summary>
    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get
        {
            return _favoritesNode;
        }
    }

    /// <summary>
    /// Undoes the constructor. It leaves the edit-mode event, destroys the child controllers,
    /// detaches the node callbacks and then drops the references. The fields are cleared last
    /// because Clean and the unsubscription still need them.
    /// </summary>
    public void Destroy()
    {
        // Leaving the shared event first stops onChangeEditMode from running on this instance once
        // its view is cleared.
        msUtility.onChangeEditMode -= onChangeEditMode;
        Clean();
        if (_favoritesNode != null)
        {
            _favoritesNode.onValueChangeCallback -= onValueChangeCallback;
            _favoritesNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }
        // With the client, node and view all null, isValid returns false, so any late value
        // callback returns early.
        _eve = null;
        _favoritesNode = null;
        _favoritesGfx = null;
    }

    /// <summary>
    /// Destroys every child controller still in mvcList and replaces the list, so a reopened popup
    /// starts with none. Controllers already removed through a row's delete option are no longer in
    /// the list and are not destroyed a second time.
    /// </summary>
    private void Clean()
    {
        if (mvcList != null)
        {
            foreach (IBaseMVController mvc in mvcList)
            {
                mvc.Destroy();
            }
        }
        mvcList = new List<IBaseMVController>();
    }

    /// <summary>
    /// Forwards a refresh to the view; after Destroy it does nothing.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_favoritesGfx != null)
        {
            _favoritesGfx.Update();
        }
    }

    /// <summary>
    /// Copies the sender's hide and disable flags to the view each time the node reports a
    /// behaviour change. The sender is the favorites node, the only object this handler is attached
    /// to.
    /// </summary>
    private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _favoritesGfx.isHide = sender.isHide;
        _favoritesGfx.isDisable = sender.isDisable;
    }

    /// <summary>
    /// Routes value changes by origin. A Model change is sent to the Eve client; an Eve change is
    /// dropped, so a value that came from Eve is not sent back to it. Any other EChanger value also
    /// does nothing, and so does every call once isValid fails.
    /// </summary>
    private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid()) return;
        Info infoNode = sender as Info;

        switch (eChanger)
        {
            case EChanger.Model:
                // The sender passed on is the favorites node itself, so the client receives the
                // whole node whose value changed.
                _eve.DispatchNodeValue(sender);
                break;
            case EChanger.Eve:
                break;
        }
    }

    /// <summary>
    /// Sets the view's timer mode from the edit mode. Info, Normal and Recording turn it off.
    /// Timer, EditUI, ForceTimer and TimerCalendar turn it on. Modes with no case leave it
    /// unchanged, and every case skips the write when the view is null.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        switch (mode)
        {
            case EEditMode.Info:
                if (_favoritesGfx != null)
                {
                    _favoritesGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_favoritesGfx != null)
                {
                    _favoritesGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_favoritesGfx != null)
                {
                    _favoritesGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_favoritesGfx != null)
                {
                    _favoritesGfx.isTimerMode = true;
                }
                break;
            // Favorites turns timer mode on only when a different favorites node is being
            // recorded, which is detected by its reference differing from this node's. For the
            // node being recorded itself, or when there is no scene controller or current node,
            // the flag keeps whatever the previous mode left.
            case EEditMode.Favorites:
                if (_favoritesGfx != null && _msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.reference != _favoritesNode.reference)
                {
                    _favoritesGfx.isTimerMode = true;
                }
                break;
        }
    }

    /// <summary>
    /// True only while the view, the Eve client and the node are all set. Destroy clears all three,
    /// so this fails after teardown.
    /// </summary>
    bool isValid()
    {
        return _favoritesGfx != null && _eve != null && _favoritesNode != null;
    }

    /// <summary>
    /// Decides what a click on the row builds. Only EditUI does anything: it creates an edit
    /// controller for this node and view. Timer and every other mode ignore the click.
    /// </summary>
    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                editUIMVController editOptions = new editUIMVController(_favoritesNode, _favoritesGfx, true);
                // The remove action deletes this favorites node from its parent in the scene
                // graph. When a scene controller is present, it is then asked to refresh its
                // current node so the removal shows.
                editOptions.onRemoveClicked = ((editUIMVController sender) =>
                {
                    _favoritesNode.parent.RemoveChild(_favoritesNode);
                    if (_msSceneController != null)
                        _msSceneController.RefreshCurrentNode();
                });
                break;
        }
    }

    /// <summary>
    /// Builds one summary row for node. The result is a container whose id is the node's reference,
    /// holding the widget for the node's type; the matching child controller is added to mvcList.
    /// Returns null, after destroying the container's game object, when the type has no case, the
    /// cast fails or building throws. Each case logs its own exception with the type name in
    /// brackets.
    /// </summary>
    syvelinIGui3dFavoriteEventSummaryProController CreateGfxComponent(syvelin.Eden.SceneGraph.Base node, ResourcesManager m_resources)
    {
        // Set to true only as the last step of a successful case; at the end it decides whether
        // the container is returned or destroyed.
        bool result = false;
        syvelinIGui3dFavoriteEventSummaryProController rowItem = msFactory.CreateFavoriteEventSummary(string.Empty);
        // The game object name is the fixed prefix plus the node's name, so two nodes with the
        // same name give objects with the same name.
        rowItem.item.name = "event_summary_" + node.name;
        rowItem.id = node.reference;
        // The container has its own delete icon option. The inner widget added below also gets a
        // delete option, and clicking that inner option is what removes the row.
        rowItem.setOptionIcon(IconModel.DeleteIcon);

        //RGB
        if (node.eType == syvelin.Eden.SceneGraph.EType.RGBLight)
        {
            // RGB light containers are made twice the standard row height with their width kept;
            // for example, if CalculateHeightRow returned 40, the container would become 80 high.
            rowItem.item.size = new Vector3(rowItem.item.size.x, msUtility.CalculateHeightRow() * 2f);
        }

        try
        {
            // Every case follows the same order: cast the node, build icon models from its icons
            // list, create the widget through msFactory, copy value, style and label, add a white
            // delete option, add the widget to the container, create the child controller and hook
            // up the delete option. A node with fewer icons than a case indexes throws inside that
            // case, so the function returns null.
            switch (node.eType)
            {
                case EType.Switch:
                    try
                    {
                        Switch switchNode = node as Switch;
                        if (switchNode != null)
                        {
                            // Two models are built for the switch. iconOndAdd pairs icon 0 as the
                            // normal state with icon 1 as the second state; iconOnd holds icon 1
                            // alone with an empty second state. The normal tint is white and the
                            // second tint is the skin selection colour, unless the icon sets
                            // enableColors, in which case its own colour is used.
                            IconModel iconOndAdd = new IconModel();
                            IconModel iconOnd = new IconModel();
                            Texture2D textureSrcAdd = m_resources.GetTexture2D(switchNode.icons[0].srcId);
                            Texture2D textureSrc = m_resources.GetTexture2D(switchNode.icons[1].srcId);
                            Vector3 textureScaleAdd = new Vector3(switchNode.icons[0].textureTransform.size[0], switchNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffsetAdd = new Vector3(switchNode.icons[0].textureTransform.offset[0], switchNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScale = new Vector3(switchNode.icons[1].textureTransform.size[0], switchNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(switchNode.icons[1].textureTransform.offset[0], switchNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColorAdd = Color.white;
                            Color32 tintColor = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (switchNode.icons[0].enableColors)
                            {
                                tintColorAdd = new Color32(switchNode.icons[0].color.r, switchNode.icons[0].color.g, switchNode.icons[0].color.b, switchNode.icons[0].color.a);
                            }
                            if (switchNode.icons[1].enableColors)
                            {
                                tintColor = new Color32(switchNode.icons[1].color.r, switchNode.icons[1].color.g, switchNode.icons[1].color.b, switchNode.icons[1].color.a);
                            }
                            iconOndAdd.Init(textureSrcAdd, textureScaleAdd, textureOffsetAdd, tintColorAdd, textureSrc, textureScale, textureOffset, tintColor);
                            iconOnd.Init(textureSrc, textureScale, textureOffset, tintColor, null, Vector3.one, Vector3.zero, Color.clear);

                            syvelinIGui3dEveRowSwitchProController row = msFactory.CreateSwitch(switchNode.name);
                            row.SetIcon(iconOndAdd, iconOnd);
                            // Only a node value of exactly 1 shows as on; 0, 2 or any other value
                            // shows as off. The pulse and lock rows use the same test.
                            row.SetValue(switchNode.value == 1 ? true : false);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = switchNode.name;
                            // The delete icon is tinted white and set as the row's single option.
                            // The same three steps appear in every case below.
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            // The child controller links this widget to the switch node and the
                            // Eve client. Storing it in mvcList lets Clean destroy it when the
                            // popup closes.
                            switchMVController mvcNode = new switchMVController(switchNode, _eve, row);
                            mvcList.Add(mvcNode);

                            // Clicking the delete option removes the row completely. The child
                            // controller is destroyed and dropped from mvcList, and the whole
                            // container leaves the popup list, so the next SaveData no longer
                            // writes its id. Every case below hooks the same three steps to its
                            // own widget.
                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Switch]: " + ex.Message);
                    }
                    break;
                // Pulse, lock, timed thermostat, RGB light and info colour rows build a single
                // model. Its normal state is icon 0, tinted white unless the icon has its own
                // colour; its selected state is icon 1, tinted with the skin selection colour
                // unless that icon has its own.
                case EType.Pulse:
                    try
                    {
                        Pulse pulseNode = node as Pulse;
                        if (pulseNode != null)
                        {

                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(pulseNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(pulseNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(pulseNode.icons[0].textureTransform.size[0], pulseNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(pulseNode.icons[0].textureTransform.offset[0], pulseNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(pulseNode.icons[1].textureTransform.size[0], pulseNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(pulseNode.icons[1].textureTransform.offset[0], pulseNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (pulseNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(pulseNode.icons[0].color.r, pulseNode.icons[0].color.g, pulseNode.icons[0].color.b, pulseNode.icons[0].color.a);
                            }
                            if (pulseNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(pulseNode.icons[1].color.r, pulseNode.icons[1].color.g, pulseNode.icons[1].color.b, pulseNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            syvelinIGui3dEveRowPulseProController row = msFactory.CreatePulse(pulseNode.name);
                            row.SetIcon(icon);
                            row.SetValue(pulseNode.value == 1 ? true : false);
                            // The no-background flag is set on most controllable rows, but not on
                            // the switch, info colour, info text, info, browser or web rows.
                            row.baseItemRow.withoutBackground = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = pulseNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            // Same ownership as the switch row: the pulse controller lives in
                            // mvcList until its delete option or Clean destroys it.
                            pulseMVController mvcNode = new pulseMVController(pulseNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Pulse]: " + ex.Message);
                    }
                    break;
                case EType.Lock:
                    try
                    {
                        Lock lockNode = node as Lock;
                        if (lockNode != null)
                        {
                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(lockNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(lockNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(lockNode.icons[0].textureTransform.size[0], lockNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(lockNode.icons[0].textureTransform.offset[0], lockNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(lockNode.icons[1].textureTransform.size[0], lockNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(lockNode.icons[1].textureTransform.offset[0], lockNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (lockNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(lockNode.icons[0].color.r, lockNode.icons[0].color.g, lockNode.icons[0].color.b, lockNode.icons[0].color.a);
                            }
                            if (lockNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(lockNode.icons[1].color.r, lockNode.icons[1].color.g, lockNode.icons[1].color.b, lockNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            syvelinIGui3dEveRowLockProController row = msFactory.CreateLock(lockNode.name);
                            row.SetIcon(icon);
                            row.SetValue(lockNode.value == 1 ? true : false);
                            row.baseItemRow.withoutBackground = true;
                            // The lock widget is given the result of msUtility.CalculateMD5Hash on
                            // the node's password, not the plain value.
                            row.password = msUtility.CalculateMD5Hash(lockNode.password);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = lockNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            // The lock controller is tracked in mvcList like the others, so
                            // closing the popup destroys it together with the rest.
                            lockMVController mvcNode = new lockMVController(lockNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Lock]: " + ex.Message);
                    }
                    break;
                case EType.Shutter:
                    try
                    {
                        Shutter shutterNode = node as Shutter;
                        if (shutterNode != null)
                        {

                            // Shutter icons are matched by position: index 0 is up, 1 is stop and
                            // 2 is down. Each selected texture is looked up under srcId plus
                            // "_selected" rather than from a second icon entry. The normal tint is
                            // always white. The selected tint is the icon's own colour when
                            // enableColors is set, otherwise the skin's eveSelectionColor. Missing
                            // indices leave their model null, and indices past 2 are ignored.
                            IconModel iconUp = null;
                            IconModel iconStop = null;
                            IconModel iconDwn = null;
                            List<syvelin.Eden.SceneGraph.Icon> it = shutterNode.icons;
                            for (int i = 0; i < it.Count; i++)
							{
								if (i == 0)
                                {
                                    iconUp = new IconModel();
                                    if (it[i].enableColors)
                                    {
                                        iconUp.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), new Color32(it[i].color.r, it[i].color.g, it[i].color.b, it[i].color.a));
                                    }
                                    else
                                    {
                                        iconUp.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), (Color32)syvelin.Unity.Gui.System.skin.eveSelectionColor);
                                    }
                                }
                                else if (i == 2)
                                {
                                    iconDwn = new IconModel();
                                    if (it[i].enableColors)
                                    {
                                        iconDwn.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), new Color32(it[i].color.r, it[i].color.g, it[i].color.b, it[i].color.a));
                                    }
                                    else
                                    {
                                        iconDwn.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), (Color32)syvelin.Unity.Gui.System.skin.eveSelectionColor);
                                    }
                                }
                                else if (i == 1)
                                {
                                    iconStop = new IconModel();
                                    if (it[i].enableColors)
                                    {
                                        iconStop.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), new Color32(it[i].color.r, it[i].color.g, it[i].color.b, it[i].color.a));
                                    }
                                    else
                                    {
                                        iconStop.Init(m_resources.GetTexture2D(it[i].srcId), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), Color.white,
                                                                 m_resources.GetTexture2D(it[i].srcId + "_selected"), new Vector3(it[i].textureTransform.size[0], it[i].textureTransform.size[1]), new Vector3(it[i].textureTransform.offset[0], it[i].textureTransform.offset[1]), (Color32)syvelin.Unity.Gui.System.skin.eveSelectionColor);
                                    }
                                }
                            }

                            // Maps the node state to the highlighted button and a numeric value.
                            // Close gives left and 1, Stop gives center and 2, and Open gives
                            // right and 3. Any other state shows center with the value still -1.
                            syvelinIGui3dEveRowShutterProController row = msFactory.CreateShutter(shutterNode.name);
                            int valueShutter = -1;
                            if (shutterNode.value == EShutterValue.Stop)
                            {
                                row.SetIcons(iconUp, iconStop, iconDwn, EShutterState.center);
                                valueShutter = 2;
                            }
                            else if (shutterNode.value == EShutterValue.Close)
                            {
                                row.SetIcons(iconUp, iconStop, iconDwn, EShutterState.left);
                                valueShutter = 1;
                            }
                            else if (shutterNode.value == EShutterValue.Open)
                            {
                                row.SetIcons(iconUp, iconStop, iconDwn, EShutterState.right);
                                valueShutter = 3;
                            }
                            else
                            {
                                row.SetIcons(iconUp, iconStop, iconDwn, EShutterState.center);
                            }
                            row.SetValue(valueShutter);
                            row.baseItemRow.withoutBackground = true;
                            // Only the shutter, tuner and thermostat rows are marked as timer
                            // rows.
                            row.isTimerRow = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = shutterNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            shutterMVController mvcNode = new shutterMVController(shutterNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Shutter]: " + ex.Message);
                    }
                    break;
                case EType.Combo:
                    try
                    {
                        Combo comboNode = node as Combo;
                        if (comboNode != null)
                        {
                            // The drop-down has no icons. Update runs both before and after
                            // selectedItem is set from the node's value, and the combo controller
                            // also receives the resources manager.
                            syvelinIGui3dEveRowDropDownProController dropDownRow = msFactory.CreateDropDown(comboNode.name);
                            dropDownRow.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            dropDownRow.Update();
                            dropDownRow.baseItemRow.withoutBackground = true;
                            dropDownRow.selectedItem = comboNode.value;
                            dropDownRow.Update();
                            dropDownRow.baseItemRow.label = comboNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            dropDownRow.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            dropDownRow.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(dropDownRow);

                            comboMVController mvcNode = new comboMVController(comboNode, _eve, dropDownRow, _resource_manager);
                            mvcList.Add(mvcNode);

                            dropDownRow.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [DropDown]: " + ex.Message);
                    }
                    break;
                case EType.Slider:
                    try
                    {
                        Slider sliderNode = node as Slider;
                        if (sliderNode != null)
                        {
                            syvelinIGui3dEveRowSliderProController row = msFactory.CreateSlider(sliderNode.name);
                            row.digits = sliderNode.digits;
                            row.suffix = sliderNode.suffix;
                            row.max = sliderNode.max;
                            row.min = sliderNode.min;
                            row.step = sliderNode.step;
                            row.zHeigthNumericPad = -2;
                            row.baseItemRow.withoutBackground = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            // The node value is treated as a fraction of the range: Mathf.Lerp
                            // gives min plus value times (max minus min) and clamps the fraction
                            // to 0..1. With min 10, max 30 and value 0.25 the widget shows 15; a
                            // value of 1.5 shows 30 and a negative value shows 10.
                            row.SetValue(Mathf.Lerp(sliderNode.min, sliderNode.max, sliderNode.value));
                            row.Update();
                            row.baseItemRow.label = sliderNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            // The slider controller gets the resources manager in addition to
                            // node, client and widget, and it is tracked in mvcList like the
                            // others.
                            sliderMVController mvcNode = new sliderMVController(sliderNode, _eve, row, _resource_manager);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Slider]: " + ex.Message);
                    }
                    break;
                case EType.Tuner:
                    try
                    {
                        Tuner tunerNode = node as Tuner;
                        if (tunerNode != null)
                        {
                            // The tuner copies step, range and digit count from the node before
                            // any value is set.
                            syvelinIGui3dEveRowTunerProController row = msFactory.CreateTuner(tunerNode.name);
                            row.increment = tunerNode.step;
                            row.maxValue = tunerNode.max;
                            row.minValue = tunerNode.min;
                            row.numberOfDigit = tunerNode.digits;
                            // A non-empty TextFormat list takes precedence and is converted with
                            // AsMSTextFormat; otherwise the node's suffix becomes the measurement
                            // unit. Both branches pass the value through RoundWithStep with the
                            // node's step and digit count before showing it.
                            if (tunerNode.TextFormat.Count > 0)
                            {
                                row.TextFormat = msUtility.AsMSTextFormat(tunerNode.TextFormat);
                                row.SetValue(msUtility.RoundWithStep(tunerNode.value, tunerNode.step, tunerNode.digits));
                            }
                            else
                            {
                                row.measurementUnit = tunerNode.suffix;
                                row.SetValue(msUtility.RoundWithStep(tunerNode.value, tunerNode.step, tunerNode.digits));
                            }
                            row.zHeigthNumericPad = -2;
                            row.baseItemRow.withoutBackground = true;
                            row.isTimerRow = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = tunerNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            tunerMVController mvcNode = new tunerMVController(tunerNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Tuner]: " + ex.Message);
                    }
                    break;
                case EType.Thermostat:
                    try
                    {
                        Thermostat thermostatNode = node as Thermostat;
                        if (thermostatNode != null)
                        {
                            // Thermostats reuse the tuner widget. The digit count is fixed at one
                            // whatever the node holds, and the unit falls back to °C when the node
                            // has no TextFormat.
                            syvelinIGui3dEveRowTunerProController row = msFactory.CreateTuner(thermostatNode.name);
                            row.increment = thermostatNode.step;
                            row.maxValue = thermostatNode.max;
                            row.minValue = thermostatNode.min;
                            row.numberOfDigit = 1;
                            if (thermostatNode.TextFormat.Count > 0)
                            {
                                row.TextFormat = msUtility.AsMSTextFormat(thermostatNode.TextFormat);
                                row.SetValue(msUtility.RoundWithStep(thermostatNode.value, thermostatNode.step, 1));
                            }
                            else
                            {
                                row.measurementUnit = "°C";
                                row.SetValue(msUtility.RoundWithStep(thermostatNode.value, thermostatNode.step, 1));
                            }
                            row.zHeigthNumericPad = -2;
                            row.baseItemRow.withoutBackground = true;
                            row.isTimerRow = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = thermostatNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            thermostatMVController mvcNode = new thermostatMVController(thermostatNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Thermostat]: " + ex.Message);
                    }
                    break;
                case EType.TimedThermostat:
                    try
                    {
                        TimedThermostat timedThermostatNode = node as TimedThermostat;
                        if (timedThermostatNode != null)
                        {
                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(timedThermostatNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(timedThermostatNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(timedThermostatNode.icons[0].textureTransform.size[0], timedThermostatNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(timedThermostatNode.icons[0].textureTransform.offset[0], timedThermostatNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(timedThermostatNode.icons[1].textureTransform.size[0], timedThermostatNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(timedThermostatNode.icons[1].textureTransform.offset[0], timedThermostatNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (timedThermostatNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(timedThermostatNode.icons[0].color.r, timedThermostatNode.icons[0].color.g, timedThermostatNode.icons[0].color.b, timedThermostatNode.icons[0].color.a);
                            }
                            if (timedThermostatNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(timedThermostatNode.icons[1].color.r, timedThermostatNode.icons[1].color.g, timedThermostatNode.icons[1].color.b, timedThermostatNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            // The on or off state comes from the node's mode, not its value: mode
                            // 1 shows on, any other mode shows off.
                            syvelinIGui3dEveRowChronothermostatProController chronoRow = msFactory.CreateChronotermostatRow(timedThermostatNode.name);
                            chronoRow.SetIcon(icon);
                            chronoRow.SetValue(timedThermostatNode.mode == 1 ? true : false);
                            chronoRow.baseItemRow.withoutBackground = true;
                            chronoRow.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            chronoRow.baseItemRow.label = timedThermostatNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            chronoRow.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            chronoRow.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(chronoRow);

                            // Besides node, client, widget and resources, this controller receives
                            // the raw icon 0, the model built above and false.
                            chronothermostatMVController mvcNode = new chronothermostatMVController(timedThermostatNode, _eve, chronoRow, _resource_manager, timedThermostatNode.icons[0], icon, false);
                            mvcList.Add(mvcNode);

                            chronoRow.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [TimedThermostat]: " + ex.Message);
                    }
                    break;
                case EType.Scenario:
                    try
                    {
                        Scenario scenarioNode = node as Scenario;
                        if (scenarioNode != null)
                        {
                            // Both states use icon 0: the same texture, scale and offset are
                            // loaded twice. When enableColors is set, both tints become the icon's
                            // colour, so the normal and selected looks match; otherwise the
                            // selected tint is the skin selection colour.
                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(scenarioNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(scenarioNode.icons[0].srcId);
                            Vector3 textureScale = new Vector3(scenarioNode.icons[0].textureTransform.size[0], scenarioNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(scenarioNode.icons[0].textureTransform.offset[0], scenarioNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(scenarioNode.icons[0].textureTransform.size[0], scenarioNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(scenarioNode.icons[0].textureTransform.offset[0], scenarioNode.icons[0].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (scenarioNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(scenarioNode.icons[0].color.r, scenarioNode.icons[0].color.g, scenarioNode.icons[0].color.b, scenarioNode.icons[0].color.a);
                                tintColorSelected = new Color32(scenarioNode.icons[0].color.r, scenarioNode.icons[0].color.g, scenarioNode.icons[0].color.b, scenarioNode.icons[0].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            syvelinIGui3dEveRowScenarioProController row = msFactory.CreateScenario(scenarioNode.name);
                            row.SetIcon(icon);
                            // The scenario widget always starts off; the node's value is not read
                            // for it here.
                            row.SetValue(false);
                            row.baseItemRow.withoutBackground = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = scenarioNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            scenarioMVController mvcNode = new scenarioMVController(scenarioNode, _eve, row, null, null);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Scenario]: " + ex.Message);
                    }
                    break;
                case EType.RGBLight:
                    try
                    {
                        RGBLight rgbLightNode = node as RGBLight;
                        if (rgbLightNode != null)
                        {
                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(rgbLightNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(rgbLightNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(rgbLightNode.icons[0].textureTransform.size[0], rgbLightNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(rgbLightNode.icons[0].textureTransform.offset[0], rgbLightNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(rgbLightNode.icons[1].textureTransform.size[0], rgbLightNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(rgbLightNode.icons[1].textureTransform.offset[0], rgbLightNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (rgbLightNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(rgbLightNode.icons[0].color.r, rgbLightNode.icons[0].color.g, rgbLightNode.icons[0].color.b, rgbLightNode.icons[0].color.a);
                            }
                            if (rgbLightNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(rgbLightNode.icons[1].color.r, rgbLightNode.icons[1].color.g, rgbLightNode.icons[1].color.b, rgbLightNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            syvelinIGui3dEveRowRGBProController rgbRow = msFactory.CreateRGBRow(rgbLightNode.name);
                            rgbRow.SetIcon(icon);
                            // The node value is turned into a Color by ColorFromUint32 and then
                            // into a Color32 by colorToColor32 before it is shown; true is passed
                            // along with it.
                            rgbRow.setColor(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(rgbLightNode.value)), true);
                            rgbRow.baseItemRow.withoutBackground = true;
                            rgbRow.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            rgbRow.baseItemRow.label = rgbLightNode.name;

                            List<Color32> rgbColors32 = new List<Color32>();
                            foreach (ColorPreset preset in rgbLightNode.scene.colorPresets)
                            {
                                rgbColors32.Add(msUtility.colorToColor32(syvelinMathUtility.ColorFromUint32(preset.value)));
                            }
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            rgbRow.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            rgbRow.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(rgbRow);

							// The RGB controller receives icon 0 and false in addition to node,
							// client, widget and resources.
							rgbLightMVController mvcNode = new rgbLightMVController (rgbLightNode, _eve, rgbRow, _resource_manager, rgbLightNode.icons [0], false);
                            mvcList.Add(mvcNode);

                            rgbRow.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [RGBLight]: " + ex.Message);
                    }
                    break;
                case EType.Seeker:
                    try
                    {
                        Seeker seekerNode = node as Seeker;
                        if (seekerNode != null)
                        {
                            // The seeker uses two models, each showing one icon in both states:
                            // iconAdd from icon 0 and iconValue from icon 1. Each model's normal
                            // tint is white and its second tint the skin selection colour, unless
                            // that icon sets enableColors, in which case both tints take its
                            // colour.
                            IconModel iconAdd = new IconModel();
                            IconModel iconValue = new IconModel();
                            Texture2D textureSrcAdd = m_resources.GetTexture2D(seekerNode.icons[0].srcId);
                            Texture2D textureSrc = m_resources.GetTexture2D(seekerNode.icons[0].srcId);
                            Vector3 textureScaleAdd = new Vector3(seekerNode.icons[0].textureTransform.size[0], seekerNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffsetAdd = new Vector3(seekerNode.icons[0].textureTransform.offset[0], seekerNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScale = new Vector3(seekerNode.icons[0].textureTransform.size[0], seekerNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(seekerNode.icons[0].textureTransform.offset[0], seekerNode.icons[0].textureTransform.offset[1]);
                            Color32 tintColorAdd = Color.white;
                            Color32 tintColor = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (seekerNode.icons[0].enableColors)
                            {
                                tintColorAdd = new Color32(seekerNode.icons[0].color.r, seekerNode.icons[0].color.g, seekerNode.icons[0].color.b, seekerNode.icons[0].color.a);
                                tintColor = new Color32(seekerNode.icons[0].color.r, seekerNode.icons[0].color.g, seekerNode.icons[0].color.b, seekerNode.icons[0].color.a);
                            }
                            iconAdd.Init(textureSrcAdd, textureScaleAdd, textureOffsetAdd, tintColorAdd, textureSrc, textureScale, textureOffset, tintColor);

                            Texture2D textureValueSrcAdd = m_resources.GetTexture2D(seekerNode.icons[1].srcId);
                            Texture2D textureValueSrc = m_resources.GetTexture2D(seekerNode.icons[1].srcId);
                            Vector3 textureValueScaleAdd = new Vector3(seekerNode.icons[1].textureTransform.size[0], seekerNode.icons[1].textureTransform.size[1]);
                            Vector3 textureValueOffsetAdd = new Vector3(seekerNode.icons[1].textureTransform.offset[0], seekerNode.icons[1].textureTransform.offset[1]);
                            Vector3 textureValueScale = new Vector3(seekerNode.icons[1].textureTransform.size[0], seekerNode.icons[1].textureTransform.size[1]);
                            Vector3 textureValueOffset = new Vector3(seekerNode.icons[1].textureTransform.offset[0], seekerNode.icons[1].textureTransform.offset[1]);
                            // The tints are reset before icon 1 is read, so a colour taken from
                            // icon 0 does not carry into iconValue.
                            tintColorAdd = Color.white;
                            tintColor = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (seekerNode.icons[1].enableColors)
                            {
                                tintColorAdd = new Color32(seekerNode.icons[1].color.r, seekerNode.icons[1].color.g, seekerNode.icons[1].color.b, seekerNode.icons[1].color.a);
                                tintColor = new Color32(seekerNode.icons[1].color.r, seekerNode.icons[1].color.g, seekerNode.icons[1].color.b, seekerNode.icons[1].color.a);
                            }
                            iconValue.Init(textureValueSrcAdd, textureValueScaleAdd, textureValueOffsetAdd, tintColorAdd, textureValueSrc, textureValueScale, textureValueOffset, tintColor);

                            syvelinIGui3dEveRowSeekerProController row = msFactory.CreateSeeker(seekerNode.name);
                            row.SetIcon(iconAdd, iconValue);
                            // The seeker is put in selection interaction mode, then receives the
                            // node value unchanged.
                            row.interactionMode = ESeekerInteractionMode.Selection;
                            row.SetValue(seekerNode.value);
                            row.baseItemRow.withoutBackground = true;
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = seekerNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            seekerMVController mvcNode = new seekerMVController(seekerNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Seeker]: " + ex.Message);
                    }
                    break;
                case EType.InfoColor:
                    try
                    {
                        InfoColor infoColorNode = node as InfoColor;
                        if (infoColorNode != null)
                        {

                            IconModel icon = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(infoColorNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(infoColorNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(infoColorNode.icons[0].textureTransform.size[0], infoColorNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(infoColorNode.icons[0].textureTransform.offset[0], infoColorNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(infoColorNode.icons[1].textureTransform.size[0], infoColorNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(infoColorNode.icons[1].textureTransform.offset[0], infoColorNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (infoColorNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(infoColorNode.icons[0].color.r, infoColorNode.icons[0].color.g, infoColorNode.icons[0].color.b, infoColorNode.icons[0].color.a);
                            }
                            if (infoColorNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(infoColorNode.icons[1].color.r, infoColorNode.icons[1].color.g, infoColorNode.icons[1].color.b, infoColorNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);

                            syvelinIGui3dEveRowInfoColorProController row = msFactory.CreateInfoColor(infoColorNode.name);
                            row.SetIcon(icon);
                            // The info colour value is handed to the widget unchanged; no rounding
                            // or mapping happens here.
                            row.SetValue(infoColorNode.value);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = infoColorNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            infoColorMVController mvcNode = new infoColorMVController(infoColorNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [InfoColor]: " + ex.Message);
                    }
                    break;
                case EType.InfoText:
                    try
                    {
                        InfoText infoColorNode = node as InfoText;
                        if (infoColorNode != null)
                        {
                            IconModel icon = new IconModel();
                            IconModel icon1 = new IconModel();
                            Texture2D textureSrc = m_resources.GetTexture2D(infoColorNode.icons[0].srcId);
                            Texture2D textureSrcSelected = m_resources.GetTexture2D(infoColorNode.icons[1].srcId);
                            Vector3 textureScale = new Vector3(infoColorNode.icons[0].textureTransform.size[0], infoColorNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(infoColorNode.icons[0].textureTransform.offset[0], infoColorNode.icons[0].textureTransform.offset[1]);
                            Vector3 textureScaleSelected = new Vector3(infoColorNode.icons[1].textureTransform.size[0], infoColorNode.icons[1].textureTransform.size[1]);
                            Vector3 textureOffsetSelected = new Vector3(infoColorNode.icons[1].textureTransform.offset[0], infoColorNode.icons[1].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            Color32 tintColorSelected = (Color32)syvelin.Unity.Gui.System.skin.selectionColor;
                            if (infoColorNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(infoColorNode.icons[0].color.r, infoColorNode.icons[0].color.g, infoColorNode.icons[0].color.b, infoColorNode.icons[0].color.a);
                            }
                            if (infoColorNode.icons[1].enableColors)
                            {
                                tintColorSelected = new Color32(infoColorNode.icons[1].color.r, infoColorNode.icons[1].color.g, infoColorNode.icons[1].color.b, infoColorNode.icons[1].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected);
                            icon1.Init(textureSrcSelected, textureScaleSelected, textureOffsetSelected, tintColorSelected, null, Vector3.one, Vector3.zero, Color.clear);

                            syvelinIGui3dEveRowInfoColorTextProController row = msFactory.CreateInfoColorText(infoColorNode.name);
                            // Colour and text are chosen from the node value. Value 0 uses text0,
                            // and value 1 uses text1. The colour comes from the matching icon when
                            // it sets enableColors, otherwise from color0 or color1. Any other
                            // value leaves the widget's colour and text as msFactory created them.
                            if (infoColorNode.value == 0)
                            {
                                if (infoColorNode.icons[0].enableColors)
                                {
                                    row.SetColor(new Color32(infoColorNode.icons[0].color.r, infoColorNode.icons[0].color.g, infoColorNode.icons[0].color.b, infoColorNode.icons[0].color.a));
                                    row.SetText(infoColorNode.text0);
                                }
                                else
                                {
                                    row.SetColor(new Color32(infoColorNode.color0.r, infoColorNode.color0.g, infoColorNode.color0.b, infoColorNode.color0.a));
                                    row.SetText(infoColorNode.text0);
                                }
                            }
                            else if (infoColorNode.value == 1)
                            {
                                if (infoColorNode.icons[1].enableColors)
                                {
                                    row.SetColor(new Color32(infoColorNode.icons[1].color.r, infoColorNode.icons[1].color.g, infoColorNode.icons[1].color.b, infoColorNode.icons[1].color.a));
                                    row.SetText(infoColorNode.text1);
                                }
                                else
                                {
                                    row.SetColor(new Color32(infoColorNode.color1.r, infoColorNode.color1.g, infoColorNode.color1.b, infoColorNode.color1.a));
                                    row.SetText(infoColorNode.text1);
                                }
                            }
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = infoColorNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            infoTextMVController mvcNode = new infoTextMVController(infoColorNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [InfoText]: " + ex.Message);
                    }
                    break;
                case EType.Info:
                    try
                    {
                        Info infoNode = node as Info;
                        if (infoNode != null)
                        {
                            // The plain info row has no icon and no background flag; only value,
                            // label and the delete option are set.
                            syvelinIGui3dEveRowInfoProController row = msFactory.CreateInfo(infoNode.name);
                            row.SetValue(infoNode.value);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = infoNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            infoMVController mvcNode = new infoMVController(infoNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Info]: " + ex.Message);
                    }
                    break;
                case EType.Browser:
                    try
                    {
                        Browser browserNode = node as Browser;
                        if (browserNode != null)
                        {
                            IconModel icon = new IconModel();
                            
                            Texture2D textureSrc = m_resources.GetTexture2D(browserNode.icons[0].srcId);
                            Vector3 textureScale = new Vector3(browserNode.icons[0].textureTransform.size[0], browserNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(browserNode.icons[0].textureTransform.offset[0], browserNode.icons[0].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;
                            
                            if (browserNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(browserNode.icons[0].color.r, browserNode.icons[0].color.g, browserNode.icons[0].color.b, browserNode.icons[0].color.a);
                            }
                            // The browser icon has only a normal state from icon 0. The selected
                            // state gets a null texture, zero scale and offset, and a clear tint.
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, null, Vector3.zero, Vector2.zero, Color.clear);


                            syvelinIGui3dEveRowBrowserProController row = msFactory.CreateBrowser(browserNode.name);
                            row.SetIcon(icon);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = browserNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            browserMVController mvcNode = new browserMVController(browserNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Browser]: " + ex.Message);
                    }
                    break;
                case EType.Web:
                    try
                    {
                        Web webNode = node as Web;
                        if (webNode != null)
                        {
                            IconModel icon = new IconModel();

                            Texture2D textureSrc = m_resources.GetTexture2D(webNode.icons[0].srcId);
                            Vector3 textureScale = new Vector3(webNode.icons[0].textureTransform.size[0], webNode.icons[0].textureTransform.size[1]);
                            Vector3 textureOffset = new Vector3(webNode.icons[0].textureTransform.offset[0], webNode.icons[0].textureTransform.offset[1]);
                            Color32 tintColor = Color.white;

                            if (webNode.icons[0].enableColors)
                            {
                                tintColor = new Color32(webNode.icons[0].color.r, webNode.icons[0].color.g, webNode.icons[0].color.b, webNode.icons[0].color.a);
                            }
                            icon.Init(textureSrc, textureScale, textureOffset, tintColor, null, Vector3.zero, Vector2.zero, Color.clear);


                            // Web nodes reuse the browser widget created by CreateBrowser, with
                            // the same single-state icon, but are driven by their own
                            // webMVController.
                            syvelinIGui3dEveRowBrowserProController row = msFactory.CreateBrowser(webNode.name);
                            row.SetIcon(icon);
                            row.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.RowStyle;
                            row.baseItemRow.label = webNode.name;
                            IconModel tmpIcon = IconModel.DeleteIcon;
                            tmpIcon.IconTextureColor = Color.white;
                            row.baseItemRow.SetOptions(new List<IconModel> { tmpIcon });
                            row.baseItemRow.ignoreOptions = false;

                            rowItem.AddComponent(row);

                            webMVController mvcNode = new webMVController(webNode, _eve, row);
                            mvcList.Add(mvcNode);

                            row.baseItemRow.onOptionElementClicked += (sender, eMode) =>
                            {
                                mvcNode.Destroy();
                                mvcList.Remove(mvcNode);
                                _favoritesGfx.removeItemToList(rowItem);
                            };
                            result = true;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        syvelin.Console.WriteLine("exception on CreateGfxComponent in RemoteScenarioMVC [Web]: " + ex.Message);
                    }
                    break;
            }
        }
        catch (System.Exception) { }

        // A failed or unsupported node leaves no stray object behind: the container's game object
        // is destroyed and null is returned, which the popup handler skips.
        if (!result)
        {
            GameObject.Destroy(rowItem.item.gameObject);
            rowItem = null;
        }
        return rowItem;
    }

    /// <summary>
    /// Serialises the favorites as a JSON array of objects with one id each; ids a and b give
    /// [{"id":"a"},{"id":"b"}]. While the view has a children list, the row ids are used, so rows
    /// deleted in the popup are left out. Without it, the references in favoriteList are written
    /// instead. Null entries are skipped, and an empty source gives [].
    /// </summary>
    string SaveData()
    {
        // Starts with the opening bracket; each item then appends one object followed by a comma.
        string data = "[";
        if (_favoritesGfx != null)
        {
            if (_favoritesGfx.children != null)
            {
                try
                {
                    // The foreach casts each child to the summary-row type. A child of another
                    // type throws InvalidCastException, which the catch below turns into an empty
                    // array after logging.
                    foreach (syvelinIGui3dFavoriteEventSummaryProController item in _favoritesGfx.children)
                    {
                        if (item != null)
                        {
                            data += "{\"id\":\"" + item.id + "\"},";
                        }
                    }
                    // Comparing with "[" tells whether anything was appended; if so, the last
                    // character, the trailing comma, is cut. For two ids the text ends in "},"
                    // before this step and in "}" after it.
                    if (data != "[")
                    {
						data = data.Substring(0, data.Length - 1);
                    }
                }
                catch (System.Exception ex)
                {
                    syvelin.Console.WriteLine("Error in onFavoritesPopUpClose: " + ex.Message);
                    // Any failure while reading the rows discards the partial text and returns an
                    // empty array, so the node receives valid JSON with no ids.
                    return "[]";
                }
            }
            else
            {
                try
                {
                    // This branch runs when the view has no children list: the model's own
                    // references are written, so the stored ids match favoriteList without its
                    // null entries.
                    foreach (Base scenarioNode in _favoritesNode.favoriteList)
                    {
                        if (scenarioNode != null)
                        {
                            data += "{\"id\":\"" + scenarioNode.reference + "\"},";
                        }
                    }
                    if (data != "[")
                    {
                        data = data.Substring(0, data.Length - 1);
                    }
                }
                catch (System.Exception ex)
                {
                    syvelin.Console.WriteLine("Error in onFavoritesPopUpClose: " + ex.Message);
                    return "[]";
                }
            }
        }
        // Logs and returns the closed array. When the view is null, nothing was appended and the
        // result is [].
        syvelin.Console.WriteLine("Saved: " + data + "]");
        return data += "]";
    }
}
