/*
 * Text box contract: editability, a placeholder with its colour, and the keyboard callback.
 */
using UnityEngine;

public interface syvelinIGui3dTextProController : syvelinIGui3dBaseController
{
	bool editable { get; set; }
	string placeholderValue { get; set; }
	Color placeholderColor { get; set; }
	syvelinKeyboardManagerEvent onKeyboardCallback { get; set; }
}
