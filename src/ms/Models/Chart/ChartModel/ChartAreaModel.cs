using Assets.ms.Extension;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Chart model per la classe Area
    /// </summary>
    public class ChartAreaModel : ChartBaseModel
    {
        #region.. Variabili

        int _id = -1;
        double _valueMin = -1;
        double _valueMax = -1;

        #endregion

        #region.. Costruttori

        /// <summary>
        /// Crea una nuova area nel grafico!
        /// </summary>
        public ChartAreaModel(double valueMin, double valueMax)
        {
            // No chart object is built, only the ID and range. DrawGraphic adds nothing for Area
            // entries.
            _id = ChartExtension.GetID();
            _valueMin = valueMin;
            _valueMax = valueMax;
        }

        #endregion

        #region.. Proprietà
        /// <summary>
        /// Ottiene il tipo della classe
        /// </summary>
        public EChartModelType ChartModelType
        {
            get
            {
                //..Set qualcosa AREA!
                return EChartModelType.Area;
            }
        }
        /// <summary>
        /// Ottiene l'ID
        /// </summary>
        public int ID
        {
            get { return _id; }
        }
        /// <summary>
        /// Ottiene il layer
        /// </summary>
        public int layer
        {
            // Layer 1 places areas in the second pass of DrawGraphic.
            get { return 1; }
        }
        /// <summary>
        /// Ottiene il valore minimo
        /// </summary>
        public double valueMin
        {
            get { return _valueMin; }
        }
        /// <summary>
        /// Ottiene il valore massimo
        /// </summary>
        public double valueMax
        {
            get { return _valueMax; }
        }
        #endregion

    }
}
