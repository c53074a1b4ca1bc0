using System;
using System.IO;
using EveServer;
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
                Shows("Morning");
                host.Tap("app/_rowList/Dynamic list/_list");
                host.Tap("_dropDownItem1");
                host.ServerHas(118, "2");

                host.server.Set(124, "CharString:{\"type\":\"stringlist\",\"data\":[\"3\",\"Night\"]}");
                Shows("Night");
            }
        }
            // the web row opens the page its value names; the dynamic page loads the page the server names
        [Fact]
        public void WebRowOpensTheServersAddressAndTheDynamicPageLoadsTheServersPage()
        {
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
            HttpServices web = new HttpServices(0);
            web.Start();
            try
            {
                using (AppHost host = new AppHost())
                {
                    host.Login("list", "list");
                    host.server.Set(129, "CharString:http://127.0.0.1:" + web.port + "/camera.mjpg");
                    syvelinIGui3dEveIPCameraProController camera = Row("Camera").gameObject.GetComponent<syvelinGui3dEveIPCameraPro>().syvelinController;
                    AppHost.FramesUntil(() => camera.cameraTexture != null && camera.cameraTexture.width == 64, "a frame");
                }
            }
            finally
            {
                web.Stop();
            }
        }
    }
}
