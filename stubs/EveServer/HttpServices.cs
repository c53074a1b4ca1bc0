// Stand-in for the house's web side, beside the home server on 127.0.0.1 (`--http-port`, 18080
// by default): an IP camera and the push-notification vendor's registration service.
//   GET /camera.mjpg    the camera's motion JPEG (multipart/x-mixed-replace, 5 frames a second)
//   GET /camera.jpg     the camera's snapshot: the next frame at each request
//   GET /services/...   a push registration (updaterequest.php, clientrequest.php): logged, answered OK
// The frames are the JPEG files of the camera/ folder beside it, in name order.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EveServer
{
    public class HttpServices
    {
        private const int FRAME_MS = 200;

        private int m_port;
        private byte[][] m_frames;
        private int m_next = 0;
        private TcpListener m_listener = null;
        private volatile bool m_running = false;

        public HttpServices(int port = 18080, string cameraFolder = null)
        {
            m_port = port;
            string folder = cameraFolder ?? Path.Combine(AppContext.BaseDirectory, "camera");
            string[] files = Directory.GetFiles(folder, "*.jpg");
            Array.Sort(files, StringComparer.Ordinal);
            m_frames = Array.ConvertAll(files, File.ReadAllBytes);
        }

        public int port { get { return m_port; } }

        public void Start()
        {
            m_listener = new TcpListener(IPAddress.Loopback, m_port);
            m_listener.Start();
            m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_running = true;
            new Thread(thread_accept) { IsBackground = true }.Start();
            log("listening on 127.0.0.1:" + m_port + ", camera of " + m_frames.Length + " frames");
        }

        public void Stop()
        {
            m_running = false;
            m_listener.Stop();
        }

        private void thread_accept()
        {
            while (m_running)
            {
                try
                {
                    System.Net.Sockets.TcpClient client = m_listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
                catch (SocketException)
                {
                }
            }
        }

        private void serve(System.Net.Sockets.TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string path = request.Length > 1 ? request[1] : string.Empty;
                    log("GET " + path);

                    if (path.StartsWith("/camera.mjpg"))
                    {
                        write(stream, "HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=frame\r\n\r\n");
                        while (m_running)
                        {
                            byte[] frame = next_frame();
                            write(stream, "--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + frame.Length + "\r\n\r\n");
                            stream.Write(frame, 0, frame.Length);
                            write(stream, "\r\n");
                            Thread.Sleep(FRAME_MS);
                        }
                    }
                    else if (path.StartsWith("/camera.jpg"))
                    {
                        answer(stream, "image/jpeg", next_frame());
                    }
                    else if (path.StartsWith("/services/"))
                    {
                        answer(stream, "text/plain", Encoding.ASCII.GetBytes("OK"));
                    }
                    else
                    {
                        write(stream, "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\n\r\n");
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        private byte[] next_frame()
        {
            return m_frames[(Interlocked.Increment(ref m_next) - 1) % m_frames.Length];
        }

        private static void answer(Stream stream, string type, byte[] body)
        {
            write(stream, "HTTP/1.0 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\n\r\n");
            stream.Write(body, 0, body.Length);
        }

        private static void write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void log(string text)
        {
            System.Console.WriteLine("[EveServer http] " + text);
        }
    }
}
