// The week-timer-calendar row: a tap on its icon raises onClickComponentCallback, which opens its calendar.
public class syvelinGui3dEveRowWeekTimerCalendarProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowWeekTimerCalendarProController
{
}
