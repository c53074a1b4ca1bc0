// Part of the IoT web site stand-in: makes the picture of a QR code (a 24-bit BMP) that a run
// shows the camera stand-in (EVE_CAMERA), as a device's label would.
using System.IO;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace WebPages
{
    public static class QrImage
    {
        public static void Write(string text, string file)
        {
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = 240, Height = 240, Margin = 2 }
            };
            PixelData qr = writer.Write(text);
            int row = (qr.Width * 3 + 3) / 4 * 4;
            using (BinaryWriter bmp = new BinaryWriter(File.Create(file)))
            {
                bmp.Write((byte)'B');
                bmp.Write((byte)'M');
                bmp.Write(54 + row * qr.Height);
                bmp.Write(0);
                bmp.Write(54);
                bmp.Write(40);
                bmp.Write(qr.Width);
                bmp.Write(qr.Height);
                bmp.Write((short)1);
                bmp.Write((short)24);
                bmp.Write(new byte[24]);
                // rows from the bottom up, each pixel blue, green, red (the writer's pixels are BGRA)
                for (int y = qr.Height - 1; y >= 0; y--)
                {
                    byte[] line = new byte[row];
                    for (int x = 0; x < qr.Width; x++)
                        for (int c = 0; c < 3; c++)
                            line[x * 3 + c] = qr.Pixels[(y * qr.Width + x) * 4 + c];
                    bmp.Write(line);
                }
            }
        }
    }
}
