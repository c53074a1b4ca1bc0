/*
 * Runs EveClient, DriverEve and EveSearch against the server that the ServerTests base class
 * provides. The tests check the downloaded scene, values and timers echoed back, a failed login, a
 * configuration that is not downloaded twice, and a search answer. Most tests poll with wait_for
 * until a client callback has set a flag. The SynchronizationContext that is current at Start
 * decides which thread runs those callbacks, so some tests set or clear it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    // The Eden client stack against the home-server stand-in, started here on a free loopback port.
    [Collection("EveServer")]
    public class EveClientTests : ServerTests
    {
        // no SynchronizationContext where the client starts: its callbacks run on the reading thread, in order
        private static void no_context()
        {
            SynchronizationContext.SetSynchronizationContext(null);
        }

        // the main thread's context, as the engine has one: posted callbacks wait for Pump
        private class MainThreadContext : SynchronizationContext
        {
            /// <summary>
            /// Post is called from the client's reading thread while Pump runs on the test thread,
            /// so the queue is only touched under its lock.
            /// </summary>
            private readonly Queue<Action> m_posted = new Queue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_posted) m_posted.Enqueue(() => d(state));
            }

            public void Pump()
            {
                while (true)
                {
                    Action action;
                    // Only the dequeue is locked, and the action runs outside the lock so the
                    // reading thread can keep posting. The loop also drains anything posted during
                    // the pump and returns only once the queue is empty.
                    lock (m_posted) { if (m_posted.Count == 0) return; action = m_posted.Dequeue(); }
                    action();
                }
            }
        }

        [Fact]
        public void EveClientDownloadsTheHouseAndReportsTheSceneReady()
        {
            MainThreadContext context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
            EveClient client = new EveClient();
            int readyThread = 0;
            client.onSceneReadyCallback = sender => readyThread = Environment.CurrentManagedThreadId;
            client.Start("127.0.0.1", (ushort)m_server.port, "map", "map");
            // Nothing posted runs until Pump, so the wait pumps on every poll. readyThread stays 0
            // until the scene-ready callback has run, and the equal thread ids checked below show
            // that it ran here, through Pump.
            wait_for(() => { context.Pump(); return readyThread != 0; }, "the scene");
            no_context();

            Assert.Equal(Environment.CurrentManagedThreadId, readyThread);

            // The serial, the database MD5 and the admin priority of user "map" are values the
            // client learned from the server while downloading.
            Assert.Equal(m_server.serial, client.serverSerial);
            Assert.Equal(m_server.edenMd5, client.clientDbMd5);
            Assert.Equal(EPriorityLevel.Level_Admin, client.clientPriority);
            // User "map" gets the map-style GUI and user "list" does not, as the second client
            // checks below.
            Assert.True(client.scene.isGuiMapStyle);
            Assert.IsType<SceneGraph.Switch>(client.scene.GetComponentByReference("100"));
            Assert.IsType<SceneGraph.Clima>(client.scene.GetComponentByReference("132"));
            Assert.True(client.scene.logicComponents.ContainsKey("139"));
            client.Stop();

            EveClient listClient = connect("list", "list");
            Assert.False(listClient.scene.isGuiMapStyle);
            listClient.Stop();
        }

        [Fact]
        public void ASwitchSetByTheClientComesBackAsAnEveChange()
        {
            EveClient client = connect("map", "map");
            SceneGraph.Switch lamp = (SceneGraph.Switch)client.scene.GetComponentByReference("100");
            List<SceneGraph.EChanger> changes = new List<SceneGraph.EChanger>();
            // The list is locked on both sides because the callback can run on the reading thread
            // while wait_for polls it from the test thread.
            lamp.onValueChangeCallback += (sender, eChanger) => { lock (changes) changes.Add(eChanger); };

            lamp.SetValue(1);
            client.DispatchNodeValue(lamp);

            // Other changers may be recorded along the way. Only EChanger.Eve marks the server's
            // answer, after which the value must be 1 and the switch no longer waiting.
            wait_for(() => { lock (changes) return changes.Contains(SceneGraph.EChanger.Eve); }, "the switch's value from the server");
            Assert.Equal(1, (int)lamp.value);
            Assert.False(lamp.isWaitingResponse);
            client.Stop();
        }

        [Fact]
        public void AWrongPasswordIsReported()
        {
            EveClient client = new EveClient();
            List<syvelin.Eden.TcpClient.EState> states = new List<syvelin.Eden.TcpClient.EState>();
            client.onErrorCallback = (sender, eState, strInfo) => { lock (states) states.Add(eState); };
            // The context is cleared before Start so the error callback runs on the reading thread
            // and needs no pumping.
            no_context();
            client.Start("127.0.0.1", (ushort)m_server.port, "map", "wrong");

            wait_for(() => { lock (states) return states.Count > 0; }, "the error");
            Assert.Equal(syvelin.Eden.TcpClient.EState.AuthenticationFailed, states[0]);
            Assert.False(client.isReady);
            client.Stop();
        }

        [Fact]
        public void AnUnchangedConfigurationIsNotDownloadedAgain()
        {
            connect("map", "map").Stop();
            Assert.Equal(1, m_server.downloads);

            EveClient client = connect("map", "map");
            // The second client still finds component 100 while the server's download count stays
            // at 1, so its scene comes from what the first connection stored.
            Assert.Equal(1, m_server.downloads);
            Assert.NotNull(client.scene.GetComponentByReference("100"));
            client.Stop();
        }

        [Fact]
        public void AWeekTimerSetThroughTheLogicChannelIsReadBack()
        {
            EveClient client = connect("map", "map");
            SceneGraph.Base lamp = client.scene.GetComponentByReference("100");
            client.QueryAllParametersValue();
            // An event count of 1 is the week timer the house already has; reaching it shows the
            // query's answer has been applied.
            wait_for(() => lamp.GetTimers().GetTimerWeekByID(180).EventsCount == 1, "the house's week timer");

            // The edited copy starts from the current timer. 0x7F sets the seven low bits of the
            // days mask, so the new event is also listed under mask 0x01 below.
            SceneWeekTimer timer = new SceneWeekTimer(lamp.GetTimers().GetTimerWeekByID(180));
            timer.AddEvent(22, 0, 0, 0x7F, "0");
            client.DispatchTimer(timer);
            wait_for(() => lamp.GetTimers().GetTimerWeekByID(180).EventsCount == 2, "the server's echo of the timer");
            client.Stop();

            // A second client under another user reads the timer fresh from the server, which
            // shows the change was stored there and not only in the first client.
            EveClient other = connect("list", "list");
            SceneGraph.Base otherLamp = other.scene.GetComponentByReference("100");
            SceneGraph.RemoteScenario recorder = (SceneGraph.RemoteScenario)other.scene.GetComponentByReference("139");
            other.QueryAllParametersValue();
            wait_for(() => otherLamp.GetTimers().GetTimerWeekByID(180).EventsCount == 2, "the timer read back");
            Assert.Equal("0", otherLamp.GetTimers().GetTimerWeekByID(180).GetEventsByDaysMask(0x01)[1].value);
            wait_for(() => recorder.isListReady && recorder.components != null, "the remote scenario's list");
            Assert.Equal(2, recorder.components.Count);
            other.Stop();
        }

        [Fact]
        public void DriverEveDownloadsTheHouseAndReachesOnDbReady()
        {
            DriverEve driver = new DriverEve(true);
            string dbFile = null, dbUser = null;
            driver.onDbReadyCallback = (sender, strDbFile, strUser) => { dbFile = strDbFile; dbUser = strUser; };
            no_context();
            driver.Start("127.0.0.1", (ushort)m_server.port, "map", "map");

            // The driver's callbacks are delivered through UpdateQueueEvents, so each poll calls
            // it. dbFile stays null until onDbReady has run.
            wait_for(() => { driver.UpdateQueueEvents(); return dbFile != null; }, "onDbReady");
            driver.Stop();

            Assert.Equal("map", dbUser);
            // The database is written into the data folder as the server serial plus ".eden", and
            // its MD5 is saved in the settings under that serial.
            Assert.Equal(Path.Combine(m_data, m_server.serial + ".eden"), dbFile);
            Assert.Equal(m_server.edenMd5, syvelin.Storage.Data.Setting.LoadLocalDbMd5(m_server.serial).MD5);
        }

        [Fact]
        public void EveSearchFindsTheServer()
        {
            // These static settings are set before the EveSearch is made, so its query goes to the
            // loopback address on the base class's ports. They stay set for the rest of the
            // process.
            EveSearch.multicastGroup = "127.0.0.1";
            EveSearch.port = m_server.searchPort;
            EveSearch.answerPort = m_server.searchAnswerPort;
            EveSearch search = new EveSearch(true);
            search.Start();

            IEveEvent found = null;
            // DequeueEvent gives null until an answer is queued, so the wait keeps polling and
            // keeps the first answer.
            wait_for(() => (found = search.DequeueEvent()) != null, "the server's answer");
            search.Stop();

            Assert.Equal("127.0.0.1", found.eventFound.address);
            Assert.Equal("EveServer", found.eventFound.type);
            Assert.Equal("LIC-STANDIN-0001", found.eventFound.licenseID);
        }
    }
}
