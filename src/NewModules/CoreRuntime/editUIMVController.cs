using UnityEngine;

public delegate void editUIMVControllerEvent(editUIMVController sender);

// Edit UI mode: the options of one widget, opened over it as a popup. "Remove" raises onRemoveClicked
// (the MVController takes the node out of its parent and refreshes the page); canMove says whether the
// widget's place can change (list style, main bar shown).
public class editUIMVController
{
	syvelin.Eden.SceneGraph.Base _node;
	syvelinIGui3dBaseController _widget;
	bool _canMove;
	syvelinIGui3dEvePopUpProController _popUp;

	public editUIMVControllerEvent onRemoveClicked;

	public editUIMVController(syvelin.Eden.SceneGraph.Base node, syvelinIGui3dBaseController widget, bool canMove)
	{
		_node = node;
		_widget = widget;
		_canMove = canMove;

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
		_popUp.Update();
	}

	public syvelin.Eden.SceneGraph.Base node { get { return _node; } }
	public syvelinIGui3dBaseController widget { get { return _widget; } }
	public bool canMove { get { return _canMove; } }
}
