/*
 * Area series that keeps normalized (x, y) points and writes them, along with the range and colors
 * from ChartBase, into a JSON object. makeDistribution fills the points from a value list, and
 * toJSONString serializes them.
 */
namespace ILogicPlugin.libs.Charts
{
    using syvelin;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;

    public class AreaChart : ChartBase
    {
        // taglia di testo per il raffronto di prova per valori numerici (che al variare della taglia in float.string cambia la lunghezza del testo se la cifra lo rende necessario)
        // possibili risultati
        // 0.00
        // 0.10
        // 0.01
        // 1.00
        // 12.34

        public string textFormatOfValue = "{0:0.00}";
        public AreaChart() : base()
        {
            chartType = eChartType.Area;
        }
        /// <summary>
        /// 0->1.0
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AddPoint(double x, double y)
        {
            points.Add(new Point(x, y));
        }

        public void makeDistribution(List<double> dati)
        {
            // Replaces any earlier points, so only the last list passed is kept. An empty list
            // leaves the chart with no points.
            points.Clear();
            float perc = 0;
            for (int i = 0; i < dati.Count; i++)
            {
                double val = dati[i];
                AddPoint(perc, val);
                // The next point's x is (i + 1) / count, computed in float, so x runs from 0 up to
                // (count - 1) / count and never reaches 1.0. With 4 values the points get x 0,
                // 0.25, 0.5 and 0.75.
                perc = (i + 1) * (1.0f / dati.Count);

                //distribuito 0 / 1.0
            }
        }

        public override void Clear()
        {
            points.Clear();
        }

        public override string toJSONText()
        {
            CultureInfo newCX = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            newCX.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture = newCX;

            string text = string.Empty;

            return text;
        }
        public override string toJSONString()
        {
            // Clones the thread culture with '.' as the decimal separator and installs it, so
            // numbers concatenated into the JSON use a dot whatever the locale.
            CultureInfo newCX = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            newCX.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture = newCX;

            // _color needs at least six characters for Substring(0, 6). The points array is opened
            // here and closed by the "]}" appended after the loop.
            string text = "{" +
                            "\t\"name\":\"Random Column\"," +
                            "\t\"type\":\"arealine\"," +
                            "\t\"min\":\"" + _min.ToString() + "\"," +
                            "\t\"max\":\"" + _max.ToString() + "\"," +
                            "\t\"rgba\":\"" + _color + "\"," +
                            "\t\"bg_rgba\":\"" + _backgroundColor + "\"," +
                            "\t\"rgba\":\"" + _color.Substring(0, 6) + _alpha + "\"," +
                            "\t\"points\":[";
            if (points.Count > 0)
            {
                Point last = points.Last();
                foreach (var item in points)
                {
                    text += "{";
                    text += "\"x\":\"" + item.x + "\", \"y\":\"" + item.y + "\" ";
                    text += "}";
                    // A comma goes after every point except the one equal to the last element,
                    // which keeps the JSON array well formed.
                    if (item != last)
                        text += ",";
                }
            }
            text += "]}";

            return text;
        }

    }
}
