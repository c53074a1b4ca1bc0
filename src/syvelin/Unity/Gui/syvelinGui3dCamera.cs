using UnityEngine;

// A camera of the framework: the Unity camera, the part of the world it shows and its background.
public class syvelinGui3dCamera
{
	public class Background
	{
		public Texture image;
		public Color backgroundColor = Color.black;
	}

	public Camera camera;
	public Background background = new Background();

	public syvelinGui3dCamera(string name, int layer)
	{
		GameObject obj = new GameObject(name);
		obj.layer = layer;
		camera = obj.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 0.5f;
		obj.transform.position = new Vector3(0, 0, -10f);
	}

	// width and height of the world the camera shows
	public Vector2 worldViewDelta
	{
		get
		{
			float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
			return new Vector2(camera.orthographicSize * 2f * aspect, camera.orthographicSize * 2f);
		}
	}

	// world size of one screen pixel
	public Vector2 pixelSize
	{
		get
		{
			Vector2 view = worldViewDelta;
			return new Vector2(view.x / Mathf.Max(1, Screen.width), view.y / Mathf.Max(1, Screen.height));
		}
	}
}
