/*
 * Declares a drop-down row that holds an indexed list of items (name, colour, optional texture and
 * texture transform) and one selected index, and reports selection changes through a callback that
 * passes only the row.
 */
using UnityEngine;

public delegate void syvelinGui3dEveRowDropDownProEvent(syvelinIGui3dEveRowDropDownProController sender);

public interface syvelinIGui3dEveRowDropDownProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    bool isReadOnly { get; set; }
    bool isOnlyText { get; set; }
    bool useTimerUI { get; set; }
    int selectedItem { get; set; }
    int countItems { get; }
    syvelinGui3dEveRowDropDownProEvent onSelectionChangedCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    /// <summary>
    /// When callers leave out these arguments, color and textureTransform arrive as all-zero
    /// structs (a Color of 0,0,0,0) and texture arrives as null.
    /// </summary>
    void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4));
    syvelinGui3dDropDownProController.Item GetItem(int index);
    void ClearAllItems();
    void DisableDropDownArrow(bool value);
    void DisableAllInteraction(bool value);
}
