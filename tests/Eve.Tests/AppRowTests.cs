using UnityEngine;
using Xunit;
using static syvelin.Eden.SceneGraph;

namespace Eve.Tests
{
    // The map-style house's rows, both ways: a person's taps reach the server, the server's change reaches the row.
    [Collection("Gui")]
    public class AppRowTests
    {
        /// <summary>
        /// Returns a host that is already logged in as the map-style user. The caller owns it, and
        /// every test here disposes it with using.
        /// </summary>
        static AppHost MapHouse()
        {
            AppHost host = new AppHost();
            host.Login("map", "map");
            return host;
        }

        /// <summary>
        /// Looks the row up at once, with no waiting, and returns its component of type T. The
        /// callers therefore only ask for rows on the page that login opens.
        /// </summary>
        static T Row<T>(string name) where T : Component
        {
            return AppHost.Find("app/_rowList/" + name).gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Presses the GameObject and leaves it pressed; the one frame lets the widget see the
        /// press before the test checks the server.
        /// </summary>
        static void Hold(string path)
        {
            Input.Press(AppHost.Find(path).gameObject);
            PlayerLoop.Frame();
        }

        /// <summary>
        /// Lets go of whatever is pressed and runs one frame, so the widget handles the release
        /// before the next server check.
        /// </summary>
        static void Release()
        {
            Input.Release();
            PlayerLoop.Frame();
        }

        [Fact]
        public void Switch()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowSwitchProController lamp = Row<syvelinGui3dEveRowSwitchPro>("Lamp").syvelinController;
                host.Tap("app/_rowList/Lamp/_switch");
                host.ServerHas(100, "1");
                // Values set at the server carry a type prefix such as "UChar:" or "Float:", while
                // ServerHas compares the plain value the client sent.
                host.server.Set(100, "UChar:0");
                AppHost.FramesUntil(() => !lamp.GetValue(), "the lamp off");
            }
        }

        [Fact]
        public void PulseIsOnWhileHeld()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowPulseProController bell = Row<syvelinGui3dEveRowPulsePro>("Bell").syvelinController;
                Hold("app/_rowList/Bell/_pulse");
                // A pulse is 1 at the server only while held; after Release the same id goes back
                // to 0.
                host.ServerHas(101, "1");
                Release();
                host.ServerHas(101, "0");
                host.server.Set(101, "UChar:1");
                AppHost.FramesUntil(() => bell.GetValue(), "the bell on");
            }
        }

        [Fact]
        public void LockOpensOnlyWithItsPassword()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowLockProController door = Row<syvelinGui3dPro<syvelinGui3dEveRowLockProController>>("Door").syvelinController;
                AppHost.FramesUntil(() => door.GetValue(), "the door locked at the start");
                host.Tap("app/_rowList/Door/_lock");
                GuiPlayer.Type("0000");
                // Read right after typing with no frame wait: the wrong code leaves the door
                // locked.
                Assert.True(door.GetValue());
                host.Tap("app/_rowList/Door/_lock");
                GuiPlayer.Type("1234");
                // The right code unlocks, which reaches the server as 0.
                host.ServerHas(102, "0");
                host.server.Set(102, "UChar:1");
                AppHost.FramesUntil(() => door.GetValue(), "the door locked");
            }
        }

        [Fact]
        public void Shutter()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowShutterProController shutter = Row<syvelinGui3dPro<syvelinGui3dEveRowShutterProController>>("Shutter").syvelinController;
                host.Tap("app/_rowList/Shutter/_buttonOpen");
                // The server receives the integer of EShutterValue, but the controller's reading
                // is compared with the separate ShutterValue constant.
                host.ServerHas(103, ((int)EShutterValue.Open).ToString());
                host.server.Set(103, "UChar:" + (int)EShutterValue.Close);
                AppHost.FramesUntil(() => shutter.GetValue() == (int)ShutterValue.SHUTTER_VALUE_CLOSE, "the shutter closing");
            }
        }

        [Fact]
        public void Combo()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowDropDownProController mode = Row<syvelinGui3dEveRowDropDownPro>("Mode").syvelinController;
                host.Tap("app/_rowList/Mode/_dropDown");
                host.Tap("app/_rowList/Mode/_dropDown/_dropDownList/_dropDownItem2");
                // The list position is sent as it stands: item 2 becomes "2", and the server's 0
                // selects the first item.
                host.ServerHas(104, "2");
                host.server.Set(104, "UChar:0");
                AppHost.FramesUntil(() => mode.selectedItem == 0, "the mode off");
            }
        }

        [Fact]
        public void Scenario()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveIconProController scenario = Row<syvelinGui3dPro<syvelinGui3dEveIconProController>>("Good night").syvelinController;
                host.Tap("app/_rowList/Good night");
                host.ServerHas(105, "1");
                host.server.Set(105, "UChar:0");
                AppHost.FramesUntil(() => !scenario.GetValue(), "the scenario off");
            }
        }

        [Fact]
        public void SeekerNextPlaysWhileHeld()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowSeekerProController track = Row<syvelinGui3dPro<syvelinGui3dEveRowSeekerProController>>("Track").syvelinController;
                Hold("app/_rowList/Track/_buttonNext");
                // The Next button writes 1 while held and 0 after release on id 141, but the
                // track's state comes back on id 140, where 1 is expected to read as PrevPlay.
                host.ServerHas(141, "1");
                Release();
                host.ServerHas(141, "0");
                host.server.Set(140, "UChar:1");
                AppHost.FramesUntil(() => track.GetValue() == ESeekerValue.PrevPlay, "the track going back");
            }
        }

        [Fact]
        public void Slider()
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowSliderProController volume = Row<syvelinGui3dEveRowSliderPro>("Volume").syvelinController;
                host.Tap("app/_rowList/Volume/oSlider/handler");
                // The handler's tap sends the middle of the range, 0.5. The server's 0.7 then
                // shows as 70 in the controller, so a server value from 0 to 1 appears as 0 to
                // 100.
                host.ServerHas(107, "0.5");
                host.server.Set(107, "Float:0.7");
                AppHost.FramesUntil(() => volume.value == 70f, "the volume at 70");
            }
        }

        [Theory]
        [InlineData("Setpoint", 108, 21.5, "22", "Float:19.5", 19.5)]
        [InlineData("Thermostat", 109, 20.5, "21", "Float:25", 25.0)]
        public void Tuner(string row, uint pid, double initial, string stepped, string set, double shown)
        {
            using (AppHost host = MapHouse())
            {
                syvelinIGui3dEveRowTunerProController tuner = Row<syvelinGui3dEveRowTunerPro>(row).syvelinController;
                // Each case starts from the server's value and taps right once, one half-step up:
                // 21.5 becomes "22" and 20.5 becomes "21", sent without a decimal part.
                AppHost.FramesUntil(() => tuner.GetValue() == initial, row + " at the server's " + initial);
                host.Tap("app/_rowList/" + row + "/_buttonRight");
                host.ServerHas(pid, stepped);
                host.server.Set(pid, set);
                AppHost.FramesUntil(() => tuner.GetValue() == shown, row + " at " + shown);
            }
        }

        [Fact]
        public void TimerEditorOpensTheWeekTimerOfItsComponentWithTheServersEvents()
        {
            using (AppHost host = MapHouse())
            {
                // The timer editor row is only on the first floor, so its tab is opened first.
                host.Tap("app/_tabList/First floor");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Timer editor"), "the timer editor");
                host.Tap("app/_rowList/Timer editor/button");
                // The server holding a value for id 155 is the sign that the editor's week timer
                // is ready to open a day.
                AppHost.FramesUntil(() => host.server.Value(155) != null, "the timer editor's value at the server");
                host.Tap("_timer_Lamp/_days/day0");
                AppHost.FramesUntil(() => AppHost.Shows("07 : 30"), "the lamp's Monday event");
            }
        }
    }
}
