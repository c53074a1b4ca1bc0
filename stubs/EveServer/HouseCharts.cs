// Part of the home-server stand-in (stubs/EveServer): the house's chart values, made as the logic plugin makes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.ms.Models.Chart.ChartModel;
using syvelin;
using syvelin.Eden;

namespace EveServer
{
    // The house's charts, as the logic plugin makes them: the value of each Chart component is the
    // JSON of ChartModel.DrawGraphic for the view (its view combo: 0 day, 1 week, 2 month, 3 year,
    // else its default view) and the date (its date picker, dd/MM/yyyy, else today) that the client
    // selects; it is made again when one of those, or its refresh pulse, changes.
    public class HouseCharts
    {
        private class Chart
        {
            public string name;
            public uint view;
            public uint date;
            public uint refresh;
            public EAxisXType defaultView;
        }

        private readonly Dictionary<uint, Chart> m_charts = new Dictionary<uint, Chart>();

        public HouseCharts(object project)
        {
            foreach (object item in syvelinJson.GetArray(syvelinJson.GetNode(project)["Components"]))
            {
                Dictionary<string, object> component = syvelinJson.GetNode(item);
                if (syvelinJson.GetValueAsString(component["type"]) != "chart")
                    continue;
                EAxisXType view;
                Enum.TryParse(get(component, "gui/defaultView"), true, out view);
                m_charts[uint.Parse(syvelinJson.GetValueAsString(component["UId"]))] = new Chart() {
                    name = syvelinJson.GetValueAsString(component["name"]),
                    view = pid(get(component, "gui/view")),
                    date = pid(get(component, "gui/dateSelector")),
                    refresh = pid(get(component, "gui/remoterefreshpulse")),
                    defaultView = view
                };
            }
        }

        public IEnumerable<uint> charts { get { return m_charts.Keys; } }

        // the charts to make again when parameter pid changes
        public List<uint> LinkedTo(uint pid)
        {
            List<uint> result = new List<uint>();
            foreach (KeyValuePair<uint, Chart> chart in m_charts)
                if (pid != 0 && (chart.Value.view == pid || chart.Value.date == pid || chart.Value.refresh == pid))
                    result.Add(chart.Key);
            return result;
        }

        // value: the current value of a parameter as text, or null
        public string Draw(uint pid, Func<uint, string> value)
        {
            Chart chart = m_charts[pid];
            EAxisXType view = chart.defaultView;
            int index;
            if (chart.view != 0 && int.TryParse(value(chart.view), out index) && index >= 0 && index <= 3)
                view = (EAxisXType)index;
            DateTime date;
            if (chart.date == 0 || !DateTime.TryParseExact(value(chart.date) ?? string.Empty, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                date = DateTime.Today;

            int count = view == EAxisXType.Day ? 24 : view == EAxisXType.Week ? 7 : view == EAxisXType.Month ? DateTime.DaysInMonth(date.Year, date.Month) : 12;
            List<double> samples = new List<double>();
            Random random = new Random((int)pid * 397 + date.DayOfYear + 1000 * (int)view);
            for (int i = 0; i < count; i++)
                samples.Add(Math.Round(1 + 2 * Math.Sin(Math.PI * i / count) + random.NextDouble(), 2));

            ChartModel model = new ChartModel();
            model.AddChartItem(new ChartAxisModel(0, 4, chart.name, "FFFFFFFF", "FFFFFF40", "FFFFFFFF", view, 0, 1, 12, date));
            if (view == EAxisXType.Day)
            {
                List<PointModel> points = new List<PointModel>();
                for (int i = 0; i < count; i++)
                    points.Add(new PointModel((i + 0.5) / count, samples[i]));
                model.AddChartItem(new ChartLineModel(points, 0, 4));
            }
            else
            {
                List<BarContainerModel> bars = new List<BarContainerModel>();
                for (int i = 0; i < count; i++)
                    bars.Add(new BarContainerModel(new List<BarItemModel> { new BarItemModel(samples[i], "3399FFFF") }, (double)i / count, 0.8 / count, "FFFFFFFF"));
                model.AddChartItem(new ChartBarModel(0, 4, bars));
            }
            return model.DrawGraphic();
        }

        private static string get(Dictionary<string, object> component, string key)
        {
            return component.ContainsKey(key) ? syvelinJson.GetValueAsString(component[key]) : string.Empty;
        }

        private static uint pid(string text)
        {
            uint result;
            return uint.TryParse(text, out result) ? result : 0;
        }
    }
}
