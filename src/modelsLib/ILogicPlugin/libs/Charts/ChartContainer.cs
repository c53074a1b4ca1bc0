/*
 * Gathers charts and writes each chart's JSON into one array, with all their texts pooled into a
 * second array.
 */
namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;

    /// <summary>
    /// The charts drawn one over the other, in the order added: {"charts":[...],"texts":[...]}
    /// </summary>
    public class ChartContainer
    {
        List<ChartBase> _charts = new List<ChartBase>();

        public List<ChartBase> charts { get { return _charts; } }

        public void Add(ChartBase chart)
        {
            // The back-reference is set before the chart is stored, so every chart in the list
            // points to this container.
            chart.container = this;
            _charts.Add(chart);
        }

        public string toJSONString()
        {
            List<string> charts = new List<string>();
            List<string> texts = new List<string>();
            foreach (ChartBase chart in _charts)
            {
                charts.Add(chart.toJSONString());
                string text = chart.toJSONText();
                // A chart with no texts returns an empty string and is skipped, so no empty slot
                // or stray comma enters "texts".
                if (!string.IsNullOrEmpty(text))
                    texts.Add(text);
            }
            return "{\"charts\":[" + string.Join(",", charts) + "],\"texts\":[" + string.Join(",", texts) + "]}";
        }
    }
}
