using UnityEngine;

// The cursor shared by all widgets (the selection highlight).
public class syvelinGui3dCursor
{
	public syvelinIGui3dItem item;
	public Color colorA = Color.white;
}
