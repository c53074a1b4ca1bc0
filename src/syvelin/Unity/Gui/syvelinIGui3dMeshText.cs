/*
 * The text mesh contract that controllers write into: content, layout, style, password and
 * rich-text options. syvelinGui3dMeshText applies them on Update, and MeasureText and textBounds
 * give the size the text takes.
 */
using UnityEngine;

// A text mesh: what a person reads on a widget.
public interface syvelinIGui3dMeshText
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string text { get; set; }
	Vector3 offset { get; set; }
	float fontSize { get; set; }
	TextAnchor anchor { get; set; }
	TextAlignment alignment { get; set; }
	Color color { get; set; }
	FontStyle fontStyle { get; set; }
	bool overflow { get; set; }
	syvelinGui3dMeshText.EOverFlow eOverflow { get; set; }
	Vector3 containerSize { get; set; }
	bool richText { get; set; }
	bool password { get; set; }
	float lineSpacing { get; set; }
	float transparency { get; set; }
	Bounds textBounds { get; }
	Vector2 MeasureText(string value);
	void Update();
}
