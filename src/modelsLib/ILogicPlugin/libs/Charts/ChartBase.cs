namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// A chart of the container: its kind, its value range, its colours (RRGGBB or RRGGBBAA) and its points
    /// </summary>
    public abstract class ChartBase
    {
        public eChartType chartType;
        public double _min = 0.0;
        public double _max = 1.0;
        public string _color = "FFFFFFFF";
        public string _alpha = "FF";
        public string _backgroundColor = "00000000";
        public List<Point> points = new List<Point>();
        public ChartContainer container;

        public virtual void Clear()
        {
            points.Clear();
        }

        /// <summary>
        /// The chart's texts, as JSON objects separated by commas (none: empty)
        /// </summary>
        public virtual string toJSONText()
        {
            return string.Empty;
        }

        public abstract string toJSONString();

        protected static string Number(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
