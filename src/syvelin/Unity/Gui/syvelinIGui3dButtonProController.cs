/*
 * Button contract: toggle and selected state, a label, the current graphic state, and callbacks
 * for click, down, up, long down, select and graphic-state changes. The press callbacks pass the
 * button as sender.
 */
using syvelin.Unity.Gui;

public delegate void syvelinGui3dButtonProEvent(syvelinIGui3dButtonProController sender);

public interface syvelinIGui3dButtonProController : syvelinIGui3dBaseController
{
	bool toggle { get; set; }
	bool selected { get; set; }
	bool longDown { get; set; }
	string label { get; set; }
	syvelinGui3dButtonProController.EGfxState gfxState { get; }
	syvelinGui3dButtonProEvent onClickedCallback { get; set; }
	syvelinGui3dButtonProEvent onDownCallback { get; set; }
	syvelinGui3dButtonProEvent onUpCallback { get; set; }
	syvelinGui3dButtonProEvent onLongDownCallback { get; set; }
	syvelinGui3dButtonProEvent onSelectCallback { get; set; }
	syvelinGui3dButtonProGfxEvent onGfxStateCallback { get; set; }
}
