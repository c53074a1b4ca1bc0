/*
 * Discovers servers by sending a fixed UTF-8 question datagram to a multicast group, or to a plain
 * address, at a fixed interval, and listening for answers on a separate UDP port. Start builds the
 * sending and receiving sockets and launches two threads. One sends the question every
 * msSearchTime milliseconds; the other repeatedly waits for a reply and hands the sender's address
 * and the reply's type and license fields to onFoundCallback. In queue mode the constructor adds a
 * callback that stores each answer as an EveEventFound, which callers drain with DequeueEvent
 * under a mutex. Stop signals and joins both threads, closes the sockets and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace syvelin.Eden
{
    public class EveSearch
    {
        /// <summary>
        /// Runs on the receive thread, once per reply; type and licenseID are empty strings when
        /// the reply does not carry them.
        /// </summary>
        public delegate void PrtOnFoundCallback(EveSearch sender, IPAddress address, string type, string licenseID);

        // settings: where the question goes and where the servers' answers come (the app's start reads
        // "searchAddress", "searchPort" and "searchAnswerPort"; runs and tests point them at this machine)
        public static string multicastGroup = "226.0.0.1";
        public static int port = 17000;
        public static int answerPort = 17000;

        PrtOnFoundCallback m_onFoundCallback = null;

        /// <summary>
        /// Null unless the constructor was asked for queue mode; each access goes through
        /// m_safeAccess because the receive thread writes while callers read.
        /// </summary>
        Queue<IEveEvent> m_queueEvents = null;
        /// <summary>
        /// Volatile because the send and receive threads read it on every pass while callers may
        /// change it; it is both the send period and the longest wait for a single reply.
        /// </summary>
        volatile int m_msSearchTime = 1000;

        byte[] m_question;
        UdpClient m_client;
        UdpClient m_server;
        IPEndPoint m_localep;
        IPAddress m_multicastaddressclient;
        IPAddress m_multicastaddressserver;
        IPEndPoint m_remoteep;
        Thread m_threadSend;
        Thread m_threadReceive;
        /// <summary>
        /// Outstanding BeginReceive, kept across Receive calls so that a wait which times out
        /// reuses the same operation on the next pass instead of starting another.
        /// </summary>
        IAsyncResult m_pendingReceive;

        ManualResetEvent m_exitSend;
        ManualResetEvent m_exitReceive;

        /// <summary>
        /// A Mutex is owned by the thread that acquired it, so each ReleaseMutex must run on the
        /// thread whose WaitOne succeeded, as every use here does.
        /// </summary>
        Mutex m_safeAccess = new Mutex();

        public EveSearch(bool useQueueEvents = false)
        {
            try
            {
                m_question = Encoding.UTF8.GetBytes("eve-wa-doko-desu-ka"); //Eden Eve Where

                if (useQueueEvents)
                {
                    m_queueEvents = new Queue<IEveEvent>();
                    // Added through the property with +=, so assigning onFoundCallback later,
                    // rather than adding to it, drops this handler and no further events are
                    // queued.
                    onFoundCallback += (sender, address, type, licenseID) =>
                    {
                        if (m_safeAccess.WaitOne())
                        {
                            m_queueEvents.Enqueue(new EveEventFound(address.ToString(), type, licenseID));
                            m_safeAccess.ReleaseMutex();
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public int msSearchTime
        {
            get { return m_msSearchTime; }
            set { m_msSearchTime = value; }
        }

        public PrtOnFoundCallback onFoundCallback
        {
            get { return m_onFoundCallback; }
            set { m_onFoundCallback = value; }
        }

        /// <summary>
        /// Returns the oldest queued event, or null when the queue is empty or queue mode is off;
        /// it waits only for the mutex.
        /// </summary>
        public IEveEvent DequeueEvent()
        {
            IEveEvent ev = null;
            try
            {
                if (m_queueEvents != null)
                {
                    if (m_safeAccess.WaitOne())
                    {
                        if (m_queueEvents.Count > 0) ev = m_queueEvents.Dequeue();
                        m_safeAccess.ReleaseMutex();
                    }
                }
                return ev;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return ev;
            }
        }

        public void DeleteAllEvents()
        {
            try
            {
                if (m_queueEvents != null)
                {
                    if (m_safeAccess.WaitOne())
                    {
                        m_queueEvents.Clear();
                        m_safeAccess.ReleaseMutex();
                    }
                }
            }
            catch (ObjectDisposedException) { } //Se han cerrado las colas, no pasa nada
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
        }

        public void Start()
        {
            try
            {
                Stop();//Por si venimos de otro Start

                m_server = new UdpClient();
                m_server.MulticastLoopback = false;
                m_server.ExclusiveAddressUse = false;
                // ReuseAddress must be set before the Bind below; it lets other sockets bind the
                // same answer port at the same time.
                m_server.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                m_server.ExclusiveAddressUse = false;
                // Bound on every local interface at answerPort; EndReceive later overwrites this
                // field with each reply's sender.
                m_localep = new IPEndPoint(IPAddress.Any, answerPort);
                m_server.Client.Bind(m_localep);
                m_multicastaddressserver = IPAddress.Parse(multicastGroup);
                if (is_multicast(m_multicastaddressserver)) m_server.JoinMulticastGroup(m_multicastaddressserver);
                m_threadReceive = new Thread(new ThreadStart(thread_receive));
                m_exitReceive = new ManualResetEvent(false);

                m_client = new UdpClient();
                m_client.MulticastLoopback = false;
                // Caps how many routers each question datagram may cross.
                m_client.Ttl = 5;
                m_multicastaddressclient = IPAddress.Parse(multicastGroup);
                if (is_multicast(m_multicastaddressclient)) m_client.JoinMulticastGroup(m_multicastaddressclient);
                // Questions go to port while answers are expected on answerPort; both default to
                // the same value.
                m_remoteep = new IPEndPoint(m_multicastaddressclient, port);
                m_threadSend = new Thread(new ThreadStart(thread_send));

                m_threadReceive = new Thread(new ThreadStart(thread_receive));
                m_exitSend = new ManualResetEvent(false);

                // The threads start only after every socket and exit event exists, since their
                // loops use them at once.
                m_threadSend.Start();
                m_threadReceive.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
        }

        public void Stop()
        {
            try
            {
                // Order matters: the send thread is signalled and joined before its socket closes,
                // so no Send runs on a closed client; then the receive side is signalled and its
                // socket closed, which makes pending receives fail with ObjectDisposedException,
                // swallowed in Receive, before that thread is joined.
                if (m_exitSend != null) m_exitSend.Set();
                if (m_threadSend != null) m_threadSend.Join();
                if (m_client != null) m_client.Close();
                if (m_client != null) m_exitReceive.Set();
                if (m_server != null) m_server.Close();
                if (m_threadReceive != null) m_threadReceive.Join();
                // Everything is reset to null so that Send and a later Start see a stopped object;
                // Send checks m_client for exactly this.
                m_client = null;
                m_server = null;
                m_localep = null;
                m_multicastaddressclient = null;
                m_multicastaddressserver = null;
                m_remoteep = null;
                m_threadSend = null;
                m_threadReceive = null;
                m_pendingReceive = null;
                m_exitSend = null;
                m_exitReceive = null;

                // Clears queued results so a restart does not report servers found by the previous
                // run.
                DeleteAllEvents();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
        }

        public void Send()
        {
            try
            {
                // Sends the whole question as one datagram, and does nothing before Start or after
                // Stop.
                if (m_client != null) m_client.Send(m_question, m_question.Length, m_remoteep);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
        }

        private void Receive()
        {
            try
            {
                if (m_pendingReceive == null) m_pendingReceive = m_server.BeginReceive(null, null);
                IAsyncResult ires = m_pendingReceive;
                // Waits at most m_msSearchTime milliseconds; on timeout the method returns, and
                // the next call from thread_receive waits on the same pending operation.
                ires.AsyncWaitHandle.WaitOne(m_msSearchTime);
                if (ires.IsCompleted == true)
                {
                    m_pendingReceive = null;
                    // EndReceive stores the reply's source in m_localep, which is why the callback
                    // below reads the sender's address from that field.
                    byte[] reseive = m_server.EndReceive(ires, ref m_localep);
                    // The reply is split on '|': field 0 is ignored, field 1 is the type and field
                    // 2 the license ID. Example: "x|A|7" gives type "A" and license "7"; "x" alone
                    // gives two empty strings.
                    string[] info = Encoding.UTF8.GetString(reseive).Split('|');
                    string sType = string.Empty, sLicenseID = string.Empty;
                    if (info.Length > 1) sType = info[1];
                    if (info.Length > 2) sLicenseID = info[2];

                    if (m_onFoundCallback != null)
                        m_onFoundCallback.Invoke(this, m_localep.Address, sType, sLicenseID);
                }
            }
            catch (ObjectDisposedException) { } //Se ha cerrado el Socket, no pasa nada, a elevar
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
        }

        private static bool is_multicast(IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            // IPv6 uses the framework's multicast flag; IPv4 counts as multicast when the first
            // byte lies in 224–239.
            return address.IsIPv6Multicast || (bytes.Length == 4 && bytes[0] >= 224 && bytes[0] <= 239);
        }

        private void thread_send()
        {
            // WaitOne returns true once Stop sets the event, which ends the loop; otherwise it
            // times out after m_msSearchTime and a question is sent. The first send therefore
            // comes one period after Start, and with the default of 1000 the question goes out
            // about once per second.
            while (m_exitSend.WaitOne(m_msSearchTime) != true)
            {
                try
                {
                    Send();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        private void thread_receive()
        {
            try
            {
                // Checks for Stop every 1 ms between Receive passes; most of each pass is spent
                // inside Receive's own wait.
                while (m_exitReceive.WaitOne(1) != true)
                {
                    try
                    {
                        Receive();
                    }
                    catch (Exception ex) 
                    { 
                        Console.WriteLine(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }
        }
    }
}
