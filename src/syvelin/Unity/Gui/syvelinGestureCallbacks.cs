// A swipe on an item whose isGesturable is set: the touch moved sideways from the down to the
// up, further than gestureDistance (a part of the screen's width).
public class syvelinGestureCallbacks
{
	public enum EGesture
	{
		Left,
		Right
	}

	public delegate void GestureEvent(syvelinIGui3dItem sender, EGesture eGesture);

	public static float gestureDistance = 0.1f;
}
