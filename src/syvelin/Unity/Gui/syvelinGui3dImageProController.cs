using UnityEngine;

// A button that shows an image (texture, its colour and atlas cell) over its background.
public class syvelinGui3dImageProController : syvelin.Unity.Gui.syvelinGui3dButtonProController, syvelinIGui3dImageProController
{
	public Texture image { get; set; }
	public Color imageColor { get; set; } = Color.white;
	public Vector2 imageTextureSize { get; set; } = Vector2.one;
	public Vector2 imageTextureOffset { get; set; }
	public bool letterBox { get; set; }
	public Color backgroundColor { get { return _item.mesh.color; } set { _item.mesh.color = value; } }
}
