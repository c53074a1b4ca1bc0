/*
 * Runs the Eve client session on a dedicated thread and turns what the server sends into events.
 * Start stores the connection settings and launches thread_run. That thread opens the TcpClient,
 * reads frames until the connection drops, and may reconnect. Download answers are written to a
 * file by process_download, and every other frame becomes a Frame event. Commands go out from the
 * caller's thread through the same locked Send. Stop signals m_exit and closes the socket to
 * unblock the reader; Pause and Resume wrap Stop and Start with the stored settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // class TcpClientEve : the Eve client's link to the Eden server.
    // A network thread connects, logs in and reads frames; callbacks are posted to the
    // SynchronizationContext current at Start (run on the network thread when there is none),
    // and with useQueueEvents each event is also queued for DequeueEvent.
    // One connection carries both the commands and the monitor stream.
    public class TcpClientEve : IEveCommands
    {
        /// <summary>
        /// A read-only view of a configuration download's progress and result, handed to callbacks
        /// and queued events.
        /// </summary>
        public interface IDownloadConfiguration
        {
            bool isEnd { get; }
            TcpClient.EState error { get; }
            string errorInfo { get; }
            long serverBytes { get; }
            long receivedBytes { get; }
            float percentage { get; }
            string clientFile { get; }
            string clientMd5File { get; }
            string serverMd5File { get; }

            IDownloadConfiguration Clone();
        }

        private class DownloadConfiguration : IDownloadConfiguration
        {
            public bool isEnd { get; set; }
            public TcpClient.EState error { get; set; }
            public string errorInfo { get; set; }
            public long serverBytes { get; set; }
            public long receivedBytes { get; set; }
            /// <summary>
            /// With serverBytes 1000 and receivedBytes 400 this gives 40. While the size is still
            /// unknown (0) it gives 0, or 100 once the download has ended.
            /// </summary>
            public float percentage { get { return serverBytes > 0 ? receivedBytes * 100f / serverBytes : (isEnd ? 100f : 0f); } }
            public string clientFile { get; set; }
            public string clientMd5File { get; set; }
            public string serverMd5File { get; set; }

            /// <summary>
            /// A shallow copy, which is enough since every field is a value or a string.
            /// on_download hands out such copies, so later chunks do not alter a snapshot already
            /// given away.
            /// </summary>
            public IDownloadConfiguration Clone()
            {
                return (IDownloadConfiguration)MemberwiseClone();
            }
        }

        public delegate void PtrOnCompletedCallback(TcpClientEve sender, TcpClient.EState eState, object info);
        public delegate void PtrOnErrorCallback(TcpClientEve sender, TcpClient.EType eType, TcpClient.EState eState, object info);
        public delegate void PtrOnFrameCallback(TcpClientEve sender, IFrame iFrame);
        public delegate void PtrOnDownloadConfigurationCallback(TcpClientEve sender, IDownloadConfiguration iDownload);
        public delegate void PtrOnReconnectCallback(TcpClientEve sender);

        /// <summary>
        /// Each posted action reads these fields when it runs, not when it is posted, so a callback
        /// set or cleared in between takes effect.
        /// </summary>
        public PtrOnCompletedCallback onCompletedCallback = null;
        public PtrOnErrorCallback onErrorCallback = null;
        public PtrOnFrameCallback onFrameCallback = null;
        public PtrOnDownloadConfigurationCallback onDonwloadConfigurationCallback = null;
        public PtrOnReconnectCallback onReconnectCallback = null;

        /// <summary>
        /// Static, so one value applies to every instance: the wait in milliseconds before the next
        /// attempt when auto reconnect is on.
        /// </summary>
        public static int msReconnectTime = 2000;

        /// <summary>
        /// The single connection: commandClient and monitorClient both return it. It is never
        /// replaced, so every error event carries its eType, Command.
        /// </summary>
        private TcpClient m_command = new TcpClient(TcpClient.EType.Command);
        /// <summary>
        /// Created only when useQueueEvents is set; when null, enqueue does nothing and
        /// DequeueEvent returns null. Every access locks the queue, since the network thread adds
        /// while the caller's thread removes.
        /// </summary>
        private Queue<IEveEvent> m_queueEvents = null;
        private bool m_autoReconnect = false;
        /// <summary>
        /// Set by Pause so that Resume restarts only a session that was paused.
        /// </summary>
        private bool m_paused = false;

        private string m_host = string.Empty;
        private ushort m_port = 0;
        private string m_user = string.Empty;
        private string m_password = string.Empty;
        private AddressFamily m_addressFamily = AddressFamily.InterNetwork;

        /// <summary>
        /// Captured by Start on the caller's thread. It is null when that thread has no context,
        /// and callbacks then run on the network thread.
        /// </summary>
        private SynchronizationContext m_context = null;
        private Thread m_thread = null;
        /// <summary>
        /// Signalled by Stop. Each Start makes a new one, and the thread keeps the one it started
        /// with.
        /// </summary>
        private ManualResetEvent m_exit = null;

        /// <summary>
        /// The download in progress, if any. process_download updates it and the open file on the
        /// network thread; QueryDownloadConfiguration and Stop reset them.
        /// </summary>
        private DownloadConfiguration m_download = null;
        private FileStream m_downloadFile = null;

        //////////////////////////////////////////////////
        // constructor (useRelations and isASubClient are kept for the callers: this protocol has
        // no parameter relations and one connection a client)
        public TcpClientEve(bool useQueueEvents = false, bool useRelations = true, bool isASubClient = false, bool bAutoReconnect = false)
        {
            if (useQueueEvents)
            {
                m_queueEvents = new Queue<IEveEvent>();
            }
            m_autoReconnect = bAutoReconnect;
        }

        //////////////////////////////////////////////////
        // properties
        public TcpClient commandClient { get { return m_command; } }
        public TcpClient monitorClient { get { return m_command; } }
        public TcpClient.EState state { get { return m_command.state; } }
        /// <summary>
        /// Tests the Opened bit alone, so it is false while Opening and in every failure or closed
        /// state.
        /// </summary>
        public bool isReady { get { return (m_command.state & TcpClient.EState.Opened) == TcpClient.EState.Opened; } }
        public AddressFamily addressFamily { get { return m_addressFamily; } }
        public string user { get { return m_user; } }

        //////////////////////////////////////////////////
        #region interface
        public void Start(string strHost, ushort usPort, string strUserName, string strPassword, AddressFamily addressFamily)
        {
            // Ends any running session first, so Start can be called again to connect elsewhere.
            Stop();

            m_host = strHost;
            m_port = usPort;
            m_user = strUserName;
            m_password = strPassword;
            m_addressFamily = addressFamily;
            m_paused = false;
            m_context = SynchronizationContext.Current;
            m_exit = new ManualResetEvent(false);
            // A background thread, so it does not keep the process alive if the application exits
            // without calling Stop.
            m_thread = new Thread(thread_run);
            m_thread.IsBackground = true;
            m_thread.Name = "TcpClientEve " + strHost + ":" + usPort;
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_exit != null)
            {
                // The event is set before the socket is closed. When the closed socket makes Read
                // return null, the loop sees exit and leaves instead of reporting ConnectionLost.
                m_exit.Set();
            }
            m_command.Close();
            // Stop may be called from a callback run on the network thread when there is no
            // synchronization context. Joining that thread from itself would wait forever, so in
            // that case the field is only cleared.
            if (m_thread != null && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
            m_thread = null;
            // Closes a partly written download file; the download record itself is left as it is.
            close_download();
        }

        public void Pause()
        {
            // Pausing before any Start leaves m_paused false, so a later Resume does nothing.
            if (m_thread != null)
            {
                Stop();
                // Set after Stop, which does not touch it, and cleared again by Start.
                m_paused = true;
            }
        }

        public void Resume()
        {
            if (m_paused)
            {
                Start(m_host, m_port, m_user, m_password, m_addressFamily);
            }
        }

        public IEveEvent DequeueEvent()
        {
            if (m_queueEvents == null)
            {
                return null;
            }
            lock (m_queueEvents)
            {
                return m_queueEvents.Count > 0 ? m_queueEvents.Dequeue() : null;
            }
        }

        public void DeleteAllEvents()
        {
            if (m_queueEvents != null)
            {
                lock (m_queueEvents)
                {
                    m_queueEvents.Clear();
                }
            }
        }

        // the values read before a pause are stale: they are queried again after Resume
        public void DeleteUnusefulEvents()
        {
            if (m_queueEvents != null)
            {
                lock (m_queueEvents)
                {
                    // Rebuilds the queue without Frame events and keeps the others (completed,
                    // error, reconnect, download) in their order.
                    List<IEveEvent> kept = new List<IEveEvent>(m_queueEvents);
                    kept.RemoveAll(ev => ev.eType == EveEvent.EType.Frame);
                    m_queueEvents.Clear();
                    kept.ForEach(m_queueEvents.Enqueue);
                }
            }
        }
        #endregion

        //////////////////////////////////////////////////
        #region IEveCommands
        public void QueryServerSerial() { query((uint)ProtocolParameterID.EVE_SERIAL); }
        public void QueryClientLevel() { query((uint)ProtocolParameterID.EVE_CLIENT_KEY); }
        public void QueryServerTimeStamp() { query((uint)ProtocolParameterID.EVE_SERVER_TIMESTAMP); }
        public void QueryDbMd5() { query((uint)ProtocolParameterID.EVE_SERVER_DB_MD5); }
        public void QueryServerVersion() { query((uint)ProtocolParameterID.EVE_SERVER_VERSION); }
        public void QueryServerLicenseID() { query((uint)ProtocolParameterID.EVE_SERVER_LICENSE); }
        public void QueryParameterValue(uint parameterID) { query(parameterID); }

        /// <summary>
        /// Starts a fresh download record and sends the client's MD5. The answers arrive
        /// asynchronously as EVE_DB_DOWNLOAD Response frames, which process_download handles.
        /// </summary>
        public void QueryDownloadConfiguration(string strLocalFile, string strClientMd5)
        {
            close_download();
            // error starts as None and isEnd as false; only end_download changes them.
            m_download = new DownloadConfiguration() { clientFile = strLocalFile, error = TcpClient.EState.None, errorInfo = string.Empty };
            m_command.Send(Frame.FromString((uint)ProtocolParameterID.EVE_DB_DOWNLOAD, EProtocolDataFrameScope.Request, strClientMd5));
        }

        public void SendParameterValueAsByte(uint parameterID, byte value)
        {
            m_command.Send(Frame.FromUChar(parameterID, EProtocolDataFrameScope.Request, value));
        }

        public void SendParameterValueAsUint(uint parameterID, uint value)
        {
            // The cast keeps the 32 bits, so values above int.MaxValue travel as negative ints,
            // for example 4294967295 as -1.
            m_command.Send(Frame.FromInt(parameterID, EProtocolDataFrameScope.Request, (int)value));
        }

        public void SendParameterValueAsFloat(uint parameterID, float value)
        {
            m_command.Send(Frame.FromFloat(parameterID, EProtocolDataFrameScope.Request, value));
        }

        public void SendParameterValueAsString(uint parameterID, string value)
        {
            m_command.Send(Frame.FromString(parameterID, EProtocolDataFrameScope.Request, value));
        }

        public void SendParameterValueAsArray(uint parameterID, byte[] value)
        {
            m_command.Send(Frame.FromArray(parameterID, EProtocolDataFrameScope.Request, value));
        }
        #endregion

        //////////////////////////////////////////////////
        #region private
        private void query(uint parameterID)
        {
            // A query is a Request frame with no value (EValue.Unknown, null payload). The server
            // answers with a Response frame for the same parameter ID, which arrives through
            // process_frame.
            m_command.Send(new Frame(parameterID, EProtocolDataFrameScope.Request, EValue.Unknown, null));
        }

        private void thread_run()
        {
            // Read once, so this thread keeps watching its own event even after a later Start
            // replaces m_exit.
            ManualResetEvent exit = m_exit;
            bool bReconnect = false;

            // WaitOne(0) polls the event without waiting.
            while (!exit.WaitOne(0))
            {
                string strInfo;
                TcpClient.EState eState = m_command.Open(m_host, m_port, m_user, m_password, m_addressFamily, out strInfo);
                // Stop may have been called while Open was blocking; the loop then leaves without
                // reporting that attempt.
                if (exit.WaitOne(0))
                {
                    break;
                }

                if (eState == TcpClient.EState.Opened)
                {
                    // Only attempts after the first raise a Reconnect event, and it comes before
                    // the usual Completed event.
                    if (bReconnect)
                    {
                        enqueue(new EveEventReconnect());
                        post(() => { if (onReconnectCallback != null) onReconnectCallback(this); });
                    }
                    on_completed(eState, strInfo);

                    // Read returns null when the connection drops or is closed by Stop. Until then
                    // every frame goes through process_frame on this thread.
                    Frame frame = m_command.Read();
                    while (frame != null)
                    {
                        process_frame(frame);
                        frame = m_command.Read();
                    }

                    // A null read caused by Stop is not a lost connection.
                    if (exit.WaitOne(0))
                    {
                        break;
                    }
                    // Marks the client ConnectionLost, closes any partial download file and
                    // reports the error, then falls through to the reconnect wait.
                    m_command.Close(TcpClient.EState.ConnectionLost);
                    close_download();
                    on_error(TcpClient.EState.ConnectionLost, "Connection lost");
                }
                else
                {
                    // A failed attempt is reported as Completed with its state. Only Failed, from
                    // a network error or a missing login answer, may be retried; any other state
                    // ends the thread.
                    on_completed(eState, strInfo);
                    if (eState != TcpClient.EState.Failed)
                    {
                        break; // the server refused these credentials: trying again changes nothing
                    }
                }

                // The timed WaitOne doubles as the reconnect delay. It returns true at once if
                // Stop signals during the wait, which ends the loop. It returns false after
                // msReconnectTime (initially 2000 ms), which starts another attempt.
                if (!m_autoReconnect || exit.WaitOne(msReconnectTime))
                {
                    break;
                }
                bReconnect = true;
            }

            if (exit.WaitOne(0))
            {
                m_command.Close(); // Stop came while the connection was opening
            }
        }

        private void process_frame(Frame frame)
        {
            // Download answers are consumed here and never surface as Frame events.
            if (frame.parameterID == (uint)ProtocolParameterID.EVE_DB_DOWNLOAD && frame.scope == EProtocolDataFrameScope.Response)
            {
                process_download(frame);
                return;
            }

            enqueue(new EveEventFrame(frame));
            post(() => { if (onFrameCallback != null) onFrameCallback(this, frame); });
        }

        private void process_download(Frame frame)
        {
            // A download answer with no request pending, or one arriving after the result is
            // known, is dropped.
            DownloadConfiguration download = m_download;
            if (download == null || download.isEnd)
            {
                return;
            }

            try
            {
                if (frame.typeValue == EValue.CharString)
                {
                    // The first answer is a JSON header. An error key ends the download as Failed
                    // with its text; otherwise size and md5 describe the file to come.
                    Dictionary<string, object> json = syvelinJson.Parse(frame.GetAsString());
                    if (json == null || json.ContainsKey("error"))
                    {
                        end_download(download, TcpClient.EState.Failed, json == null ? "Invalid download answer" : syvelinJson.GetValueAsString(json["error"]));
                        return;
                    }
                    // A missing key or a non-numeric size throws, and the catch below turns it
                    // into a failure.
                    download.serverBytes = long.Parse(syvelinJson.GetValueAsString(json["size"]));
                    download.serverMd5File = syvelinJson.GetValueAsString(json["md5"]);
                    // File.Create creates or truncates the file, so an older copy at that path is
                    // overwritten.
                    m_downloadFile = File.Create(download.clientFile);
                }
                else
                {
                    // Any answer that is not CharString is taken as a chunk and appended in
                    // arrival order.
                    byte[] chunk = frame.GetAsArray();
                    m_downloadFile.Write(chunk, 0, chunk.Length);
                    download.receivedBytes += chunk.Length;
                }

                // Completion is also checked after the header, so a size of 0 ends at once with an
                // empty file. For a size of 1000 sent as 400, 400 and 200 bytes, progress is
                // reported at 40 and 80 percent, and the third chunk completes it.
                if (download.receivedBytes >= download.serverBytes)
                {
                    close_download();
                    // The file is closed before it is reread and hashed. The lowercase hex digest
                    // is compared with the server's without regard to case.
                    download.clientMd5File = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(download.clientFile)));
                    if (download.clientMd5File.Equals(download.serverMd5File, StringComparison.OrdinalIgnoreCase))
                    {
                        end_download(download, TcpClient.EState.Success, string.Empty);
                    }
                    else
                    {
                        end_download(download, TcpClient.EState.Failed, "Configuration MD5 " + download.clientMd5File + " differs from the server's " + download.serverMd5File);
                    }
                }
                else
                {
                    on_download(download);
                }
            }
            catch (Exception e)
            {
                // Any exception closes the file and ends the download as Failed, with the
                // exception message as the info.
                close_download();
                end_download(download, TcpClient.EState.Failed, e.Message);
            }
        }

        /// <summary>
        /// Setting isEnd also makes process_download ignore later answers; one last snapshot is
        /// then reported.
        /// </summary>
        private void end_download(DownloadConfiguration download, TcpClient.EState eError, string strInfo)
        {
            download.isEnd = true;
            download.error = eError;
            download.errorInfo = strInfo;
            on_download(download);
        }

        private void close_download()
        {
            if (m_downloadFile != null)
            {
                m_downloadFile.Close();
                m_downloadFile = null;
            }
        }

        private void on_download(DownloadConfiguration download)
        {
            // A snapshot, so the queue and the callback see this moment's values while the network
            // thread keeps updating the original.
            IDownloadConfiguration copy = download.Clone();
            enqueue(new EveEventDownloadConfiguration(copy));
            post(() => { if (onDonwloadConfigurationCallback != null) onDonwloadConfigurationCallback(this, copy); });
        }

        private void on_completed(TcpClient.EState eState, string strInfo)
        {
            enqueue(new EveEventCompleted(eState, strInfo));
            post(() => { if (onCompletedCallback != null) onCompletedCallback(this, eState, strInfo); });
        }

        private void on_error(TcpClient.EState eState, string strInfo)
        {
            enqueue(new EveEventError(m_command.eType, eState, strInfo));
            // eState and strInfo are captured now; eType is read from m_command when the action
            // runs.
            post(() => { if (onErrorCallback != null) onErrorCallback(this, m_command.eType, eState, strInfo); });
        }

        private void enqueue(IEveEvent ev)
        {
            if (m_queueEvents != null)
            {
                lock (m_queueEvents)
                {
                    m_queueEvents.Enqueue(ev);
                }
            }
        }

        private void post(Action action)
        {
            // Read once. Without a context the action runs synchronously on the network thread,
            // and no further frame is read until it returns.
            SynchronizationContext context = m_context;
            if (context != null)
            {
                context.Post(_ => run(action), null);
            }
            else
            {
                run(action);
            }
        }

        private static void run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // A throwing callback is written to the console and swallowed, so it cannot end
                // the network thread.
                Console.WriteLine(e);
            }
        }
        #endregion
    }
}
