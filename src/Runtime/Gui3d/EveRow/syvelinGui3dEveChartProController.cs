/*
 * Draws a chart panel made of three children: a view drop-down and a date button on a top row, and
 * the chart filling the area below. The setters for map style, view and date, as well as size
 * changes and every Update, all re-run one layout routine. That routine also rewrites the date
 * button's text for the selected view. Pressing the date button opens a date-only picker. On OK
 * the picker's day becomes the current date, the picker closes, and onDateChange is raised; Cancel
 * only closes it.
 */
using System;
using System.Globalization;
using UnityEngine;

// The chart panel of a Chart node (in the map, or in the power meter's popups): the view selector,
// the date button that opens a date picker and raises onDateChange, and the chart drawn from the
// node's chart JSON.
public class syvelinGui3dEveChartProController : syvelinGui3dBaseProController, syvelinIGui3dEveChartProController
{
    // PRIVATE MEMBERS
    //
    private syvelinIGui3dDropDownProController _viewSelector;
    private syvelinIGui3dButtonProController _dateButton;
    private syvelinIGui3dChartProController _chart;
    private syvelinIGui3dEveDateTimePickerProController _dateTimePicker;

    /// <summary>
    /// Makes the panel's own mesh transparent when set.
    /// </summary>
    private bool _isMapStyle;
    private EmsChartViewType _defaultView = EmsChartViewType.Day;
    private DateTime _currentDate = DateTime.Today;
    private syvelinGui3dEveChartProDateEvent _onDateChange;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public bool IsMapStyle
    {
        get { return _isMapStyle; }
        // Each setter re-runs the layout immediately, so the date text follows any change of view
        // or date.
        set { _isMapStyle = value; update_presentation(); }
    }

    public EmsChartViewType defaultView
    {
        get { return _defaultView; }
        set { _defaultView = value; update_presentation(); }
    }

    public DateTime currentDate
    {
        get { return _currentDate; }
        set { _currentDate = value; update_presentation(); }
    }

    public syvelinIGui3dDropDownProController viewSelector
    {
        get { return _viewSelector; }
    }

    public syvelinIGui3dChartProController chart
    {
        get { return _chart; }
    }

    public syvelinGui3dEveChartProDateEvent onDateChange
    {
        get { return _onDateChange; }
        set { _onDateChange = value; }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        _item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            // Only the three children follow layer changes; an open picker gets the panel's layer
            // once, when it opens.
            _viewSelector.item.layer = _dateButton.item.layer = _chart.item.layer = oObj.layer;
        };

        _viewSelector = syvelin.Unity.Gui.System.CreateDropDown();
        _viewSelector.item.name = "_viewSelector";
        _viewSelector.item.transform.parent = _item.transform;

        _dateButton = syvelin.Unity.Gui.System.CreateButton();
        _dateButton.item.name = "_dateButton";
        _dateButton.item.transform.parent = _item.transform;
        _dateButton.onClickedCallback += (syvelinIGui3dButtonProController sender) => { openDatePicker(); };

        // The chart is a new GameObject carrying its own chart component, parented under the
        // panel.
        _chart = new GameObject("_chart").AddComponent<syvelinGui3dChartPro>().syvelinController;
        _chart.item.transform.parent = _item.transform;

        // _chart is set by this point, so the layout runs instead of hitting its early return.
        update_presentation();
    }

    public override void onDestroy()
    {
        // Destroys any open picker together with the panel.
        closeDatePicker();
        base.onDestroy();
    }

    public override void Update()
    {
        update_presentation();
        base.Update();
    }

    public void SetColor(Color color)
    {
        _chart.color = color;
        _dateButton.text.color = color;
        _chart.Update();
        _dateButton.Update();
    }

    public void SetDatePickerButton(Texture2D texture, Color32 color, Vector3 textureSize, Vector3 textureOffset, Vector2 pixelSize)
    {
        _dateButton.item.mesh.texture = texture;
        _dateButton.item.mesh.color = color;
        _dateButton.item.mesh.textureSize = textureSize;
        _dateButton.item.mesh.textureOffset = textureOffset;
        _dateButton.item.mesh.Update();
    }

    public void SetData(string json)
    {
        _chart.SetData(json);
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    private void openDatePicker()
    {
        // Closing first ensures that at most one picker exists.
        closeDatePicker();
        _dateTimePicker = msFactory.CreateDateTimePicker("_dateTimePicker");
        _dateTimePicker.SetMode(EDateTimePickerMode.OnlyDate);
        _dateTimePicker.SetValue(_currentDate);
        _dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
        _dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2.0f);
        _dateTimePicker.item.layer = _item.layer;
        _dateTimePicker.onCancelCallback += (syvelinIGui3dEveDateTimePickerProController sender) => { closeDatePicker(); };
        _dateTimePicker.onOkCallback += (syvelinIGui3dEveDateTimePickerProController sender) =>
        {
            // Only the date part is kept. The setter refreshes the button text before onDateChange
            // is raised with the new date.
            currentDate = sender.GetCurrentDateTime().Date;
            closeDatePicker();
            if (_onDateChange != null)
                _onDateChange(this, _currentDate);
        };
    }

    private void closeDatePicker()
    {
        if (_dateTimePicker != null)
        {
            UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        }
    }

    // the date as the view reads it: the day, the week's first day, the month or the year
    private string date_text()
    {
        CultureInfo culture;
        // An unknown locale falls back to the invariant culture instead of throwing.
        try { culture = CultureInfo.GetCultureInfo(syvelinGui3dMeshText.locale); }
        catch (CultureNotFoundException) { culture = CultureInfo.InvariantCulture; }
        switch (_defaultView)
        {
            case EmsChartViewType.Week:
                // Counts days back to Monday. For Wednesday (3) it is (3+6)%7 = 2; for Sunday (0)
                // it is 6.
                int back = ((int)_currentDate.DayOfWeek + 6) % 7;
                return _currentDate.AddDays(-back).ToString(culture.DateTimeFormat.ShortDatePattern, culture);
            case EmsChartViewType.Month:
                return _currentDate.ToString("MMMM yyyy", culture);
            case EmsChartViewType.Year:
                return _currentDate.ToString("yyyy", culture);
            default:
                return _currentDate.ToString(culture.DateTimeFormat.ShortDatePattern, culture);
        }
    }

    private void update_presentation()
    {
        // Returns while the children do not exist yet, which happens when the setters are used
        // before onAwake.
        if (_chart == null)
            return;
        Vector3 size = _item.size;
        float row = msUtility.CalculateHeightRow(0);

        _item.mesh.isTrasparent = _isMapStyle;

        // The selector takes the left half of the top row.
        _viewSelector.item.size = new Vector3(size.x / 2f, row);
        _viewSelector.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        _viewSelector.Update();

        _dateButton.item.size = new Vector3(size.x / 2f, row);
        // The date button takes the right half of the same row.
        _dateButton.item.transform.localPosition = new Vector3(size.x / 2f, 0, -0.001f);
        _dateButton.text.text = date_text();
        _dateButton.Update();

        // The chart sits below the top row; Max keeps its height at zero or more when the panel is
        // shorter than one row.
        _chart.item.size = new Vector3(size.x, Mathf.Max(0, size.y - row));
        _chart.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        _chart.Update();
    }
}
