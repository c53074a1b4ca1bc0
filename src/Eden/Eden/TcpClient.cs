/*
 * Wraps one socket connection to the server and its login handshake. Open drops any earlier
 * connection, connects, sends the login as a JSON Request frame and waits for one answer frame
 * before it reports the state. Read and Send then use the same stream. Several threads may call
 * Send, since a lock serializes the writes, while one reader thread blocks in Read. Close from
 * another thread closes the socket, which makes a pending Read return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // class TcpClient : one logged-in connection to an Eden server
    public class TcpClient
    {
        /// <summary>
        /// Each state is a single bit, so TcpClientEve.isReady can test the Opened bit with a mask.
        /// A login answer of 32 reads as AuthenticationFailed.
        /// </summary>
        [Flags]
        public enum EState
        {
            None                    = 0,
            Success                 = 1 << 0,
            Opening                 = 1 << 1,
            Opened                  = 1 << 2,
            Closed                  = 1 << 3,
            Failed                  = 1 << 4,
            AuthenticationFailed    = 1 << 5,
            MaxClientsReached       = 1 << 6,
            ConnectionLost          = 1 << 7
        }

        public enum EType
        {
            UnKnown = 0,
            Command,
            Monitor
        }

        private EType m_eType = EType.UnKnown;
        /// <summary>
        /// Volatile because Open and Close write the state on the network thread while other
        /// threads read it through state.
        /// </summary>
        private volatile EState m_state = EState.Closed;
        private string m_host = string.Empty;
        private ushort m_port = 0;
        private string m_user = string.Empty;
        private string m_password = string.Empty;
        private string m_remoteAddress = string.Empty;
        private ushort m_remotePort = 0;
        private System.Net.Sockets.TcpClient m_socket = null;
        private Stream m_stream = null;
        /// <summary>
        /// Guards Send only, so two frames written from different threads never interleave on the
        /// stream.
        /// </summary>
        private object m_sendLock = new object();

        //////////////////////////////////////////////////
        // constructor
        public TcpClient(EType eType)
        {
            m_eType = eType;
        }

        //////////////////////////////////////////////////
        // properties
        public EType eType { get { return m_eType; } }
        public EState state { get { return m_state; } }
        public string host { get { return m_host; } }
        public ushort port { get { return m_port; } }
        public string user { get { return m_user; } }
        public string password { get { return m_password; } }
        public string remoteAddress { get { return m_remoteAddress; } }
        public ushort remotePort { get { return m_remotePort; } }

        //////////////////////////////////////////////////
        // methods

        // connects and logs in; returns the server's answer (Opened, AuthenticationFailed, MaxClientsReached) or Failed
        public EState Open(string strHost, ushort usPort, string strUser, string strPassword, AddressFamily addressFamily, out string strInfo)
        {
            // Drops any previous socket first, so calling Open on an open client starts a fresh
            // connection.
            Close();
            m_host = strHost;
            m_port = usPort;
            m_user = strUser;
            m_password = strPassword;
            m_state = EState.Opening;
            strInfo = string.Empty;

            try
            {
                m_socket = new System.Net.Sockets.TcpClient(addressFamily);
                // Nagle's algorithm is turned off so small request frames go out at once instead
                // of being batched.
                m_socket.NoDelay = true;
                m_socket.Connect(strHost, usPort);
                m_stream = m_socket.GetStream();

                // Records the numeric address and port actually connected to, since strHost may be
                // a name.
                IPEndPoint remote = m_socket.Client.RemoteEndPoint as IPEndPoint;
                m_remoteAddress = remote.Address.ToString();
                m_remotePort = (ushort)remote.Port;

                Dictionary<string, object> login = new Dictionary<string, object>();
                login["user"] = strUser;
                login["password"] = strPassword;
                Send(Frame.FromString((uint)ProtocolParameterID.EVE_LOGIN, EProtocolDataFrameScope.Request, fastJSON.JSON.ToJSON(login)));

                Frame answer = Frame.Read(m_stream);
                // A first frame for any other parameter, or no frame at all, counts as a failed
                // login.
                if (answer == null || answer.parameterID != (uint)ProtocolParameterID.EVE_LOGIN)
                {
                    strInfo = "No login answer from " + strHost + ":" + usPort;
                    Close(EState.Failed);
                }
                else
                {
                    // The server answers with an EState value as an Int. Opened keeps the
                    // connection. Anything else, for example 64 (MaxClientsReached), closes it and
                    // becomes the returned state.
                    EState eAnswer = (EState)answer.GetAsInt();
                    strInfo = eAnswer == EState.Opened ? "Connection OK" : eAnswer + " for user " + strUser;
                    if (eAnswer == EState.Opened)
                    {
                        m_state = EState.Opened;
                    }
                    else
                    {
                        Close(eAnswer);
                    }
                }
            }
            catch (Exception e)
            {
                // Connect and stream errors land here: the socket is closed and Failed is
                // returned, with the exception text in strInfo.
                strInfo = e.Message;
                Close(EState.Failed);
            }

            return m_state;
        }

        // blocks until a frame comes; null when the connection is closed
        public Frame Read()
        {
            // Copied to a local so that a Close on another thread, which nulls the field, cannot
            // cause a null dereference between the check and the read.
            Stream stream = m_stream;
            if (stream == null)
            {
                return null;
            }
            // An I/O or disposal error, as raised when the socket is closed under a blocked read,
            // is reported as null, the same signal as a closed connection.
            try
            {
                return Frame.Read(stream);
            }
            catch (IOException)
            {
                return null;
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        public void Send(Frame frame)
        {
            Stream stream = m_stream;
            if (stream == null)
            {
                // Throws rather than dropping the frame when Open has not succeeded or Close has
                // run.
                throw new syvelinException(EError.Failed, "Not connected");
            }

            // The frame is serialized outside the lock; only the write itself needs to be
            // exclusive.
            byte[] buffer = frame.ToBytes();
            lock (m_sendLock)
            {
                stream.Write(buffer, 0, buffer.Length);
            }
        }

        public void Close(EState eState = EState.Closed)
        {
            // The state is set before the socket is closed, so a reader woken by the close already
            // sees it. With no socket, the call only sets the state.
            m_state = eState;
            if (m_socket != null)
            {
                m_socket.Close();
            }
            m_socket = null;
            m_stream = null;
        }
    }
}
