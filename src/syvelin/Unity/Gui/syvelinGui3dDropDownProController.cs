/*
 * Keeps the list of items, the index of the selected one (-1 for none) and, only while the list is
 * open, the list widget. A tap on the drop-down's own item opens the list if it is closed and
 * closes it if it is open. Open builds one button per item below the drop-down. A tap on a button
 * closes the list, sets selectedItem, which runs Update, and then raises
 * onSelectionChangedCallback. Update copies the selected item's name and icon onto the drop-down's
 * own text and mesh.
 */
using System.Collections.Generic;
using UnityEngine;

// A drop-down: shows the selected item; a tap opens the list of items under it and a tap on
// one selects it and raises onSelectionChangedCallback.
public class syvelinGui3dDropDownProController : syvelinGui3dBaseProController, syvelinIGui3dDropDownProController
{
	public class Item
	{
		public string name;
		public Color color;
		public Texture texture;
		public Vector4 textureTransform;
	}

	// how the items of the open list show: Auto, each its icon when it has one, else its name
	public enum EVisualItemsStyle
	{
		Auto
	}

	List<Item> _items = new List<Item>();
	syvelinIGui3dListProController _list;
	/// <summary>
	/// -1 means nothing is selected, and the setter turns every out-of-range index into -1. For
	/// example, with 3 items, both 3 and -5 become -1.
	/// </summary>
	int _selectedItem = -1;

	public bool keepText { get; set; } = true;
	public bool keepIcon { get; set; } = true;
	public EVisualItemsStyle eVisualItemsStyle { get; set; } = EVisualItemsStyle.Auto;
	public int countItems { get { return _items.Count; } }
	public syvelinGui3dDropDownProEvent onSelectionChangedCallback { get; set; }
	public bool isOpen { get { return _list != null; } }

	public int selectedItem
	{
		get { return _selectedItem; }
		// Update runs on every set, even when the index is the same, so the text and icon are
		// refreshed each time.
		set { _selectedItem = (value >= 0 && value < _items.Count) ? value : -1; Update(); }
	}

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
		{
			if (_list == null)
				Open();
			else
				Close();
		};
	}

	public void AddItem(string name, Color color = default(Color), Texture texture = null, Vector4 textureTransform = default(Vector4))
	{
		Item item = new Item();
		item.name = name;
		item.color = color;
		item.texture = texture;
		item.textureTransform = textureTransform;
		_items.Add(item);
	}

	public Item GetItem(int index)
	{
		return _items[index];
	}

	/// <summary>
	/// The list is closed first so that no open buttons outlive the items they show. The text is
	/// emptied here because Update leaves the text alone when nothing is selected.
	/// </summary>
	public void ClearAllItems()
	{
		Close();
		_items.Clear();
		_selectedItem = -1;
		_text.text = string.Empty;
	}

	void Open()
	{
		_list = syvelin.Unity.Gui.System.CreateList();
		_list.item.name = "_dropDownList";
		_list.item.transform.parent = _item.transform;
		_list.item.layer = _item.layer;
		// The list is one drop-down height per item and sits just below the drop-down and a little
		// in front of it. For example, 3 items of height 0.1 give a list 0.3 high placed at y
		// -0.1.
		_list.item.size = new Vector3(_item.size.x, _item.size.y * _items.Count, 0);
		_list.item.transform.localPosition = new Vector3(0, -_item.size.y, -0.01f);
		for (int i = 0; i < _items.Count; i++)
		{
			// Each handler needs its own copy of the loop index. Without it, every handler would
			// share the final value of i.
			int index = i;
			syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
			b.item.name = "_dropDownItem" + i;
			b.item.size = _item.size;
			b.text.text = _items[i].name;
			b.item.mesh.texture = _items[i].texture;
			b.item.mesh.textureOffset = new Vector2(_items[i].textureTransform.x, _items[i].textureTransform.y);
			b.item.mesh.textureSize = new Vector2(_items[i].textureTransform.z, _items[i].textureTransform.w);
			b.Update();
			b.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
			{
				// The list is destroyed before the new index is set, so Update and then the
				// callback both see the drop-down closed and the new selection in place.
				Close();
				selectedItem = index;
				if (onSelectionChangedCallback != null)
					onSelectionChangedCallback(this);
			};
			_list.AddItem(b);
		}
		_list.Reorder(false);
	}

	void Close()
	{
		if (_list == null)
			return;
		Object.Destroy(_list.item.gameObject);
		_list = null;
	}

	public override void Update()
	{
		Item selected = _selectedItem >= 0 ? _items[_selectedItem] : null;
		// nothing selected: the text the owner set stays (e.g. "No server found")
		if (selected != null)
			_text.text = keepText ? selected.name : string.Empty;
		// The icon is replaced only when the selected item has a texture. Otherwise the mesh keeps
		// whatever texture it had before.
		if (selected != null && keepIcon && selected.texture != null)
		{
			_item.mesh.texture = selected.texture;
			_item.mesh.textureOffset = new Vector2(selected.textureTransform.x, selected.textureTransform.y);
			_item.mesh.textureSize = new Vector2(selected.textureTransform.z, selected.textureTransform.w);
		}
		base.Update();
	}
}
