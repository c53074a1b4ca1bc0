namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// The period on the x axis: the hours of a day, the days of a week or month, the months of a year
    /// </summary>
    public enum EAxisXType
    {
        Day,
        Week,
        Month,
        Year
    }
}
