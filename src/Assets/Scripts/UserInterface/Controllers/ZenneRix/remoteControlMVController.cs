/*
 * Runs a remote-control row and the pop-up panel it opens. The constructor builds one list of pad
 * keys and one of keypad keys for each multimedia device, and subscribes to each key's value
 * changes. A tap opens a panel built from the node by CreateModel. Pad and keypad taps pick a key
 * by the selected device's index into those lists and press it through pressKey. When a key
 * changes locally, the new value is sent on through _eve; when a change comes from Eve, the
 * feedback bar is updated and, for switches, the panel is rebuilt. Destroy undoes every
 * subscription the constructor made.
 */
using System.Collections.Generic;
using UnityEngine;
using static syvelin.Eden.SceneGraph;

// The rest of remoteControlMVController: a tap on the row opens the remote panel with the node's
// multimedia devices, their navigation pad and keypad; a key tapped sets its node (pulse and scenario
// pressed and released, switch toggled), which goes to the server; the server's key changes show on the panel.
public partial class remoteControlMVController
{
    /// <summary>
    /// One array for each entry of _remoteNode.multimediaDevice, at the same index. Each holds the
    /// 15 pad keys in the fixed order Up, Down, Left, Right, Ok, F1–F4, Preset1–Preset6. That order
    /// is what a pad tap's index and CreateModel's p[0]..p[14] rely on. The array is empty when the
    /// device or its navigator is null, and its entries may be null.
    /// </summary>
    List<Base[]> _padKeys = new List<Base[]>();
    /// <summary>
    /// One list for each device at the same index as multimediaDevice, holding the keypad's
    /// non-null keys in keypad order. The list is empty when the device or its keypad is null, so
    /// keypad tap indices match this list rather than keyPad.Keys.
    /// </summary>
    List<List<Base>> _keyPadKeys = new List<List<Base>>();

    public remoteControlMVController(RemoteControl remoteNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowRemoteControlProController remoteRowGfx, syvelin.Unity.ResourcesManager m_resources, Icon popUpIcon, msSceneController msSceneController = null)
    {
        _remoteNode = remoteNode;
        _eve = eve;
        _remoteRowGfx = remoteRowGfx;
        _m_resources = m_resources;
        _msSceneController = msSceneController;
        tmpIcon = popUpIcon;

        // Applies the current mode at once, because the event that follows reports only later
        // changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;
        global::msSceneController.onReloadScene += onReloadScene;

        // When any of these is null, both key lists stay empty. Pad and keypad taps then find no
        // key, and allKeys yields nothing to subscribe.
        if (_remoteNode != null && _remoteRowGfx != null && _m_resources != null)
        {
            _remoteRowGfx.baseItemRow.boldText = _remoteNode.boldText;
            _remoteRowGfx.onRemoteControlPopUpClick += onRemoteControlPopUpClick;
            _remoteRowGfx.onClickComponentCallback += onBuildOptions;
            _remoteNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;

            // Adds an entry even for a null device, so indices stay aligned with multimediaDevice.
            // CreateModel reads _padKeys[i] and _keyPadKeys[i] with that same i.
            foreach (MultimediaDevice device in _remoteNode.multimediaDevice)
            {
                NavigationPad pad = device != null ? device.navigator : null;
                _padKeys.Add(pad == null ? new Base[0] : new Base[] { pad.Up, pad.Down, pad.Left, pad.Right, pad.Ok, pad.F1, pad.F2, pad.F3, pad.F4, pad.Preset1, pad.Preset2, pad.Preset3, pad.Preset4, pad.Preset5, pad.Preset6 });
                List<Base> keys = new List<Base>();
                if (device != null && device.keyPad != null)
                    keys.AddRange(device.keyPad.Keys.FindAll(k => k != null));
                _keyPadKeys.Add(keys);
            }
            // Subscribes only once both lists are complete. Destroy walks the same allKeys
            // sequence to unsubscribe.
            foreach (Base key in allKeys())
                key.onValueChangeCallback += onValueChangeCallback;

            _remoteNode.ComputeGuiBehaviour();
        }
    }

    public syvelinIGui3dBaseController baseGfx { get { return _remoteRowGfx; } }

    /// <summary>
    /// Gives "-1" when there is no node, which also holds after Destroy has cleared _remoteNode.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_remoteNode != null)
                return _remoteNode.reference;
            return "-1";
        }
    }

    public Base nodeBase { get { return _remoteNode; } }

    /// <summary>
    /// The static events would otherwise keep calling this instance after it is gone. Clearing _eve
    /// and _remoteRowGfx makes onValueChangeCallback return early from then on.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        global::msSceneController.onReloadScene -= onReloadScene;
        if (_remoteNode != null)
            _remoteNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        foreach (Base key in allKeys())
            key.onValueChangeCallback -= onValueChangeCallback;
        if (_popUpGfx != null)
            _popUpGfx.ClosePopUp();

        _eve = null;
        _remoteNode = null;
        _remoteRowGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_remoteRowGfx != null)
            _remoteRowGfx.Update();
    }

    /// <summary>
    /// Builds a new pop-up on every tap. The remote content takes the pop-up's size, less the
    /// height given by msUtility.CalculateHeightRow(0).
    /// </summary>
    void onRemoteControlPopUpClick(syvelinIGui3dEveRowRemoteControlProController sender)
    {
        _popUpGfx = msFactory.CreatePopUp();
        if (tmpIcon != null)
        {
            _popUpGfx.iconTexture = _m_resources.GetTexture2D(tmpIcon.srcId);
            // With enableColors the icon's Color32 is converted to a Color; without it the icon is
            // tinted plain white.
            _popUpGfx.iconColor = tmpIcon.enableColors ? (Color)new Color32(tmpIcon.color.r, tmpIcon.color.g, tmpIcon.color.b, tmpIcon.color.a) : Color.white;
            _popUpGfx.iconTextureOffset = new Vector2(tmpIcon.textureTransform.offset[0], tmpIcon.textureTransform.offset[1]);
            _popUpGfx.iconTextureSize = new Vector2(tmpIcon.textureTransform.size[0], tmpIcon.textureTransform.size[1]);
        }
        _popUpGfx.title = _remoteNode.name;

        _remotePopUpGfx = msFactory.CreateRemoteControl(_remoteNode.name + "_controller");
        _remotePopUpGfx.item.size = new Vector3(_popUpGfx.item.size.x, _popUpGfx.item.size.y - msUtility.CalculateHeightRow(0));
        _remotePopUpGfx.SetData(CreateModel());
        // selectedDevice is read at tap time, so switching device in the panel changes which list
        // is used. An index outside the list is ignored.
        _remotePopUpGfx.onNavigationPadClick += (syvelinIGui3dEveRemoteControlProController s, int index) => {
            int device = s.selectedDevice;
            if (device >= 0 && device < _padKeys.Count && index < _padKeys[device].Length)
                pressKey(_padKeys[device][index]);
        };
        _remotePopUpGfx.onKeyPadClick += (syvelinIGui3dEveRemoteControlProController s, int index) => {
            int device = s.selectedDevice;
            if (device >= 0 && device < _keyPadKeys.Count && index < _keyPadKeys[device].Count)
                pressKey(_keyPadKeys[device][index]);
        };

        _popUpGfx.list.AddItem(_remotePopUpGfx, null);
        syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);

        // Clearing both references on close stops onValueChangeCallback from rebuilding a closed
        // panel, and keeps Destroy and onReloadScene from closing it a second time.
        _popUpGfx.onClickBack = delegate (syvelinIGui3dEvePopUpProController s) { s.ClosePopUp(); };
        _popUpGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController s) {
            syvelin.Unity.Gui.System.HideLayerPopUp();
            _remotePopUpGfx = null;
            _popUpGfx = null;
        };
    }

    // the panel's devices, each with its pad keys (in the panel's order) and its keypad keys
    RemoteControllerModel CreateModel()
    {
        RemoteControllerModel model = new RemoteControllerModel();
        // Null devices are skipped and leave no entry in the panel. Non-null devices keep their
        // key lists from the same index i.
        for (int i = 0; i < _remoteNode.multimediaDevice.Count; i++)
        {
            MultimediaDevice device = _remoteNode.multimediaDevice[i];
            if (device == null)
                continue;
            Base[] p = _padKeys[i];
            NavigationPadModel pad = null;
            if (device.navigator != null)
            {
                pad = new NavigationPadModel();
                // p[0]..p[14] are Up through Preset6, in the order they were built. The navigator
                // node itself supplies the sixteenth icon.
                pad.Init(keyIcon(p[0]), keyIcon(p[1]), keyIcon(p[2]), keyIcon(p[3]), keyIcon(p[4]), keyIcon(p[5]), keyIcon(p[6]), keyIcon(p[7]), keyIcon(p[8]), keyIcon(p[9]), keyIcon(p[10]), keyIcon(p[11]), keyIcon(p[12]), keyIcon(p[13]), keyIcon(p[14]), keyIcon(device.navigator));
            }
            KeyPadModel keyPad = null;
            if (device.keyPad != null)
            {
                keyPad = new KeyPadModel(keyIcon(device.keyPad));
                foreach (Base key in _keyPadKeys[i])
                    keyPad.Keys.Add(keyIcon(key));
            }
            // An empty title falls back to the name: title "" with name "TV" shows "TV". With
            // hideIcon set, the device gets no icon.
            model.AddMultimediaDevice(new MultimediaDeviceModel(pad, keyPad, string.IsNullOrEmpty(device.title) ? device.name : device.title, device.hideIcon ? null : keyIcon(device), null));
        }
        return model;
    }

    /// <summary>
    /// Returns null for a null node. Only the node's first icon is used. Without icons the defaults
    /// are no texture, size (1,1,1), zero offset and white. The same texture, size, offset and
    /// colour are passed for both sets of Init arguments. For a Switch, switchValue is true only
    /// when value is 1.
    /// </summary>
    IconModel keyIcon(Base node)
    {
        if (node == null)
            return null;
        IconModel icon = new IconModel();
        Texture2D texture = null;
        Vector3 size = Vector3.one, offset = Vector3.zero;
        Color32 color = Color.white;
        if (node.icons.Count > 0)
        {
            Icon i = node.icons[0];
            texture = _m_resources.GetTexture2D(i.srcId);
            size = new Vector3(i.textureTransform.size[0], i.textureTransform.size[1]);
            offset = new Vector3(i.textureTransform.offset[0], i.textureTransform.offset[1]);
            if (i.enableColors)
                color = new Color32(i.color.r, i.color.g, i.color.b, i.color.a);
        }
        Switch s = node as Switch;
        icon.Init(texture, size, offset, color, texture, size, offset, color, node.name, isSwitch: s != null, switchValue: s != null && s.value == 1);
        return icon;
    }

    /// <summary>
    /// Resets CYMEBEXScreenDelayTimer first. Pulse and Scenario are set to 1 and then straight back
    /// to 0. A Switch toggles: 1 becomes 0, and any other value becomes 1, so 0 and 2 both become
    /// 1. Any other node type is ignored.
    /// </summary>
    void pressKey(Base key)
    {
        CYMEBEXScreenDelayTimer.Instance().Reset();
        if (key is Pulse)
        {
            (key as Pulse).SetValue(1);
            (key as Pulse).SetValue(0);
        }
        else if (key is Scenario)
        {
            (key as Scenario).SetValue(1);
            (key as Scenario).SetValue(0);
        }
        else if (key is Switch)
        {
            (key as Switch).SetValue((byte)((key as Switch).value == 1 ? 0 : 1));
        }
    }

    /// <summary>
    /// Lazy sequence. Null pad entries are filtered here; keypad lists already hold no nulls.
    /// </summary>
    IEnumerable<Base> allKeys()
    {
        foreach (Base[] keys in _padKeys)
            foreach (Base key in keys)
                if (key != null)
                    yield return key;
        foreach (List<Base> keys in _keyPadKeys)
            foreach (Base key in keys)
                yield return key;
    }

    /// <summary>
    /// A Model change, such as a pressKey call, is sent to the server through _eve, and the
    /// feedback bar is shown. An Eve change sets the bar from isWaitingResponse. Only switches
    /// rebuild the panel, since their icons carry their on/off state. The selected device is kept
    /// across SetData, so the user stays on the same device. Other EChanger values do nothing.
    /// </summary>
    void onValueChangeCallback(Base sender, EChanger eChanger)
    {
        if (_eve == null || _remoteRowGfx == null)
            return;

        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                _remoteRowGfx.baseItemRow.isFeedbackBarVisible = true;
                break;

            case EChanger.Eve:
                _remoteRowGfx.baseItemRow.isFeedbackBarVisible = sender.isWaitingResponse;
                if (_remotePopUpGfx != null && sender is Switch)
                {
                    int device = _remotePopUpGfx.selectedDevice;
                    _remotePopUpGfx.SetData(CreateModel());
                    _remotePopUpGfx.selectedDevice = device;
                }
                break;
        }
    }

    void onGuiBehaviourChangeCallback(Base sender)
    {
        // Mirrors the node's hidden and disabled state onto the row.
        _remoteRowGfx.isHide = sender.isHide;
        _remoteRowGfx.isDisable = sender.isDisable;
    }

    /// <summary>
    /// A reload closes any open panel, so it cannot keep acting on the old scene's keys.
    /// </summary>
    void onReloadScene()
    {
        if (_popUpGfx != null)
            _popUpGfx.ClosePopUp();
    }

    /// <summary>
    /// Info, Normal and Recording clear timer mode; the timer, edit, favourites and calendar modes
    /// set it. Any unlisted mode leaves it unchanged.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        if (_remoteRowGfx == null)
            return;
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                _remoteRowGfx.isTimerMode = false;
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                _remoteRowGfx.isTimerMode = true;
                break;
        }
    }

    /// <summary>
    /// Acts only in EditUI mode. Remove takes the node out of its parent, then refreshes the scene
    /// when a scene controller was given.
    /// </summary>
    void onBuildOptions()
    {
        if (msUtility.editMode != EEditMode.EditUI)
            return;
        editUIMVController controller = new editUIMVController(_remoteNode, _remoteRowGfx, true);
        controller.onRemoveClicked = delegate (editUIMVController sender) {
            _remoteNode.parent.RemoveChild(_remoteNode);
            if (_msSceneController != null)
                _msSceneController.RefreshCurrentNode();
        };
    }
}
