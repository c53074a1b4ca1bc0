/*
 * A notification panel built on a plain button that serves as a translucent backdrop, with a "Read
 * all" button above a vertical scrollable list. AddNotificationItem adds a row with the title and
 * text and an optional icon child; tapping the row removes it, and "Read all" empties the list.
 * Both paths re-run update_presentation and then raise onReadNotification. update_presentation
 * shows the panel only while the list has children, and it returns early until onAwake has created
 * the list.
 */
using UnityEngine;

// The notifications received, each with its icon, title and text; a tap on one
// reads it (removes it), "Read all" reads them all; each raises onReadNotification. The viewer
// shows only while it holds a notification.
public class syvelinGui3dNotificationViewerProController : syvelinIGui3dNotificationViewerProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    private syvelinIGui3dButtonProController _readAll;
    private syvelinIGui3dListProController _list;

    private syvelinGui3dNotificationViewerProEvent _onReadNotification;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    public syvelinGui3dNotificationViewerProEvent onReadNotification
    {
        get { return _onReadNotification; }
        set { _onReadNotification = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        text.text = string.Empty;
        item.mesh.texture = null;
        // Black at 60% alpha dims whatever lies behind the panel.
        item.mesh.color = new Color(0, 0, 0, 0.6f);
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            // Keeps the "Read all" button, the list and every current row on the panel's layer.
            _readAll.item.layer = _list.item.layer = oObj.layer;
            foreach (syvelinIGui3dBaseController child in _list.children)
                child.item.layer = oObj.layer;
        };

        _readAll = syvelinGui3dSystem.CreateButton();
        _readAll.item.name = "_readAll";
        _readAll.item.transform.parent = item.transform;
        _readAll.text.text = msUtility.Translate("Read all");
        _readAll.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            _list.RemoveAllItems(true);
            update_presentation();
            // The second argument is true for "Read all"; a single-row tap passes false.
            if (_onReadNotification != null)
                _onReadNotification(this, true);
        };

        _list = syvelinGui3dSystem.CreateList();
        _list.item.name = "_list";
        _list.item.transform.parent = item.transform;
        _list.item.mesh.texture = null;
        _list.item.mesh.color = Color.clear;
        _list.horizontal = false;
        _list.outline = false;
        _list.scrollable = true;
        // The panel starts hidden, and update_presentation activates it once a row exists.
        item.isActive = false;
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void AddNotificationItem(string title, string text, IconModel icon)
    {
        syvelinIGui3dButtonProController row = syvelinGui3dSystem.CreateButton();
        row.item.name = title;
        // The row takes the panel's layer here, because the layer callback only reaches rows
        // already in the list.
        row.item.layer = item.layer;
        row.text.text = title + "\n" + text;
        // The icon child is added only when there is a model with a texture; otherwise the row
        // shows just its text.
        if (icon != null && icon.Icon != null)
        {
            syvelinIGui3dButtonProController image = syvelinGui3dSystem.CreateButton();
            image.item.name = "_icon";
            image.item.transform.parent = row.item.transform;
            image.item.isInteractive = false;
            image.text.text = string.Empty;
            image.item.mesh.texture = icon.Icon;
            image.item.mesh.color = icon.IconTextureColor;
            image.item.mesh.textureSize = icon.IconTextureSize;
            image.item.mesh.textureOffset = icon.IconTextureOffset;
            // The icon is a square 1.5 row heights high, matching each row's height, placed at the
            // row's origin just in front of it.
            float iconSide = msUtility.CalculateHeightRow() * 1.5f;
            image.item.size = new Vector3(iconSide, iconSide, 0);
            image.item.transform.localPosition = new Vector3(0, 0, -0.001f);
            image.Update();
        }
        row.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // The row removes itself (sender); the relayout then hides the panel when that was the
            // last row.
            _list.RemoveItem(sender);
            update_presentation();
            if (_onReadNotification != null)
                _onReadNotification(this, false);
        };
        _list.AddItem(row);
        update_presentation();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // "Read all" on top, the notifications a row and a half high under it
    private void update_presentation()
    {
        if (_list == null)
            return;

        item.isActive = _list.children.Count > 0;
        float row = msUtility.CalculateHeightRow();
        Vector3 size = item.size;
        _readAll.item.size = new Vector3(size.x, row, 0);
        _readAll.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        _readAll.Update();
        // The list fills the height below "Read all", clamped at 0: a height of 10 with row 1
        // gives a list 9 high placed at y = -1.
        _list.item.size = new Vector3(size.x, Mathf.Max(0, size.y - row), 0);
        _list.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        foreach (syvelinIGui3dBaseController child in _list.children)
        {
            // Every row is resized here, 1.5 row heights tall with a font of 0.3 row heights,
            // before the list reorders and updates.
            child.item.size = new Vector3(size.x, row * 1.5f, 0);
            child.text.fontSize = row * 0.3f;
            child.Update();
        }
        _list.Reorder(false);
        _list.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
