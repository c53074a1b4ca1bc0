/*
 * One label of a chart: its constructor packs position, rotation and size into a ChartTransform,
 * and toJSONString writes those back with the text, anchor, style, colour and two flags. A
 * TextGroup joins several of these for a chart's toJSONText.
 */
namespace ILogicPlugin.libs.Charts
{
    using Assets.ms.Models.Chart.ChartModel;
    using System.Globalization;

    /// <summary>
    /// A text of a chart: its place (0 to 1), rotation, anchor, style, size and colour (RRGGBBAA)
    /// </summary>
    public class Text
    {
        public bool isYText;
        public bool isGTitle;

        string _text;
        string _color;
        textAnchor _anchor;
        textStyle _style;
        ChartTransform _transform;

        public Text(double x, double y, string text, double rotation, textAnchor textAnchor, textStyle textType, double size, string color = "FFFFFFFF", bool isYText = true, bool isGTitle = false)
        {
            _text = text;
            _color = color;
            _anchor = textAnchor;
            _style = textType;
            // Position, rotation and font size are kept only in the transform and read back from
            // it when written.
            _transform = new ChartTransform(new Point(x, y), rotation, size);
            this.isYText = isYText;
            this.isGTitle = isGTitle;
        }

        public string TextValue { get { return _text; } }
        public string TextAnchor { get { return _anchor.ToString(); } }
        public string TextStyle { get { return _style.ToString(); } }
        public string TextColor { get { return _color; } }
        public ChartTransform Transform { get { return _transform; } }

        public string toJSONString()
        {
            // _text must not be null. Backslashes are doubled before quotes are escaped, because
            // the other order would double the backslash just added; a"b\c becomes a\"b\\c. Anchor
            // and style go out as enum names, e.g. UpperCenter.
            return "{\"text\":\"" + _text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"x\":\"" + N(_transform.Position.x) + "\",\"y\":\"" + N(_transform.Position.y) +
                "\",\"rotation\":\"" + N(_transform.Rotation) + "\",\"anchor\":\"" + TextAnchor + "\",\"style\":\"" + TextStyle + "\",\"size\":\"" + N(_transform.FontSize) +
                "\",\"rgba\":\"" + _color + "\",\"isY\":\"" + (isYText ? "true" : "false") + "\",\"title\":\"" + (isGTitle ? "true" : "false") + "\"}";
        }

        /// <summary>
        /// Invariant culture keeps a decimal point, so 0.5 is never written as 0,5.
        /// </summary>
        static string N(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
