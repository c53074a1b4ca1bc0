using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The Eve app from its start against the server stand-in: log in, the house's pages, navigation.
    [Collection("Gui")]
    public class AppTests
    {
        /// <summary>
        /// Reads the children once, with no waiting; when a test needs the list to change first, it
        /// wraps Names in FramesUntil.
        /// </summary>
        static List<string> Names(string list)
        {
            List<string> names = new List<string>();
            foreach (Transform child in AppHost.Find(list))
                names.Add(child.name);
            return names;
        }

        [Fact]
        public void ListStyleUserSeesTheMainBarTheTabAndTheRows()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                // A successful login removes the login page.
                Assert.Null(AppHost.Find("login"));
                Assert.Contains("Home", Names("app/_mainList"));
                Assert.Contains("Rooms", Names("app/_tabList"));
                List<string> rows = Names("app/_rowList");
                Assert.Contains("Group", rows);
                Assert.Contains("Shutter", rows);
                Assert.Contains("Clima", rows);
                Assert.DoesNotContain("error", rows);
            }
        }

        [Fact]
        public void MapStyleUserSeesTheFirstMap()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("map", "map");
                // FindAll keeps the tab list's order, so this also requires Ground floor to come
                // before First floor.
                Assert.Equal(new[] { "Ground floor", "First floor" }, Names("app/_tabList").FindAll(n => n.Contains("floor")));
                List<string> rows = Names("app/_rowList");
                Assert.Contains("Lamp", rows);
                // "Code" lives on the first floor only and must appear once that tab is tapped.
                Assert.DoesNotContain("Code", rows);
                Assert.DoesNotContain("error", rows);

                host.Tap("app/_tabList/First floor");
                AppHost.FramesUntil(() => Names("app/_rowList").Contains("Code"), "the first floor");
                Assert.DoesNotContain("error", Names("app/_rowList"));
            }
        }

        [Fact]
        public void AWrongPasswordIsShownAndTheLoginPageStays()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "wrong", "_messageBox");
                AppHost.FramesUntil(() => AppHost.Shows("Wrong user name or password"), "the wrong password's message");
                // After a wrong password, the account list stays and no row list is built.
                Assert.NotNull(AppHost.Find("login/_list/Home"));
                Assert.Null(AppHost.Find("app/_rowList"));
            }
        }

        [Fact]
        public void AGroupOpensItsRowsAndBackReturns()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Group");
                AppHost.FramesUntil(() => Names("app/_rowList").Contains("Lamp"), "the group's rows");
                // The group's rows replace the tab's rows instead of being added to them, so
                // Shutter is gone until Back.
                Assert.DoesNotContain("Shutter", Names("app/_rowList"));

                host.Tap("app/Back");
                AppHost.FramesUntil(() => Names("app/_rowList").Contains("Shutter"), "the tab's rows again");
            }
        }

        [Fact]
        public void LogoutStopsTheClientAndShowsTheLoginPage()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/Logout");
                AppHost.FramesUntil(() => AppHost.Find("login/_list/Home"), "the login page");
                Assert.Null(AppHost.Find("app/_rowList"));
            }
        }

        [Fact]
        public void ThePinSetOnTheSettingsPageIsAskedBeforeTheAccountList()
        {
            using (AppHost host = new AppHost())
            {
                // Written before Start rather than Login, so the app already finds the PIN when it
                // starts. The entry "2" differs from the stored "12" and gives the wrong PIN's
                // message while the account list stays hidden.
                PlayerPrefs.SetInt("pinActive", 1);
                PlayerPrefs.SetString("pin", "12");
                host.Start("list", "list");
                AppHost.FramesUntil(() => AppHost.Find("_pin/_pad/number1"), "the PIN");
                host.Tap("_pin/_pad/number2");
                host.Tap("_pin/_pad/optionRight");
                AppHost.FramesUntil(() => AppHost.Shows("Wrong PIN"), "the wrong PIN's message");
                Assert.Null(AppHost.Find("login"));

                // Dismissing the message returns to the pad; the full "12" and optionRight then
                // open the account list.
                host.Tap("_messageButton0");
                AppHost.FramesUntil(() => AppHost.Find("_pin/_pad/number1"), "the PIN again");
                host.Tap("_pin/_pad/number1");
                host.Tap("_pin/_pad/number2");
                host.Tap("_pin/_pad/optionRight");
                AppHost.FramesUntil(() => AppHost.Find("login/_list/Home"), "the account list");
            }
        }

        [Fact]
        public void TheLogGoesToTheDebugAddressSetOnTheLoginPage()
        {
            using (AppHost host = new AppHost())
            using (System.Net.Sockets.UdpClient log = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                PlayerPrefs.SetString("debugIP", "127.0.0.1");
                // The port is the one the OS gave the loopback socket bound to port 0, so the log
                // is sent to this test.
                PlayerPrefs.SetInt("debugPort", ((System.Net.IPEndPoint)log.Client.LocalEndPoint).Port);
                host.Login("list", "list");
                try
                {
                    // The timeout is in milliseconds; Receive blocks up to 30 seconds and throws
                    // when nothing arrives, which fails the test.
                    log.Client.ReceiveTimeout = 30000;
                    System.Net.IPEndPoint from = null;
                    Assert.NotEmpty(log.Receive(ref from));
                }
                finally
                {
                    // Resets the console forwarding whether or not a packet came.
                    syvelin.Console.ForwardTo(null, 0);
                }
            }
        }

        [Fact]
        public void TheDashboardStyleSetOnTheSettingsPageStartsOnTheDashboardLogin()
        {
            using (AppHost host = new AppHost())
            {
                PlayerPrefs.SetString("AppVisualStyle", "Dashboard");
                host.Start("list", "list");
                Transform login = AppHost.FramesUntil(() => AppHost.Find("login"), "the login page");
                Assert.NotNull(login.gameObject.GetComponent<syvelinGui3dEveDashboardLoginPro>());
                host.Tap("login/_bar/_settingButton");
                // Checked right after the tap with no frame wait: the settings page shows the
                // application's version.
                Assert.True(AppHost.Shows(Application.version), "the settings page's version");
                // Closes the settings page, then picks the Home account, which must open the
                // house.
                host.Tap("popUp/_titleBar/buttonLeft");
                host.Tap("login/_list/Home");
                AppHost.FramesUntil(() => AppHost.Find("app/_rowList/Shutter"), "the house");
            }
        }
    }
}
