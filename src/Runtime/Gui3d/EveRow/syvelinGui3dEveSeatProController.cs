/*
 * Composes a plain row controller and adds a right-aligned text child, created in onAwake. The
 * hide and disable flags are stored here and also pushed to the inner row, while the timer-mode
 * flag is kept only here. Each setter runs update_presentation, which sizes the text to the right
 * half of the row, derives its transparency from the flags and then updates the text and the row.
 * In timer mode, a click on the row is raised again through onClickComponentCallback.
 */
using UnityEngine;

// The seat row of a Seat node: the row's label and, on its right, the seat's value (its name or id).
public class syvelinGui3dEveSeatProController : syvelinIGui3dEveSeatProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    /// <summary>
    /// Created in onAwake and null before that, which update_presentation checks for.
    /// </summary>
    private syvelinIGui3dTextProController _seatText;

    private bool _isHide;
    private bool _isDisable;
    private bool _isTimerMode;

    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }
    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    public float zHeight { get { return _baseItem.zHeight; } }
    public syvelinIGui3dTextProController seatText { get { return _seatText; } }

    public bool isArrowSubMenuVisible
    {
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        // Stored, passed to the inner row, then laid out again so the seat text's transparency
        // follows.
        set { _isHide = value; _baseItem.IsHide = value; update_presentation(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set { _isDisable = value; _baseItem.IsDisable = value; update_presentation(); }
    }

    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set { _isTimerMode = value; update_presentation(); }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public void SetText(string value)
    {
        _seatText.text.text = value;
        update_presentation();
    }

    public void Update()
    {
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);
        _baseItem.item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        _baseItem.item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { _seatText.item.layer = oObj.layer; };
        // A row click reaches onClickComponentCallback only in timer mode; otherwise this handler
        // does nothing.
        _baseItem.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData data) =>
        {
            if (_isTimerMode && _onClickComponentCallback != null)
                _onClickComponentCallback();
        };

        _seatText = syvelin.Unity.Gui.System.CreateText();
        _seatText.item.name = "_seatText";
        // A transparent background, so only the text shows over the row.
        _seatText.item.mesh.color = Color.clear;
        _seatText.text.color = syvelin.Unity.Gui.System.skin.textColor;
        _seatText.text.anchor = TextAnchor.MiddleRight;
        // Not interactive, so taps reach the row underneath it.
        _seatText.item.isInteractive = false;
        _seatText.item.transform.parent = _baseItem.item.transform;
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
        if (_seatText == null)
            return;
        Vector3 size = _baseItem.item.size;
        // The right half of the row: for a row 10 wide, the text is 5 wide and starts at x 5,
        // slightly offset in z.
        _seatText.item.size = new Vector3(size.x / 2f, size.y);
        _seatText.item.transform.localPosition = new Vector3(size.x / 2f, 0, -0.001f);
        // When hidden, transparency is 1. When disabled, it is (1 - row transparency) × (1 -
        // disableFactor), so a row at 0 with a factor of 0.4 gives 0.6. Otherwise it matches the
        // row.
        _seatText.item.transparency = _isHide ? 1f : _isDisable ? (1 - _baseItem.item.transparency) * (1f - syvelin.Unity.Gui.System.skin.disableFactor) : _baseItem.item.transparency;
        _seatText.Update();
        // The inner row is updated after the seat text.
        _baseItem.Update();
    }
}
