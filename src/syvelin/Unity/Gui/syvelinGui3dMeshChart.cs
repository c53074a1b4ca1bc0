using UnityEngine;

// Chart mesh stand-in: a GameObject holding the chart's points and colours.
public class syvelinGui3dMeshChart
{
	GameObject _gameObject;
	int _layer;

	public EChartType eType;
	public Color color = Color.white;
	public float transparency;
	public Vector3[] points = new Vector3[0];
	public Color[] colors = new Color[0];

	public syvelinGui3dMeshChart(int layer)
	{
		_layer = layer;
	}

	public GameObject gameObject { get { return _gameObject; } }

	public void Init()
	{
		_gameObject = new GameObject("chart");
		_gameObject.layer = _layer;
	}

	// lines between points 0-1, 2-3, ... each in its colour
	public void SetMixedLine(Vector3[] points, Color[] colors)
	{
		this.points = points;
		this.colors = colors;
	}

	public void Update()
	{
	}
}
