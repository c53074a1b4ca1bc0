/*
 * An image button: a Texture2D with its colour, texture size and offset, optional letterboxing and
 * a background colour.
 */
using UnityEngine;

public interface syvelinIGui3dImageProController : syvelinIGui3dButtonProController
{
	Texture2D image { get; set; }
	Color imageColor { get; set; }
	Vector2 imageTextureSize { get; set; }
	Vector2 imageTextureOffset { get; set; }
	bool letterBox { get; set; }
	syvelinIGui3dItem letterBoxImage { get; }
	Color backgroundColor { get; set; }
}
