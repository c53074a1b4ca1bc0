/*
 * Feeds the chart panel the JSON that the chart models write, then a hand-written array, and reads
 * back the texts and named children it draws. Also opens a dynamic list row and picks an item by
 * its visible text.
 */
using System.Collections.Generic;
using Assets.ms.Models.Chart.ChartModel;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The chart panel and the dynamic-list row through the framework's selection path.
    [Collection("Gui")]
    public class GuiChartPanelTests
    {
        public GuiChartPanelTests()
        {
            GuiPlayer.Start();
        }

        /// <summary>
        /// Collects the text of every TextMesh under root, so assertions can look for labels
        /// without knowing where they sit.
        /// </summary>
        static List<string> Texts(Transform root)
        {
            List<string> texts = new List<string>();
            foreach (TextMesh mesh in root.GetComponentsInChildren<TextMesh>())
                texts.Add(mesh.text);
            return texts;
        }

        [Fact]
        public void ChartPanelDrawsTheSeriesAndBarsOfTheChartJson()
        {
            syvelinIGui3dEveChartProController panel = msFactory.CreateChart();
            panel.item.size = new Vector3(4f, 3f, 0);
            // a line and a bar of two steps, made with the chart models as the logic plugin makes them
            ChartModel model = new ChartModel();
            model.AddChartItem(new ChartLineModel(new List<PointModel> { new PointModel(0, 1.5), new PointModel(0.5, 2.25), new PointModel(1, 4) }, 0, 4));
            model.AddChartItem(new ChartBarModel(0, 4, new List<BarContainerModel> {
                new BarContainerModel(new List<BarItemModel> { new BarItemModel(1, "00FF00FF"), new BarItemModel(2, "0000FFFF") }, 0.25, 0.1, "FFFFFFFF") }));
            // A bar entry written by hand with the same fields ChartBarModel writes: width, x,
            // steps and their colours.
            string bar = "{\"w\":\"0.1\", \"x\":\"0.25\" ,\"steps\": [\"1\",\"2\"], \"rgba\":[\"00FF00FF\",\"0000FFFF\"]}";
            panel.SetData(model.DrawGraphic());

            Transform chart = panel.item.transform.Find("_chart");
            List<string> texts = Texts(chart);
            // The line's points are labelled as "x: y" pairs joined by two spaces, and the bar's
            // steps as "1  2".
            Assert.Contains("0: 1.5  0.5: 2.25  1: 4", texts);
            Assert.Contains("1  2", texts);

            Assert.NotNull(chart.Find("Line"));
            Assert.NotNull(chart.Find("_bar"));

            // new data replaces the drawn chart
            panel.SetData("[" + bar + "]");
            // The second data is a bare array of charts rather than an object with "charts", and
            // the panel accepts it. Removing the old drawing takes effect after a frame, so one
            // frame runs before checking that "Line" is gone.
            PlayerLoop.Frame();
            Assert.Null(chart.Find("Line"));
            Assert.Contains("1  2", Texts(chart));
            Object.Destroy(panel.item.gameObject);
        }
            [Fact]
        public void DynamicListRaisesTheItemThePersonPicks()
        {
            syvelinIGui3dEveDynamicProController row = msFactory.CreateDynamic("dynamic");
            row.item.size = new Vector3(3f, 0.3f, 0);
            row.AddItem("Switch 145");
            row.AddItem("Switch 146");
            row.AddItem("Switch 147");
            row.selectedItem = 0;
            // Item 0 is selected and Update runs before the handler is attached, so only the
            // person's pick is recorded.
            row.Update();
            int raised = -1;
            row.onSelectionChangedCallback += (syvelinIGui3dEveDynamicProController sender) => { raised = sender.selectedItem; };

            GuiPlayer.Tap(row.item.transform, "_list");
            // Tapping _list opens the list, and tapping the text "Switch 147" picks the third
            // item, index 2, which becomes selectedItem and the text shown on the row.
            GuiPlayer.TapText(row.item.transform, "Switch 147");
            Assert.Equal(2, raised);
            Assert.Equal(2, row.selectedItem);
            Assert.Contains("Switch 147", Texts(row.item.transform));
            Object.Destroy(row.item.gameObject);
        }
    }
}
