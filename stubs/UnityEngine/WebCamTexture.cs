// Stand-in for Unity's UnityEngine.WebCamTexture: there is no camera here; it keeps its
// settings and plays nothing.
namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public WebCamTexture(int requestedWidth, int requestedHeight)
        {
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public Color32[] GetPixels32() { return new Color32[width * height]; }
    }
}
