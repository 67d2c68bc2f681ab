// Stand-in for UnityEngine (texture import/export): reads PNG/JPEG headers, decodes plain PNGs, writes PNGs.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class ImageCodec
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_crcTable;

        /// <summary>Width and height from a PNG's IHDR or a JPEG's SOF marker.</summary>
        internal static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null) return false;
            if (IsPng(data))
            {
                if (data.Length < 24 || data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
                width = (int)ReadBE32(data, 16);
                height = (int)ReadBE32(data, 20);
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 3 < data.Length)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    if (marker == 0xD9 || marker == 0xDA) return false; // end of image / scan data before any frame header
                    int len = (data[i + 2] << 8) | data[i + 3];
                    bool isSof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (isSof)
                    {
                        if (i + 8 >= data.Length) return false;
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>
        /// Pixels of an 8-bit, non-interlaced PNG (grey, RGB, palette, grey+alpha, RGBA), bottom row
        /// first; null for any other kind.
        /// </summary>
        internal static Color32[] TryDecodePng(byte[] data, int width, int height)
        {
            // Unity's texture loading also decodes JPEG, interlaced PNG and other bit depths. Here
            // every one of those gives null, and a JPEG's size is only read, by TryReadSize.
            if (!IsPng(data) || data.Length < 29) return null;
            int bitDepth = data[24], colorType = data[25], interlace = data[28];
            if (bitDepth != 8 || interlace != 0) return null;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBE32(data, pos);
                if (len < 0 || pos + 12 + len > data.Length) return null;
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "PLTE") palette = Slice(data, pos + 8, len);
                else if (type == "tRNS") trns = Slice(data, pos + 8, len);
                else if (type == "IDAT") idat.Write(data, pos + 8, len);
                else if (type == "IEND") break;
                pos += 12 + len;
            }
            if (colorType == 3 && palette == null) return null;

            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                    if (read < raw.Length) return null;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }

            var prev = new byte[stride];
            var cur = new byte[stride];
            var pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int off = row * (stride + 1);
                byte filter = raw[off];
                for (int i = 0; i < stride; i++)
                {
                    int x = raw[off + 1 + i];
                    int a = i >= channels ? cur[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    switch (filter)
                    {
                        case 0: break;
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                        default: return null;
                    }
                    cur[i] = (byte)x;
                }
                int y = height - 1 - row; // PNG rows run top-down; texture rows bottom-up
                for (int px = 0; px < width; px++)
                {
                    int p = px * channels;
                    Color32 col;
                    switch (colorType)
                    {
                        case 0: col = new Color32(cur[p], cur[p], cur[p], 255); break;
                        case 2: col = new Color32(cur[p], cur[p + 1], cur[p + 2], 255); break;
                        case 3:
                            int idx = cur[p];
                            if (idx * 3 + 2 >= palette.Length) return null;
                            byte alpha = trns != null && idx < trns.Length ? trns[idx] : (byte)255;
                            col = new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], alpha);
                            break;
                        case 4: col = new Color32(cur[p], cur[p], cur[p], cur[p + 1]); break;
                        default: col = new Color32(cur[p], cur[p + 1], cur[p + 2], cur[p + 3]); break;
                    }
                    pixels[y * width + px] = col;
                }
                var t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        /// <summary>An 8-bit RGBA PNG of the pixels (given bottom row first).</summary>
        internal static byte[] EncodePng(Color32[] pixels, int width, int height)
        {
            var output = new MemoryStream();
            output.Write(PngSignature, 0, PngSignature.Length);

            var ihdr = new byte[13];
            WriteBE32(ihdr, 0, (uint)width);
            WriteBE32(ihdr, 4, (uint)height);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 6;   // RGBA
            WriteChunk(output, "IHDR", ihdr);

            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                var row = new byte[width * 4 + 1];
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0; // no filter
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        int o = 1 + x * 4;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static bool IsPng(byte[] data)
        {
            if (data == null || data.Length < PngSignature.Length) return false;
            for (int i = 0; i < PngSignature.Length; i++) if (data[i] != PngSignature[i]) return false;
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        private static byte[] Slice(byte[] data, int start, int len)
        {
            var r = new byte[len];
            Array.Copy(data, start, r, 0, len);
            return r;
        }

        private static uint ReadBE32(byte[] d, int o)
        {
            return ((uint)d[o] << 24) | ((uint)d[o + 1] << 16) | ((uint)d[o + 2] << 8) | d[o + 3];
        }

        private static void WriteBE32(byte[] d, int o, uint v)
        {
            d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE32(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE32(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc32(byte[] d, int start, int len, uint crc)
        {
            if (s_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_crcTable = table;
            }
            for (int i = start; i < start + len; i++) crc = s_crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
