/*
 * Draws its background through a wrapped button controller and, in onAwake, creates one child
 * button for each entry of the static orientation table, parented to that background.
 * update_presentation stacks the buttons and colours the selected one; it runs on Update, on size
 * changes and after each selection. The selection lives only in _selected, which starts from
 * msScreen.Orientation. A tap only updates _selected and raises onChangeRotation.
 */
using UnityEngine;

// The screen-orientation picker: one row an orientation, the current one (msScreen.Orientation)
// selected; a tap on another selects it and raises onChangeRotation.
public class syvelinGui3dEveScreenOrientationSelectorProController : syvelinIGui3dEveScreenOrientationSelectorProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private static readonly EMsScreenOrientation[] orientations = { EMsScreenOrientation.Eve, EMsScreenOrientation.Portrait, EMsScreenOrientation.Landscape, EMsScreenOrientation.AutoRotation };
    /// <summary>
    /// Kept parallel to orientations: labels[i] is the text of button i, passed through
    /// msUtility.Translate.
    /// </summary>
    private static readonly string[] labels = { "Eve", "Portrait", "Landscape", "Auto rotation" };

    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    /// <summary>
    /// Sized from the orientation table and filled in onAwake; the entries stay null until then.
    /// </summary>
    private syvelinIGui3dButtonProController[] _buttons = new syvelinIGui3dButtonProController[orientations.Length];
    private EMsScreenOrientation _selected;

    private syvelinGui3dEveScreenOrientationSelectorProEvent _onChangeRotation;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    public syvelinGui3dEveScreenOrientationSelectorProEvent onChangeRotation
    {
        get { return _onChangeRotation; }
        set { _onChangeRotation = value; }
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
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            // Keeps every orientation button on the same layer as the background.
            foreach (syvelinIGui3dButtonProController b in _buttons)
                b.item.layer = oObj.layer;
        };
        // If the current orientation is not in the table, no row starts out selected.
        _selected = msScreen.Orientation;

        for (int i = 0; i < orientations.Length; i++)
        {
            // A copy made for each iteration, because the click closure captures this variable;
            // this way each button keeps its own orientation instead of sharing the loop counter.
            EMsScreenOrientation orientation = orientations[i];
            _buttons[i] = syvelinGui3dSystem.CreateButton();
            _buttons[i].item.name = "_" + orientation;
            _buttons[i].item.transform.parent = item.transform;
            _buttons[i].text.text = msUtility.Translate(labels[i]);
            _buttons[i].onClickedCallback += (syvelinIGui3dButtonProController sender) =>
            {
                // A tap on the row that is already selected raises nothing.
                if (_selected == orientation)
                    return;
                _selected = orientation;
                update_presentation();
                if (_onChangeRotation != null)
                    _onChangeRotation(this, orientation);
            };
        }
        update_presentation();
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // a row high each, one under the other
    private void update_presentation()
    {
        // The last button is created last in onAwake, so this skips layout while the array is
        // still being filled, for example when Update or a size change arrives before onAwake
        // finishes.
        if (_buttons[orientations.Length - 1] == null)
            return;

        float row = msUtility.CalculateHeightRow();
        for (int i = 0; i < orientations.Length; i++)
        {
            _buttons[i].selected = _selected == orientations[i];
            _buttons[i].item.size = new Vector3(item.size.x, row, 0);
            // Rows stack downward from the top: with a row height of 40, button 2 sits at y -80.
            // The small negative z offsets the buttons from the background.
            _buttons[i].item.transform.localPosition = new Vector3(0, -i * row, -0.001f);
            // The selected row gets the selection colour; the other rows alternate, with even
            // indices in colour A and odd indices in colour B.
            _buttons[i].item.mesh.color = _buttons[i].selected ? syvelinGui3dSystem.skin.eveSelectionColor : (i % 2 == 0 ? syvelinGui3dSystem.skin.eveBackgroundColorA : syvelinGui3dSystem.skin.eveBackgroundColorB);
            // The font size follows the row height at 30 percent of it, so a 40-high row uses size
            // 12.
            _buttons[i].text.fontSize = row * 0.3f;
            _buttons[i].Update();
        }
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
