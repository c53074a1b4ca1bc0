/*
 * Binds a widget to its host MonoBehaviour: onAwake must run first, because it reuses or adds the
 * BoxCollider, initialises the item and builds the text child that every other member works on.
 * Later changes to the item's layer or transparency are passed on to the text through the
 * callbacks registered there. Update redraws both meshes, and subclasses call it after arranging
 * their own children, while onDestroy hands teardown to the item.
 */
using UnityEngine;

// Shared part of the framework's controllers: the item on the wrapper's GameObject (with a
// BoxCollider so a tap can hit it) and a text mesh child.
public abstract class syvelinGui3dBaseProController : syvelinIGui3dBaseController
{
	protected MonoBehaviour _behaviour;
	protected syvelinGui3dItem _item = new syvelinGui3dItem();
	protected syvelinGui3dMeshText _text = new syvelinGui3dMeshText(0);

	public syvelinIGui3dItem item { get { return _item; } }
	public syvelinIGui3dMeshText text { get { return _text; } }
	public float zHeight { get { return 0.001f; } }

	public virtual void onAwake(MonoBehaviour behaviour)
	{
		_behaviour = behaviour;
		GameObject obj = behaviour.gameObject;
		// An existing BoxCollider is reused so a GameObject that already has one doesn't get a
		// second.
		BoxCollider col = obj.GetComponent<BoxCollider>();
		if (col == null)
			col = obj.AddComponent<BoxCollider>();
		_item.Init(obj, col, this);
		// The item starts with the skin's background colour and the text with the skin's text
		// colour, both read once at awake time.
		_item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
		_text.Init();
		_text.gameObject.name = "_text";
		_text.color = syvelin.Unity.Gui.System.skin.textColor;
		_text.gameObject.transform.parent = obj.transform;
		// The text sits 0.001 nearer the orthographic camera (which looks from z -10 towards +z),
		// the same step zHeight reports, so it draws over the item's mesh.
		_text.gameObject.transform.localPosition = new Vector3(0, 0, -0.001f);
		// The text must share the item's layer, or a camera culling by layer would show one
		// without the other.
		_item.onLayerChangedCallback += (GameObject o, int previous) => { _text.gameObject.layer = o.layer; };
		_item.onTransparencyCallback += (float t) => { _text.transparency = t; };
	}

	public virtual void onDestroy()
	{
		_item.Term();
	}

	/// <summary>
	/// Meshes are rebuilt only here, so a property change shows once Update runs.
	/// </summary>
	public virtual void Update()
	{
		_item.mesh.Update();
		_text.Update();
	}
}
