/*
 * Inside the syvelin namespace, calls to Console resolve to this class rather than System.Console.
 * Every message always goes to Unity's Debug.Log. Once ForwardTo has set a UDP target, each
 * message is also sent as a datagram. The socket and end point are static, so every caller in the
 * process forwards to the same target.
 */
using System;
using System.Net;
using System.Net.Sockets;
using fastJSON;
using UnityEngine;

namespace syvelin {
    public static class Console {
        private static string        m_udpHost = "127.0.0.1";
        private static ushort        m_udpPort = 10000;
        private static Socket        m_so;
        private static IPEndPoint    m_endPoint;

        public static string         udpHost {
            get {
                return m_udpHost;
            }
        }

        public static ushort         udpPort {
            get {
                return m_udpPort;
            }
        }

        /// <summary>
        /// A null or empty host closes any open socket and stops forwarding, although udpHost and
        /// udpPort keep their last values. Any other host closes the old socket and opens a new
        /// one. If the host is not a valid IP literal, the new socket is kept but the end point
        /// stays null, so WriteLine sends nothing.
        /// </summary>
        public static void           ForwardTo(string udpHost, ushort udpPort) {
            if (string.IsNullOrEmpty(udpHost)) {
                try {
                    if (m_so != null) {
                        m_so.Close();
                        m_so       = null;
                        m_endPoint = null;
                    }
                }
                catch (SocketException) {}
                catch (ObjectDisposedException) {}
                catch (Exception e) {
                    Debug.Log(e);
                }
            }
            else {
                try {
                    if (m_so != null) {
                        m_so.Close();
                        m_so       = null;
                        m_endPoint = null;
                    }

                    m_so        = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    m_endPoint  = new IPEndPoint(IPAddress.Parse(udpHost), udpPort);
                    m_udpHost   = udpHost;
                    m_udpPort   = udpPort;
                }
                catch (Exception e) {
                    Debug.Log(e);
                }
            }
        }

        /// <summary>
        /// Each call sends one datagram holding obj.ToString(), encoded with Globals.encoding. A
        /// send failure, or a null obj while forwarding, is caught and logged locally, and the
        /// message has already reached Debug.Log.
        /// </summary>
        public static void           WriteLine(object obj) {
            Debug.Log(obj);

            if (m_so != null && m_endPoint != null) {
                try {
                    m_so.SendTo(Globals.encoding.GetBytes(obj.ToString()), m_endPoint);
                }
                catch (Exception e) {
                    Debug.Log(e);
                }
            }
        }

        private static void          Write(object obj) {
            Debug.Log(obj);

            if (m_so != null && m_endPoint != null) {
                try {
                    m_so.SendTo(Globals.encoding.GetBytes(obj.ToString()), m_endPoint);
                }
                catch (Exception e) {
                    Debug.Log(e);
                }
            }
        }
    }
}
