// The app's area on the screen (in world units of the main camera) and its orientation.
public static class msScreen
{
	static EMsScreenOrientation _orientation = EMsScreenOrientation.Eve;
	static bool _isForced;

	public static syvelinAlignUtility.EMode AlignmentMode = syvelinAlignUtility.EMode.Center;

	public static float AppWidth { get { return syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x; } }
	public static float AppHeight { get { return syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y; } }
	public static bool IsForced { get { return _isForced; } }
	public static EMsScreenOrientation Orientation { get { return _orientation; } }

	public static void Init(EMsScreenOrientation orientation, bool forced, bool topLeft)
	{
		_isForced = forced;
		AlignmentMode = topLeft ? syvelinAlignUtility.EMode.TopLeft : syvelinAlignUtility.EMode.Center;
		SetOrientation(orientation);
	}

	// Eve and Portrait keep the app upright, AutoRotation follows the device
	public static void SetOrientation(EMsScreenOrientation orientation)
	{
		_orientation = orientation;
	}
}
