/*
 * Binds an Irrigation scene-graph node and its zone Switch nodes to a 3D irrigation row GUI and
 * keeps the two in step. The constructor subscribes to the node's value and GUI-behaviour
 * callbacks, to each zone's value callback and to GUI events. Destroy removes the node and zone
 * subscriptions, so it must run before the controller is dropped. Garden rows are saved as JSON in
 * the node's value when the popup closes, and rebuilt from that JSON when it opens. Model-side
 * changes are sent through the eve client, while eve-side zone changes refresh each row's manual
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;

public class irrigationMVController : IBaseMVController
{
	private Irrigation                        _irrigationNode;
	private IEveClientController              _eve;
	private syvelinIGui3dEveIrrigationRowProController 		   _irrigationGfx;
	//中央コントローラ
	private msSceneController _msSceneController;

	public irrigationMVController(Irrigation infoNode, IEveClientController eve, syvelinIGui3dEveIrrigationRowProController irrigationGfx, msSceneController msSceneController = null)
	{
		_irrigationNode        = infoNode;
		_eve       = eve;
		_irrigationGfx         = irrigationGfx;
		_msSceneController = msSceneController;

		// Applies the current edit mode once before subscribing, so the timer flag is right even
		// if no mode change ever fires.
		onChangeEditMode(msUtility.editMode);

		msUtility.onChangeEditMode += onChangeEditMode;

		// With a null node or GUI nothing else is wired, and isValid makes the value handlers
		// return early.
		if(_irrigationNode != null && _irrigationGfx != null)
		{
			_irrigationGfx.baseItemRow.boldText = _irrigationNode.boldText;
			_irrigationNode.onGuiBehaviourChangeCallback	+= onGuiBehaviourChangeCallback;
			_irrigationNode.onValueChangeCallback 			+= onValueChangeCallback;
			//Update the GUI with the Nodes current state
			_irrigationNode.ComputeGuiBehaviour();

			_irrigationGfx.onClickComponentCallback 		+= onBuildOptions;


			foreach(Switch zone in _irrigationNode.zonesList)
			{
				zone.onValueChangeCallback += onZoneValueChangeCallback;
			}

			// Closing the popup gathers every row's data and stores it, serialized as JSON, as the
			// node's value.
			_irrigationGfx.onIrrigationPopUpClose += (sender) => 
			{
				List<GardenModel> gardenmodel = sender.GetData();
				string jsonGarden = GardenModel.ToJSON(gardenmodel);
				_irrigationNode.SetValue(jsonGarden);
				syvelin.Console.WriteLine("save garden data: " + jsonGarden);
			};

			_irrigationGfx.onIrrigationPopUpClick += (sender) =>
			{
				// Adds one row per model parsed from the node's current JSON value.
				List<GardenModel> models = GardenModel.FromJSON(_irrigationNode.value) ;
				foreach(var model in models)
				{
					_irrigationGfx.AddNewGardenRow(createRowGarden(model));
				}
			};

			_irrigationGfx.onAddRowClickedCallback += ()=>
			{
				// A new row starts from a default model with a zero duration, which
				// createRowGarden turns into a true duration-is-zero flag for SetData.
				_irrigationGfx.AddNewGardenRow(createRowGarden(new GardenModel(0,127,true,TimeSpan.Zero)));
			};
		}

	}

	public Irrigation                        IrrigationNode { get { return _irrigationNode; } }
	public IEveClientController              Eve                { get { return _eve; } }
	public syvelinIGui3dEveIrrigationRowProController 		   IrrigationGfx    			  { get { return _irrigationGfx; } }
	public syvelinIGui3dBaseController		   baseGfx 		    { get { return _irrigationGfx; } }
	/// <summary>
	/// Returns "-1" once the node is null, for example after Destroy.
	/// </summary>
	public string                          referenceID        { get { if(_irrigationNode != null) return _irrigationNode.reference; return "-1"; } }
	public syvelin.Eden.SceneGraph.Base nodeBase { get { return _irrigationNode; } }

	public void Destroy()
	{
		msUtility.onChangeEditMode -= onChangeEditMode;
		if(_irrigationNode != null)
		{
			_irrigationNode.onValueChangeCallback 			-= onValueChangeCallback;
			_irrigationNode.onGuiBehaviourChangeCallback	-= onGuiBehaviourChangeCallback;

			//Switchのコールバック削除
			foreach(var zoneModel in _irrigationNode.zonesList)
			{
				zoneModel.onValueChangeCallback -= onZoneValueChangeCallback;
			}
		}

		// Clearing these makes isValid false, so any callback that still arrives returns early.
		_eve 		  = null;
		_irrigationNode   = null;
		_irrigationGfx = null;
	}

	public void UpdatePresentation()
	{
		if(_irrigationGfx != null)
			_irrigationGfx.Update();
	}

	//モデルのGUI制御に関する変更
	private void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
	{
		_irrigationGfx.isHide    = sender.isHide;
		_irrigationGfx.isDisable = sender.isDisable;
	}

	//モデルのValue変更
	private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
	{
		if(!isValid())
			return;

		Info nodeInfo = sender as Info;
		// Model means the change came from the node side and is pushed to eve; Eve-origin node
		// values need no action here.
		switch(eChanger)
		{
			case EChanger.Model:
				_eve.DispatchNodeValue(sender);
				break;
			case EChanger.Eve:

				break;
		}
	}

	//Zoneのモデルの変更
	private void onZoneValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
	{
		if(!isValid())
			return;

		Switch nodeSwitch = sender as Switch;
		switch(eChanger)
		{
			case EChanger.Model:
				_eve.DispatchNodeValue(sender);
				break;
			// For each row, the selected index picks a reference from the order of the row's zone
			// dictionary keys, the matching Switch is found, and a value of 1 maps to manualState
			// true.
			case EChanger.Eve:
				//Zoneの変更を行う
					if(_irrigationGfx.garderRows != null)
					{
						foreach(var row in _irrigationGfx.garderRows)
						{
							if(row != null)
							{
								// An out-of-range index or a reference with no matching zone
								// throws from the list index or First; the exception is logged and
								// the loop moves to the next row.
								try
								{
									var refereces = row.zones.Keys.ToList()[row.selectedZone];
									var model  = _irrigationNode.zonesList.Where(x=> x.reference == refereces).ToList().First();
									if(model != null)
									{
										row.manualState = (model.value == 1)?true:false;
									}
								}
								catch(Exception ex)
								{
									syvelin.Console.WriteLine(ex.Message);
								}
							}
						}
					}
				break;
		}
	}

	private void onChangeEditMode(EEditMode mode)
	{
		// Info, Normal and Recording turn timer mode off, the five timer and editing modes turn it
		// on, and unlisted modes leave it unchanged.
		switch(mode)
		{
			case EEditMode.Info:
			{
				if(_irrigationGfx != null)
					_irrigationGfx.isTimerMode = false;
			}
			break;
			case EEditMode.Normal:
			{
				if(_irrigationGfx != null)
					_irrigationGfx.isTimerMode = false;
			}
			break;
			case EEditMode.Recording:
			{
				if(_irrigationGfx != null)
					_irrigationGfx.isTimerMode = false;
			}
			break;
			case EEditMode.Timer:
			case EEditMode.EditUI:
			case EEditMode.ForceTimer:
			case EEditMode.Favorites:
			case EEditMode.TimerCalendar:
			{
				if(_irrigationGfx != null)
					_irrigationGfx.isTimerMode = true;	
			}
			break;
		}
	}

	private bool isValid()
	{
		return _irrigationGfx != null &&
			   _eve       != null &&
			   _irrigationNode   != null; 
	}

	private void onBuildOptions()
	{
		// Only EditUI acts: its remove action detaches the node from its parent and refreshes the
		// scene controller if one was given.
		switch(msUtility.editMode)
		{
			case EEditMode.Timer:
				break;
			case EEditMode.EditUI:
				{
					editUIMVController editorController = new editUIMVController(_irrigationNode, _irrigationGfx, true);
					editorController.onRemoveClicked = (editUIMVController sender) =>
					{
						_irrigationNode.parent.RemoveChild(_irrigationNode);
						if(_msSceneController != null)
						{
							_msSceneController.RefreshCurrentNode();
						}
					};
				}
				break;
		}
	}

	private syvelinIGui3dRowGardenProController createRowGarden(GardenModel model)
	{
		//Gardenの行追加
		var gardenRow = msFactory.CreateRowGarden("_gardenRow");
		// Keyed by reference, so a repeated reference keeps the first zone's name and adds no
		// second entry.
		Dictionary<string,string> zone = new Dictionary<string,string>();
		foreach(Switch z in _irrigationNode.zonesList)
		{
			if(!zone.ContainsKey(z.reference))
				zone.Add(z.reference,z.name);
		}
		gardenRow.zones = zone;
		var iconModel = IconModel.DeleteIcon;
		iconModel.IconTextureColor = Color.white;
		iconModel.IconSelectedTextureColor = Color.white;
		gardenRow.setOptionIcon(iconModel);
		gardenRow.onOptionClicked = (senders) =>
		{
			_irrigationGfx.RemoveGardenRow(senders);
		};

		// The second flag is true for a zero duration, and the third is true when the node's
		// timing type is Minutes.
		gardenRow.SetData(model,model.duration == TimeSpan.Zero,_irrigationNode.timingType == EIrrigationTimingType.Minutes);

		gardenRow.onZoneChange = (senders) =>
		{
			// Here selectedZone indexes zonesList directly, which lines up with the dictionary
			// order only while zone references are unique. A negative or too-large index shows the
			// zone as off.
			if(senders.selectedZone >= 0 && _irrigationNode.zonesList.Count > senders.selectedZone)
					senders.manualState = (_irrigationNode.zonesList[senders.selectedZone].value == 1)?true:false;
			else
			{
				//空の場合
				senders.manualState = false;
			}
		};

		gardenRow.onManualStateStateChange += (senders) =>
		{
			if(senders.selectedZone >= 0 && _irrigationNode.zonesList.Count > senders.selectedZone)
			{
				// Writes 1 for on and 0 for off to the selected Switch; on a Model-origin change,
				// the zone handler then dispatches it to eve.
				_irrigationNode.zonesList[senders.selectedZone].SetValue(senders.manualState ? (byte)1 : (byte)0);
			}
		};
		
		// Initial sync, using the same range check as onZoneChange.
		if(gardenRow.selectedZone >= 0 && _irrigationNode.zonesList.Count > gardenRow.selectedZone)
			gardenRow.manualState = (_irrigationNode.zonesList[gardenRow.selectedZone].value == 1)?true:false;
		else
		{
			//空の場合
			gardenRow.manualState = false;
		}

		return gardenRow;
	}

}
