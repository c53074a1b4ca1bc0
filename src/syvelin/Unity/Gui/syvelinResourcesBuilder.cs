using UnityEngine;

// Builds engine resources from stored bytes.
public static class syvelinResourcesBuilder
{
	// a texture from PNG/JPG bytes, or null when there are none or they are not an image
	public static Texture2D BuildTexture2D(byte[] data)
	{
		if (data == null || data.Length == 0)
			return null;
		Texture2D texture = new Texture2D(2, 2);
		return texture.LoadImage(data) ? texture : null;
	}
}
