using UnityEngine;

// Places an item (origin at its top left) on the camera's view.
public static class syvelinAlignUtility
{
	public enum EMode
	{
		Center,
		TopLeft,
		Top,
		TopRight,
		Left,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	// the top left position that puts an item of size at mode's point of a view (centred on 0,0)
	public static Vector3 Align(EMode mode, Vector2 view, Vector3 size, float z)
	{
		float left = -view.x / 2f, right = view.x / 2f - size.x, middleX = -size.x / 2f;
		float top = view.y / 2f, bottom = -view.y / 2f + size.y, middleY = size.y / 2f;
		switch (mode)
		{
			case EMode.TopLeft: return new Vector3(left, top, z);
			case EMode.Top: return new Vector3(middleX, top, z);
			case EMode.TopRight: return new Vector3(right, top, z);
			case EMode.Left: return new Vector3(left, middleY, z);
			case EMode.Right: return new Vector3(right, middleY, z);
			case EMode.BottomLeft: return new Vector3(left, bottom, z);
			case EMode.Bottom: return new Vector3(middleX, bottom, z);
			case EMode.BottomRight: return new Vector3(right, bottom, z);
			default: return new Vector3(middleX, middleY, z);
		}
	}
}
