/*
 * Holds child widgets in _children and parents each one under the list's item as it is added.
 * Reorder is what places them, so added or resized children keep their old positions until it
 * runs. It also switches the scroll bar button on when the content is longer than the item along
 * the list's axis. The layer callback keeps the scroll bar and every child on the item's layer.
 */
using System.Collections.Generic;
using UnityEngine;

// A list: keeps its children under its item and lays them out one after the other,
// from the top down (or left to right when horizontal).
public class syvelinGui3dListProController : syvelinGui3dBaseProController, syvelinIGui3dListProController
{
	List<syvelinIGui3dBaseController> _children = new List<syvelinIGui3dBaseController>();
	syvelinIGui3dButtonProController _scrollBar;

	public List<syvelinIGui3dBaseController> children { get { return _children; } }
	public bool horizontal { get; set; }
	public bool outline { get; set; }
	public bool centerItems { get; set; }
	public bool scrollable { get; set; } = true;
	public syvelinIGui3dButtonProController scrollBar { get { return _scrollBar; } }
	// hidden: the list is off the screen (msSceneController hides the main bar's list in map style)
	public bool isHide { get { return !_item.isActive; } }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_scrollBar = syvelin.Unity.Gui.System.CreateButton();
		_scrollBar.item.name = "_scrollBar";
		_scrollBar.item.transform.parent = _item.transform;
		// The scroll bar starts hidden and only Reorder turns it on.
		_scrollBar.item.isActive = false;
		_item.onLayerChangedCallback += (GameObject o, int previous) =>
		{
			_scrollBar.item.layer = o.layer;
			foreach (syvelinIGui3dBaseController child in _children)
				child.item.layer = o.layer;
		};
	}

	public void AddItem(syvelinIGui3dBaseController child, object data = null)
	{
		child.item.transform.parent = _item.transform;
		// The child takes the list's current layer, and later changes arrive through the layer
		// callback.
		child.item.layer = _item.layer;
		// data is stored only when the child's item is a syvelinGui3dItem; otherwise it is
		// dropped.
		if (data != null && child.item is syvelinGui3dItem)
			((syvelinGui3dItem)child.item).data = data;
		_children.Add(child);
	}

	// takes the child out of the list and destroys it
	public void RemoveItem(syvelinIGui3dBaseController child)
	{
		// A child that isn't in the list is left alone, not destroyed.
		if (_children.Remove(child))
			Object.Destroy(child.item.gameObject);
	}

	public void RemoveAllItems(bool destroy = true)
	{
		foreach (syvelinIGui3dBaseController child in _children)
		{
			// With destroy false the children are detached to the scene root and left alive.
			if (destroy)
				Object.Destroy(child.item.gameObject);
			else
				child.item.transform.parent = null;
		}
		_children.Clear();
	}

	public void Reorder(bool keepPosition = false)
	{
		float position = 0;
		foreach (syvelinIGui3dBaseController child in _children)
		{
			// Inactive children take no space, so the next child moves up into their place.
			if (!child.item.isActive)
				continue;
			Vector3 size = child.item.size;
			// Each child keeps its own z so its depth stays as it was.
			float z = child.item.transform.localPosition.z;
			if (horizontal)
			{
				float y = centerItems ? -(_item.size.y - size.y) / 2f : 0f;
				child.item.transform.localPosition = new Vector3(position, y, z);
				position += size.x;
			}
			else
			{
				// In a vertical list 4 wide, children 2 wide and 1 then 2 high go to (1, 0) and
				// (1, -1), and position ends at 3.
				float x = centerItems ? (_item.size.x - size.x) / 2f : 0f;
				child.item.transform.localPosition = new Vector3(x, -position, z);
				position += size.y;
			}
		}
		// In that example the scroll bar is shown when 3 exceeds the item's height and scrollable
		// is set.
		_scrollBar.item.isActive = scrollable && position > (horizontal ? _item.size.x : _item.size.y);
	}

	public void ReorderFromContentSize()
	{
		Reorder(false);
	}
}
