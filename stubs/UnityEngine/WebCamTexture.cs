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
            // Unity's rows go from the bottom up
            _frame = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    _frame[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
        }

        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public Color32[] GetPixels32() { return _frame != null && _frame.Length == width * height ? (Color32[])_frame.Clone() : new Color32[width * height]; }
    }
}
