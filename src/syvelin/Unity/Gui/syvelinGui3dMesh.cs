/*
 * Holds the values an item's plane mesh is built from as plain properties with starting values
 * (white, unit scale and unit texture size). Update draws nothing; it only adds one to updates.
 */
using UnityEngine;

// Plane mesh stand-in: keeps the values a real mesh would be built from.
public class syvelinGui3dMesh : syvelinIGui3dMesh
{
	public Color color { get; set; } = Color.white;
	public Texture texture { get; set; }
	public Vector2 scale { get; set; } = Vector2.one;
	public Vector2 textureSize { get; set; } = Vector2.one;
	public Vector2 textureOffset { get; set; }
	public bool isTrasparent { get; set; }
	public bool isEmpty { get; set; }
	public RenderTexture textureRender { get; set; }
	public float transparency { get; set; }
	public int cornerResolution { get; set; }
	public float cornerRadius { get; set; }
	public int cornerMask { get; set; }
	public int updates;

	public void Update()
	{
		updates++;
	}
}
