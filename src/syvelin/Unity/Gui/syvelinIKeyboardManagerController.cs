/// <summary>
/// Contract for a keyboard controller that opens on a text controller, hides with a done flag and
/// reports actions.
/// </summary>
public delegate void syvelinKeyboardManagerEvent(syvelinIKeyboardManagerController sender, syvelinKeyboardManagerController.EKeybordAction eAction, syvelinIGui3dTextProController textController);

public interface syvelinIKeyboardManagerController
{
	bool isOpen { get; }
	void Open(syvelinIGui3dTextProController textController);
	void Hide(bool done);
}
