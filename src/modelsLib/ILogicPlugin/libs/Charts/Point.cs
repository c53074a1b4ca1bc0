namespace ILogicPlugin.libs.Charts
{
    /// <summary>
    /// A point of a chart: x from 0 to 1 across the chart, y a value
    /// </summary>
    public class Point
    {
        public double x;
        public double y;

        /// <summary>
        /// There is no range check, so an x outside 0 to 1 is kept as given.
        /// </summary>
        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
