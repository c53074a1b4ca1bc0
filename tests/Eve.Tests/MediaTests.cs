using System;
using System.Collections.Generic;
using System.IO;
using EveServer;
using syvelin.Eden;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // A camera row's stream through MediaStreamManager, as the ipCamera MVControllers start it,
    // against the web stand-in started here on a free loopback port.
    [Collection("Gui")]
    public class CameraStreamTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets a free port be taken. The stream URLs use `m_web.port`.
        /// </summary>
        private readonly HttpServices m_web = new HttpServices(0);
        private readonly GameObject m_host;

        public CameraStreamTests()
        {
            GuiPlayer.Start();
            m_web.Start();
            m_host = new GameObject("mediaStreamManager");
            m_host.AddComponent<MediaStreamManager>();
        }

        public void Dispose()
        {
            MediaStreamManager.Clean();
            UnityEngine.Object.Destroy(m_host);
            PlayerLoop.Frame();
            m_web.Stop();
        }

        private void shows_frames(string path, SceneGraph.EIPCameraFormat format)
        {
            syvelinIGui3dEveIPCameraProController row = msFactory.CreateIPCamera("Camera");
            MediaStreamManager.AddStreaming("http://127.0.0.1:" + m_web.port + path, format, row);
            // The wait ends at a texture wider than 16; the size is checked exactly below.
            AppHost.FramesUntil(() => row.cameraTexture != null && row.cameraTexture.width > 16, "frame of " + path);
            // the stand-in's frames are 64 x 48 JPEGs, decoded into the row's texture
            Assert.Equal(64, row.cameraTexture.width);
            Assert.Equal(48, row.cameraTexture.height);
            // The loader is hidden once frames arrive.
            Assert.True(row.loaderIsHide);
            UnityEngine.Object.Destroy(row.item.gameObject);
        }

        [Fact]
        public void AnMjpegCameraRowShowsTheStreamsFrames()
        {
            shows_frames("/camera.mjpg", SceneGraph.EIPCameraFormat.Mjpeg);
        }

        [Fact]
        public void AnImageCameraRowShowsTheSnapshot()
        {
            shows_frames("/camera.jpg", SceneGraph.EIPCameraFormat.Jpeg);
        }
    }

    // A push notification handed to the UTNotifications stand-in, through msNotificationManager as
    // the app starts it after login, shows in the notification viewer.
    [Collection("Gui")]
    public class NotificationTests
    {
        [Fact]
        public void ANotificationHandedToTheStandInShowsInTheViewer()
        {
            GuiPlayer.Start();
            string file = Path.Combine(Path.GetTempPath(), "eve-notifications-" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("EVE_NOTIFICATIONS", file);
            // the app's own class, internal to it
            Type type = typeof(msFactory).Assembly.GetType("msNotificationManager");
            object manager = Activator.CreateInstance(type);
            type.GetMethod("Init").Invoke(manager, new object[] { null });

            // One line per notification: title, body, then key=value fields, all separated by '|'.
            // The viewer shows "Alarm" and "Window open" joined by a newline.
            File.WriteAllText(file, "Alarm|Window open|reference_component=117|users=[\"map\"]\n");
            GameObject viewer = AppHost.FramesUntil(() => GameObject.Roots().Find(root => root.name == "_notificationViewer"), "notification viewer");
            Assert.Contains(viewer.GetComponentsInChildren<TextMesh>(), mesh => mesh.text == "Alarm\nWindow open");
            // The file is deleted once it has been read.
            Assert.False(File.Exists(file));

            UnityEngine.Object.Destroy(viewer);
            UnityEngine.Object.Destroy(UTNotifications.Manager.Instance.gameObject);
            PlayerLoop.Frame();
        }
    }

    // The beacon manager joined to the client as the app joins it: each update sets the house's
    // IBeacon nodes, and the Status switch goes to the home-server stand-in. It shares EVE_DATA
    // with the client tests: they run one at a time.
    [Collection("EveServer")]
    public class BeaconTests : ServerTests
    {
        private const string UUID = "f7826da6-4fa2-4e98-8024-bc5b71e0893e";

        private readonly string m_beacons;

        public BeaconTests()
        {
            // The beacon file sits in the base class's data folder, which is shared with the
            // client tests.
            m_beacons = Path.Combine(m_data, "beacons.txt");
            Environment.SetEnvironmentVariable("EVE_BEACONS", m_beacons);
        }

        [Fact]
        public void ABeaconReportedByTheBridgeSetsItsNodeAndStatus()
        {
            EveClient client = connect("map", "map");
            SceneGraph.IBeacon node = client.scene.iBeacons[0];
            List<string> uuids = new List<string>();
            foreach (SceneGraph.IBeacon beacon in client.scene.iBeacons) uuids.Add(beacon.UUID);

            msiBeaconManager manager = new msiBeaconManager();
            // The update handler is set before Init.
            manager.onBeaconsUpdate = beacons => msiBeaconManager.UpdateNodes(client, beacons);
            manager.Init(uuids);

            // near (the house's StatusLevel is -70): the node takes the level, its switch goes on at the server
            File.WriteAllText(m_beacons, UUID + " 1 2 -60\n" + UUID + " 1 9 -40\n");
            // -60 is above the level -70, so the switch goes on. `isWaitingResponse` being false
            // means the server has answered.
            wait_for(() => node.value == "-60" && node.Status.value == 1 && !node.Status.isWaitingResponse, "the beacon near");

            // seen but farther than the level: off
            File.WriteAllText(m_beacons, UUID + " 1 2 -80\n");
            // -80 is below -70, so the switch goes off, while the node still takes the level.
            wait_for(() => node.value == "-80" && node.Status.value == 0 && !node.Status.isWaitingResponse, "the beacon far");

            // The beacon manager is stopped before the client it updates.
            manager.Term();
            client.Stop();
        }
    }
}
