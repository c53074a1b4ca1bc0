/*
 * Extends the button widget with a child button that is made non-interactive and starts inactive,
 * called letterBoxImage. The image properties are only stored when set. Update copies the image,
 * its colour and the item's size into that child, shows it only when letterBox is on and an image
 * exists, and then runs the base button update. backgroundColor reads and writes the colour of the
 * button's own item mesh.
 */
using UnityEngine;

// A button that shows an image (texture, its colour and atlas cell) over its background; with
// letterBox the image is shown whole on the letterBoxImage plane.
public class syvelinGui3dImageProController : syvelin.Unity.Gui.syvelinGui3dButtonProController, syvelinIGui3dImageProController
{
	syvelinIGui3dButtonProController _letterBox;

	public Texture2D image { get; set; }
	public Color imageColor { get; set; } = Color.white;
	public Vector2 imageTextureSize { get; set; } = Vector2.one;
	public Vector2 imageTextureOffset { get; set; }
	public bool letterBox { get; set; }
	public syvelinIGui3dItem letterBoxImage { get { return _letterBox.item; } }

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_letterBox = syvelin.Unity.Gui.System.CreateButton();
		_letterBox.item.name = "letterBoxImage";
		_letterBox.item.transform.parent = _item.transform;
		_letterBox.item.isInteractive = false;
		_letterBox.item.isActive = false;
		// The child follows the item's layer so both render with the same camera.
		_item.onLayerChangedCallback += (GameObject o, int previous) => { _letterBox.item.layer = o.layer; };
	}

	public override void Update()
	{
		// Turning letterBox on or setting an image shows nothing until the next Update.
		_letterBox.item.isActive = letterBox && image != null;
		_letterBox.item.size = _item.size;
		_letterBox.item.mesh.texture = image;
		_letterBox.item.mesh.color = imageColor;
		_letterBox.item.mesh.Update();
		base.Update();
	}
	/// <summary>
	/// Setting this changes the stored colour, and the mesh shows it after Update.
	/// </summary>
	public Color backgroundColor { get { return _item.mesh.color; } set { _item.mesh.color = value; } }
}
