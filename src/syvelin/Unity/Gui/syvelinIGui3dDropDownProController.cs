/*
 * Drop-down contract: items are added with a name and an optional colour, texture and texture
 * transform. They can be read back by index or all cleared. One item is selected by index, and a
 * callback is raised when the selection changes.
 */
using UnityEngine;

public delegate void syvelinGui3dDropDownProEvent(syvelinIGui3dDropDownProController sender);

public interface syvelinIGui3dDropDownProController : syvelinIGui3dBaseController
{
	int selectedItem { get; set; }
	int countItems { get; }
	bool keepText { get; set; }
	bool keepIcon { get; set; }
	syvelinGui3dDropDownProController.EVisualItemsStyle eVisualItemsStyle { get; set; }
	syvelinGui3dDropDownProEvent onSelectionChangedCallback { get; set; }
	void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4));
	syvelinGui3dDropDownProController.Item GetItem(int index);
	void ClearAllItems();
}
