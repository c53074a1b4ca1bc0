/*
 * Writes the bars for the chart container: each bar writes its own JSON, and this chart wraps the
 * bars with the chart's value range.
 */
namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;

    /// <summary>
    /// Bars side by side, each of stacked steps
    /// </summary>
    public class BarChart : ChartBase
    {
        public List<Bar> bars = new List<Bar>();

        public BarChart() : base()
        {
            chartType = eChartType.Bar;
        }

        /// <summary>
        /// This override clears the bars only; it does not call the base Clear, so points are left
        /// as they were.
        /// </summary>
        public override void Clear()
        {
            bars.Clear();
        }

        public override string toJSONString()
        {
            List<string> items = new List<string>();
            foreach (Bar bar in bars)
            {
                string json = bar.toJSONString();
                // A bar that writes nothing is left out, so the array gets no empty slot between
                // commas.
                if (json != string.Empty)
                    items.Add(json);
            }
            // min and max come from ChartBase and are written as invariant-culture strings, e.g.
            // 0.5 gives "0.5".
            return "{\"name\":\"Bars\",\"type\":\"bar\",\"min\":\"" + Number(_min) + "\",\"max\":\"" + Number(_max) + "\",\"bars\":[" + string.Join(",", items) + "]}";
        }
    }
}
