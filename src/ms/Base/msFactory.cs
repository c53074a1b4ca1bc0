/*
 * Builds every Eve widget the same way: New makes a named GameObject on the GUI's main layer with
 * a BoxCollider, then a Create method adds the widget's component and returns its
 * syvelinController as the matching interface. Some components are classes of their own; others
 * are the generic syvelinGui3dPro with the controller type as its argument. A few Create methods
 * fix the object's name, and CreateIcon, CreateErrorRow and the tuner overload also set the
 * controller up. Only CreateCamerasnapshot skips New. New gives no object a parent, so callers
 * place it.
 */
using UnityEngine;

// Creates the Eve widgets: a GameObject named as asked, on the main layer, with a BoxCollider
// (a tap hits it) and the widget's MonoBehaviour (its Awake builds the widget); returns the
// widget's controller.
public static class msFactory
{
	/// <summary>
	/// The object is created active at the scene root. The collider is added before any widget
	/// component, so it already exists when that component's Awake runs. The layer is read from the
	/// GUI system's mainLayerID at the moment of the call.
	/// </summary>
	static GameObject New(string name)
	{
		GameObject obj = new GameObject(name);
		obj.layer = syvelin.Unity.Gui.System.mainLayerID;
		obj.AddComponent<BoxCollider>();
		return obj;
	}

	public static syvelinIGui3dEveRowProController CreateRow(string name)
	{
		// Unity runs a component's Awake inside AddComponent on an active object, so Awake has
		// finished before syvelinController is read.
		return New(name).AddComponent<syvelinGui3dEveRowPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowSwitchProController CreateSwitch(string name)
	{
		// Built the same way as CreateRow, but with the switch row component.
		return New(name).AddComponent<syvelinGui3dEveRowSwitchPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowPulseProController CreatePulse(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowPulsePro>().syvelinController;
	}

	public static syvelinIGui3dEveRowLockProController CreateLock(string name)
	{
		// Here the component is syvelinGui3dPro closed over the controller class; its
		// syvelinController has that class as its type and is handed back as the interface.
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowLockProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowShutterProController CreateShutter(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowShutterProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowScenarioProController CreateScenario(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowScenarioProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowSeekerProController CreateSeeker(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowSeekerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowInfoProController CreateInfo(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowInfoProController>>().syvelinController;
	}

	public static syvelinIGui3dEveIconProController CreateIcon(string name, Texture2D icon, Vector2 iconSize, Vector2 iconOffset, Color32 iconColor, Texture2D iconSelected, Vector2 iconSelectedSize, Vector2 iconSelectedOffset, Color32 iconSelectedColor, int id)
	{
		IconModel model = new IconModel();
		// The Vector2 sizes and offsets widen to Vector3 with z 0; this Init leaves the text
		// empty, the switch off and Value -1.
		model.Init(icon, iconSize, iconOffset, iconColor, iconSelected, iconSelectedSize, iconSelectedOffset, iconSelectedColor);
		syvelinGui3dEveIconProController controller = New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveIconProController>>().syvelinController;
		// Runs after AddComponent, so the controller receives the model and the caller's id only
		// after Awake has run.
		controller.Init(model, id);
		return controller;
	}

	public static syvelinIGui3dEveLabelProController CreateLabel(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveLabelProController>>().syvelinController;
	}

	// the row shown where a row failed to build
	public static syvelinIGui3dEveRowProController CreateErrorRow()
	{
		// Built like CreateRow, but always named "error", with its label set to "Error" before it
		// is returned.
		syvelinIGui3dEveRowProController row = New("error").AddComponent<syvelinGui3dEveRowPro>().syvelinController;
		row.label = "Error";
		return row;
	}

	public static syvelinIGui3dEveNumericPadProController CreateEveNumericPad(string name)
	{
		// Uses a component class of its own rather than the generic syvelinGui3dPro.
		return New(name).AddComponent<syvelinGui3dEveNumericPadPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowDropDownProController CreateDropDown(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowDropDownPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowRGBProController CreateRGBRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowRGBProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowHUEProController CreateHUERow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveHUERowPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowChronothermostatProController CreateChronotermostatRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowChronothermostatProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowRemoteControlProController CreateRemoteControlRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowRemoteControlProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowBarGraphProController CreateBarGraphRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowBarGraphProController>>().syvelinController;
	}

	public static syvelinIGui3dEveListViewProController CreateRowListView(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveListViewPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowInfoColorProController CreateInfoColor(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowInfoColorProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowWeekTimerCalendarProController CreateWeekTimerCalendarRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowWeekTimerCalendarProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRGBProController CreateColor(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRGBPro>().syvelinController;
	}

	public static syvelinIGui3dEveImageProController CreateImage()
	{
		// Takes no name, so every image object is called "image" and cannot be told apart by name.
		return New("image").AddComponent<syvelinGui3dPro<syvelinGui3dEveImageProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowClimaProController CreateRowClima(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowClimaProController>>().syvelinController;
	}

	public static syvelinIGui3dEveClimaProController CreateClima()
	{
		// Named "clima" every time; callers cannot pass a name.
		return New("clima").AddComponent<syvelinGui3dEveClimaPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowCheckInProController CreateRowCheckIn(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowCheckInProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowFormProController CreateFormRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowFormProController>>().syvelinController;
	}

	public static syvelinIGui3dEveIrrigationRowProController CreateIrrigationRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveIrrigationRowPro>().syvelinController;
	}

	public static syvelinIGui3dTimePickerProController CreateTimePicker(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dTimePickerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveTimerProController CreateTimer(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveTimerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveDatePickerProController CreateDatePicker(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveDatePickerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveChronothermostatProController CreateChronothermostat(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveChronothermostatProController>>().syvelinController;
	}

	public static syvelinIGui3dTimingSchedulerProController CreateTimingScheduler(string name)
	{
		return New(name).AddComponent<syvelinGui3dTimingSchedulerPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowRemoteScenarioProController CreateRemoteScenario(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowRemoteScenarioPro>().syvelinController;
	}

	public static syvelinIGui3dEveFavoritesRowProController CreateFavoritesRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveFavoritesRowPro>().syvelinController;
	}

	public static syvelinIGui3dEveDateTimePickerProController CreateDateTimePicker(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveDateTimePickerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveChartProController CreateChart()
	{
		// Always named "chart"; charts are told apart by reference, not by name.
		return New("chart").AddComponent<syvelinGui3dEveChartPro>().syvelinController;
	}

	public static syvelinIGui3dEveSeatProController CreateSeat(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveSeatPro>().syvelinController;
	}

	public static syvelinIGui3dEveDynamicProController CreateDynamic(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveDynamicPro>().syvelinController;
	}

	public static syvelinIGui3dEveRemotePlayerProController CreateRemotePlayer(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRemotePlayerPro>().syvelinController;
	}

	public static syvelinIGui3dEveRemoteControlProController CreateRemoteControl(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRemoteControlPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowSliderProController CreateSlider(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowSliderPro>().syvelinController;
	}

	public static syvelinIGui3dEveLoginRowProController CreateLoginItem(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveLoginRowProController>>().syvelinController;
	}

	public static syvelinIGui3dEveEditLoginProController CreateEditLogin()
	{
		// The object is always called "editLogin".
		return New("editLogin").AddComponent<syvelinGui3dEveEditLoginPro>().syvelinController;
	}

	public static syvelinIGui3dEvePinButtonMatrixProController CreatePin(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEvePinButtonMatrixProController>>().syvelinController;
	}

	public static syvelinIGui3dEveScreenOrientationSelectorProController CreateScreenOrientationSelector()
	{
		// Always named "screenOrientationSelector", like the other fixed-name widgets in this
		// class.
		return New("screenOrientationSelector").AddComponent<syvelinGui3dPro<syvelinGui3dEveScreenOrientationSelectorProController>>().syvelinController;
	}

	public static syvelinIGui3dNotificationViewerProController CreateNotificationViewer(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dNotificationViewerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveInputTextProController CreateInputText(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveInputTextPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowInfoColorTextProController CreateInfoColorText(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowInfoColorTextProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowBrowserProController CreateBrowser(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowBrowserProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowChartProController CreateChartRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowChartPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowDatePickerProController CreateDatePickerRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowDatePickerPro>().syvelinController;
	}

	public static syvelinIGui3dEveIPCameraProController CreateIPCamera(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveIPCameraPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowTimerEditorProController CreateTimerEditorRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowTimerEditorPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowTunerProController CreateTuner(string name)
	{
		// The plain overload; the overload below also starts from it, so both go through New.
		return New(name).AddComponent<syvelinGui3dEveRowTunerPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowTunerProController CreateTuner(string name, float min, float max, float step, int digits, string unit)
	{
		// Range and format are set after CreateTuner returns, so the component's Awake runs before
		// any of them. For example, ("temp", 5, 30, 0.5f, 1, "C") gives minValue 5, maxValue 30,
		// increment 0.5 and numberOfDigit 1.
		syvelinIGui3dEveRowTunerProController tuner = CreateTuner(name);
		tuner.minValue = min;
		tuner.maxValue = max;
		tuner.increment = step;
		tuner.numberOfDigit = digits;
		tuner.measurementUnit = unit;
		return tuner;
	}

	public static syvelinIGui3dEveCustomRowProController CreateCustomRow(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveCustomRowPro>().syvelinController;
	}

	public static syvelinIGui3dEveForceTimerProController CreateForceTimer(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveForceTimerProController>>().syvelinController;
	}

	public static syvelinIGui3dFavoriteEventSummaryProController CreateFavoriteEventSummary(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dFavoriteEventSummaryProController>>().syvelinController;
	}

	public static syvelinIGui3dRemoteScenarioEventSummaryProController CreateRemoteScenarioEventSummary(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dRemoteScenarioEventSummaryProController>>().syvelinController;
	}

	public static syvelinIGui3dEvePopUpProController CreatePopUp()
	{
		// Always named "popUp".
		return New("popUp").AddComponent<syvelinGui3dEvePopUpPro>().syvelinController;
	}

	public static syvelinIGui3dEveRowSchedulerProController CreateRowScheduler(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveRowSchedulerPro>().syvelinController;
	}

	public static syvelinIGui3dEveLoginProController CreateLogin(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveLoginPro>().syvelinController;
	}

	public static syvelinIGui3dEveDashboardLoginProController CreateDashboardLogin(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveDashboardLoginPro>().syvelinController;
	}

	public static syvelinIGui3dEvePowerMeterProController CreatePowerMeter(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEvePowerMeterProController>>().syvelinController;
	}

	public static syvelinIGui3dEveRowWidgetDimmerProController CreateRowWidgetDimmer(string name)
	{
		return New(name).AddComponent<syvelinGui3dPro<syvelinGui3dEveRowWidgetDimmerProController>>().syvelinController;
	}

	public static syvelinIGui3dEveCheckInProController CreateCheckIn()
	{
		// Always named "checkIn".
		return New("checkIn").AddComponent<syvelinGui3dEveCheckInPro>().syvelinController;
	}

	public static syvelinIGui3dRowGardenProController CreateRowGarden(string name)
	{
		return New(name).AddComponent<syvelinGui3dRowGardenPro>().syvelinController;
	}

	public static syvelinIGui3dCameraSnapshotProController CreateCamerasnapshot()
	{
		// Calls the GUI system's CreateCameraSnapshot instead of New, so the layer, collider and
		// name are whatever that call gives.
		return syvelin.Unity.Gui.System.CreateCameraSnapshot();
	}

	public static syvelinIGui3dEveEditModeProController CreateEditMode(string name)
	{
		return New(name).AddComponent<syvelinGui3dEveEditModePro>().syvelinController;
	}

	public static syvelinIGui3dEveFormProController CreateForm()
	{
		// Always named "form", like the other widgets built without a name argument.
		return New("form").AddComponent<syvelinGui3dEveFormPro>().syvelinController;
	}
}
