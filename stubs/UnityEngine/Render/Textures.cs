// Stand-in for UnityEngine (textures): Texture, Texture2D, RenderTexture, Graphics.
using System;

namespace UnityEngine
{
    /// <summary>A texture is its size and its pixels (row 0 at the bottom, as in Unity); nothing is drawn.</summary>
    public class Texture : Object
    {
        private int _width;
        private int _height;
        private Color32[] _pixels;

        // A blank 2x2 texture, for placeholders.
        public Texture()
        {
            Resize(2, 2);
        }

        public virtual int width => _width;
        public virtual int height => _height;
        public FilterMode filterMode { get; set; }

        internal void Resize(int w, int h)
        {
            _width = Math.Max(0, w);
            _height = Math.Max(0, h);
            _pixels = null;
        }

        // The pixel store, made on first use (all zero).
        internal Color32[] Pixels
        {
            get
            {
                if (_pixels == null || _pixels.Length != _width * _height) _pixels = new Color32[_width * _height];
                return _pixels;
            }
            set { _pixels = value; }
        }
    }

    public class Texture2D : Texture
    {
        private static Texture2D s_white;

        // A blank 2x2 texture, for placeholders and for LoadImage to fill.
        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        /// <summary>The bytes given to the last successful LoadImage (the encoded file), or null.</summary>
        public byte[] LoadedImageBytes { get; private set; }

        public static Texture2D whiteTexture
        {
            get
            {
                if (s_white == null)
                {
                    var t = new Texture2D(4, 4) { name = "UnityWhite" };
                    var px = t.Pixels;
                    for (int i = 0; i < px.Length; i++) px[i] = new Color32(255, 255, 255, 255);
                    s_white = t;
                }
                return s_white;
            }
        }

        /// <summary>
        /// Reads a PNG or JPEG: the size comes from its header (PNG IHDR, JPEG SOF), the bytes are
        /// kept, and a PNG's pixels are decoded (8-bit, non-interlaced). Other data: false, unchanged.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            if (!ImageCodec.TryReadSize(data, out w, out h)) return false;
            Resize(w, h);
            LoadedImageBytes = (byte[])data.Clone();
            Color32[] decoded = ImageCodec.TryDecodePng(data, w, h);
            if (decoded != null) Pixels = decoded;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.EncodePng(Pixels, width, height);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = ToColor32(color);
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return new Color(0f, 0f, 0f, 0f);
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return ToColor(Pixels[y * width + x]);
        }

        public Color[] GetPixels()
        {
            Color32[] px = Pixels;
            var result = new Color[px.Length];
            for (int i = 0; i < px.Length; i++) result[i] = ToColor(px[i]);
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < width * height)
                throw new ArgumentException("Texture2D.SetPixels: array size " + (colors == null ? 0 : colors.Length) + " is smaller than " + width + "x" + height);
            Color32[] px = Pixels;
            for (int i = 0; i < px.Length; i++) px[i] = ToColor32(colors[i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < width * height)
                throw new ArgumentException("Texture2D.SetPixels32: array size " + (colors == null ? 0 : colors.Length) + " is smaller than " + width + "x" + height);
            Color32[] px = Pixels;
            Array.Copy(colors, px, px.Length);
        }

        // Pixels live on the CPU side only, so there is nothing to upload.
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>Copies a rectangle of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            Color32[] dst = Pixels;
            int sx0 = (int)source.x, sy0 = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            for (int y = 0; y < sh; y++)
            {
                for (int x = 0; x < sw; x++)
                {
                    int dx = destX + x, dy = destY + y;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    int sx = sx0 + x, sy = sy0 + y;
                    Color32 c = default(Color32);
                    if (src != null && sx >= 0 && sy >= 0 && sx < src.width && sy < src.height)
                        c = src.Pixels[sy * src.width + sx];
                    dst[dy * width + dx] = c;
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            ReadPixels(source, destX, destY);
        }

        internal static Color32 ToColor32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        internal static Color ToColor(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            Resize(width, height);
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        // The render target that ReadPixels reads from (null = the screen).
        public static RenderTexture active { get; set; }
    }

    public static class Graphics
    {
        /// <summary>Copies source's pixels into dest, scaled to dest's size (nearest pixel); no shader runs.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null) return;
            Color32[] dst = dest.Pixels;
            int sw = source.width, sh = source.height, dw = dest.width, dh = dest.height;
            if (sw == 0 || sh == 0) return;
            Color32[] src = source.Pixels;
            for (int y = 0; y < dh; y++)
            {
                int sy = Math.Min(sh - 1, (int)((y + 0.5f) * sh / dh));
                for (int x = 0; x < dw; x++)
                {
                    int sx = Math.Min(sw - 1, (int)((x + 0.5f) * sw / dw));
                    dst[y * dw + x] = src[sy * sw + sx];
                }
            }
        }
    }
}
