/*
 * Runs one client session against a server over TCP and keeps a local copy of the server's
 * configuration database in step with it. Start resets the session and connects. When the
 * connection reports Opened, six identity queries go out, and the serial and database MD5 answers
 * decide, from the stored MD5 record and the local file, whether to download the database or parse
 * it into the scene graph straight away. Incoming frames update session fields, go through the
 * logic parser and are pushed into scene components keyed by decimal parameter id, while logic
 * acks and commands reach the nodes on their channel. Outgoing node changes go through
 * DispatchNodeValue, which encodes each node type for the wire. Instance methods forward caught
 * failures to the error callback with a connection state; the static helpers write them to the
 * console.
 */
using syvelin;
using syvelin.Storage.Data;
using syvelin.Logic.Parser.Eden;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // class EveClient
    public class EveClient : IEveClientController
    {
        /// <summary>
        /// Address family passed to the connection on each Start; isIpV6 reports the family the
        /// connection object holds rather than this field.
        /// </summary>
        private volatile AddressFamily m_addressFamily = AddressFamily.InterNetwork;

        /// <summary>
        /// Connection through which every command, query and state lookup in this class goes; the
        /// constructor's Init assigns a fresh connection, subscribes this class's handlers to it,
        /// and Term sets the field to null.
        /// </summary>
        private TcpClientEve m_eve = new TcpClientEve(isASubClient: false, bAutoReconnect:true);
        /// <summary>
        /// Scene graph rebuilt from the local database file in _onSceneReady and destroyed on Stop;
        /// the frame and logic-message handlers look up its nodes by decimal parameter id or
        /// channel reference.
        /// </summary>
        private SceneGraph m_sceneGraph = new SceneGraph();
        /// <summary>
        /// Logic layer bound to the connection in Init; it parses the frames the switch does not
        /// handle itself, sends channel messages, and raises the ack and command events that end in
        /// _onLogicMessage. It is null only after Term, which logicFramesCount and Term check.
        /// </summary>
        private EdenLogic m_logic = null;

        /// <summary>
        /// When false, no configuration download is started and the MD5 check does not move on to
        /// parsing the scene; Stop leaves this setting as it is.
        /// </summary>
        private bool m_syncDb = true;
        private ushort m_maxFramesPerUpdate = (ushort)5;

        private int m_currentIndexIP = 0;

        private string m_connectionName = "Connection Name";
        private bool m_autoResolveIp = true;
        private string m_hostAddress = string.Empty;
        private string m_userName = string.Empty;
        private string m_userPassword = string.Empty;
        private string m_localAddress = string.Empty;
        private string m_remoteAddress = string.Empty;
        private string m_licenseID = string.Empty;
        /// <summary>
        /// Names the local database files (serial plus extension inside the working directory); a
        /// new value triggers _onSerialServerChanged, and server_serial_path refuses a value that
        /// holds a directory part.
        /// </summary>
        private string m_serverSerial = string.Empty;
        private string m_serverVersion = string.Empty;
        private string m_serverTimeStamp = string.Empty;
        /// <summary>
        /// MD5 the server reports for its database; when empty, query_download_db asks for it again
        /// and aborts, and an answer equal to the stored value is forwarded only as a reconnect.
        /// </summary>
        private string m_serverDbMd5 = string.Empty;
        private EPriorityLevel m_clientPriority = EPriorityLevel.Level_UnKnown;
        /// <summary>
        /// MD5 of the local database copy, taken from the stored record or set to the server's MD5
        /// after a download; it is sent with each download request and is cleared when the record
        /// exists but the file is missing.
        /// </summary>
        private string m_clientDbMd5 = string.Empty;
        /// <summary>
        /// Folder holding the database files; Start fills it from the user data directory after its
        /// own reset, so paths built from it are meaningful only inside a started session.
        /// </summary>
        private string m_clientWorkingDirectory = string.Empty;

        /// <summary>
        /// Consumer callbacks, each invoked only when non-null; Stop does not reset them, so they
        /// stay attached across restarts.
        /// </summary>
        private PtrEveClientInfo m_onInfoCallback = null;
        private PtrEveClientInfo m_onErrorCallback = null;
        private PtrEveClientReconnect m_onReconnectCallback = null;
        private PtrEveClientSceneLoading m_onSceneLoadingCallback = null;
        private PtrEveClientScene m_onSceneReadyCallback = null;
        private PtrJalrovexCom m_onJalrovexComCallback = null;

        //////////////////////////////////////////////////
        // constructor / destructor
        public EveClient()
        {
            // Subscribes the connection and logic handlers before the instance is handed to any
            // caller, so no server event can arrive unobserved.
            this.Init();
        }

        //////////////////////////////////////////////////
        // properties
        public IEveCommands commands{
			// Returns the connection itself through its command interface, so commands sent this
			// way skip the ready checks the methods below make.
			get { return m_eve; }
		}
		public IEdenLogic logic{
			get { return m_logic; }
		}
		public SceneGraph.Scene scene{
			// Current scene of the graph; it is replaced when the database is parsed and destroyed
			// on Stop.
			get { return m_sceneGraph.scene; }
		}		
		
		public bool autoResolveIp{
			get { return m_autoResolveIp; }
			set { m_autoResolveIp = value; }
		}
		
		public bool syncDb{
			get { return m_syncDb; }
			set { m_syncDb = value; }
		}
		
		public ushort maxFramesPerUpdate{
			get { return m_maxFramesPerUpdate; }
		}
		
		public string connectionName{
			get { return m_connectionName; }
		}
		
		public string urlServer{
			get { return "http://www.vendor.example/info/eve.php"; }
		}

		/// <summary>
		/// Path of the .eden database for the current serial; it throws when the serial contains a
		/// directory part, exactly as server_serial_path does.
		/// </summary>
		public string localDb{
			get { return server_serial_path(".eden"); }
		}

        public string logicName
        {
            // Static protocol name that Start sets to the user name followed by "@everemote", so
            // it reflects the most recent Start of any instance.
            get { return EdenLogicProtocol.name; }
        }

        public int logicFramesCount
        {
            // Zero when the logic layer is absent, which is the case after Term.
            get { return m_logic != null ? m_logic.framesCount : 0; }
        }
		
		public string hostAddress{
			get { return m_hostAddress; }
		}
		
		public string userName{
			get { return m_userName; }
		}
		
		public string userPassword{
			get { return m_userPassword; }
		}
		
		public string localAddress{
			get { return m_localAddress; }
		}
		
		public string remoteAddress{
			get { return m_remoteAddress; }
		}
		
		public string currentAddress{
			// Read from the connection's command client rather than from the hostAddress stored by
			// Start.
			get { return m_eve.commandClient.host; }
		}
		
		public string licenseID{
			get { return m_licenseID; }
		}
		
		public bool isReady{
			get { return m_eve.isReady; }
		}
		
		public bool isIpV6{
			// Based on the connection's own address family, not on m_addressFamily.
			get { return m_eve.addressFamily == AddressFamily.InterNetworkV6; }
		}
		
		public string serverSerial{
			get { return m_serverSerial; }
		}
		
		public string serverVersion{
			get { return m_serverVersion; }
		}
		
		public string serverTimeStamp{
			get { return m_serverTimeStamp; }
		}
		
		public string serverDbMd5{
			get { return m_serverDbMd5; }
		}
		
		public string clientDbMd5{
			get { return m_clientDbMd5; }
		}
		
		public string clientWorkingDirectory{
			get { return m_clientWorkingDirectory; }
		}
		
		public EPriorityLevel clientPriority{
			get { return m_clientPriority; }
		}

        // callback
        public PtrEveClientInfo onInfoCallback
        {
            get { return m_onInfoCallback; }
            set { m_onInfoCallback = value; }
        }

        public PtrEveClientInfo onErrorCallback
        {
            get { return m_onErrorCallback; }
            set { m_onErrorCallback = value; }
        }

        public PtrEveClientReconnect onReconnectCallback
        {
            get { return m_onReconnectCallback; }
            set { m_onReconnectCallback = value; }
        }

        public PtrEveClientSceneLoading onSceneLoadingCallback
        {
            get { return m_onSceneLoadingCallback; }
            set { m_onSceneLoadingCallback = value; }
        }

        public PtrEveClientScene onSceneReadyCallback
        {
            get { return m_onSceneReadyCallback; }
            set { m_onSceneReadyCallback = value; }
        }

        public PtrJalrovexCom onJalrovexComCallback
        {
            get { return m_onJalrovexComCallback; }
            set { m_onJalrovexComCallback = value; }
        }

        //////////////////////////////////////////////////
        // methods
        public void GetJalrovexServerData(string strServerSerial)
        {
            try
            {
            }
            catch(Exception e)
            {
                // Errors are forwarded with the connection's current state, the pattern every
                // instance method here follows.
                _onError(m_eve.state, e.ToString());
            }
        }
        
        // OnSceneReadyCallback parameters : UID - Q
        public void QueryAllParametersValue()
        {
            try
            {
                // Only a ready connection is queried; otherwise the thrown exception is caught
                // below and its text goes to the error callback, so the caller learns of the
                // refusal only through that callback.
                if (isReady)
                {
                    SceneGraph.Scene scene = m_sceneGraph.scene;

                    foreach (KeyValuePair<string, List<SceneGraph.Base>> componentItem in scene.components)
                    {
                        uint uiKey = 0;
                        // Component keys are decimal parameter ids: key "1042" sends a query for
                        // 1042, a key that does not parse as uint is skipped, and the UUID info
                        // parameter is left out of the refresh.
                        if (uint.TryParse(componentItem.Key, out uiKey))
                        {
                            if (uiKey != (uint)ProtocolParameterID.EVE_INFOS_UUID)
                            {
                                m_eve.QueryParameterValue(uiKey);
                            }
                        }
                    }

                    // Logic components and week timers are refreshed by channel messages rather
                    // than parameter queries; QueryLogicParameter decides which of their types
                    // send anything.
                    foreach (KeyValuePair<string, List<SceneGraph.Base>> componentItem in scene.logicComponents)
                    {
                        for (int i=0; i < componentItem.Value.Count; i++)
                        {
                            query_logic_parameter(componentItem.Value[i]);
                        }
                    }

                    foreach (KeyValuePair<string, SceneGraph.Base> timer in scene.weekTimers)
                    {
                        query_logic_parameter(timer.Value);
                    }
                }
                else
                {
                    throw new syvelinException(EError.Failed,"System is not ready");
                }
            }
            catch(Exception e)
            {
                _onError(m_eve.state, e.ToString());
            
            }
        
        }

        // OnSceneReadyCallback parameters : UID - Q
        public void QueryParametesValue(List<string> aUid)
        {
            try
            {
                if (isReady)
                {
                    SceneGraph.Scene scene = m_sceneGraph.scene;

                    // Each id is looked up among logic components first, then week timers, and
                    // only then treated as a plain parameter id; an id "17" that keys a logic list
                    // sends logic messages for every node in that list, while "17" found nowhere
                    // sends a parameter query for 17.
                    for (int i=0; i < aUid.Count; i++)
                    {
                        if(scene.logicComponents.ContainsKey(aUid[i]))
                        {
                            List<SceneGraph.Base> logicList = scene.logicComponents[aUid[i]];
                            for (int j = 0; j < logicList.Count; j++)
                            {
                                query_logic_parameter(logicList[j]);
                            }
                        }
                        else if(scene.weekTimers.ContainsKey(aUid[i]))
                        {
                            query_logic_parameter(scene.weekTimers[aUid[i]]);
                        }
                        else
                        {
                            // A non-numeric id that matches no logic component or timer is dropped
                            // without an error.
                            UInt32 iUid = 0;
                            if (UInt32.TryParse(aUid[i], out iUid))
                            {
                                m_eve.QueryParameterValue(iUid);
                            }
                        }
                    }
                }
                else
                {
                    throw new syvelinException(EError.Failed, "System is not ready");
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        public void DispatchNodeValue(SceneGraph.Base oNode)
        {
            try
            {
                // Passes this session's logic layer so remote scenario nodes can send their
                // command; the static overload, which passes none, skips them.
                DispatchNodeValue(m_eve, m_logic, oNode);
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        public void DispatchTimer(SceneWeekTimer oTimer)
        {
            try
            {
                // Sends the timer as a "timer_set" message on its tid channel, with the timer's
                // text form as the arguments.
                DispatchTimer(m_logic, oTimer);
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        //////////////////////////////////////////////////
        #region interface
        public void Start(string strHost, UInt16 usPort, string strUserName, string strPassword, string strName="Connection Name")
        {
            try
            {
                // Stop tears down any previous connection, scene and session fields, so a second
                // Start begins a fresh session; the fields below are assigned after it because
                // Stop clears them.
                Stop();

                // The protocol name is set before connecting so the logic layer uses the new
                // user's name from the first message.
                EdenLogicProtocol.name = strUserName+"@everemote";
                // The working directory must be in place before any database path is built, which
                // first happens when the serial answer arrives.
                m_clientWorkingDirectory = Globals.DirectoryUserData;
                m_connectionName = strName;
                m_hostAddress = strHost;
                m_userName = strUserName;
                m_userPassword = strPassword;
                // The session continues in _onCompletedCallback once the connection reports
                // Opened; this call only starts the connection.
                m_eve.Start(m_hostAddress, usPort, m_userName, m_userPassword, m_addressFamily);
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        public void Stop()
        {
            try
            {
                // Stops the connection, destroys the scene and resets every session field;
                // callbacks, syncDb, autoResolveIp and the address family stay as they are.
                m_eve.Stop();
                m_sceneGraph.Destroy();
                init_members();
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }        
        }

        public void Pause(bool bPause)
        {
            try
            {
                // Pausing suspends the connection; resuming first discards the events the
                // connection considers no longer useful and then resumes it.
                _onPause(bPause);
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }


        public static void DispatchNodeValue(TcpClientEve eve, SceneGraph.Base node)
        {
            try
            {
                // Without a logic layer, remote scenario nodes send nothing; every other supported
                // node type is encoded onto the given connection.
                EveClient.DispatchNodeValue(eve, null, node);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }


        public void QueryLogicParameter(SceneGraph.Base oNode)
        {
            try
            {
                // query_logic_parameter already catches and reports through the error callback, so
                // this outer catch only writes to the console.
                query_logic_parameter(oNode);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

        }
        #endregion

        // private
        #region private
        ~EveClient()
        {
            try
            {
                // Term stops the session, drops pending connection events, clears and unsubscribes
                // the logic layer and nulls the references; a failure is only written to the
                // console.
                Term();
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Stop");
                Console.WriteLine(e);
            }
        }


        //////////////////////////////////////////////////
        private void Init()
        {            
            try
            {
                // A fresh auto-reconnecting connection; the handlers attached below carry every
                // server event into this class, so they are in place before Start can run.
                m_eve = new TcpClientEve(isASubClient:false, bAutoReconnect:true);
				m_eve.onCompletedCallback += _onCompletedCallback;
                m_eve.onErrorCallback += _onErrorCallback;
                m_eve.onFrameCallback += _onFrameCallback;
                m_eve.onDonwloadConfigurationCallback += _onDownloadConfigurationCallback;
                m_eve.onReconnectCallback += _onReconnectCallback;
                // The logic layer is built on this connection, and its ack and command events both
                // end in _onLogicMessage.
                m_logic = new EdenLogic(m_eve);
                m_logic.onAckCallback += _onLogicAckCallback;
                m_logic.onCommandCallback += _onLogicCommandCallback;
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        private void Term()
        {
            try
            {
                // Stop runs before the logic is cleared and the references are nulled, because it
                // still uses both the connection and the logic layer.
                Stop();
                m_eve.DeleteAllEvents();           
                if (m_logic!= null)
                {
                    m_logic.ClearAllParameters();
                    m_logic.ClearAllMessages();
                    m_logic.onAckCallback -= _onLogicAckCallback;
                    m_logic.onCommandCallback -= _onLogicCommandCallback;
                }
                m_logic = null;
                // After these assignments the connection, logic and scene are gone, so the
                // instance cannot be started again.
                m_eve = null;
                m_sceneGraph = null;
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        private void SendShellCommand(string cmd, string jsonArgs, bool bWantsReturn=false, string tag="", int msExpiringFrameTime=0)
        {
            try
            {
                // A shell message is sent only on a ready connection; the shell reference must be
                // numeric, since UInt32.Parse otherwise throws and the error callback receives the
                // exception text.
                if(isReady)
                {
                    m_logic.SendMessage(UInt32.Parse(m_sceneGraph.scene.shell.reference),cmd, jsonArgs, bWantsReturn, tag, msExpiringFrameTime);
                }
            }
            catch(Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }
        //////////////////////////////////////////////////

        ////////////////////////////////////////////////
        private string server_serial_path(string strExtension)
        {
            // GetFileName keeps only the last path segment, so a serial with a separator differs
            // from it and is refused: "abc/def" yields "def" and throws, while "S1" passes.
            if (System.IO.Path.GetFileName(m_serverSerial) != m_serverSerial)
            {
                throw new syvelinException(EError.Failed, "Invalid server serial");
            }
            // Example: serial "S1" with ".eden" gives the working directory, the separator
            // character, then "S1.eden"; ".tmp" gives the download target beside it.
            return m_clientWorkingDirectory + Globals.DirectorySeparatorChar + m_serverSerial + strExtension;
        }

        ////////////////////////////////////////////////
        private void init_members()
        {
            // Restores the defaults a new instance starts with for every session field.
            m_connectionName = "Connection Name";
            m_hostAddress = string.Empty;
            m_userName = string.Empty;
            m_userPassword = string.Empty;
            m_localAddress = string.Empty;
            m_remoteAddress = string.Empty;
            m_licenseID = string.Empty;
            m_serverSerial = string.Empty;
            m_serverVersion = string.Empty;
            m_serverTimeStamp = string.Empty;
            m_serverDbMd5 = string.Empty;
            m_clientPriority = EPriorityLevel.Level_UnKnown;
            m_clientDbMd5 = string.Empty;
            m_clientWorkingDirectory = string.Empty;
            // Pending logic messages and parameters belong to the closed session and are dropped
            // with it.
            if (m_logic != null)
            {
                m_logic.ClearAllMessages();
                m_logic.ClearAllParameters();
            }
        }

        //////////////////////////////////////////////////
        private void query_logic_parameter(SceneGraph.Base node)
        {
            try
            {
                // The static helper picks the messages by node type; failures here are reported
                // with the connection's state.
                QueryLogicParameter(m_logic, node);
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        //////////////////////////////////////////////////
        private void query_init_data()
        {
            try
            {
                // Answers arrive later as frames in _onFrameCallback, where the serial and DB MD5
                // answers drive the database check; the MD5 handling builds file paths from the
                // serial, which is queried first.
                if (isReady)
                {
                    m_eve.QueryServerSerial();
                    m_eve.QueryClientLevel();
                    m_eve.QueryServerTimeStamp();
                    m_eve.QueryDbMd5();
                    m_eve.QueryServerVersion();
                    m_eve.QueryServerLicenseID();
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }

        }

        //////////////////////////////////////////////////
        private void query_download_db()
        {
            try
            {
                // Without a server MD5 there is nothing to compare the download against, so the
                // MD5 is requested again and the throw ends this attempt; the error callback gets
                // its text, and the new MD5 answer restarts the check.
                if (string.IsNullOrEmpty(m_serverDbMd5))
                {
                    m_eve.QueryDbMd5();
                    throw new Exception("Server DB Md5 is null");
                }

                {
                    // The download goes to a .tmp file, removed first if left over from an earlier
                    // attempt, and it replaces the .eden file only when the download callback
                    // reports success.
                    string strClienDbTarget = server_serial_path(".tmp");
                    if (Utility.FileExists(strClienDbTarget))
                    {
                        Utility.FileDelete(strClienDbTarget);
                    }
                    m_eve.QueryDownloadConfiguration(strClienDbTarget, m_clientDbMd5);
                }

            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        //////////////////////////////////////////////////
        private bool db_exists()
        {
            bool bReturn = false;
            try
            {
                // A refused serial makes server_serial_path throw; that counts as no database and
                // is only written to the console.
                bReturn = Utility.FileExists(server_serial_path(".eden"));
            }
            catch (Exception e)
            {
                bReturn = false;
                Console.WriteLine(e);
            }
            return bReturn;
        }


        //////////////////////////////////////////////////
        //[call Back]


        private void _onCompletedCallback(TcpClientEve sender, TcpClient.EState eState, object info)
        {
            try
            {
                // Only Opened moves the session forward; every other completion state, including
                // the two listed separately, goes to the error callback with the info text. A null
                // info makes ToString throw, and the outer catch then reports that exception with
                // the connection's state.
                switch (eState)
                {
                    case TcpClient.EState.Opened:
                        _onInfo("Connection OK");
                        query_init_data();
                        break;
                    case TcpClient.EState.MaxClientsReached:
                    case TcpClient.EState.AuthenticationFailed:
                        _onError(eState, info.ToString());
                        break;
                    default:
                        _onError(eState, info.ToString());
                        break;
                }

            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }
		private void _onErrorCallback(TcpClientEve sender, TcpClient.EType eType, TcpClient.EState eState, object oInfo)
		{
		}
        private void _onFrameCallback(TcpClientEve sender, IFrame iFrame)
        {
            try
            {
                // Identity answers are recorded only from Response frames; frames of another scope
                // carrying these ids are ignored.
                switch (iFrame.parameterID)
                {
                    case (uint)ProtocolParameterID.EVE_CLIENT_KEY:
                        #region EVE_CLIENT_KEY
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            // The priority is the response read as one unsigned byte and cast to
                            // EPriorityLevel.
                            m_clientPriority = (EPriorityLevel)iFrame.GetAsUChar();
                        }
                        #endregion
                        break;
                    case (uint)ProtocolParameterID.EVE_SERVER_VERSION:
                        #region EVE_SERVER_VERSION
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            m_serverVersion = iFrame.GetAsString();
                        }
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_SERVER_TIMESTAMP:
                        #region EVE_SERVER_TIMESTAMP
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            m_serverTimeStamp = iFrame.GetAsString();
                        }
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_SERIAL:
                        #region EVE_SERIAL
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            string strServerSerial = iFrame.GetAsString();
                            // Only a different serial triggers the local database lookup; repeated
                            // equal answers change nothing.
                            if ( strServerSerial != m_serverSerial)
                            {
                                m_serverSerial = strServerSerial;
                                _onSerialServerChanged();
                            }
                        }
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_SERVER_LICENSE:
                        #region EVE_SERVER_LICENSE
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            m_licenseID = iFrame.GetAsString();
                        }
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_SERVER_DB_MD5:
                        #region EVE_SERVER_DB_MD5
                        if (iFrame.scope == EProtocolDataFrameScope.Response)
                        {
                            string strServerDbMd5 = iFrame.GetAsString();

                            // A new MD5 starts the database comparison; an unchanged one means the
                            // session already holds this database, so the consumer is only told of
                            // a reconnect.
                            if (strServerDbMd5 != m_serverDbMd5)
                            {
                                m_serverDbMd5 = strServerDbMd5;
                                _onServerDbMd5Changed();

                            }
                            else
                            {
                                _onReconnect();
                            }
                        }
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_USER_NEW:
                        #region EVE_USER_NEW
                        // A new-user notice asks for the DB MD5 again, so a changed database is
                        // fetched through the usual MD5 path.
                        m_eve.QueryDbMd5();
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.EVE_PARAMETER:
                        #region EVE_PARAMETER
                        // The payload is JSON text announcing that a parameter is ready;
                        // _onParameterReady decides whether to query it.
                        _onParameterReady(iFrame.GetAsString());
                        #endregion
                        break;

                    case (uint)ProtocolParameterID.PARAMETER_QUATUM:
                        #region PARAMETER_QUANTUM
                        _onQuantumFrame(iFrame);
                        #endregion
                        break;

                    default:
                        #region default
                        // Any other id goes to the logic parser first, then to each scene
                        // component registered under its decimal id; a failure while setting
                        // values is logged with a frame dump and does not reach the error
                        // callback.
                        m_logic.Parse(iFrame);

                        try
                        {
                            SceneGraph.Scene scene = m_sceneGraph.scene;
                            string skey = iFrame.parameterID.ToString();

                            if (scene.components.ContainsKey(skey) == true)
                            {
                                List<SceneGraph.Base> oSceneList = scene.components[skey];
                                for (int i=0; i < oSceneList.Count; i++)
                                {
                                    SceneGraph.Base oScene = oSceneList[i];
                                    oScene.SetValue(iFrame);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The dump is written after the exception so the offending frame's
                            // bytes can be inspected together with the error.
                            Console.WriteLine(e + "\n" + iFrame.Dump(32));
                        }

                        #endregion
                        break;
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }


        private void _onReconnectCallback(TcpClientEve sender)
        {
            
        }

		private void _onLogicAckCallback(IEdenLogicParser sender, IEdenLogicFrame source, UInt32 parameterID, int fid)
		{
            try
            {
                // Messages for parameter id 999999 are also echoed to the console before being
                // routed.
                if (parameterID == 999999u)
                {
                    Console.WriteLine("onLogicAckCallback:" + source);
                }
                // Acks are passed on with an empty sender command, with the command and arguments
                // taken from the source frame.
                _onLogicMessage(sender, source, string.Empty, parameterID, fid, source.command, source.args);
            }
            catch(syvelinException e)
            {
                // A syvelinException carrying Success is not logged; any other failure from the
                // node updates is written to the console.
                if(e.errorNumber != EError.Success)
                {
                    Console.WriteLine(e);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
		}
		
		private void _onLogicCommandCallback(IEdenLogicParser sender, IEdenLogicFrame source, string senderCommand, UInt32 parameterID, int mid, string strCommandType, Dictionary<string, object> jsonArgs)
		{
            try
            {
                if (parameterID == 999999u)
                {
                    Console.WriteLine("onLogicCommandCallback:" + source);
                }
                // Commands keep their own sender command, message id and command type.
                _onLogicMessage(sender, source, senderCommand, parameterID, mid, strCommandType, jsonArgs);
            }
            catch (syvelinException e)
            {
                if (e.errorNumber != EError.Success)
                {
                    Console.WriteLine(e);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }


        // the nodes a logic message answers: the logic components and week timers on its channel,
        // the shell, and the component the arguments name ("pid": a week timer as it applies to it)
        private void _onLogicMessage(IEdenLogicParser sender, IEdenLogicFrame source, string senderCommand, UInt32 parameterID, int mid, string strCommandType, Dictionary<string, object> jsonArgs)
        {
            // Nodes are updated in collection order: logic components, the week timer, the shell,
            // then the components named by pid. jsonArgs is read without a null check, so a null
            // dictionary throws to the caller's catch, which logs it.
            SceneGraph.Scene scene = m_sceneGraph.scene;
            string skey = parameterID.ToString();
            List<SceneGraph.Base> nodes = new List<SceneGraph.Base>();

            if (scene.logicComponents.ContainsKey(skey))
            {
                nodes.AddRange(scene.logicComponents[skey]);
            }
            if (scene.weekTimers.ContainsKey(skey))
            {
                nodes.Add(scene.weekTimers[skey]);
            }
            if (scene.shell.reference == skey)
            {
                nodes.Add(scene.shell);
            }
            // The pid value must match an existing component key exactly; otherwise no component
            // is added and only the channel nodes are updated.
            if (jsonArgs.ContainsKey("pid") && scene.components.ContainsKey(syvelinJson.GetValueAsString(jsonArgs["pid"])))
            {
                nodes.AddRange(scene.components[syvelinJson.GetValueAsString(jsonArgs["pid"])]);
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].SetValue(sender, source, senderCommand, parameterID, mid, strCommandType, jsonArgs);
            }
        }

        ////////////////////////////////////////////////////////////////////////
        private void _onPause(bool bPause)
        {
            try
            {
                // With a null connection, as after Term, pausing and resuming do nothing.
                if (m_eve != null)
                {
                    if (bPause == true)
                    {
                        m_eve.Pause();
                    }
                    else
                    {
                        // Before resuming, events the connection marks as no longer useful are
                        // dropped, so stale work from the paused period is not replayed.
                        m_eve.DeleteUnusefulEvents();
                        m_eve.Resume();
                    }
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        ////////////////////////////////////////////////////////////////////////
        private void _onQuantumFrame(IFrame frame)
        {
            try
            {
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        ////////////////////////////////////////////////////////////////////////
        private void _onParameterReady(string  data)
        { 
            try
            {
                /* extract Paramater id */
                {
                    // Only objects holding both "ready" and "id" are acted on: a ready state equal
                    // to EParameterReady.ready with id "42" queries parameter 42, while an id of 0
                    // or any other ready value is ignored. Text that does not parse as numbers
                    // throws and is reported through the error callback.
                    var json = syvelinJson.Parse(data);
                    if (json != null)
                    {
                        if(json.ContainsKey("ready") && json.ContainsKey("id"))
                        {
                            int prepared = int.Parse(syvelinJson.GetValueAsString(json["ready"]));

                            if ( prepared == (int)EParameterReady.ready)
                            {
                                UInt32 parameterID = UInt32.Parse(syvelinJson.GetValueAsString(json["id"]));
                                if (parameterID > 0)
                                {
                                    m_eve.QueryParameterValue(parameterID);
                                }

                            }
                        }

                        // The parsed object is cleared once read.
                        json.Clear();
                        json = null;
                    }
                
                }
            }
            catch(Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        private void _onSerialServerChanged()
        {
            try
            {
                GetJalrovexServerData(m_serverSerial);

                // The stored MD5 record for this serial decides the next step: with no record, the
                // database is fetched when syncing is on; with a record, its MD5 becomes the
                // client MD5 and waits for the server MD5 comparison.
                Storage.Data.Setting.LocalDbMb5 dbInfo = syvelin.Storage.Data.Setting.LoadLocalDbMd5(m_serverSerial);
                if (dbInfo == null)
                {
                    if (m_syncDb == true)
                    {
                        query_download_db();// we query Db
                    }
                }
                else
                {
                    // The client MD5 is overwritten only when it differs, so it always holds the
                    // stored value that the later comparison uses.
                    if (!m_clientDbMd5.Equals(dbInfo.MD5, StringComparison.CurrentCulture))
                    {
                        m_clientDbMd5 = dbInfo.MD5;
                    }
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }
        private void _onServerDbMd5Changed()
        {
            try
            {
                // Example: no record means download; stored "A" with server "B" means download;
                // stored "A" with server "A" and the .eden file present means parse the scene; the
                // same with the file missing clears the client MD5 and downloads. Each download
                // and the scene step run only with syncDb on.
                Storage.Data.Setting.LocalDbMb5 dbInfo = syvelin.Storage.Data.Setting.LoadLocalDbMd5(m_serverSerial);
                if (dbInfo == null)
                {
                    if (m_syncDb == true)
                    {
                        query_download_db();// we query Db
                    }
                }
                else
                {
                    if (!m_clientDbMd5.Equals(dbInfo.MD5, StringComparison.CurrentCulture))
                    {
                        m_clientDbMd5 = dbInfo.MD5;
                    }
                    // The server MD5 is compared with the stored record rather than with the file,
                    // so a record that matches is trusted once the file is found to exist.
                    if (!m_serverDbMd5.Equals(dbInfo.MD5, StringComparison.CurrentCulture))
                    {
                        if (m_syncDb == true)
                        {
                            query_download_db();// we query Db
                        }
                    }
                    else
                    {
                        if (!db_exists())
                        {
                            // Clearing the client MD5 sends the request as if no local copy
                            // existed, and makes the completion handler see a difference from the
                            // server MD5 so that it moves the file into place.
                            m_clientDbMd5 = string.Empty;
                            if (m_syncDb == true)
                            {
                                query_download_db();// we query Db
                            }
                        }
                        else
                        {
                            if (m_syncDb == true)
                            {
                                // Local database and server agree, so the scene is parsed without
                                // any download.
                                _onSceneReady();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }
        //////////////////////////////////////////////////
        //[Forward]
        private void _onInfo(string strInfo)
        {
            // Info messages carry the connection's current state.
            if (m_onInfoCallback != null)
            {
                m_onInfoCallback(this, m_eve.state, strInfo);
            }
        }

        private void _onError(TcpClient.EState eState, string strInfo)
        {
            // The caller chooses the state: most pass the connection's current state, and the
            // completion handler passes the one it received.
            if (m_onErrorCallback != null)
            {
                m_onErrorCallback(this, eState, strInfo);
            }
        }

        private void _onReconnect()
        {
            if (m_onReconnectCallback != null)
            {
                m_onReconnectCallback(this);
            }
        }

        //////////////////////////////////////////////////
        private void _onDownloadConfigurationCallback(TcpClientEve sender, TcpClientEve.IDownloadConfiguration iDonwload)
        {
            try
            {
                // Progress notices go to the scene-loading callback; only the final notice
                // completes the download.
                if (iDonwload.isEnd == true)
                {
                    if (iDonwload.error == TcpClient.EState.Success)
                    {
                        // When the client MD5 already equals the server MD5 the finished .tmp file
                        // is left where it is and nothing is reloaded; otherwise it replaces the
                        // .eden file.
                        if (!m_clientDbMd5.Equals(m_serverDbMd5, StringComparison.CurrentCulture))
                        {
                            string strLocalDest = server_serial_path(".eden");
                            if (Utility.FileExists(strLocalDest))
                            {
                                Utility.FileDelete(strLocalDest);
                            }

                            Utility.FileMove(server_serial_path(".tmp"), strLocalDest);
                            // The stored record keeps the MD5 the download reports for the file
                            // together with the serial; _onSerialServerChanged and
                            // _onServerDbMd5Changed read it in later sessions.
                            syvelin.Storage.Data.Setting.SaveLocalDbMd5(new syvelin.Storage.Data.Setting.LocalDbMb5() { MD5 = iDonwload.clientMd5File, SERVER = m_serverSerial });
                            // The client MD5 now matches the server, which later downloads and
                            // comparisons rely on.
                            m_clientDbMd5 = m_serverDbMd5;
                            _onDbChanged();
                        }
                    }
                    else
                    {
                        _onError(m_eve.state, iDonwload.errorInfo);
                    }
                }
                else
                {
                    if (m_onSceneLoadingCallback != null)
                    {
                        m_onSceneLoadingCallback(this, iDonwload);
                    }
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        private void _onDbChanged()
        {
            try
            {
                // Every database change leads straight to parsing the scene.
                _onSceneReady();
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }

        }

        private void _onSceneReady()
        {
            try
            {
                // Builds the scene from the .eden file for the current serial, using the user name
                // and the server version received earlier; a failure here skips channel
                // registration and the ready callback.
                m_sceneGraph.ParseFromDb(localDb, userName, serverVersion);


                uint channelID = 0;
                // Every logic component, week timer and the shell with a numeric reference is
                // registered with the logic layer as a channel: reference "305" adds channel 305,
                // and a non-numeric reference is skipped.
                foreach (KeyValuePair<string, List<SceneGraph.Base>> logicItem in m_sceneGraph.scene.logicComponents)
                {
                    for (int i=0; i < logicItem.Value.Count; i++)
                    {
                        string keyChannelID = logicItem.Value[i].reference;
                        /* add source message */
                        channelID = 0;
                        if (UInt32.TryParse(keyChannelID, out channelID))
                        {
                            m_logic.AddReference(channelID);
                        }
                    }
                }


                foreach (KeyValuePair<string, SceneGraph.Base> timer in m_sceneGraph.scene.weekTimers)
                {
                    channelID = 0;
                    if (UInt32.TryParse(timer.Value.reference, out channelID))
                    {
                        m_logic.AddReference(channelID);
                    }
                }

                channelID = 0;
                if (UInt32.TryParse(m_sceneGraph.scene.shell.reference, out channelID))
                {
                    m_logic.AddReference(channelID);
                }

                // Consumers hear that the scene is ready only after every channel is registered,
                // so logic messages that follow can reach their nodes.
                if (m_onSceneReadyCallback != null)
                {
                    m_onSceneReadyCallback(this);
                }
            }
            catch (Exception e)
            {
                _onError(m_eve.state, e.ToString());
            }
        }

        #endregion

        // static

        #region static
        internal static void QueryLogicParameter(EdenLogic logic, SceneGraph.Base node)
        {
            try
            {
                // Only remote scenarios and week timers are queried over logic channels; other
                // node types send nothing and raise no error.
                switch (node.eType)
                {

                    case SceneGraph.EType.RemoteScenario:
                        #region dispatch - remote scenario
                        SceneGraph.RemoteScenario oRemoteScenario = (node as SceneGraph.RemoteScenario);
                        uint uid = 0;
                        // A reference that is not numeric sends neither message.
                        if (uint.TryParse(oRemoteScenario.reference, out uid))
                        {
                            // on demande le value pour maj de l'UI.
                            logic.SendMessage(uid, "remotescenario_value_get", "{}", true);
                            
                            // on demande des infos complémentaires sur ce RemoteScenario. Pour l'instant on demande tout, a voir en fonction des besoins (temps d'éxécution entre autre)
                            logic.SendMessage(uid, "remotescenario_get", "{}", true);
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.WeekTimer:
                        #region timer
                        SceneGraph.WeekTimer oBackupWeekTimer = (node as SceneGraph.WeekTimer);
                        UInt32 iWeekTimerId = 0;
                        if (UInt32.TryParse(oBackupWeekTimer.reference, out iWeekTimerId))
                        {
                            // The week timer asks for all its entries with "timer_getall", without
                            // asking for a return.
                            logic.SendMessage(iWeekTimerId, "timer_getall", "{}");
                        }
                        #endregion
                        break;

                    default:
                        break;
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static void DispatchTimer(EdenLogic logic, SceneWeekTimer oTimer)
        {
            try
            {
                // tid is the channel; no ready check is made here, and a failure is only written
                // to the console.
                logic.SendMessage(oTimer.tid, "timer_set",oTimer.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        
        internal static void DispatchNodeValue(TcpClientEve eve, EdenLogic logic, SceneGraph.Base node)
        {
            try
            {
                // Set only for an unhandled type: a supported node whose reference is not numeric
                // is skipped silently, while an unknown type throws below and is logged.
                bool bError = false;
                switch (node.eType)
                {
                    case SceneGraph.EType.Info:
                        #region dispatch - info
                        {
                            SceneGraph.Info oNodeInfo = (node as SceneGraph.Info);
                            uint uid = 0;
                            if (uint.TryParse(oNodeInfo.reference, out uid))
                            {
                                // Info, date picker, week timer calendar, data tunnel, dynamic,
                                // timer editor, favorites and irrigation nodes are sent as
                                // strings; switch, pulse, lock, shutter, combo, scenario and
                                // seeker nodes as one byte; slider, tuner and thermostat nodes as
                                // floats; RGB light and color preset nodes as uint.
                                eve.SendParameterValueAsString(uid, oNodeInfo.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Switch:
                        #region dispatch - switch
                        {
                            SceneGraph.Switch oNodeSwitch = (node as SceneGraph.Switch);
                            uint uid = 0;
                            if (uint.TryParse(oNodeSwitch.reference, out uid))
                            {
                                // In C#'s default unchecked context the byte cast keeps only the
                                // low eight bits, so a value of 257 would go out as 1.
                                eve.SendParameterValueAsByte(uid, (byte)oNodeSwitch.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Pulse:
                        #region dispatch - pulse
                        {
                            SceneGraph.Pulse oNode = (node as SceneGraph.Pulse);
                            uint uid = 0;
                            if (uint.TryParse(oNode.reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, (byte)oNode.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Lock:
                        #region dispatch - lock
                        {
                            SceneGraph.Lock oNodeLock = (node as SceneGraph.Lock);
                            uint uid = 0;
                            if (uint.TryParse(oNodeLock.reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, (byte)oNodeLock.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Shutter:
                        #region dispatch - shutter
                        {
                            SceneGraph.Shutter oNodeShutter = (node as SceneGraph.Shutter);
                            uint uid = 0;
                            if (uint.TryParse(oNodeShutter.reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, (byte)oNodeShutter.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Combo:
                        #region dispatch - combo
                        {
                            SceneGraph.Combo oNodeCombo = (node as SceneGraph.Combo);
                            uint uid = 0;
                            if (uint.TryParse(oNodeCombo.reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, (byte)oNodeCombo.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Slider:
                        #region dispatch - slider
                        {
                            SceneGraph.Slider oNodeSlider = (node as SceneGraph.Slider);
                            uint uid = 0;
                            if (uint.TryParse(oNodeSlider.reference, out uid))
                            {
                                eve.SendParameterValueAsFloat(uid, oNodeSlider.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Tuner:
                        #region dispatch - tuner
                        {
                            SceneGraph.Tuner oNodeTuner = (node as SceneGraph.Tuner);
                            uint uid = 0;
                            if (uint.TryParse(oNodeTuner.reference, out uid))
                            {
                                eve.SendParameterValueAsFloat(uid, oNodeTuner.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Thermostat:
                        #region dispatch - thermostat
                        {
                            SceneGraph.Thermostat oNodeThermostat = (node as SceneGraph.Thermostat);
                            uint uid = 0;
                            if (uint.TryParse(oNodeThermostat.reference, out uid))
                            {
                                eve.SendParameterValueAsFloat(uid, oNodeThermostat.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.TimedThermostat:
                        #region dispatch - timed thermostat
                        {
                            SceneGraph.TimedThermostat oTimedThermostat = (node as SceneGraph.TimedThermostat);
                            uint uid = 0;
                            if (uint.TryParse(oTimedThermostat.reference, out uid))
                            {
                                // One leading byte holds the mode; Buffer.BlockCopy counts bytes,
                                // so exactly TEMPERATURE_SIZE bytes of temperatures are copied
                                // from offset 1 onward.
                                byte[] aValues = new byte[1 + SceneGraph.TimedThermostat.TEMPERATURE_SIZE]; // 1 pour le mode,  7x24x4 : (7 jours X 24 heures X  4 variations par heures)
                                aValues[0] = oTimedThermostat.mode;
                                Buffer.BlockCopy(oTimedThermostat.temperatures, 0, aValues, 1, SceneGraph.TimedThermostat.TEMPERATURE_SIZE);
                                eve.SendParameterValueAsArray(uid, aValues);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Scenario:
                        #region dispatch - scenario
                        {
                            SceneGraph.Scenario oNodeScenario = (node as SceneGraph.Scenario);
                            uint uid = 0;
                            if (uint.TryParse(oNodeScenario.reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, (byte)oNodeScenario.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.RGBLight:
                        #region dispatch - RGBLight
                        {
                            SceneGraph.RGBLight oNodeRGBLight = (node as SceneGraph.RGBLight);
                            uint uid = 0;
                            if (uint.TryParse(oNodeRGBLight.reference, out uid))
                            {
                                eve.SendParameterValueAsUint(uid, oNodeRGBLight.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.ColorPreset:
                        #region dispatch - ColorPreset
                        {
                            SceneGraph.ColorPreset oNodeColorPreset = (node as SceneGraph.ColorPreset);
                            uint uid = 0;
                            if (uint.TryParse(oNodeColorPreset.reference, out uid))
                            {
                                eve.SendParameterValueAsUint(uid, oNodeColorPreset.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Seeker:
                        #region dispatch - seeker
                        #region code
                        {
                            SceneGraph.Seeker oNodeSeeker = (node as SceneGraph.Seeker);
                            uint uid = 0;

                            string reference = string.Empty;
                            byte value = 0;
                            // The direction picks the sub-node and play maps to 1, stop to 0:
                            // NextStop sends 0 on the next node's reference. Any other value
                            // leaves the reference empty, the parse fails and nothing is sent.
                            switch (oNodeSeeker.value)
                            {
                                case SceneGraph.ESeekerValue.PrevPlay: reference = oNodeSeeker.prev.reference; value = 1; break;
                                case SceneGraph.ESeekerValue.PrevStop: reference = oNodeSeeker.prev.reference; value = 0; break;
                                case SceneGraph.ESeekerValue.NextPlay: reference = oNodeSeeker.next.reference; value = 1; break;
                                case SceneGraph.ESeekerValue.NextStop: reference = oNodeSeeker.next.reference; value = 0; break;
                                default: break;
                            }

                            if (uint.TryParse(reference, out uid))
                            {
                                eve.SendParameterValueAsByte(uid, value);
                            }
                        }
                        #endregion
                        #endregion
                        break;

                    case SceneGraph.EType.DatePicker:
                        #region dispatch - datepicker
                        {
                            SceneGraph.DatePicker oNodeDatePicker = (node as SceneGraph.DatePicker);
                            uint uid = 0;
                            if (uint.TryParse(oNodeDatePicker.reference, out uid))
                            {
                                // Day and month are padded to two digits and the year to four,
                                // separated by slashes: day 5 and month 3 start the text with
                                // "05/03/".
                                eve.SendParameterValueAsString(uid, oNodeDatePicker.value.Day.ToString("D2")+"/"+ oNodeDatePicker.value.Month.ToString("D2") + "/" + oNodeDatePicker.value.Year.ToString("D4"));
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.RemoteScenario:
                        #region dispatch - remote scenario
                        {
                            SceneGraph.RemoteScenario oNodeRemoteScenario = (node as SceneGraph.RemoteScenario);
                            // Only Stop, Play and StopAndSave send the node's logic command, and
                            // only when a logic layer was given; Recording and any other state
                            // send nothing.
                            switch (oNodeRemoteScenario.value)
                            {
                                case ESceneRecorderState.Stop:
                                case ESceneRecorderState.Play:
                                case ESceneRecorderState.StopAndSave:
                                    uint scenarioID = 0;
                                    if (uint.TryParse(oNodeRemoteScenario.reference, out scenarioID))
                                    {
                                        if (logic != null)
                                        {
                                            logic.SendMessage(scenarioID, oNodeRemoteScenario.logicCommand.command, oNodeRemoteScenario.logicCommand.args, oNodeRemoteScenario.logicCommand.wantsReturn);
                                        }
                                    }
                                    break;
                                case ESceneRecorderState.Recording:
                                    break;
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.WeekTimerCalendar:
                        #region dispatch - weektimercalendar

                        {
                            SceneGraph.WeekTimerCalendar oNodeTimerCalendar = (node as SceneGraph.WeekTimerCalendar);
                            uint uid = 0;
                            if (uint.TryParse(oNodeTimerCalendar.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oNodeTimerCalendar.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.LogicDataTunnel:
                        #region dispatch - LogicDataTunnel
                        {
                            SceneGraph.LogicDataTunnel oNodeLDT = (node as SceneGraph.LogicDataTunnel);
                            uint uid = 0;
                            if (uint.TryParse(oNodeLDT.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oNodeLDT.value);
                            }

                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Dynamic:
                        #region dispatch - Dynamic
                        {
                            SceneGraph.Dynamic oNodeLDT = (node as SceneGraph.Dynamic);
                            uint uid = 0;
                            if (uint.TryParse(oNodeLDT.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oNodeLDT.value);
                            }

                        }
                        #endregion
                        break;

                    case SceneGraph.EType.TimerEditor:
                        #region dispatch - TimerEditor
                        {
                            SceneGraph.TimerEditor oNodeLDT = (node as SceneGraph.TimerEditor);
                            uint uid = 0;
                            if (uint.TryParse(oNodeLDT.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oNodeLDT.value);
                            }

                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Dimmer:
                        #region dispatch - Dimmer
                        {
                            SceneGraph.Dimmer oNode = (node as SceneGraph.Dimmer);
                            // Only the part the user last changed is sent: the power byte when the
                            // last changer was a Switch, the intensity float when it was a Slider,
                            // each on its own sub-node reference.
                            uint uid = 0;

                            /* switch */
                            if (uint.TryParse(oNode.power.reference, out uid) && oNode.lastChanger is SceneGraph.Switch)
                            {
                                eve.SendParameterValueAsByte(uid, oNode.GetPowerValue());
                            }

                            /* slider */
                            uid = 0;
                            if (uint.TryParse(oNode.intensity.reference, out uid) && oNode.lastChanger is SceneGraph.Slider)
                            {
                                float value = oNode.GetIntensityValue();
                                eve.SendParameterValueAsFloat(uid, value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Favorites:
                        #region favorites
                        {
                            SceneGraph.Favorites oF = (node as SceneGraph.Favorites);
                            uint uid = 0;
                            if (uint.TryParse(oF.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oF.value);
                            }
                        }
                        #endregion
                        break;

                    case SceneGraph.EType.Irrigation:
                        #region irrigation
                        {
                            SceneGraph.Irrigation oI = (node as SceneGraph.Irrigation);
                            uint uid = 0;
                            if (uint.TryParse(oI.reference, out uid))
                            {
                                eve.SendParameterValueAsString(uid, oI.value);
                            }
                        }
                        #endregion
                        break;

                    default:
                        bError = true;
                        break;
                }

                if (bError)
                {
                    // The exception is caught just below and only written to the console, so
                    // callers see no failure for an unsupported type.
                    throw new syvelinException(EError.Failed, "Node " + node.eType + " not suppoerted!");
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

        }
        #endregion
    }
}
