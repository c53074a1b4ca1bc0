/*
 * Each test logs in to the map house, picks an edit mode, taps the Lamp row's switch and then
 * waits frame by frame with FramesUntil until the screen or host.server reaches the expected
 * state. The checks run both ways: rows set on host.server must appear on screen, and entries made
 * through the panels must reach host.server. The xUnit Gui collection keeps these tests from
 * running in parallel with the other tests in that collection, and each using block disposes its
 * host when the test ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The edit modes on the Lamp row of the map-style house: week timer, force timer, timer calendar,
    // edit UI and favourites recording, each against the server stand-in.
    [Collection("Gui")]
    public class AppEditModeTests
    {
        /// <summary>
        /// The mode is chosen before any row is touched, so the later tap on a row's switch opens
        /// that mode's panel.
        /// </summary>
        static AppHost MapHouse(string mode)
        {
            AppHost host = new AppHost();
            host.Login("map", "map");
            host.Tap("_editMode/" + mode);
            return host;
        }

        [Fact]
        public void WeekTimerShowsTheServersEventsAndAnAddedEventReachesTheServer()
        {
            using (AppHost host = MapHouse("_Timer"))
            {
                host.Tap("app/_rowList/Lamp/_switch");
                host.Tap("_timer_Lamp/_days/day0");
                AppHost.FramesUntil(() => AppHost.Shows("07 : 30"), "the server's Monday event");

                host.Tap("_timer_Lamp/_titleBar/buttonRight");
                // The digits 1, 8, 4 and 5 make 18:45, which must show as "18 : 45" and reach the
                // server as hour 18, minutes 45. The "?? """ guard keeps Contains from running on
                // null while the server has no timer yet.
                foreach (char digit in "1845")
                    host.Tap("event/_numericPad/number" + digit);
                host.Tap("event/_titleBar/buttonLeft");
                AppHost.FramesUntil(() => AppHost.Shows("18 : 45"), "the event added");
                AppHost.FramesUntil(() => (host.server.Timer(180, "100") ?? "").Contains("{\"hour\":18,\"minutes\":45"), "the event at the server");
            }
        }

        // a start days ahead: the timer calendar's row (it shows no end) takes it, the force timer's (its end an hour on) refuses it
        [Theory]
        [InlineData("_ForceTimer", "_forceTimer", ELogicDataTunnelPluginType.ForceTimer, false)]
        [InlineData("_TimerCalendar", "_timerCalendar", ELogicDataTunnelPluginType.TimerCalendar, true)]
        public void ForceTimerPanelShowsTheServersRowsAndSendsItsOwn(string mode, string panel, ELogicDataTunnelPluginType plugin, bool startTaken)
        {
            using (AppHost host = MapHouse(mode))
            {
                // The row is seeded before the switch is tapped, so the panel loads it when it
                // opens.
                host.server.SetTunnelValue(plugin, "100", "[{\"startDate\":\"11/15/2030 08:00:00\",\"endDate\":\"11/15/2030 09:00:00\",\"value\":\"1\",\"componentID\":\"100\"}]");
                host.Tap("app/_rowList/Lamp/_switch");
                AppHost.FramesUntil(() => AppHost.Shows("11/15/2030 08:00"), "the server's row");

                host.Tap(panel + "/_titleBar/buttonRight");
                syvelinGui3dPro<syvelinGui3dEveRowForceTimerProController> added = AppHost.Find(panel).GetComponentsInChildren<syvelinGui3dPro<syvelinGui3dEveRowForceTimerProController>>().Last();
                // The start is three days from today at 09:30, since 9.5 hours is 9 h 30 min.
                System.DateTime start = System.DateTime.Today.AddDays(3).AddHours(9.5);
                GuiTimerPanelTests.PickDate(added.transform, "_startButton", added.syvelinController.startDateTime, start);
                host.Tap(panel + "/_titleBar/buttonLeft");
                // Splitting on "componentID" gives 3 pieces only when the word appears twice, once
                // for the seeded row and once for the added row.
                AppHost.FramesUntil(() => host.server.TunnelValue(plugin, "100").Split("componentID").Length == 3, "both rows at the server");
                // InvariantCulture prints month/day/year followed by the time, the same form the
                // seeded startDate uses. This lets Contains find the new start exactly when the
                // panel accepted it.
                Assert.Equal(startTaken, host.server.TunnelValue(plugin, "100").Contains(start.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                // Pressing the left title button closes the panel.
                Assert.Null(AppHost.Find(panel));
            }
        }

        [Fact]
        public void EditUIRemoveTakesTheRowOffThePage()
        {
            using (AppHost host = MapHouse("_EditUI"))
            {
                host.Tap("app/_rowList/Lamp/_switch");
                // The options popup must sit on the popup layer.
                Assert.Equal(syvelin.Unity.Gui.System.popUpLayerID, AppHost.Find("popUp").gameObject.layer);
                host.Tap("Remove");
                // Bell must remain, which shows the page was rebuilt without the lamp rather than
                // cleared.
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Lamp") == null && AppHost.Find("app/_rowList/Bell") != null, "the page without the lamp");
                // Remove closes the popup, and its close handler hides the popup layer, leaving no
                // popup open.
                Assert.Equal(0, syvelin.Unity.Gui.System.popUpCount);
            }
        }

        [Fact]
        public void FavoritesRecordingAddsTheRowAndTheServerGetsTheList()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("map", "map");
                host.Tap("app/_tabList/First floor");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Favorites"), "the favourites");
                host.Tap("app/_rowList/Favorites/_favoritesButton");
                host.Tap("_timingScheduler/_titleBar/buttonRight");
                // The scheduler's right title button switches the app into favourites recording.
                Assert.Equal(EEditMode.Favorites, msUtility.editMode);

                host.Tap("app/_tabList/Ground floor");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Lamp"), "the lamp");
                host.Tap("app/_rowList/Lamp/_switch");
                // The lamp's id "100" is appended to the end of the existing favourites list.
                host.ServerHas(156, "[{\"id\":\"111\"},{\"id\":\"110\"},{\"id\":\"100\"}]");

                host.Tap("app/_tabList/First floor");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Favorites"), "the favourites");
                host.Tap("app/_rowList/Favorites/_favoritesButton");
                // A tap on the favourites button ends recording. A second tap then opens the
                // scheduler, which now lists the lamp.
                Assert.Equal(EEditMode.Normal, msUtility.editMode);
                host.Tap("app/_rowList/Favorites/_favoritesButton");
                Assert.NotNull(AppHost.Find("_timingScheduler/_list/event_summary_Lamp"));
            }
        }
    }
}
