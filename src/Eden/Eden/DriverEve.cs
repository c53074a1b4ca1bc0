/*
 * Wraps a TcpClientEve connection and an EdenLogicController, turning queued client events into
 * callbacks and keeping a local database file in step with the server. The host calls Start, then
 * calls UpdateQueueEvents repeatedly. Each dequeued event goes to a process_ method that updates
 * cached server data and fires the matching delegate. When a connection opens, QueryRefreshAll
 * requests server details, and the MD5 reply decides whether to report the existing file, download
 * a new one or signal a refresh. Every frame then goes to onFrameCallback and the logic
 * controller. Most methods catch exceptions and log them through Console.WriteLine instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using syvelin;
using syvelin.Storage.Data;
using fastJSON;
using UnityEngine;

namespace syvelin.Eden {
    public class DriverEve {
        public delegate void           PrtOnStartCallback(DriverEve sender);
        public delegate void           PrtOnPauseCallback(DriverEve sender);
        public delegate void           PrtOnResumeCallback(DriverEve sender);
        public delegate void           PrtOnStopCallback(DriverEve sender);
        public delegate void           PrtOnConnectedCallback(DriverEve sender, TcpClient.EState eState, object info);
        public delegate void           PrtOnErrorCallback(DriverEve sender, TcpClient.EType eType, TcpClient.EState eState, object info);
        public delegate void           PrtOnDonwloadingDbCallback(DriverEve sender, TcpClientEve.IDownloadConfiguration iDonwload);
        public delegate void           PrtOnDbReadyCallback(DriverEve sender, string strDbFile, string strUser);
        public delegate void           PrtOnRefreshCallback(DriverEve sender);
        public delegate void           PrtOnFrameCallback(DriverEve sender, IFrame iFrame);
        public delegate void           PtrOnReconnectCallback(DriverEve sender);

        /// <summary>
        /// Each on...Callback property stores one delegate in its field. A null value means that
        /// event is simply not reported, because every call site checks for null before invoking.
        /// </summary>
        private PrtOnStartCallback     m_onStartCallback;
        private PrtOnPauseCallback     m_onPauseCallback;
        private PrtOnResumeCallback    m_onResumeCallback;
        private PtrOnReconnectCallback m_onReconnectCallback;
        private PrtOnStopCallback      m_onStopCallback;
        private PrtOnConnectedCallback m_onConnectedCallback;
        private PrtOnErrorCallback     m_onErrorCallback;
        private PrtOnDonwloadingDbCallback m_onDonwloadingDbCallback;
        private PrtOnDbReadyCallback   m_onDbReadyCallback;
        private PrtOnRefreshCallback   m_onRefreshCallback;
        private PrtOnFrameCallback     m_onFrameCallback;
        private string                 m_strConnectionName      = string.Empty;
        private string                 m_urlResolveIP           = "http://www.jalrovex.com/info/eve.php";
        /// <summary>
        /// Filled from the serial response. It names the local database files and keys the saved
        /// MD5 record, so it has to be set before the MD5 response is handled.
        /// </summary>
        private string                 m_strServerSerial        = string.Empty;
        private string                 m_strServerVersion       = string.Empty;
        private string                 m_strServerTimeStamp     = string.Empty;
        /// <summary>
        /// m_strServerDbMd5 holds the server's last reported MD5. m_strClientDbMd5 holds the MD5
        /// sent with a download request, and it takes the server's value once the local file
        /// matches or a download finishes.
        /// </summary>
        private string                 m_strServerDbMd5         = string.Empty;
        private string                 m_strClientWorkingDirectory = string.Empty;
        private string                 m_strClientDbMd5         = string.Empty;
        private TcpClientEve           m_eve;
        private EdenLogicController    m_logic;
        /// <summary>
        /// False until the first database-ready report. While it is true, a matching MD5 reply
        /// fires onRefreshCallback instead of onDbReadyCallback. A download request or a new
        /// connection name clears it.
        /// </summary>
        private bool                   m_bNextIsARefresh;
        private EPriorityLevel         m_eClientLevel;
        private ushort                 m_usMaxMessagePerFrame   = 5;

        /// <summary>
        /// The logic controller is built on the same TcpClientEve, so both work on one connection.
        /// The two flags are passed straight through to TcpClientEve.
        /// </summary>
        public DriverEve(bool useQueueEvents = false, bool useRelations = true) {
            m_eve   = new TcpClientEve(useQueueEvents, useRelations);
            m_logic = new EdenLogicController(m_eve);
        }

        public PrtOnStartCallback      onStartCallback {
            get {
                return m_onStartCallback;
            }
            set {
                m_onStartCallback = value;
            }
        }

        public PrtOnPauseCallback      onPauseCallback {
            get {
                return m_onPauseCallback;
            }
            set {
                m_onPauseCallback = value;
            }
        }

        public PrtOnResumeCallback     onResumeCallback {
            get {
                return m_onResumeCallback;
            }
            set {
                m_onResumeCallback = value;
            }
        }

        public PtrOnReconnectCallback  onReconnectCallback {
            get {
                return m_onReconnectCallback;
            }
            set {
                m_onReconnectCallback = value;
            }
        }

        public PrtOnStopCallback       onStopCallback {
            get {
                return m_onStopCallback;
            }
            set {
                m_onStopCallback = value;
            }
        }

        public PrtOnConnectedCallback  onConnectedCallback {
            get {
                return m_onConnectedCallback;
            }
            set {
                m_onConnectedCallback = value;
            }
        }

        public PrtOnErrorCallback      onErrorCallback {
            get {
                return m_onErrorCallback;
            }
            set {
                m_onErrorCallback = value;
            }
        }

        public PrtOnDonwloadingDbCallback onDonwloadingDbCallback {
            get {
                return m_onDonwloadingDbCallback;
            }
            set {
                m_onDonwloadingDbCallback = value;
            }
        }

        public PrtOnDbReadyCallback    onDbReadyCallback {
            get {
                return m_onDbReadyCallback;
            }
            set {
                m_onDbReadyCallback = value;
            }
        }

        public PrtOnRefreshCallback    onRefreshCallback {
            get {
                return m_onRefreshCallback;
            }
            set {
                m_onRefreshCallback = value;
            }
        }

        public PrtOnFrameCallback      onFrameCallback {
            get {
                return m_onFrameCallback;
            }
            set {
                m_onFrameCallback = value;
            }
        }

        public IEveCommands            eve {
            get {
                return m_eve;
            }
        }

        public IEdenLogicController     logic {
            get {
                return m_logic;
            }
        }

        public ushort                  maxMessagePerFrame {
            get {
                return m_usMaxMessagePerFrame;
            }
            set {
                m_usMaxMessagePerFrame = value;
            }
        }

        public bool                    isReady {
            get {
                return m_eve.isReady;
            }
        }

        /// <summary>
        /// True when either the command client or the monitor client has the Opened bit set in its
        /// state flags, so one open channel is enough.
        /// </summary>
        public bool                    isConnected {
            get {
                return (m_eve.commandClient.state & TcpClient.EState.Opened) == TcpClient.EState.Opened || (m_eve.monitorClient.state & TcpClient.EState.Opened) == TcpClient.EState.Opened;
            }
        }

        public string                  urlResolveIP {
            get {
                return m_urlResolveIP;
            }
        }

        public string                  serial {
            get {
                return m_strServerSerial;
            }
        }

        public string                  version {
            get {
                return m_strServerVersion;
            }
        }

        public string                  address {
            get {
                return m_eve.commandClient.remoteAddress;
            }
        }

        public ushort                  port {
            get {
                return m_eve.commandClient.remotePort;
            }
        }

        public string                  user {
            get {
                return m_eve.commandClient.user;
            }
        }

        public string                  password {
            get {
                return m_eve.commandClient.password;
            }
        }

        public string                  connectionAddress {
            get {
                return m_eve.commandClient.host;
            }
        }

        public ushort                  connectionPort {
            get {
                return m_eve.commandClient.port;
            }
        }

        public string                  connectionName {
            get {
                return m_strConnectionName;
            }
            set {
                // Only a different name clears m_bNextIsARefresh, so the next matching MD5 reply
                // reports onDbReadyCallback again. Assigning the current name changes nothing.
                if (m_strConnectionName != value) {
                    m_strConnectionName = value;
                    m_bNextIsARefresh = false;
                }
            }
        }

        /// <summary>
        /// The protocol name is set outside the try block, so it changes even if starting fails.
        /// Stop runs first, which fires onStopCallback on every Start. m_strClientDbMd5 is reset to
        /// a fixed constant until an MD5 record or a download replaces it. onStartCallback fires
        /// only if m_eve.Start returns without throwing.
        /// </summary>
        public void                    Start(string strHost = "demo.jalrovex.com", ushort usPort = 18000, string strUserName = "demo", string strPassword = "demo") {
            EdenLogicProtocol.name = strUserName + "@everemote";

            try {
                Stop();
                // Database files live in this directory; db_path joins it with the server serial.
                m_strClientWorkingDirectory = Globals.DirectoryUserData;
                m_strClientDbMd5            = "00000000000000000000000000000000";

                m_eve.Start(strHost, usPort, strUserName, strPassword, AddressFamily.InterNetwork);

                if (m_onStartCallback != null) {
                    m_onStartCallback(this);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        public void                    Stop() {
            try {
                m_eve.Stop();

                if (m_onStopCallback != null) {
                    m_onStopCallback(this);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        public void                    Pause() {
            try {
                m_eve.Pause();

                if (m_onPauseCallback != null) {
                    m_onPauseCallback(this);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        public void                    Resume() {
            try {
                // Drops events still queued from before the pause, so UpdateQueueEvents will not
                // deliver them after resuming.
                m_eve.DeleteAllEvents();
                m_eve.Resume();

                if (m_onResumeCallback != null) {
                    m_onResumeCallback(this);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Handles at most maxMessagePerFrame events per call, and the rest wait for the next call.
        /// For example, with eight queued events and the default of 5, five are handled and three
        /// remain. The limit is checked after an event is handled, so a limit of 0 still handles
        /// one event. Events of an unknown type are skipped but still count toward the limit. A
        /// null from DequeueEvent ends the loop early.
        /// </summary>
        public void                    UpdateQueueEvents() {
            try {
                ushort _processed = 0;
                IEveEvent _eveEvent = m_eve.DequeueEvent();

                while (_eveEvent != null) {
                    switch (_eveEvent.eType) {
                        case EveEvent.EType.Frame: {
                            process_frame(_eveEvent.eventFrame.frame);
                            break;
                        }

                        case EveEvent.EType.Completed: {
                            process_connected(_eveEvent.eventCompleted.eState, _eveEvent.eventCompleted.data);
                            break;
                        }

                        case EveEvent.EType.DownloadConfiguration: {
                            process_download_db(_eveEvent.eventDownloadConfiguration.downloadData);
                            break;
                        }

                        case EveEvent.EType.Reconnect: {
                            process_reconnect();
                            break;
                        }

                        case EveEvent.EType.Error: {
                            process_error(_eveEvent.eventError);
                            break;
                        }

                        default: {
                            break;
                        }
                    }

                    _processed++;

                    if (_processed >= m_usMaxMessagePerFrame) {
                        break;
                    }

                    _eveEvent = m_eve.DequeueEvent();
                }
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Sends the five queries without waiting for replies. The answers arrive later as frames
        /// and are stored in process_frame. The serial is requested before the MD5, because the MD5
        /// handling reads the serial.
        /// </summary>
        public void                    QueryRefreshAll() {
            try {
                m_eve.QueryServerSerial();
                m_eve.QueryDbMd5();
                m_eve.QueryClientLevel();
                m_eve.QueryServerVersion();
                m_eve.QueryServerTimeStamp();
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }

        private void                   process_reconnect() {
            try {
                if (m_onReconnectCallback != null) {
                    m_onReconnectCallback(this);
                }
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }

        private void                   process_error(EveEventError eventError) {
            try {
                if (m_onErrorCallback != null) {
                    m_onErrorCallback(this, eventError.eClientType, eventError.eState, eventError.data);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        private void                   process_connected(TcpClient.EState eState, object info) {
            try {
                // Only an Opened state triggers the refresh queries. Every state, including
                // failures, is still forwarded to onConnectedCallback.
                if (eState == TcpClient.EState.Opened) {
                    QueryRefreshAll();
                }

                if (m_onConnectedCallback != null) {
                    m_onConnectedCallback(this, eState, info);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Updates cached server data for the parameter IDs handled below. It then passes every
        /// frame, handled or not, first to onFrameCallback and then to the logic controller. In
        /// most cases values are taken only from frames whose scope is Response.
        /// </summary>
        private void                   process_frame(IFrame iFrame) {
            try {
                switch (iFrame.parameterID) {
                    case 1010009: {
                        if (iFrame.scope == EProtocolDataFrameScope.Response) {
                            m_eClientLevel = (EPriorityLevel) iFrame.GetAsUChar();
                        }

                        break;
                    }

                    case 1010028: {
                        if (iFrame.scope == EProtocolDataFrameScope.Response) {
                            m_strServerVersion = iFrame.GetAsString();
                        }

                        break;
                    }

                    case 1010021: {
                        if (iFrame.scope == EProtocolDataFrameScope.Response) {
                            m_strServerTimeStamp = iFrame.GetAsString();
                        }

                        break;
                    }

                    case 1010017: {
                        if (iFrame.scope == EProtocolDataFrameScope.Response) {
                            m_strServerSerial = iFrame.GetAsString();
                        }

                        break;
                    }

                    // Compares the server MD5 with the record saved for this server serial. No
                    // record, or a different MD5 (compared without regard to case), starts a
                    // download. A match with the .eden file present reports the database as ready
                    // the first time and as a refresh afterwards. A match with the file missing
                    // resets the client MD5 and downloads again.
                    case 1010007: {
                        if (iFrame.scope == EProtocolDataFrameScope.Response) {
                            m_strServerDbMd5 = iFrame.GetAsString();

                            Setting.LocalDbMb5 _localDbMd5 = Setting.LoadLocalDbMd5(m_strServerSerial);
                            if (_localDbMd5 == null) {
                                query_download_db();
                                // This break leaves the switch, so the frame still reaches
                                // onFrameCallback and the logic controller below.
                                break;
                            }

                            // This saved MD5 is what query_download_db sends when the server MD5
                            // differs.
                            m_strClientDbMd5 = _localDbMd5.MD5;

                            if (!m_strServerDbMd5.Equals(_localDbMd5.MD5, StringComparison.OrdinalIgnoreCase)) {
                                query_download_db();
                            }
                            else {
                                if (db_file_exists()) {
                                    m_strClientDbMd5    = m_strServerDbMd5;

                                    if (!m_bNextIsARefresh) {
                                        if (m_onDbReadyCallback != null) {
                                            m_onDbReadyCallback(this, db_path(".eden"), m_eve.user);
                                        }

                                        m_bNextIsARefresh   = true;
                                    }
                                    else {
                                        if(m_onRefreshCallback != null) {
                                            m_onRefreshCallback(this);
                                        }
                                    }
                                }
                                else {
                                    m_strClientDbMd5    = "00000000000000000000000000000000";
                                    query_download_db();
                                }
                            }
                        }

                        break;
                    }

                    // Any frame with this ID, whatever its scope, triggers a fresh MD5 query, and
                    // its reply runs the comparison in the case above.
                    case 1010003: {
                        m_eve.QueryDbMd5();
                        break;
                    }

                    case 1010018: {
                        try {
                            // The payload is JSON with ready and id keys. When ready is 1 and id
                            // is non-zero, that parameter's value is queried. A missing key or a
                            // non-numeric value throws and is logged here, so the frame still
                            // reaches the callbacks below.
                            Dictionary<string, object> _frameAsDecoded = JSON.Parse(iFrame.GetAsString()) as Dictionary<string, object>;
                            if (_frameAsDecoded != null && int.Parse(_frameAsDecoded["ready"].ToString()) == 1) {
                                uint _qid = uint.Parse(_frameAsDecoded["id"].ToString());

                                if (_qid > 0) {
                                    m_eve.QueryParameterValue(_qid);
                                }
                            }

                            _frameAsDecoded = null;
                        }
                        catch (Exception e) {
                            Console.WriteLine(e);
                        }

                        break;
                    }

                    default: {
                        break;
                    }
                }

                if (m_onFrameCallback != null) {
                    m_onFrameCallback(this, iFrame);
                }

                m_logic.Parse(iFrame);
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Reports every download update to onDonwloadingDbCallback but acts only once isEnd is
        /// set. On success it replaces the .eden file with the downloaded .tmp file, saves the
        /// download's client MD5 under the current server serial, and fires onDbReadyCallback. On
        /// failure it only logs errorInfo. m_bNextIsARefresh is not set here, so the next matching
        /// MD5 reply fires onDbReadyCallback again.
        /// </summary>
        private void                   process_download_db(TcpClientEve.IDownloadConfiguration iDonwload) {
            try {
                if (m_onDonwloadingDbCallback != null) {
                    m_onDonwloadingDbCallback(this, iDonwload);
                }

                if (!iDonwload.isEnd) {
                    return;
                }

                if (iDonwload.error == TcpClient.EState.Success) {
                    string _strFileDb           = db_path(".eden");
                    string _strFileTmp          = db_path(".tmp");

                    if (Utility.FileExists(_strFileDb)) {
                        Utility.FileDelete(_strFileDb);
                    }

                    Utility.FileMove(_strFileTmp, _strFileDb);

                    Setting.SaveLocalDbMd5(
                        new Setting.LocalDbMb5() {
                            MD5 = iDonwload.clientMd5File,
                            SERVER = m_strServerSerial
                        }
                    );

                    m_strClientDbMd5    = m_strServerDbMd5;

                    if (m_onDbReadyCallback != null) {
                        m_onDbReadyCallback(this, _strFileDb, m_eve.user);
                    }
                }
                else {
                    Console.WriteLine(iDonwload.errorInfo);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Clears m_bNextIsARefresh, deletes any leftover .tmp file and asks the server for the
        /// database, sending the current client MD5. The data is written to the .tmp path, and
        /// process_download_db moves it into place when the download ends.
        /// </summary>
        private void                   query_download_db() {
            try {
                m_bNextIsARefresh = false;

                string _strLocalDownloadFileDb = db_path(".tmp");
                if (Utility.FileExists(_strLocalDownloadFileDb)) {
                    Utility.FileDelete(_strLocalDownloadFileDb);
                }

                m_eve.QueryDownloadConfiguration(_strLocalDownloadFileDb, m_strClientDbMd5);
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns false both when the file is absent and when db_path rejects the serial or the
        /// check throws.
        /// </summary>
        private bool                   db_file_exists() {
            bool _db = false;

            try {
                _db = Utility.FileExists(db_path(".eden"));
            }
            catch (Exception ex) {
                _db = false;
                Console.WriteLine(ex);
            }

            return _db;
        }

        /// <summary>
        /// Joins the working directory, the separator, the server serial and the extension. For
        /// example, serial ABC123 with .eden gives &lt;user data&gt;/ABC123.eden. A null serial
        /// counts as empty. The serial is rejected with ArgumentException if it contains invalid
        /// file name characters, if Path.GetFileName would strip a directory part from it, or if it
        /// is . or .., which keeps the result a single file name inside the working directory.
        /// </summary>
        private string                 db_path(string strExtension) {
            string _serial = m_strServerSerial ?? string.Empty;

            if (_serial.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || _serial != Path.GetFileName(_serial) || _serial == "." || _serial == "..") {
                throw new ArgumentException("Invalid server serial: " + _serial);
            }

            return m_strClientWorkingDirectory + Globals.DirectorySeparatorChar + _serial + strExtension;
        }
    }
}
