using Assets.ms.Extension;
using ILogicPlugin.libs.Charts;
using System;
using UnityEngine;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Chart che edifica gli assi e le linee!
    /// </summary>
    public class ChartAxisModel : ChartBaseModel
    {
        #region.. Variabili

        AxisChart _axis;
        int _id = -1;
        double _valueMin = -1;
        double _valueMax = -1;

        #endregion

        #region.. Costruttori        

        /// <summary>
        /// Item del grafico con gli assi!
        /// </summary>
        public ChartAxisModel(double minValue, double maxValue, string yText, string colorAxis, string colorGrid, string colorText, EAxisXType eGType, double zoomMin, double zoomMax, double fontSize, DateTime date)
        {
            _axis = new AxisChart();
            // The AxisChart created on the previous line is replaced by the one CreateAxis
            // returns.
            _axis = ChartExtension.CreateAxis(minValue, maxValue, yText, colorAxis, colorGrid, colorText, eGType, zoomMin, zoomMax, fontSize, date);
            _id = ChartExtension.GetID();
            _valueMin = minValue;
            _valueMax = maxValue;
        }

        #endregion

        #region.. Proprietà


        /// <summary>
        /// Ottiene il tipo di grafico
        /// </summary>
        public EChartModelType ChartModelType
        {
            // The Axis type makes DrawGraphic cast this item to ChartAxisModel.
            get
            {
                //..Set qualcosa per gli Assi!
                return EChartModelType.Axis;
            }
        }

        /// <summary>
        /// Ottiene l'ID progressivo dell'item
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
            // Layer 0 puts axes in the first pass of DrawGraphic, ahead of bars and lines.
            get { return 0; }
        }

        /// <summary>
        /// Ottiene axis
        /// </summary>
        public AxisChart Axis
        {
            get { return _axis; }
        }
        /// <summary>
        /// Ottiene il valoe minimo dell'asse
        /// </summary>
        public double valueMin
        {
            get { return _valueMin; }
        }
        /// <summary>
        /// Ottiene il valore massimo dell'asse
        /// </summary>
        public double valueMax
        {
            get { return _valueMax; }
        }
        /// <summary>
        /// Txt e linee dell'asse
        /// </summary>
        public AxisProperty Property
        {
            // Each read builds a new AxisProperty, which calls Refresh on this same axis.
            get { return new AxisProperty(_axis);}
        }

        #endregion
    }
}
