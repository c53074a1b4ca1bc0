/*
 * Connects one check-in scene node to its list row. When the row's pop-up click fires, it builds a
 * full-screen pop-up that holds a check-in panel, and turns the panel's user and permission edits
 * into request messages sent over the logic data tunnel, addressed by the node's reference.
 * Replies arrive through the scene's tunnel value-change callback, which the constructor
 * subscribes. Replies that match this node's reference, the CheckIn plugin and the Response
 * command are Base64-decoded and pushed into the panel as users, permissions or zones. The
 * handlers share the fields _popUpGfx and _checkInPopUp: they are set on each open, cleared on
 * close, scene reload or Destroy, and checked for null before use. Destroy must be called to
 * unsubscribe from the static edit-mode event and the tunnel callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using syvelin.Unity.Gui;
using UnityEngine;

/// <summary>
/// Implements IBaseMVController for a single CheckIn node. The node and row passed to the
/// constructor decide whether any pop-up wiring happens at all.
/// </summary>
public class checkInMVController : IBaseMVController
{

    /// <summary>
    /// The node's reference addresses every outgoing tunnel request and filters incoming replies.
    /// Its zones supply the gates used to resolve permission gate names.
    /// </summary>
    private syvelin.Eden.SceneGraph.CheckIn _checkInNode;
    private syvelin.Eden.IEveClientController _eve;

    /// <summary>
    /// If this row or the node is null at construction, only the edit-mode and scene-reload
    /// handlers are wired and no pop-up can ever open.
    /// </summary>
    private syvelinIGui3dEveRowCheckInProController _checkInRow;

    /// <summary>
    /// Non-null only while a pop-up is open. The click handler sets it, and it is reset to null by
    /// onClosePopUp, scene reload or Destroy.
    /// </summary>
    private syvelinIGui3dEvePopUpProController _popUpGfx;
    /// <summary>
    /// The panel inside the pop-up. Reply handlers push data into it only while it is non-null, so
    /// replies that arrive after closing are dropped.
    /// </summary>
    private syvelinIGui3dEveCheckInProController _checkInPopUp;
    private msSceneController _msSceneController;
    /// <summary>
    /// Its texture id, color flag, color and texture transform dress the pop-up header icon.
    /// </summary>
    private Icon _tmpIcon;

    /// <summary>
    /// When true, both the pop-up close handler and Destroy hide the pop-up layer.
    /// </summary>
    bool _closeLayerOnBack = true;

    private Color32 iconColor = Color.clear;

    /// <summary>
    /// m_resources is used only inside the click handler, to load the icon texture.
    /// msSceneController is optional and is used only to refresh after the node is removed in
    /// EditUI mode.
    /// </summary>
    public checkInMVController(syvelin.Eden.SceneGraph.CheckIn checkInNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowCheckInProController checkInRow, syvelin.Unity.ResourcesManager m_resources, syvelin.Eden.SceneGraph.Icon tmpIcon, bool closeLayerOnBack = true, msSceneController msSceneController = null)
    {

        this._checkInNode = checkInNode;
        this._eve = eve;
        this._checkInRow = checkInRow;
        this._tmpIcon = tmpIcon;
        this._msSceneController = msSceneController;
        this._closeLayerOnBack = closeLayerOnBack;

        // Applies the current mode right away, so the row's timer flag is correct before the first
        // change event arrives.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        // On scene reload, an open pop-up's game object is destroyed directly and the reference
        // dropped, so a stale pop-up does not survive into the new scene.
        global::msSceneController.onReloadScene += delegate
        {
            if (_popUpGfx != null)
            {
                GameObject.Destroy(_popUpGfx.item.gameObject);
                _popUpGfx = null;
            }
        };

        if (_checkInRow != null && _checkInNode != null)
        {

            // Subscribed once per controller, not once per pop-up open. Destroy removes it.
            _checkInNode.scene.logicDataTunnel.onValueChangeCallback += onResponseFromLogicResponse;

            _checkInRow.baseItemRow.boldText = _checkInNode.boldText;
            // Each click builds a brand-new pop-up and panel and overwrites the fields. All
            // handlers below are attached to these fresh objects.
            _checkInRow.onCheckInPopUpClick += delegate (syvelinIGui3dEveRowCheckInProController sender)
            {

                _popUpGfx = msFactory.CreatePopUp();
                _popUpGfx.iconTexture = m_resources.GetTexture2D(_tmpIcon.srcId);
                // The pop-up covers the whole app area, is aligned to the screen mode, and then
                // gets a fixed z of -0.05 while keeping its aligned x and y.
                _popUpGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                _popUpGfx.item.AlignToScreen(msScreen.AlignmentMode);
                _popUpGfx.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y, -0.05f);
                // Clicking the pop-up does not close it here. Closing goes through the panel's
                // onClose, which calls ClosePopUp.
                _popUpGfx.closeOnClick = false;

                // With colors enabled, the icon's RGBA is copied as is; otherwise the icon is
                // tinted plain white.
                if (_tmpIcon.enableColors)
                {
                    _popUpGfx.iconColor = new Color32(_tmpIcon.color.r, _tmpIcon.color.g, _tmpIcon.color.b, _tmpIcon.color.a);
                }
                else
                {
                    _popUpGfx.iconColor = Color.white;
                }

                // The offset and size arrays are read as index 0 for x and index 1 for y.
                _popUpGfx.iconTextureOffset = new Vector2(_tmpIcon.textureTransform.offset[0], _tmpIcon.textureTransform.offset[1]);
                _popUpGfx.iconTextureSize = new Vector2(_tmpIcon.textureTransform.size[0], _tmpIcon.textureTransform.size[1]);
                _popUpGfx.title = _checkInNode.name;

                _checkInPopUp = msFactory.CreateCheckIn();

                // The panel is one row shorter than the pop-up and is shifted down by that same
                // row height, leaving the top row free for the header. For example, with an app
                // height of 1000 and a row height of 100, the panel is 900 high and its y is 100
                // lower. Its z is 0.001 less than the pop-up's.
                _checkInPopUp.item.size = new Vector3(_popUpGfx.item.size.x, _popUpGfx.item.size.y - msUtility.CalculateHeightRow(0));
                _checkInPopUp.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0), _popUpGfx.item.transform.localPosition.z - 0.001f);

                _checkInPopUp.item.name = "_checkInPopUp";

                _popUpGfx.list.AddItem(_checkInPopUp, null);
                // Back clicks on the pop-up are forwarded to the panel, which decides how to go
                // back.
                _popUpGfx.onClickBack += delegate (syvelinIGui3dEvePopUpProController s)
                {
                    if (_checkInPopUp != null)
                    {
                        _checkInPopUp.Back();
                    }
                };

                // Assigned with = rather than +=, so it replaces any earlier handler. Clearing
                // both fields makes later tunnel replies and option clicks skip the panel. Destroy
                // nulls this handler before closing and does the same cleanup itself.
                _popUpGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController s)
                {
                    if (closeLayerOnBack) syvelin.Unity.Gui.System.HideLayerPopUp();
                    _checkInPopUp = null;
                    _popUpGfx = null;
                };

                // The single option button means different things depending on the panel page. For
                // example, in UsersPage it adds a user. In any other state a click does nothing.
                _popUpGfx.onClickOptionButton += delegate (syvelinIGui3dEvePopUpProController s)
                {
                    if (_checkInPopUp != null)
                    {
                        switch (_checkInPopUp.state)
                        {
                            case ECheckInState.UsersPage:
                                {
                                    _checkInPopUp.AddNewUser();
                                    break;
                                }
                            case ECheckInState.PermissionsPage:
                                {
                                    _checkInPopUp.AddNewPermission();
                                    break;
                                }
                            case ECheckInState.UserAccessCodes:
                                {
                                    _checkInPopUp.AddNewAccessCode();
                                    break;
                                }
                        }
                    }
                };

                // Closing from inside the panel closes the pop-up, which in turn runs onClosePopUp
                // above.
                _checkInPopUp.onClose = delegate (syvelinIGui3dEveCheckInProController s)
                {
                    _popUpGfx.ClosePopUp();
                };

                // Shows the option button with the skin's "add" icon. The Vector3s take x,y and
                // z,w of the skin entry. The normal and selected states use the same coordinates
                // and differ only in texture.
                _checkInPopUp.onEnableNewUserOption += delegate (syvelinIGui3dEveCheckInProController s)
                {

                    _popUpGfx.showOptionButton = true;
                    IconModel model = new IconModel();
                    model.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w),
                       Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, EEditMode.Normal);
                    _popUpGfx.setOptionIcon(model);
                };

                // Hides the option button and calls Update on the pop-up right away.
                _checkInPopUp.onDisableNewUserOption += delegate (syvelinIGui3dEveCheckInProController s)
                {
                    _popUpGfx.showOptionButton = false;
                    _popUpGfx.Update();
                };

                // The edited user is serialized to JSON under a single "add_user" key and sent as
                // a Request from this instance to the EVE logic id. The panel is not changed here;
                // any result comes back through onResponseFromLogicResponse.
                _checkInPopUp.onAddNewUser += delegate (syvelinIGui3dEveCheckInProController s, CheckInUser user)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("add_user", CheckInUser.ToJSON(user));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                // Same request shape as adding a user, keyed "update_user".
                _checkInPopUp.onUpdateUser += delegate (syvelinIGui3dEveCheckInProController s, CheckInUser user)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("update_user", CheckInUser.ToJSON(user));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                // Same request shape, keyed "delete_user".
                _checkInPopUp.onDeleteUser += delegate (syvelinIGui3dEveCheckInProController s, CheckInUser user)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("delete_user", CheckInUser.ToJSON(user));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                // Same "add" option icon setup as for users, used while the permissions page
                // allows adding.
                _checkInPopUp.onEnableNewPermissionOption += delegate (syvelinIGui3dEveCheckInProController s)
                {

                    _popUpGfx.showOptionButton = true;
                    IconModel model = new IconModel();
                    model.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w),
                       Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, EEditMode.Normal);
                    _popUpGfx.setOptionIcon(model);
                };

                _checkInPopUp.onDisableNewPermissionOption += delegate (syvelinIGui3dEveCheckInProController s)
                {
                    _popUpGfx.showOptionButton = false;
                    _popUpGfx.Update();
                };

                // Same option icon setup again, for the access-codes page.
                _checkInPopUp.onEnableNewUserAccessCodesOption += delegate (syvelinIGui3dEveCheckInProController s)
                {

                    _popUpGfx.showOptionButton = true;
                    IconModel model = new IconModel();
                    model.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w),
                       Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, EEditMode.Normal);
                    _popUpGfx.setOptionIcon(model);
                };

                _checkInPopUp.onDisableNewUserAccessCodesOption += delegate (syvelinIGui3dEveCheckInProController s)
                {
                    _popUpGfx.showOptionButton = false;
                    _popUpGfx.Update();
                };

                // The whole permission list goes out in one message under "add_permissions". The
                // update and delete handlers below follow the same pattern with their own keys.
                _checkInPopUp.onAddNewPermission += delegate (syvelinIGui3dEveCheckInProController s, List<CheckInPermission> permission)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("add_permissions", CheckInPermission.ToJSON(permission));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                _checkInPopUp.onUpdatePermission += delegate (syvelinIGui3dEveCheckInProController s, List<CheckInPermission> permission)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("update_permissions", CheckInPermission.ToJSON(permission));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                _checkInPopUp.onDeletePermission += delegate (syvelinIGui3dEveCheckInProController s, List<CheckInPermission> permission)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("delete_permissions", CheckInPermission.ToJSON(permission));
                    LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
                    msUtility.logicDataTunnelManager().SendMessage(req);
                };

                // Removing before adding keeps exactly one onBuildOptions subscription on the row,
                // even though this code runs on every pop-up open.
                _checkInRow.onClickComponentCallback -= onBuildOptions;
                _checkInRow.onClickComponentCallback += onBuildOptions;

                // The layer is shown and the panel updated before the three get requests go out,
                // so _checkInPopUp already exists when the replies arrive.
                syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);

                _checkInPopUp.Update();

                GetUsersFromLogic();
                GetPermissionsFromLogic();
                GetZonesFromLogic();

            };
        }
    }

    public syvelin.Eden.IEveClientController Eve
    {
        get
        {
            return _eve;
        }
    }

    /// <summary>
    /// Returns "-1" when there is no node, for example after Destroy.
    /// </summary>
    public string referenceID
    {
        get
        {

            if (this._checkInNode != null)
            {
                return this._checkInNode.reference;
            }
            return "-1";
        }
    }

    /// <summary>
    /// The setter only swaps the stored row. Handlers that the constructor attached to the previous
    /// row stay where they are.
    /// </summary>
    public syvelinIGui3dEveRowCheckInProController ClimaRow
    {
        get
        {
            return this._checkInRow;
        }
        set
        {
            this._checkInRow = value;
        }
    }

    /// <summary>
    /// Exposes the row as the generic base controller.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _checkInRow;
        }
    }

    public syvelin.Eden.SceneGraph.CheckIn ClimaNode
    {
        get
        {
            return _checkInNode;
        }
        set
        {
            _checkInNode = value;
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get
        {
            return _checkInNode;

        }
    }

    /// <summary>
    /// The edit-mode unsubscription runs even when the node is null. onClosePopUp is nulled before
    /// ClosePopUp so the close handler does not run; the layer hide and field reset are done here
    /// instead. The tunnel callback is removed only if the node is still set. Afterwards the
    /// getters return null and referenceID returns "-1".
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_checkInNode != null)
        {
            if (this._popUpGfx != null)
            {
                this._popUpGfx.onClosePopUp = null;
                this._popUpGfx.ClosePopUp();
                if (_closeLayerOnBack) syvelin.Unity.Gui.System.HideLayerPopUp();
                _checkInPopUp = null;
                _popUpGfx = null;
            }
            _checkInNode.scene.logicDataTunnel.onValueChangeCallback -= onResponseFromLogicResponse;
        }
        this._eve = null;
        this._checkInNode = null;
        this._checkInRow = null;
    }

    /// <summary>
    /// Intentionally empty; this controller has nothing to refresh on demand.
    /// </summary>
    public void UpdatePresentation()
    {

    }

    /// <summary>
    /// Info, Normal and Recording turn timer mode off. Timer, EditUI, ForceTimer, Favorites and
    /// TimerCalendar turn it on. Any other mode leaves the row unchanged, and a null row is skipped
    /// in every case.
    /// </summary>
    private void onChangeEditMode(EEditMode mode)
    {
        switch (mode)
        {
            case EEditMode.Info:
                if (_checkInRow != null)
                    _checkInRow.isTimerMode = false;
                break;
            case EEditMode.Normal:
                if (_checkInRow != null)
                    _checkInRow.isTimerMode = false;
                break;
            case EEditMode.Recording:
                if (_checkInRow != null)
                    _checkInRow.isTimerMode = false;
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_checkInRow != null)
                    _checkInRow.isTimerMode = true;
                break;
        }
    }

    /// <summary>
    /// Runs on the row's component click, which is wired only after the first pop-up open. It does
    /// something only in EditUI mode, where it builds an edit controller whose remove action
    /// detaches the node from its parent. The scene controller is refreshed only if one was given.
    /// </summary>
    private void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                {
                    editUIMVController _mvControler = new editUIMVController(_checkInNode, _checkInRow, true);
                    _mvControler.onRemoveClicked = delegate (editUIMVController sender)
                    {
                        _checkInNode.parent.RemoveChild(_checkInNode);
                        if (_msSceneController != null)
                        {
                            _msSceneController.RefreshCurrentNode();
                        }
                    };
                }
                break;
        }
    }

    /// <summary>
    /// The key alone selects the data set and the value is empty. The reply comes back under the
    /// same key, "get_users". Permissions and zones below work the same way.
    /// </summary>
    private void GetUsersFromLogic()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("get_users", string.Empty);
        LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
        msUtility.logicDataTunnelManager().SendMessage(req);
    }

    private void GetPermissionsFromLogic()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("get_permissions", string.Empty);
        LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
        msUtility.logicDataTunnelManager().SendMessage(req);
    }

    private void GetZonesFromLogic()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("get_zones", string.Empty);
        LogicDataTunnelProtocol req = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.CheckIn, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _checkInNode.reference, parameters);
        msUtility.logicDataTunnelManager().SendMessage(req);
    }

    /// <summary>
    /// Reacts only to tunnel changes made by Eve. The JSON is parsed with this instance's id, and
    /// the parse sits outside the try, so only failures after it are logged. Each recognized key in
    /// a matching reply is handled in turn, and unknown keys are ignored.
    /// </summary>
    private void onResponseFromLogicResponse(Base sender_base, EChanger eChanger)
    {
        if (eChanger == syvelin.Eden.SceneGraph.EChanger.Eve)
        {
            LogicDataTunnelProtocol response = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
            try
            {
                if (response != null)
                {
                    // All three checks must pass, so replies meant for other check-in nodes, other
                    // plugins or request echoes are skipped.
                    if (response.componentReference == _checkInNode.reference && response.plugin == ELogicDataTunnelPluginType.CheckIn && response.command == ELogicDataTunnelCommandType.Response)
                    {
                        foreach (var key in response.parameters.Keys)
                        {
                            switch (key)
                            {
                                // The payload is Base64-encoded JSON of users. If no panel is
                                // open, the parsed list is discarded.
                                case "get_users":
                                    {
                                        string _json = LogicDataTunnelProtocol.DecodeBase64(response.parameters[key]);
                                        List<CheckInUser> users = CheckInUser.ToCheckInUsers(_json);

                                        if (_checkInPopUp != null)
                                        {
                                            _checkInPopUp.SetUsers(users);
                                        }
                                    }
                                    break;
                                case "get_permissions":
                                    {

                                        // Flattens the gates of every zone on the node into one
                                        // list, used for the lookup below.
                                        List<AccessControlGate> accessCodes = new List<AccessControlGate>();

                                        foreach (var zone in _checkInNode.zones)
                                        {
                                            accessCodes.AddRange(zone.gates);
                                        }

                                        string _json = LogicDataTunnelProtocol.DecodeBase64(response.parameters[key]);
                                        List<CheckInPermission> permissions = CheckInPermission.ToCheckInPermissions(_json);

                                        foreach (var permission in permissions)
                                        {
                                            // In the reply, each gate's name carries a gate
                                            // reference. The first gate with that reference
                                            // supplies its display name, and its reference is
                                            // stored as the ID. For example, name "g7" matching a
                                            // gate named "Front" with reference "g7" becomes name
                                            // "Front" and ID "g7". Gates without a match stay as
                                            // they are.
                                            foreach (var gate in permission.Gates)
                                            {
                                                string gateName = string.Empty;

                                                var list = accessCodes.Where(x => x.reference == gate.name).ToList();

                                                if (list != null)
                                                {
                                                    if (list.Count > 0)
                                                    {
                                                        gate.name = list[0].name;
                                                        gate.ID = list[0].reference;
                                                    }
                                                }
                                            }
                                        }

                                        if (_checkInPopUp != null)
                                        {
                                            _checkInPopUp.SetPermissions(permissions);
                                        }
                                    }
                                    break;
                                case "get_zones":
                                    {
                                        // Zones are decoded the same way and passed to the panel
                                        // only while it is open.
                                        string _json = LogicDataTunnelProtocol.DecodeBase64(response.parameters[key]);
                                        List<CheckInZone> zones = CheckInZone.ToCheckInZones(_json);

                                        if (_checkInPopUp != null)
                                        {
                                            _checkInPopUp.SetZones(zones);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged. Keys that come after the failing one in the same
                // reply are not processed.
                Debug.Log(e.Message);
            }
        }
    }

};
