// The screen orientations the app asks for.
public enum EMsScreenOrientation
{
	Eve,
	Portrait,
	Landscape,
	AutoRotation
}
