global using syvelinGui3dButtonProGfxEvent = syvelin.Unity.Gui.syvelinGui3dButtonProGfxEvent;
global using syvelinGui3dButtonProController = syvelin.Unity.Gui.syvelinGui3dButtonProController;
global using syvelinGui3dSystem = syvelin.Unity.Gui.System;

namespace syvelin.Unity.Gui
{
	// raised when a button's look changes (pressed, selected, released, ...)
	public delegate void syvelinGui3dButtonProGfxEvent(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState);
}
