/*
 * Treats each response body as one frame. The base thread calls read once per response and the
 * whole body is queued; the thread then waits REFRESH_MS before asking again, so at most about two
 * snapshots a second arrive.
 */
using System.IO;

namespace syvelin.Video
{
    public interface IImageStream
    {
        string source { get; }
    }

    //////////////////////////////////////////////////
    // class ImageStream : a camera's JPEG snapshot, fetched again every refresh.
    public class ImageStream : VideoStream, IImageStream
    {
        private const int REFRESH_MS = 500;

        public delegate void PtrOnErrorCallback(IImageStream sender, object info);

        public PtrOnErrorCallback onErrorCallback;

        public ImageStream() : base(REFRESH_MS)
        {
        }

        protected override void read(Stream stream, string contentType, int contentLength)
        {
            if (contentLength >= 0)
            {
                enqueue(read_bytes(stream, contentLength));
                return;
            }
            // Without a Content-Length, the body runs until the server closes the connection.
            MemoryStream image = new MemoryStream();
            stream.CopyTo(image);
            enqueue(image.ToArray());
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
