// Stand-in for ZXing.Net's Unity binding: a BarcodeWriter that renders to Color32[] (the core library comes from NuGet).
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new Color32[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    // Always black on white; ZXing's renderer has settable Foreground and
                    // Background.
                    byte v = matrix[x, y] ? (byte)0 : (byte)255;
                    pixels[y * matrix.Width + x] = new Color32(v, v, v, 255);
                }
            }
            return pixels;
        }
    }
}
