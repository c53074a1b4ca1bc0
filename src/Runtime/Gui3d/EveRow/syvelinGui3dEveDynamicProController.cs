/*
 * The row wraps a base row and adds one drop-down, _list, over its right half. update_presentation
 * sizes the list, shows or hides it, decides whether it takes taps, and then refreshes the base
 * row. IsHide and IsDisable are copied to both the base row and the list. In timer mode the list
 * takes no input, and a tap on the row raises onClickComponentCallback instead. Nothing is laid
 * out until onAwake has created _list.
 */
using UnityEngine;

// The dynamic-list row of a Dynamic node: the row's label and, on its right, a drop-down of the
// items the node's list gives; the person's choice raises onSelectionChangedCallback.
public class syvelinGui3dEveDynamicProController : syvelinIGui3dEveDynamicProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    private syvelinIGui3dDropDownProController _list;

    private bool _isHide;
    private bool _isDisable;
    private bool _isTimerMode;

    private syvelinGui3dEveDynamicProEvent _onSelectionChangedCallback;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }
    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    /// <summary>
    /// Unlike the other rows, no extra offset is added; the list uses its own fixed -0.001.
    /// </summary>
    public float zHeight { get { return _baseItem.zHeight; } }

    public bool isArrowSubMenuVisible
    {
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        // Hides the base row and, through update_presentation, the list.
        set { _isHide = value; _baseItem.IsHide = value; update_presentation(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set { _isDisable = value; _baseItem.IsDisable = value; update_presentation(); }
    }

    // in the edit modes a tap on the row is the edit mode's, not the list's
    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set { _isTimerMode = value; update_presentation(); }
    }

    public int selectedItem
    {
        // Reads and writes the list directly, so it must only be used after onAwake.
        get { return _list.selectedItem; }
        set { _list.selectedItem = value; }
    }

    public syvelinGui3dEveDynamicProEvent onSelectionChangedCallback
    {
        get { return _onSelectionChangedCallback; }
        set { _onSelectionChangedCallback = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4))
    {
        // Only adds to the list; unlike ClearAllItems it does not call the list's Update.
        _list.AddItem(name, color, texture, textureTransform);
    }

    public void ClearAllItems()
    {
        _list.ClearAllItems();
        _list.Update();
    }

    public void Update()
    {
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);
        _baseItem.item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        _baseItem.item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { _list.item.layer = oObj.layer; };
        _baseItem.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData data) =>
        {
            // Row taps are raised only in timer mode; otherwise nothing here reacts to them.
            if (_isTimerMode && _onClickComponentCallback != null)
                _onClickComponentCallback();
        };

        _list = syvelin.Unity.Gui.System.CreateDropDown();
        _list.item.name = "_list";
        _list.item.transform.parent = _baseItem.item.transform;
        _list.onSelectionChangedCallback += (syvelinIGui3dDropDownProController sender) =>
        {
            if (_onSelectionChangedCallback != null)
                _onSelectionChangedCallback(this);
        };
        update_presentation();
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    private void update_presentation()
    {
        if (_list == null)
            return;
        Vector3 size = _baseItem.item.size;
        // Example: width 8 gives a list 4 wide at x 4.
        _list.item.size = new Vector3(size.x / 2f, size.y);
        _list.item.transform.localPosition = new Vector3(size.x / 2f, 0, -0.001f);
        _list.item.isActive = !_isHide;
        // Taps reach the list only when it is neither disabled nor in timer mode.
        _list.item.isInteractive = !_isDisable && !_isTimerMode;
        _list.Update();
        // The base row is refreshed after the list is placed.
        _baseItem.Update();
    }
}
