using System;
using System.IO;
using System.Linq;
using WebPages;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The panel and media rows of the Eve app from its start (list-style user): a person's change
    // reaches the server stand-in and the server's change reaches the row.
    [Collection("Gui")]
    public class AppPanelRowTests
    {
        static Transform Row(string name)
        {
            // Waits for a row of the house's page by name.
            return AppHost.FramesUntil(() => AppHost.Find("app/_rowList/" + name), name);
        }

        static void Shows(string text)
        {
            AppHost.FramesUntil(() => AppHost.Shows(text), "\"" + text + "\" on the screen");
        }

        [Fact]
        public void DynamicListChoiceReachesItsDestinationAndTheServersListShows()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // Morning shows once the list's entries have come from the server, so the
                // drop-down has items to pick.
                Shows("Morning");
                host.Tap("app/_rowList/Dynamic list/_list");
                host.Tap("_dropDownItem1");
                // 118 is the list's destination and takes the choice's value.
                host.ServerHas(118, "2");

                // The server sends a new list as a CharString of JSON; the new entry's label
                // shows.
                host.server.Set(124, "CharString:{\"type\":\"stringlist\",\"data\":[\"3\",\"Night\"]}");
                Shows("Night");
            }
        }
            // the web row opens the page its value names; the dynamic page loads the page the server names
        [Fact]
        public void WebRowOpensTheServersAddressAndTheDynamicPageLoadsTheServersPage()
        {
            // The page site runs beside the host on a port of its own and is stopped in finally,
            // even if the host fails.
            PageServer site = new PageServer(Path.Combine(AppContext.BaseDirectory, "pages"), 0);
            site.Start();
            try
            {
                using (AppHost host = new AppHost())
                {
                    host.Login("list", "list");
                    host.server.Set(126, "CharString:http://127.0.0.1:" + site.port + "/index.html");
                    // a tap opens the address the row has: the server's once it comes
                    AppHost.FramesUntil(() => { host.Tap("app/_rowList/Web/button"); return AppHost.Shows("IoT login"); }, "the server's page");

                    // Setting 127 is enough: the dynamic page loads it without a tap.
                    host.server.Set(127, "CharString:http://127.0.0.1:" + site.port + "/device.html");
                    Shows("IoT device");
                }
            }
            finally
            {
                site.Stop();
            }
        }

        // the camera row streams from the address the server gives it
        [Fact]
        public void CameraRowShowsTheFramesOfTheServersAddress()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.server.Set(129, "CharString:http://127.0.0.1:" + host.web.port + "/camera.mjpg");
                syvelinIGui3dEveIPCameraProController camera = Row("Camera").gameObject.GetComponent<syvelinGui3dEveIPCameraPro>().syvelinController;
                AppHost.FramesUntil(() => camera.cameraTexture != null && camera.cameraTexture.width == 64, "a frame");
            }
        }
            // what the start joins after login: a notification handed in shows in the viewer, and a beacon
        // near enough turns its IBeacon node's Status switch (100) on at the server; after a logout and
        // a second login a notification shows once, and each login registered once, with its user
        [Fact]
        public void AfterLoginANotificationShowsAndABeaconSetsItsStatus()
        {
            // The feeds are files named by environment variables, set before the host starts; they
            // are written after login so the app picks them up once it has joined.
            string data = Path.Combine(Path.GetTempPath(), "eve-app-feeds-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("EVE_NOTIFICATIONS", Path.Combine(data, "notifications.txt"));
            Environment.SetEnvironmentVariable("EVE_BEACONS", Path.Combine(data, "beacons.txt"));
            TextWriter stdout = Console.Out;
            StringWriter log = new StringWriter();
            // Wrapped in a synchronized writer since log is read while others may write to it.
            Console.SetOut(TextWriter.Synchronized(log));
            Func<string[]> registrations = () => Array.FindAll(log.ToString().Split('\n'), line => line.Contains("GET /services/updaterequest.php"));
            try
            {
                using (AppHost host = new AppHost())
                {
                    host.Login("list", "list");
                    File.WriteAllText(Path.Combine(data, "notifications.txt"), "Alarm|Window open|reference_component=117\n");
                    File.WriteAllText(Path.Combine(data, "beacons.txt"), "f7826da6-4fa2-4e98-8024-bc5b71e0893e 1 2 -60\n");
                    AppHost.FramesUntil(() => AppHost.Find("_notificationViewer/_list/Alarm"), "the notification");
                    Shows("Alarm\nWindow open");
                    host.ServerHas(100, "1");

                    host.Tap("app/Logout");
                    // The account is tapped by its name alone, found wherever it is.
                    host.Tap(AppHost.FramesUntil(() => AppHost.Find("login/_list/Home"), "the login page").name);
                    AppHost.FramesUntil(() => AppHost.Find("app/_rowList"), "the house again");
                    File.WriteAllText(Path.Combine(data, "notifications.txt"), "Door|Door open\n");
                    Shows("Door\nDoor open");
                    // Waits for at least two registrations, then checks there are exactly two and
                    // one copy of the second notification, so a second login adds no duplicate.
                    AppHost.FramesUntil(() => registrations().Length >= 2, "a registration a login");
                    Assert.Equal(1, GameObject.Roots().SelectMany(root => root.GetComponentsInChildren<TextMesh>()).Count(mesh => mesh.text == "Door\nDoor open"));
                    // par2 carries the user, list.
                    Assert.All(registrations(), line => Assert.Contains("par2=list&", line));
                    Assert.Equal(2, registrations().Length);
                    UnityEngine.Object.Destroy(UTNotifications.Manager.Instance.gameObject);
                }
            }
            finally
            {
                Console.SetOut(stdout);
                // Cleared so later hosts read no feeds.
                Environment.SetEnvironmentVariable("EVE_NOTIFICATIONS", null);
                Environment.SetEnvironmentVariable("EVE_BEACONS", null);
                Directory.Delete(data, true);
            }
        }
            // the picture row shows the house's image; the browser row opens its address
        [Fact]
        public void PictureShowsItsImageAndBrowserOpensItsAddress()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // The picture's controller holds the loaded image.
                Assert.NotNull(Row("Picture").gameObject.GetComponent<syvelinGui3dPro<syvelinGui3dEveImageProController>>().syvelinController.image);

                TextWriter stdout = Console.Out;
                StringWriter log = new StringWriter();
                Console.SetOut(log);
                // The browser's OpenURL is written to the console; the console is put back even if
                // the tap fails.
                try { host.Tap("app/_rowList/Browser/button"); }
                finally { Console.SetOut(stdout); }
                Assert.Contains("OpenURL: http://127.0.0.1/", log.ToString());
            }
        }

        // the list view opens its components' rows: the switch reaches the server and back
        [Fact]
        public void ListViewRowsCarryTheirComponentsBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/List/_component");
                // The list view's rows are found by name anywhere, not under app/_rowList.
                Transform lamp = AppHost.FramesUntil(() => AppHost.Find("Lamp"), "the list's rows");
                syvelinIGui3dEveRowSwitchProController row = lamp.gameObject.GetComponent<syvelinGui3dEveRowSwitchPro>().syvelinController;
                host.Tap("Lamp/_switch");
                host.ServerHas(100, "1");

                // UChar:0 from the server turns the switch off.
                host.server.Set(100, "UChar:0");
                AppHost.FramesUntil(() => !row.GetValue(), "the server's off");
            }
        }

        // the go-to row opens its target (map style: from the first floor to the ground floor)
        [Fact]
        public void GoToOpensItsTarget()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("map", "map");
                host.Tap("app/_tabList/First floor");
                // Waits for the first floor's page before tapping.
                Row("Go to");
                host.Tap("app/_rowList/Go to");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Lamp"), "the ground floor");
            }
        }
            // the clima's panel: its set point reaches the thermostat (109) and the server's comes back
        [Fact]
        public void ClimaPanelCarriesItsSetPointBothWays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Clima");
                syvelinIGui3dEveClimaProController clima = AppHost.FramesUntil(() => AppHost.Find("_climaPopUp"), "the clima panel").gameObject.GetComponent<syvelinGui3dEveClimaPro>().syvelinController;
                // The house starts the thermostat at 20.5; one tap on the right button takes it to
                // 21, as 109 shows.
                AppHost.FramesUntil(() => clima.Tuner.GetValue() == 20.5, "the thermostat's value");
                host.Tap("_climaPopUp/_setPoint/_buttonRight");
                host.ServerHas(109, "21");

                // Float:25 is the server's new set point.
                host.server.Set(109, "Float:25");
                AppHost.FramesUntil(() => clima.Tuner.GetValue() == 25, "the server's set point");
            }
        }
    }
}
