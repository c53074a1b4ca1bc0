// The period a chart panel shows: a day, a week, a month or a year (the date button reads it).
public enum EmsChartViewType
{
    Day,
    Week,
    Month,
    Year
}
