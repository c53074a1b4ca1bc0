using System.Text.RegularExpressions;
using UnityEngine;

// Text mesh stand-in: a GameObject with a UnityEngine.TextMesh that shows the text given
// (rich-text tags removed, password as '*') after Update.
public class syvelinGui3dMeshText : syvelinIGui3dMeshText
{
	public enum EOverFlow
	{
		Continue,
		AddNewLine,
		AddNewLineWithoutBreak
	}

	// the locale dates and numbers are shown in
	public static string locale = "en-US";

	GameObject _gameObject;
	TextMesh _mesh;
	int _layer;

	public string text { get; set; } = string.Empty;
	public Vector3 offset { get; set; }
	public float fontSize { get; set; } = 0.05f;
	public TextAnchor anchor { get; set; } = TextAnchor.MiddleLeft;
	public TextAlignment alignment { get; set; }
	public Color color { get; set; } = Color.black;
	public FontStyle fontStyle { get; set; }
	public bool overflow { get; set; }
	public EOverFlow eOverflow { get; set; }
	public Vector3 containerSize { get; set; }
	public bool richText { get; set; }
	public bool password { get; set; }
	public float lineSpacing { get; set; } = 1f;
	public float transparency { get; set; }

	public syvelinGui3dMeshText(int layer)
	{
		_layer = layer;
	}

	public void Init()
	{
		_gameObject = new GameObject("text");
		_gameObject.layer = _layer;
		_mesh = _gameObject.AddComponent<TextMesh>();
	}

	public void Term()
	{
		if (_gameObject != null)
			Object.Destroy(_gameObject);
	}

	public GameObject gameObject { get { return _gameObject; } }
	public Transform transform { get { return _gameObject.transform; } }

	// what is shown: rich-text tags dropped, a password hidden
	public string shownText
	{
		get
		{
			string value = text ?? string.Empty;
			if (richText)
				value = Regex.Replace(value, "<[^>]+>", string.Empty);
			return password ? new string('*', value.Length) : value;
		}
	}

	// a character is about 0.6 of the font size wide, a line one font size high
	public Vector2 MeasureText(string value)
	{
		string[] lines = (value ?? string.Empty).Split('\n');
		int width = 0;
		foreach (string line in lines)
			width = Mathf.Max(width, line.Length);
		return new Vector2(width * fontSize * 0.6f, lines.Length * fontSize * lineSpacing);
	}

	public Bounds textBounds
	{
		get { return new Bounds(Vector3.zero, MeasureText(shownText)); }
	}

	public void Update()
	{
		if (_mesh != null)
		{
			_mesh.text = shownText;
			_mesh.color = color;
		}
		if (_gameObject != null)
			_gameObject.transform.localPosition = new Vector3(offset.x, offset.y, _gameObject.transform.localPosition.z);
	}
}
