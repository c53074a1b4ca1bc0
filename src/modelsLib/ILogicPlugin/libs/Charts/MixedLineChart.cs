/*
 * Draws separate segments, each with its own colour and alpha and an axis flag, inside the chart's
 * value range.
 */
namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;

    /// <summary>
    /// Separate lines, each from a start to an end point (0 to 1 on both sides) in its own colour
    /// </summary>
    public class MixedLineChart : ChartBase
    {
        public class Line
        {
            public Point pStart;
            public Point pEnd;
            public string _color;
            public string _alpha;
            public bool _isAxis;
        }

        public List<Line> lines = new List<Line>();

        public MixedLineChart() : base()
        {
            chartType = eChartType.MixedLine;
        }

        public void AddLine(double x1, double y1, double x2, double y2, string rgba = "FFFFFFFF", bool isAxis = false)
        {
            // rgba needs at least eight characters or Substring throws. "FF000080" stores colour
            // "FF0000" and alpha "80", which toJSONString joins back; characters after the eighth
            // are dropped.
            lines.Add(new Line { pStart = new Point(x1, y1), pEnd = new Point(x2, y2), _color = rgba.Substring(0, 6), _alpha = rgba.Substring(6, 2), _isAxis = isAxis });
        }

        public override void Clear()
        {
            // This override clears the lines only; the base points are not touched.
            lines.Clear();
        }

        public override string toJSONString()
        {
            List<string> items = new List<string>();
            foreach (Line line in lines)
                items.Add("{\"x1\":\"" + Number(line.pStart.x) + "\",\"y1\":\"" + Number(line.pStart.y) + "\",\"x2\":\"" + Number(line.pEnd.x) + "\",\"y2\":\"" + Number(line.pEnd.y) +
                    "\",\"rgba\":\"" + line._color + line._alpha + "\",\"axis\":\"" + (line._isAxis ? "true" : "false") + "\"}");
            return "{\"name\":\"Lines\",\"type\":\"mixedline\",\"min\":\"" + Number(_min) + "\",\"max\":\"" + Number(_max) + "\",\"lines\":[" + string.Join(",", items) + "]}";
        }
    }
}
