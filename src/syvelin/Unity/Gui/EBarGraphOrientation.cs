// The direction a bar graph fills in.
public enum EBarGraphOrientation
{
	Horizontal,
	Vertical
}
