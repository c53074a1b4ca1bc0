/*
 * Builds a PIN entry from a wrapped button controller plus two children parented under its item: a
 * masked text display and a numeric pad. onAwake must run first, because it creates both children
 * and wires the pad's callbacks. Those callbacks append a digit to _pin, drop the last digit, or
 * raise onSavePressed with this controller. Every edit rewrites the display from _pin, while
 * resizes and Update re-lay out the two children. item, text and zHeight are passed straight
 * through from the wrapped button.
 */
using UnityEngine;

// The PIN entry: a dot a digit typed over a numeric pad (its left key deletes the last digit,
// its right key saves); getPin gives the digits typed.
public class syvelinGui3dEvePinButtonMatrixProController : syvelinIGui3dEvePinButtonMatrixProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    /// <summary>
    /// Shows _pin with password set, so the digits appear masked; only update_display writes its
    /// text.
    /// </summary>
    private syvelinIGui3dTextProController _display;
    private syvelinIGui3dNumericPadProController _pad;
    /// <summary>
    /// Holds the digits typed so far, in order; it starts empty, so getPin returns an empty string
    /// before any key is pressed.
    /// </summary>
    private string _pin = string.Empty;

    /// <summary>
    /// With no handler set, the save key does nothing.
    /// </summary>
    private syvelinGui3dEvePinButtonMatrixProEvent _onSavePressed;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    public syvelinGui3dEvePinButtonMatrixProEvent onSavePressed
    {
        get { return _onSavePressed; }
        set { _onSavePressed = value; }
    }

    public string getPin()
    {
        return _pin;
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
        item.mesh.color = syvelinGui3dSystem.skin.eveBackgroundColorA;
        // Re-lays out on every resize; update_presentation returns at once until the pad exists.
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            // Keeps the display and the pad on the panel's layer, so they render together with it.
            _display.item.layer = _pad.item.layer = oObj.layer;
        };

        _display = syvelinGui3dSystem.CreateText();
        _display.item.name = "_display";
        _display.item.transform.parent = item.transform;
        _display.text.anchor = TextAnchor.MiddleCenter;
        _display.text.password = true;

        _pad = syvelinGui3dSystem.CreateNumbericPad();
        _pad.item.name = "_pad";
        _pad.item.transform.parent = item.transform;
        _pad.optionLeft.text.text = "<";
        _pad.optionRight.text.text = msUtility.Translate("Save");
        _pad.onNumberCallback += (syvelinIGui3dNumericPadProController sender) =>
        {
            // Appends the pad's last digit as text; typing 4 then 7 gives "47", and no length
            // limit is applied.
            _pin += sender.lastNumber.ToString();
            update_display();
        };
        _pad.optionLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Acts as backspace: "47" becomes "4", and an empty PIN stays empty and only the
            // display is refreshed.
            if (_pin.Length > 0)
                _pin = _pin.Substring(0, _pin.Length - 1);
            update_display();
        };
        _pad.optionRight.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onSavePressed != null)
                _onSavePressed(this);
        };
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void update_display()
    {
        _display.text.text = _pin;
        _display.Update();
    }

    // the digits typed on top, the pad under them
    private void update_presentation()
    {
        // Returns when called before onAwake has created the pad.
        if (_pad == null)
            return;

        float row = msUtility.CalculateHeightRow();
        Vector3 size = item.size;
        // The display takes the top row, across the full width.
        _display.item.size = new Vector3(size.x, row, 0);
        // Moves the child 0.001 along -z off the panel's plane, so the two do not share a depth.
        _display.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        // The font is half the row height.
        _display.text.fontSize = row * 0.5f;
        _display.Update();
        // The pad gets the height left under the display, but never less than one row: with row
        // 10, a height of 50 gives a 40-high pad at y -10, and a height of 15 still gives 10.
        _pad.item.size = new Vector3(size.x, Mathf.Max(row, size.y - row), 0);
        _pad.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        _pad.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
