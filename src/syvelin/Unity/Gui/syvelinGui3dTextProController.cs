/*
 * A text box that opens the keyboard on a click while editable is set. Update refreshes the item's
 * mesh first, then the text mesh.
 */
using UnityEngine;

// A text box. When editable, a tap opens the keyboard; the typed text is shown and raised
// through onKeyboardCallback.
public class syvelinGui3dTextProController : syvelinGui3dBaseProController, syvelinIGui3dTextProController
{
	public bool editable { get; set; }
	public string placeholderValue { get; set; } = string.Empty;
	public Color placeholderColor { get; set; } = Color.gray;
	public syvelinKeyboardManagerEvent onKeyboardCallback { get; set; }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
		{
			if (editable)
				syvelin.Unity.Gui.System.keyboard.Open(this);
		};
	}

	public override void Update()
	{
		_item.mesh.Update();
		// An empty text with a placeholder is drawn as the placeholder in its colour for this one
		// Update. The text and colour are then put back, so the real value stays empty.
		if (string.IsNullOrEmpty(_text.text) && !string.IsNullOrEmpty(placeholderValue))
		{
			string value = _text.text;
			Color color = _text.color;
			_text.text = placeholderValue;
			_text.color = placeholderColor;
			_text.Update();
			_text.text = value;
			_text.color = color;
		}
		else
			_text.Update();
	}
}
