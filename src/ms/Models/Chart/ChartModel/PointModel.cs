namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Rappresenta un punto da inserire nelle quadre!
    /// </summary>
    public class PointModel
    {
        //..Variabili
        double _x;
        double _y;

        /// <summary>
        /// Crea un nuovo Punto!
        /// </summary>
        public PointModel(double x, double y)
        {
            // Stored as given and read-only afterwards. ChartLineModel passes a list of these to
            // CreateLineChart.
            _x = x;
            _y = y;
        }
        /// <summary>
        /// Ottiene l'asse x
        /// </summary>
        public double x
        {
            get { return _x; }
        }
        /// <summary>
        /// Ottiene l'asse y
        /// </summary>
        public double y
        {
            get { return _y; }
        }
    }
}
