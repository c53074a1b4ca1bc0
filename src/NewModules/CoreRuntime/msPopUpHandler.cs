// The popups shown over the page (the framework's popup layer): the last one is closed before the page changes.
public class msPopUpHandler
{
	public void ClearLastPopUp()
	{
		if (syvelin.Unity.Gui.System.popUpCount > 0)
			syvelin.Unity.Gui.System.HideLayerPopUp();
	}
}
