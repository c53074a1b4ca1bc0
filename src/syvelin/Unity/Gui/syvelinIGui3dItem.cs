/*
 * Declares the item callback signatures and the item contract that every widget controller works
 * through. It covers geometry, layer, transparency, activity and interactivity, the plane mesh,
 * selection callbacks and the item's controller. The controllers here subscribe to the size, layer
 * and transparency callbacks to pass changes on to their child buttons, and they add handlers to
 * selectionCallbacks for touches.
 */
using UnityEngine;

public delegate void syvelinOnScreenChangedCallback(float width, float height);
public delegate void syvelinOnLayerChangedCallback(GameObject oObj, int previousLayer);
/// <summary>
/// Size handlers receive both the new and the previous size, so they can compare the two.
/// </summary>
public delegate void syvelinOnSizeChangedCallback(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize);
public delegate void syvelinOnTransparencyCallback(float transparency);
public delegate void syvelinOnActiveCallback(syvelinIGui3dItem oObj);

// The GameObject side of every widget: size, layer, transparency, activity, selection.
public interface syvelinIGui3dItem
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
	Vector3 size { get; set; }
	int layer { get; set; }
	float transparency { get; set; }
	bool isActive { get; set; }
	bool isInteractive { get; set; }
	bool isGesturable { get; set; }
	syvelinGui3dItem.EVisualStyle eVisualStyle { get; set; }
	syvelinIGui3dMesh mesh { get; }
	syvelinSelectionManager.SelectionCallbacks selectionCallbacks { get; }
	syvelinSelectionManager.SelectionCallbacks selectable { get; }
	syvelinIGui3dBaseController controller { get; }

	syvelinOnScreenChangedCallback onScreenChangedCallback { get; set; }
	syvelinOnLayerChangedCallback onLayerChangedCallback { get; set; }
	syvelinOnSizeChangedCallback onSizeChangedCallback { get; set; }
	syvelinOnTransparencyCallback onTransparencyCallback { get; set; }
	syvelinOnActiveCallback onActiveCallback { get; set; }
	syvelinGestureCallbacks.GestureEvent onGestureCallback { get; set; }

	void AlignToScreen(syvelinAlignUtility.EMode mode);
	void Show(bool show, bool deactivate, float delay, bool animate = true);
}
