// What the home screen is being used for: normal use or one of the edit modes.
public enum EEditMode
{
	Normal,
	Timer,
	ForceTimer,
	TimerCalendar,
	EditUI,
	Favorites,
	Recording,
	Info
}
