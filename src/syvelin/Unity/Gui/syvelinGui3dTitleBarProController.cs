/*
 * Lays a centred label across the item with a square button at each end. The buttons are placed
 * again on every Update and whenever the item's size changes. Setting label writes the text mesh
 * and refreshes it at once.
 */
using UnityEngine;

// A title bar: the label in the middle, a button on each side.
public class syvelinGui3dTitleBarProController : syvelinGui3dBaseProController, syvelinIGui3dTitleBarProController
{
	syvelinIGui3dButtonProController _buttonLeft;
	syvelinIGui3dButtonProController _buttonRight;

	public syvelinIGui3dButtonProController buttonLeft { get { return _buttonLeft; } }
	public syvelinIGui3dButtonProController buttonRight { get { return _buttonRight; } }
	public string label { get { return _text.text; } set { _text.text = value; _text.Update(); } }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_text.anchor = TextAnchor.MiddleCenter;
		_buttonLeft = Side("buttonLeft");
		_buttonRight = Side("buttonRight");
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
		_item.onLayerChangedCallback += (GameObject o, int previous) => { _buttonLeft.item.layer = _buttonRight.item.layer = o.layer; };
	}

	syvelinIGui3dButtonProController Side(string name)
	{
		syvelinIGui3dButtonProController button = syvelin.Unity.Gui.System.CreateButton();
		button.item.name = name;
		button.item.transform.parent = _item.transform;
		button.text.text = string.Empty;
		return button;
	}

	public override void Update()
	{
		base.Update();
		// Side buttons are squares as tall as the bar. A 1 x 0.2 bar gets 0.2 x 0.2 buttons, the
		// left one at x 0 and the right one at x 0.8, one button width in from the bar's width.
		Vector3 side = new Vector3(_item.size.y, _item.size.y, 0);
		_buttonLeft.item.size = _buttonRight.item.size = side;
		_buttonLeft.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		_buttonRight.item.transform.localPosition = new Vector3(_item.size.x - side.x, 0, -0.001f);
	}
}
