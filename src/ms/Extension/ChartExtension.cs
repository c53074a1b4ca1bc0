using Assets.ms.Models.Chart.ChartModel;
using ILogicPlugin.libs.Charts;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Assets.ms.Extension
{
    /// <summary>
    /// Builds the ILogicPlugin charts of the chart models
    /// </summary>
    public static class ChartExtension
    {
        static int _id = -1;

        /// <summary>
        /// The next id of a chart item
        /// </summary>
        public static int GetID()
        {
            _id++;
            return _id;
        }

        /// <summary>
        /// Axes, grid and texts from minValue to maxValue; on x the units of the period of date
        /// (eGType) seen between zoomMin and zoomMax (0 to 1 of the period)
        /// </summary>
        public static AxisChart CreateAxis(double minValue, double maxValue, string yText, string colorAxis, string colorGrid, string colorText, EAxisXType eGType, double zoomMin, double zoomMax, double fontSize, DateTime date)
        {
            AxisChart axis = new AxisChart();
            axis._min = minValue;
            axis._max = maxValue;
            axis.yText = yText;
            axis.setAxisRGBAColor(colorAxis);
            axis.setGridRGBAColor(colorGrid);
            axis.setTextRGBAColor(colorText);
            axis._textSize = fontSize;
            axis._titleTextSize = fontSize;

            int count = 24;
            if (eGType == EAxisXType.Week) count = 7;
            if (eGType == EAxisXType.Month) count = DateTime.DaysInMonth(date.Year, date.Month);
            if (eGType == EAxisXType.Year) count = 12;

            for (int i = 0; i < count; i++)
            {
                double x = ((i + 0.5) / count - zoomMin) / (zoomMax - zoomMin);
                if (x < 0 || x > 1)
                    continue;
                string label = i.ToString("00");
                if (eGType == EAxisXType.Week) label = DateTimeFormatInfo.InvariantInfo.AbbreviatedDayNames[(i + 1) % 7];
                if (eGType == EAxisXType.Month) label = (i + 1).ToString();
                if (eGType == EAxisXType.Year) label = DateTimeFormatInfo.InvariantInfo.AbbreviatedMonthNames[i];
                axis.AddText(x, -0.05, label, 0, textAnchor.UpperCenter, textStyle.Normal, fontSize, colorText, false);
            }
            axis.Refresh();
            return axis;
        }

        /// <summary>
        /// The bars of the containers, from valueMin to valueMax
        /// </summary>
        public static BarChart CreateBarChart(double valueMin, double valueMax, List<BarContainerModel> bars)
        {
            BarChart chart = new BarChart();
            chart._min = valueMin;
            chart._max = valueMax;
            foreach (BarContainerModel container in bars)
            {
                Bar bar = new Bar(container.x, container.width, container.textColor);
                foreach (BarItemModel item in container.BarItems)
                    bar.Add(item.BarItem);
                chart.bars.Add(bar);
            }
            return chart;
        }

        /// <summary>
        /// A line through the points, from valueMin to valueMax
        /// </summary>
        public static LineChart CreateLineChart(List<PointModel> points, double valueMin, double valueMax)
        {
            LineChart chart = new LineChart();
            chart._min = valueMin;
            chart._max = valueMax;
            foreach (PointModel point in points)
                chart.AddPoint(point.x, point.y);
            return chart;
        }
    }
}
