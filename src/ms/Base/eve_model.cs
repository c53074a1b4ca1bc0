// The Eve app's model as msNotificationManager reads it: the resources (icons) of the house shown.
public class eve_model
{
	public syvelin.Unity.ResourcesManager Resources { get; set; }
}
