using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The app's light, chronothermostat, dimmer, info, power meter, chart, date and text rows against the
    // server stand-in: a person's change reaches the server, and the server's change (`set`) reaches the row.
    [Collection("Gui")]
    public class AppValueRowTests
    {
        /// <summary>
        /// Prefix of the row list; paths without it, such as "Strip/blue" or "Chrono/hour7", belong
        /// to panels opened outside the list.
        /// </summary>
        const string Rows = "app/_rowList/";

        // the widget controller of the GameObject at path
        static T Widget<T>(string path) where T : class
        {
            // A missing path fails the test at once. Otherwise the first MonoBehaviour with a
            // syvelinController property holding a T wins, and null is returned when none does.
            // Reflection avoids naming each widget's component type.
            Transform t = AppHost.Find(path);
            Assert.True(t != null, "no " + path);
            foreach (MonoBehaviour b in t.gameObject.GetComponents<MonoBehaviour>())
            {
                System.Reflection.PropertyInfo p = b.GetType().GetProperty("syvelinController");
                if (p != null && p.GetValue(b) is T)
                    return (T)p.GetValue(b);
            }
            return null;
        }

        static string Text(string path)
        {
            Transform t = AppHost.Find(path + "/_text");
            // Null when the "_text" child is missing, so a ShowsAt wait keeps going instead of
            // throwing.
            return t == null ? null : t.gameObject.GetComponent<TextMesh>().text;
        }

        static void ShowsAt(string path, string text)
        {
            // The failure message is built once when ShowsAt is called, so "it shows" reports the
            // text from before the wait, not from when it gave up.
            AppHost.FramesUntil(() => Text(path) == text, "\"" + text + "\" at " + path + " (it shows " + Text(path) + ")");
        }

        [Fact]
        public void RgbLightSwitchAndColourGoBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                syvelinIGui3dEveRowRGBProController strip = Widget<syvelinIGui3dEveRowRGBProController>(Rows + "Strip");
                AppHost.FramesUntil(() => strip.SwitchValue, "the strip's power from the server");
                host.Tap(Rows + "Strip/_component");
                // The strip's power is first awaited as on, so the tap turns it off and sends 0.
                host.ServerHas(142, "0");

                host.Tap(Rows + "Strip/_color");
                ShowsAt("Strip/_current", "#FF0000");   // the house's colour, 0xRRGGBBAA
                host.Tap("Strip/blue");
                host.ServerHas(111, "65280");

                host.server.Set(111, "Int:16711680");
                host.server.Set(142, "UChar:1");
                // Colour and power are set separately, and the wait needs both: the server's
                // colour must come out as pure green with the power on.
                AppHost.FramesUntil(() => strip.GetColor.r == 0 && strip.GetColor.g == 255 && strip.GetColor.b == 0 && strip.SwitchValue, "the server's colour and power on the strip");
            }
        }

        [Fact]
        public void HueLightSwitchColourAndIntensityGoBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                syvelinIGui3dEveRowHUEProController hue = Widget<syvelinIGui3dEveRowHUEProController>(Rows + "Hue");
                host.Tap(Rows + "Hue/_component");
                host.ServerHas(143, "1");
                // the brightness slider's middle: half the intensity
                host.Tap(Rows + "Hue/_brightness/handler");
                // The slider gives a float, so the intensity is parsed with the invariant culture
                // and only needs to be within 0.01 of 0.5.
                AppHost.FramesUntil(() => Math.Abs(float.Parse(host.server.Value(144), System.Globalization.CultureInfo.InvariantCulture) - 0.5f) < 0.01f, "the intensity at the server");
                host.Tap(Rows + "Hue/_color");
                host.Tap("Hue/green");
                host.ServerHas(145, "16711680");

                host.server.Set(143, "UChar:0");
                host.server.Set(144, "Float:0.25");
                // The server's 0.25 comes back through Brightness(), with the same tolerance.
                AppHost.FramesUntil(() => !hue.SwitchValue && Math.Abs(hue.Brightness() - 0.25f) < 0.01f, "the server's power and intensity on the hue row");
            }
        }

        [Fact]
        public void ChronothermostatModeAndWeekGoBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap(Rows + "Chrono/_component");
                // Id 110 holds base64 bytes; a first byte of 1 means the chronothermostat is on.
                AppHost.FramesUntil(() => host.server.Value(110) != null && Convert.FromBase64String(host.server.Value(110))[0] == 1, "the chronothermostat on at the server");

                // the week panel: an hour one step hotter (from 0 to the minimum) shows and reaches the server
                string before = host.server.Value(110);
                host.Tap(Rows + "Chrono/_week");
                host.Tap("Chrono/hour7");
                host.Tap("Chrono/_hot");
                ShowsAt("Chrono/hour7", "07: 5.0");
                // Any change of the whole encoded value counts, since the byte that holds hour 7
                // is not picked out here.
                AppHost.FramesUntil(() => host.server.Value(110) != before, "the week at the server");

                // the server's value (the mode and the week, as the client sent it) at the next login
                host.Tap("app/Logout");
                host.Tap(AppHost.FramesUntil(() => AppHost.Find("login/_list/Home"), "the login page").name);
                // The rows are rebuilt after the new login, so the row is looked up every frame.
                // The Find check comes first because && skips Widget, whose Assert would fail
                // while the row is absent.
                AppHost.FramesUntil(() => AppHost.Find(Rows + "Chrono") != null && Widget<syvelinIGui3dEveRowChronothermostatProController>(Rows + "Chrono").GetValue(), "the chronothermostat on from the server");
                host.Tap(Rows + "Chrono/_week");
                ShowsAt("Chrono/hour7", "07: 5.0");
                ShowsAt("Chrono/_state", "ON");

                // "UChar:0" replaces the whole encoded value with one byte, which must read as off
                // and show "OFF".
                host.server.Set(110, "UChar:0");
                AppHost.FramesUntil(() => !Widget<syvelinIGui3dEveRowChronothermostatProController>(Rows + "Chrono").GetValue(), "the chronothermostat off from the server");
                ShowsAt("Chrono/_state", "OFF");
            }
        }

        [Fact]
        public void DimmerSwitchAndLevelGoBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // The level starts at the server's 60.
                ShowsAt(Rows + "Dimmer/_textValue", "60");
                host.Tap(Rows + "Dimmer/_switch");
                host.ServerHas(146, "0");
                host.Tap(Rows + "Dimmer/oSlider");
                // The tapped level is not fixed: any value other than 60 passes, as long as the
                // server's value matches the text shown.
                AppHost.FramesUntil(() => host.server.Value(147) != "60" && host.server.Value(147) == Text(Rows + "Dimmer/_textValue"), "the level shown at the server");

                host.server.Set(147, "Float:30");
                ShowsAt(Rows + "Dimmer/_textValue", "30");
            }
        }

        // the rows that only show: info, info colour, info text, bar graph, seat, power meter
        [Fact]
        public void ServerChangesShowOnTheInfoRows()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                ShowsAt(Rows + "Window/_infoColorText", "Open");
                // All five values are set before any wait; each ShowsAt then waits for its own
                // row.
                host.server.Set(115, "Float:18.5");
                host.server.Set(116, "UChar:1");
                host.server.Set(117, "UChar:0");
                host.server.Set(165, "CharString:Seat 14");
                host.server.Set(148, "Float:500");
                // 18.5 shows padded to three integer digits, with one decimal and the C unit, on
                // both the Temperature and Levels rows.
                ShowsAt(Rows + "Temperature/_info", "018.5C");
                ShowsAt(Rows + "Levels/_textValue", "018.5C");
                ShowsAt(Rows + "Window/_infoColorText", "Closed");
                ShowsAt(Rows + "Seat/_seatText", "Seat 14");
                ShowsAt(Rows + "Power/_powerText", "500");
                // Read without waiting, after the waits above have passed.
                Assert.Equal(1, Widget<syvelinIGui3dEveRowInfoColorProController>(Rows + "Alarm").GetValue());
            }
        }

        [Fact]
        public void TextEntrySetsItsInfoAndShowsTheServers()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap(Rows + "Code/text");
                TouchScreenKeyboard.current.Type("4711");
                host.ServerHas(115, "4711");

                host.server.Set(115, "CharString:0815");
                // The server's text keeps its leading zero, so the entry compares strings, not
                // numbers.
                AppHost.FramesUntil(() => Widget<syvelinIGui3dEveInputTextProController>(Rows + "Code").GetValue() == "0815", "the server's text on the entry");
            }
        }

        [Fact]
        public void DatePickerSetsTheDayAndShowsTheServers()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap(Rows + "Date/button");
                host.Tap("Date/_calendar/date15");
                host.Tap("Date/_titleBar/buttonLeft");
                // The picked day reaches the server in day/month/year form, using the month the
                // calendar opened on; leaving with buttonLeft confirms it.
                host.ServerHas(122, "15/01/2026");

                host.Tap(Rows + "Date/button");
                host.server.Set(122, "CharString:10/03/2026");
                // Reading the server's date as day/month/year puts the calendar on the month in
                // its middle part.
                ShowsAt("Date/_calendar/titleBar", "March 2026");
            }
        }

        // the values a chart panel draws (bars, else the line's points), and the server's chart JSON's
        static List<string> Drawn()
        {
            List<string> values = new List<string>();
            foreach (TextMesh mesh in AppHost.Find("popUp/_list/chart/_chart").GetComponentsInChildren<TextMesh>())
                if (mesh.name == "_values")
                    values.AddRange(Regex.Replace(mesh.text, @"[\d.]+: ", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            return values;
        }

        static List<string> Made(string json)
        {
            List<string> values = new List<string>();
            // Each match is either a "steps" array of one string or a "y" string closing an
            // object; whichever group matched is kept, in the JSON's order. For example,
            // {"x":"1","y":"7"} yields "7".
            foreach (Match m in Regex.Matches(json, "\"steps\": \\[\"([^\"]+)\"\\]|\"y\":\"([^\"]+)\"\\}"))
                values.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            return values;
        }

        [Theory]
        [InlineData("Chart/button", 121u)]
        [InlineData("Power/_powerChart", 150u)]
        [InlineData("Power/_energyChart", 151u)]
        public void ChartPanelDrawsTheServersChart(string opener, uint chart)
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap(Rows + opener);
                // The panel is checked for first so Drawn is not run on a missing chart. Count > 0
                // keeps an empty drawing from matching an empty list from the JSON.
                AppHost.FramesUntil(() => AppHost.Find("popUp/_list/chart/_chart") != null && Drawn().Count > 0 && string.Join(",", Drawn()) == string.Join(",", Made(host.server.Value(chart))), "the server's chart " + chart + " drawn");
                // Only chart 121 has a view selector to test; the power meter's charts end here.
                if (chart != 121)
                    return;

                // another view: the server draws again, and the panel shows it
                string before = host.server.Value(chart);
                host.Tap("popUp/_list/chart/_viewSelector");
                GuiPlayer.TapText(AppHost.Find("popUp/_list/chart"), "Month");
                // The server must produce a new chart for the new view before the drawing is
                // compared again.
                AppHost.FramesUntil(() => host.server.Value(chart) != before && string.Join(",", Drawn()) == string.Join(",", Made(host.server.Value(chart))), "the month's chart drawn");
                // The month view draws one value for each day, as counted by DateTime.DaysInMonth.
                Assert.Equal(DateTime.DaysInMonth(2026, 1), Drawn().Count);
            }
        }
    }
}
