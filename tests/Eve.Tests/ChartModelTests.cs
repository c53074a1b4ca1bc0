/*
 * Builds charts with the chart models and parses DrawGraphic's JSON back with System.Text.Json.
 * The tests check the order of the "charts" entries and the axis texts, and that points, bar
 * positions, steps and colours are written as strings.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Assets.ms.Models.Chart.ChartModel;
using Xunit;

namespace Eve.Tests
{
    // The chart models write the chart JSON that a Chart node carries.
    public class ChartModelTests
    {
        [Fact]
        public void DrawGraphic_puts_the_axis_first_then_the_rest_in_the_order_added()
        {
            ChartModel model = new ChartModel();
            model.AddChartItem(new ChartLineModel(new List<PointModel> { new PointModel(0, 1), new PointModel(0.5, 3) }, 0, 4));
            model.AddChartItem(new ChartBarModel(0, 4, new List<BarContainerModel> {
                new BarContainerModel(new List<BarItemModel> { new BarItemModel(2, "FF0000FF") }, 0.1, 0.2, "FFFFFFFF") }));
            // The axis is added last: the expected order shows that DrawGraphic moves it to the
            // front as "mixedline", while the line and the bar keep the order they were added in.
            model.AddChartItem(new ChartAxisModel(0, 4, "kW", "FFFFFFFF", "80808080", "FFFFFFFF", EAxisXType.Day, 0, 1, 12, new DateTime(2026, 1, 1)));

            JsonElement root = JsonDocument.Parse(model.DrawGraphic()).RootElement;
            List<string> types = new List<string>();
            foreach (JsonElement chart in root.GetProperty("charts").EnumerateArray())
                types.Add(chart.GetProperty("type").GetString());

            Assert.Equal(new[] { "mixedline", "line", "bar" }, types);
            // The axis unit and its labels go in the top-level "texts" array, not inside a chart
            // entry, and "23" is one of the labels the test expects from the Day axis.
            Assert.Contains(root.GetProperty("texts").EnumerateArray(), t => t.GetProperty("text").GetString() == "kW");
            Assert.Contains(root.GetProperty("texts").EnumerateArray(), t => t.GetProperty("text").GetString() == "23");
        }

        [Fact]
        public void A_chart_keeps_its_points_and_colours()
        {
            ChartModel model = new ChartModel();
            model.AddChartItem(new ChartLineModel(new List<PointModel> { new PointModel(0.25, 1.5) }, 0, 2));
            model.AddChartItem(new ChartBarModel(0, 10, new List<BarContainerModel> {
                new BarContainerModel(new List<BarItemModel> { new BarItemModel(3, "00FF00FF"), new BarItemModel(4, "0000FFFF") }, 0.5, 0.1, "FFFFFFFF") }));

            JsonElement charts = JsonDocument.Parse(model.DrawGraphic()).RootElement.GetProperty("charts");
            JsonElement point = charts[0].GetProperty("points")[0];
            // Numbers are written as JSON strings with a dot as the decimal separator, so 0.25
            // reads back as "0.25", and GetDouble on these elements would throw.
            Assert.Equal("0.25", point.GetProperty("x").GetString());
            Assert.Equal("1.5", point.GetProperty("y").GetString());

            JsonElement bar = charts[1].GetProperty("bars")[0];
            Assert.Equal("0.5", bar.GetProperty("x").GetString());
            // Each bar keeps its BarItemModel values in "steps" and their colours in "rgba", index
            // for index, in the order they were given.
            Assert.Equal(new[] { "3", "4" }, new[] { bar.GetProperty("steps")[0].GetString(), bar.GetProperty("steps")[1].GetString() });
            Assert.Equal("0000FFFF", bar.GetProperty("rgba")[1].GetString());
        }
    }
}
