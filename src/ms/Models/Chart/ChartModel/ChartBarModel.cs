namespace Assets.ms.Models.Chart.ChartModel
{
    using Assets.ms.Extension;
    using ILogicPlugin.libs.Charts;
    using System.Collections.Generic;

    /// <summary>
    /// Classe che raccoglie info per costruire le bar nel grafico
    /// </summary>
    public class ChartBarModel : ChartBaseModel
    {
        #region.. Variabili

        int _id = -1;
        double _valueMin = -1;
        double _valueMax = -1;
        BarChart _barChart;
        List<BarContainerModel> _bars;

        #endregion

        #region.. Costruttori

        public ChartBarModel(double valueMin, double valueMax, List<BarContainerModel> bars)
        {
            // The BarChart is built once from the containers, and _bars keeps the same list.
            _barChart = ChartExtension.CreateBarChart(valueMin, valueMax, bars);
            _id = ChartExtension.GetID();
            _valueMin = valueMin;
            _valueMax = valueMax;
            _bars = bars;
        }

        #endregion

        #region.. Proprietà

        /// <summary>
        /// Ottiene il tipo di grafico
        /// </summary>
        public EChartModelType ChartModelType
        {
            get
            {
                //..Set qualcosa bar
                return EChartModelType.Bar;
            }
        }

        public int ID
        {
            get { return _id; }
        }
        /// <summary>
        /// La barchart
        /// </summary>
        public BarChart Bar
        {
            get { return _barChart; }
        }
        /// <summary>
        /// Ottiene il layer
        /// </summary>
        public int layer
        {
            // Layer 1 puts bars in the second pass of DrawGraphic, after the axes.
            get { return 1; }
        }
        /// <summary>
        /// Ottiene il valore minimo
        /// </summary>
        public double valueMin
        {
            get { return _valueMin; }
        }
        public double valueMax
        {
            get { return _valueMax; }
        }        
        #endregion
    }
}
