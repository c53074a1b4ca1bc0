using Assets.ms.Extension;
using ILogicPlugin.libs.Charts;
using System.Collections.Generic;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Chart model che rappresenta le quadre
    /// </summary>
    public class ChartLineModel : ChartBaseModel
    {
        #region.. Variabili

        int _id = -1;
        double _valueMin = -1;
        double _valueMax = -1;
        LineChart _lines;

        #endregion

        #region.. Costruttori

        /// <summary>
        /// Crea un nuovo chart per le linee!
        /// </summary>
        public ChartLineModel(List<PointModel> points, double valueMin, double valueMax)
        {
            // The line chart is built once here from the points and range given, and valueMin and
            // valueMax only echo those arguments.
            _lines = ChartExtension.CreateLineChart(points, valueMin, valueMax);
            // The ID comes from ChartExtension.GetID when the object is built and never changes
            // afterwards.
            _id = ChartExtension.GetID();
            _valueMin = valueMin;
            _valueMax = valueMax;
        }

        #endregion

        #region.. Proprietà

        /// <summary>
        /// Ottiene il tipo di grafico
        /// </summary>
        public EChartModelType ChartModelType
        {
            // The Line type makes ChartModel.DrawGraphic cast this item to ChartLineModel and add
            // its Lines.
            get
            {
                //..Set qualcosa bar
                return EChartModelType.Line;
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
            // Layer 1 puts lines in the second pass of DrawGraphic, after the layer 0 axes.
            get { return 1; }
        }
        /// <summary>
        /// Ottiene le quadre
        /// </summary>
        public LineChart Lines
        {
            get { return _lines; }
        }
        /// <summary>
        /// Ottiene il valoe minimo delle quadre
        /// </summary>
        public double valueMin
        {
            get { return _valueMin; }
        }
        /// <summary>
        /// Ottiene il valore massimo delle quadre
        /// </summary>
        public double valueMax
        {
            get { return _valueMax; }
        }
        #endregion
    }
}
