/*
 * Runs the iot_sol_main component against a local PageServer, with a QR image given as the
 * camera's input through EVE_CAMERA. The test waits for the start page, taps its Scan QR code
 * link, checks that the camera is on and the web view hidden, then waits for the page the QR code
 * points to. The finally block destroys the app, initialises the GUI system again on the guiHost
 * root, and clears the variable, the image and the server for the other tests in the Gui
 * collection.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using WebPages;
using Xunit;

namespace Eve.Tests
{
    // The IoT web app against the web site stand-in: the page's QR link, the camera, the QR code's page.
    [Collection("Gui")]
    public class IotSolMainTests
    {
        public IotSolMainTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void QrLinkTurnsTheCameraOnAndItsCodeLoadsThePage()
        {
            // The server serves the pages folder beside the test binaries, and every URL below is
            // built from site.port.
            PageServer site = new PageServer(Path.Combine(AppContext.BaseDirectory, "pages"), 0);
            site.Start();
            // A GUID in the name keeps each run's image file apart.
            string qr = Path.Combine(Path.GetTempPath(), "eve-qr-" + Guid.NewGuid().ToString("N") + ".bmp");
            QrImage.Write("http://127.0.0.1:" + site.port + "/device.html", qr);
            Environment.SetEnvironmentVariable("EVE_CAMERA", qr);
            // the page's answer comes through the player's context, on this thread
            PlayerLoop.Install();
            PlayerPrefs.SetString("debugIP", "127.0.0.1");
            PlayerPrefs.SetString("iotUrl", "http://127.0.0.1:" + site.port + "/index.html");
            GameObject app = new GameObject("iot");
            app.AddComponent<iot_sol_main>();
            try
            {
                Transform view = null;
                // The view is looked up inside the condition because it may not exist yet; the
                // start page is recognised by its TextMesh text.
                AppHost.FramesUntil(() => (view = app.transform.Find("webView")) != null && view.gameObject.GetComponent<TextMesh>()?.text == "IoT login", "start page");

                GuiPlayer.Tap(view, "Scan QR code");
                msQRCode reader = app.GetComponent<msQRCode>();
                Assert.True(reader.enabled && reader.camController.isInPlay);
                Assert.False(view.gameObject.activeSelf);

                // The reader decodes the image file, and the view comes back showing the device
                // page the QR URL names.
                AppHost.FramesUntil(() => view.gameObject.activeSelf && view.gameObject.GetComponent<TextMesh>().text == "IoT device", "device page");
                Assert.NotNull(view.Find("Back"));
                // Once the code is read, both the reader and the camera are off again.
                Assert.False(reader.enabled || reader.camController.isInPlay);
            }
            finally
            {
                UnityEngine.Object.Destroy(app);
                PlayerLoop.Frame();
                // These calls put back the GUI system, the effects flag and console forwarding for
                // the tests that follow in the collection.
                syvelin.Unity.Gui.System.Init(GameObject.Roots().Find(g => g.name == "guiHost").GetComponent<GuiHost>(), 30, false, syvelinEGui3dSkinPro.Eve, 0);
                msUtility.useFX = false;
                syvelin.Console.ForwardTo(null, 0);
                Environment.SetEnvironmentVariable("EVE_CAMERA", null);
                File.Delete(qr);
                site.Stop();
            }
        }
    }
}
