/*
 * Opens a full-screen pop-up for the row and keeps _gardenRows as the rows placed in that pop-up.
 * open builds the pop-up only once. While it is up, AddNewGardenRow puts each row in its list and
 * RemoveGardenRow takes it out. Closing clears the rows and _popUp, so garden rows exist only
 * while the pop-up does. onDestroy closes a pop-up that is still open.
 */
using System.Collections.Generic;
using UnityEngine;

// The irrigation row: its tap opens the page of the garden's programs, one garden row each
// (onIrrigationPopUpClick, where they are added); the page's add button raises
// onAddRowClickedCallback; closing the page raises onIrrigationPopUpClose, whose GetData gives
// the programs as the rows hold them.
public class syvelinGui3dEveIrrigationRowProController : syvelinGui3dEveRowPageProController, syvelinIGui3dEveIrrigationRowProController
{
	/// <summary>
	/// Null whenever no pop-up is showing; open and AddNewGardenRow use that as the open flag.
	/// </summary>
	private syvelinIGui3dEvePopUpProController _popUp;
	private List<syvelinIGui3dRowGardenProController> _gardenRows = new List<syvelinIGui3dRowGardenProController>();

	private syvelinGui3dEveIrrigationRowProEvent _onIrrigationPopUpClick;
	private syvelinGui3dEveIrrigationRowProEvent _onIrrigationPopUpClose;
	private syvelinGui3dEveRowChildComponentProEvent _onAddRowClickedCallback;

	public bool isHide
	{
		get { return _baseItem.IsHide; }
		set { _baseItem.IsHide = value; }
	}

	public bool isDisable
	{
		get { return _baseItem.IsDisable; }
		set { _baseItem.IsDisable = value; }
	}

	/// <summary>
	/// Returns the live list, not a copy.
	/// </summary>
	public List<syvelinIGui3dRowGardenProController> garderRows { get { return _gardenRows; } }

	public syvelinGui3dEveIrrigationRowProEvent onIrrigationPopUpClick
	{
		get { return _onIrrigationPopUpClick; }
		set { _onIrrigationPopUpClick = value; }
	}

	public syvelinGui3dEveIrrigationRowProEvent onIrrigationPopUpClose
	{
		get { return _onIrrigationPopUpClose; }
		set { _onIrrigationPopUpClose = value; }
	}

	public syvelinGui3dEveRowChildComponentProEvent onAddRowClickedCallback
	{
		get { return _onAddRowClickedCallback; }
		set { _onAddRowClickedCallback = value; }
	}

	public override void onDestroy()
	{
		if (_popUp != null)
			_popUp.ClosePopUp();
		base.onDestroy();
	}

	public void AddNewGardenRow(syvelinIGui3dRowGardenProController row)
	{
		if (_popUp == null)
		{
			// A row offered while no pop-up is open is destroyed, so the caller must not keep
			// using it.
			Object.Destroy(row.item.gameObject);
			return;
		}
		_gardenRows.Add(row);
		row.item.layer = _popUp.item.layer;
		// Each row is as wide as the pop-up and two standard rows high.
		row.item.size = new Vector3(_popUp.item.size.x, msUtility.CalculateHeightRow(0) * 2f);
		_popUp.list.AddItem(row);
		_popUp.list.Reorder();
	}

	public void RemoveGardenRow(syvelinIGui3dRowGardenProController row)
	{
		// Removing a row that is not held is a no-op for the list.
		_gardenRows.Remove(row);
		if (_popUp != null)
		{
			_popUp.list.RemoveItem(row);
			_popUp.list.Reorder();
		}
	}

	public List<GardenModel> GetData()
	{
		List<GardenModel> data = new List<GardenModel>();
		foreach (syvelinIGui3dRowGardenProController row in _gardenRows)
			data.Add(row.GetData());
		return data;
	}

	protected override void open()
	{
		// A second open while the pop-up is up is ignored.
		if (_popUp != null)
			return;

		_popUp = msFactory.CreatePopUp();
		_popUp.title = text.text;
		_popUp.closeOnClick = false;
		_popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
		_popUp.item.AlignToScreen(msScreen.AlignmentMode);
		// Keeps the aligned x and y and sets z to -0.05 for the pop-up.
		_popUp.item.transform.localPosition = new Vector3(_popUp.item.transform.localPosition.x, _popUp.item.transform.localPosition.y, -0.05f);
		_popUp.showOptionButton = true;
		Vector4 add = syvelin.Unity.Gui.System.skin.icons.Get("add");
		IconModel addIcon = new IconModel();
		addIcon.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector3(add.x, add.y), new Vector3(add.z, add.w), Color.white);
		_popUp.setOptionIcon(addIcon);
		_popUp.onClickOptionButton += (syvelinIGui3dEvePopUpProController sender) =>
		{
			if (_onAddRowClickedCallback != null)
				_onAddRowClickedCallback();
		};
		_popUp.onClickBack += (syvelinIGui3dEvePopUpProController sender) => { sender.ClosePopUp(); };
		_popUp.onClosePopUp += (syvelinIGui3dEvePopUpProController sender) =>
		{
			// The close callback runs before _gardenRows is cleared, so a handler calling GetData
			// still sees the rows.
			if (_onIrrigationPopUpClose != null)
				_onIrrigationPopUpClose(this);
			syvelin.Unity.Gui.System.HideLayerPopUp();
			_gardenRows.Clear();
			// Clearing _popUp lets the next open build a fresh pop-up.
			_popUp = null;
		};
		syvelin.Unity.Gui.System.ShowLayerPopUp(_popUp);
		_popUp.Update();

		// Raised after the pop-up is shown, so the handler's AddNewGardenRow calls find it open.
		if (_onIrrigationPopUpClick != null)
			_onIrrigationPopUpClick(this);
	}
}
