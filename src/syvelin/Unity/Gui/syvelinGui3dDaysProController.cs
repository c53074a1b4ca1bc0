/*
 * Builds seven buttons at awake, one per day, and lays them side by side in equal widths whenever
 * the size changes. A click on a button goes to Tap, which works out a new mask, assigns it
 * through maskDays and then raises onChangeCallback. The maskDays setter is the single place the
 * buttons' selected flags are changed, so setting it from outside also updates the display but
 * raises no callback.
 */
using UnityEngine;

// The days of the week, Monday first: bit i of maskDays is day i. With toggle a tap selects or
// unselects a day (only one with no multiSelection, never none with alwaysOneSelected).
public class syvelinGui3dDaysProController : syvelinGui3dBaseProController, syvelinIGui3dDaysProController
{
	syvelinIGui3dButtonProController[] _days = new syvelinIGui3dButtonProController[7];
	int _maskDays;

	public syvelinIGui3dButtonProController[] days { get { return _days; } }
	public bool toggle { get; set; }
	public bool multiSelection { get; set; }
	public bool alwaysOneSelected { get; set; }
	public syvelinGui3dDaysProEvent onChangeCallback { get; set; }

	public int maskDays
	{
		get { return _maskDays; }
		set
		{
			// Only the low seven bits are kept: 0x85 becomes 0x05, which selects days 0 and 2.
			_maskDays = value & 0x7F;
			for (int i = 0; i < 7; i++)
				_days[i].selected = (_maskDays & (1 << i)) != 0;
		}
	}

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		string[] names = syvelin.Unity.Gui.System.GetShortDays();
		for (int i = 0; i < 7; i++)
		{
			// A per-iteration copy is needed because the lambdas would otherwise share the loop
			// variable and all see 7 after the loop.
			int day = i;
			_days[i] = syvelin.Unity.Gui.System.CreateButton();
			_days[i].item.name = "day" + i;
			_days[i].item.transform.parent = _item.transform;
			// Button i shows entry (i+1)%7 of the names array, so entry 0 ends up on the last
			// button.
			_days[i].text.text = names[(i + 1) % 7];
			_days[i].Update();
			_days[i].onClickedCallback += (syvelinIGui3dButtonProController sender) => { Tap(day); };
		}
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
		_item.onLayerChangedCallback += (GameObject o, int previous) => { foreach (syvelinIGui3dButtonProController d in _days) d.item.layer = o.layer; };
		_item.onTransparencyCallback += (float t) => { foreach (syvelinIGui3dButtonProController d in _days) d.item.transparency = t; };
	}

	void Tap(int day)
	{
		if (!toggle)
			return;
		int bit = 1 << day;
		// Without multiSelection, tapping the selected day clears everything and tapping another
		// day selects only that one (mask 0b100, tap day 3, result 0b1000); with multiSelection
		// the tapped bit is flipped.
		int mask = multiSelection ? _maskDays ^ bit : ((_maskDays & bit) != 0 ? 0 : bit);
		// alwaysOneSelected turns an empty result back into the tapped day, so tapping the only
		// selected day leaves it selected.
		if (mask == 0 && alwaysOneSelected)
			mask = bit;
		maskDays = mask;
		if (onChangeCallback != null)
			onChangeCallback(this);
	}

	public override void Update()
	{
		base.Update();
		// Each day is a seventh of the width: an item 3.5 wide gives 0.5-wide buttons, and day 6
		// at x 3.0.
		Vector3 size = new Vector3(_item.size.x / 7f, _item.size.y, 0);
		for (int i = 0; i < 7; i++)
		{
			_days[i].item.size = size;
			_days[i].item.transform.localPosition = new Vector3(i * size.x, 0, -0.001f);
		}
	}
}
