/*
 * Builds and drives the account-login dashboard: a top bar with a settings button and a
 * new-account button, and a list with one row per account stored in a syvelinAccounts instance.
 * onAwake creates every child control once and then fills the list, so all later layout passes
 * through update_presentation can assume they exist. Clicking the new-account button or a row's
 * edit action opens createEditLogin, which binds the row editors to one shared LoginDataModel and
 * writes it back to storage when the popup's back action fires. The settings button opens
 * createSettingLogin, whose rows read and write PlayerPrefs keys directly. Outside listeners learn
 * about connect, edit, save, remove, settings and pin events through the exposed callback
 * properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using syvelin.Unity;
using syvelin;
using fastJSON;
using Gui = syvelin.Unity.Gui;

/// <summary>
/// Identifies each kind of row in the edit-account and settings popups. Each row's object name is
/// its enum name via ToString() when the row is built, and the auto-search and QR handlers look up
/// rows by the rowType stored from this enum. The account editor uses the account rows, and the
/// settings popup uses the device and preference rows.
/// </summary>
public enum EEditLoginRow
{
    Unknown,
    Title,
    IpAddress,
    Username,
    Password,
    Photo,
    ColorText,
    ColorImage,
    QRCodeAccess,
    DeleteLogin,
    AppVersion,
    Pin,
    UseFX,
    ScreenOrientation,
    AutoLogoutOnUpToBackground,
    AlwaysOnScreen,
    BrightScreen,
    PowerConsumption,
    ScaleSize,
    AutoSearch,
    Spacer,
    ForceExit,
    MultiEVE,
    IsArabic,
    IdleTime,
    ScreenWidth,
    ScreenHeight,
    AutoResolveIP
}

/// <summary>
/// Holds references to every control it creates, so layer and transparency changes can be pushed
/// down to each of them. The popup fields (popUpEdit, popUpPin, _numericPad) are null whenever the
/// matching popup is closed, and each layout or propagation step tests for null before touching
/// them.
/// </summary>
public class syvelinGui3dEveDashboardLoginProController : syvelinIGui3dEveDashboardLoginProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Invisible container for the whole dashboard. onAwake clears its texture and gives its mesh a
    /// fully transparent color, and its size drives the width of the bar, the list and every row.
    /// </summary>
    private syvelinGui3dButtonProController _baseItem = new syvelinGui3dButtonProController();
    /// <summary>
    /// Strip across the top of the dashboard, one row height tall. The edit and settings buttons
    /// are parented to it, so they move with it.
    /// </summary>
    private syvelinIGui3dButtonProController _bar;
    private syvelinIGui3dButtonProController _editButton;
    private syvelinIGui3dButtonProController _settingButton;
    /// <summary>
    /// Vertical list holding one login row per stored account. LoadAccountList empties and refills
    /// it.
    /// </summary>
    private syvelinIGui3dListProController _list;
    /// <summary>
    /// Row container inside the current edit or settings popup. Each popup opening replaces it with
    /// a new one.
    /// </summary>
    private syvelinIGui3dEveEditLoginProController editLogin;
    /// <summary>
    /// The currently open account or settings popup. It is set when a popup opens and nulled by its
    /// close and back handlers, so a non-null value means a popup is showing.
    /// </summary>
    private syvelinIGui3dEvePopUpProController popUpEdit;
    private syvelinIGui3dButtonProController _debugButton;
    private syvelinIGui3dTextProController _debugIpValue;
    private syvelinIGui3dTextProController _debugCustomFilePath;
    private syvelinIGui3dEveNumericPadProController _numericPad;
    /// <summary>
    /// Pin-entry popup stacked above the settings popup. It is null unless the pin row's icon has
    /// been clicked and the popup is still open.
    /// </summary>
    private syvelinIGui3dEvePopUpProController popUpPin;

    /// <summary>
    /// QR decoder component attached to the open QR popup. It is cleared when that popup closes.
    /// </summary>
    private msQRCode _QRCodeManager;

    private MonoBehaviour _behaviour;

    /// <summary>
    /// Account store shared by the list and both popups. Each list reload and editor opening calls
    /// LoadStorage on it first, so it reflects the persisted state before any change.
    /// </summary>
    private syvelin.syvelinAccounts accounts = null;

    /// <summary>
    /// Alternates between the skin's two background colors as rows are built. Each popup and layout
    /// pass resets it to true, so the first row always gets color A.
    /// </summary>
    private bool bkgColorA = true;

    /// <summary>
    /// Height of each login row. It is replaced by 1.3 row heights under the GalteNex skin, and it
    /// is also passed as the height of the photo camera's visible area, so a captured picture has
    /// the shape of a login row.
    /// </summary>
    private float loginItemSizeY = 0.4f;

    /// <summary>
    /// Starts false and is set to true by most settings handlers (flags, orientation, display size,
    /// writing system, pin save). The settings back handler only raises onEditSetting while this is
    /// true. Nothing in this class sets it back to false, so after the first change every later
    /// close of the settings popup raises the event. Power consumption and idle-time value changes
    /// do not set it.
    /// </summary>
    private bool _callOnEditSettingsCallback;

    private string _appVersion = string.Empty;
    /// <summary>
    /// Text shown in the Version row of the settings popup. It is read when that popup is built, so
    /// a value assigned while the popup is open appears only after it is reopened.
    /// </summary>
    public string appVersion
    {
        get {
            return _appVersion;
        }
        set {
            _appVersion = value;
        }
    }

#region callback implementation

    private syvelinIGui3dEveDashboardLoginProConnectionEvent _onConnectLoginCallback;
    /// <summary>
    /// Raised with a login row's data when the user logs in from that row, passing the row's
    /// current LoginDataModel.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProConnectionEvent onConnectLoginCallback
    {
        get { 
            return _onConnectLoginCallback;
        }
        set { 
            _onConnectLoginCallback = value;
        }

    }

    private syvelinIGui3dEveDashboardLoginProConnectionEvent _onEnterInEditMode;
    /// <summary>
    /// Raised at the start of createEditLogin with the model being edited, and at the start of
    /// createSettingLogin with null, before any popup is created.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProConnectionEvent onEnterInEditMode
    {
        get { 
            return _onEnterInEditMode;
        }
        set { 
            _onEnterInEditMode = value;
        }

    }

    private syvelinIGui3dEveDashboardLoginProEvent _onEditSetting;
    /// <summary>
    /// Raised from the settings popup's back action, and only if some setting handler has set
    /// _callOnEditSettingsCallback.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProEvent onEditSetting
    {
        get { 
            return _onEditSetting;
        }
        set { 
            _onEditSetting = value;
        }

    }

    private syvelinIGui3dEveDashboardLoginProEvent _onSaveAccount;
    /// <summary>
    /// Raised after the edit popup's back action has written the account to storage and reloaded
    /// the list, including when a new account was rejected for empty fields.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProEvent onSaveAccount
    {
        get { 
            return _onSaveAccount;
        }
        set { 
            _onSaveAccount = value;
        }

    }

    private syvelinIGui3dEveDashboardLoginProConnectionEvent _onRemoveLogin;
    /// <summary>
    /// Raised after an account has been removed from storage and the list has been rebuilt, with
    /// the model that was being edited.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProConnectionEvent onRemoveLogin
    {
        get { 
            return _onRemoveLogin;
        }
        set { 
            _onRemoveLogin = value;
        }

    }

    private syvelinIGui3dEveDashboardLoginProEvent _onChangePin;
    /// <summary>
    /// Raised before the pin popup or the idle-time numeric pad opens, so a listener can react
    /// before the new popup is laid out.
    /// </summary>
    public syvelinIGui3dEveDashboardLoginProEvent onChangePin
    {
        get { 
            return _onChangePin;
        }
        set { 
            _onChangePin = value;
        }

    }

#endregion



#region syvelinIGui3dBaseController implementation
    /// <summary>
    /// Depth of the dashboard. onAwake copies it from the origin position, so it is zero.
    /// </summary>
    private float _zHeight;

    /// <summary>
    /// The dashboard exposes the base container's item and text as its own, so callers that size or
    /// parent the dashboard act on the invisible container.
    /// </summary>
    public syvelinIGui3dItem item
    {
        get { 
            return _baseItem.item;
        }
    }

    public syvelinIGui3dMeshText text
    {
        get { 
            return _baseItem.text;
        }
    }

    public float zHeight
    {

        get
        {
            return _zHeight;
        }
    }

    /// <summary>
    /// Each call redoes the full layout of bar, list, rows and any open popups.
    /// </summary>
    public void Update()
    {
        update_presentation();
    }

    /// <summary>
    /// Sets up the dashboard in a fixed order: base container and its change handlers, bar, edit
    /// button, list, settings button, then the first account load. LoadAccountList runs
    /// update_presentation, which reads _bar, _list and _settingButton, so it has to stay after all
    /// of them are created.
    /// </summary>
    public void onAwake(UnityEngine.MonoBehaviour behaviour)
    {

        _behaviour = behaviour;

        // A fresh store object is made here. Its contents are read only later, when
        // LoadAccountList calls LoadStorage.
        accounts = new syvelin.syvelinAccounts();



        Vector3 pos = new Vector3(0f, 0f, 0f);

        _baseItem.onAwake(behaviour);
        // These handlers keep the children in step with the container: a screen or size change
        // triggers a relayout, and a layer or transparency change is copied to every child
        // control.
        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;
        _baseItem.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        // Moves the text 0.001 toward the camera so it draws in front of the container mesh. The
        // mesh then gets no texture and a zero-alpha color, so only the children are visible.
        _baseItem.item.transform.localPosition = pos;
        _baseItem.text.transform.localPosition = new Vector3(_baseItem.text.transform.localPosition.x, _baseItem.text.transform.localPosition.y, _baseItem.text.transform.localPosition.z - 0.001f);
        _baseItem.text.text = string.Empty;
        _baseItem.item.mesh.texture = null;
        _baseItem.item.mesh.color = new Color(0f, 0f, 0f, 0f);

        _baseItem.item.mesh.Update();
        _baseItem.text.Update();


        // The bar is parented to the container and made non-interactive, so touches fall through
        // to the buttons placed on it.
        _bar = syvelin.Unity.Gui.System.CreateButton();
        _bar.item.transform.parent = _baseItem.item.transform;
        _bar.item.mesh.texture = null;

        // Under any skin other than GalteNex and GalteNex_Norvora the bar is solid black. Those
        // two skins use the skin's scene background color.
        if (syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex && syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex_Norvora)
            _bar.item.mesh.color = Color.black;
        else
            _bar.item.mesh.color = syvelin.Unity.Gui.System.skin.backgroundSceneColor;

        _bar.item.name = "_bar";
        _bar.text.text = string.Empty;
        _bar.text.Update();
        _bar.item.isInteractive = false;
        _bar.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        _bar.item.transparency = syvelin.Unity.Gui.System.skin.eveLoginBarTransparency;

        _editButton = syvelin.Unity.Gui.System.CreateButton();
        _editButton.item.transform.parent = _bar.item.transform;
        _editButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveProfileTexture;
        _editButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

        // The Small login style shrinks the icon to 75 percent, but update_presentation overwrites
        // this scale with one computed from the button size on every layout pass.
        if (syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
            _editButton.item.mesh.scale = new Vector3(0.75f, 0.75f);
        else
            _editButton.item.mesh.scale = new Vector3(1f, 1f);

        _editButton.item.mesh.Update();
        _editButton.item.name = "_editButton";
        _editButton.text.text = string.Empty;
        _editButton.text.Update();
        _editButton.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        // Starts a new account from an empty model named "New account". The skin's default account
        // colors go into the image-color and text-color slots, there is no picture, and it is not
        // a favourite. The model is passed with edit mode off, so the popup adds an account
        // instead of changing one.
        _editButton.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
        {
            LoginDataModel data = new LoginDataModel("New account", string.Empty, string.Empty, string.Empty,
                                                     syvelinMathUtility.ColorFromHex(syvelin.syvelinAccount.COLOR),
                                                     syvelinMathUtility.ColorFromHex(syvelin.syvelinAccount.COLORNAME), null, false);

            createEditLogin("New account", data, false);
        };

        // In the Small style the list background is fully clear. In other styles it is black at
        // alpha 100 of 255, about 39 percent, so rows stand out against the scene.
        _list = syvelin.Unity.Gui.System.CreateList();
        _list.item.mesh.isEmpty = false;
        if (syvelin.Unity.Gui.System.skin.loginStyle != ELoginRowStyle.Small)
            _list.item.mesh.color = new Color32((byte)0, (byte)0, (byte)0, (byte)100);
        else
            _list.item.mesh.color = Color.clear;
        _list.horizontal = false;
        _list.item.AlignToScreen(msScreen.AlignmentMode);
        _list.scrollBar.item.isActive = true;
        _list.outline = false;
        _list.item.name = "_list";
        _list.item.transform.parent = _baseItem.item.transform;
        // Placed 0.001 in front of the container. update_presentation later moves it down by the
        // bar height.
        _list.item.transform.localPosition = new Vector3(pos.x, pos.y, -0.001f);
        _list.item.mesh.Update();
        _list.centerItems = true;
        _list.scrollBar.item.isActive = false;

        // The settings icon is cut from the skin's shared icon atlas. Get returns a Vector4 whose
        // x,y are the texture size and z,w the offset of that icon.
        _settingButton = syvelin.Unity.Gui.System.CreateButton();
        _settingButton.item.transform.parent = _bar.item.transform;
        _settingButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        Vector4 settingIcon = syvelin.Unity.Gui.System.skin.icons.Get("setting");
        _settingButton.item.mesh.textureSize = new Vector2(settingIcon.x, settingIcon.y);
        _settingButton.item.mesh.textureOffset = new Vector2(settingIcon.z, settingIcon.w);
        _settingButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;

        if (syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
            _settingButton.item.mesh.scale = new Vector3(0.75f, 0.75f);
        else
            _settingButton.item.mesh.scale = new Vector3(1f, 1f);

        _settingButton.item.mesh.Update();
        _settingButton.item.name = "_settingButton";
        _settingButton.text.text = string.Empty;
        _settingButton.text.Update();
        _settingButton.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        };
        // Opens the settings popup, which is built anew on each click.
        _settingButton.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
        {
            createSettingLogin();
        };


        // Fills the list from storage and lays everything out. It depends on every control above
        // already existing.
        LoadAccountList(true);

        _zHeight = pos.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// Copies the new layer to each optional popup or debug control that currently exists, then to
    /// the five controls that always exist, so the whole dashboard renders on one layer.
    /// </summary>
    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        if (_debugIpValue != null) _debugIpValue.item.layer = oObj.layer;
        if (_debugCustomFilePath != null) _debugCustomFilePath.item.layer = oObj.layer;
        if (_debugButton != null) _debugButton.item.layer = oObj.layer;
        if (popUpEdit != null) popUpEdit.item.layer = oObj.layer;
        if (editLogin != null) editLogin.item.layer = oObj.layer;
        if (_numericPad != null) _numericPad.item.layer = oObj.layer;

        _settingButton.item.layer = _editButton.item.layer = _list.item.layer = _bar.item.layer = _baseItem.item.layer = oObj.layer;

    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// Applies the new transparency the same way as the layer handler. The debug button itself is
    /// not updated here, unlike in the layer handler.
    /// </summary>
    private void onTransparencyChanged(float transparency)
    {
        if (_debugIpValue != null) _debugIpValue.item.transparency = transparency;
        if (_debugCustomFilePath != null) _debugCustomFilePath.item.transparency = transparency;
        if (popUpEdit != null) popUpEdit.item.transparency = transparency;
        if (editLogin != null) editLogin.item.transparency = transparency;
        if (_numericPad != null) _numericPad.item.transparency = transparency;

        _settingButton.item.transparency = _editButton.item.transparency = _list.item.transparency = _bar.item.transparency = _baseItem.item.transparency = transparency;
    }

#endregion

#region presentation

    /// <summary>
    /// Computes the layout from the base container size and the standard row height. The bar is one
    /// row tall at the top, the buttons are square at its ends, the list fills the rest, and each
    /// row is sized and stacked. Then any open debug overlay, numeric pad and popups are refit to
    /// the camera view, and setBlur runs. It is called from Update, on screen or size change, after
    /// each list reload, and from the popups.
    /// </summary>
    private void update_presentation()
    {
        // Reset bkgColor
        bkgColorA = true;

        // With the container at the origin, the list below is pushed down by this bar height. For
        // example, a container 3 tall with a 0.5 bar gives a list 2.5 tall at y -0.5.
        _bar.item.size = new Vector3(_baseItem.item.size.x, msUtility.CalculateHeightRow(0f));
        _bar.item.transform.localPosition = new Vector3(0f, 0f, -0.05f);
        // The edit button is a square one bar height wide, placed at the right end of the bar (x =
        // bar width minus button width). Its icon is scaled to half of that square.
        _editButton.item.size = new Vector3(_bar.item.size.y, _bar.item.size.y);
        _editButton.item.transform.localPosition = new Vector3(_bar.item.size.x - _editButton.item.size.x, _bar.item.transform.localPosition.y, -0.001f);
        _editButton.item.mesh.scale = msUtility.CalculateScale(_editButton.item.size, 0.5f);
        _editButton.item.mesh.Update();
        _list.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y - _bar.item.size.y);
        _list.item.transform.localPosition = new Vector3(0f, -_bar.item.size.y, -0.001f);

        // This value is computed but not used below.
        float fItemHeight = msUtility.CalculateHeightRow(0f) * 2f;
        // Only the GalteNex skin changes the row height, to 1.3 standard rows. Under other skins
        // loginItemSizeY keeps its current value.
        if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.GalteNex && syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex_Norvora)
            loginItemSizeY = msUtility.CalculateHeightRow(0f) * 1.3f;

        // Vertical gap between Small-style rows, a fifth of a row height.
        float spaceY = msUtility.CalculateHeightRow(0f) * 0.2f;

        // In the Small style each row is 1/1.3 of the list width, centred horizontally, and
        // stacked under the previous one. For example, with a 2.6-wide list, 0.4-tall rows and a
        // 0.1 gap: width 2.0, x 0.3, y values 0, -0.5, -1.0. Other styles use the full list width
        // and leave placement to Reorder.
        for (int i = 0; i < _list.children.Count; i++)
        {
            if (syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
            {
                _list.children[i].item.size = new Vector3(_list.item.size.x / 1.3f, loginItemSizeY);
                _list.children[i].item.transform.localPosition = new Vector3((_list.item.size.x - _list.children[i].item.size.x) / 2f, i == 0 ? 0f : _list.children[i - 1].item.transform.localPosition.y - spaceY - _list.children[i].item.size.y, _list.children[i].item.transform.localPosition.z);
            }
            else
                _list.children[i].item.size = new Vector3(_list.item.size.x, loginItemSizeY);

            _list.children[i].Update();
        }
        _list.Update();

        // Reorder positions the full-width rows itself. The Small style has already placed its
        // rows, so the list only updates its content size from them.
        if (syvelin.Unity.Gui.System.skin.loginStyle != ELoginRowStyle.Small)
        {
            _list.Reorder(false);
        }
        else
        {
            _list.ReorderFromContentSize();
        }

        _settingButton.item.size = new Vector3(_bar.item.size.y, _bar.item.size.y);
        _settingButton.item.transform.localPosition = new Vector3(0f, _bar.item.transform.localPosition.y, -0.001f);
        _settingButton.item.mesh.scale = msUtility.CalculateScale(_settingButton.item.size, 0.5f);
        _settingButton.item.mesh.Update();

        // The debug overlay covers the whole container 0.1 in front of it. The IP text is centred
        // at its bottom edge and the file-path text sits one row below that, and the overlay's
        // caption is pushed up by one row height to clear them.
        if (_debugButton != null)
        {
            _debugButton.item.size = _baseItem.item.size;
            _debugButton.item.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            _debugButton.item.layer = _baseItem.item.layer;
            _debugIpValue.item.size = new Vector3(_debugButton.item.size.x, msUtility.CalculateHeightRow(0f));
            _debugIpValue.item.transform.localPosition = new Vector3((_debugButton.item.size.x - _debugIpValue.item.size.x) / 2f, -(_debugButton.item.size.y - _debugIpValue.item.size.y) / 2f, _bar.item.transform.localPosition.z - 0.002f);
            _debugIpValue.item.layer = _debugIpValue.item.layer;
            _debugCustomFilePath.item.size = new Vector3(_debugButton.item.size.x, msUtility.CalculateHeightRow(0f));
            _debugCustomFilePath.item.transform.localPosition = new Vector3(_debugIpValue.item.transform.localPosition.x, _debugIpValue.item.transform.localPosition.y - _debugCustomFilePath.item.size.y, _debugIpValue.item.transform.localPosition.z);
            _debugCustomFilePath.item.layer = _debugIpValue.item.layer;
            _debugButton.text.containerSize = _debugButton.item.size;
            _debugButton.text.offset = new UnityEngine.Vector3(0, _debugIpValue.item.size.y);
            _debugButton.text.Update();
        }

        _list.Update();

        // An open numeric pad fills the camera view and sits at depth -1, in front of every popup.
        if (_numericPad != null)
        {
            _numericPad.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
            _numericPad.item.AlignToScreen(msScreen.AlignmentMode);
            _numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, -1f);
        }

        // An open popup is refit to the camera view. The edit or settings popup sits 0.04 in front
        // of the bar, and an open pin popup a further 0.08 in front of it.
        if (popUpEdit != null)
        {
            popUpEdit.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
            popUpEdit.item.AlignToScreen(msScreen.AlignmentMode);
            popUpEdit.item.transform.localPosition = new Vector3(popUpEdit.item.transform.localPosition.x, popUpEdit.item.transform.localPosition.y, _bar.item.transform.localPosition.z - 0.04f);

            if (popUpPin != null)
            {
                popUpPin.item.size = popUpEdit.item.size;
                popUpPin.item.AlignToScreen(msScreen.AlignmentMode);
                popUpPin.item.transform.localPosition = new Vector3(popUpPin.item.transform.localPosition.x, popUpPin.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.08f);
            }
        }
        this.setBlur();
    }


    /// <summary>
    /// Opens the popup that edits an account, or creates one when isEditMode is false. Every row
    /// editor writes straight into the loginData instance, and storage changes only when the
    /// popup's back action runs. The original field values are captured first, so storage can still
    /// find the account by its old data after the user has changed the model.
    /// </summary>
    private void createEditLogin(string title, LoginDataModel loginData, bool isEditMode)
    {

        //Reload the account list
        accounts.LoadStorage();

        if (_onEnterInEditMode != null) _onEnterInEditMode(this, loginData);

        // Snapshot of the fields before editing. The back handler rebuilds the old account from
        // them for ChangeStorage, and the Title and QR handlers use oldName to tell whether the
        // name really changed.
        string oldName = loginData.name;
        string oldHost = loginData.host;
        string oldPassword = loginData.password;
        string oldUsername = loginData.username;
        Color32 oldImageColor = loginData.imageColor;
        Color32 oldTextColor = loginData.textColor;
        Texture2D oldImage = loginData.image;
        bool oldIsFavourite = loginData.isFavorite;

        bkgColorA = true;

        editLogin = msFactory.CreateEditLogin();

        // The popup fills the camera view 0.04 in front of the bar, and its title icon is the
        // atlas "edit" icon, shown at 60 percent size in the Small style.
        popUpEdit = msFactory.CreatePopUp();
        popUpEdit.customSize = true;
        popUpEdit.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
        popUpEdit.item.AlignToScreen(msScreen.AlignmentMode);
        popUpEdit.item.transform.localPosition = new Vector3(popUpEdit.item.transform.localPosition.x, popUpEdit.item.transform.localPosition.y, _bar.item.transform.localPosition.z - 0.04f);
        popUpEdit.iconTexture = Gui.System.skin.icons.texture;
        Vector4 edit = Gui.System.skin.icons.Get("edit");
        popUpEdit.iconTextureSize = new Vector2(edit.x, edit.y);
        popUpEdit.iconTextureOffset = new Vector2(edit.z, edit.w);

        if (syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
            popUpEdit.iconTextureScale = new Vector2(0.6f, 0.6f);
        else
            popUpEdit.iconTextureScale = new Vector2(1f, 1f);

        popUpEdit.iconColor = Gui.System.skin.eveDefaultIconColor;
        popUpEdit.title = msUtility.Translate(title);
        // Assigned rather than added, so it replaces any earlier close handler. Closing hides the
        // keyboard and the popup layer and drops the reference. It does not save, since only the
        // back action writes to storage.
        popUpEdit.onClosePopUp = delegate(syvelinIGui3dEvePopUpProController sender)
        {
            Gui.System.HideKeyboard();
            Gui.System.HideLayerPopUp();
            popUpEdit = null;
        };
        // Saves when the user goes back. In edit mode the stored account matching the old values
        // is replaced by the current model. For a new account, all three of host, password and
        // username must be non-empty. If so, the name is made unique and the account is added; if
        // not, nothing is stored and a message is logged. The list is rebuilt and onSaveAccount is
        // raised either way.
        popUpEdit.onClickBack += delegate(syvelinIGui3dEvePopUpProController sender)
        {
            //Reload the account list
            accounts.LoadStorage();

            if (isEditMode)
            {
                LoginDataModel tempLoginData = new LoginDataModel(oldName, oldHost, oldPassword, oldUsername,
                                                                  oldImageColor, oldTextColor, oldImage, oldIsFavourite);
                // Storage is reloaded just before this, so the old account is looked up against
                // what is persisted now.
                accounts.ChangeStorage(tempLoginData.ConvertTo_syvelinAccount(), loginData.ConvertTo_syvelinAccount());

                LoadAccountList(false);
            }
            else
            {
                if (loginData.host != string.Empty && loginData.password != string.Empty && loginData.username != string.Empty)
                {
                    // The name is checked again here because another account with the same name
                    // may have been stored since the Title row last ran its check.
                    loginData.name = accounts.EnsureNoDuplicateName(loginData.name);
                    accounts.AddStorage(loginData.ConvertTo_syvelinAccount());
                }
                else
                {
                    syvelin.Console.WriteLine("Host or password or username are empty");
                }

                LoadAccountList(false);
            }

            Gui.System.HideKeyboard();

            if (_onSaveAccount != null) _onSaveAccount(this);

            popUpEdit = null;
        };

        // Both modes show the same rows in the same order. Only edit mode adds the Delete row at
        // the end.
        EEditLoginRow[] rows;
        if (isEditMode)
        {
            rows = new EEditLoginRow[]{ EEditLoginRow.Title,
                EEditLoginRow.AutoSearch,
                EEditLoginRow.IpAddress,
                EEditLoginRow.Username,
                EEditLoginRow.Password,
                EEditLoginRow.ColorText,
                EEditLoginRow.Photo,
                EEditLoginRow.ColorImage,
                EEditLoginRow.QRCodeAccess,
                EEditLoginRow.DeleteLogin
            };
        }
        else
        {
            rows = new EEditLoginRow[]{ EEditLoginRow.Title,
                EEditLoginRow.AutoSearch,
                EEditLoginRow.IpAddress,
                EEditLoginRow.Username,
                EEditLoginRow.Password,
                EEditLoginRow.ColorText,
                EEditLoginRow.Photo,
                EEditLoginRow.ColorImage,
                EEditLoginRow.QRCodeAccess
            };
        }

        // Each row spans the container width and is one row tall, with alternating background
        // colors. The switch then sets the label and attaches the editor or handler for that row
        // type.
        for (int i = 0; i < rows.Length; i++)
        {
            syvelinIGui3dEveCustomRowProController row = msFactory.CreateCustomRow(rows[i].ToString());
            row.rowType = rows[i];
            row.item.size = new Vector3(_baseItem.item.size.x, msUtility.CalculateHeightRow(0f));

            if (bkgColorA)
                row.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
            else
                row.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

            bkgColorA = !bkgColorA;

            switch (rows[i])
            {
                // Holds servers found on the network. Choosing one writes its name into the IP row
                // and the model. An empty password or username row is filled with "password" or
                // "admin" and the model updated to match, while a value the user typed is kept.
                case EEditLoginRow.AutoSearch:
                    row.text.text = msUtility.Translate("Auto search");

                    row.isDropDown = true;
                    row.isAutoSearchRow = true;
                    row.dropDown.text.text = msUtility.Translate("No server found");
                    row.dropDown.text.Update();

                    row.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender) {

                        // Walks the rows of the current editLogin when the selection changes, so
                        // the rows it updates are those of whichever edit popup is open.
                        foreach(syvelinIGui3dEveCustomRowProController r in editLogin.list.children) {
                            switch(r.rowType) {
                                case EEditLoginRow.Password: {
                                    if(r.getText() == string.Empty) {
                                        r.setText("password", msUtility.Translate("Password"), TextAnchor.MiddleCenter);
                                        loginData.password = "password";
                                    }
                                    break;
                                }
                                case EEditLoginRow.IpAddress: {
                                    string a = sender.GetItem(sender.selectedItem).name;
                                    r.setText(a, msUtility.Translate("Ip address"), TextAnchor.MiddleCenter);
                                    loginData.host = a;
                                    break;
                                }
                                case EEditLoginRow.Username: {
                                    if(r.getText() == string.Empty) {
                                        r.setText("admin", msUtility.Translate("Username"), TextAnchor.MiddleCenter);
                                        loginData.username = "admin";
                                    }
                                    break;
                                }
                            }
                        }
                    };
                    break;

                // The Picture color row opens a popup with a color picker that starts at the
                // model's image color. Both live changes and release write the color to the model,
                // so the value is kept even if the user leaves mid-drag.
                case EEditLoginRow.ColorImage:
                    row.text.text = msUtility.Translate("Picture color");
                    row.isTextEditable = false;
                    row.isPassword = false;

                    IconModel colorImage = new IconModel();
                    colorImage.Init(Gui.System.skin.eveColorChangeTexture, Vector3.one, Vector3.one,
                                    Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);

                    row.setComponentIcon(colorImage, 0.65f);

                    row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender) {

                        syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
                        popUp.customSize = true;
                        popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                        popUp.item.AlignToScreen(msScreen.AlignmentMode);
                        // Sub-popups sit 0.03 in front of the edit popup and share its layer, so
                        // they draw over it.
                        popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                        popUp.iconTexture = Gui.System.skin.eveColorChangeTexture;
                        popUp.iconColor = Gui.System.skin.eveDefaultIconColor;
                        popUp.iconTextureSize = Vector2.one;
                        popUp.iconTextureOffset = Vector2.one;
                        popUp.item.layer = popUpEdit.item.layer;
                        popUp.title = msUtility.Translate("Picture color");

                        syvelinIGui3dEveRGBProController picker = msFactory.CreateColor("_colorPicker");
                        // The picker fills the popup minus one row height, which leaves space for
                        // the popup's title bar.
                        picker.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                        picker.SetColor(loginData.imageColor);
                        popUp.list.AddItem(picker, null);
                        picker.onColorChangeCallback = delegate(syvelinIGui3dEveRGBProController senders, Color new_color)
                        {
                            loginData.imageColor = (Color32)new_color;
                        };
                        picker.onMouseUpCallback = delegate(syvelinIGui3dEveRGBProController senders, Color new_color)
                        {
                            loginData.imageColor = (Color32)new_color;
                        };
                        // Refits popup and picker to the new view whenever the screen changes, for
                        // example on rotation.
                        popUp.item.onScreenChangedCallback += delegate(float a, float b)
                        {
                            popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                            popUp.item.AlignToScreen(msScreen.AlignmentMode);
                            popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                            picker.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                            popUp.Update();
                        };
                    };
                    break;

                // Same as the picture-color row, but it edits the model's text (title) color.
                case EEditLoginRow.ColorText:
                    row.text.text = msUtility.Translate("Title color");
                    row.isTextEditable = false;
                    row.isPassword = false;

                    IconModel colorText = new IconModel();
                    colorText.Init(Gui.System.skin.eveColorChangeTexture, Vector3.one, Vector3.one,
                                    Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);
                    row.setComponentIcon(colorText, 0.65f);
                    row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender) {
                        syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
                        popUp.customSize = true;
                        popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                        popUp.item.AlignToScreen(msScreen.AlignmentMode);
                        popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                        popUp.iconTexture = Gui.System.skin.eveColorChangeTexture;
                        popUp.iconColor = Gui.System.skin.eveDefaultIconColor;
                        popUp.iconTextureSize = Vector2.one;
                        popUp.iconTextureOffset = Vector2.one;
                        popUp.item.layer = popUpEdit.item.layer;
                        popUp.title = msUtility.Translate("Title color");

                        syvelinIGui3dEveRGBProController picker = msFactory.CreateColor("_colorPicker");
                        picker.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                        picker.SetColor(loginData.textColor);
                        popUp.list.AddItem(picker, null);
                        picker.onColorChangeCallback = delegate(syvelinIGui3dEveRGBProController senders, Color new_color)
                        {
                            loginData.textColor = (Color32)new_color;
                        };
                        picker.onMouseUpCallback = delegate(syvelinIGui3dEveRGBProController senders, Color new_color)
                        {
                            loginData.textColor = (Color32)new_color;
                        };
                        popUp.item.onScreenChangedCallback += delegate(float a, float b)
                        {
                            popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                            popUp.item.AlignToScreen(msScreen.AlignmentMode);
                            popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                            picker.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                            popUp.Update();
                        };
                    };
                    break;

                case EEditLoginRow.IpAddress:
                    row.text.text = msUtility.Translate("IP address");
                    row.isTextEditable = true;
                    row.isPassword = false;
                    row.setText(loginData.host, msUtility.Translate("IP address"), TextAnchor.MiddleCenter);
                    // Each keystroke replaces the model's host. Nothing is validated here; the
                    // back action checks only that it is non-empty.
                    row.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value){

                        loginData.host = value;
                    };
                    break;

                // The row masks its text. The value is still stored as entered in the model.
                case EEditLoginRow.Password:
                    row.text.text = msUtility.Translate("Password");
                    row.isTextEditable = true;
                    row.isPassword = true;
                    row.setText(loginData.password, msUtility.Translate("Password"), TextAnchor.MiddleCenter);
                    row.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value){

                        loginData.password = value;
                    };
                    break;

                // Opens a camera popup. A snapshot is taken at the width of the container and the
                // height of a login row, so the picture fits the row it will decorate.
                case EEditLoginRow.Photo:
                    row.text.text = msUtility.Translate("Picture");
                    row.isTextEditable = false;
                    row.isPassword = false;
                    IconModel icon = new IconModel();

                    icon.Init(Gui.System.skin.eveCameraTexture, Vector3.one, Vector3.one,
                        Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);
                    row.setComponentIcon(icon, 1f);
                    row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                    {

                        syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
                        popUp.customSize = true;
                        popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                        popUp.item.AlignToScreen(msScreen.AlignmentMode);
                        popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                        popUp.iconTexture = Gui.System.skin.eveCameraTexture;
                        popUp.iconColor = Gui.System.skin.eveDefaultIconColor;
                        popUp.iconTextureSize = Vector2.one;
                        popUp.iconTextureOffset = Vector2.one;
                        popUp.item.layer = popUpEdit.item.layer;
                        popUp.title = msUtility.Translate("Login picture");

                        syvelinIGui3dCameraSnapshotProController cmr = msFactory.CreateCamerasnapshot();
                        cmr.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                        cmr.setVisibleArea(new Vector2(_baseItem.item.size.x, this.loginItemSizeY));

                        // The same callback toggles the camera. While it is playing, a tap stores
                        // the snapshot in the model and pauses; while paused, a tap resumes the
                        // preview.
                        cmr.onSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
                        {
                            if (cmr.isInPlay)
                            {
                                loginData.image = senders.GetSnapshot(true);
                                cmr.Pause();
                            }
                            else
                                cmr.Play();
                        };

                        // Deleting clears the picture from the model and closes the popup, so the
                        // account is saved without an image.
                        cmr.onDeleteSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
                        {
                            loginData.image = null;
                            popUp.ClosePopUp();
                        };

                        cmr.Update();

                        popUp.item.onScreenChangedCallback += delegate(float a, float b)
                        {
                            popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                            popUp.item.AlignToScreen(msScreen.AlignmentMode);
                            popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                            cmr.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                            cmr.setVisibleArea(new Vector2(_baseItem.item.size.x, this.loginItemSizeY));
                            cmr.Update();
                            popUp.Update();
                        };

                        // Stops the camera, detaches its callbacks and destroys its object when
                        // the popup closes, so the device camera is released.
                        popUp.onClosePopUp += delegate(syvelinIGui3dEvePopUpProController senders)
                        {

                            cmr.Stop();
                            cmr.onSnapshotCallback = null;
                            cmr.onDeleteSnapshotCallback = null;
                            UnityEngine.GameObject.Destroy(cmr.item.gameObject);
                            cmr = null;
                        };

                        popUp.list.AddItem(cmr, null);
                    };
                    break;

                case EEditLoginRow.Title:
                    row.text.text = msUtility.Translate("Title");
                    row.isTextEditable = true;
                    row.isPassword = false;
                    row.setText(loginData.name, msUtility.Translate("Account title"), TextAnchor.MiddleCenter);
                    // Keeping the account's own old name unchanged in edit mode means it is not
                    // passed through the duplicate check. Any other name, including every name for
                    // a new account, is made unique by the store.
                    row.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value){

                        if (oldName == value && isEditMode)
                            loginData.name = value;
                        else
                            loginData.name = accounts.EnsureNoDuplicateName(value);
                    };
                    break;

                case EEditLoginRow.Username:
                    row.text.text = msUtility.Translate("Username");
                    row.isTextEditable = true;
                    row.isPassword = false;
                    row.setText(loginData.username, msUtility.Translate("Username"), TextAnchor.MiddleCenter);
                    row.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value){

                        loginData.username = value;
                    };
                    break;

                // The row exists only in edit mode. It removes the stored account named oldName,
                // so a rename typed in this session does not affect which account is deleted.
                case EEditLoginRow.DeleteLogin:

                    row.text.text = msUtility.Translate("Delete");
                    row.isTextEditable = false;
                    row.isPassword = false;


                    IconModel trashIcon = new IconModel();
                    trashIcon.Icon = Gui.System.skin.trashTexture;
                    trashIcon.IconTextureColor = Color.red;
                    trashIcon.IconTextureSize = Vector2.one;
                    trashIcon.IconTextureOffset = Vector2.zero;

                    row.setComponentIcon(trashIcon, 1f);
                    row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                    {

                        accounts.RemoveStorage(oldName);
                        // The edit popup's object is destroyed directly, so its close and back
                        // handlers do not run and nothing is saved before the list is rebuilt.
                        GameObject.Destroy(popUpEdit.item.gameObject);
                        LoadAccountList(false);

                        if (_onRemoveLogin != null) _onRemoveLogin(this, loginData);

                    };
                    break;

                // Opens a camera popup in QR mode over the full app area. A msQRCode component
                // decodes the frames and fills the account fields.
                case EEditLoginRow.QRCodeAccess:
                    row.text.text = msUtility.Translate("QR code access");
                    row.isTextEditable = false;
                    row.isPassword = false;

                    IconModel cameraIcon = new IconModel();
                    cameraIcon.Init(Gui.System.skin.eveCameraTexture, Vector3.one, Vector3.one,
                                    Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);

                    row.setComponentIcon(cameraIcon, 1f);
                    row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                    {

                        syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
                        popUp.customSize = true;
                        popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                        popUp.item.AlignToScreen(msScreen.AlignmentMode);
                        popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                        popUp.iconTexture = Gui.System.skin.eveCameraTexture;
                        popUp.iconColor = Gui.System.skin.eveDefaultIconColor;
                        popUp.iconTextureSize = Vector2.one;
                        popUp.iconTextureOffset = Vector2.one;
                        popUp.item.layer = popUpEdit.item.layer;
                        popUp.title = msUtility.Translate("QR code access");

                        syvelinIGui3dCameraSnapshotProController cmr = msFactory.CreateCamerasnapshot();

                        cmr.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                        cmr.setVisibleArea(new Vector2(msScreen.AppWidth, msScreen.AppHeight));

                        cmr.onSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
                        {
                            if (cmr.isInPlay)
                            {
                                // As in the photo row, a tap while playing also stores the frame
                                // as the model's picture.
                                loginData.image = senders.GetSnapshot(true);
                                cmr.Pause();
                            }
                            else
                                cmr.Play();
                        };

                        cmr.onDeleteSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
                        {
                            loginData.image = null;
                            popUp.ClosePopUp();
                        };

                        cmr.snapshotMode = ESyvelinCameraSnapshotMode.QrCode;

                        cmr.Update();

                        popUp.item.onScreenChangedCallback += delegate(float a, float b)
                        {
                            popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                            popUp.item.AlignToScreen(msScreen.AlignmentMode);
                            popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.03f);
                            cmr.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                            cmr.Update();
                            popUp.Update();
                        };

                        // The decoder is attached to the popup's own object, so it is destroyed
                        // together with the popup.
                        _QRCodeManager = popUp.item.gameObject.AddComponent<msQRCode>();
                        _QRCodeManager.camController = cmr;
                        // Empty results are ignored. The decoded text is passed through
                        // syvelin.Utility.EncryptString and the result is parsed as a JSON object.
                        // It is used only if it has all four keys title, ipAddress, username and
                        // password; otherwise the popup stays open and scanning goes on. Any
                        // exception from parsing or conversion is swallowed, so bad codes are
                        // dropped without a message.
                        _QRCodeManager.onQRCodeDecoded = delegate(string text) {
                            if (!string.IsNullOrEmpty(text))
                            {
                                try {

                                    text = syvelin.Utility.EncryptString(text);
                                    Dictionary<string, object> d = JSON.Parse(text) as Dictionary<string, object>;
                                    if(d != null && d.ContainsKey("title") && d.ContainsKey("ipAddress")
                                        && d.ContainsKey("username") && d.ContainsKey("password")) {

                                        // The same name rule as the Title row: the account's
                                        // unchanged old name in edit mode is kept, and anything
                                        // else is made unique.
                                        if (oldName == d["title"].ToString() && isEditMode)
                                            loginData.name = d["title"].ToString();
                                        else
                                            loginData.name = accounts.EnsureNoDuplicateName(d["title"].ToString());

                                        loginData.host = d["ipAddress"].ToString();
                                        loginData.username = d["username"].ToString();
                                        loginData.password = d["password"].ToString();

                                        // Writes the new values into the visible rows so the form
                                        // shows what will be saved. The popup is then closed,
                                        // which stops the camera through the close handler below.
                                        foreach(syvelinIGui3dEveCustomRowProController a in editLogin.children){
                                            switch(a.rowType){
                                                case EEditLoginRow.Title: {
                                                    a.setText(loginData.name, msUtility.Translate("Account title"), TextAnchor.MiddleCenter);
                                                    break;
                                                }
                                                case EEditLoginRow.IpAddress: {
                                                    a.setText(loginData.host, msUtility.Translate("IP address"), TextAnchor.MiddleCenter);
                                                    break;
                                                }
                                                case EEditLoginRow.Username: {
                                                    a.setText(loginData.username, msUtility.Translate("Username"), TextAnchor.MiddleCenter);
                                                    break;
                                                }
                                                case EEditLoginRow.Password: {
                                                    a.setText(loginData.password, msUtility.Translate("Password"), TextAnchor.MiddleCenter);
                                                    break;
                                                }
                                            }
                                        }

                                        popUp.ClosePopUp();
                                    }
                                } catch (Exception) {
                                    //Nothing to do but i have to catch the generic Excetpion
                                }
                            }
                        };

                        // Beyond the camera cleanup done in the photo row, it also drops the
                        // decoder reference.
                        popUp.onClosePopUp += delegate(syvelinIGui3dEvePopUpProController senders)
                        {
                            cmr.Stop();
                            cmr.onSnapshotCallback = null;
                            cmr.onDeleteSnapshotCallback = null;
                            UnityEngine.GameObject.Destroy(cmr.item.gameObject);
                            cmr = null;
                            _QRCodeManager = null;
                        };

                        popUp.list.AddItem(cmr, null);
                    };
                break;

            }
            row.text.Update();
            row.Update();
            editLogin.AddEditRow(row);
        }

        // The rows go into the popup's list in the order built above before the popup is shown on
        // the popup layer.
        popUpEdit.list.AddItem(editLogin, null);
        popUpEdit.Update();
        Gui.System.ShowLayerPopUp(popUpEdit);
    }


    /// <summary>
    /// Opens the settings popup. Most rows read a PlayerPrefs key to set their initial state and
    /// write the same key when changed. A few rows only show values or trigger actions. Nothing
    /// here applies the stored values apart from power consumption and orientation; other parts
    /// read the keys, and onEditSetting tells listeners that something changed.
    /// </summary>
    private void createSettingLogin()
    {
        if (_onEnterInEditMode != null) _onEnterInEditMode(this, null);

        bkgColorA = true;

        editLogin = msFactory.CreateEditLogin();

        popUpEdit = msFactory.CreatePopUp();
        popUpEdit.customSize = true;
        popUpEdit.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
        popUpEdit.item.AlignToScreen(msScreen.AlignmentMode);
        popUpEdit.item.transform.localPosition = new Vector3(popUpEdit.item.transform.localPosition.x, popUpEdit.item.transform.localPosition.y, _bar.item.transform.localPosition.z - 0.04f);
        popUpEdit.iconTexture = Gui.System.skin.icons.texture;
        Vector4 setting = Gui.System.skin.icons.Get("setting");
        popUpEdit.iconTextureOffset = new Vector2(setting.z, setting.w);
        popUpEdit.iconTextureSize = new Vector2(setting.x, setting.y);

        if (syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
            popUpEdit.iconTextureScale = new Vector2(0.6f, 0.6f);

        popUpEdit.iconColor = Gui.System.skin.eveDefaultIconColor;
        popUpEdit.title = msUtility.Translate("Settings");
        popUpEdit.onClosePopUp = delegate(syvelinIGui3dEvePopUpProController sender)
        {
            Gui.System.HideKeyboard();
            Gui.System.HideLayerPopUp();
            popUpEdit = null;
        };
        // Hides every login row, notifies listeners only if a setting was flagged as changed, then
        // rebuilds the list from storage.
        popUpEdit.onClickBack = delegate(syvelinIGui3dEvePopUpProController sender)
        {

            foreach (syvelinIGui3dEveLoginRowProController l in _list.children)
            {
                l.Hide();
            }

            if (_onEditSetting != null && _callOnEditSettingsCallback) _onEditSetting(this);

            //Reload the account list
            LoadAccountList(false);

            popUpEdit = null;
        };

        // The row order in the popup. MultiEVE is added at the end only on non-mobile platforms.
        EEditLoginRow[] rows = new EEditLoginRow[]{
            EEditLoginRow.AppVersion,
            EEditLoginRow.Pin,
            EEditLoginRow.ScreenOrientation,
            EEditLoginRow.AlwaysOnScreen,
            EEditLoginRow.AutoLogoutOnUpToBackground,
            EEditLoginRow.UseFX,
            EEditLoginRow.PowerConsumption,
            EEditLoginRow.ScaleSize,
            EEditLoginRow.IsArabic,
            EEditLoginRow.AutoResolveIP,
            EEditLoginRow.IdleTime,
            EEditLoginRow.ScreenWidth,
            EEditLoginRow.ScreenHeight,
            EEditLoginRow.ForceExit
        };

        if (!Application.isMobilePlatform) {
            
            Array.Resize (ref rows, rows.Length + 1);
            rows [rows.Length - 1] = EEditLoginRow.MultiEVE;
        }

        // Unlike the account editor, the list is reordered and updated after each row is added, so
        // each new row is placed below the one before it.
        for (int i = 0; i < rows.Length; i++)
        {
            syvelinIGui3dEveCustomRowProController row = msFactory.CreateCustomRow(rows[i].ToString());

            if (bkgColorA)
                row.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
            else
                row.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;

            bkgColorA = !bkgColorA;

            switch (rows[i])
            {
                // The pin row has a toggle stored in "pinActive" and an icon that opens pin entry.
                // A stored -1 (missing) or 0 shows off and 1 shows on; any other stored value
                // leaves the toggle at its default state.
                case EEditLoginRow.Pin:
                {
                    row.text.text = msUtility.Translate("Pin");
                    row.isTextEditable = false;
                    row.isPassword = false;

                    IconModel pinIcon = new IconModel();
                    pinIcon.Init(Gui.System.skin.evePinTexture, Vector3.one, Vector3.one,
                                 Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);
                    row.setComponentIcon(pinIcon, 0.75f);
                    row.flag = true;

                    int pinActive = PlayerPrefs.GetInt("pinActive", -1);
                    if(pinActive == -1 || pinActive == 0) {
                        row.setFlagValue(false);
                    } else if(pinActive == 1) {
                        row.setFlagValue(true);
                    }

                    row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                    {
                        this._callOnEditSettingsCallback = true;

                        if(value == true) {
                            PlayerPrefs.SetInt("pinActive", 1);
                        } else {
                            PlayerPrefs.SetInt("pinActive", 0);
                        }
                    };

                    // Opens a pin pad in its own popup 0.08 in front of the settings popup. Saving
                    // stores the entered pin under "pin" and destroys the popup.
                    // update_presentation then positions the new popup.
                    row.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender) {

                        if(_onChangePin != null) _onChangePin(this);

                        popUpPin = msFactory.CreatePopUp ();
                        popUpPin.item.size = popUpEdit.item.size;
                        popUpPin.customSize = true;
                        popUpPin.item.AlignToScreen(msScreen.AlignmentMode);
                        popUpPin.item.transform.localPosition = new Vector3 (popUpPin.item.transform.localPosition.x, popUpPin.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.08f);
                        popUpPin.iconTexture = Gui.System.skin.evePinTexture;
                        popUpPin.iconColor = Gui.System.skin.eveDefaultIconColor;
                        popUpPin.iconTextureSize = Vector2.one;
                        popUpPin.iconTextureOffset = Vector2.one;
                        popUpPin.title = msUtility.Translate("Set pin");
                        popUpPin.item.layer = popUpEdit.item.layer;
                        popUpPin.onClosePopUp += delegate(syvelinIGui3dEvePopUpProController s) {
                            popUpPin = null;
                        };

                        syvelinIGui3dEvePinButtonMatrixProController pinGui = msFactory.CreatePin("_pin");
                        pinGui.item.size = new Vector3(msScreen.AppWidth, popUpPin.item.size.y - msUtility.CalculateHeightRow(0f));
                        
                        popUpPin.list.AddItem(pinGui, null);

                        pinGui.onSavePressed += delegate(syvelinIGui3dEvePinButtonMatrixProController senders) {

                            this._callOnEditSettingsCallback = true;

                            PlayerPrefs.SetString("pin", senders.getPin());

                            // The popup is destroyed directly, so its close handler is bypassed
                            // and the field is nulled here instead.
                            UnityEngine.GameObject.Destroy(popUpPin.item.gameObject);
                            popUpPin = null;

                        };

                        this.update_presentation();
                    };

                    break;
                }
                // The toggle is stored in "screenOverride", and the icon opens an orientation
                // picker. Picking applies the orientation right away and stores its enum name
                // under "defaultOrientation".
                case EEditLoginRow.ScreenOrientation:
                    {
                        row.text.text = msUtility.Translate("Force orientation");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.flag = true;

                        IconModel rotateIcon = new IconModel();
                        rotateIcon.Init(Gui.System.skin.eveScreenOrientationTexture, Vector3.one, Vector3.one,
                                        Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);
                        row.setComponentIcon(rotateIcon, 0.75f);

                        int screenOverridePref = PlayerPrefs.GetInt("screenOverride", -1);
                        if(screenOverridePref == -1 || screenOverridePref == 0) {
                            row.setFlagValue(false);
                        } else if(screenOverridePref == 1) {
                            row.setFlagValue(true);
                        }

                        row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                        {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("screenOverride", 1);
                            } else {
                                PlayerPrefs.SetInt("screenOverride", 0);
                            }
                        };

                        row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                        {
                            syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
                            popUp.customSize = true;
                            popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                            popUp.item.AlignToScreen(msScreen.AlignmentMode);
                            popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.08f);
                            popUp.iconTexture = Gui.System.skin.eveScreenOrientationTexture;
                            popUp.iconColor = Gui.System.skin.eveDefaultIconColor;
                            popUp.iconTextureSize = Vector2.one;
                            popUp.iconTextureOffset = Vector2.one;
                            popUp.title = msUtility.Translate("Force orientation");
                            popUp.item.layer = popUpEdit.item.layer;

                            syvelinIGui3dEveScreenOrientationSelectorProController picker = msFactory.CreateScreenOrientationSelector();
                            picker.item.size = new Vector3(popUp.item.size.x, popUp.item.size.y - msUtility.CalculateHeightRow(0f));
                            picker.item.transform.localPosition = new Vector3(0f, 0f, -0.001f);
                            picker.onChangeRotation += delegate(syvelinIGui3dEveScreenOrientationSelectorProController senders, EMsScreenOrientation eOrientation)
                                {
                                    this._callOnEditSettingsCallback = true;

                                    msScreen.SetOrientation(eOrientation);
                                    PlayerPrefs.SetString("defaultOrientation", eOrientation.ToString()); // only save preferences on change
                                };
                            popUp.item.onScreenChangedCallback += delegate(float a, float b)
                                {
                                    popUp.item.size = new Vector3(Gui.System.mainCamera.worldViewDelta.x, Gui.System.mainCamera.worldViewDelta.y);
                                    popUp.item.AlignToScreen(msScreen.AlignmentMode);
                                    popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, popUpEdit.item.transform.localPosition.z - 0.08f);
                                };
                            popUp.list.AddItem(picker, null);
                        };
                        break;
                    }

                // A plain toggle stored in "alwaysOnScreen". It is off when the key is missing.
                case EEditLoginRow.AlwaysOnScreen:
                    {
                        row.text.text = msUtility.Translate("Force screen always on");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.flag = true;
                        row.withoutIcon = true;

                        int alwaysOnScreenPref = PlayerPrefs.GetInt("alwaysOnScreen", -1);
                        if(alwaysOnScreenPref == -1 || alwaysOnScreenPref == 0) {
                            row.setFlagValue(false);
                        } else if(alwaysOnScreenPref == 1) {
                            row.setFlagValue(true);
                        }

                        row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                        {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("alwaysOnScreen", 1);
                            } else {
                                PlayerPrefs.SetInt("alwaysOnScreen", 0);
                            }
                        };

                        break;
                    }

                // A plain toggle stored in "autoLogout". It is off when the key is missing.
                case EEditLoginRow.AutoLogoutOnUpToBackground:
                    {
                        row.text.text = msUtility.Translate("Logout when in background");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.flag = true;
                        row.withoutIcon = true;

                        int autoLogoutPref = PlayerPrefs.GetInt("autoLogout", -1);
                        if(autoLogoutPref == -1 || autoLogoutPref == 0) {
                            row.setFlagValue(false);
                        } else if(autoLogoutPref == 1) {
                            row.setFlagValue(true);
                        }

                        row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                        {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("autoLogout", 1);
                            } else {
                                PlayerPrefs.SetInt("autoLogout", 0);
                            }
                        };

                        break;
                    }

                // Read-only rows: this one shows appVersion, and the two screen rows show the
                // pixel size at the time the popup was built.
                case EEditLoginRow.AppVersion:
                    {
                        row.text.text = msUtility.Translate("Version");
                        row.isTextEditable = false;
                        row.isOnlyText = true;
                        row.isPassword = false;

                        row.setText (this._appVersion, string.Empty, TextAnchor.MiddleRight);
                        break;
                    }

                case EEditLoginRow.ScreenWidth:
                    {
                        row.text.text = msUtility.Translate("Screen width");
                        row.isTextEditable = false;
                        row.isOnlyText = true;
                        row.isPassword = false;

                        row.setText (Screen.width.ToString(), string.Empty, TextAnchor.MiddleRight);
                        break;
                    }

                case EEditLoginRow.ScreenHeight:
                    {
                        row.text.text = msUtility.Translate("Screen height");
                        row.isTextEditable = false;
                        row.isOnlyText = true;
                        row.isPassword = false;

                        row.setText (Screen.height.ToString(), string.Empty, TextAnchor.MiddleRight);
                        break;
                    }

                // Unlike the other toggles, a missing "useFX" key (-1) counts as on, so effects
                // are enabled by default.
                case EEditLoginRow.UseFX:
                    {
                        row.text.text = msUtility.Translate("Use effects");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.flag = true;
                        row.withoutIcon = true;

                        int useFxPref = PlayerPrefs.GetInt("useFX", -1);
                        if(useFxPref == -1 || useFxPref == 1) {
                            row.setFlagValue(true);
                        } else if(useFxPref == 0) {
                            row.setFlagValue(false);
                        }

                        row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                        {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("useFX", 1);
                            } else {
                                PlayerPrefs.SetInt("useFX", 0);
                            }
                        };

                        break;
                    }
                // The dropdown index is stored under "powerconsumption", default 0. Choosing
                // applies the frame rate at once: 0 gives 60, 1 gives 30, 2 gives 15 frames per
                // second. Opening the popup does not apply the stored value, and this change does
                // not set the settings-changed flag.
                case EEditLoginRow.PowerConsumption:
                    row.text.text = msUtility.Translate("Power consumption");
                    row.isDropDown = true;
                    row.dropDown.text.Update();
                    row.dropDown.AddItem("High");
                    row.dropDown.AddItem("Medium");
                    row.dropDown.AddItem("Low");

                    int powerConsumption = UnityEngine.PlayerPrefs.GetInt("powerconsumption", 0);

                    row.dropDown.selectedItem = powerConsumption;
                    row.dropDown.Update();
                    row.dropDown.onSelectionChangedCallback += delegate (syvelinIGui3dDropDownProController sender) {
                        UnityEngine.PlayerPrefs.SetInt("powerconsumption", sender.selectedItem);
                        if (sender.selectedItem == 0)
                            syvelin.Unity.syvelinSystem.frameRate = 60;
                        else if (sender.selectedItem == 1)
                            syvelin.Unity.syvelinSystem.frameRate = 30;
                        else if (sender.selectedItem == 2)
                            syvelin.Unity.syvelinSystem.frameRate = 15;
                    };
                    break;

                // The index is stored under "displayscale", with 0 Large, 1 Medium and 2 Small. A
                // missing key selects 1, Medium.
                case EEditLoginRow.ScaleSize:
                    row.text.text = msUtility.Translate("Display size");
                    row.isDropDown = true;
                    row.dropDown.text.Update();
                    row.dropDown.AddItem("Large"); // large size
                    row.dropDown.AddItem("Medium");
                    row.dropDown.AddItem("Small"); // small size

                    int displayScale = PlayerPrefs.GetInt("displayscale", 1);

                    row.dropDown.selectedItem = displayScale;

                    row.dropDown.Update();
                    row.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender) {
                        PlayerPrefs.SetInt("displayscale", sender.selectedItem);

                        this._callOnEditSettingsCallback = true;
                    };
                    break;

                // The index is stored under "isarabic": 0 is left to right and 1 is right to left,
                // with 0 as the default.
                case EEditLoginRow.IsArabic:
                    row.text.text = msUtility.Translate("Writing system");
                    row.isDropDown = true;
                    row.dropDown.text.Update();
                    row.dropDown.AddItem("Left to right");
                    row.dropDown.AddItem("Right to left");

                    int isArabic = PlayerPrefs.GetInt("isarabic", 0);

                    row.dropDown.selectedItem = isArabic;

                    row.dropDown.Update();
                    row.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender) {
                        PlayerPrefs.SetInt("isarabic", sender.selectedItem);

                        this._callOnEditSettingsCallback = true;
                    };
                    break;

                // Like Use effects, a missing "autoresolveip" key counts as on.
                case EEditLoginRow.AutoResolveIP:
                    {
                        row.text.text = msUtility.Translate("Auto Resolve IP");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.flag = true;
                        row.withoutIcon = true;

                        int autoResolvePref = PlayerPrefs.GetInt("autoresolveip", -1);
                        if(autoResolvePref == -1 || autoResolvePref == 1) {
                            row.setFlagValue(true);
                        } else if(autoResolvePref == 0) {
                            row.setFlagValue(false);
                        }

                        row.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
                        {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("autoresolveip", 1);
                            } else {
                                PlayerPrefs.SetInt("autoresolveip", 0);
                            }
                        };

                        break;
                    }

                // The toggle in "idleTime" turns the idle pin on or off, and the icon opens a
                // numeric pad for the value stored under "idleTimeValue" (default 1).
                case EEditLoginRow.IdleTime:
                    {
                        row.text.text = msUtility.Translate("Show pin on idle");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        IconModel settingIcon = new IconModel();
                        Vector4 settingIconUV = Gui.System.skin.icons.Get("setting");
                        settingIcon.Init(Gui.System.skin.icons.texture, new Vector2(settingIconUV.x, settingIconUV.y), new Vector2(settingIconUV.z, settingIconUV.w),
                            Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1f, EEditMode.Normal);
                        row.setComponentIcon(settingIcon, 0.75f);
                        row.flag = true;

                        int idleTime = PlayerPrefs.GetInt("idleTime", -1);
                        if(idleTime == -1 || idleTime == 0) {
                            row.setFlagValue(false);
                        } else if(idleTime == 1) {
                            row.setFlagValue(true);
                        }

                        row.onFlagValueChange += delegate (syvelinIGui3dEveCustomRowProController sender, bool value) {
                            this._callOnEditSettingsCallback = true;

                            if(value == true) {
                                PlayerPrefs.SetInt("idleTime", 1);
                            } else {
                                PlayerPrefs.SetInt("idleTime", 0);
                            }
                        };

                        row.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender) {

                            if(_onChangePin != null) _onChangePin(this);

                            _numericPad = msFactory.CreateEveNumericPad("_numPad");

                            int sValue = PlayerPrefs.GetInt("idleTimeValue", 1);
                            _numericPad.SetText(sValue);

                            _numericPad.item.layer = popUpEdit.item.layer;
                            _numericPad.onCloseNumericPad = delegate(syvelinIGui3dEveNumericPadProController senders)
                            {
                                UnityEngine.GameObject.Destroy(senders.item.gameObject);
                                _numericPad = null;
                            };                       
                            // The value is stored only if the pad reports it as valid. The double
                            // is cast to int, which drops the fraction, so 2.7 is stored as 2. The
                            // pad is destroyed whether or not the value was valid.
                            _numericPad.onSaveNumericPad = delegate(syvelinIGui3dEveNumericPadProController senders)
                            {
                                bool valid = false;
                                double newValue = senders.GetValue(out valid);

                                if(valid) {
                                    PlayerPrefs.SetInt("idleTimeValue", (int)newValue);
                                }

                                UnityEngine.GameObject.Destroy(senders.item.gameObject);
                                _numericPad = null;
                            };

                            _numericPad.Update();

                            // The pad is created without a size. This layout pass gives it the
                            // full camera view at depth -1.
                            update_presentation();
                        };
                        break;
                    }

                // Asks for confirmation before quitting. Handlers are attached only if the message
                // box returned both an Ok and a Cancel button; otherwise clicking the row has no
                // further effect.
                case EEditLoginRow.ForceExit:
                    {
                        row.text.text = msUtility.Translate("Quit");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.setComponentIcon(IconModel.QuitIcon, 0.75f);

                        row.flag = false;
                        row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                        {
                            Dictionary<msUtility.EMessaggeBoxButtonType, syvelinIGui3dButtonProController> items = msUtility.showGfxMessage ("Sure ?", msUtility.EMessaggeBoxLogType.Alert, new String[]{"Yes", "No" }, TextAlignment.Center, true);
                            if (items != null && items.ContainsKey (msUtility.EMessaggeBoxButtonType.Ok) && items.ContainsKey (msUtility.EMessaggeBoxButtonType.Cancel)) {
                                items [msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate(syvelinIGui3dButtonProController a) {
                                    msUtility.CloseMessageBox ();
                                    Application.Quit ();
                                };
                                items [msUtility.EMessaggeBoxButtonType.Cancel].onClickedCallback += delegate(syvelinIGui3dButtonProController a) {
                                    msUtility.CloseMessageBox ();
                                };
                            }
                        };

                        break;
                    }

                // After confirmation it switches the stored "AppVisualStyle" between Normal and
                // Dashboard and quits. The comparison ignores case, and any other stored value is
                // left unchanged. A missing key reads as Normal, so the first switch stores
                // Dashboard.
                case EEditLoginRow.MultiEVE:
                    {
                        row.text.text = msUtility.Translate("Normal View");
                        row.isTextEditable = false;
                        row.isPassword = false;

                        row.setComponentIcon(IconModel.RepeatIcon, 0.75f);

                        row.flag = false;
                        row.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
                        {
                            Dictionary<msUtility.EMessaggeBoxButtonType, syvelinIGui3dButtonProController> items = msUtility.showGfxMessage ("Sure ?", msUtility.EMessaggeBoxLogType.Alert, new String[]{"Yes", "No" }, TextAlignment.Center, true);
                            if (items != null && items.ContainsKey (msUtility.EMessaggeBoxButtonType.Ok) && items.ContainsKey (msUtility.EMessaggeBoxButtonType.Cancel)) {
                                items [msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate(syvelinIGui3dButtonProController a) {
                                    var current = PlayerPrefs.GetString("AppVisualStyle", AppVisualStyle.Normal.ToString());
                                    switch(current.ToLower()) {
                                        case "normal":
                                            PlayerPrefs.SetString("AppVisualStyle", "Dashboard");
                                            break;
                                        case "dashboard":
                                            PlayerPrefs.SetString("AppVisualStyle", "Normal");
                                            break;
                                    }

                                    msUtility.CloseMessageBox ();
                                    Application.Quit ();
                                };
                                items [msUtility.EMessaggeBoxButtonType.Cancel].onClickedCallback += delegate(syvelinIGui3dButtonProController a) {
                                    msUtility.CloseMessageBox ();
                                };
                            }
                        };

                        break;
                    }
            
                case EEditLoginRow.DeleteLogin: //not used
                    break;
                case EEditLoginRow.AutoSearch: //not used
                    break;
                case EEditLoginRow.Unknown: //not used
                    break;
            }

            // The row is finished and added, then the popup's list and container are refreshed so
            // the next row lands below it.
            row.text.Update();
            row.Update();
            editLogin.AddEditRow(row);
            editLogin.list.Reorder(false);
            editLogin.list.Update();
            editLogin.Update();
        }

        popUpEdit.list.AddItem(editLogin, null);
        popUpEdit.list.Reorder(false);
        popUpEdit.list.Update();
        popUpEdit.Update();
        Gui.System.ShowLayerPopUp(popUpEdit);

        // A relayout so the new popup and the dashboard behind it match the current screen.
        update_presentation();
    }

    #endregion

    /// <summary>
    /// Creates one login row in the given skin style, fills it with the account data and appends it
    /// to the list. The list keeps insertion order, so rows follow the store's order. Its events
    /// tie it to the rest of the dashboard: expanding it hides the others, the favourite toggle is
    /// saved at once, edit reopens the editor in edit mode, and login is forwarded to
    /// onConnectLoginCallback.
    /// </summary>
    public syvelinIGui3dEveLoginRowProController addLogin(string name, string ip, string username, string password, Texture2D image, Color32 nameColor, Color32 imageColor, bool isFavourite)
    {
        syvelinIGui3dEveLoginRowProController login = msFactory.CreateLoginItem(name);
        login.rowStyle = syvelin.Unity.Gui.System.skin.loginStyle;
        login.setData(name, ip, username, password, image, nameColor, imageColor, isFavourite);
        _list.AddItem(login, null);
        _list.Update();
        // Only one row can be expanded at a time: when one row starts its show animation, every
        // other row (by ID) is hidden.
        login.onShowAnimation += delegate(syvelinIGui3dEveLoginRowProController sender) {

            foreach(syvelinIGui3dEveLoginRowProController l in _list.children){
                if(login.ID != l.ID) {
                    l.Hide();
                }
            }
        };
        // The favourite flag is written to storage right away under the row's ID, without waiting
        // for a popup to close.
        login.onFavoriteClick += delegate(syvelinIGui3dEveLoginRowProController sender, bool value)
        {
            //Resave the values
            accounts.SetFavoriteStorage(sender.ID, value);
            
        };
       
        login.onEditClicked += delegate(syvelinIGui3dEveLoginRowProController sender)
        {
            createEditLogin("Edit ", sender.data, true);
        };
        login.onLogin += delegate(syvelinIGui3dEveLoginRowProController sender)
        {
            if (_onConnectLoginCallback != null) _onConnectLoginCallback(this, sender.data);
        };
        return login;
    }

    /// <summary>
    /// Rebuilds the list from the persisted accounts: it removes all rows, reloads storage, adds
    /// one row per account, then lays out. A stored image is turned into a texture only when its
    /// byte array is non-empty; otherwise the row has no picture. The stored colorName becomes the
    /// text color and color the image color.
    /// </summary>
    private void LoadAccountList(bool firstLoad)
    {
        _list.RemoveAllItems(true);

        accounts.LoadStorage();

        foreach (syvelin.syvelinIAccount account in accounts.allAccounts)
        {
            if (account.image != null && account.image.Length > 0)
            {
                addLogin(account.name, account.host, account.user, account.password, syvelinResourcesBuilder.BuildTexture2D(account.image), syvelinMathUtility.ColorFromHex(account.colorName), syvelinMathUtility.ColorFromHex(account.color), account.isFavorite);
            }
            else
            {
                addLogin(account.name, account.host, account.user, account.password, null, syvelinMathUtility.ColorFromHex(account.colorName), syvelinMathUtility.ColorFromHex(account.color), account.isFavorite);
            }
        }

        // force a resize update
        update_presentation();
    }


    /// <summary>
    /// Does nothing unless the debug overlay exists. With effects on, it takes the blurred-scene
    /// render texture and moves the overlay, its texts and the shared cursor onto the layer the
    /// system returns, so the overlay shows the blurred scene behind it. With effects off it uses a
    /// black panel at 0.2 transparency instead.
    /// </summary>
    private void setBlur()
    {
        if (_debugButton != null)
        {
            if (msUtility.useFX)
            {
                int index;
                RenderTexture text;
                Vector2 textureOffset, textureSize;

                if (syvelin.Unity.Gui.System.GetBluredTextureSetting(_debugButton, out index, out text, out textureOffset, out textureSize))
                {
                    _debugButton.item.layer = index;
                    _debugIpValue.item.layer = index;
                    _debugCustomFilePath.item.layer = index;
                    syvelin.Unity.Gui.System.sharedCursor.item.layer = index;

                    _debugButton.item.mesh.textureRender = text;
                    _debugButton.item.mesh.textureOffset = textureOffset;
                    _debugButton.item.mesh.textureSize = textureSize;
                }
                _debugButton.item.mesh.color = Color.white;
                _debugButton.text.color = syvelin.Unity.Gui.System.skin.textColor;
                _debugButton.text.Update();
            }
            else
            {
                _debugButton.item.mesh.color = Color.black;
                _debugButton.item.transparency = 0.2f;
                _debugButton.text.Update();
            }
        }
    }

    /// <summary>
    /// Destroys the idle-time numeric pad and the pin popup if either is open and clears their
    /// fields, without raising their close or save handlers. It does nothing for a popup that is
    /// already null.
    /// </summary>
    public void ClosePinPopUp()
    {
        if(_numericPad != null) {
            GameObject.Destroy(_numericPad.item.gameObject);
            _numericPad = null;
        }

        if (popUpPin != null) {
            UnityEngine.GameObject.Destroy (popUpPin.item.gameObject);
            popUpPin = null;
        }
    }
}
