/*
 * Drives the login page and its edit popup through GuiPlayer taps. Most tests give the page a
 * temporary data folder through EVE_DATA while it is made. Helpers find the edit popup, type into
 * its rows, go back through its left title button, open an account's options with a long press,
 * and list the shown account names. Some tests write accounts.json before making the page and
 * check the order or the data raised; others run the whole app through AppHost for the network
 * search and the PIN. Each test that makes a data folder deletes it at the end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The login page as a person uses it: accounts added, edited and deleted through its edit page, a
    // favourite, a QR code, a server found on the network, the settings' PIN, and the tap that logs in.
    [Collection("Gui")]
    public class LoginPageTests
    {
        public LoginPageTests()
        {
            GuiPlayer.Start();
            // the edit page's search asks this machine only
            syvelin.Eden.EveSearch.multicastGroup = "127.0.0.1";
            syvelin.Eden.EveSearch.answerPort = 17001;
        }

        // the page keeps its accounts in the data folder it is made with: a folder of the test's own
        static syvelinIGui3dEveLoginProController CreateLogin(string data)
        {
            // The previous value is restored right after the page is made, so only this page sees
            // the test's folder; the frame that follows lets it load.
            string previous = System.Environment.GetEnvironmentVariable("EVE_DATA");
            System.Environment.SetEnvironmentVariable("EVE_DATA", data);
            syvelinIGui3dEveLoginProController login = msFactory.CreateLogin("login");
            System.Environment.SetEnvironmentVariable("EVE_DATA", previous);
            PlayerLoop.Frame();
            return login;
        }

        // the edit page open: the newest popup
        static Transform EditPage()
        {
            Transform page = null;
            // Each root named popUp overwrites page, so the last one in root order is taken.
            foreach (GameObject root in GameObject.Roots())
                if (root.name == "popUp")
                    page = root.transform;
            Assert.NotNull(page);
            return page;
        }

        static void Type(string row, string value)
        {
            // Rows sit under _list/editLogin/list, each with an _inputText that is tapped before
            // typing.
            GuiPlayer.Tap(EditPage(), "_list/editLogin/list/" + row + "/_inputText");
            GuiPlayer.Type(value);
        }

        static void Back()
        {
            GuiPlayer.Tap(EditPage(), "_titleBar/buttonLeft");
            // A frame after the tap lets the page update before the next check.
            PlayerLoop.Frame();
        }

        // a long press on the account shows its options (Edit, Favourite)
        static Transform Options(syvelinIGui3dEveLoginProController login, string account)
        {
            Transform row = login.item.transform.Find("_list/" + account);
            Assert.NotNull(row);
            Input.Press(row.gameObject);
            // Forty frames held down make the press long; the release then shows the row's
            // options.
            for (int i = 0; i < 40; i++)
                PlayerLoop.Frame();
            Input.Release();
            PlayerLoop.Frame();
            return row;
        }

        static void Edit(syvelinIGui3dEveLoginProController login, string account)
        {
            GuiPlayer.Tap(Options(login, account), "_edit");
        }

        static string[] Accounts(syvelinIGui3dEveLoginProController login)
        {
            // Every TextMesh under _list gives its text, empty ones dropped, in hierarchy order,
            // so the array also shows the listed order.
            return System.Array.ConvertAll(login.item.transform.Find("_list").GetComponentsInChildren<TextMesh>(), m => m.text).Where(t => t != string.Empty).ToArray();
        }

        [Fact]
        public void AccountIsAddedEditedAndDeletedThroughTheEditPage()
        {
            string data = Path.Combine(Path.GetTempPath(), "eve-login-" + System.Guid.NewGuid().ToString("N"));
            syvelinIGui3dEveLoginProController login = CreateLogin(data);

            GuiPlayer.Tap(login.item.transform, "_bar/_editButton");
            Type("Title", "Home");
            Type("IpAddress", "127.0.0.1");
            Type("Username", "map");
            Type("Password", "secret");
            Back();
            // After Back the new account is listed under the title typed.
            Assert.Equal(new[] { "Home" }, Accounts(login));

            Edit(login, "Home");
            Type("Title", "Flat");
            Type("Password", "other");
            Back();
            Assert.Equal(new[] { "Flat" }, Accounts(login));
            // The edit is saved to accounts.json in the data folder, carrying the new password.
            Assert.Contains("\"password\":\"other\"", File.ReadAllText(Path.Combine(data, "accounts.json")));

            Edit(login, "Flat");
            // The delete icon removes the account at once, with no confirmation tapped.
            GuiPlayer.Tap(EditPage(), "_list/editLogin/list/DeleteLogin/_componentIcon");
            Assert.Empty(Accounts(login));

            Object.Destroy(login.item.gameObject);
            PlayerLoop.Frame();
            Directory.Delete(data, true);
        }

        static string Account(string name, bool favorite)
        {
            // One account in the form accounts.json holds; only the name and the favourite flag
            // vary.
            return "{\"name\":\"" + name + "\",\"host\":\"127.0.0.1:18001\",\"user\":\"list\",\"password\":\"pw\",\"color\":\"2E7DB2FF\",\"colorName\":\"FFFFFFFF\",\"image\":\"\",\"isFavorite\":" + (favorite ? "true" : "false") + "}";
        }

        [Fact]
        public void AFavouriteAccountIsKeptAndListedFirst()
        {
            string data = Path.Combine(Path.GetTempPath(), "eve-login-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "accounts.json"), "[" + Account("Home", false) + "," + Account("Flat", false) + "]");
            syvelinIGui3dEveLoginProController login = CreateLogin(data);
            // With neither account a favourite, the written order is kept.
            Assert.Equal(new[] { "Home", "Flat" }, Accounts(login));

            GuiPlayer.Tap(Options(login, "Flat"), "_favorite");
            // The page is destroyed and made again from the same folder, so the favourite flag had
            // to be saved for Flat to come first.
            Object.Destroy(login.item.gameObject);
            PlayerLoop.Frame();

            login = CreateLogin(data);
            Assert.Equal(new[] { "Flat", "Home" }, Accounts(login));
            Object.Destroy(login.item.gameObject);
            PlayerLoop.Frame();
            Directory.Delete(data, true);
        }

        static string Shown(string row)
        {
            // The first TextMesh under the row's input is taken as the value it shows.
            return EditPage().Find("_list/editLogin/list/" + row + "/_inputText").GetComponentsInChildren<TextMesh>()[0].text;
        }

        // the QR code's text: the account's JSON in ROT47, as the edit page decodes it
        [Fact]
        public void AQrCodeFilmedByTheCameraFillsTheEditPage()
        {
            string data = Path.Combine(Path.GetTempPath(), "eve-login-" + System.Guid.NewGuid().ToString("N"));
            string qr = data + ".bmp";
            string json = "{\"title\":\"Home\",\"ipAddress\":\"127.0.0.1:18001\",\"username\":\"list\",\"password\":\"pw\"}";
            // Characters from '!' to '~' shift by 47 within that range of 94 and others stay; for
            // example '{' (123) gives 123 - 33 + 47 = 137, mod 94 is 43, plus 33 is 76, 'L'.
            WebPages.QrImage.Write(new string(json.Select(c => c >= '!' && c <= '~' ? (char)('!' + (c - '!' + 47) % 94) : c).ToArray()), qr);
            System.Environment.SetEnvironmentVariable("EVE_CAMERA", qr);
            syvelinIGui3dEveLoginProController login = CreateLogin(data);
            try
            {
                GuiPlayer.Tap(login.item.transform, "_bar/_editButton");
                GuiPlayer.Tap(EditPage(), "_list/editLogin/list/QRCodeAccess/_componentIcon");
                // The snapshot reads the image that EVE_CAMERA names, and the camera popup closes
                // once the code has been read.
                GuiPlayer.Tap(AppHost.Find("cameraSnapshot/_snapshot").gameObject);
                AppHost.FramesUntil(() => AppHost.Find("cameraSnapshot") == null, "the QR code read");

                // Title, address and user come from the JSON's title, ipAddress and username keys.
                Assert.Equal(new[] { "Home", "127.0.0.1:18001", "list" }, new[] { Shown("Title"), Shown("IpAddress"), Shown("Username") });
                Back();
                Assert.Equal(new[] { "Home" }, Accounts(login));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("EVE_CAMERA", null);
                Object.Destroy(login.item.gameObject);
                PlayerLoop.Frame();
                Directory.Delete(data, true);
                File.Delete(qr);
            }
        }

        // the edit page's auto search asks where the app's settings point it (the server stand-in); the server picked fills the address
        [Fact]
        public void TheServerFoundOnTheNetworkFillsTheAddress()
        {
            using (AppHost host = new AppHost())
            {
                host.Start("list", "list");
                // AppHost starts the whole app, and the login page is waited for before its edit
                // button is tapped.
                GuiPlayer.Tap(AppHost.FramesUntil(() => AppHost.Find("login/_bar/_editButton"), "the login page").gameObject);
                // The result text appears once a server has answered; the AutoSearch drop-down
                // then lists it by its address.
                AppHost.FramesUntil(() => AppHost.Shows("1 server found"), "the server found");
                GuiPlayer.Tap(EditPage(), "_list/editLogin/list/AutoSearch/_dropDown");
                GuiPlayer.TapText(EditPage(), "127.0.0.1");
                // Picking the server fills in its address and the user admin.
                Assert.Equal(new[] { "127.0.0.1", "admin" }, new[] { Shown("IpAddress"), Shown("Username") });
            }
        }

        // the settings page shows the app's version; its Pin row: the flag and the PIN typed on its pad; the app's next start asks it
        [Fact]
        public void ThePinTurnedOnInTheSettingsIsAskedAtTheNextStart()
        {
            using (AppHost host = new AppHost())
            {
                host.Start("list", "list");
                GuiPlayer.Tap(AppHost.FramesUntil(() => AppHost.Find("login/_bar/_settingButton"), "the login page").gameObject);
                // The settings popup shows Application.version in its AppVersion row.
                Assert.Equal(Application.version, Shown("AppVersion"));
                // The flag turns the PIN on and the icon opens its pad, where 4 and then
                // optionRight set it.
                GuiPlayer.Tap(EditPage(), "_list/editLogin/list/Pin/_flag");
                GuiPlayer.Tap(EditPage(), "_list/editLogin/list/Pin/_componentIcon");
                host.Tap("_pin/_pad/number4");
                host.Tap("_pin/_pad/optionRight");
                Back();

                // The app and login roots are destroyed, and a new app root with msSceneController
                // serves as the next start; its PIN pad has to appear before the account list.
                foreach (GameObject root in GameObject.Roots())
                    if (root.name == "app" || root.name == "login")
                        Object.Destroy(root);
                PlayerLoop.Frame();
                host.app = new GameObject("app");
                host.app.AddComponent<msSceneController>();
                AppHost.FramesUntil(() => AppHost.Find("_pin/_pad/number4"), "the PIN");
                host.Tap("_pin/_pad/number4");
                host.Tap("_pin/_pad/optionRight");
                AppHost.FramesUntil(() => AppHost.Find("login/_list/Home"), "the account list");
            }
        }

        [Fact]
        public void TappingAnAccountRaisesItsData()
        {
            string data = Path.Combine(Path.GetTempPath(), "eve-login-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "accounts.json"), "[{\"name\":\"Home\",\"host\":\"127.0.0.1:18001\",\"user\":\"list\",\"password\":\"pw\",\"color\":\"2E7DB2FF\",\"colorName\":\"FFFFFFFF\",\"image\":\"\",\"isFavorite\":false}]");
            syvelinIGui3dEveLoginProController login = CreateLogin(data);
            LoginDataModel raised = null;
            login.onConnectLoginCallback += (syvelinIGui3dEveLoginProController sender, LoginDataModel account) => { raised = account; };

            // Tapping the row raises onConnectLoginCallback with the name, host, user and password
            // read from the file.
            GuiPlayer.Tap(login.item.transform, "_list/Home");

            Assert.NotNull(raised);
            Assert.Equal(new[] { "Home", "127.0.0.1:18001", "list", "pw" }, new[] { raised.name, raised.host, raised.username, raised.password });
            Object.Destroy(login.item.gameObject);
            PlayerLoop.Frame();
            Directory.Delete(data, true);
        }
    }
}
