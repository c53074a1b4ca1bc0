/*
 * Lays out a device drop-down above two horizontal button lists, navigation keys over keypad keys,
 * each taking half of the height that is left. SetData fills the drop-down from the model and
 * selects its first entry. A device change, from the drop-down or from selectedDevice, rebuilds
 * both lists through fill_keys. Each key button captures its index and which list it is in.
 * onAwake must run before SetData, because it creates the three children.
 */
using System.Collections.Generic;
using UnityEngine;

// The remote control panel of a RemoteControl node: a drop-down of its multimedia devices and,
// for the device chosen, its navigation pad (up, down, left, right, OK, F1-F4, presets 1-6, in the
// order of the NavigationPad node's keys) and its keypad; a tap on a key raises its index.
public class syvelinGui3dEveRemoteControlProController : syvelinGui3dBaseProController, syvelinIGui3dEveRemoteControlProController
{
    // PRIVATE MEMBERS
    //
    private static readonly string[] _padNames = { "Up", "Down", "Left", "Right", "OK", "F1", "F2", "F3", "F4", "1", "2", "3", "4", "5", "6" };

    private syvelinIGui3dDropDownProController _devices;
    private syvelinIGui3dListProController _navigationPad;
    private syvelinIGui3dListProController _keyPad;
    /// <summary>
    /// The last model given to SetData; null means no devices and empty pads.
    /// </summary>
    private RemoteControllerModel _model;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinGui3dEveRemoteControlProKeyEvent onNavigationPadClick { get; set; }
    public syvelinGui3dEveRemoteControlProKeyEvent onKeyPadClick { get; set; }

    public int selectedDevice
    {
        get { return _devices.selectedItem; }
        // Setting the index rebuilds the keys directly, without relying on the drop-down's change
        // callback.
        set { _devices.selectedItem = value; fill_keys(); }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        // Re-lays out on resize; update_presentation returns without effect until _keyPad exists.
        _item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };

        _devices = syvelin.Unity.Gui.System.CreateDropDown();
        _devices.item.name = "_devices";
        _devices.item.transform.parent = _item.transform;
        _devices.onSelectionChangedCallback += (syvelinIGui3dDropDownProController sender) => { fill_keys(); };

        _navigationPad = syvelin.Unity.Gui.System.CreateList();
        _navigationPad.item.name = "_navigationPad";
        _navigationPad.item.transform.parent = _item.transform;
        _navigationPad.horizontal = true;

        _keyPad = syvelin.Unity.Gui.System.CreateList();
        _keyPad.item.name = "_keyPad";
        _keyPad.item.transform.parent = _item.transform;
        _keyPad.horizontal = true;
        update_presentation();
    }

    public override void Update()
    {
        update_presentation();
        base.Update();
    }

    public void SetData(RemoteControllerModel model)
    {
        _model = model;
        // The drop-down is cleared before refilling, so repeated SetData calls do not stack up
        // devices.
        _devices.ClearAllItems();
        if (_model != null)
            foreach (MultimediaDeviceModel device in _model.multimediaDevices)
                _devices.AddItem(device.Title, device.Icon != null ? device.Icon.IconTextureColor : Color.white, device.Icon != null ? device.Icon.Icon : null);
        // Selects entry 0 even when there are no devices; fill_keys then finds it out of range and
        // leaves the pads empty.
        _devices.selectedItem = 0;
        fill_keys();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    private void fill_keys()
    {
        // Both pads are emptied first, so every call rebuilds them from scratch.
        _navigationPad.RemoveAllItems(true);
        _keyPad.RemoveAllItems(true);
        int index = _devices.selectedItem;
        // No model, or an index outside the device list, leaves both pads empty; for example, -1
        // or 3 with three devices.
        if (_model == null || index < 0 || index >= _model.multimediaDevices.Count)
        {
            update_presentation();
            return;
        }
        MultimediaDeviceModel device = _model.multimediaDevices[index];
        NavigationPadModel pad = device.Navigator;
        if (pad != null)
        {
            // Missing keys are skipped but keep their slot index, so a pad with only Ok and F1
            // raises 4 and 5, not 0 and 1.
            IconModel[] keys = { pad.Up, pad.Down, pad.Left, pad.Right, pad.Ok, pad.F1, pad.F2, pad.F3, pad.F4, pad.Preset1, pad.Preset2, pad.Preset3, pad.Preset4, pad.Preset5, pad.Preset6 };
            for (int i = 0; i < keys.Length; i++)
                if (keys[i] != null)
                    add_key(_navigationPad, "_pad" + _padNames[i], keys[i], _padNames[i], i, true);
        }
        if (device.KeyPad != null)
            for (int i = 0; i < device.KeyPad.Keys.Count; i++)
                add_key(_keyPad, "_key" + i, device.KeyPad.Keys[i], (i + 1).ToString(), i, false);
        update_presentation();
    }

    private void add_key(syvelinIGui3dListProController list, string name, IconModel icon, string label, int index, bool navigation)
    {
        syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
        b.item.name = name;
        b.item.transform.parent = list.item.transform;
        b.item.mesh.texture = icon.Icon;
        b.item.mesh.textureSize = icon.IconTextureSize;
        b.item.mesh.textureOffset = icon.IconTextureOffset;
        b.item.mesh.color = icon.IconTextureColor;
        // The icon's own text is used first; the default label applies only when that text is null
        // or empty.
        b.text.text = string.IsNullOrEmpty(icon.Text) ? label : icon.Text;
        b.Update();
        b.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // The handler is read at click time, so one assigned after the buttons were built
            // still fires.
            syvelinGui3dEveRemoteControlProKeyEvent e = navigation ? onNavigationPadClick : onKeyPadClick;
            if (e != null)
                e(this, index);
        };
        list.AddItem(b);
    }

    private void update_presentation()
    {
        if (_keyPad == null)
            return;
        Vector3 size = _item.size;
        float row = msUtility.CalculateHeightRow(0);
        _devices.item.size = new Vector3(size.x, row);
        _devices.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        _devices.Update();
        // The height under the drop-down row is split evenly; height 250 with row 50 gives two
        // 100-high pads, at y -50 and y -150, and the split is clamped at zero when the height is
        // under one row.
        float half = Mathf.Max(0, size.y - row) / 2f;
        _navigationPad.item.size = new Vector3(size.x, half);
        _navigationPad.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        _keyPad.item.size = new Vector3(size.x, half);
        _keyPad.item.transform.localPosition = new Vector3(0, -row - half, -0.001f);
        foreach (syvelinIGui3dListProController list in new[] { _navigationPad, _keyPad })
        {
            foreach (syvelinIGui3dBaseController c in list.children)
                c.item.size = new Vector3(row, row);
            list.Reorder();
        }
    }
}
