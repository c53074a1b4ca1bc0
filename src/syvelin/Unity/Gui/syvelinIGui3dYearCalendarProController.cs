/*
 * Month calendar contract: a title bar, a selectable min..max range, the tapped date, highlighted
 * and disabled days, and moving to a given month. The day callback also passes the tapped day's
 * button.
 */
using System;

public delegate void syvelinGui3dYearCalendarProControllerDaySelectedEvent(syvelinIGui3dYearCalendarProController sender, syvelinIGui3dButtonProController selectedDay);

public interface syvelinIGui3dYearCalendarProController : syvelinIGui3dBaseController
{
	syvelinIGui3dTitleBarProController titleBar { get; }
	DateTime min { get; set; }
	DateTime max { get; set; }
	DateTime selectedDate { get; }
	syvelinGui3dYearCalendarProControllerDaySelectedEvent onDaySelectedCallback { get; set; }
	void SelectDays(DateTime[] days);
	DateTime[] GetSelectedDays();
	void DisableDays(DateTime[] days);
	void SelectMonthYear(DateTime date);
}
