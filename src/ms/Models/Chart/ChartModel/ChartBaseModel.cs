namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// A chart of the model: its kind and its layer (0: axes, drawn first; 1: the rest)
    /// </summary>
    public interface ChartBaseModel
    {
        EChartModelType ChartModelType { get; }
        int layer { get; }
    }
}
