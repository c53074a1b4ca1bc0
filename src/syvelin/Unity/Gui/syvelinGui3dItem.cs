/*
 * Wraps one GameObject together with its collider, mesh, controller and selection callbacks. Init
 * records the item in a static table keyed by GameObject, and Term removes it. Find uses that
 * table to resolve a hit GameObject, or its nearest registered parent, to its item, and
 * ScreenChanged uses it to pass a screen change to every registered item. The property setters
 * write to the GameObject, collider or mesh and raise their callback only when the value actually
 * changed. Init must run before any member that reads the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

// The item of a widget: keeps its GameObject's size, layer, transparency and activity, raises the
// changes to its controller, and takes the selection (tap, long press) through selectionCallbacks.
public class syvelinGui3dItem : syvelinIGui3dItem
{
	public enum EVisualStyle
	{
		RowStyle,
		IconStyle,
		SummaryStyle,
		SceneStyle,
		ImageStyle,
		AdvertisementStyle,
		BuzzRowStyle
	}

	/// <summary>
	/// An entry stays in this table until Term is called for that GameObject. Calling Init again
	/// with the same GameObject replaces its entry.
	/// </summary>
	static Dictionary<GameObject, syvelinGui3dItem> _items = new Dictionary<GameObject, syvelinGui3dItem>();

	GameObject _gameObject;
	BoxCollider _collider;
	syvelinIGui3dBaseController _controller;
	syvelinGui3dMesh _mesh = new syvelinGui3dMesh();
	syvelinSelectionManager.SelectionCallbacks _selection = new syvelinSelectionManager.SelectionCallbacks();
	Vector3 _size = Vector3.one;
	float _transparency;
	bool _isInteractive = true;

	public EVisualStyle eVisualStyle { get; set; }
	public object data { get; set; }

	public syvelinOnScreenChangedCallback onScreenChangedCallback { get; set; }
	public syvelinOnLayerChangedCallback onLayerChangedCallback { get; set; }
	public syvelinOnSizeChangedCallback onSizeChangedCallback { get; set; }
	public syvelinOnTransparencyCallback onTransparencyCallback { get; set; }
	public syvelinOnActiveCallback onActiveCallback { get; set; }
	public syvelinGestureCallbacks.GestureEvent onGestureCallback { get; set; }
	public bool isGesturable { get; set; }

	/// <summary>
	/// The collider is given the item's current size here. Its center is set only by the size
	/// setter.
	/// </summary>
	public void Init(GameObject obj, BoxCollider col, syvelinIGui3dBaseController controller, int meshType = 0)
	{
		_gameObject = obj;
		_collider = col;
		_controller = controller;
		_items[obj] = this;
		// the renderer that would draw the mesh: its material keeps the textures it is given
		if (obj.GetComponent<MeshRenderer>() == null)
			obj.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		if (_collider != null)
			_collider.size = _size;
	}

	public void Term()
	{
		if (_gameObject != null)
			_items.Remove(_gameObject);
	}

	// the item of this GameObject or of its nearest parent that has one
	public static syvelinGui3dItem Find(GameObject obj)
	{
		Transform t = obj != null ? obj.transform : null;
		while (t != null)
		{
			syvelinGui3dItem item;
			if (_items.TryGetValue(t.gameObject, out item))
				return item;
			t = t.parent;
		}
		return null;
	}

	public static void ScreenChanged(float width, float height)
	{
		// The loop runs over a copy, so a callback that calls Init or Term does not change the
		// table while it is being enumerated.
		foreach (syvelinGui3dItem item in new List<syvelinGui3dItem>(_items.Values))
			if (item.onScreenChangedCallback != null)
				item.onScreenChangedCallback(width, height);
	}

	public GameObject gameObject { get { return _gameObject; } }
	public Transform transform { get { return _gameObject.transform; } }
	public syvelinIGui3dMesh mesh { get { return _mesh; } }
	public syvelinSelectionManager.SelectionCallbacks selectionCallbacks { get { return _selection; } }
	/// <summary>
	/// This returns the same object as selectionCallbacks.
	/// </summary>
	public syvelinSelectionManager.SelectionCallbacks selectable { get { return _selection; } }
	public syvelinIGui3dBaseController controller { get { return _controller; } }

	public string name
	{
		get { return _gameObject.name; }
		set { _gameObject.name = value; }
	}

	public Vector3 size
	{
		get { return _size; }
		set
		{
			Vector3 previous = _size;
			_size = value;
			if (_collider != null)
			{
				_collider.size = value;
				// The item's origin is its top left, so the box extends right and down from it.
				// For example, a size of (2, 1) gives a center of (1, -0.5).
				_collider.center = new Vector3(value.x / 2f, -value.y / 2f, 0f);
			}
			// The callback receives both the new size and the previous size, and it is raised only
			// when the two differ.
			if (previous != value && onSizeChangedCallback != null)
				onSizeChangedCallback(this, value, previous);
		}
	}

	public int layer
	{
		get { return _gameObject.layer; }
		set
		{
			int previous = _gameObject.layer;
			_gameObject.layer = value;
			if (previous != value && onLayerChangedCallback != null)
				onLayerChangedCallback(_gameObject, previous);
		}
	}

	public float transparency
	{
		get { return _transparency; }
		set
		{
			float previous = _transparency;
			_transparency = value;
			// The mesh gets the value on every set, but the callback fires only on a change.
			_mesh.transparency = value;
			if (previous != value && onTransparencyCallback != null)
				onTransparencyCallback(value);
		}
	}

	public bool isActive
	{
		get { return _gameObject.activeSelf; }
		set
		{
			if (_gameObject.activeSelf != value)
			{
				_gameObject.SetActive(value);
				// onActiveCallback is raised only when the item becomes active, not when it is
				// hidden.
				if (value && onActiveCallback != null)
					onActiveCallback(this);
			}
		}
	}

	public bool isInteractive
	{
		get { return _isInteractive; }
		set
		{
			_isInteractive = value;
			// The collider is switched on and off together with the flag. An item without a
			// collider only stores the flag.
			if (_collider != null)
				_collider.enabled = value;
		}
	}

	// Places the item on the main camera's view: mode says which screen point its top left goes to.
	public void AlignToScreen(syvelinAlignUtility.EMode mode)
	{
		Vector2 view = syvelin.Unity.Gui.System.mainCamera.worldViewDelta;
		// The current z is kept, so the item's depth order is not changed by aligning it.
		transform.localPosition = syvelinAlignUtility.Align(mode, view, _size, transform.localPosition.z);
	}

	// shows or hides (deactivates) the item; a hidden item is kept, to be shown again
	public void Show(bool show, bool deactivate, float delay, bool animate = true)
	{
		// The item's activity follows show.
		isActive = show;
	}
}
