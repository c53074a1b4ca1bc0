using UnityEngine;

// Opens the touch keyboard for a text controller and, when the person has typed (done), puts the
// text in it and raises its onKeyboardCallback.
public class syvelinKeyboardManagerController : MonoBehaviour, syvelinIKeyboardManagerController
{
	public enum EKeybordAction
	{
		Done,
		Cancel
	}

	TouchScreenKeyboard _keyboard;
	syvelinIGui3dTextProController _textController;

	public bool isOpen { get { return _keyboard != null; } }

	public void Open(syvelinIGui3dTextProController textController)
	{
		_textController = textController;
		// A null text opens the keyboard empty. The keyboard masks input when the text controller
		// is a password.
		_keyboard = TouchScreenKeyboard.Open(textController.text.text ?? string.Empty, TouchScreenKeyboardType.Default, false, false, textController.text.password);
	}

	// closes the keyboard; with done the text typed so far is delivered
	public void Hide(bool done)
	{
		if (_keyboard == null)
			return;
		// _keyboard is cleared before delivering. Update then cannot deliver the same text again,
		// and isOpen is false inside the callback.
		TouchScreenKeyboard keyboard = _keyboard;
		_keyboard = null;
		keyboard.active = false;
		if (done)
			Deliver(keyboard.text, EKeybordAction.Done);
	}

	void Update()
	{
		if (_keyboard == null)
			return;
		// A keyboard that is done but was canceled takes the cancel branch, which delivers no
		// text.
		if (_keyboard.done && !_keyboard.wasCanceled)
		{
			string value = _keyboard.text;
			_keyboard = null;
			Deliver(value, EKeybordAction.Done);
		}
		else if (_keyboard.wasCanceled)
		{
			_keyboard = null;
			Deliver(null, EKeybordAction.Cancel);
		}
	}

	void Deliver(string value, EKeybordAction action)
	{
		// _textController is cleared before the callback, so the callback may open the keyboard
		// for another text controller.
		syvelinIGui3dTextProController textController = _textController;
		_textController = null;
		if (action == EKeybordAction.Done)
		{
			// A null value is stored as an empty string.
			textController.text.text = value ?? string.Empty;
			textController.Update();
		}
		if (textController.onKeyboardCallback != null)
			textController.onKeyboardCallback(this, action, textController);
	}
}
