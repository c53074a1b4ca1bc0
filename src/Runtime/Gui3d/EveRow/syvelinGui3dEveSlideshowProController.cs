/*
 * Uses a wrapped button as the slide surface: its mesh texture shows the current slide's image and
 * its text the caption, while a transparent child text anchored lower right shows the counter.
 * Slides are held in two lists kept at the same length and index, and _current is -1 exactly when
 * they are empty. Next and Previous go through show, which sets current (wrapping the index) and
 * raises onSlideChange; setting current directly does not raise it.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelin.Unity.Gui;

// The slideshow: one slide (image and caption) at a time with its place ("2/5"); a tap or a
// swipe left shows the next, a swipe right the previous, going round; onSlideChange is raised.
public class syvelinGui3dEveSlideshowProController : syvelinIGui3dEveSlideshowProController, syvelinIGui3dBaseController
{
	private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
	private syvelinIGui3dTextProController _counter;
	/// <summary>
	/// Index i of _textures and of _captions always describe the same slide.
	/// </summary>
	private List<Texture> _textures = new List<Texture>();
	private List<string> _captions = new List<string>();
	private int _current = -1;
	private syvelinGui3dEveSlideshowProEvent _onSlideChange;

	public syvelinIGui3dItem item { get { return _base.item; } }
	public syvelinIGui3dMeshText text { get { return _base.text; } }
	public float zHeight { get { return _base.zHeight; } }

	public int count { get { return _textures.Count; } }

	public int current
	{
		get { return _current; }
		set
		{
			// Wraps in both directions because C# % keeps the sign of the left operand: with 5
			// slides, -1 gives ((-1 % 5) + 5) % 5 = 4, and 7 gives 2.
			_current = _textures.Count == 0 ? -1 : ((value % _textures.Count) + _textures.Count) % _textures.Count;
			update_presentation();
		}
	}

	public syvelinGui3dEveSlideshowProEvent onSlideChange
	{
		get { return _onSlideChange; }
		set { _onSlideChange = value; }
	}

	public void AddSlide(Texture texture, string caption)
	{
		_textures.Add(texture);
		_captions.Add(caption);
		// The first slide added becomes current; later slides do not move the view.
		if (_current < 0)
			_current = 0;
		update_presentation();
	}

	public void ClearSlides()
	{
		_textures.Clear();
		_captions.Clear();
		_current = -1;
		update_presentation();
	}

	public void Next()
	{
		show(_current + 1);
	}

	public void Previous()
	{
		show(_current - 1);
	}

	public void Update()
	{
		_base.Update();
		update_presentation();
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		_base.onAwake(behaviour);
		_base.onClickedCallback += (syvelinIGui3dButtonProController sender) => { Next(); };
		item.isGesturable = true;
		item.onGestureCallback += (sender, eGesture) =>
		{
			if (eGesture == syvelinGestureCallbacks.EGesture.Left)
				Next();
			else if (eGesture == syvelinGestureCallbacks.EGesture.Right)
				Previous();
		};

		_counter = syvelin.Unity.Gui.System.CreateText();
		_counter.item.name = "_counter";
		_counter.item.transform.parent = item.transform;
		_counter.item.mesh.color = Color.clear;
		_counter.item.isInteractive = false;
		_counter.text.anchor = TextAnchor.LowerRight;
		update_presentation();
	}

	public void onDestroy()
	{
		_base.onDestroy();
	}

	private void show(int index)
	{
		// With no slides, nothing changes and no event is raised.
		if (_textures.Count == 0)
			return;
		current = index;
		if (_onSlideChange != null)
			_onSlideChange(this);
	}

	private void update_presentation()
	{
		// The counter exists only after onAwake, so nothing is drawn until then.
		if (_counter == null)
			return;

		item.mesh.texture = _current < 0 ? null : _textures[_current];
		item.mesh.Update();
		text.text = _current < 0 ? string.Empty : _captions[_current];
		text.Update();

		_counter.item.size = item.size;
		_counter.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		// Shows the position counted from 1, such as "2/5"; with no slides it reads "0/0".
		_counter.text.text = (_current + 1) + "/" + _textures.Count;
		_counter.text.Update();
	}
}
