/*
 * Parses a multipart body inside VideoStream's thread. It takes the boundary from the Content-Type
 * and skips lines until a boundary line, then reads that part's headers and queues its body. It
 * returns on the closing boundary so the base thread reconnects after RETRY_MS, and it checks
 * exiting between parts so Stop ends it.
 */
using System.IO;

namespace syvelin.Video
{
    public interface IMjpegStream
    {
        string source { get; }
    }

    //////////////////////////////////////////////////
    // class MjpegStream : a camera's motion JPEG over HTTP (multipart/x-mixed-replace), read
    // frame by frame: each part's JPEG is queued as it arrives.
    public class MjpegStream : VideoStream, IMjpegStream
    {
        private const int RETRY_MS = 1000;

        public delegate void PtrOnErrorCallback(IMjpegStream sender, object info);

        public PtrOnErrorCallback onErrorCallback;

        public MjpegStream() : base(RETRY_MS)
        {
        }

        protected override void read(Stream stream, string contentType, int contentLength)
        {
            int at = contentType.IndexOf("boundary=");
            if (at < 0)
            {
                // Like any failure here, this is reported through raise_error and retried after
                // RETRY_MS.
                throw new IOException("not a multipart stream: " + contentType);
            }
            // Example: boundary=frame becomes --frame, while a boundary that already starts with
            // -- is kept as it is.
            string boundary = contentType.Substring(at + 9).Trim('"', ' ');
            if (!boundary.StartsWith("--"))
            {
                boundary = "--" + boundary;
            }
            while (!exiting)
            {
                string line = read_line(stream);
                if (line == boundary + "--")
                {
                    return;
                }
                if (line != boundary)
                {
                    continue;
                }
                string partType;
                int length;
                read_headers(stream, out partType, out length);
                // With a Content-Length, exactly that many bytes are read; without one, bytes are
                // read up to the JPEG end marker.
                enqueue(length >= 0 ? read_bytes(stream, length) : read_jpeg(stream));
            }
        }

        // a part without Content-Length ends with the JPEG's end marker
        private static byte[] read_jpeg(Stream stream)
        {
            MemoryStream jpeg = new MemoryStream();
            int last = -1, b;
            while ((b = stream.ReadByte()) >= 0)
            {
                jpeg.WriteByte((byte)b);
                // Ends at the first FF D9 pair, the JPEG end-of-image marker, which stays in the
                // frame.
                if (last == 0xFF && b == 0xD9)
                {
                    return jpeg.ToArray();
                }
                last = b;
            }
            throw new EndOfStreamException("the source closed");
        }

        protected override void raise_error(object info)
        {
            if (onErrorCallback != null)
            {
                onErrorCallback(this, info);
            }
        }
    }
}
