/*
 * Defines a row that holds selectable items. AddItem fills it, ClearAllItems empties it, and the
 * current choice is the int selectedItem, announced by onSelectionChangedCallback.
 */
using UnityEngine;

public delegate void syvelinGui3dEveDynamicProEvent(syvelinIGui3dEveDynamicProController sender);

public interface syvelinIGui3dEveDynamicProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    int selectedItem { get; set; }
    syvelinGui3dEveDynamicProEvent onSelectionChangedCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    /// <summary>
    /// default(Color) has all four components at zero and default(Vector4) is the zero vector. An
    /// item added with only a name gets these values and a null texture.
    /// </summary>
    void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4));
    void ClearAllItems();
}
