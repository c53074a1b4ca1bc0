/*
 * Turns the icon row into a chooser: the framework drop-down holds the items and the selection.
 * This class lays the drop-down out, gates its interaction and forwards its selection event with
 * the row as sender. The inherited component is hidden. In row style the drop-down takes the
 * middle half and a non-interactive arrow marks the right end. In other styles, or with
 * useTimerUI, the drop-down fills the whole item and the arrow is hidden.
 */
using UnityEngine;

// The drop-down (combo) row: the framework's drop-down ("_dropDown") shows the selected item; a tap
// opens its items and a tap on one selects it and raises onSelectionChangedCallback.
public class syvelinGui3dEveRowDropDownProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowDropDownProController
{
    private syvelinIGui3dDropDownProController _dropDown;
    private syvelinIGui3dButtonProController _arrow;
    private bool _isReadOnly = false;
    private bool _arrowDisabled = false;

    public syvelinGui3dEveRowDropDownProEvent onSelectionChangedCallback { get; set; }
    /// <summary>
    /// When set, the row-style layout is not used and the drop-down fills the item as in the other
    /// styles; it is read only in update_presentation, so it takes effect at the next refresh.
    /// </summary>
    public bool useTimerUI { get; set; }

    public override bool isTimerMode
    {
        get { return _isTimerMode; }
        // Unlike the base setter this refreshes at once, because timer mode turns the drop-down's
        // interaction off.
        set { _isTimerMode = value; update_presentation(); }
    }

    public bool isReadOnly
    {
        get { return _isReadOnly; }
        set { _isReadOnly = value; update_presentation(); }
    }

    // only the items' text, not their icons
    public bool isOnlyText
    {
        get { return !_dropDown.keepIcon; }
        set { _dropDown.keepIcon = !value; }
    }

    public int selectedItem
    {
        get { return _dropDown.selectedItem; }
        set { _dropDown.selectedItem = value; }
    }

    public int countItems { get { return _dropDown.countItems; } }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _dropDown = AddChild(syvelin.Unity.Gui.System.CreateDropDown(), "_dropDown");
        _dropDown.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDropDownColor;
        _dropDown.onSelectionChangedCallback += (syvelinIGui3dDropDownProController sender) =>
        {
            if (onSelectionChangedCallback != null)
                onSelectionChangedCallback(this);
        };
        _arrow = CreateButton("_arrow");
        _arrow.item.isInteractive = false;
        _arrow.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        // The atlas entry is split as size in x, y and offset in z, w.
        Vector4 rt = syvelin.Unity.Gui.System.skin.icons.Get("arrow_right");
        _arrow.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        _arrow.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        _arrow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
        update_presentation();
    }

    public void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4))
    {
        _dropDown.AddItem(name, color, texture, textureTransform);
    }

    public syvelinGui3dDropDownProController.Item GetItem(int index)
    {
        return _dropDown.GetItem(index);
    }

    public void ClearAllItems()
    {
        _dropDown.ClearAllItems();
    }

    public void DisableDropDownArrow(bool value)
    {
        _arrowDisabled = value;
        update_presentation();
    }

    protected override void update_presentation()
    {
        // Checks _arrow, created last in onAwake, so the early call from base.onAwake, made before
        // the children exist, is skipped.
        if (_arrow == null)
            return;
        base.update_presentation();
        _component.item.isActive = false;
        float h = _baseItem.item.size.y;
        bool row = _baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle && !useTimerUI;
        _dropDown.item.isActive = !_isHide;
        _dropDown.item.size = row ? new Vector3(_baseItem.item.size.x / 2f, h * 0.8f) : _baseItem.item.size;
        // Example, 400 by 80 row: drop-down 200 by 64 at x 160, y -8, ending at x 360, where the
        // 40 by 40 arrow starts at y -20.
        _dropDown.item.transform.localPosition = row ? new Vector3(_baseItem.item.size.x / 2f - h * 0.5f, -h * 0.1f, zHeight) : new Vector3(0, 0, zHeight);
        // While DisableAllInteraction is on, the base has already made every child
        // non-interactive, so this leaves the drop-down alone; otherwise read-only, timer mode or
        // disable each switch it off.
        if (!_disableAllInteraction)
            _dropDown.item.isInteractive = !_isReadOnly && !_isTimerMode && !_isDisable;
        _dropDown.Update();
        _arrow.item.isActive = !_isHide && !_arrowDisabled && row;
        _arrow.item.size = new Vector3(h * 0.5f, h * 0.5f);
        _arrow.item.transform.localPosition = new Vector3(_baseItem.item.size.x - h * 0.5f, -h * 0.25f, zHeight);
        _arrow.item.mesh.Update();
    }
}
