/*
 * Collects chart items and turns them into one JSON string. AddChartItem appends items;
 * DrawGraphic builds a fresh ChartContainer on every call, adds each item's underlying chart in
 * layer order and serializes the container. Items on layer 0 (axis models) go in before items on
 * layer 1 (line, bar and area models), and insertion order is kept within a layer. Items on any
 * other layer, and area items, add nothing.
 */
using ILogicPlugin.libs.Charts;
using Assets.ms.Extension;
using System.Collections.Generic;
using UnityEngine;
using syvelin;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Rappresenta la modello del grafico
    /// </summary>
    public class ChartModel
    {
        //..Variabili
        ChartContainer _baseChart;
        /// <summary>
        /// Kept across DrawGraphic calls. Each call reads every item again.
        /// </summary>
        List<ChartBaseModel> charts = new List<ChartBaseModel>();
        static int _id = -1;

        //..Proprietà
        /// <summary>
        /// Elenco dei grafici!
        /// </summary>
        public List<ChartBaseModel> ChartItems { get { return charts; } }

        //..Costruttori
        /// <summary>
        /// Crea 'oggetto
        /// </summary>
        public ChartModel()
        {
            _baseChart = new ChartContainer();
        }
        //..Metodi
        /// <summary>
        /// Aggiungi un grafico bar / axis / line / area
        /// </summary>
        /// <param name="item"></param>
        public void AddChartItem(ChartBaseModel item)
        {
            if (_baseChart != null)
            {
                charts.Add(item);
            }
        }
        /// <summary>
        /// Ottiene la stringa per disegnare obj passed
        /// </summary>
        /// <returns></returns>
        public string DrawGraphic()
        {
            // A new container on each call, so repeated calls do not pile up charts.
            _baseChart = null;
            _baseChart = new ChartContainer();
            //..in primo livello recupero gli assi
            List<ChartBaseModel> lstLv1 = new List<ChartBaseModel>();
            //..Reocupero il resto
            List<ChartBaseModel> lstLv2 = new List<ChartBaseModel>();
            //..Eseguo un ordinamento degli items!
            foreach (var item in charts)
            {
                // Splitting into two passes puts layer 0 into the container before layer 1
                // whatever the insertion order. Adding a line and then an axis still writes the
                // axis first.
                switch(item.layer)
                {
                    case 0:
                        lstLv1.Add(item);
                        break;
                    case 1:
                        lstLv2.Add(item);
                        break;
                    default:
                        break;
                }
            }
            //..Disegna in primo livello
            foreach (ChartBaseModel item in lstLv1)
            {
                switch (item.ChartModelType)
                {
                    // Area items add nothing to the container.
                    case EChartModelType.Area:
                        break;
                    case EChartModelType.Bar:
                        ChartBarModel bar_item = item as ChartBarModel;
                        // The back-reference is set before adding. After the call, each chart
                        // points at the container from the latest DrawGraphic.
                        bar_item.Bar.container = _baseChart;
                        _baseChart.Add(bar_item.Bar);
                        break;
                    case EChartModelType.Axis:
                        ChartAxisModel axis_item = item as ChartAxisModel;
                        if(axis_item != null)
                        {
                            axis_item.Axis.container = _baseChart;
                            _baseChart.Add(axis_item.Axis);
                        }
                        break;
                    case EChartModelType.Line:
                        ChartLineModel line_item = item as ChartLineModel;
                        if (line_item != null)
                        {
                            line_item.Lines.container = _baseChart;
                            _baseChart.Add(line_item.Lines);
                        }
                        break;
                    default:
                        break;
                }
            }

            //..Disegna il resto
            foreach (ChartBaseModel item in lstLv2)
            {
                switch (item.ChartModelType)
                {
                    case EChartModelType.Area:
                        break;
                    case EChartModelType.Bar:
                        ChartBarModel bar_item = item as ChartBarModel;
                        bar_item.Bar.container = _baseChart;
                        _baseChart.Add(bar_item.Bar);
                        break;
                    case EChartModelType.Axis:
                        ChartAxisModel axis_item = item as ChartAxisModel;
                        if (axis_item != null)
                        {
                            axis_item.Axis.container = _baseChart;
                            _baseChart.Add(axis_item.Axis);
                        }
                        break;
                    case EChartModelType.Line:
                        ChartLineModel line_item = item as ChartLineModel;
                        if (line_item != null)
                        {
                            line_item.Lines.container = _baseChart;
                            _baseChart.Add(line_item.Lines);
                        }
                        break;
                    default:
                        break;
                }
            }
            // JSON of every chart that was added, in the order added.
            return _baseChart.toJSONString();
        }

    }
}
