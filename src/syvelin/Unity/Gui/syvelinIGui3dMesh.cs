using UnityEngine;

// The plane mesh of an item. Drawing is a stand-in: the mesh keeps its values.
public interface syvelinIGui3dMesh
{
	Color color { get; set; }
	Texture texture { get; set; }
	Vector2 scale { get; set; }
	Vector2 textureSize { get; set; }
	Vector2 textureOffset { get; set; }
	bool isTrasparent { get; set; }
	bool isEmpty { get; set; }
	RenderTexture textureRender { get; set; }
	float transparency { get; set; }
	int cornerResolution { get; set; }
	float cornerRadius { get; set; }
	int cornerMask { get; set; }
	void Update();
}
