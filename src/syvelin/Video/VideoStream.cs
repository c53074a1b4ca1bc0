/*
 * Each Start runs one background thread that repeats connect, GET, read, close and wait. open
 * speaks HTTP/1.0 over a raw Socket and returns the body stream; the subclass's read parses frames
 * with the shared read_line, read_headers and read_bytes helpers and passes each one to enqueue.
 * The threads meet at the locked frame queue and at m_socket, which close shuts from either side
 * to break a blocked read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace syvelin.Video
{
    //////////////////////////////////////////////////
    // class VideoStream : what MjpegStream and ImageStream share. A network thread asks an
    // http:// source for its JPEG frames (user:password@ in the address goes as Basic
    // authorization) and queues them; the main thread takes them with DequeueFrame and gives
    // them to its texture. Errors are posted to the SynchronizationContext current at Start
    // (run on the network thread when there is none); after an error or the end of a
    // response the thread asks again, until Stop.
    public abstract class VideoStream
    {
        /// <summary>
        /// With 6 frames enqueued between two DequeueFrame calls, the first 2 are dropped.
        /// </summary>
        private const int MAX_FRAMES = 4;

        private string m_source = string.Empty;
        private AddressFamily m_addressFamily = AddressFamily.InterNetwork;
        private Queue<byte[]> m_frames = new Queue<byte[]>();
        private SynchronizationContext m_context = null;
        private ManualResetEvent m_exit = null;
        private Thread m_thread = null;
        private Socket m_socket = null;
        private object m_socketLock = new object();
        private int m_interval;

        protected VideoStream(int interval)
        {
            m_interval = interval;
        }

        public string source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        public void Start(AddressFamily addressFamily)
        {
            Stop();
            m_addressFamily = addressFamily;
            m_context = SynchronizationContext.Current;
            m_exit = new ManualResetEvent(false);
            m_thread = new Thread(thread_run);
            m_thread.IsBackground = true;
            m_thread.Name = GetType().Name + " " + m_source;
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_exit != null)
            {
                // Signalled before close, so the exception that the close causes in the thread is
                // not reported as an error.
                m_exit.Set();
            }
            close();
            // Joining is skipped when Stop runs on the stream's own thread, for example from an
            // error callback raised there with no SynchronizationContext, because a thread cannot
            // wait for itself.
            if (m_thread != null && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
            m_thread = null;
        }

        public byte[] DequeueFrame()
        {
            lock (m_frames)
            {
                return m_frames.Count > 0 ? m_frames.Dequeue() : null;
            }
        }

        public void DeleteAllFrames()
        {
            lock (m_frames)
            {
                m_frames.Clear();
            }
        }

        // reads the frames of one response body
        protected abstract void read(Stream stream, string contentType, int contentLength);

        protected abstract void raise_error(object info);

        // the oldest frame goes when the main thread falls behind
        protected void enqueue(byte[] frame)
        {
            lock (m_frames)
            {
                m_frames.Enqueue(frame);
                while (m_frames.Count > MAX_FRAMES)
                {
                    m_frames.Dequeue();
                }
            }
        }

        protected bool exiting
        {
            // A non-blocking check that read loops test between frames, so Stop ends them.
            get { return m_exit.WaitOne(0); }
        }

        private void thread_run()
        {
            // Held locally so this thread keeps watching its own event even after a later Start
            // replaces m_exit.
            ManualResetEvent exit = m_exit;
            while (!exit.WaitOne(0))
            {
                try
                {
                    string contentType;
                    int contentLength;
                    Stream stream = open(out contentType, out contentLength);
                    read(stream, contentType, contentLength);
                }
                catch (Exception e)
                {
                    if (!exit.WaitOne(0))
                    {
                        string info = m_source + ": " + e.Message;
                        SynchronizationContext context = m_context;
                        if (context != null)
                        {
                            // info is built here as a string, so the callback gets the address as
                            // it was when the error happened.
                            context.Post(_ => raise_error(info), null);
                        }
                        else
                        {
                            raise_error(info);
                        }
                    }
                }
                // Also reached after a read that returned normally, such as at the closing
                // boundary, so a finished response leads to a reconnect too.
                close();
                // Waiting on the event rather than sleeping lets Stop cut the pause short.
                exit.WaitOne(m_interval);
            }
        }

        // connects, sends the GET and reads the response's headers
        private Stream open(out string contentType, out int contentLength)
        {
            // Parsed again at each connection, so a new source takes effect at the next reconnect
            // without a restart.
            Uri uri = new Uri(m_source);
            if (uri.Scheme != Uri.UriSchemeHttp)
            {
                throw new NotSupportedException("not an http address");
            }
            Socket socket = new Socket(m_addressFamily, SocketType.Stream, ProtocolType.Tcp);
            lock (m_socketLock)
            {
                // Published under the lock before Connect, so close from Stop can reach the socket
                // from here on.
                m_socket = socket;
            }
            socket.Connect(uri.Host, uri.Port);
            Stream stream = new BufferedStream(new NetworkStream(socket, false));

            StringBuilder request = new StringBuilder();
            // HTTP/1.0 rules out keep-alive and chunked replies, so the body is raw bytes up to
            // its length or the close.
            request.Append("GET ").Append(uri.PathAndQuery).Append(" HTTP/1.0\r\n");
            request.Append("Host: ").Append(uri.Authority).Append("\r\n");
            if (!string.IsNullOrEmpty(uri.UserInfo))
            {
                string auth = Uri.UnescapeDataString(uri.UserInfo);
                request.Append("Authorization: Basic ").Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(auth))).Append("\r\n");
            }
            request.Append("\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(request.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();

            string status = read_line(stream);
            string[] words = status.Split(' ');
            // Only 200 passes. From HTTP/1.0 401 Unauthorized, words[1] is 401 and the attempt
            // throws, as it does for redirects.
            if (words.Length < 2 || words[1] != "200")
            {
                throw new IOException("answer " + status);
            }
            return read_headers(stream, out contentType, out contentLength);
        }

        // the headers up to the empty line; Content-Length is -1 when there is none
        protected static Stream read_headers(Stream stream, out string contentType, out int contentLength)
        {
            contentType = string.Empty;
            contentLength = -1;
            string line;
            // Ends at the first empty line; lines without a colon are skipped, and header names
            // match case-insensitively.
            while ((line = read_line(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string name = line.Substring(0, colon).Trim().ToLowerInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (name == "content-type")
                {
                    contentType = value;
                }
                else if (name == "content-length")
                {
                    // A value that fails to parse leaves 0, not -1, because TryParse sets its out
                    // argument to 0 on failure.
                    int.TryParse(value, out contentLength);
                }
            }
            return stream;
        }

        protected static string read_line(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            // Reads one byte at a time so nothing past the newline is consumed. Carriage returns
            // are dropped, so both CRLF and LF end a line.
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    throw new EndOfStreamException("the source closed");
                }
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        protected static byte[] read_bytes(Stream stream, int count)
        {
            byte[] data = new byte[count];
            // ReadExactly throws EndOfStreamException if the source closes before count bytes
            // arrive.
            stream.ReadExactly(data, 0, count);
            return data;
        }

        private void close()
        {
            lock (m_socketLock)
            {
                if (m_socket != null)
                {
                    m_socket.Close();
                    m_socket = null;
                }
            }
        }
    }
}
