// The dates a force-timer row shows: start and end, the start only, or a scheduler's start.
public enum EForceTimerRowStyle
{
	StartEndDate,
	StartDate,
	SchedulerDate
}
