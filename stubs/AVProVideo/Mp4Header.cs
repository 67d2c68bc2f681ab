// Stand-in helper shared by the AVPro Video and EasyMovieTexture stand-ins: opens an MP4 file or URL and reads its header (mvhd duration, tkhd size).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>What an MP4 header says: the movie duration and the size of its first visual track.</summary>
    internal sealed class Mp4Header
    {
        public double DurationMs;   // 0 when the header gives no duration
        public int Width, Height;

        const int Window = 64 * 1024;
        static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, UseCookies = false })
        { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Opens a local path (plain, file://, jar:file://) or an http(s) URL and reads its header.
        /// done(header, null) or done(null, error) runs on the main thread: at once for a local file,
        /// from the frame loop (Engine.Post) for a URL.
        /// </summary>
        public static void Open(string location, Action<Mp4Header, string> done)
        {
            string local = WebTransfer.LocalPath(location);
            if (local != null)
            {
                string error;
                var h = ReadFile(local, out error);
                done(h, error);
                return;
            }
            string lower = location == null ? "" : location.ToLowerInvariant();
            if (!lower.StartsWith("http://") && !lower.StartsWith("https://"))
            {
                done(null, "Unsupported location: " + location);
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                done(null, "Cannot resolve destination host");
                return;
            }
            Uri uri;
            try { uri = WebTransfer.MapHost(new Uri(location)); }
            catch (UriFormatException) { done(null, "Malformed URL: " + location); return; }

            Engine.BeginWork();
            Task.Run(() =>
            {
                Mp4Header h = null;
                string error = null;
                try { h = ReadUrl(uri, out error); }
                catch (Exception e) when (e is HttpRequestException || e is IOException || e is TaskCanceledException)
                {
                    error = "Failed to load " + location + ": " + e.Message;
                }
                finally
                {
                    Engine.Post(() => done(h, error));
                    Engine.EndWork();
                }
            });
        }

        static Mp4Header ReadFile(string path, out string error)
        {
            error = null;
            if (!File.Exists(path)) { error = "File not found: " + path; return null; }
            try
            {
                using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var h = Parse((offset, count) =>
                {
                    if (offset >= fs.Length) return Array.Empty<byte>();
                    fs.Position = offset;
                    var buf = new byte[(int)Math.Min(count, fs.Length - offset)];
                    int n = 0;
                    while (n < buf.Length) { int r = fs.Read(buf, n, buf.Length - n); if (r <= 0) break; n += r; }
                    return n == buf.Length ? buf : buf.AsSpan(0, n).ToArray();
                });
                if (h == null) error = "Not an MP4 file (no moov/mvhd): " + path;
                return h;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                error = "Couldn't open file " + path + ": " + e.Message;
                return null;
            }
        }

        /// <summary>
        /// Reads the first 64 KB (asking for a byte range); boxes past it are fetched with further
        /// range requests when the server honours ranges.
        /// </summary>
        static Mp4Header ReadUrl(Uri uri, out string error)
        {
            bool ranged;
            long total;
            byte[] win = Fetch(uri, 0, out ranged, out total, out error);
            if (win == null) return null;
            long winOffset = 0;
            bool complete = ranged ? total >= 0 && win.Length >= total
                                   : win.Length < Window || (total >= 0 && total <= win.Length);
            string fetchError = null;
            var h = Parse((offset, count) =>
            {
                long winEnd = winOffset + win.Length;
                if (offset >= winOffset && offset + count <= winEnd) return Slice(win, offset - winOffset, count);
                if (complete)
                {
                    if (offset < winOffset || offset >= winEnd) return Array.Empty<byte>();
                    return Slice(win, offset - winOffset, (int)(winEnd - offset));
                }
                if (!ranged) return null;
                bool r2; long t2; string e2;
                var next = Fetch(uri, offset, out r2, out t2, out e2);
                if (next == null) { fetchError = e2; return null; }
                win = next;
                winOffset = offset;
                complete = t2 >= 0 && offset + next.Length >= t2;
                return Slice(win, 0, Math.Min(count, win.Length));
            });
            // Data whose first bytes do not form MP4 boxes, such as an HLS playlist, stops here
            // with an error in this stub, whereas AVPro Video passes such URLs to the platform's
            // own player and can play HLS streams.
            if (h == null) error = fetchError ?? "No MP4 header found in " + uri;
            return h;
        }

        static byte[] Slice(byte[] b, long start, int count)
        {
            return b.AsSpan((int)start, Math.Min(count, b.Length - (int)start)).ToArray();
        }

        static byte[] Fetch(Uri uri, long offset, out bool ranged, out long total, out string error)
        {
            ranged = false; total = -1; error = null;
            using var msg = new HttpRequestMessage(HttpMethod.Get, uri);
            msg.Headers.Range = new RangeHeaderValue(offset, offset + Window - 1);
            using var resp = Client.Send(msg, HttpCompletionOption.ResponseHeadersRead);
            int code = (int)resp.StatusCode;
            if (code >= 400) { error = code + " " + resp.ReasonPhrase + " (" + uri + ")"; return null; }
            ranged = code == 206;
            if (!ranged && offset > 0) { error = "Server ignored the byte range"; return null; }
            if (ranged && resp.Content.Headers.ContentRange != null) total = resp.Content.Headers.ContentRange.Length ?? -1;
            else total = resp.Content.Headers.ContentLength ?? -1;
            using var s = resp.Content.ReadAsStream();
            var buf = new byte[Window];
            int n = 0;
            while (n < buf.Length) { int r = s.Read(buf, n, buf.Length - n); if (r <= 0) break; n += r; }
            return buf.AsSpan(0, n).ToArray();
        }

        /// <summary>
        /// Walks the top-level boxes through readAt(offset, count) (fewer bytes at the end, null when
        /// unavailable) to moov, then reads mvhd (timescale, duration; version 0 or 1) and the first
        /// tkhd with a non-zero size. Null when there is no moov/mvhd.
        /// </summary>
        internal static Mp4Header Parse(Func<long, int, byte[]> readAt)
        {
            long offset = 0;
            for (int guard = 0; guard < 1000; guard++)
            {
                long size, body; string type;
                if (!ReadBoxHeader(readAt, offset, long.MaxValue, out size, out body, out type)) return null;
                if (type == "moov") return ParseMoov(readAt, body, offset + size);
                offset += size;
            }
            return null;
        }

        static Mp4Header ParseMoov(Func<long, int, byte[]> readAt, long start, long end)
        {
            var h = new Mp4Header();
            bool sawMvhd = false;
            long offset = start;
            while (offset + 8 <= end)
            {
                long size, body; string type;
                if (!ReadBoxHeader(readAt, offset, end, out size, out body, out type)) break;
                if (type == "mvhd")
                {
                    var b = readAt(body, 32);
                    if (b == null || b.Length < 20) return null;
                    sawMvhd = true;
                    uint timescale; ulong duration; bool unknown;
                    if (b[0] == 1)
                    {
                        if (b.Length < 32) return null;
                        timescale = BE32(b, 20);
                        duration = ((ulong)BE32(b, 24) << 32) | BE32(b, 28);
                        unknown = duration == ulong.MaxValue;
                    }
                    else
                    {
                        timescale = BE32(b, 12);
                        duration = BE32(b, 16);
                        unknown = duration == uint.MaxValue;
                    }
                    h.DurationMs = timescale == 0 || unknown ? 0 : duration * 1000.0 / timescale;
                }
                else if (type == "trak" && h.Width == 0)
                {
                    long tkhd = FindChild(readAt, body, offset + size, "tkhd");
                    if (tkhd >= 0)
                    {
                        var v = readAt(tkhd, 1);
                        int at = v != null && v.Length == 1 && v[0] == 1 ? 88 : 76;
                        var wh = readAt(tkhd + at, 8);
                        if (wh != null && wh.Length == 8)
                        {
                            int w = (int)(BE32(wh, 0) >> 16), hh = (int)(BE32(wh, 4) >> 16);
                            if (w > 0 && hh > 0) { h.Width = w; h.Height = hh; }
                        }
                    }
                }
                offset += size;
            }
            // A moov without mvhd is not a playable movie.
            return sawMvhd ? h : null;
        }

        /// <summary>The body offset of the first child box of that type in [start, end), or -1.</summary>
        static long FindChild(Func<long, int, byte[]> readAt, long start, long end, string want)
        {
            long offset = start;
            while (offset + 8 <= end)
            {
                long size, body; string type;
                if (!ReadBoxHeader(readAt, offset, end, out size, out body, out type)) return -1;
                if (type == want) return body;
                offset += size;
            }
            return -1;
        }

        static bool ReadBoxHeader(Func<long, int, byte[]> readAt, long offset, long end,
                                  out long size, out long body, out string type)
        {
            size = 0; body = 0; type = null;
            var b = readAt(offset, 16);
            if (b == null || b.Length < 8) return false;
            for (int i = 4; i < 8; i++) if (b[i] < 0x20 || b[i] > 0x7e) return false;
            type = Encoding.ASCII.GetString(b, 4, 4);
            size = BE32(b, 0);
            body = offset + 8;
            if (size == 1)
            {
                if (b.Length < 16) return false;
                size = (long)(((ulong)BE32(b, 8) << 32) | BE32(b, 12));
                body = offset + 16;
            }
            else if (size == 0)
            {
                // Extends to the end of the file (or of the parent).
                size = end == long.MaxValue ? long.MaxValue - offset : end - offset;
            }
            return size >= body - offset && offset + size <= end;
        }

        static uint BE32(byte[] b, int i)
        {
            return (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
        }
    }
}
