/*
 * Builds a twelve-key pad of child buttons and lays them out as a grid on every Update. onAwake
 * creates ten digit keys and two option keys through Key. It wires each digit's click to set
 * lastNumber and raise onNumberCallback, and passes the item's size, layer and transparency
 * changes on to the keys. Keys fixes the order that Update turns into grid cells.
 */
using UnityEngine;

// A numeric pad: keys 1-9 in three rows, then optionLeft, 0, optionRight. A tap on a digit
// makes it lastNumber and raises onNumberCallback.
public class syvelinGui3dNumericPadProController : syvelinGui3dBaseProController, syvelinIGui3dNumericPadProController
{
	syvelinIGui3dButtonProController[] _numbers = new syvelinIGui3dButtonProController[10];
	syvelinIGui3dButtonProController _optionLeft;
	syvelinIGui3dButtonProController _optionRight;
	int _lastNumber = -1;

	public syvelinIGui3dButtonProController[] numbers { get { return _numbers; } }
	public syvelinIGui3dButtonProController optionLeft { get { return _optionLeft; } }
	public syvelinIGui3dButtonProController optionRight { get { return _optionRight; } }
	public int lastNumber { get { return _lastNumber; } }
	public syvelinGui3dNumericPadProEvent onNumberCallback { get; set; }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		for (int i = 0; i < 10; i++)
		{
			// Each click handler keeps its own copy of the digit. Capturing i itself would share
			// one variable, which is 10 once the loop ends.
			int digit = i;
			_numbers[i] = Key("number" + i, i.ToString());
			_numbers[i].onClickedCallback += (syvelinIGui3dButtonProController sender) =>
			{
				_lastNumber = digit;
				if (onNumberCallback != null)
					onNumberCallback(this);
			};
		}
		_optionLeft = Key("optionLeft", string.Empty);
		_optionRight = Key("optionRight", string.Empty);
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
		_item.onLayerChangedCallback += (GameObject o, int previous) => { foreach (syvelinIGui3dButtonProController k in Keys()) k.item.layer = o.layer; };
		_item.onTransparencyCallback += (float t) => { foreach (syvelinIGui3dButtonProController k in Keys()) k.item.transparency = t; };
	}

	syvelinIGui3dButtonProController Key(string name, string label)
	{
		syvelinIGui3dButtonProController key = syvelin.Unity.Gui.System.CreateButton();
		key.item.name = name;
		key.item.transform.parent = _item.transform;
		key.text.text = label;
		key.Update();
		return key;
	}

	syvelinIGui3dButtonProController[] Keys()
	{
		// Array order is layout order: index i goes to column i % 3 and row i / 3, so digit 0 sits
		// between the two option keys on the last row.
		return new syvelinIGui3dButtonProController[] { _numbers[1], _numbers[2], _numbers[3], _numbers[4], _numbers[5], _numbers[6], _numbers[7], _numbers[8], _numbers[9], _optionLeft, _numbers[0], _optionRight };
	}

	// lays the keys out in a 3 x 4 grid over the item
	public override void Update()
	{
		base.Update();
		syvelinIGui3dButtonProController[] keys = Keys();
		Vector3 size = new Vector3(_item.size.x / 3f, _item.size.y / 4f, 0);
		for (int i = 0; i < keys.Length; i++)
		{
			keys[i].item.size = size;
			// With a 0.3 x 0.4 item each key is 0.1 x 0.1. Index 10 (digit 0) lands at x 0.1, y
			// -0.3, nudged toward negative z off the pad.
			keys[i].item.transform.localPosition = new Vector3((i % 3) * size.x, -(i / 3) * size.y, -0.001f);
			keys[i].text.fontSize = size.y * 0.4f;
			keys[i].Update();
		}
	}
}
