// How the app shows its login page (PlayerPrefs "AppVisualStyle"): the normal list or the dashboard.
public enum AppVisualStyle
{
	Normal,
	Dashboard
}
