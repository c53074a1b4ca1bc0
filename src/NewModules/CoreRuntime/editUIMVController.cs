using UnityEngine;

public delegate void editUIMVControllerEvent(editUIMVController sender);

// Edit UI mode: the options of one widget, opened over it as a popup. "Remove" raises onRemoveClicked
// (the MVController takes the node out of its parent and refreshes the page). The widget and canMove
// (whether the widget's place can change) come with each call; Remove is the one option offered.
public class editUIMVController
{
	syvelinIGui3dEvePopUpProController _popUp;

	public editUIMVControllerEvent onRemoveClicked;

	public editUIMVController(syvelin.Eden.SceneGraph.Base node, syvelinIGui3dBaseController widget, bool canMove)
	{
		_popUp = msFactory.CreatePopUp();
		_popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
		_popUp.item.AlignToScreen(msScreen.AlignmentMode);
		_popUp.title = node.name;

		syvelinIGui3dButtonProController remove = syvelin.Unity.Gui.System.CreateButton();
		remove.item.name = "Remove";
		remove.text.text = msUtility.Translate("Remove");
		remove.text.Update();
		remove.item.size = new Vector3(msScreen.AppWidth, msUtility.CalculateHeightRow(0f));
		remove.onClickedCallback += delegate (syvelinIGui3dButtonProController sender) {
			if (onRemoveClicked != null)
				onRemoveClicked(this);
			_popUp.ClosePopUp();
		};
		_popUp.list.AddItem(remove);
		_popUp.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController sender) {
			syvelin.Unity.Gui.System.HideLayerPopUp();
		};
		_popUp.Update();
		syvelin.Unity.Gui.System.ShowLayerPopUp(_popUp);
	}
}
