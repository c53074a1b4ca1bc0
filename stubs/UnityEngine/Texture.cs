// Stand-in for Unity's UnityEngine.Texture, Texture2D and RenderTexture: nothing is drawn; a
// texture keeps its size, its pixels and the image bytes it was loaded from.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] _bytes;
        Color32[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
        }

        // keeps the bytes and decodes the PNG or JPEG into its pixels (bottom row first, as Unity keeps them)
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            _bytes = data;
            width = image.Width;
            height = image.Height;
            _pixels = Pixels(image);
            return true;
        }

        // a decoded image's pixels, bottom row first (the web camera's frames too)
        internal static Color32[] Pixels(ImageResult image)
        {
            Color32[] pixels = new Color32[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    pixels[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return pixels;
        }

        // the PNG bytes it was loaded from, or its pixels written as an RGBA PNG
        public byte[] EncodeToPNG()
        {
            // Hands back the bytes of a loaded PNG file exactly as they were read, while Unity
            // always encodes the texture's current pixels anew; SetPixels32 clears those bytes, so
            // edited pixels are encoded instead.
            if (_bytes != null && _bytes[0] == 0x89) return _bytes;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            put32(header, 0, width);
            put32(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            chunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = _pixels[y * width + x];
                        z.Write(new byte[] { c.r, c.g, c.b, c.a });
                    }
                }
            chunk(png, "IDAT", raw.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void put32(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

        static void chunk(Stream png, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            put32(buf, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            put32(buf, 8 + data.Length, (int)~crc);
            png.Write(buf);
        }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length)); _bytes = null; }
        /// <summary>
        /// Does nothing in this stub, whereas Unity uploads the changed pixels to the graphics
        /// card.
        /// </summary>
        public void Apply() { }

    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

    }
}
