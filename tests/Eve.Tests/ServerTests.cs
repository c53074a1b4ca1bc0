using System;
using System.IO;
using System.Threading;
using EveServer;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    // The tests that drive the Eden client themselves: the home-server stand-in on free loopback ports
    // and a data folder of their own (EVE_DATA, put back afterwards).
    public abstract class ServerTests : IDisposable
    {
        protected readonly HomeServer m_server;
        protected readonly string m_data;
        private readonly string m_previousData;

        protected ServerTests()
        {
            // Kept so Dispose can restore it. If it was unset, setting it back to null removes the
            // variable again.
            m_previousData = Environment.GetEnvironmentVariable("EVE_DATA");
            m_data = Path.Combine(Path.GetTempPath(), "eve-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_data);
            Environment.SetEnvironmentVariable("EVE_DATA", m_data);
            // Port 0 is passed here, and connect reads the listening port back from m_server.port.
            // The two UDP ports come from free_udp_port.
            m_server = new HomeServer(Path.Combine(AppContext.BaseDirectory, "house.json"), 0, AppHost.free_udp_port(), AppHost.free_udp_port());
            m_server.Start();
        }

        public virtual void Dispose()
        {
            m_server.Stop();
            Environment.SetEnvironmentVariable("EVE_DATA", m_previousData);
            // An IOException while deleting is ignored, so cleanup cannot fail a test that already
            // passed.
            try { Directory.Delete(m_data, true); } catch (IOException) { }
        }

        protected static void wait_for(Func<bool> condition, string what)
        {
            // The condition is polled every 20 ms for up to 30 seconds, then the test fails with
            // the given description.
            DateTime limit = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < limit, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        // a client logged in, its callbacks on its reading thread (no SynchronizationContext where it starts)
        protected EveClient connect(string user, string password)
        {
            EveClient client = new EveClient();
            bool ready = false;
            // The flag is set by the client's callback, and wait_for polls it from this thread.
            client.onSceneReadyCallback = sender => ready = true;
            SynchronizationContext.SetSynchronizationContext(null);
            client.Start("127.0.0.1", (ushort)m_server.port, user, password);
            wait_for(() => ready, "the scene of " + user);
            return client;
        }
    }
}
