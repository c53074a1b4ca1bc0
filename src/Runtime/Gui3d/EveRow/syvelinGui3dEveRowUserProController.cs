/*
 * Wraps a plain row controller instead of deriving from one. Item, text, zHeight, Update, onAwake
 * and onDestroy are passed through to it, and its click is raised again as onUserClick.
 */
using UnityEngine;

// The user row: a check-in user's name and surname; a tap raises onUserClick with the row.
public class syvelinGui3dEveRowUserProController : syvelinIGui3dEveRowUserProController, syvelinIGui3dBaseController
{
	private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
	private CheckInUser _user;
	private syvelinGui3dEveRowUserProEvent _onUserClick;

	public syvelinGui3dEveRowProController baseItemRow { get { return _baseItem; } }
	public syvelinIGui3dItem item { get { return _baseItem.item; } }
	public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
	public float zHeight { get { return _baseItem.zHeight; } }

	public CheckInUser user
	{
		get { return _user; }
		set
		{
			_user = value;
			// A null user clears the label. Trim drops the space that is left over when the name
			// or the surname is empty, so a user with only a surname shows just the surname.
			_baseItem.label = value == null ? string.Empty : (value.name + " " + value.surname).Trim();
		}
	}

	public syvelinGui3dEveRowUserProEvent onUserClick
	{
		get { return _onUserClick; }
		set { _onUserClick = value; }
	}

	public void Update()
	{
		_baseItem.Update();
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		_baseItem.onAwake(behaviour);
		// The sender passed on is this user row, not the inner row, so handlers can read its user.
		_baseItem.onClickedCallback += (syvelinIGui3dEveRowProController sender) =>
		{
			if (_onUserClick != null)
				_onUserClick(this);
		};
	}

	public void onDestroy()
	{
		_baseItem.onDestroy();
	}
}
