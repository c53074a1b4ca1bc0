// Stand-in for Unity's UnityEngine.TextMesh, Font, FontStyle, TextAnchor and TextAlignment:
// a text mesh keeps its text and style (the player's dump prints the text).
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public sealed class Font : Object
    {
        public Material material;

        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Color color = Color.white;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public float tabSize = 4f;
        public float offsetZ;
        public bool richText = true;
    }
}
