using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EveServer;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    // The Eden client stack against the home-server stand-in, started here on a free loopback port.
    public class EveClientTests : IDisposable
    {
        private readonly HomeServer m_server;
        private readonly string m_data;

        public EveClientTests()
        {
            m_data = Path.Combine(Path.GetTempPath(), "eve-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_data);
            Environment.SetEnvironmentVariable("EVE_DATA", m_data);
            m_server = new HomeServer(Path.Combine(AppContext.BaseDirectory, "house.json"), 0, free_udp_port(), free_udp_port());
            m_server.Start();
        }

        public void Dispose()
        {
            m_server.Stop();
            try { Directory.Delete(m_data, true); } catch (IOException) { }
        }

        private static int free_udp_port()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
        }

        private static void wait_for(Func<bool> condition, string what)
        {
            DateTime limit = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < limit, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void DriverEveDownloadsTheHouseAndReachesOnDbReady()
        {
            DriverEve driver = new DriverEve(true);
            string dbFile = null, dbUser = null;
            driver.onDbReadyCallback = (sender, strDbFile, strUser) => { dbFile = strDbFile; dbUser = strUser; };
            driver.Start("127.0.0.1", (ushort)m_server.port, "map", "map");

            wait_for(() => { driver.UpdateQueueEvents(); return dbFile != null; }, "onDbReady");
            driver.Stop();

            Assert.Equal("map", dbUser);
            Assert.Equal(Path.Combine(m_data, m_server.serial + ".eden"), dbFile);
            Assert.Equal(m_server.edenMd5, syvelin.Storage.Data.Setting.LoadLocalDbMd5(m_server.serial).MD5);
        }

        [Fact]
        public void EveSearchFindsTheServer()
        {
            EveSearch.multicastGroup = "127.0.0.1";
            EveSearch.port = m_server.searchPort;
            EveSearch.answerPort = m_server.searchAnswerPort;
            EveSearch search = new EveSearch(true);
            search.Start();

            IEveEvent found = null;
            wait_for(() => (found = search.DequeueEvent()) != null, "the server's answer");
            search.Stop();

            Assert.Equal("127.0.0.1", found.eventFound.address);
            Assert.Equal("EveServer", found.eventFound.type);
            Assert.Equal("LIC-STANDIN-0001", found.eventFound.licenseID);
        }
    }
}
