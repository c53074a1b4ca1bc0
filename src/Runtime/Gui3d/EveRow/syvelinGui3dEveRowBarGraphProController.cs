/*
 * Shows a numeric value as a bar graph with its text, built on the icon row. onAwake adds the
 * graph and the text as children after the base has created the component. update_presentation
 * then hides the inherited component and lays out the graph and text, side by side in row style
 * and stacked otherwise. min, max and value pass straight through to the bar graph, so they need
 * onAwake to have run first.
 */
using UnityEngine;

// The bar-graph row: the framework's bar graph ("_barGraph") lit by the value between min and max,
// and the value's text ("_textValue").
public class syvelinGui3dEveRowBarGraphProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowBarGraphProController
{
    private syvelinIGui3dBarGraphProController _barGraph;
    private syvelinIGui3dTextProController _textValue;

    public bool isHide { get { return IsHide; } set { IsHide = value; } }
    public bool isDisable { get { return IsDisable; } set { IsDisable = value; } }
    public float min { get { return _barGraph.min; } set { _barGraph.min = value; } }
    public float max { get { return _barGraph.max; } set { _barGraph.max = value; } }
    public float value { get { return _barGraph.value; } set { _barGraph.value = value; } }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _barGraph = AddChild(syvelin.Unity.Gui.System.CreateBarGraph(), "_barGraph");
        _barGraph.item.mesh.color = Color.clear;
        // A tap on the graph does something only in timer mode, where it raises the row's
        // component callback; otherwise it is ignored here.
        _barGraph.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (_isTimerMode)
                raiseClickComponent();
        };
        _textValue = AddChild(syvelin.Unity.Gui.System.CreateText(), "_textValue");
        _textValue.item.mesh.color = Color.clear;
        _textValue.item.isInteractive = false;
        _textValue.text.anchor = TextAnchor.MiddleRight;
        _textValue.text.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
        update_presentation();
    }

    public void SetTextValue(string value)
    {
        _textValue.text.text = value;
        _textValue.text.Update();
    }

    // the bars, their shape and direction, and the colour ramp from low to high
    public void SetMeshBarGraph(EBarGraphVisual eVisual, EBarGraphOrientation eOrientation, int bars, Color32 lowColor, Color32 midLowColor, Color32 midHighColor, Color32 highColor)
    {
        _barGraph.meshBarGraph.Rebuild(bars, eVisual, eOrientation);
        // Four colour stops at 0, 0.33, 0.66 and 1 of the range, so lowColor marks the bottom of
        // the graph and highColor the top.
        _barGraph.meshBarGraph.SetColors(new Color[] { lowColor, midLowColor, midHighColor, highColor }, new float[] { 0f, 0.33f, 0.66f, 1f }, false);
        _barGraph.Update();
    }

    protected override void update_presentation()
    {
        // base.onAwake already calls this override before the children exist; checking _textValue,
        // the last one created, skips that early call.
        if (_textValue == null)
            return;
        base.update_presentation();
        // The base places the inherited icon component and then it is switched off, so this row
        // shows only the graph and the text.
        _component.item.isActive = false;
        float h = _baseItem.item.size.y;
        bool row = _baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        _barGraph.item.isActive = _textValue.item.isActive = !_isHide;
        // Row style, e.g. a 300 by 60 row: graph 100 by 36 at x 100, y -12 (middle third), and
        // text 88 wide at x 200 (right third) with font size 18. Other styles stretch the graph
        // across 80% of the width and put the text in a strip under it.
        _barGraph.item.size = row ? new Vector3(_baseItem.item.size.x / 3f, h * 0.6f) : new Vector3(_baseItem.item.size.x * 0.8f, h * 0.5f);
        _barGraph.item.transform.localPosition = row ? new Vector3(_baseItem.item.size.x / 3f, -h * 0.2f, zHeight) : new Vector3(_baseItem.item.size.x * 0.1f, -h * 0.1f, zHeight);
        _barGraph.Update();
        _textValue.item.size = row ? new Vector3(_baseItem.item.size.x / 3f - h * 0.2f, h) : new Vector3(_baseItem.item.size.x, h * 0.4f);
        _textValue.item.transform.localPosition = row ? new Vector3(_baseItem.item.size.x * 2f / 3f, 0, zHeight) : new Vector3(0, -h * 0.6f, zHeight);
        _textValue.text.fontSize = h * 0.3f;
        _textValue.text.Update();
    }
}
