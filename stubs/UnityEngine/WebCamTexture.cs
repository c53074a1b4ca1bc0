// Stand-in for Unity's UnityEngine.WebCamTexture: the camera films the image file named by the
// environment variable EVE_CAMERA (PNG, BMP, JPEG, ..., decoded with StbImageSharp), read when it
// starts playing; without one it gives blank frames of the requested size.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
        Color32[] _frame;

        public bool isPlaying { get; private set; }

        public WebCamTexture(int requestedWidth, int requestedHeight)
        {
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play()
        {
            isPlaying = true;
            string file = Environment.GetEnvironmentVariable("EVE_CAMERA");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            _frame = Texture2D.Pixels(image);
        }

        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public Color32[] GetPixels32() { return _frame != null && _frame.Length == width * height ? (Color32[])_frame.Clone() : new Color32[width * height]; }
    }
}
