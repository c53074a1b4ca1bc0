/*
 * onAwake builds one button for each entry of the modes array, in that order, and
 * update_presentation splits the width evenly between them. The selected mode is not stored here:
 * each layout reads msUtility.editMode and marks the matching button. Mode changes made elsewhere
 * reach the bar through its onChangeEditMode subscription, and onDestroy has to run to remove that
 * subscription from msUtility.
 */
using UnityEngine;

// The edit-mode bar: one button a mode (Normal, Timer, Force timer, Timer calendar, Edit UI, Info);
// the one tapped becomes msUtility.editMode and is raised with onEditModeChange.
public class syvelinGui3dEveEditModeProController : syvelinIGui3dEveEditModeProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private static readonly EEditMode[] modes = { EEditMode.Normal, EEditMode.Timer, EEditMode.ForceTimer, EEditMode.TimerCalendar, EEditMode.EditUI, EEditMode.Info };
    private static readonly string[] labels = { "Normal", "Timer", "Force timer", "Timer calendar", "Edit UI", "Info" };

    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    /// <summary>
    /// Sized from modes and filled in onAwake.
    /// </summary>
    private syvelinIGui3dButtonProController[] _buttons = new syvelinIGui3dButtonProController[modes.Length];

    private syvelinGui3dEveEditModeProEvent _onEditModeChange;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    public syvelinGui3dEveEditModeProEvent onEditModeChange
    {
        get { return _onEditModeChange; }
        set { _onEditModeChange = value; }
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
            foreach (syvelinIGui3dButtonProController b in _buttons)
                b.item.layer = oObj.layer;
        };

        for (int i = 0; i < modes.Length; i++)
        {
            // Copied into a local so each click handler captures its own mode; with i, every
            // handler would see the loop's final value.
            EEditMode mode = modes[i];
            _buttons[i] = syvelinGui3dSystem.CreateButton();
            // The item name is "_" plus the enum name, for example "_Timer".
            _buttons[i].item.name = "_" + mode;
            _buttons[i].item.transform.parent = item.transform;
            _buttons[i].text.text = msUtility.Translate(labels[i]);
            _buttons[i].onClickedCallback += (syvelinIGui3dButtonProController sender) =>
            {
                // Sets the shared mode, redraws, and only then raises onEditModeChange.
                msUtility.editMode = mode;
                update_presentation();
                if (_onEditModeChange != null)
                    _onEditModeChange(this, mode);
            };
        }
        msUtility.onChangeEditMode += onChangeEditMode;
        update_presentation();
    }

    public void onDestroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        _base.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void onChangeEditMode(EEditMode mode)
    {
        update_presentation();
    }

    // the buttons side by side, the current mode selected
    private void update_presentation()
    {
        // The last button is created last, so a null here means onAwake has not finished building
        // the bar.
        if (_buttons[modes.Length - 1] == null)
            return;

        // Example: width 6 gives six buttons 1 wide each, at x = 0 to 5.
        Vector3 size = new Vector3(item.size.x / modes.Length, item.size.y, 0);
        for (int i = 0; i < modes.Length; i++)
        {
            _buttons[i].selected = msUtility.editMode == modes[i];
            _buttons[i].item.size = size;
            _buttons[i].item.transform.localPosition = new Vector3(i * size.x, 0, -0.001f);
            _buttons[i].item.mesh.color = _buttons[i].selected ? syvelinGui3dSystem.skin.eveSelectionColor : syvelinGui3dSystem.skin.eveBackgroundColorB;
            // The font is 30% of the bar's height.
            _buttons[i].text.fontSize = size.y * 0.3f;
            _buttons[i].Update();
        }
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
