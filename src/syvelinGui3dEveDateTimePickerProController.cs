/*
 * Builds a combined date and time picker from child widgets: two tab buttons, a year calendar, a
 * time picker, and OK and Cancel buttons. The children are all parented under a base button item.
 * onAwake creates the children and wires their events. SetMode then chooses which of the calendar
 * and time picker is active, and update_presentation lays the children out from the base item's
 * size. The size, layer and transparency callbacks keep that layout and those settings in step
 * with the base item. Values go in through the SetValue overloads and come back out through
 * GetCurrentDateTime or GetCurrentOffset, and both depend on the current mode.
 */
using System;
using UnityEngine;
using Gui = syvelin.Unity.Gui;

public class syvelinGui3dEveDateTimePickerProController : syvelinIGui3dEveDateTimePickerProController,syvelinIGui3dBaseController
{
    syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    syvelinIGui3dEveImageProController _dateButton;
    syvelinIGui3dEveImageProController _timeButton;
    syvelinIGui3dTimePickerProController _timePicker;
    syvelinIGui3dYearCalendarProController _calendar;
    syvelinIGui3dButtonProController _okButton;
    syvelinIGui3dButtonProController _cancelButton;
    /// <summary>
    /// The starting mode; onAwake applies it through SetMode once every child exists.
    /// </summary>
    EDateTimePickerMode _mode = EDateTimePickerMode.Time;
    syvelinGui3dEveDateTimePickerProEvent _onCancelCallback;
    syvelinGui3dEveDateTimePickerProEvent _onOkCallback;
    /// <summary>
    /// Cached copy of the time picker's days mask, kept in sync from both sides: the setter below
    /// pushes it to the picker, and the picker's change callback pulls it back.
    /// </summary>
    int _daysMask;
    /// <summary>
    /// Z offset captured in onAwake: the base's zHeight at that moment minus 0.001.
    /// </summary>
    float _zHeight;
    bool _isDaysSelectorEnabled;

    public syvelinGui3dEveDateTimePickerProController()
    {
    }

    public syvelinGui3dEveDateTimePickerProEvent onCancelCallback 
    {
        get { return _onCancelCallback; }
        set { _onCancelCallback = value; } 
    }
    
    public syvelinGui3dEveDateTimePickerProEvent onOkCallback 
    {
        get { return _onOkCallback; } 
        set { _onOkCallback = value; } 
    }

    /// <summary>
    /// The setter writes straight to _timePicker, so it may only be used after onAwake has created
    /// the picker.
    /// </summary>
    public int daysMask
    {
        get { return _daysMask; }
        set 
        { 
            _daysMask = value;
            _timePicker.daysMask = _daysMask;
        }
    }

    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    /// <summary>
    /// Adds the offset captured in onAwake to the base's current zHeight.
    /// </summary>
    public float zHeight { get { return _base.zHeight + _zHeight; } }
    public string label { get { return _base.text.text; } set { _base.text.text = value; } }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    /// <summary>
    /// Forwards the flag to the time picker and refreshes it right away, so this also needs onAwake
    /// to have run.
    /// </summary>
    public bool isDaysSelectorEnabled
    {
        get { return _isDaysSelectorEnabled; }
        set
        {
            _isDaysSelectorEnabled = value;
            _timePicker.useDaysSelector = value;
            _timePicker.Update();
        }
    }
    //***********************************************************************
    public void onAwake(MonoBehaviour behaviour)
	{
        _base.onAwake(behaviour);
        _base.onGfxStateCallback += onGfxState;	
        _base.text.text = string.Empty; _base.text.Update();	
		item.onScreenChangedCallback += onScreenChanged; 
        item.onLayerChangedCallback += onLayerChanged; 
        item.onSizeChangedCallback += onSizeChanged; 
        item.onTransparencyCallback += onTransparencyChanged;
        text.anchor = TextAnchor.MiddleLeft; text.Update();
		Vector3 newPosition = Vector3.zero;
        // Places the children 0.001 below the base's z height; this value becomes _zHeight at the
        // end of onAwake.
        newPosition.z = _base.zHeight + -0.001f;

        _dateButton = msFactory.CreateImage();
        _dateButton.item.transform.parent = _base.item.transform;
        _dateButton.item.name = "_dateButton";
        // The empty handler consumes graphic-state changes, so the tab colours are left to SetMode
        // alone.
        _dateButton.onGfxStateCallback += new syvelinGui3dImageProGfxEvent((syvelinIGui3dEveImageProController a, syvelinGui3dEveButtonPresetProController.EGfxState b) => { return; });

        _dateButton.item.mesh.texture = null;
        _dateButton.item.mesh.color = Gui.System.skin.eveBackgroundColorA;
        _dateButton.image = Gui.System.skin.calendarTexture;
        _dateButton.imageColor = Gui.System.skin.eveDefaultIconColor;
        _dateButton.onClickedCallback += new syvelinGui3dImageProEvent((syvelinIGui3dEveImageProController a, int b) => { SetMode(EDateTimePickerMode.Date); return; });
        _dateButton.text.text = string.Empty; _dateButton.text.Update();

        _timeButton = msFactory.CreateImage();
        _timeButton.item.transform.parent = _base.item.transform;
        _timeButton.item.name = "_timeButton";
        _timeButton.onGfxStateCallback += new syvelinGui3dImageProGfxEvent((syvelinIGui3dEveImageProController a, syvelinGui3dEveButtonPresetProController.EGfxState b) => { return; });

        _timeButton.item.mesh.texture = null;
        _timeButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
        _timeButton.image = Gui.System.skin.eveTimerTexture;
        _timeButton.imageColor =Gui.System.skin.eveDefaultIconColor;
        _timeButton.text.text = string.Empty;   _timeButton.text.Update();
        _timeButton.onClickedCallback += new syvelinGui3dImageProEvent((syvelinIGui3dEveImageProController a, int b) =>{SetMode(EDateTimePickerMode.Time);return;});

        _calendar = Gui.System.CreateYearCalendar();
        _calendar.item.transform.parent = _base.item.transform;
        _calendar.item.name = "_calendar";
        _calendar.item.mesh.texture = Gui.System.skin.eveBackgroundTexture;
        _calendar.item.mesh.color = Gui.System.skin.eveBackgroundColorB;
        // Tiles the background texture once per row height vertically. For example, an item 6 high
        // with rows 0.5 high gives a texture size of (1, 12).
        _calendar.item.mesh.textureSize = new Vector3(1, _base.item.size.y / msUtility.CalculateHeightRow(0.0f));
        _calendar.item.mesh.Update();

        // Passes the span from the first of the current month through yesterday to DisableDays, so
        // past days of this month are marked unavailable.
        DateTime beginDisableDays = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        DateTime endDisableDays = DateTime.Now.AddDays(-1);
        _calendar.DisableDays(msUtility.GetDaysByRange(beginDisableDays, endDisableDays));

        _calendar.titleBar.item.mesh.texture = null;
        _calendar.titleBar.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
        _calendar.titleBar.item.mesh.Update();

        // The lower bound is the current moment, while the upper bound is left open at
        // DateTime.MaxValue.
        _calendar.min = DateTime.Now;
        _calendar.max = DateTime.MaxValue;
        // Re-selects only the calendar's selectedDate on each click, which keeps the selection to
        // a single day.
        _calendar.onDaySelectedCallback += new syvelinGui3dYearCalendarProControllerDaySelectedEvent((syvelinIGui3dYearCalendarProController sender, syvelinIGui3dButtonProController selectedDay) => 
            { _calendar.SelectDays(new DateTime[] { _calendar.selectedDate }); });

        _okButton = Gui.System.CreateButton();
        _okButton.item.transform.parent = _base.item.transform;
		_okButton.onGfxStateCallback += new syvelinGui3dButtonProGfxEvent((syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) => 
			{ 
				// The Normal state shows colour A, and every other state shows colour C, which
				// gives visible press and hover feedback.
				if (eState == syvelinGui3dButtonProController.EGfxState.Normal)
				{ _okButton.item.mesh.color = Gui.System.skin.eveBackgroundColorA; }
				else
				{ _okButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC; }
			}
		);

        _okButton.item.mesh.texture = null;
        _okButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
		_okButton.item.mesh.Update();
		_okButton.text.text = "OK";
        _okButton.onClickedCallback += new syvelinGui3dButtonProEvent((syvelinIGui3dButtonProController a) =>
        {
            // The callback is optional; when none is assigned, the click does nothing. The Cancel
            // button follows the same pattern.
            if (_onOkCallback != null) { _onOkCallback(this); }
        });
        _okButton.text.Update();

        _cancelButton = Gui.System.CreateButton();
        _cancelButton.item.transform.parent = _base.item.transform;
        _cancelButton.onGfxStateCallback += new syvelinGui3dButtonProGfxEvent((syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) => 
			{ 
				if (eState == syvelinGui3dButtonProController.EGfxState.Normal)
				{ _cancelButton.item.mesh.color = Gui.System.skin.eveBackgroundColorA; }
				else
				{ _cancelButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC; }
			}
		);
        _cancelButton.item.mesh.texture = null;
        _cancelButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
		_cancelButton.item.mesh.Update();
		_cancelButton.text.text = "CANCEL";
        _cancelButton.text.Update();
        _cancelButton.onClickedCallback += new syvelinGui3dButtonProEvent((syvelinIGui3dButtonProController a) => 
        {
            if (_onCancelCallback != null) { _onCancelCallback(this); }
        });

        _timePicker = msFactory.CreateTimePicker("_timePicker");
        _timePicker.item.transform.parent = _base.item.transform;
        _timePicker.item.name = "_timePicker";
        // Pulls the mask back when the user edits it in the picker, so the daysMask getter stays
        // current.
        _timePicker.onDaysMaskChangeCallback += (a) => { _daysMask = _timePicker.daysMask; };
        
        // Must run last, because SetMode calls update_presentation, which reads every child
        // created above.
        SetMode(_mode);
        _zHeight = newPosition.z;
	}
	//***********************************************************************
	public void onDestroy()
	{
		_base.onDestroy();
	}
	//***********************************************************************
	void onScreenChanged(float swidth, float sheight) { update_presentation(); }
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
        // Copies the base object's new layer to all six children in one chained assignment.
        _dateButton.item.layer = _cancelButton.item.layer = _okButton.item.layer = _calendar.item.layer = _timePicker.item.layer = _timeButton.item.layer = oObj.layer;
	}
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { update_presentation(); }
	void onTransparencyChanged(float transparency)
	{
        // Applies the same transparency to all six children.
        _dateButton.item.transparency = _cancelButton.item.transparency = _okButton.item.transparency = _calendar.item.transparency = _timePicker.item.transparency = _timeButton.item.transparency = transparency;
	}
	//***********************************************************************

	void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
	{
        
	}
	//***********************************************************************

	void update_presentation()
	{
		Vector3 itemSize = _base.item.size;

        // OK takes the left half of the bottom row: x = 0 and y = -(height - rowHeight). With a 4
        // x 6 item and rows 0.5 high, it is 2 wide at y = -5.5.
        _okButton.item.size = new Vector3(itemSize.x / 2, msUtility.CalculateHeightRow());
        _okButton.item.transform.localPosition = new Vector3(0, -(itemSize.y - _okButton.item.size.y), -0.005f);

        _cancelButton.item.size = new Vector3(itemSize.x / 2, msUtility.CalculateHeightRow());
        // Cancel takes the right half of the bottom row, at x = width - width/2.
        _cancelButton.item.transform.localPosition = new Vector3(itemSize.x - _cancelButton.item.size.x, -(itemSize.y - _cancelButton.item.size.y), -0.005f);

        _dateButton.item.size = new Vector3(itemSize.x / 2, msUtility.CalculateHeightRow());
        // The date tab is half the width, so x = width/2 - width/2 = 0 puts it top left. The time
        // tab sits beside it at x = width/2.
        _dateButton.item.transform.localPosition = new Vector3(itemSize.x / 2 - _dateButton.item.size.x, 0, -0.001f);
        _dateButton.imageScale = msUtility.CalculateScale(_dateButton.item.size, 0.5f);
        _dateButton.item.mesh.Update();
        _dateButton.Update();

        _timeButton.item.size = new Vector3(itemSize.x / 2, msUtility.CalculateHeightRow());
        _timeButton.item.transform.localPosition = new Vector3(itemSize.x / 2, 0, -0.001f);
        _timeButton.imageScale = msUtility.CalculateScale(_timeButton.item.size, 0.5f);
        _timeButton.item.mesh.Update();
        _timeButton.Update();

        _calendar.item.mesh.textureSize = new Vector3(1, itemSize.y / msUtility.CalculateHeightRow());
        _calendar.item.mesh.Update();

        // In every mode except OnlyDate, the calendar sits below the tab row and above the button
        // row. With a 4 x 6 item and 0.5 rows, it is 4 x 5 at y = -0.5. In OnlyDate it starts at
        // the top and takes the tab row's space as well.
        if (_mode != EDateTimePickerMode.OnlyDate)
        {
            _calendar.item.size =
                new Vector3(itemSize.x, itemSize.y - _dateButton.item.size.y - _okButton.item.size.y);
            _calendar.item.transform.localPosition =
                new Vector3((itemSize.x - _calendar.item.size.x) / 2, -_dateButton.item.size.y, -0.001f);
        }
        else
        { 
            _calendar.item.size =
                new Vector3(itemSize.x, itemSize.y - _okButton.item.size.y);
            _calendar.item.transform.localPosition =
                new Vector3((itemSize.x - _calendar.item.size.x) / 2, 0, -0.001f);
        }

        _calendar.titleBar.item.mesh.textureSize = new Vector3(1, _calendar.titleBar.item.size.y / msUtility.CalculateHeightRow());
        _calendar.titleBar.item.mesh.Update();

        // The time picker gets the same treatment: below the tabs normally, and from the top in
        // OnlyTime and OnlyTimeOffset, where the tab buttons are hidden.
        if (_mode != EDateTimePickerMode.OnlyTime && _mode != EDateTimePickerMode.OnlyTimeOffset)
        {
            _timePicker.item.size =
                new Vector3(itemSize.x, itemSize.y - _dateButton.item.size.y - _okButton.item.size.y);
            _timePicker.item.transform.localPosition =
                new Vector3((itemSize.x - _timePicker.item.size.x) / 2, -_dateButton.item.size.y, -0.001f);
        }
        else
        {
            _timePicker.item.size =
                new Vector3(itemSize.x, itemSize.y - _okButton.item.size.y);
            _timePicker.item.transform.localPosition =
                new Vector3((itemSize.x - _timePicker.item.size.x) / 2, 0, -0.001f);

            _timeButton.Update();
        }
    }

    /// <summary>
    /// Selects the given day, makes it the calendar minimum, and shows its month. The hour and
    /// minute are copied to the time picker, and seconds are dropped.
    /// </summary>
    public void SetValue(DateTime date)
    {
        _calendar.SelectDays(new DateTime[] { date });
        _calendar.min = date;
        _calendar.SelectMonthYear(date);
        _calendar.Update();

        _timePicker.hours = (byte)date.Hour;
        _timePicker.minutes = (byte)date.Minute;
        _timePicker.Update();
    }

    public void SetValue(TimeSpan offset, bool inMinutes = false)
    {
        // Clears the day selection and shows the current month, starting at today.
        _calendar.SelectDays(new DateTime[]{});
        _calendar.min = DateTime.Now;
        _calendar.SelectMonthYear(DateTime.Now);
        _calendar.Update();
        // Without inMinutes, the picker shows hours and minutes. With inMinutes, the picker's
        // hours field carries total minutes and its minutes field carries seconds. For example,
        // 1h30m15s is stored as hours 90 and minutes 15. The casts to byte keep only the low 8
        // bits.
        if (!inMinutes)
        {
            _timePicker.hours = (byte)offset.Hours;
            _timePicker.minutes = (byte)offset.Minutes;
        }
        else
        {
            if(offset.Hours > 0)
            {
                _timePicker.hours = (byte)(offset.Minutes + offset.Hours * 60);
            }
            else
	        {
                _timePicker.hours = (byte)(offset.Minutes);
	        }

            _timePicker.minutes = (byte)offset.Seconds;
        }
    }

    public void SetMode(EDateTimePickerMode mode)
    {
        _mode = mode;
        // Date and Time switch between the calendar and the time picker and highlight the active
        // tab with colour A. The Only* modes hide both tab buttons.
        switch (_mode)
        {
            case EDateTimePickerMode.Date:
                _calendar.item.isActive = true;
                _timePicker.item.isActive = false;
                _timePicker.useDayTime = true;
                _dateButton.item.mesh.color = Gui.System.skin.eveBackgroundColorA;
                _timeButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
                break;

            case EDateTimePickerMode.Time:
                _calendar.item.isActive = false;
                _timePicker.item.isActive = true;
                _timePicker.useDayTime = true;
                _dateButton.item.mesh.color = Gui.System.skin.eveBackgroundColorC;
                _timeButton.item.mesh.color = Gui.System.skin.eveBackgroundColorA;
                break;

            case EDateTimePickerMode.OnlyDate:
                _calendar.item.isActive = true;
                _timePicker.item.isActive = false;
                _timePicker.useDayTime = true;
                _dateButton.item.isActive = false;
                _timeButton.item.isActive = false;
                break;

            case EDateTimePickerMode.OnlyTime:
                _calendar.item.isActive = false;
                _timePicker.item.isActive = true;
                _timePicker.useDayTime = true;
                _dateButton.item.isActive = false;
                _timeButton.item.isActive = false;
                break;

            case EDateTimePickerMode.OnlyTimeOffset:
                _calendar.item.isActive = false;
                _timePicker.item.isActive = true;
                _timePicker.useDayTime = false;
                _dateButton.item.isActive = false;
                _timeButton.item.isActive = false;
                // Offset mode turns off day-time handling and resets the picker to midnight today,
                // so the offset starts from zero.
                _timePicker.SetDateTime(
                    new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
                break;

            default:
                break;
        }

        // Re-lays out the children, because the calendar and time picker areas depend on the mode.
        update_presentation();
    }

    public DateTime GetCurrentDateTime()
    {
        // Combines the first selected calendar day with the picker's hour and minute, and seconds
        // are always 0. With no selection the date falls back to DateTime.MinValue, giving
        // 0001-01-01 at the picker time. OnlyTimeOffset mode always returns DateTime.MinValue.
        if (_mode != EDateTimePickerMode.OnlyTimeOffset)
        {
            DateTime date = DateTime.MinValue;
            DateTime[] selectedDays = _calendar.GetSelectedDays();
            if (selectedDays != null && selectedDays.Length > 0)
            {
                date = selectedDays[0];
            }
            
            return new DateTime(date.Year, date.Month, date.Day, _timePicker.hours, _timePicker.minutes, 0);
        }
        else
        {
	        return DateTime.MinValue;
        }
    }

    public TimeSpan GetCurrentOffset(bool inMinutes = false)
    {
        if (_mode == EDateTimePickerMode.OnlyTimeOffset)
        {
            // The inMinutes form mirrors SetValue: the picker's hours become minutes and its
            // minutes become seconds, so hours 90 and minutes 15 give 1h30m15s. Outside
            // OnlyTimeOffset mode the result is TimeSpan.MinValue.
            if (inMinutes)
            {
                return new TimeSpan(0, 0, _timePicker.hours, _timePicker.minutes, 0);
            }
            else
                return new TimeSpan(_timePicker.hours, _timePicker.minutes, 0); 
        }
        else
        {
            return TimeSpan.MinValue;
        }
    }
}
