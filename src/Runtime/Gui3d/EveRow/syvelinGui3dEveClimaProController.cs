/*
 * Five child controls are stacked as rows under the panel's own item, and update_presentation lays
 * them out again when the size changes, when Update runs or when power changes. onAwake has to run
 * first, because it creates the children. Until _fanSpeed, the last one made, exists,
 * update_presentation does nothing. Each child's callback is passed on as one of the panel's own
 * events, with the panel as the sender. The mode and fan speed options come from SetModes and
 * SetFanSpeeds, and the properties read and write the drop-downs' selected indexes.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelin.Unity.Gui;

// The clima panel: the power button, the room temperature, the set point (a tuner), the mode and
// the fan speed (drop-downs of the clima's options); each change a person makes is raised.
public class syvelinGui3dEveClimaProController : syvelinIGui3dEveClimaProController, syvelinIGui3dBaseController
{
	/// <summary>
	/// The panel's own background item; item, text and zHeight all go through it.
	/// </summary>
	private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
	private syvelinIGui3dButtonProController _power;
	private syvelinIGui3dTextProController _temperature;
	private syvelinIGui3dEveRowTunerProController _setPoint;
	private syvelinIGui3dDropDownProController _mode;
	private syvelinIGui3dDropDownProController _fanSpeed;
	/// <summary>
	/// Depth offset added to _base's depth. It stays 0 until onAwake sets it to -0.001, so every
	/// row sits just off the background's depth.
	/// </summary>
	private float _zHeight;

	private syvelinGui3dEveClimaProEvent _onPowerChange;
	private syvelinGui3dEveClimaProEvent _onSetPointChange;
	private syvelinGui3dEveClimaProEvent _onModeChange;
	private syvelinGui3dEveClimaProEvent _onFanSpeedChange;

	public syvelinIGui3dItem item { get { return _base.item; } }
	public syvelinIGui3dMeshText text { get { return _base.text; } }
	public float zHeight { get { return _base.zHeight + _zHeight; } }

	public syvelinIGui3dEveRowTunerProController Tuner { get { return _setPoint; } }

	public bool power
	{
		get { return _power.selected; }
		// Redraws so the button's label follows the new state, because update_presentation writes
		// "ON" or "OFF" from selected.
		set { _power.selected = value; update_presentation(); }
	}

	public string temperature
	{
		get { return _temperature.text.text; }
		// The mesh text only shows the new string after its Update call.
		set { _temperature.text.text = value; _temperature.text.Update(); }
	}

	public int mode
	{
		get { return _mode.selectedItem; }
		set { _mode.selectedItem = value; }
	}

	public int fanSpeed
	{
		get { return _fanSpeed.selectedItem; }
		set { _fanSpeed.selectedItem = value; }
	}

	public syvelinGui3dEveClimaProEvent onPowerChange
	{
		get { return _onPowerChange; }
		set { _onPowerChange = value; }
	}

	public syvelinGui3dEveClimaProEvent onSetPointChange
	{
		get { return _onSetPointChange; }
		set { _onSetPointChange = value; }
	}

	public syvelinGui3dEveClimaProEvent onModeChange
	{
		get { return _onModeChange; }
		set { _onModeChange = value; }
	}

	public syvelinGui3dEveClimaProEvent onFanSpeedChange
	{
		get { return _onFanSpeedChange; }
		set { _onFanSpeedChange = value; }
	}

	public void SetModes(List<string> modes)
	{
		// Replaces every option and resets the selection to index 0 (see set_items).
		set_items(_mode, modes);
	}

	public void SetFanSpeeds(List<string> fanSpeeds)
	{
		set_items(_fanSpeed, fanSpeeds);
	}

	public void Update()
	{
		_base.Update();
		update_presentation();
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		_base.onAwake(behaviour);
		// Any resize lays all five rows out again at the new width.
		item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
		item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
		{
			// Children follow the panel's layer, so they are drawn and picked together with it.
			_power.item.layer = _temperature.item.layer = _setPoint.item.layer = _mode.item.layer = _fanSpeed.item.layer = oObj.layer;
		};
		item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
		// The panel starts at the full app screen size.
		item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
		text.text = string.Empty;
		text.Update();

		_power = syvelin.Unity.Gui.System.CreateButton();
		_power.item.name = "_power";
		_power.item.transform.parent = item.transform;
		// As a toggle, each click flips selected; the handler then redraws before raising, so
		// listeners reading power see the label already matching.
		_power.toggle = true;
		_power.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
		{
			update_presentation();
			if (_onPowerChange != null)
				_onPowerChange(this);
		};

		_temperature = syvelin.Unity.Gui.System.CreateText();
		_temperature.item.name = "_temperature";
		_temperature.item.transform.parent = item.transform;
		_temperature.item.mesh.color = Color.clear;
		_temperature.item.isInteractive = false;
		_temperature.text.anchor = TextAnchor.MiddleCenter;
		_temperature.text.text = "--";
		_temperature.text.Update();

		// The set point tuner comes from msFactory rather than the GUI system, and its changes are
		// raised without a redraw.
		_setPoint = msFactory.CreateTuner("_setPoint");
		_setPoint.item.transform.parent = item.transform;
		_setPoint.onValueChangeCallback += (syvelinIGui3dEveRowTunerProController sender) =>
		{
			if (_onSetPointChange != null)
				_onSetPointChange(this);
		};

		_mode = syvelin.Unity.Gui.System.CreateDropDown();
		_mode.item.name = "_mode";
		_mode.item.transform.parent = item.transform;
		_mode.onSelectionChangedCallback += (syvelinIGui3dDropDownProController sender) =>
		{
			if (_onModeChange != null)
				_onModeChange(this);
		};

		_fanSpeed = syvelin.Unity.Gui.System.CreateDropDown();
		_fanSpeed.item.name = "_fanSpeed";
		_fanSpeed.item.transform.parent = item.transform;
		_fanSpeed.onSelectionChangedCallback += (syvelinIGui3dDropDownProController sender) =>
		{
			if (_onFanSpeedChange != null)
				_onFanSpeedChange(this);
		};

		// Set only after all children exist, so the update_presentation call that follows is the
		// first one that actually lays anything out.
		_zHeight = -0.001f;
		update_presentation();
	}

	public void onDestroy()
	{
		_base.onDestroy();
	}

	private void set_items(syvelinIGui3dDropDownProController dropDown, List<string> names)
	{
		// The list is rebuilt in the order given, and selectedItem is set to 0 even when the list
		// is empty.
		dropDown.ClearAllItems();
		foreach (string name in names)
			dropDown.AddItem(name);
		dropDown.selectedItem = 0;
	}

	// one row each, from the top: power, temperature, set point, mode, fan speed
	private void update_presentation()
	{
		// _fanSpeed is created last in onAwake, so a null here means the children are not all
		// there yet, and every caller returns quietly.
		if (_fanSpeed == null)
			return;

		// One row height h: rows go at y = 0, -h, -2h, -3h, -4h from the top. For example, h = 0.1
		// puts the fan speed row at -0.4, and all rows share the same z.
		float heightRow = msUtility.CalculateHeightRow(0);
		float width = item.size.x;
		float z = _base.zHeight + _zHeight;

		_power.label = _power.selected ? "ON" : "OFF";
		syvelinIGui3dBaseController[] rows = { _power, _temperature, _setPoint, _mode, _fanSpeed };
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i].item.size = new Vector3(width, heightRow);
			rows[i].item.transform.localPosition = new Vector3(0, -heightRow * i, z);
			rows[i].Update();
		}
	}
}
