/*
 * Writes the points in the order added, each as quoted invariant-culture numbers, together with
 * the chart's range and colour.
 */
namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;

    /// <summary>
    /// A line through its points, in one colour
    /// </summary>
    public class LineChart : ChartBase
    {
        public LineChart() : base()
        {
            chartType = eChartType.Line;
        }

        public void AddPoint(double x, double y)
        {
            // Points are appended; nothing sorts them by x.
            points.Add(new Point(x, y));
        }

        public override string toJSONString()
        {
            List<string> items = new List<string>();
            foreach (Point point in points)
                items.Add("{\"x\":\"" + Number(point.x) + "\",\"y\":\"" + Number(point.y) + "\"}");
            // The base _color is written as "rgba" exactly as stored, e.g. the default FFFFFFFF.
            return "{\"name\":\"Line\",\"type\":\"line\",\"min\":\"" + Number(_min) + "\",\"max\":\"" + Number(_max) + "\",\"rgba\":\"" + _color + "\",\"points\":[" + string.Join(",", items) + "]}";
        }
    }
}
