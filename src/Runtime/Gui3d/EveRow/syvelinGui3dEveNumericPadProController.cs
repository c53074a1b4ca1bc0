/*
 * Keeps the typed number as a string in _value, which the pad's digit, point and delete keys edit
 * and update_display shows. SetText replaces it from a double, and GetValue parses it back.
 * Parsing happens only in GetValue, so partial input such as "." or "12." stays in _value until
 * then. Ok and Cancel only raise onSaveNumericPad and onCloseNumericPad; the handler reads the
 * number through GetValue. Layout comes from update_presentation on size changes and on Update.
 */
using System.Globalization;
using UnityEngine;

// The number entry of the Eve rows: the value typed so far over a numeric pad (its left key is
// the decimal point, its right key deletes the last character), then Cancel and Ok.
public class syvelinGui3dEveNumericPadProController : syvelinIGui3dEveNumericPadProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    private syvelinIGui3dTextProController _display;
    private syvelinIGui3dNumericPadProController _pad;
    private syvelinIGui3dButtonProController _cancel;
    private syvelinIGui3dButtonProController _ok;
    /// <summary>
    /// Starts empty; GetValue on an empty string reports isValid false and returns 0.
    /// </summary>
    private string _value = string.Empty;

    private syvelinGui3dEveNumericPadProEvent _onSaveNumericPad;
    private syvelinGui3dEveNumericPadProEvent _onCloseNumericPad;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    public syvelinGui3dEveNumericPadProEvent onSaveNumericPad
    {
        get { return _onSaveNumericPad; }
        set { _onSaveNumericPad = value; }
    }

    public syvelinGui3dEveNumericPadProEvent onCloseNumericPad
    {
        get { return _onCloseNumericPad; }
        set { _onCloseNumericPad = value; }
    }

    public void SetText(double value)
    {
        // Invariant culture keeps "." as the decimal separator, matching the point key and the
        // parse in GetValue: 2.5 becomes "2.5".
        _value = value.ToString(CultureInfo.InvariantCulture);
        update_display();
    }

    public double GetValue(out bool isValid)
    {
        double value;
        // NumberStyles.Float accepts a sign, a decimal point and an exponent, but not thousands
        // separators.
        isValid = double.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        // A failed parse also returns 0, so callers must check isValid to tell it from a typed 0.
        return isValid ? value : 0;
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        _base.text.text = string.Empty;
        _base.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            _display.item.layer = _pad.item.layer = _cancel.item.layer = _ok.item.layer = oObj.layer;
        };

        _display = syvelin.Unity.Gui.System.CreateText();
        _display.item.name = "_display";
        _display.item.transform.parent = item.transform;
        _display.text.anchor = TextAnchor.MiddleCenter;

        _pad = syvelin.Unity.Gui.System.CreateNumbericPad();
        _pad.item.name = "_pad";
        _pad.item.transform.parent = item.transform;
        _pad.optionLeft.text.text = ".";
        _pad.optionRight.text.text = "<";
        _pad.onNumberCallback += (syvelinIGui3dNumericPadProController sender) =>
        {
            // Digits are appended: pressing 1 and then 2 gives "12".
            _value += sender.lastNumber.ToString();
            update_display();
        };
        _pad.optionLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Only one point is allowed: pressing the point key on "1.5" leaves "1.5".
            if (!_value.Contains("."))
                _value += ".";
            update_display();
        };
        _pad.optionRight.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Deleting on an empty value does nothing.
            if (_value.Length > 0)
                _value = _value.Substring(0, _value.Length - 1);
            update_display();
        };

        _cancel = syvelin.Unity.Gui.System.CreateButton();
        _cancel.item.name = "_cancel";
        _cancel.item.transform.parent = item.transform;
        _cancel.text.text = msUtility.Translate("Cancel");
        _cancel.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onCloseNumericPad != null)
                _onCloseNumericPad(this);
        };

        _ok = syvelin.Unity.Gui.System.CreateButton();
        _ok.item.name = "_ok";
        _ok.item.transform.parent = item.transform;
        _ok.text.text = msUtility.Translate("Ok");
        _ok.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onSaveNumericPad != null)
                _onSaveNumericPad(this);
        };
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void update_display()
    {
        _display.text.text = _value;
        _display.Update();
    }

    // the display on top, the pad in the middle, Cancel and Ok at the bottom
    private void update_presentation()
    {
        float row = msUtility.CalculateHeightRow();
        Vector3 size = item.size;
        _display.item.size = new Vector3(size.x, row, 0);
        _display.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        _display.text.fontSize = row * 0.5f;
        _display.Update();
        // The pad takes the height left after two rows, but at least one row: height 5 with row 1
        // gives 3, and height 1.5 gives 1.
        _pad.item.size = new Vector3(size.x, Mathf.Max(row, size.y - row * 2f), 0);
        _pad.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        _pad.Update();
        // Cancel and Ok share the bottom row, each half the width.
        _cancel.item.size = _ok.item.size = new Vector3(size.x / 2f, row, 0);
        // The bottom row starts one row above the bottom: height 5 with row 1 puts both buttons at
        // y -4.
        _cancel.item.transform.localPosition = new Vector3(0, -(size.y - row), -0.001f);
        _ok.item.transform.localPosition = new Vector3(size.x / 2f, -(size.y - row), -0.001f);
        _cancel.Update();
        _ok.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
