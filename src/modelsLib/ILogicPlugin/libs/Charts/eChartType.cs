/*
 * The kind each chart class sets in its constructor, e.g. Bar for BarChart.
 */
namespace ILogicPlugin.libs.Charts
{
    public enum eChartType
    {
        Area,
        Bar,
        Line,
        MixedLine
    }
}
