using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The panels of the Eve app's other rows from its start (list-style user): check-in, garden, form,
    // media, remote control, remote scenario, week timer calendar, favorites; a person's change
    // reaches the server stand-in and the server's answer reaches the panel.
    [Collection("Gui")]
    public class AppPanelAnswerTests
    {
        static void Shows(string text)
        {
            AppHost.FramesUntil(() => AppHost.Shows(text), "\"" + text + "\" on the screen");
        }

        // the frame the server logs after the tap
        static void ServerGets(System.Action tap, string frame)
        {
            System.IO.TextWriter stdout = System.Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.Console.SetOut(log);
            try
            {
                tap();
                // Console.SetOut wraps log in a synchronized writer that locks on itself, so
                // locking Console.Out keeps the server's writes out while the text is read.
                AppHost.FramesUntil(() => { lock (System.Console.Out) return log.ToString().Contains(frame); }, frame + " at the server");
            }
            finally { System.Console.SetOut(stdout); }
        }

        // the tunnel's answer with key, once act has made the request, has reached the app
        static void Answered(System.Action act, string key)
        {
            syvelin.Eden.SceneGraph.LogicDataTunnel tunnel = syvelin.Unity.Gui.System.eveFactorySystem.instance().getSelectedSceneGraphNode().scene.logicDataTunnel;
            // The value is taken before act, so an answer already there with the same key does not
            // count.
            string before = tunnel.value;
            act();
            // The value must change, name the key and carry a response.
            AppHost.FramesUntil(() => tunnel.value != before && tunnel.value.Contains("\"" + key + "\"") && tunnel.value.Contains("\"response\""), "the tunnel's " + key);
        }

        static void Type(string path, string value)
        {
            // The field is waited for and tapped so it takes the typing.
            GuiPlayer.Tap(AppHost.FramesUntil(() => AppHost.Find(path), path).gameObject);
            GuiPlayer.Type(value);
        }

        // the check-in's users come through the tunnel; a user added reaches the server's get_users
        [Fact]
        public void CheckInShowsTheServersUsersAndAUserAddedComesBack()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // each answer of the tunnel brings the panel back to its first page: the person goes on once it is in
                Answered(() => host.Tap("app/_rowList/Check-in"), "get_zones");
                Transform panel = AppHost.Find("_checkInPopUp");
                GuiPlayer.TapText(panel, "Users");
                Shows("Ada Rossi");
                host.Tap("popUp/_titleBar/buttonRight");
                Type("_checkInPopUp/List/_userName/_inputText", "Bea");
                Type("_checkInPopUp/List/_userSurname/_inputText", "Neri");
                Answered(() => host.Tap("popUp/_titleBar/buttonLeft"), "get_users");
                // The get_users answer takes the panel back to its first page, so Users is opened
                // again.
                host.Tap("_checkInPopUp/List/Users");
                Shows("Bea Neri");
            }
        }

        // the garden's page: a zone's manual switch sets its zone (163) both ways, and the programs
        // as the page leaves them reach the irrigation (134)
        [Fact]
        public void GardenZoneSwitchAndProgramsReachTheServer()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Garden");
                Transform garden = AppHost.FramesUntil(() => AppHost.Find("_gardenRow"), "the garden's program");
                syvelinIGui3dRowGardenProController row = garden.gameObject.GetComponent<syvelinGui3dRowGardenPro>().syvelinController;
                host.Tap("_gardenRow/_manualEnable");
                // The manual switch turns the zone's value, 163, on.
                host.ServerHas(163, "1");
                // Values are set as type:value; UChar:0 turns the zone off from the server side.
                host.server.Set(163, "UChar:0");
                AppHost.FramesUntil(() => !row.manualState, "the server's zone off");

                host.Tap("_gardenRow/_itemDisable");
                // Closing the program's page with the left button sends the programs as the page
                // leaves them.
                host.Tap("popUp/_titleBar/buttonLeft");
                AppHost.FramesUntil(() => host.server.Value(134).Contains("\"enabled\":\"False\""), "the program disabled at the server");
            }
        }

        // the form's Send sends its components' values (the date, 122) to the server
        [Fact]
        public void FormSendSendsItsComponentsValues()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Form");
                AppHost.FramesUntil(() => AppHost.Find("_formPopUp/_button1"), "the form");
                // The server logs "<- [122]" for the date the form sends.
                ServerGets(() => host.Tap("_formPopUp/_button1"), "<- [122]");
                // Send also closes the form.
                Assert.Null(AppHost.Find("_formPopUp"));
            }
        }

        // the remote control's keys press their pulses: the pad's Up (170), the keypad's 2 (176)
        [Theory]
        [InlineData("_navigationPad/_padUp", "<- [170]")]
        [InlineData("_keyPad/_key1", "<- [176]")]
        public void RemoteControlKeyPressesItsPulse(string key, string frame)
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Remote/_component");
                AppHost.FramesUntil(() => AppHost.Find("Remote_controller/" + key), key);
                ServerGets(() => host.Tap("Remote_controller/" + key), frame);
            }
        }

        // the week timer calendar: a day picked on its calendar reaches its value (181), and the server's answer ends the wait
        [Fact]
        public void CalendarDayPickedReachesTheServer()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Calendar/_component");
                AppHost.FramesUntil(() => AppHost.Find("_timer_Calendar/_calendarButton"), "the calendar");
                host.Tap("_timer_Calendar/_calendarButton");
                host.Tap("_timer_Calendar/_calendar/date15");
                // The day picked, 15, sits between slashes in the date the server holds.
                AppHost.FramesUntil(() => host.server.Value(181).Contains("/15/"), "the day at the server (" + host.server.Value(181) + ")");
                // The feedback bar stays until the server answers.
                AppHost.FramesUntil(() => AppHost.Find("_timer_Calendar/_titleBar/_feedbackBar") == null, "the feedback bar gone");
            }
        }

        // the media controller: the server's root browsed through the tunnel; the player's play reaches
        // the renderer and the player shows the server's playerInfo (its next track)
        [Fact]
        public void MediaBrowsesTheServerAndPlaysOnItsRenderer()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Media/_component");
                // Each text is waited for in turn: the root, then Music inside it, then the
                // player's track.
                Shows("Media server >");
                host.Tap("Media_controller/_list/_browseRow0");
                Shows("Music >");
                host.Tap("Media_controller/_mediaControlButton");
                Shows("Morning - Eve band");
                // Play reaches the renderer (137) as a UPnP call.
                ServerGets(() => host.Tap("Media_controller/_player/_playButton"), "UPnP 137 method=play");
                host.Tap("Media_controller/_player/_nextButton");
                // Next shows the following track from the server's playerInfo.
                Shows("Evening - Eve band");
            }
        }

        // the remote scenario: its play reaches the server, and its list (a long press) shows the server's records, one under the other
        [Fact]
        public void RemoteScenarioPlaysAtTheServerAndListsItsRecords()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // A short tap sends the value 1 through remotescenario_value_set.
                ServerGets(() => host.Tap("app/_rowList/Recorder/button"), "\"cmd\":\"remotescenario_value_set\",\"ret\":1,\"args\":{\"value\":1}");
                // Held down until the list opens, then released, with a frame so the release is
                // taken.
                Input.Press(AppHost.Find("app/_rowList/Recorder/button").gameObject);
                AppHost.FramesUntil(() => AppHost.Find("_timingScheduler"), "the recorder's list");
                Input.Release();
                PlayerLoop.Frame();
                Transform volume = AppHost.FramesUntil(() => AppHost.Find("_timingScheduler/_list/event_summary_Volume"), "the server's record of the volume");
                Transform lamp = AppHost.Find("_timingScheduler/_list/event_summary_Lamp");
                Assert.NotNull(lamp);
                // Distinct heights show the records laid out one under the other, not on top of
                // each other.
                Assert.NotEqual(volume.localPosition.y, lamp.localPosition.y);   // one record under the other
            }
        }
    }
}
