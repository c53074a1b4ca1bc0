using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EveServer;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The Eve app as the player starts it (msSceneController on a GameObject), logged into the server
    // stand-in started here, with the account a person would have saved.
    public class AppHost : IDisposable
    {
        public readonly HomeServer server;
        public readonly HttpServices web = new HttpServices(0);
        public GameObject app;
        readonly string m_data;
        readonly string m_previousData;

        public AppHost()
        {
            // clear runs a frame, so the player and its loop are set up first.
            GuiPlayer.Start();
            PlayerLoop.Install();
            clear();
            // Kept so Dispose can put the caller's EVE_DATA back; each host gets an empty data
            // folder of its own.
            m_previousData = Environment.GetEnvironmentVariable("EVE_DATA");
            m_data = Path.Combine(Path.GetTempPath(), "eve-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_data);
            Environment.SetEnvironmentVariable("EVE_DATA", m_data);
            server = new HomeServer(Path.Combine(AppContext.BaseDirectory, "house.json"), 0, free_udp_port(), free_udp_port());
            server.Start();
            web.Start();
            // the search and the push registrations reach the stand-ins, as the README's settings point them
            PlayerPrefs.SetString("searchAddress", "127.0.0.1");
            PlayerPrefs.SetInt("searchPort", server.searchPort);
            PlayerPrefs.SetInt("searchAnswerPort", server.searchAnswerPort);
            PlayerPrefs.SetString("servicesURL", "http://127.0.0.1:" + web.port + "/services/");
        }

        /// <summary>
        /// Binds UDP port 0 on loopback so the system picks a free port, then frees it and returns
        /// the number for the server to bind.
        /// </summary>
        internal static int free_udp_port()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        }

        // starts the app, taps the account and waits for the page (the login page when it stays there)
        public void Login(string user, string password, string waitFor = "_rowList")
        {
            Start(user, password);
            // The account list entry is named after the saved account, Home.
            Transform account = FramesUntil(() => Find("login/_list/Home"), "the account list");
            GuiPlayer.Tap(account.gameObject);
            // waitFor is a Find path; the default waits for the house's rows.
            FramesUntil(() => Find(waitFor), waitFor);
        }

        // the account saved, the app started as the player starts it
        public void Start(string user, string password)
        {
            new syvelin.syvelinAccounts().AddStorage(new syvelin.syvelinAccount { name = "Home", host = "127.0.0.1:" + server.port, user = user, password = password, color = syvelin.syvelinAccount.COLOR, colorName = syvelin.syvelinAccount.COLORNAME });
            app = new GameObject("app");
            app.AddComponent<msSceneController>();
        }

        /// <summary>
        /// Tries found before each frame, so something already there returns at once; otherwise
        /// runs a frame every 5 ms for up to 30 seconds of wall-clock time and fails with "no "
        /// plus what.
        /// </summary>
        public static T FramesUntil<T>(Func<T> found, string what) where T : class
        {
            T result;
            for (DateTime limit = DateTime.Now.AddSeconds(30); (result = found()) == null; Thread.Sleep(5))
            {
                Assert.True(DateTime.Now < limit, "no " + what);
                PlayerLoop.Frame();
            }
            return result;
        }

        public static void FramesUntil(Func<bool> condition, string what)
        {
            // true maps to the non-null "" and false to null, so the polling above serves
            // conditions too.
            FramesUntil(() => condition() ? "" : null, what);
        }

        // an active GameObject by its path of names from a root ("a/b/c"), or by a name alone anywhere
        public static Transform Find(string path)
        {
            // Roots are tried in order and the first hit wins; a path's first name either names a
            // root or is searched for at any depth, and inactive objects never count.
            foreach (GameObject root in GameObject.Roots())
            {
                if (!root.activeInHierarchy)
                    continue;
                string[] names = path.Split('/');
                // A path of one name skips this and is searched for at any depth.
                if (names.Length > 1 && root.name == names[0])
                {
                    Transform t = root.transform.Find(path.Substring(names[0].Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t;
                }
                Transform named = find(root.transform, path);
                if (named != null)
                    return named;
            }
            return null;
        }

        /// <summary>
        /// Depth first: a node named as the path's first name is tried, then its active children;
        /// the first match that resolves and is active wins.
        /// </summary>
        static Transform find(Transform t, string path)
        {
            if (t.name == path.Split('/')[0])
            {
                Transform rest = path.Contains("/") ? t.Find(path.Substring(path.IndexOf('/') + 1)) : t;
                if (rest != null && rest.gameObject.activeInHierarchy)
                    return rest;
            }
            foreach (Transform child in t)
                if (child.gameObject.activeInHierarchy)
                {
                    Transform found = find(child, path);
                    if (found != null)
                        return found;
                }
            return null;
        }

        // the text meshes a person reads on the screen
        public static bool Shows(string text)
        {
            // The text must match exactly, newlines included, as "Alarm\nWindow open" in the
            // tests.
            foreach (GameObject root in GameObject.Roots())
                if (root.activeInHierarchy)
                    foreach (TextMesh mesh in root.GetComponentsInChildren<TextMesh>())
                        if (mesh.text == text)
                            return true;
            return false;
        }

        public void Tap(string path)
        {
            Transform t = Find(path);
            Assert.True(t != null, "no " + path);
            GuiPlayer.Tap(t.gameObject);
        }

        // waits for the server to hold value for pid
        public void ServerHas(uint pid, string value)
        {
            FramesUntil(() => server.Value(pid) == value, pid + " = " + value + " at the server (it has " + server.Value(pid) + ")");
        }

        // the screen as the app finds it: what other tests left is gone
        static void clear()
        {
            // guiHost and mainCamera stay for the next test; all else goes, and the frame after
            // lets the destroys take effect before the app starts.
            foreach (GameObject root in GameObject.Roots())
                if (root.name != "guiHost" && root.name != "mainCamera")
                    UnityEngine.Object.Destroy(root);
            PlayerLoop.Frame();
        }

        public void Dispose()
        {
            clear();
            // The GUI system is set up again on the kept guiHost for the next test.
            syvelin.Unity.Gui.System.Init(GameObject.Roots().Find(g => g.name == "guiHost").GetComponent<GuiHost>(), 30, false, syvelinEGui3dSkinPro.Eve, 0);
            // editMode is static and outlives the host; the favourites test leaves it changed.
            msUtility.editMode = EEditMode.Normal;
            server.Stop();
            web.Stop();
            Environment.SetEnvironmentVariable("EVE_DATA", m_previousData);
            // The folder is left behind if a file in it is still held.
            try { Directory.Delete(m_data, true); } catch (IOException) { }
        }
    }
}
