/*
 * Drives one schedule row in the 3D GUI: a start and end date, each with a calendar button, plus
 * delete, option and daily-interval buttons, a weekday strip and two divider lines, all laid over
 * a button controller used as the base. onAwake must run first, because it creates every child
 * that Update, the properties and the handlers use. Clicking a date opens a full-screen date-time
 * picker. Its OK handler checks the picked value against the other date, copies the picker's day
 * mask, raises the date-time callback and destroys the picker. update_presentation recomputes the
 * layout on each Update and on every screen or size change.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class syvelinGui3dEveRowSchedulerProController : syvelinIGui3dEveRowSchedulerProController, syvelinIGui3dBaseController
{
  private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
  private syvelinIGui3dButtonProController _startButton = null;
  private syvelinIGui3dTextProController _startDateText = null;
  private syvelinIGui3dButtonProController _endButton = null;
  private syvelinIGui3dTextProController _endDateText = null;
  private syvelinIGui3dEveDateTimePickerProController _dateTimePicker = null;
  /// <summary>
  /// Built once in onAwake from the short day names. update_gfx_days reads it one character per day
  /// index, 0 to 6.
  /// </summary>
  private string _daysNames = string.Empty;
  private syvelinIGui3dButtonProController _deleteButton = null;
  private syvelinIGui3dButtonProController _optionButton = null;
  private syvelinIGui3dButtonProController _dailyIntervalButton = null;
  private syvelinIGui3dTextProController _textDays = null;
  /// <summary>
  /// Bit i (1 &lt;&lt; i, i from 0 to 6) set means character i of _daysNames is drawn highlighted.
  /// </summary>
  private int _currentDaysMask = 0;
  /// <summary>
  /// Rich-text colour that wraps the highlighted days in update_gfx_days.
  /// </summary>
  private string _editRichTextColor = "#FFFFFFFF";
  private string _id = string.Empty;

  private syvelinGui3dMeshChart _lines = null;
  /// <summary>
  /// Points 0–1 underline the start date text at half the row height. Points 2–3 span the full row
  /// width at its bottom edge. Both are set in update_presentation.
  /// </summary>
  private Vector3[] _linesPoints = new Vector3[4];
  private Color[] _linesColors = new Color[4];

  private string _actualValue = string.Empty;
  /// <summary>
  /// MinValue and MaxValue are the defaults, so before any edit the OK handler accepts any picked
  /// start below MaxValue as earlier than the end.
  /// </summary>
  private DateTime _currentStartDateTime = DateTime.MinValue;
  private DateTime _currentEndDateTime = DateTime.MaxValue;

  private syvelinGui3dEveRowSchedulerProEvent _onEditValueCallback = null;
  private syvelinGui3dEveRowSchedulerProEvent _onDeleteCallback = null;
  private syvelinGui3dEveRowSchedulerProEvent _onOptionButtonCallback = null;
  private syvelinGui3dEveRowSchedulerProEvent _onDailyIntervalValueChangeCallback = null;
  private syvelinGui3dEveRowSchedulerProEvent _onDateTimeValueChangeCallback = null;

  /// <summary>
  /// Set at the end of onAwake to the children's z (base zHeight minus 0.001). The zHeight getter
  /// adds the base zHeight on top of it.
  /// </summary>
  private float _zHeight = 0;

  #region Public Properties
  public string componentValue
  {
    get
    {
      return (_actualValue);
    }
  }

  public syvelinGui3dEveRowSchedulerProEvent onEditValueCallback
  {
    get { return _onEditValueCallback; }
    set { _onEditValueCallback = value; }
  }
  public syvelinGui3dEveRowSchedulerProEvent onDeleteCallback
  {
    get { return _onDeleteCallback; }
    set { _onDeleteCallback = value; }
  }
  public syvelinGui3dEveRowSchedulerProEvent onOptionButtonCallback
  {
    get { return _onOptionButtonCallback; }
    set { _onOptionButtonCallback = value; }
  }
  public syvelinGui3dEveRowSchedulerProEvent onDailyIntervalValueChangeCallback
  {
    get { return _onDailyIntervalValueChangeCallback; }
    set { _onDailyIntervalValueChangeCallback = value; }
  }

  public syvelinGui3dEveRowSchedulerProEvent onDateTimeValueChangeCallback
  {
    get { return _onDateTimeValueChangeCallback; }
    set { _onDateTimeValueChangeCallback = value; }
  }

  /// <summary>
  /// The setter refreshes the displayed text, so it needs onAwake to have run. Unlike the picker's
  /// OK handler, it does not compare the value with endDateTime.
  /// </summary>
  public DateTime startDateTime
  {
    get
    {
      return (_currentStartDateTime);
    }
    set
    {
      _currentStartDateTime = value;
      _startDateText.text.text = msUtility.ToStringWithCulture(value, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
      _startDateText.text.Update();
    }
  }

  public DateTime endDateTime
  {
    get
    {
      return (_currentEndDateTime);
    }
    set
    {
      _currentEndDateTime = value;
      _endDateText.text.text = msUtility.ToStringWithCulture(value, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
      _endDateText.text.Update();
    }
  }

  /// <summary>
  /// Assigning redraws the weekday strip through update_gfx_days.
  /// </summary>
  public int dayMask
  {
    get { return _currentDaysMask; }
    set
    {
      _currentDaysMask = value;
      update_gfx_days(_currentDaysMask);
    }
  }

  public string ID
  {
    get
    {
      return (_id);
    }
    set
    {
      _id = value;
    }
  }

  /// <summary>
  /// Reads and writes the toggle button's selected state. onDailyIntervalValueChangeCallback is
  /// raised only from that button's click handler.
  /// </summary>
  public bool isDailyInterval
  {
    get 
    { 
      return _dailyIntervalButton.selected; 
    }
    set 
    { 
      _dailyIntervalButton.selected = value; 
    }
  }
  #endregion
  #region Interfaces
  public syvelinIGui3dItem item
  {
    get
    {
      return _base.item;
    }
  }

  public syvelinIGui3dMeshText text
  {
    get
    {
      return _base.text;
    }
  }
  /// <summary>
  /// zHeight returns the current element height plus this component height.
  /// </summary>
  public float zHeight
  {
    get
    {
      return (_base.zHeight + _zHeight);
    }
  }
  #endregion

  public void Update()
  {
    _base.Update();
    update_presentation();
  }

  /// <summary>
  /// The base must be awakened first, because item and text below come from it. Every child is
  /// parented to the base transform, so all positions set in update_presentation are local to the
  /// row.
  /// </summary>
  public void onAwake(MonoBehaviour behaviour)
  {
    _base.onAwake(behaviour);
    _base.onGfxStateCallback += new syvelinGui3dButtonProGfxEvent(onGfxState);

    _base.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
    _base.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;
    // A texture height of one row unit; update_presentation later rescales it to the row's real
    // height.
    _base.item.mesh.textureSize = new Vector2(1, msUtility.CalculateHeightRow(0));

    item.onScreenChangedCallback += onScreenChanged;
    item.onLayerChangedCallback += onLayerChanged;
    item.onSizeChangedCallback += onSizeChanged;
    item.onTransparencyCallback += onTransparencyChanged;

    text.anchor = TextAnchor.MiddleLeft;
    text.text = string.Empty;
    text.Update();

    Vector3 pLocalPosition = Vector3.zero;
    // Places children 0.001 toward the camera side of the base so they draw over its background.
    pLocalPosition.z = this._base.zHeight + -0.001f;


    //----------------------------------------------
    // Start button
    //----------------------------------------------
    _startButton = syvelin.Unity.Gui.System.CreateButton();
    _startButton.item.gameObject.name = "_startButton";
    _startButton.item.gameObject.transform.parent = this._base.item.transform;
    _startButton.onGfxStateCallback += (sender, state) =>
    {

    };

    _startButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.calendarTexture;
    _startButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
    _startButton.text.text = string.Empty;
    _startButton.text.Update();
    // The calendar icon and the date text both open the picker in start mode.
    _startButton.onClickedCallback += (sender) =>
    {
      this.openDateTimePicker(true);
    };

    _startDateText = syvelin.Unity.Gui.System.CreateText();
    _startDateText.item.name = "_startDateText";
    _startDateText.item.mesh.color = Color.clear;
    _startDateText.item.transform.parent = _base.item.transform;
    _startDateText.text.text = msUtility.ToStringWithCulture(_currentStartDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
    _startDateText.text.anchor = TextAnchor.MiddleLeft;
    _startDateText.text.Update();
    _startDateText.item.selectionCallbacks.onClickedCallback += (a) =>
    {
      this.openDateTimePicker(true);
    };

    //----------------------------------------------
    // End button
    //----------------------------------------------
    _endButton = syvelin.Unity.Gui.System.CreateButton();
    _endButton.item.gameObject.name = "_endButton";
    _endButton.item.gameObject.transform.parent = _base.item.transform;
    _endButton.onGfxStateCallback += (sender, state) =>
    {

    };

    _endButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.calendarTexture;
    _endButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
    _endButton.text.text = string.Empty;
    _endButton.text.Update();
    // Passing false puts the picker in end mode, so its OK result updates the end date.
    _endButton.onClickedCallback += (sender) =>
    {
      this.openDateTimePicker(false);
    };

    _endDateText = syvelin.Unity.Gui.System.CreateText();
    _endDateText.item.name = "_endDateText";
    _endDateText.item.mesh.color = Color.clear;
    _endDateText.item.transform.parent = _base.item.transform;
    _endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
    _endDateText.text.anchor = TextAnchor.MiddleLeft;
    _endDateText.text.Update();
    _endDateText.item.selectionCallbacks.onClickedCallback += (a) =>
      {
        this.openDateTimePicker(false);
      };

    //----------------------------------------------
    // Lines
    //----------------------------------------------
    _lines = new syvelinGui3dMeshChart(0);
    _lines.Init();
    _lines.gameObject.name = "_lines";
    _lines.gameObject.transform.parent = _base.item.transform;
    _lines.gameObject.transform.localPosition = pLocalPosition;
    _lines.gameObject.transform.Rotate(0, 0, 90);
    _lines.eType = EChartType.MixedLine;
    _lines.color = Color.white;

    // All four points stay at zero until the first update_presentation lays them out.
    for (int i = 0; i < _linesColors.Length; ++i)
    {
      _linesColors[i] = syvelin.Unity.Gui.System.skin.eveLineColor;
      _linesPoints[i] = Vector3.zero;
    }

    //----------------------------------------------
    // Delete button
    //----------------------------------------------
    _deleteButton = syvelin.Unity.Gui.System.CreateButton();
    _deleteButton.item.gameObject.name = "_deleteButton";
    _deleteButton.item.gameObject.transform.parent = _base.item.transform;
    _deleteButton.onGfxStateCallback += (sender, state) =>
    {

    };

    _deleteButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.trashTexture;
    _deleteButton.item.mesh.color = Color.red;
    _deleteButton.text.text = string.Empty;
    _deleteButton.text.Update();
    // Only notifies the subscriber; the row does not remove itself.
    _deleteButton.onClickedCallback += (a) =>
    {
      if (_onDeleteCallback != null)
        _onDeleteCallback(this);
    };

    //----------------------------------------------
    // Option button
    //----------------------------------------------
    _optionButton = syvelin.Unity.Gui.System.CreateButton();
    _optionButton.item.gameObject.name = "_optionButton";
    _optionButton.item.gameObject.transform.parent = _base.item.transform;
    _optionButton.onGfxStateCallback += (sender, state) =>
    {

    };

    // With no texture and a clear colour the option button stays invisible until SetOptionIcon
    // supplies an icon.
    _optionButton.item.mesh.texture = null;
    _optionButton.item.mesh.color = Color.clear;
    _optionButton.text.text = string.Empty;
    _optionButton.text.Update();
    _optionButton.onClickedCallback += (a) =>
    {
      if (_onOptionButtonCallback != null)
        _onOptionButtonCallback(this);
    };

    //----------------------------------------------
    // Daily button
    //----------------------------------------------
    _dailyIntervalButton = syvelin.Unity.Gui.System.CreateButton();
    _dailyIntervalButton.item.gameObject.name = "_dailyIntervalButton";
    _dailyIntervalButton.item.gameObject.transform.parent = _base.item.transform;
    // Toggle mode keeps a selected state between clicks, and isDailyInterval reports that state.
    _dailyIntervalButton.toggle = true;
    _dailyIntervalButton.onGfxStateCallback += (a, b) =>
    {

    };

    _dailyIntervalButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;
    _dailyIntervalButton.item.mesh.color = Color.clear;
    _dailyIntervalButton.text.text = string.Empty;
    _dailyIntervalButton.text.Update();
    _dailyIntervalButton.onClickedCallback += (a) =>
    {
      if (_onDailyIntervalValueChangeCallback != null)
        _onDailyIntervalValueChangeCallback(this);
    };

    //----------------------------------------------
    // Days
    //----------------------------------------------
    string[] _dayNames = syvelin.Unity.Gui.System.GetShortDays();

    // Appends entries 1 onward and then entry 0, so the first entry of GetShortDays moves to the
    // end of the strip.
    for (int i = 1; i < _dayNames.Length; ++i)
    {
      _daysNames += _dayNames[i].ToUpper();
    }

    _daysNames += _dayNames[0].ToUpper();

    _textDays = syvelin.Unity.Gui.System.CreateText();
    _textDays.item.name = "_textDays";
    _textDays.text.text = _daysNames;
    _textDays.text.anchor = TextAnchor.MiddleCenter;
    // Unselected days use the disabled colour. Selected ones get colour tags, which need the rich
    // text enabled below.
    _textDays.text.color = syvelin.Unity.Gui.System.skin.textDisabledColor;
    _textDays.text.lineSpacing = 0.8f;
    _textDays.item.transform.parent = _base.item.transform;
    _textDays.text.richText = true;
    _textDays.text.overflow = true;
    _textDays.text.Update();
    _textDays.item.mesh.color = Color.clear;
    _textDays.item.mesh.Update();

    _zHeight = pLocalPosition.z;
  }

  /// <summary>
  /// The picker comes from msFactory and is never parented to the row, so it is destroyed here
  /// explicitly before the base.
  /// </summary>
  public void onDestroy()
  {
    if (_dateTimePicker != null)
    {
      UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
      _dateTimePicker = null;
    }

    _base.onDestroy();
  }

  private void onScreenChanged(float w, float h)
  {
    this.update_presentation();
  }

  /// <summary>
  /// Copies the new layer to every child, including an open picker, so that all of them render on
  /// the same layer as the row.
  /// </summary>
  private void onLayerChanged(GameObject oObj, int previousLayer)
  {
    if (_textDays != null) _textDays.item.layer = oObj.layer;
    if (_startButton != null) _startButton.item.layer = oObj.layer;
    if (_startDateText != null) _startDateText.item.layer = oObj.layer;
    if (_endButton != null) _endButton.item.layer = oObj.layer;
    if (_endDateText != null) _endDateText.item.layer = oObj.layer;
    if (_dateTimePicker != null) _dateTimePicker.item.layer = oObj.layer;
    if (_deleteButton != null) _deleteButton.item.layer = oObj.layer;
    if (_lines != null) _lines.gameObject.layer = oObj.layer;
    if (_optionButton != null) _optionButton.item.layer = oObj.layer;
    if (_dailyIntervalButton != null) _dailyIntervalButton.item.layer = oObj.layer;
  }

  private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
  {
    update_presentation();
  }

  /// <summary>
  /// Passes the transparency down to each child and to the line chart.
  /// </summary>
  private void onTransparencyChanged(float transparency)
  {
    if (_textDays != null) _textDays.item.transparency = transparency;
    if (_startButton != null) _startButton.item.transparency = transparency;
    if (_startDateText != null) _startDateText.item.transparency = transparency;
    if (_endButton != null) _endButton.item.transparency = transparency;
    if (_endDateText != null) _endDateText.item.transparency = transparency;
    if (_dateTimePicker != null) _dateTimePicker.item.transparency = transparency;
    if (_deleteButton != null) _deleteButton.item.transparency = transparency;
    if (_lines != null) _lines.transparency = transparency;
    if (_optionButton != null) _optionButton.item.transparency = transparency;
    if (_dailyIntervalButton != null) _dailyIntervalButton.item.transparency = transparency;
  }
  private void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
  {

  }
  /// <summary>
  /// Lays the row out right to left from the delete column, with y growing downward as negative
  /// values. Example, row 400×80: the icon side is min(x,y)/2 = 40. Delete sits at (360,−40) and
  /// option at (360,0). The days text is 80×40 at (280,0), and the daily button at (300,−40). Start
  /// goes at (0,0) with its text 240 wide at (40,0). End goes at (0,−40) with its text at (40,−40).
  /// </summary>
  private void update_presentation()
  {
    // Divides by the row unit height so the background texture repeats once per row unit
    // vertically.
    _base.item.mesh.textureSize = new Vector2(1, _base.item.size.y / msUtility.CalculateHeightRow(0));

    // Icons are half of the shorter side, so they fit two to a column whatever the row's aspect.
    if (_base.item.size.x > _base.item.size.y)
      _deleteButton.item.size = new Vector3(_base.item.size.y / 2, _base.item.size.y / 2);
    else
      _deleteButton.item.size = new Vector3(_base.item.size.x / 2, _base.item.size.x / 2);

    _optionButton.item.size = _deleteButton.item.size;
    _dailyIntervalButton.item.size = _deleteButton.item.size;

    _deleteButton.item.transform.localPosition = new Vector3(_base.item.size.x - _deleteButton.item.size.x, -(_base.item.size.y - _deleteButton.item.size.y), -0.001f);
    _deleteButton.item.mesh.scale = msUtility.CalculateScale(_deleteButton.item.size, 0.6f);
    _deleteButton.item.mesh.Update();

    _optionButton.item.transform.localPosition = new Vector3(_base.item.size.x - _optionButton.item.size.x, _deleteButton.item.transform.localPosition.y + _optionButton.item.size.y, -0.001f);
    _optionButton.item.mesh.scale = msUtility.CalculateScale(_optionButton.item.size, 0.6f);
    _optionButton.item.mesh.Update();

    _textDays.item.size = new Vector3(_deleteButton.item.size.x * 2, _deleteButton.item.size.y);
    _textDays.item.transform.localPosition = new Vector3(_deleteButton.item.transform.localPosition.x - _textDays.item.size.x, 0, -0.001f);
    _textDays.text.fontSize = msUtility.CalculateFontSize(_textDays.item.size, msUtility.EFontSize.large, 0.8f);
    _textDays.text.Update();

    _dailyIntervalButton.item.transform.localPosition = new Vector3(_deleteButton.item.transform.localPosition.x - _textDays.item.size.x / 2 - _dailyIntervalButton.item.size.x / 2, _textDays.item.transform.localPosition.y - _dailyIntervalButton.item.size.y, -0.001f);
    _dailyIntervalButton.item.mesh.scale = msUtility.CalculateScale(_dailyIntervalButton.item.size, 0.6f);
    _dailyIntervalButton.item.mesh.Update();

    if (_base.item.size.x > _base.item.size.y)
      _startButton.item.size = new Vector3(_base.item.size.y / 2, _base.item.size.y / 2);
    else
      _startButton.item.size = new Vector3(_base.item.size.x / 2, _base.item.size.x / 2);

    _startButton.item.transform.localPosition = new Vector3(0, -(_base.item.size.y / 2 - _startButton.item.size.y), -0.001f);
    _startButton.item.mesh.scale = msUtility.CalculateScale(_startButton.item.size, 0.6f);
    _startButton.item.mesh.Update();

    // The text width is what remains after the delete column, the days text and the start icon:
    // 400−40−80−40 = 240 in the 400×80 example.
    _startDateText.item.size = new Vector3(_base.item.size.x - _deleteButton.item.size.x - _textDays.item.size.x - _startButton.item.size.x, _base.item.size.y / 2);
    _startDateText.item.transform.localPosition = new Vector3(_startButton.item.transform.localPosition.x + _startButton.item.size.x, -(_base.item.size.y / 2 - _startDateText.item.size.y), -0.001f);
    _startDateText.text.fontSize = msUtility.CalculateFontSize(_startDateText.item.size, msUtility.EFontSize.large, 1f);
    _startDateText.text.offset = new Vector3(_base.item.size.y / 8, 0);
    _startDateText.text.Update();

    _endButton.item.size = _startButton.item.size;
    _endButton.item.transform.localPosition = new Vector3(_startButton.item.transform.localPosition.x, -_base.item.size.y / 2, -0.001f);
    _endButton.item.mesh.scale = msUtility.CalculateScale(_endButton.item.size, 0.6f);
    _endButton.item.mesh.Update();

    _endDateText.item.size = _startDateText.item.size;
    _endDateText.item.transform.localPosition = new Vector3(_endButton.item.transform.localPosition.x + _endButton.item.size.x, -_base.item.size.y / 2, -0.001f);
    _endDateText.text.fontSize = msUtility.CalculateFontSize(_endDateText.item.size, msUtility.EFontSize.large, 1f);
    _endDateText.text.offset = new Vector3(_base.item.size.y / 8, 0);
    _endDateText.text.Update();

    // In the 400×80 example this underlines the start text from x 40 to 280 at y −40. The second
    // line runs from 0 to 400 at y −80.
    _linesPoints[0].x = _startDateText.item.transform.localPosition.x;
    _linesPoints[1].x = _startDateText.item.transform.localPosition.x + _startDateText.item.size.x;
    _linesPoints[0].y = _linesPoints[1].y = -_base.item.size.y / 2;

    _linesPoints[2].x = 0;
    _linesPoints[3].x = _base.item.size.x;
    _linesPoints[2].y = _linesPoints[3].y = -_base.item.size.y;

    _lines.SetMixedLine(_linesPoints, _linesColors);
    _lines.Update();

    // An open picker is fitted to the whole app screen again and kept at z −2, in front of the
    // row.
    if (_dateTimePicker != null)
    {
      _dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
      _dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
      _dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2.0f);
      _dateTimePicker.Update();
    }
  }

  /// <summary>
  /// Any existing picker is destroyed first, so at most one exists. The OK lambda captures
  /// isStartDateTime to decide which date it updates.
  /// </summary>
  private void openDateTimePicker(bool isStartDateTime)
  {
    if (_dateTimePicker != null)
    {
      UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
      _dateTimePicker = null;
    }

    _dateTimePicker = msFactory.CreateDateTimePicker("_dateTimePicker");
    _dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
    _dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
    _dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2.0f);
    _dateTimePicker.onCancelCallback += (a) =>
    {
      if (_dateTimePicker != null)
      {
        UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
        _dateTimePicker = null;
      }
    };

    _dateTimePicker.onOkCallback += new syvelinGui3dEveDateTimePickerProEvent((sender) =>
    {
      DateTime pDate = sender.GetCurrentDateTime();

      if (isStartDateTime == true)
      {
        // A new start is accepted only if it is strictly earlier than the current end; otherwise
        // it is left unchanged.
        if (_currentEndDateTime > pDate)
        {
          _currentStartDateTime = pDate;
          _startDateText.text.text = msUtility.ToStringWithCulture(_currentStartDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
          _startDateText.text.Update();
        }
      }
      else
      {
        // An end earlier than the start is kept only if it falls on the start's calendar day, and
        // then it moves to the next day. Example: start 10th 22:00, pick 10th 06:00, end becomes
        // 11th 06:00. A pick on an earlier day is ignored. A pick equal to the start is accepted
        // as is.
        if (_currentStartDateTime > pDate)
        {
          if (_currentStartDateTime.Year == pDate.Year && _currentStartDateTime.Month == pDate.Month && _currentStartDateTime.Day == pDate.Day)
          {
            DateTime pNextDay = _currentStartDateTime.Date.AddDays(1);
            _currentEndDateTime = new DateTime(pNextDay.Year, pNextDay.Month, pNextDay.Day, pDate.Hour, pDate.Minute, pDate.Second);
            _endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
            _endDateText.text.Update();
          }
        }
        else
        {
          _currentEndDateTime = pDate;
          _endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
          _endDateText.text.Update();
        }
      }

      // The day mask is taken from the picker whichever date was edited, and even when that date
      // was rejected.
      _currentDaysMask = _dateTimePicker.daysMask;
      update_gfx_days(_currentDaysMask);

      // Raised after every OK, including when neither date changed.
      if (_onDateTimeValueChangeCallback != null)
        _onDateTimeValueChangeCallback(this);

      if (_dateTimePicker != null)
      {
        UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
        _dateTimePicker = null;
      }
    });

    // Copies the row's layer, turns on the days selector and preloads the current mask so the
    // picker opens showing the existing selection.
    _dateTimePicker.item.layer = _base.item.layer;
    _dateTimePicker.isDaysSelectorEnabled = true;
    _dateTimePicker.daysMask = _currentDaysMask;

    if (isStartDateTime == true)
      _dateTimePicker.SetValue(_currentStartDateTime);
    else
      _dateTimePicker.SetValue(_currentEndDateTime);

    // Lays out the row, which also calls Update on the new picker.
    this.update_presentation();
  }

  /// <summary>
  /// For each i from 0 to 6, tests bit 1 &lt;&lt; i. Example: mask 5 (binary 101) colours
  /// characters 0 and 2. Each character is followed by a space.
  /// </summary>
  private void update_gfx_days(int maskDays)
  {
    _currentDaysMask = maskDays;
    _textDays.text.text = string.Empty;

    for (int i = 0; i < 7; ++i)
    {
      int mask = 1 << i;

      if ((maskDays & mask) == mask)
      {
        _textDays.text.text += "<color=" + _editRichTextColor + ">" + _daysNames[i] + "</color> ";
      }
      else
      {
        _textDays.text.text += _daysNames[i] + " ";
      }
    }

    _textDays.Update();
  }

  /// <summary>
  /// A null icon is ignored, so the previous icon stays. The selected texture size and offset are
  /// applied.
  /// </summary>
  public void SetOptionIcon(IconModel icon)
  {
    if (icon != null)
    {
      _optionButton.item.mesh.texture = icon.Icon;
      _optionButton.item.mesh.textureSize = icon.IconSelectedTextureSize;
      _optionButton.item.mesh.textureOffset = icon.IconSelectedTextureOffset;
      _optionButton.item.mesh.color = icon.IconTextureColor;
      _optionButton.item.mesh.Update();
    }
  }
}
