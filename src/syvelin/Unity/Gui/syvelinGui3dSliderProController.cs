/*
 * Keeps a value clamped to min..max and snapped to step, and raises onChangeCallback only when the
 * value actually changes. onAwake adds a handler button that covers the whole track. A down on the
 * handler or on the track turns the touch's world x into a value through SetValueAt. Setting min,
 * max or step re-applies the current value against the new limits.
 */
using UnityEngine;

// A horizontal slider: the handler spans the track; touching it sets the value from where the
// touch is (left = min, right = max, in steps), and its release is the handler's up.
public class syvelinGui3dSliderProController : syvelinGui3dBaseProController, syvelinIGui3dSliderProController
{
	float _min = 0f;
	float _max = 100f;
	float _step = 1f;
	float _value = 0f;
	syvelinIGui3dButtonProController _handler;

	public syvelinIGui3dButtonProController handler { get { return _handler; } }
	public syvelinGui3dSliderProEvent onChangeCallback { get; set; }
	public float value { get { return _value; } }
	public float min { get { return _min; } set { _min = value; SetValue(_value); } }
	public float max { get { return _max; } set { _max = value; SetValue(_value); } }
	public float step { get { return _step; } set { _step = value; SetValue(_value); } }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_handler = syvelin.Unity.Gui.System.CreateButton();
		_handler.item.name = "handler";
		_handler.item.transform.parent = _item.transform;
		_handler.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		_handler.text.text = string.Empty;
		_handler.item.selectionCallbacks.onDownCallback += (syvelinSelectionManager.SelectionData oData) => { SetValueAt(oData.point); };
		_item.selectionCallbacks.onDownCallback += (syvelinSelectionManager.SelectionData oData) => { SetValueAt(oData.point); };
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { _handler.item.size = newSize; };
		_item.onLayerChangedCallback += (GameObject o, int previous) => { _handler.item.layer = o.layer; };
		_item.onTransparencyCallback += (float t) => { _handler.item.transparency = t; };
		_handler.item.size = _item.size;
	}

	// the value under a world point of the track
	void SetValueAt(Vector3 point)
	{
		float width = _item.size.x * _item.transform.lossyScale.x;
		if (width <= 0)
			return;
		// Position across the scaled width, measured from the item's pivot. With width 2 and the
		// pivot at x 0, a touch at x 0.5 gives t 0.25, which is 25 in the default 0..100 range.
		float t = Mathf.Clamp01((point.x - _item.transform.position.x) / width);
		SetValue(_min + (_max - _min) * t);
	}

	public void SetValue(float value)
	{
		float v = Mathf.Clamp(value, Mathf.Min(_min, _max), Mathf.Max(_min, _max));
		if (_step > 0)
			v = Mathf.Clamp(_min + Mathf.Round((v - _min) / _step) * _step, Mathf.Min(_min, _max), Mathf.Max(_min, _max));
		if (v != _value)
		{
			_value = v;
			if (onChangeCallback != null)
				onChangeCallback(this);
		}
	}
}
