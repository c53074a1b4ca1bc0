/*
 * Shows one month as a title bar over a seven-column grid of day buttons. The month in view, the
 * highlighted days and the disabled days are state that Update reads. onAwake builds the title bar
 * and 31 day buttons once. The title buttons move one month back or forward, and a tapped day must
 * pass Selectable before it becomes selectedDate. SelectDays, DisableDays and SelectMonthYear each
 * change that state and call Update, which deactivates the buttons past the month's length and
 * places the rest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// A month of a calendar: the title bar shows month and year and its buttons go to the month
// before and after; a tap on a day (between min and max, not disabled) makes it selectedDate.
public class syvelinGui3dYearCalendarProController : syvelinGui3dBaseProController, syvelinIGui3dYearCalendarProController
{
	syvelinIGui3dTitleBarProController _titleBar;
	syvelinIGui3dButtonProController[] _dates = new syvelinIGui3dButtonProController[31];
	List<DateTime> _selected = new List<DateTime>();
	HashSet<DateTime> _disabled = new HashSet<DateTime>();
	/// <summary>
	/// Kept on the first of a month, so AddMonths and DaysInMonth always work on whole months.
	/// </summary>
	DateTime _month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
	DateTime _selectedDate = DateTime.MinValue;

	public syvelinIGui3dTitleBarProController titleBar { get { return _titleBar; } }
	public DateTime min { get; set; } = DateTime.MinValue;
	public DateTime max { get; set; } = DateTime.MaxValue;
	public DateTime selectedDate { get { return _selectedDate; } }
	public syvelinGui3dYearCalendarProControllerDaySelectedEvent onDaySelectedCallback { get; set; }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_titleBar = syvelin.Unity.Gui.System.CreateTitleBar();
		_titleBar.item.name = "titleBar";
		_titleBar.item.transform.parent = _item.transform;
		_titleBar.buttonLeft.text.text = "<";
		_titleBar.buttonRight.text.text = ">";
		_titleBar.buttonLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) => { SelectMonthYear(_month.AddMonths(-1)); };
		_titleBar.buttonRight.onClickedCallback += (syvelinIGui3dButtonProController sender) => { SelectMonthYear(_month.AddMonths(1)); };
		for (int i = 0; i < 31; i++)
		{
			int day = i + 1;
			_dates[i] = syvelin.Unity.Gui.System.CreateButton();
			_dates[i].item.name = "date" + day;
			_dates[i].item.transform.parent = _item.transform;
			_dates[i].text.text = day.ToString();
			_dates[i].onClickedCallback += (syvelinIGui3dButtonProController sender) => { Tap(day, sender); };
		}
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
		_item.onLayerChangedCallback += (GameObject o, int previous) =>
		{
			_titleBar.item.layer = o.layer;
			foreach (syvelinIGui3dButtonProController d in _dates) d.item.layer = o.layer;
		};
		Update();
	}

	bool Selectable(DateTime day)
	{
		// min and max are cut to their dates, so a max with a time of day still lets that whole
		// day through. Disabled days are stored as dates too, so the lookup matches the date-only
		// values built in Tap and Update.
		return day >= min.Date && day <= max.Date && !_disabled.Contains(day);
	}

	void Tap(int day, syvelinIGui3dButtonProController button)
	{
		// A tap only sets selectedDate and raises the callback; the highlighted days in _selected
		// change only through SelectDays.
		DateTime date = new DateTime(_month.Year, _month.Month, day);
		if (!Selectable(date))
			return;
		_selectedDate = date;
		if (onDaySelectedCallback != null)
			onDaySelectedCallback(this, button);
	}

	public void SelectDays(DateTime[] days)
	{
		_selected.Clear();
		foreach (DateTime d in days)
			_selected.Add(d.Date);
		Update();
	}

	public DateTime[] GetSelectedDays()
	{
		return _selected.ToArray();
	}

	public void DisableDays(DateTime[] days)
	{
		foreach (DateTime d in days)
			_disabled.Add(d.Date);
		Update();
	}

	public void SelectMonthYear(DateTime date)
	{
		_month = new DateTime(date.Year, date.Month, 1);
		Update();
	}

	// a row for the title, then the month's days in weeks from Monday
	public override void Update()
	{
		base.Update();
		float rowY = _item.size.y / 7f;
		_titleBar.label = _month.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
		_titleBar.item.size = new Vector3(_item.size.x, rowY, 0);
		_titleBar.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		_titleBar.Update();
		// DayOfWeek counts Sunday as 0; adding 6 mod 7 makes Monday 0, so a month that starts on a
		// Sunday gets first 6.
		int first = ((int)_month.DayOfWeek + 6) % 7;
		int count = DateTime.DaysInMonth(_month.Year, _month.Month);
		Vector3 size = new Vector3(_item.size.x / 7f, rowY, 0);
		for (int i = 0; i < 31; i++)
		{
			syvelinIGui3dButtonProController b = _dates[i];
			b.item.isActive = i < count;
			if (i >= count)
				continue;
			DateTime date = new DateTime(_month.Year, _month.Month, i + 1);
			int cell = first + i;
			b.item.size = size;
			// Cells count from the month's first weekday. With first 6, day 2 is cell 7: column 0
			// on grid row 2, under the title row and the first week.
			b.item.transform.localPosition = new Vector3((cell % 7) * size.x, -(1 + cell / 7) * size.y, -0.001f);
			b.item.isInteractive = Selectable(date);
			b.selected = _selected.Contains(date);
			b.text.color = Selectable(date) ? syvelin.Unity.Gui.System.skin.textColor : syvelin.Unity.Gui.System.skin.textDisabledColor;
			b.Update();
		}
	}
}
