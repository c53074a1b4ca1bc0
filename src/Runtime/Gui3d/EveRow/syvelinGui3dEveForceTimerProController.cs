/*
 * Builds a panel with a title bar on top and a vertical scrolling list beneath it, both created in
 * onAwake as children of the controller's own item. addEvent makes a row stamped with the current
 * minute, adds it to the list and hooks the row's delete to its removal. Every change to the list,
 * size, screen or layer, and the public Update, goes through update_presentation, which lays out
 * the title bar and each row again. The back and add buttons only forward to onBackCallback and
 * onAddCallback; the add button does not call addEvent itself. GetData reads the rows back in list
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The force-timer panel: a title bar (back, add) and the list of the force-timer rows. A new row
// starts now and ends an hour later; its delete button takes it out of the list. GetData gives
// each row's start, end and value.
public class syvelinGui3dEveForceTimerProController : syvelinIGui3dEveForceTimerProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    /// <summary>
    /// Both are null until onAwake creates them, and update_presentation checks _list to skip
    /// layout before then.
    /// </summary>
    private syvelinIGui3dTitleBarProController _titleBar;
    private syvelinIGui3dListProController _list;
    /// <summary>
    /// Set to -0.001 at the end of onAwake; zHeight adds it to the base height, and the title bar
    /// and list are placed at this z.
    /// </summary>
    private float _zHeight;

    private syvelinGui3dEveForceTimerProEvent _onBackCallback;
    private syvelinGui3dEveForceTimerProEvent _onAddCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item
    {
        get { return _base.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _base.text; }
    }

    public float zHeight
    {
        get { return _base.zHeight + _zHeight; }
    }

    public string label
    {
        get { return _titleBar.label; }
        // Refreshes the title bar at once, so the new label shows without waiting for Update.
        set { _titleBar.label = value; _titleBar.Update(); }
    }

    public syvelinGui3dEveForceTimerProEvent onBackCallback
    {
        get { return _onBackCallback; }
        set { _onBackCallback = value; }
    }

    public syvelinGui3dEveForceTimerProEvent onAddCallback
    {
        get { return _onAddCallback; }
        set { _onAddCallback = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        // These handlers are added before the title bar and list exist; the guard in
        // update_presentation keeps early size or screen events harmless.
        item.onScreenChangedCallback += (float w, float h) => { update_presentation(); };
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            _titleBar.item.layer = _list.item.layer = oObj.layer;
            foreach (syvelinIGui3dBaseController child in _list.children)
                child.item.layer = oObj.layer;
        };
        item.onTransparencyCallback += (float transparency) => { _titleBar.item.transparency = _list.item.transparency = transparency; };
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
        item.mesh.texture = null;

        // TITLE BAR: back and add
        //
        _titleBar = syvelin.Unity.Gui.System.CreateTitleBar();
        _titleBar.item.name = "_titleBar";
        _titleBar.item.transform.parent = item.transform;
        _titleBar.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        set_icon(_titleBar.buttonLeft, "arrow_left");
        set_icon(_titleBar.buttonRight, "add");
        _titleBar.buttonLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // With no handler set, the click is ignored.
            if (_onBackCallback != null)
                _onBackCallback(this);
        };
        _titleBar.buttonRight.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onAddCallback != null)
                _onAddCallback(this);
        };

        _list = syvelin.Unity.Gui.System.CreateList();
        _list.item.name = "_list";
        _list.item.transform.parent = item.transform;
        _list.item.mesh.texture = null;
        _list.item.mesh.color = Color.clear;
        // A vertical list that scrolls, so rows beyond the panel's height can still be reached.
        _list.horizontal = false;
        _list.scrollable = true;

        _zHeight = -0.001f;
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public syvelinIGui3dEveRowForceTimerProController addEvent(EForceTimerRowStyle style)
    {
        // Each row is a new GameObject carrying the generic component, and the panel keeps only
        // its controller.
        syvelinIGui3dEveRowForceTimerProController row = new GameObject("_forceTimerRow").AddComponent<syvelinGui3dPro<syvelinGui3dEveRowForceTimerProController>>().syvelinController;
        DateTime now = DateTime.Now;
        // Seconds and smaller parts are dropped: at 14:37:52 the row starts at 14:37:00, and a
        // non-StartDate row ends at 15:37:00.
        row.startDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
        if (style != EForceTimerRowStyle.StartDate)   // a StartDate row shows no end: it keeps DateTime.MaxValue
            row.endDateTime = row.startDateTime.AddHours(1);
        row.uiStyle = style;
        // The handler captures this panel, so a deleted row leaves this list and the remaining
        // rows are laid out again.
        row.onDeleteCallback += (syvelinIGui3dEveRowForceTimerProController sender) =>
        {
            _list.RemoveItem(sender);
            update_presentation();
        };
        // The row is added before update_presentation so that it is sized with the others.
        _list.AddItem(row);
        update_presentation();
        return row;
    }

    public void removeAllItemToList()
    {
        _list.RemoveAllItems(true);
        update_presentation();
    }

    public List<ForceTimerModel> GetData()
    {
        List<ForceTimerModel> data = new List<ForceTimerModel>();
        // Only children that are force-timer rows are reported; the as-cast gives null for
        // anything else, and that child is skipped.
        foreach (syvelinIGui3dBaseController child in _list.children)
        {
            syvelinIGui3dEveRowForceTimerProController row = child as syvelinIGui3dEveRowForceTimerProController;
            if (row != null)
                data.Add(new ForceTimerModel(row.startDateTime, row.endDateTime, row.componentValue));
        }
        return data;
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void set_icon(syvelinIGui3dButtonProController button, string icon)
    {
        // The icon rectangle's x and y are used as the texture size and z and w as the texture
        // offset.
        Vector4 rt = syvelin.Unity.Gui.System.skin.icons.Get(icon);
        button.item.isActive = true;
        // Toggle is turned off so the back and add buttons act as plain clicks.
        button.toggle = false;
        button.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        button.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        button.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        button.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
    }

    // the title bar, then the list of rows (two lines each: start and end)
    private void update_presentation()
    {
        // Guards calls made before onAwake has built the list.
        if (_list == null)
            return;
        // Layout example: with a panel height of 5 and heightRow 1, the title bar takes y 0 to -1,
        // the list is 4 high starting at -1, and each row is 2 high.
        float heightRow = msUtility.CalculateHeightRow(0);
        Vector3 size = item.size;

        _titleBar.item.size = new Vector3(size.x, heightRow);
        _titleBar.item.transform.localPosition = new Vector3(0, 0, _zHeight);
        _titleBar.Update();

        // Mathf.Max keeps the list height from going negative when the panel is shorter than one
        // row: height 0.5 with heightRow 0.8 gives 0.
        _list.item.size = new Vector3(size.x, Mathf.Max(0, size.y - heightRow));
        _list.item.transform.localPosition = new Vector3(0, -heightRow, _zHeight);
        foreach (syvelinIGui3dBaseController child in _list.children)
            child.item.size = new Vector3(size.x, heightRow * 2f);
        // Reorder runs after the rows are resized so their positions use the new heights.
        _list.Reorder();
        _list.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
