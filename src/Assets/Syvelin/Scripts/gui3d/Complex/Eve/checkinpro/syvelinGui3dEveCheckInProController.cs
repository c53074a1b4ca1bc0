/*
 * Drives a 3D check-in management screen: a scrolling list inside a base button item shows one
 * page at a time (root, users, a user's form, access codes, permissions, a permission's dates,
 * zones, gates), while pop-ups for scheduling, zone and gate selection and date picking are
 * created over it and destroyed again. Each Show method empties the list, rebuilds its rows with
 * click, text or flag handlers, calls update_presentation for layout and records the page in
 * _state. Back reads _state to pick the previous page and, when leaving a settings page, raises
 * the add, update and delete events with copies of the edited users and permissions. Data enters
 * through SetUsers, SetZones and SetPermissions, and the rows edit those objects in place. onAwake
 * must run before anything else, because it creates the list every page is built into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements both interfaces by forwarding the base-controller part (item, text, Update, awake and
/// destroy) to _base and building the check-in pages on top of that item.
/// </summary>
public class syvelinGui3dEveCheckInProController : syvelinIGui3dEveCheckInProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Owns the underlying item, text and z height; every size, layer and transparency value used
    /// here is read from or propagated from its item.
    /// </summary>
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    /// <summary>
    /// Current page. Back switches on it, and AddNewUser, AddNewPermission and AddNewAccessCode act
    /// only when it matches their page. It starts as Unknown, for which Back raises onClose, and
    /// each Show method sets it only after its rows are built.
    /// </summary>
    private ECheckInState _state = ECheckInState.Unknown;

    /// <summary>
    /// Scrolling vertical list parented under the base item; every page is built by clearing it and
    /// adding rows. It is null until onAwake creates it, which is why the Show methods check it
    /// before clearing.
    /// </summary>
    private syvelinIGui3dListProController _menu;
    /// <summary>
    /// Pop-up fields are null whenever their window is closed. update_presentation lays out only
    /// the non-null ones, and every back, cancel or close path nulls the field right after
    /// destroying its game object so no later call touches a destroyed window.
    /// </summary>
    private syvelinIGui3dEvePopUpProController _schedulerPopUp;
    private syvelinIGui3dEvePopUpProController _schedulerZonePopUp;
    private syvelinIGui3dEvePopUpProController _partecipantsPopUp;
    private syvelinIGui3dEveDateTimePickerProController _dateTimePicker;

    /// <summary>
    /// These hold whatever list references SetUsers, SetZones and SetPermissions receive, not
    /// copies, so adding, removing or editing entries here changes the caller's lists and objects
    /// as well.
    /// </summary>
    private List<CheckInUser> _users = new List<CheckInUser>();
    private List<CheckInZone> _zones = new List<CheckInZone>();
    private List<CheckInPermission> _permissions = new List<CheckInPermission>();

    /// <summary>
    /// Pending permission changes for the user being edited: rows deleted from the scheduler are
    /// queued in _permissionsToRemove, and rows created there go into _newPermissions. Back on the
    /// user settings page raises both through events and then clears them.
    /// </summary>
    private List<CheckInPermission> _permissionsToRemove = new List<CheckInPermission>();
    private List<CheckInPermission> _newPermissions = new List<CheckInPermission>();

    /// <summary>
    /// _currentUser and _currentPermission name the object whose page or pop-up is open. _newUser
    /// and _newPermission are set only while a just-created item is being edited, which makes Back
    /// raise an add event for it instead of an update.
    /// </summary>
    private CheckInUser _currentUser;
    private CheckInUser _newUser;
    private CheckInPermission _newPermission;
    private CheckInPermission _currentPermission;

    /// <summary>
    /// Offset computed once in onAwake as the base z height minus 0.001; the zHeight property adds
    /// it back onto the base z height.
    /// </summary>
    private float _zHeight;

    /// <summary>
    /// Event delegates are raised with this controller as sender, each only after a null check, so
    /// leaving any of them unset simply skips that notification.
    /// </summary>
    private syvelinGui3dEveCheckInProEvent _onClose;

    /// <summary>
    /// Raised as pages that offer an add action open or close, so the host can show or hide its own
    /// add button: ShowUsersPage raises the enable event, while ShowFirstPage and ShowUserSettings
    /// raise the disable one.
    /// </summary>
    private syvelinGui3dEveCheckInProEvent _onEnableNewUserOption;
    private syvelinGui3dEveCheckInProEvent _onDisableNewUserOption;

    private syvelinGui3dEveCheckInProEvent _onEnableNewPermissionOption;
    private syvelinGui3dEveCheckInProEvent _onDisableNewPermissionOption;

    /// <summary>
    /// The user events carry a new CheckInUser built from the edited user's fields and ID, not the
    /// edited object itself.
    /// </summary>
    private syvelinGui3dEveCheckInUserProEvent _onAddNewUser;
    private syvelinGui3dEveCheckInUserProEvent _onUpdateUser;
    private syvelinGui3dEveCheckInUserProEvent _onDeleteUser;

    private syvelinGui3dEveCheckInPermissionProEvent _onAddNewPermission;
    private syvelinGui3dEveCheckInPermissionProEvent _onUpdatePermission;
    private syvelinGui3dEveCheckInPermissionProEvent _onDeletePermission;

    /// <summary>
    /// ShowAccessCodes raises the enable event once the code rows are built, so the host can offer
    /// its add-code action, which calls AddNewAccessCode.
    /// </summary>
    private syvelinGui3dEveCheckInProEvent _onEnableNewUserAccessCodesOption;
    private syvelinGui3dEveCheckInProEvent _onDisableNewUserAccessCodesOption;

    /// <summary>
    /// Forwarded from the base controller; the menu and row widths are derived from this item's
    /// size.
    /// </summary>
    public syvelinIGui3dItem item
    {
        get
        {
            return (_base.item);
        }
    }

    public syvelinIGui3dMeshText text
    {
        get
        {
            return (_base.text);
        }
    }

    /// <summary>
    /// Combined depth: base z plus the offset kept in _zHeight. Example: with a base z of 0.2 at
    /// awake time, _zHeight becomes 0.199 and this returns 0.399.
    /// </summary>
    public float zHeight
    {
        get
        {
            return (_base.zHeight + _zHeight);
        }
    }

    /// <summary>
    /// Raised by Back when the root page (or no page yet) is current, which is how the host learns
    /// the screen should close.
    /// </summary>
    public syvelinGui3dEveCheckInProEvent onClose
    {
        get
        {
            return _onClose;
        }

        set
        {
            _onClose = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onEnableNewUserOption
    {
        get
        {
            return _onEnableNewUserOption;
        }

        set
        {
            _onEnableNewUserOption = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onDisableNewUserOption
    {
        get
        {
            return _onDisableNewUserOption;
        }

        set
        {
            _onDisableNewUserOption = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onEnableNewPermissionOption
    {
        get
        {
            return _onEnableNewPermissionOption;
        }

        set
        {
            _onEnableNewPermissionOption = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onDisableNewPermissionOption
    {
        get
        {
            return _onDisableNewPermissionOption;
        }

        set
        {
            _onDisableNewPermissionOption = value;
        }
    }

    /// <summary>
    /// Raised by Back when a just-created user leaves its form with both name and surname filled
    /// in.
    /// </summary>
    public syvelinGui3dEveCheckInUserProEvent onAddNewUser
    {
        get
        {
            return _onAddNewUser;
        }

        set
        {
            _onAddNewUser = value;
        }
    }

    /// <summary>
    /// Raised by Back when an existing user leaves its form, with a copy that keeps the same ID so
    /// the receiver can match it.
    /// </summary>
    public syvelinGui3dEveCheckInUserProEvent onUpdateUser
    {
        get
        {
            return _onUpdateUser;
        }

        set
        {
            _onUpdateUser = value;
        }
    }

    /// <summary>
    /// Raised from the delete confirmation, and only for users that existed before; a user created
    /// in this session is dropped locally without an event.
    /// </summary>
    public syvelinGui3dEveCheckInUserProEvent onDeleteUser
    {
        get
        {
            return _onDeleteUser;
        }

        set
        {
            _onDeleteUser = value;
        }
    }

    /// <summary>
    /// Receives a list: from Back on the user settings page, every permission created in the
    /// scheduler; from the permission settings page, a one-item list holding a copy of the new
    /// permission.
    /// </summary>
    public syvelinGui3dEveCheckInPermissionProEvent onAddNewPermission
    {
        get
        {
            return _onAddNewPermission;
        }

        set
        {
            _onAddNewPermission = value;
        }
    }

    /// <summary>
    /// Receives the current user's permissions that were not created in this session (from the user
    /// settings page), or a one-item copy of the edited permission (from the permission settings
    /// page).
    /// </summary>
    public syvelinGui3dEveCheckInPermissionProEvent onUpdatePermission
    {
        get
        {
            return _onUpdatePermission;
        }

        set
        {
            _onUpdatePermission = value;
        }
    }

    /// <summary>
    /// Receives the permissions whose scheduler rows were deleted, as queued in
    /// _permissionsToRemove.
    /// </summary>
    public syvelinGui3dEveCheckInPermissionProEvent onDeletePermission
    {
        get
        {
            return _onDeletePermission;
        }

        set
        {
            _onDeletePermission = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onEnableNewUserAccessCodesOption
    {
        get
        {
            return _onEnableNewUserAccessCodesOption;
        }

        set
        {
            _onEnableNewUserAccessCodesOption = value;
        }
    }

    public syvelinGui3dEveCheckInProEvent onDisableNewUserAccessCodesOption
    {
        get
        {
            return _onDisableNewUserAccessCodesOption;
        }

        set
        {
            _onDisableNewUserAccessCodesOption = value;
        }
    }

    /// <summary>
    /// Read-only page indicator that hosts can check before calling the AddNew methods, which do
    /// nothing outside their page.
    /// </summary>
    public ECheckInState state
    {
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Per-frame call: the base updates first, then a full relayout of the menu and any open
    /// pop-ups runs, so size changes are applied each frame even without the callbacks.
    /// </summary>
    public void Update()
    {
        _base.Update();

        update_presentation();
    }

    /// <summary>
    /// Must run before any Show or Set call. The base wakes first because item and text come from
    /// it; then the item callbacks are wired, the background is skinned, _menu is created under the
    /// base item, and the root page is built.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        _base.onGfxStateCallback += onGfxState;

        item.onScreenChangedCallback += onScreenChanged;
        item.onLayerChangedCallback += onLayerChanged;

        item.onSizeChangedCallback += onSizeChanged;

        item.onTransparencyCallback += onTransparencyChanged;

        item.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

        // The main text is cleared here; the pages later use it as the faint placeholder label
        // ("No users" and the like) when a list is empty.
        text.text = string.Empty;
        text.Update();

        // ptPosition is used only for its z, the base z minus 0.001, which is stored in _zHeight
        // once the root page is built.
        Vector3 ptPosition = Vector3.zero;

        ptPosition.z = _base.zHeight + (-0.001f);

        _menu = syvelin.Unity.Gui.System.CreateList();
        // Parenting to the base item makes the menu move with it; the menu's own mesh gets no
        // texture and a fully transparent color so the base background shows through.
        _menu.item.transform.parent = _base.item.transform;
        _menu.item.mesh.texture = null;
        _menu.item.mesh.color = new Color(0, 0, 0, 0);

        _menu.item.name = "List";

        // Vertical scrolling list with a visible scroll bar, no outline and items not centered.
        _menu.horizontal = false;
        _menu.scrollBar.item.isActive = true;
        _menu.outline = false;
        _menu.centerItems = false;
        _menu.scrollable = true;

        // Relies on _menu having been created just above; it also sets _state to FirstPage.
        ShowFirstPage();

        _zHeight = ptPosition.z;
    }

    /// <summary>
    /// Tears down from the top: open pop-ups are destroyed, the menu rows are removed, and only
    /// then is the base controller destroyed.
    /// </summary>
    public void onDestroy()
    {
        CloseAllWindows();

        _menu.RemoveAllItems();

        _base.onDestroy();
    }

    void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// Keeps the menu on the same render layer as the base object whenever the base layer changes.
    /// </summary>
    void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _menu.item.layer = oObj.layer;
    }

    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// Passes the base item's transparency on to the menu so the rows fade together with the
    /// background.
    /// </summary>
    void onTransparencyChanged(float transparency)
    {
        _menu.item.transparency = transparency;
    }

    void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
    {
    }

    /// <summary>
    /// Recomputes all layout from the base item's size. It runs after every page rebuild, every
    /// frame through Update, and from the size and screen callbacks. The menu and each open pop-up
    /// get their rows resized and striped, then are reordered and updated.
    /// </summary>
    void update_presentation()
    {
        // Tiles the background texture once per row height vertically. Example: an item 600 units
        // tall with a row height of 60 gets a texture size of (1, 10).
        _base.item.mesh.textureSize = new Vector2(1.0f, _base.item.size.y / msUtility.CalculateHeightRow(0));

        _menu.item.size = _base.item.size;

        // Lines the menu up with the base item's top-left corner; while the two sizes are equal,
        // as set just above, the x and y offsets both come out 0 and only the small z step keeps
        // the menu in front of the background.
        _menu.item.transform.localPosition = new Vector3((_base.item.size.x - _menu.item.size.x) / 2, -(_base.item.size.y - _menu.item.size.y) / 2, -0.001f);

        // Font size follows the menu size, so the placeholder text scales with the panel.
        text.fontSize = msUtility.CalculateFontSize(_menu.item.size, msUtility.EFontSize.small);
        text.Update();

        // finish flips after each row: first row color A, second B, third A, so the rows stripe
        // however many there are.
        var finish = true;
        foreach (var kvp in _menu.children)
        {
            kvp.item.size = new Vector2(_menu.item.size.x, msUtility.CalculateHeightRow(0));

            if (finish)
                kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
            else
                kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

            finish = !finish;
        }

        // Reorder runs after the sizes change so rows restack using their new heights before the
        // list updates.
        _menu.Reorder();
        _menu.Update();

        // Scheduler rows are two row heights tall, matching the height given to them when they are
        // created in ShowScheduler.
        if (_schedulerPopUp != null)
        {
            finish = true;

            foreach (var kvp in _schedulerPopUp.list.children)
            {
                kvp.item.size = new Vector2(_schedulerPopUp.item.size.x, msUtility.CalculateHeightRow(0) * 2);

                if (finish) kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                else kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

                finish = false == finish;
            }

            _schedulerPopUp.list.Reorder();
            _schedulerPopUp.list.Update();

            _schedulerPopUp.Update();

            // Each pop-up is resized to the full application area, realigned, then moved to its
            // fixed z; Update is called again after the move so the new size and position take
            // effect.
            _schedulerPopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _schedulerPopUp.item.AlignToScreen(msScreen.AlignmentMode);

            _schedulerPopUp.item.transform.localPosition = new Vector3(_schedulerPopUp.item.transform.localPosition.x, _schedulerPopUp.item.transform.localPosition.y, -0.10f);

            _schedulerPopUp.Update();
        }

        if (_schedulerZonePopUp != null)
        {
            finish = true;

            foreach (var kvp in _schedulerZonePopUp.list.children)
            {
                kvp.item.size = new Vector2(_schedulerZonePopUp.item.size.x, msUtility.CalculateHeightRow(0) * 2);

                if (finish) kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                else kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

                finish = false == finish;
            }

            _schedulerZonePopUp.list.Reorder();
            _schedulerZonePopUp.list.Update();

            _schedulerZonePopUp.Update();

            _schedulerZonePopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _schedulerZonePopUp.item.AlignToScreen(msScreen.AlignmentMode);

            // The zone pop-up sits at -0.15, one step past the scheduler's -0.10, so the two are
            // kept at distinct depths.
            _schedulerZonePopUp.item.transform.localPosition = new Vector3(_schedulerZonePopUp.item.transform.localPosition.x, _schedulerZonePopUp.item.transform.localPosition.y, -0.15f);

            _schedulerZonePopUp.Update();
        }

        if (_dateTimePicker != null)
        {
            _dateTimePicker.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);

            _dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -0.10f);

            _dateTimePicker.Update();
        }

        // Whatever opened it, this pop-up is placed at -0.10 here, although its creation uses
        // -0.05.
        if (_partecipantsPopUp != null)
        {
            finish = true;

            foreach (var kvp in _partecipantsPopUp.list.children)
            {
                kvp.item.size = new Vector2(_partecipantsPopUp.item.size.x, msUtility.CalculateHeightRow(0) * 2);

                if (finish) kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                else kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

                finish = false == finish;
            }

            _partecipantsPopUp.list.Reorder();
            _partecipantsPopUp.list.Update();

            _partecipantsPopUp.Update();

            _partecipantsPopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _partecipantsPopUp.item.AlignToScreen(msScreen.AlignmentMode);

            _partecipantsPopUp.item.transform.localPosition = new Vector3(_partecipantsPopUp.item.transform.localPosition.x, _partecipantsPopUp.item.transform.localPosition.y, -0.10f);

            _partecipantsPopUp.Update();
        }
    }

    /// <summary>
    /// Resets to the root page: hides the host's add-user option, destroys any open pop-up, clears
    /// the list and the status text, and forgets the current user and permission before building
    /// the root rows.
    /// </summary>
    private void ShowFirstPage()
    {
        if (_onDisableNewUserOption != null)
            _onDisableNewUserOption(this);

        CloseAllWindows();

        if (_menu != null) _menu.RemoveAllItems();

        text.text = string.Empty;
        text.Update();

        _currentUser = null;
        _currentPermission = null;

        // Each enum value in the array becomes one root row named after that value; the switch
        // gives the row its label and click target.
        foreach (var kvp in new ECheckInRow[] { ECheckInRow.Users })
        {
            var cnt = msFactory.CreateCustomRow(kvp.ToString());
            cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));

            switch(kvp)
            {
                // Both the row body and its arrow component open the users list, passing the live
                // _users list.
                case ECheckInRow.Users:
                    {
                        cnt.text.text = msUtility.Translate("Users");
                        cnt.isTextEditable = false;
                        cnt.isPassword = false;
                        cnt.isOnlyText = true;
                        cnt.isArrowSubMenuVisible = true;

                        cnt.onClickedRow += (syvelinIGui3dEveCustomRowProController rnt) =>
                        {
                            ShowUsersPage(_users);
                        };

                        cnt.onClickedComponent += (syvelinIGui3dEveCustomRowProController rnt) =>
                        {
                            ShowUsersPage(_users);
                        };
                    }
                    break;
                case ECheckInRow.Permissions:
                    {
                        cnt.text.text = msUtility.Translate("Permissions");
                        cnt.isTextEditable = false;
                        cnt.isPassword = false;
                        cnt.isOnlyText = true;
                        cnt.isArrowSubMenuVisible = true;

                        cnt.onClickedRow += (syvelinIGui3dEveCustomRowProController rnt) =>
                        {
                            ShowPermissions(_permissions);
                        };

                        cnt.onClickedComponent += (syvelinIGui3dEveCustomRowProController rnt) =>
                        {
                            ShowPermissions(_permissions);
                        };
                    }
                    break;
            }

            cnt.text.Update();

            cnt.Update();

            _menu.AddItem(cnt);
        }

        update_presentation();

        _state = ECheckInState.FirstPage;
    }

    /// <summary>
    /// Lists permissions by ID, or shows the faint "No permissions" text (alpha 0.2) when the list
    /// is empty; each row opens that permission's settings. It clears _currentPermission and raises
    /// the enable-add-permission event last, which matters because AddNewPermission acts only while
    /// this page is current.
    /// </summary>
    private void ShowPermissions(List<CheckInPermission> permissions)
    {
        if (_menu != null) _menu.RemoveAllItems();

        _currentPermission = null;

        if (permissions.Count == 0)
        {
            text.anchor = TextAnchor.MiddleLeft;
            text.text = "No permissions";
            text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            text.anchor = TextAnchor.MiddleCenter;
            text.Update();
        }
        else
        {
            text.text = string.Empty;
            text.Update();

            foreach (var kvp in permissions)
            {
                // Each row's handlers capture kvp, the foreach variable; since C# 5 that is a
                // fresh variable per iteration, so every row opens its own permission.
                var cnt = msFactory.CreateCustomRow("permission_row_" + kvp.ID);
                cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                cnt.text.text = kvp.ID;
                cnt.isTextEditable = false;
                cnt.isPassword = false;
                cnt.isOnlyText = true;
                cnt.isArrowSubMenuVisible = true;

                cnt.onClickedRow += (syvelinIGui3dEveCustomRowProController rnt) =>
                    {
                        ShowPermissionSettings(kvp);
                    };

                cnt.onClickedComponent += (syvelinIGui3dEveCustomRowProController rnt) =>
                    {
                        ShowPermissionSettings(kvp);
                    };

                cnt.text.Update();

                cnt.Update();

                _menu.AddItem(cnt);
            }
        }

        update_presentation();

        _state = ECheckInState.PermissionsPage;

        if (_onEnableNewPermissionOption != null)
            _onEnableNewPermissionOption(this);
    }

    /// <summary>
    /// Lists users by name and surname, each row opening that user's form; an empty list shows the
    /// faint "No users" text. Both current user and current permission are cleared, and
    /// onEnableNewUserOption is raised last so the host can offer AddNewUser.
    /// </summary>
    private void ShowUsersPage(List<CheckInUser> users)
    {
        if (_menu != null) _menu.RemoveAllItems();

        _currentUser = null;
        _currentPermission = null;

        if (users.Count == 0)
        {
            text.anchor = TextAnchor.MiddleLeft;
            text.text = "No users";
            text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            text.anchor = TextAnchor.MiddleCenter;
            text.Update();
        }
        else
        {
            text.text = string.Empty;
            text.Update();

            foreach (var user in users)
            {
                var cnt = msFactory.CreateCustomRow("user_row_" + user.name + "_" + user.surname);
                cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                cnt.text.text = user.name + " " + user.surname;
                cnt.isTextEditable = false;
                cnt.isPassword = false;
                cnt.isOnlyText = true;
                cnt.isArrowSubMenuVisible = true;

                cnt.onClickedRow += (syvelinIGui3dEveCustomRowProController rnt) =>
                    {
                        ShowUserSettings(user);
                    };

                cnt.onClickedComponent += (syvelinIGui3dEveCustomRowProController rnt) =>
                    {
                        ShowUserSettings(user);
                    };

                cnt.text.Update();

                cnt.Update();

                _menu.AddItem(cnt);
            }
        }

        update_presentation();

        _state = ECheckInState.UsersPage;

        if (_onEnableNewUserOption != null)
            _onEnableNewUserOption(this);
    }

    /// <summary>
    /// Builds an editable form for the given user. Every text change writes straight into the user
    /// object, so edits take effect at once and Back only decides which event to raise. With
    /// isNewUser the user is remembered in _newUser, name and surname are marked required, and the
    /// access-code and permission rows are not built.
    /// </summary>
    private void ShowUserSettings(CheckInUser user, bool isNewUser = false)
    {
        if (_onDisableNewUserOption != null)
            _onDisableNewUserOption(this);

        if (_menu != null) _menu.RemoveAllItems();

        text.text = string.Empty;
        text.Update();

        if (isNewUser) _newUser = user;

        _currentUser = user;

        var cntName = msFactory.CreateCustomRow("_userName");
        cntName.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntName.text.text = msUtility.Translate("Name");
        cntName.isTextEditable = true;
        cntName.isPassword = false;
        cntName.isRequiredField = isNewUser;
        cntName.setText(user.name, "Name", TextAnchor.MiddleCenter);

        // Writes through on every change; no earlier value is kept, so leaving the page cannot
        // undo an edit.
        cntName.onTextChange += (syvelinIGui3dEveCustomRowProController sender, string value) =>
        {
            user.name = value;
        };

        cntName.text.Update();

        cntName.Update();

        _menu.AddItem(cntName);

        var cntSurname = msFactory.CreateCustomRow("_userSurname");
        cntSurname.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntSurname.text.text = msUtility.Translate("Surname");
        cntSurname.isTextEditable = true;
        cntSurname.isPassword = false;
        cntSurname.isRequiredField = isNewUser;
        cntSurname.setText(user.surname, "Surname", TextAnchor.MiddleCenter);

        cntSurname.onTextChange += (syvelinIGui3dEveCustomRowProController sender, string value) =>
        {
            user.surname = value;
        };

        cntSurname.text.Update();

        cntSurname.Update();

        _menu.AddItem(cntSurname);

        var cntEmail = msFactory.CreateCustomRow("_userEmail");
        cntEmail.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntEmail.text.text = msUtility.Translate("Email");
        cntEmail.isTextEditable = true;
        cntEmail.isPassword = false;
        cntEmail.setText(user.email, "Email", TextAnchor.MiddleCenter);

        cntEmail.onTextChange += (syvelinIGui3dEveCustomRowProController sender, string value) =>
        {
            user.email = value;
        };

        cntEmail.text.Update();

        cntEmail.Update();

        _menu.AddItem(cntEmail);

        var cntPhone = msFactory.CreateCustomRow("_userPhone");
        cntPhone.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntPhone.text.text = msUtility.Translate("Phone");
        cntPhone.isTextEditable = true;
        cntPhone.isPassword = false;
        cntPhone.setText(user.phone, "Phone", TextAnchor.MiddleCenter);

        cntPhone.onTextChange += (syvelinIGui3dEveCustomRowProController sender, string value) =>
        {
            user.phone = value;
        };

        cntPhone.text.Update();

        cntPhone.Update();

        _menu.AddItem(cntPhone);

        // Only for existing users: the access-codes row opens ShowAccessCodes and the permissions
        // row opens the scheduler pop-up, which works on _currentUser set above.
        if (isNewUser == false)
        {
            var cntAccessCodes = msFactory.CreateCustomRow("_userAccessCodes");
            cntAccessCodes.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
            cntAccessCodes.text.text = msUtility.Translate("Access Codes");
            cntAccessCodes.isTextEditable = false;
            cntAccessCodes.isPassword = false;

            var lockIconModel = new IconModel();
            lockIconModel.Init(syvelin.Unity.Gui.System.skin.evePinTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, syvelin.Unity.Gui.System.skin.evePinTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.selectionColor, EEditMode.Normal);
            cntAccessCodes.setComponentIcon(lockIconModel, 0.65f);

            cntAccessCodes.onClickedRow += (syvelinIGui3dEveCustomRowProController sender) =>
                {
                    ShowAccessCodes(user);
                };

            cntAccessCodes.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
                {
                    ShowAccessCodes(user);
                };

            cntAccessCodes.Update();

            _menu.AddItem(cntAccessCodes);

            var cntPermissions = msFactory.CreateCustomRow("_userPermissions");
            cntPermissions.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
            cntPermissions.text.text = msUtility.Translate("Permissions");
            cntPermissions.isTextEditable = false;
            cntPermissions.isPassword = false;

            var permissionsIconModel = new IconModel();
            permissionsIconModel.Init(syvelin.Unity.Gui.System.skin.accessSchedulingTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, syvelin.Unity.Gui.System.skin.accessSchedulingTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.selectionColor, EEditMode.Normal);
            cntPermissions.setComponentIcon(permissionsIconModel, 0.65f);

            cntPermissions.onClickedRow += (syvelinIGui3dEveCustomRowProController sender) =>
                {
                    ShowScheduler();
                };

            cntPermissions.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
                {
                    ShowScheduler();
                };

            cntPermissions.Update();

            _menu.AddItem(cntPermissions);
        }

        var cntDelete = msFactory.CreateCustomRow("_userDelete");
        cntDelete.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntDelete.text.text = msUtility.Translate("Delete");
        cntDelete.isTextEditable = false;
        cntDelete.isPassword = false;
        cntDelete.setComponentIcon(IconModel.DeleteIcon, 0.65f);

        // Only the component (the delete icon) starts deletion; a plain click on the row body has
        // no handler.
        cntDelete.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
        {
            // Handlers are attached only when the message box exists and has both an Ok and a
            // Cancel button; otherwise the click has no further effect.
            var messageBox = msUtility.showGfxMessage("Sure ?", msUtility.EMessaggeBoxLogType.Alert, new string[] { "Yes", "No" });

            if (messageBox != null)
            {
                if (messageBox.ContainsKey(msUtility.EMessaggeBoxButtonType.Ok) == true && messageBox.ContainsKey(msUtility.EMessaggeBoxButtonType.Cancel) == true)
                {
                    // On confirm, a copy of an existing user goes out through onDeleteUser, the
                    // user is removed from _users and Back runs. _currentUser is cleared first, so
                    // Back on this page finds no current user to update, raises no permission
                    // events, and returns to the root page.
                    messageBox[msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += (syvelinIGui3dButtonProController rnt) =>
                    {
                        msUtility.CloseMessageBox();

                        if (isNewUser == false)
                        {
                            if (_onDeleteUser != null)
                                _onDeleteUser(this, new CheckInUser(user.name, user.surname, user.phone, user.email, user.accessCodes) { ID = user.ID });
                        }

                        _currentUser = null;

                        if (isNewUser) _newUser = null;

                        _users.Remove(user);

                        Back();
                    };

                    messageBox[msUtility.EMessaggeBoxButtonType.Cancel].onClickedCallback += (syvelinIGui3dButtonProController rnt) =>
                    {
                        msUtility.CloseMessageBox();
                    };
                }
            }
        };

        cntDelete.Update();

        _menu.AddItem(cntDelete);

        update_presentation();

        _state = ECheckInState.UserSettingsPage;
    }

    /// <summary>
    /// Form for one permission: a Rooms row that opens its gate pop-up, and From and To rows that
    /// open a date picker. With isNewPermission the permission is kept in _newPermission so Back
    /// sends it as an addition, and both date rows are marked required.
    /// </summary>
    private void ShowPermissionSettings(CheckInPermission permission, bool isNewPermission = false)
    {
        if (_onDisableNewPermissionOption != null)
            _onDisableNewPermissionOption(this);

        if (_menu != null) _menu.RemoveAllItems();

        text.text = string.Empty;
        text.Update();

        if (isNewPermission) _newPermission = permission;

        _currentPermission = permission;

        var cntGates = msFactory.CreateCustomRow("_userGates");
        cntGates.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cntGates.text.text = msUtility.Translate("Rooms");
        cntGates.isTextEditable = false;
        cntGates.isPassword = false;

        var iconModel = new IconModel();
        iconModel.Init(syvelin.Unity.Gui.System.skin.accessZoneTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, syvelin.Unity.Gui.System.skin.accessZoneTexture, Vector2.one, Vector2.zero, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, EEditMode.Normal);
        cntGates.setComponentIcon(iconModel, 0.65f);

        // _currentPermission is set again because the gate pop-up and its selector read and change
        // it, not the captured permission.
        cntGates.onClickedRow += (syvelinIGui3dEveCustomRowProController sender) =>
            {
                _currentPermission = permission;
                ShowPermissionGates(permission.Gates);
            };

        cntGates.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
            {
                _currentPermission = permission;
                ShowPermissionGates(permission.Gates);
            };

        cntGates.Update();

        _menu.AddItem(cntGates);

        var cnt_start = msFactory.CreateCustomRow("_permissionStart");
        cnt_start.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cnt_start.text.text = msUtility.Translate("From");
        cnt_start.isTextEditable = false;
        cnt_start.isPassword = false;
        cnt_start.isOnlyText = true;
        cnt_start.isRequiredField = isNewPermission;
        cnt_start.setText(msUtility.ToStringWithCulture(permission.Start, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "From", TextAnchor.MiddleRight);

        // ShowDateTimePicker assigns _dateTimePicker before returning, so the OK handler can be
        // attached right after it; the handler is attached only when a picker exists.
        cnt_start.onClickedRow += (syvelinIGui3dEveCustomRowProController sender) =>
            {
                ShowDateTimePicker(permission.Start);

                if (_dateTimePicker != null)
                {
                    _dateTimePicker.onOkCallback = (syvelinIGui3dEveDateTimePickerProController s) =>
                        {
                            // A new start is accepted only if it is strictly before End; otherwise
                            // it is dropped without notice. Example: with End at 10:00, picking
                            // 11:00 leaves Start unchanged, but the picker is still destroyed.
                            var dt = s.GetCurrentDateTime();

                            if (dt < permission.End)
                            {
                                permission.Start = dt;
                                cnt_start.setText(msUtility.ToStringWithCulture(permission.Start, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "From", TextAnchor.MiddleRight);
                            }

                            if (_dateTimePicker != null)
                            {
                                GameObject.Destroy(_dateTimePicker.item.gameObject);
                                _dateTimePicker = null;
                            }
                        };
                }
            };

        cnt_start.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
            {
                ShowDateTimePicker(permission.Start);

                if (_dateTimePicker != null)
                {
                    _dateTimePicker.onOkCallback = (syvelinIGui3dEveDateTimePickerProController s) =>
                        {
                            var dt = s.GetCurrentDateTime();

                            if (dt < permission.End)
                            {
                                permission.Start = dt;
                                cnt_start.setText(msUtility.ToStringWithCulture(permission.Start, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "From", TextAnchor.MiddleRight);
                            }

                            if (_dateTimePicker != null)
                            {
                                GameObject.Destroy(_dateTimePicker.item.gameObject);
                                _dateTimePicker = null;
                            }
                        };
                }
            };

        cnt_start.text.Update();

        cnt_start.Update();

        _menu.AddItem(cnt_start);

        var cnt_end = msFactory.CreateCustomRow("_permissionEnd");
        cnt_end.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
        cnt_end.text.text = msUtility.Translate("To");
        cnt_end.isTextEditable = false;
        cnt_end.isPassword = false;
        cnt_end.isOnlyText = true;
        cnt_end.isRequiredField = isNewPermission;
        cnt_end.setText(msUtility.ToStringWithCulture(permission.End, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "To", TextAnchor.MiddleRight);

        cnt_end.onClickedRow += (syvelinIGui3dEveCustomRowProController sender) =>
        {
            ShowDateTimePicker(permission.End);

            if (_dateTimePicker != null)
            {
                _dateTimePicker.onOkCallback = (syvelinIGui3dEveDateTimePickerProController s) =>
                    {
                        var dt = s.GetCurrentDateTime();

                        // Mirror rule for the end: it is taken only if strictly after Start.
                        // Example: with Start at 09:00, picking exactly 09:00 is rejected because
                        // the times are equal.
                        if (dt > permission.Start)
                        {
                            permission.End = dt;
                            cnt_end.setText(msUtility.ToStringWithCulture(permission.End, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "To", TextAnchor.MiddleRight);
                        }

                        if (_dateTimePicker != null)
                        {
                            GameObject.Destroy(_dateTimePicker.item.gameObject);
                            _dateTimePicker = null;
                        }
                    };
            }
        };

        cnt_end.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
        {
            ShowDateTimePicker(permission.End);

            if (_dateTimePicker != null)
            {
                _dateTimePicker.onOkCallback = (syvelinIGui3dEveDateTimePickerProController s) =>
                    {
                        var dt = s.GetCurrentDateTime();

                        if (dt > permission.Start)
                        {
                            permission.End = dt;
                            cnt_end.setText(msUtility.ToStringWithCulture(permission.End, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve), "To", TextAnchor.MiddleRight);
                        }

                        if (_dateTimePicker != null)
                        {
                            GameObject.Destroy(_dateTimePicker.item.gameObject);
                            _dateTimePicker = null;
                        }
                    };
            }
        };

        cnt_end.text.Update();

        cnt_end.Update();

        _menu.AddItem(cnt_end);

        update_presentation();

        _state = ECheckInState.PermissionSettingsPage;
    }

    /// <summary>
    /// Lists zones with a flag each. Ticking a zone adds every one of its gates to all permissions
    /// of _currentUser, unticking removes them, and the arrow opens the zone's gate list.
    /// </summary>
    private void ShowZones(List<CheckInZone> zones)
    {
        if (_menu != null) _menu.RemoveAllItems();

        if (zones.Count == 0)
        {
            text.anchor = TextAnchor.MiddleLeft;
            text.text = "No zones";
            text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            text.anchor = TextAnchor.MiddleCenter;
            text.Update();
        }
        else
        {
            text.text = string.Empty;
            text.Update();

            foreach (var zone in zones)
            {
                var cnt = msFactory.CreateCustomRow("zone_row_" + zone.name);
                cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                cnt.text.text = zone.name;
                cnt.isTextEditable = false;
                cnt.isPassword = false;
                cnt.isOnlyText = true;
                // The flag always starts unticked, whatever gates the permissions already hold.
                cnt.flag = true;
                cnt.setFlagValue(false);
                cnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController sender, bool value) =>
                    {
                        if (value)
                        {
                            // GetAllUserPermissions is called again for each gate and returns the
                            // same permission objects each time. Example: with two permissions and
                            // a zone of three gates, six Add calls run.
                            foreach (var gate in zone.gates)
                            {
                                syvelin.Console.WriteLine("ADD GATE " + gate.eve_id + "  TO USER PERMISSIONS");

                                var permissions = GetAllUserPermissions(_currentUser, _permissions);

                                foreach (var x in permissions)
                                    x.Gates.Add(gate);
                            }
                        }
                        else
                        {
                            foreach (var gate in zone.gates)
                            {
                                syvelin.Console.WriteLine("REMOVE GATE " + gate.eve_id + "  TO USER PERMISSIONS");

                                var permissions = GetAllUserPermissions(_currentUser, _permissions);

                                foreach (var x in permissions)
                                    x.Gates.Remove(gate);
                            }
                        }

                        // After each change every permission is written to the console as JSON.
                        foreach (var kvp in _permissions) syvelin.Console.WriteLine(CheckInPermission.ToJSON(kvp));
                    };
                cnt.isArrowSubMenuVisible = true;

                cnt.onClickedRow += (syvelinIGui3dEveCustomRowProController rnt) =>
                {
                    ShowUserGates(zone.gates);
                };

                cnt.onClickedComponent += (syvelinIGui3dEveCustomRowProController rnt) =>
                {
                    ShowUserGates(zone.gates);
                };

                cnt.text.Update();

                cnt.Update();

                _menu.AddItem(cnt);
            }
        }

        update_presentation();

        _state = ECheckInState.ZonesPage;
    }

    /// <summary>
    /// Shows one editable row per access code; a null or empty list shows "No access codes". It
    /// sets _currentUser so AddNewAccessCode and Back know whose codes these are, and raises the
    /// enable event for the host's add action.
    /// </summary>
    private void ShowAccessCodes(CheckInUser user)
    {
        if (_menu != null) _menu.RemoveAllItems();

        _currentUser = user;

        if (user.accessCodes == null || user.accessCodes.Count == 0)
        {
            text.anchor = TextAnchor.MiddleLeft;
            text.text = "No access codes";
            text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            text.anchor = TextAnchor.MiddleCenter;
            text.Update();
        }
        else
        {
            text.text = string.Empty;
            text.Update();

            foreach (var accessCode in user.accessCodes)
            {
                var cnt = msFactory.CreateCustomRow("accessCode_row_" + accessCode);
                cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                cnt.text.text = "Access Code: ";
                cnt.isTextEditable = true;
                cnt.isPassword = false;
                cnt.isOnlyText = false;
                cnt.flag = false;
                cnt.setText(accessCode, "code", TextAnchor.MiddleCenter);
                // currentCode is a per-row copy that follows edits: each change removes the
                // previous value and appends the new one. Example: codes [A, B], editing A to C
                // gives [B, C]; a second edit to D removes C and gives [B, D]. List.Remove drops
                // only the first equal entry, so the edited code moves to the end of the list.
                var currentCode = accessCode;
                cnt.onTextChange += (syvelinIGui3dEveCustomRowProController sender, string value) =>
                    {
                        user.accessCodes.Remove(currentCode);
                        user.accessCodes.Add(value);
                        currentCode = value;
                    };
                    
                cnt.text.Update();

                cnt.Update();

                _menu.AddItem(cnt);
            }
        }

        update_presentation();

        _state = ECheckInState.UserAccessCodes;

        if (_onEnableNewUserAccessCodesOption != null)
            _onEnableNewUserAccessCodesOption(this);
    }

    /// <summary>
    /// One flag row per gate; toggling adds or removes that gate on every permission of
    /// _currentUser, then logs all permissions as JSON.
    /// </summary>
    private void ShowUserGates(List<CheckInGate> gates)
    {
        if (_menu != null) _menu.RemoveAllItems();

        if (gates.Count == 0)
        {
            text.anchor = TextAnchor.MiddleLeft;
            text.text = "No gates";
            text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            text.anchor = TextAnchor.MiddleCenter;
            text.Update();
        }
        else
        {
            text.text = string.Empty;
            text.Update();

            foreach (var gate in gates)
            {
                var cnt = msFactory.CreateCustomRow("gate_row_" + gate.name);
                cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                cnt.text.text = gate.name;
                cnt.isTextEditable = false;
                cnt.isPassword = false;
                cnt.flag = true;
                cnt.withoutIcon = true;
                cnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController sender, bool value) =>
                    {
                        if (value)
                        {
                            var permissions = GetAllUserPermissions(_currentUser, _permissions);

                            foreach (var x in permissions)
                                x.Gates.Add(gate);
                        }
                        else
                        {
                            var permissions = GetAllUserPermissions(_currentUser, _permissions);

                            foreach (var x in permissions)
                                x.Gates.Remove(gate);
                        }

                        foreach (var kvp in _permissions) syvelin.Console.WriteLine(CheckInPermission.ToJSON(kvp));
                    };

                cnt.setFlagValue(false);

                cnt.text.Update();

                cnt.Update();

                _menu.AddItem(cnt);
            }
        }

        update_presentation();

        _state = ECheckInState.UserGatesPage;
    }

    /// <summary>
    /// Opens a pop-up listing the gates of the given list, each with a delete icon. Its add option
    /// opens a selector pop-up listing gates from all zones that _currentPermission does not yet
    /// hold. Picking one adds it, closes the selector and calls this method again, whose
    /// CloseAllWindows destroys the old pop-up before a fresh one is built.
    /// </summary>
    private void ShowPermissionGates(List<CheckInGate> gates)
    {
        CloseAllWindows();

        _partecipantsPopUp = msFactory.CreatePopUp();
        _partecipantsPopUp.closeOnClick = false;
        _partecipantsPopUp.oneItem = false;
        _partecipantsPopUp.showOptionButton = true;

        var iconModel = new IconModel();
        // Builds the add icon from the skin atlas, passing the "add" entry's x,y and z,w as the
        // two vector arguments for both the normal and the selected texture.
        iconModel.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").x, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").z, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").w), Color.white, EEditMode.Normal);
        _partecipantsPopUp.setOptionIcon(iconModel);
        _partecipantsPopUp.iconTexture = syvelin.Unity.Gui.System.skin.accessZoneTexture;
        _partecipantsPopUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

        _partecipantsPopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
        _partecipantsPopUp.item.AlignToScreen(msScreen.AlignmentMode);

        _partecipantsPopUp.item.transform.localPosition = new Vector3(_partecipantsPopUp.item.transform.localPosition.x, _partecipantsPopUp.item.transform.localPosition.y, -0.05f);

        _partecipantsPopUp.title = "Gates";

        _partecipantsPopUp.onClickBack += (syvelinIGui3dEvePopUpProController a) =>
        {
            if (_partecipantsPopUp != null)
            {
                GameObject.Destroy(_partecipantsPopUp.item.gameObject);
                _partecipantsPopUp = null;
            }
        };

        _partecipantsPopUp.onClickOptionButton += (syvelinIGui3dEvePopUpProController a) =>
        {
            syvelinIGui3dEvePopUpProController _userSelector = msFactory.CreatePopUp();

            // The selector is kept only in this local variable, so it lays itself out through its
            // own size and screen callbacks; CloseAllWindows and update_presentation never reach
            // it.
            _userSelector.item.onSizeChangedCallback += (syvelinIGui3dItem i, Vector3 b, Vector3 c) =>
                {
                    UpdateUserSelector(_userSelector);
                };

            _userSelector.item.onScreenChangedCallback += (float w, float h) =>
                {
                    UpdateUserSelector(_userSelector);
                };

            _userSelector.oneItem = false;
            _userSelector.item.name = "_userSelector";
            _userSelector.item.layer = _partecipantsPopUp.item.layer;
            _userSelector.title = "Add gates";
            _userSelector.iconTexture = syvelin.Unity.Gui.System.skin.accessSchedulingTexture;
            _userSelector.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
            
            foreach (var zone in _zones)
            {
                foreach (var gate in zone.gates)
                {
                    // A gate is offered only if the current permission holds no gate with the same
                    // eve_id.
                    if (_currentPermission.Gates.Where(x => x.eve_id == gate.eve_id).Count() == 0)
                    {
                        var partecipant = msFactory.CreateCustomRow("partecipant_row_" + gate.eve_id);
                        partecipant.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                        partecipant.text.text = gate.name;
                        partecipant.isTextEditable = false;
                        partecipant.isPassword = false;
                        partecipant.withoutIcon = false;
                        partecipant.isOnlyText = true;
                        partecipant.isArrowSubMenuVisible = true;

                        partecipant.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
                        {
                            _currentPermission.Gates.Add(gate);
                            _userSelector.ClosePopUp();
                            ShowPermissionGates(_currentPermission.Gates);
                        };

                        partecipant.text.Update();
                        partecipant.Update();

                        _userSelector.list.AddItem(partecipant);
                    }
                }
            }

            _userSelector.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _userSelector.item.AlignToScreen(msScreen.AlignmentMode);
            // At -0.20 the selector gets a smaller z than the pop-up that opened it.
            _userSelector.item.transform.localPosition = new Vector3(_userSelector.item.transform.localPosition.x, _userSelector.item.transform.localPosition.y, -0.20f);
            _userSelector.list.Reorder();
            _userSelector.list.Update();
            _userSelector.Update();

            UpdateUserSelector(_userSelector);

            update_presentation();
        };

        foreach (var gate in gates)
        {
            var partecipant = msFactory.CreateCustomRow("partecipant_row_" + gate.name);
            partecipant.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
            partecipant.text.text = gate.name;
            partecipant.isTextEditable = false;
            partecipant.isPassword = false;
            partecipant.withoutIcon = false;
            partecipant.setComponentIcon(IconModel.DeleteIcon, 0.65f);

            // Removing a gate changes the permission and drops just this row, without rebuilding
            // the pop-up.
            partecipant.onClickedComponent = (syvelinIGui3dEveCustomRowProController sender) =>
            {
                _currentPermission.Gates.Remove(gate);
                _partecipantsPopUp.list.RemoveItem(sender);
                update_presentation();
            };

            partecipant.text.Update();
            partecipant.Update();

            _partecipantsPopUp.list.AddItem(partecipant);
        }

        syvelin.Unity.Gui.System.ShowLayerPopUp(_partecipantsPopUp);

        update_presentation();
    }

    /// <summary>
    /// Opens the scheduling pop-up for _currentUser: one two-row-high row per existing permission
    /// of that user, plus an add option that creates a new permission. Edits on a row (dates, mask,
    /// daily flag, zones and gates) write straight into its permission, while creations and
    /// deletions are recorded in _newPermissions and _permissionsToRemove for Back on the user
    /// settings page to report.
    /// </summary>
    private void ShowScheduler()
    {
        CloseAllWindows();

        _schedulerPopUp = msFactory.CreatePopUp();
        _schedulerPopUp.closeOnClick = false;
        _schedulerPopUp.oneItem = false;
        _schedulerPopUp.showOptionButton = true;

        var iconModel = new IconModel();
        iconModel.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").x, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").z, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").w), Color.white, EEditMode.Normal);
        _schedulerPopUp.setOptionIcon(iconModel);
        _schedulerPopUp.iconTexture = syvelin.Unity.Gui.System.skin.accessSchedulingTexture;
        _schedulerPopUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

        _schedulerPopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
        _schedulerPopUp.item.AlignToScreen(msScreen.AlignmentMode);

        _schedulerPopUp.item.transform.localPosition = new Vector3(_schedulerPopUp.item.transform.localPosition.x, _schedulerPopUp.item.transform.localPosition.y, -0.10f);

        _schedulerPopUp.title = "Scheduler";

        _schedulerPopUp.onClickBack += (syvelinIGui3dEvePopUpProController a) =>
        {
            if (_schedulerPopUp != null)
            {
                GameObject.Destroy(_schedulerPopUp.item.gameObject);
                _schedulerPopUp = null;
            }
        };

        _schedulerPopUp.onClickOptionButton += (syvelinIGui3dEvePopUpProController a) =>
        {
            var row = msFactory.CreateRowScheduler("_scheduler_row");
            row.item.size = new Vector2(_schedulerPopUp.item.size.x, msUtility.CalculateHeightRow(0) * 2);
            // New rows start one minute from now and last one hour. Example: at 14:00 the row
            // spans 14:01 to 15:01.
            row.startDateTime = DateTime.Now.AddMinutes(1);
            row.endDateTime = DateTime.Now.AddHours(1).AddMinutes(1);
            row.dayMask = 127;
            row.SetOptionIcon(IconModel.ZoneIcon);

            // The new permission goes into _permissions, so GetAllUserPermissions finds it, and
            // into _newPermissions, so Back reports it as added instead of updated.
            var permission = new CheckInPermission(_currentUser, row.startDateTime, row.endDateTime, row.dayMask, row.isDailyInterval, new List<CheckInGate>());

            _permissions.Add(permission);
            _newPermissions.Add(permission);

            // The zone button replaces any open zone pop-up with a fresh one on the scheduler's
            // layer, listing every zone with its gates indented below it.
            row.onOptionButtonCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                if (_schedulerZonePopUp != null)
                {
                    GameObject.Destroy(_schedulerZonePopUp.item.gameObject);
                    _schedulerZonePopUp = null;
                }

                _schedulerZonePopUp = msFactory.CreatePopUp();
                _schedulerZonePopUp.closeOnClick = false;
                _schedulerZonePopUp.oneItem = false;
                _schedulerZonePopUp.showOptionButton = false;
                _schedulerZonePopUp.iconTexture = syvelin.Unity.Gui.System.skin.accessZoneTexture;
                _schedulerZonePopUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

                _schedulerZonePopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
                _schedulerZonePopUp.item.AlignToScreen(msScreen.AlignmentMode);

                _schedulerZonePopUp.item.transform.localPosition = new Vector3(_schedulerZonePopUp.item.transform.localPosition.x, _schedulerZonePopUp.item.transform.localPosition.y, -0.15f);

                _schedulerZonePopUp.title = "Zones";

                _schedulerZonePopUp.onClickBack += (syvelinIGui3dEvePopUpProController popUp) =>
                {
                    if (_schedulerZonePopUp != null)
                    {
                        GameObject.Destroy(_schedulerZonePopUp.item.gameObject);
                        _schedulerZonePopUp = null;
                    }
                };

                _schedulerZonePopUp.item.layer = _schedulerPopUp.item.layer;

                if (_zones.Count == 0)
                {
                    _schedulerZonePopUp.text.anchor = TextAnchor.MiddleLeft;
                    _schedulerZonePopUp.text.text = "No zones";
                    _schedulerZonePopUp.text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                    _schedulerZonePopUp.text.anchor = TextAnchor.MiddleCenter;
                    _schedulerZonePopUp.text.Update();
                }
                else
                {
                    text.text = string.Empty;
                    text.Update();

                    _schedulerZonePopUp.list.RemoveAllItems();

                    foreach (var zone in _zones)
                    {
                        var subItems = new List<syvelinIGui3dEveCustomRowProController>();

                        var cnt = msFactory.CreateCustomRow("zone_row_" + zone.name);
                        cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                        cnt.text.text = zone.name;
                        cnt.isTextEditable = false;
                        cnt.isPassword = false;
                        cnt.isOnlyText = true;
                        cnt.flag = true;
                        cnt.isArrowSubMenuVisible = true;

                        // isActive ends true only if every gate of the zone is in the permission
                        // by eve_id, because the loop stops at the first missing gate. Example:
                        // gates 1, 2 and 3 with only 1 and 2 present gives false; a zone with no
                        // gates also gives false.
                        bool isActive = false;

                        foreach (var gate in zone.gates)
                        {
                            isActive = permission.Gates.Where(x => x.eve_id == gate.eve_id).Count() > 0;

                            if (isActive == false) break;
                        }

                        cnt.setFlagValue(isActive);
                        cnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController senders, bool value) =>
                        {
                            if (value)
                            {
                                // Ticking a zone adds all its gates even if some are already
                                // present; the GroupBy below removes the duplicates.
                                permission.Gates.AddRange(zone.gates);

                                foreach (var kvp in subItems)
                                {
                                    kvp.setFlagValue(true);
                                }
                            }
                            else
                            {
                                foreach (var gate in zone.gates)
                                {
                                    // First throws when no gate with that eve_id is in the
                                    // permission; the empty catch skips that gate and moves on to
                                    // the next.
                                    try
                                    {
                                        permission.Gates.Remove(permission.Gates.Where(x => x.eve_id == gate.eve_id).First());
                                    }
                                    catch
                                    {

                                    }
                                }

                                foreach (var kvp in subItems)
                                {
                                    kvp.setFlagValue(false);
                                }
                            }

                            // Keeps the first gate for each eve_id. Example: ids [4, 7, 4, 9]
                            // become [4, 7, 9]. Gates is replaced with a new list object here.
                            permission.Gates = permission.Gates.GroupBy(x => x.eve_id).Select(y => y.First()).ToList();

                            string dumpGates = string.Empty;

                            permission.Gates.ForEach(x => { dumpGates += "|" + x.eve_id; });

                            syvelin.Console.WriteLine(dumpGates);
                        };

                        cnt.text.Update();
                        cnt.Update();

                        _schedulerZonePopUp.list.AddItem(cnt);

                        foreach (var gate in zone.gates)
                        {
                            var subCnt = msFactory.CreateCustomRow("gate_row_" + gate.name);
                            subCnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                            // The leading spaces indent gate rows under their zone row, since both
                            // live in the same flat list.
                            subCnt.text.text = "   " + gate.name;
                            subCnt.isTextEditable = false;
                            subCnt.isPassword = false;
                            subCnt.isOnlyText = true;
                            subCnt.flag = true;

                            subCnt.setFlagValue(permission.Gates.Where(x => x.eve_id == gate.eve_id).Count() > 0);
                            subCnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController senders, bool value) =>
                            {
                                if (value)
                                {
                                    permission.Gates.Add(gate);
                                }
                                else
                                {
                                    permission.Gates.Remove(gate);
                                }

                                string dumpGates = string.Empty;

                                permission.Gates.ForEach(x => { dumpGates += "|" + x.eve_id; });

                                syvelin.Console.WriteLine(dumpGates);

                                // Recomputes the zone tick after a gate change with the same
                                // every-gate rule; isActive and cnt are the variables captured
                                // from this zone's iteration, shared by all its gate rows.
                                isActive = false;

                                foreach (var zoneGate in zone.gates)
                                {
                                    isActive = permission.Gates.Where(x => x.eve_id == zoneGate.eve_id).Count() > 0;

                                    if (isActive == false) break;
                                }

                                cnt.setFlagValue(isActive);
                            };

                            subCnt.text.Update();
                            subCnt.Update();

                            _schedulerZonePopUp.list.AddItem(subCnt);

                            subItems.Add(subCnt);
                        }
                    }
                }

                update_presentation();
            };
            // A row created in this session is removed from both _permissions and _newPermissions,
            // so Back reports nothing for it.
            row.onDeleteCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                _schedulerPopUp.list.RemoveItem(sender);
                _permissions.Remove(permission);
                _newPermissions.Remove(permission);
                update_presentation();
            };
            row.onDailyIntervalValueChangeCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                permission.isDailyInterval = sender.isDailyInterval;
            };
            // Copies the row's start, end and day mask into the permission on every change.
            row.onDateTimeValueChangeCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                permission.Start = sender.startDateTime;
                permission.End = sender.endDateTime;
                permission.DayMask = sender.dayMask;
            };
            
            _schedulerPopUp.list.AddItem(row);

            update_presentation();
        };

        // Existing permissions get the same wiring as new rows, except that the row carries the
        // permission ID and deletion queues the permission in _permissionsToRemove so Back reports
        // it.
        foreach (var permission in GetAllUserPermissions(_currentUser, _permissions))
        {
            var row = msFactory.CreateRowScheduler("_scheduler_row");
            row.item.size = new Vector2(_schedulerPopUp.item.size.x, msUtility.CalculateHeightRow(0) * 2);
            row.startDateTime = permission.Start;
            row.endDateTime = permission.End;
            row.dayMask = permission.DayMask;
            row.ID = permission.ID;
            row.SetOptionIcon(IconModel.ZoneIcon);
            row.isDailyInterval = permission.isDailyInterval;
            row.onOptionButtonCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                if (_schedulerZonePopUp != null)
                {
                    GameObject.Destroy(_schedulerZonePopUp.item.gameObject);
                    _schedulerZonePopUp = null;
                }

                _schedulerZonePopUp = msFactory.CreatePopUp();
                _schedulerZonePopUp.closeOnClick = false;
                _schedulerZonePopUp.oneItem = false;
                _schedulerZonePopUp.showOptionButton = false;
                _schedulerZonePopUp.iconTexture = syvelin.Unity.Gui.System.skin.accessZoneTexture;
                _schedulerZonePopUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

                _schedulerZonePopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
                _schedulerZonePopUp.item.AlignToScreen(msScreen.AlignmentMode);

                _schedulerZonePopUp.item.transform.localPosition = new Vector3(_schedulerZonePopUp.item.transform.localPosition.x, _schedulerZonePopUp.item.transform.localPosition.y, -0.15f);

                _schedulerZonePopUp.title = "Zones";

                _schedulerZonePopUp.onClickBack += (syvelinIGui3dEvePopUpProController a) =>
                {
                    if (_schedulerZonePopUp != null)
                    {
                        GameObject.Destroy(_schedulerZonePopUp.item.gameObject);
                        _schedulerZonePopUp = null;
                    }
                };

                _schedulerZonePopUp.item.layer = _schedulerPopUp.item.layer;

                if (_zones.Count == 0)
                {
                    _schedulerZonePopUp.text.anchor = TextAnchor.MiddleLeft;
                    _schedulerZonePopUp.text.text = "No zones";
                    _schedulerZonePopUp.text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                    _schedulerZonePopUp.text.anchor = TextAnchor.MiddleCenter;
                    _schedulerZonePopUp.text.Update();
                }
                else
                {
                    text.text = string.Empty;
                    text.Update();

                    _schedulerZonePopUp.list.RemoveAllItems();

                    foreach (var zone in _zones)
                    {
                        var subItems = new List<syvelinIGui3dEveCustomRowProController>();

                        var cnt = msFactory.CreateCustomRow("zone_row_" + zone.name);
                        cnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                        cnt.text.text = zone.name;
                        cnt.isTextEditable = false;
                        cnt.isPassword = false;
                        cnt.isOnlyText = true;
                        cnt.flag = true;
                        cnt.isArrowSubMenuVisible = true;

                        bool isActive = false;

                        foreach (var gate in zone.gates)
                        {
                            isActive = permission.Gates.Where(x => x.eve_id == gate.eve_id).Count() > 0;

                            if (isActive == false) break;
                        }

                        cnt.setFlagValue(isActive);
                        cnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController senders, bool value) =>
                        {
                            if (value)
                            {
                                permission.Gates.AddRange(zone.gates);

                                foreach (var kvp in subItems)
                                {
                                    kvp.setFlagValue(true);
                                }
                            }
                            else
                            {
                                foreach (var gate in zone.gates)
                                {
                                    try
                                    {
                                        permission.Gates.Remove(permission.Gates.Where(x => x.eve_id == gate.eve_id).First());
                                    }
                                    catch
                                    {

                                    }
                                }

                                foreach (var kvp in subItems)
                                {
                                    kvp.setFlagValue(false);
                                }
                            }

                            permission.Gates = permission.Gates.GroupBy(x => x.eve_id).Select(y => y.First()).ToList();

                            string dumpGates = string.Empty;

                            permission.Gates.ForEach(x => { dumpGates += "|" + x.eve_id; });

                            syvelin.Console.WriteLine(dumpGates);
                        };

                        cnt.text.Update();
                        cnt.Update();

                        _schedulerZonePopUp.list.AddItem(cnt);

                        foreach (var gate in zone.gates)
                        {
                            var subCnt = msFactory.CreateCustomRow("gate_row_" + gate.name);
                            subCnt.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                            subCnt.text.text = "   " + gate.name;
                            subCnt.isTextEditable = false;
                            subCnt.isPassword = false;
                            subCnt.isOnlyText = true;
                            subCnt.flag = true;

                            subCnt.setFlagValue(permission.Gates.Where(x => x.eve_id == gate.eve_id).Count() > 0);
                            subCnt.onFlagValueChange += (syvelinIGui3dEveCustomRowProController senders, bool value) =>
                            {
                                if (value)
                                {
                                    permission.Gates.Add(gate);
                                }
                                else
                                {
                                    // Removes this exact gate object, then one more entry with the
                                    // same eve_id if any remains; the catch absorbs the case where
                                    // none is left.
                                    permission.Gates.Remove(gate);

                                    try
                                    {
                                        permission.Gates.Remove(permission.Gates.Where(x => x.eve_id == gate.eve_id).First());
                                    }
                                    catch
                                    {

                                    }
                                }

                                isActive = false;

                                foreach (var zoneGate in zone.gates)
                                {
                                    isActive = permission.Gates.Where(x => x.eve_id == zoneGate.eve_id).Count() > 0;

                                    if (isActive == false) break;
                                }

                                cnt.setFlagValue(isActive);

                                // Duplicates by eve_id are collapsed after the zone tick is
                                // recomputed, keeping the first gate of each id.
                                permission.Gates = permission.Gates.GroupBy(x => x.eve_id).Select(y => y.First()).ToList();

                                string dumpGates = string.Empty;

                                permission.Gates.ForEach(x => { dumpGates += "|" + x.eve_id; });

                                syvelin.Console.WriteLine(dumpGates);
                            };

                            subCnt.text.Update();
                            subCnt.Update();

                            _schedulerZonePopUp.list.AddItem(subCnt);

                            subItems.Add(subCnt);
                        }
                    }
                }

                update_presentation();
            };
            // An existing permission that is deleted leaves _permissions and waits in
            // _permissionsToRemove for onDeletePermission.
            row.onDeleteCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                _schedulerPopUp.list.RemoveItem(sender);
                _permissions.Remove(permission);
                _permissionsToRemove.Add(permission);
                update_presentation();
            };
            row.onDailyIntervalValueChangeCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                permission.isDailyInterval = sender.isDailyInterval;
            };
            row.onDateTimeValueChangeCallback += (syvelinIGui3dEveRowSchedulerProController sender) =>
            {
                permission.Start = sender.startDateTime;
                permission.End = sender.endDateTime;
                permission.DayMask = sender.dayMask;
            };

            _schedulerPopUp.list.AddItem(row);
        }

        syvelin.Unity.Gui.System.ShowLayerPopUp(_schedulerPopUp);

        update_presentation();
    }

    /// <summary>
    /// Closes other windows, then creates the picker preset to the given date; Cancel destroys it.
    /// The OK handler is attached by the caller right after this returns, so it is replaced on each
    /// opening.
    /// </summary>
    private void ShowDateTimePicker(DateTime date)
    {
        CloseAllWindows();

        _dateTimePicker = msFactory.CreateDateTimePicker("_dateTimePicker");
        _dateTimePicker.SetValue(date);
        _dateTimePicker.Update();

        _dateTimePicker.onCancelCallback += (syvelinIGui3dEveDateTimePickerProController a) =>
            {
                if (_dateTimePicker != null)
                {
                    GameObject.Destroy(_dateTimePicker.item.gameObject);
                    _dateTimePicker = null;
                }
            };

        syvelin.Unity.Gui.System.ShowLayerPopUp(_dateTimePicker);

        update_presentation();
    }

    private void ShowPartecipants(List<CheckInUser> partecipants)
    {
        CloseAllWindows();

        _partecipantsPopUp = msFactory.CreatePopUp();
        _partecipantsPopUp.closeOnClick = false;
        _partecipantsPopUp.oneItem = false;
        _partecipantsPopUp.showOptionButton = true;

        var iconModel = new IconModel();
        iconModel.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").x, syvelin.Unity.Gui.System.skin.icons.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.icons.Get("add").z, syvelin.Unity.Gui.System.skin.icons.Get("add").w), Color.white, syvelin.Unity.Gui.System.skin.iconsSelected.texture, new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").x, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").y), new Vector3(syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").z, syvelin.Unity.Gui.System.skin.iconsSelected.Get("add").w), Color.white, EEditMode.Normal);
        _partecipantsPopUp.setOptionIcon(iconModel);
        _partecipantsPopUp.iconTexture = syvelin.Unity.Gui.System.skin.accessSchedulingTexture;
        _partecipantsPopUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

        _partecipantsPopUp.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
        _partecipantsPopUp.item.AlignToScreen(msScreen.AlignmentMode);

        _partecipantsPopUp.item.transform.localPosition = new Vector3(_partecipantsPopUp.item.transform.localPosition.x, _partecipantsPopUp.item.transform.localPosition.y, -0.05f);

        _partecipantsPopUp.title = "Partecipants";

        _partecipantsPopUp.onClickBack += (syvelinIGui3dEvePopUpProController a) =>
        {
            if (_partecipantsPopUp != null)
            {
                GameObject.Destroy(_partecipantsPopUp.item.gameObject);
                _partecipantsPopUp = null;
            }
        };

        _partecipantsPopUp.onClickOptionButton += (syvelinIGui3dEvePopUpProController a) =>
        {
            syvelinIGui3dEvePopUpProController _userSelector = msFactory.CreatePopUp();

            _userSelector.item.onSizeChangedCallback += (syvelinIGui3dItem i, Vector3 b, Vector3 c) =>
            {
                UpdateUserSelector(_userSelector);
            };

            _userSelector.item.onScreenChangedCallback += (float w, float h) =>
            {
                UpdateUserSelector(_userSelector);
            };

            _userSelector.oneItem = false;
            _userSelector.item.name = "_userSelector";
            _userSelector.item.layer = _partecipantsPopUp.item.layer;
            _userSelector.title = "Add partecipant";
            _userSelector.iconTexture = syvelin.Unity.Gui.System.skin.accessSchedulingTexture;
            _userSelector.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

            foreach (var user in _users)
            {
                if (partecipants.Where(x => x.ID == user.ID).Count() == 0)
                {
                    var partecipant = msFactory.CreateCustomRow("partecipant_row_" + user.name);
                    partecipant.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
                    partecipant.text.text = user.name + " " + user.surname + " (" + user.email + ")";
                    partecipant.isTextEditable = false;
                    partecipant.isPassword = false;
                    partecipant.withoutIcon = false;
                    partecipant.isOnlyText = true;
                    partecipant.isArrowSubMenuVisible = true;

                    partecipant.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
                    {
                        _userSelector.ClosePopUp();
                        ShowPartecipants(partecipants);
                    };

                    partecipant.text.Update();
                    partecipant.Update();

                    _userSelector.list.AddItem(partecipant);
                }
            }

            _userSelector.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            _userSelector.item.AlignToScreen(msScreen.AlignmentMode);
            _userSelector.item.transform.localPosition = new Vector3(_userSelector.item.transform.localPosition.x, _userSelector.item.transform.localPosition.y, -0.20f);
            _userSelector.list.Reorder();
            _userSelector.list.Update();
            _userSelector.Update();

            UpdateUserSelector(_userSelector);

            update_presentation();
        };

        foreach (var user in partecipants)
        {
            var partecipant = msFactory.CreateCustomRow("partecipant_row_" + user.name);
            partecipant.item.size = new Vector2(_base.item.size.x, msUtility.CalculateHeightRow(0));
            partecipant.text.text = user.name + " " + user.surname + " (" + user.email + ")";
            partecipant.isTextEditable = false;
            partecipant.isPassword = false;
            partecipant.withoutIcon = false;
            partecipant.setComponentIcon(IconModel.DeleteIcon, 0.65f);

            partecipant.onClickedComponent += (syvelinIGui3dEveCustomRowProController sender) =>
            {
                _partecipantsPopUp.list.RemoveItem(sender);
                update_presentation();
            };

            partecipant.text.Update();
            partecipant.Update();

            _partecipantsPopUp.list.AddItem(partecipant);
        }

        syvelin.Unity.Gui.System.ShowLayerPopUp(_partecipantsPopUp);

        update_presentation();
    }

    /// <summary>
    /// Destroys the participant, date-picker and scheduler pop-ups that are open and nulls their
    /// fields, so update_presentation skips them and a new one can be created in their place.
    /// </summary>
    private void CloseAllWindows()
    {
        if(_partecipantsPopUp != null)
        {
            GameObject.Destroy(_partecipantsPopUp.item.gameObject);
            _partecipantsPopUp = null;
        }

        if (_dateTimePicker != null)
        {
            GameObject.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        }

        if (_schedulerPopUp != null)
        {
            GameObject.Destroy(_schedulerPopUp.item.gameObject);
            _schedulerPopUp = null;
        }
    }

    /// <summary>
    /// Lays out a selector pop-up: rows take its width and one row height and alternate colors,
    /// then the pop-up is set to the full app area at z -0.20. A null argument does nothing.
    /// </summary>
    private void UpdateUserSelector(syvelinIGui3dEvePopUpProController userSelector)
    {
        var finish = true;
        if (userSelector != null)
        {
            finish = true;

            foreach (var kvp in userSelector.list.children)
            {
                kvp.item.size = new Vector2(userSelector.item.size.x, msUtility.CalculateHeightRow(0));

                if (finish) kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                else kvp.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

                finish = false == finish;

                kvp.Update();
            }

            userSelector.item.size = new Vector2(msScreen.AppWidth, msScreen.AppHeight);
            userSelector.item.AlignToScreen(msScreen.AlignmentMode);
            userSelector.item.transform.localPosition = new Vector3(userSelector.item.transform.localPosition.x, userSelector.item.transform.localPosition.y, -0.20f);

            userSelector.Update();
        }
    }

    /// <summary>
    /// Returns the permissions whose User has the same ID as user. It returns an empty list when
    /// either argument is null, or when any permission has a null User: with three permissions of
    /// which one has no User, the result is empty even if the others match. The list is new, but
    /// its items are the same permission objects, so changing them changes _permissions.
    /// </summary>
    private List<CheckInPermission> GetAllUserPermissions(CheckInUser user, List<CheckInPermission> permissions)
    {
        if (user != null && permissions != null)
        {
            if(permissions.TrueForAll((x) => { return (x.User != null); }) == true)
            {
                return permissions.Where((x) => { return x.User.ID == user.ID; }).ToList();
            }
        }

        return (new List<CheckInPermission>());
    }

    private List<CheckInGate> GetAllGatesInUserPermissions(CheckInUser user, List<CheckInPermission> permissions)
    {
        List<CheckInGate> gates = new List<CheckInGate>();

        if (permissions != null && user != null)
        {
            foreach(var kvp in permissions)
            {
                if(kvp.User != null)
                    if (kvp.User.ID == user.ID) gates.AddRange(kvp.Gates);
            }
        }

        return gates;
    }

    private bool isAllGatesEnabledInAZone(CheckInZone zone, List<CheckInGate> gates)
    {
        bool result = false;

        foreach(var gate in zone.gates)
        {
            result = gates.Exists((x) => { return x.eve_id == gate.eve_id; });

            if (result == false) break;
        }

        return result;
    }

    // methods
    public void Back()
    {
        // Navigates one level up based on _state and, on leaving a settings page, commits edits by
        // raising events. Example: from UserAccessCodes it returns to that user's form, and from
        // UserSettingsPage to the root page.
        switch(_state)
        {
            case ECheckInState.FirstPage:
            case ECheckInState.Unknown:
                {
                    // From the root, or before any page was shown, Back leaves the screen through
                    // onClose.
                    if (_onClose != null)
                    {
                        _onClose(this);
                    }
                }
                break;
            case ECheckInState.UsersPage:
            case ECheckInState.PermissionsPage:
                {
                    ShowFirstPage();
                }
                break;
            case ECheckInState.UserSettingsPage:
                {
                    // update user

                    if (_newUser != null)
                    {
                        // A new user is reported only when both name and surname are non-empty; if
                        // both are empty it is removed from _users; if only one is filled it stays
                        // in _users without an event. Example: name "Ann" with an empty surname
                        // keeps the user locally. Either way _newUser is cleared below.
                        if (_onAddNewUser != null && string.IsNullOrEmpty(_newUser.name) == false && string.IsNullOrEmpty(_newUser.surname) == false)
                        {
                            var user = new CheckInUser(_newUser.name, _newUser.surname, _newUser.phone, _newUser.email, _newUser.accessCodes) { ID = _newUser.ID };

                            _newUser = null;

                            _onAddNewUser(this, user);
                        }
                        else if(string.IsNullOrEmpty(_newUser.name) == true && string.IsNullOrEmpty(_newUser.surname) == true)
                        {
                            _users.Remove(_newUser);
                        }

                        _newUser = null;
                    }
                    else
                    {
                        // Existing user: a copy with the same ID is sent through onUpdateUser,
                        // then the permission changes made in the scheduler are raised in the
                        // order update, delete, add.
                        if (_onUpdateUser != null && _currentUser != null)
                        {
                            _onUpdateUser(this, new CheckInUser(_currentUser.name, _currentUser.surname, _currentUser.phone, _currentUser.email, _currentUser.accessCodes) { ID = _currentUser.ID });
                        }

                        if (_currentUser != null)
                        {
                            // Permissions of this user not created in this session count as
                            // updates; the created ones go through onAddNewPermission instead.
                            // Example: one old and one new permission give one update and one
                            // addition.
                            var permissions = GetAllUserPermissions(_currentUser, _permissions).Where(x => _newPermissions.Contains(x) == false).ToList();

                            if (_onUpdatePermission != null && permissions != null && permissions.Count > 0)
                            {
                                _onUpdatePermission(this, permissions);
                            }

                            if (_onDeletePermission != null && _permissionsToRemove != null && _permissionsToRemove.Count > 0)
                            {
                                _onDeletePermission(this, _permissionsToRemove);
                            }

                            if (_onAddNewPermission != null && _newPermissions != null && _newPermissions.Count > 0)
                            {
                                _onAddNewPermission(this, _newPermissions);
                            }

                            // Both queues are cleared so the next user's edits start empty.
                            _permissionsToRemove.Clear();
                            _newPermissions.Clear();
                        }
                    }

                    ShowFirstPage();
                }
                break;
            case ECheckInState.ZonesPage:
            case ECheckInState.UserAccessCodes:
                {
                    // Returns to the user form while a user is current; otherwise falls back to
                    // the user list.
                    if (_currentUser != null) ShowUserSettings(_currentUser);
                    else ShowUsersPage(_users);
                }
                break;
            case ECheckInState.UserGatesPage:
                {
                    ShowZones(_zones);
                }
                break;
            case ECheckInState.PermissionGatesPage:
                {
                    ShowPermissionSettings(_currentPermission);
                }
                break;
            case ECheckInState.PermissionSettingsPage:
                {
                    // update permission

                    if (_newPermission != null)
                    {
                        // A new permission is sent as a one-item list holding a copy with the same
                        // ID; otherwise the edited current permission is sent the same way as an
                        // update. Either way the permissions list is shown next.
                        if (_onAddNewPermission != null)
                        {
                            var permission = new CheckInPermission(_newPermission.User, _newPermission.Start, _newPermission.End, _newPermission.DayMask, _newPermission.isDailyInterval, _newPermission.Gates) { ID = _newPermission.ID };

                            _newPermission = null;

                            _onAddNewPermission(this, new List<CheckInPermission>() { permission });
                        }
                    }
                    else
                    {
                        if (_onUpdatePermission != null && _currentPermission != null)
                        {
                            _onUpdatePermission(this, new List<CheckInPermission>() { new CheckInPermission(_currentPermission.User, _currentPermission.Start, _currentPermission.End, _currentPermission.DayMask, _currentPermission.isDailyInterval, _currentPermission.Gates) { ID = _currentPermission.ID } });
                        }
                    }

                    ShowPermissions(_permissions);
                }
                break;
        }
    }

    /// <summary>
    /// Public entry to the root page; it also destroys open pop-ups and forgets the current user
    /// and permission.
    /// </summary>
    public void BackToFirstPage()
    {
        ShowFirstPage();
    }

    /// <summary>
    /// Acts only on the users page: an empty user is added to _users at once and its form opens in
    /// new-user mode, where Back later reports or discards it.
    /// </summary>
    public void AddNewUser()
    {
        if (_state == ECheckInState.UsersPage)
        {
            var user = new CheckInUser();

            _users.Add(user);

            ShowUserSettings(user, true);
        }
    }

    /// <summary>
    /// Acts only on the permissions page: the new permission starts now and ends one hour later
    /// (e.g. 09:30 to 10:30), is queued in _newPermissions, and its form opens in new-permission
    /// mode.
    /// </summary>
    public void AddNewPermission()
    {
        if (_state == ECheckInState.PermissionsPage)
        {
            var permission = new CheckInPermission();
            permission.Start = DateTime.Now;
            permission.End = DateTime.Now.AddHours(1);

            _newPermissions.Add(permission);

            ShowPermissionSettings(permission, true);
        }
    }

    /// <summary>
    /// Appends an empty code and rebuilds the page so the new row appears for editing; it needs a
    /// current user with a non-null code list.
    /// </summary>
    public void AddNewAccessCode()
    {
        if (_state == ECheckInState.UserAccessCodes)
        {
            if (_currentUser != null && _currentUser.accessCodes != null)
            {
                _currentUser.accessCodes.Add(string.Empty);
                ShowAccessCodes(_currentUser);
            }
        }
    }

    /// <summary>
    /// Stores the given list itself and resets to the root page, closing pop-ups and dropping the
    /// current selection; SetZones and SetPermissions below follow the same pattern.
    /// </summary>
    public void SetUsers(List<CheckInUser> users)
    {
        _users = users;

        BackToFirstPage();
    }

    public void SetZones(List<CheckInZone> zones)
    {
        _zones = zones;

        BackToFirstPage();
    }

    public void SetPermissions(List<CheckInPermission> permissions)
    {
        _permissions = permissions;

        BackToFirstPage();
    }
}
