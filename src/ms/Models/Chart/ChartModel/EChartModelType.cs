/*
 * The kind of chart a ChartBaseModel reports through ChartModelType.
 */
namespace Assets.ms.Models.Chart.ChartModel
{
    public enum EChartModelType
    {
        Area,
        Bar,
        Axis,
        Line
    }
}
