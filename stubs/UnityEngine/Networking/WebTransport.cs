// Stand-in for UnityEngine (networking): the transport behind UnityWebRequest and WWW (HttpClient, host mapping, local files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What a transfer reports back; every call arrives on the main thread.</summary>
    internal interface IWebSink
    {
        void OnResponse(long code, Dictionary<string, string> headers, long contentLength);
        /// <summary>Returns false to stop the transfer.</summary>
        bool OnData(byte[] chunk, int length);
        /// <summary>error is null on success; network is true for transport failures (no HTTP status).</summary>
        void OnFinished(string error, bool network);
    }

    internal sealed class WebTransfer
    {
        const int ChunkSize = 64 * 1024;
        /// <summary>
        /// Cookies are neither stored nor sent between requests here, while Unity's UnityWebRequest
        /// keeps a cookie cache, which ClearCookieCache empties.
        /// </summary>
        static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            UseCookies = false,
            AllowAutoRedirect = true,
            ConnectTimeout = TimeSpan.FromSeconds(10),
        }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Stopped;

        public void Abort()
        {
            m_Stopped = true;
            try { m_Cancel.Cancel(); } catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Starts a request. Local files (file://, jar:file://…!/assets/, or a plain path) are read at once
        /// and reported before this returns; http(s) runs in the background and reports through Engine.Post.
        /// </summary>
        public static WebTransfer Start(string url, string method, byte[] body, Dictionary<string, string> headers,
                                        int timeoutSeconds, IWebSink sink)
        {
            var t = new WebTransfer();
            string local = LocalPath(url);
            if (local != null)
            {
                // A local file is read and reported before Start returns, so a UnityWebRequest is
                // already done when SendWebRequest returns, whereas in Unity a sent request
                // finishes on a later frame.
                ReadLocal(local, sink);
                return t;
            }
            int colon = url == null ? -1 : url.IndexOf("://", StringComparison.Ordinal);
            string scheme = colon > 0 ? url.Substring(0, colon).ToLowerInvariant() : "";
            if (scheme != "http" && scheme != "https")
            {
                t.Post(() => sink.OnFinished("Unsupported protocol", true));
                return t;
            }
            // Every http(s) request fails at once here while reachability reads NotReachable,
            // whereas Unity does not consult internetReachability when sending a request.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                t.Post(() => sink.OnFinished("Cannot resolve destination host", true));
                return t;
            }
            Uri uri;
            try { uri = MapHost(new Uri(url)); }
            catch (UriFormatException)
            {
                t.Post(() => sink.OnFinished("Malformed URL", true));
                return t;
            }
            if (timeoutSeconds > 0) t.m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            Engine.BeginWork();
            Task.Run(() => t.Run(uri, method, body, headers, sink));
            return t;
        }

        /// <summary>Like a hosts-file entry: a mapped host is reached over plain http at the mapped authority.</summary>
        internal static Uri MapHost(Uri uri)
        {
            var map = Engine.Options == null ? null : Engine.Options.HostMap;
            if (map == null) return uri;
            string target = null;
            foreach (var kv in map)
            {
                if (string.Equals(kv.Key, uri.Host, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(kv.Key, uri.Authority, StringComparison.OrdinalIgnoreCase))
                {
                    target = kv.Value;
                    break;
                }
            }
            if (target == null) return uri;
            // A mapped host is always reached over plain http, even from an https URL, while Unity
            // has no such mapping and sends to the host as given.
            return new Uri("http://" + target + uri.PathAndQuery + uri.Fragment);
        }

        async Task Run(Uri uri, string method, byte[] body, Dictionary<string, string> headers, IWebSink sink)
        {
            string error = null;
            bool network = false;
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
                if (body != null) msg.Content = new ByteArrayContent(body);
                if (headers != null)
                {
                    foreach (var kv in headers)
                    {
                        if (kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (msg.Content == null) msg.Content = new ByteArrayContent(Array.Empty<byte>());
                            msg.Content.Headers.Remove(kv.Key);
                            msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                        else
                        {
                            msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                    }
                }
                using var resp = await Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token);
                var got = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers) got[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) got[h.Key] = string.Join(", ", h.Value);
                long length = resp.Content.Headers.ContentLength ?? -1;
                long code = (long)resp.StatusCode;
                Post(() => sink.OnResponse(code, got, length));
                if (code >= 400)
                {
                    error = ((int)code) + " " + (resp.ReasonPhrase ?? resp.StatusCode.ToString());
                }
                using var stream = await resp.Content.ReadAsStreamAsync(m_Cancel.Token);
                var buffer = new byte[ChunkSize];
                while (!m_Stopped)
                {
                    int n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token);
                    if (n <= 0) break;
                    var chunk = new byte[n];
                    Buffer.BlockCopy(buffer, 0, chunk, 0, n);
                    Post(() => { if (!sink.OnData(chunk, n)) Abort(); });
                }
            }
            catch (OperationCanceledException)
            {
                error = "Request timeout";
                network = true;
            }
            catch (HttpRequestException e)
            {
                error = e.HttpRequestError == HttpRequestError.NameResolutionError
                    ? "Cannot resolve destination host"
                    : e.HttpRequestError == HttpRequestError.ConnectionError
                        ? "Cannot connect to destination host"
                        : "Failed to receive data";
                network = true;
            }
            catch (IOException)
            {
                error = "Failed to receive data";
                network = true;
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is NotSupportedException)
            {
                error = e.Message;
                network = true;
            }
            finally
            {
                string e = error;
                bool n = network;
                Post(() => sink.OnFinished(e, n));
                Engine.EndWork();
            }
        }

        /// <summary>Posts to the main loop unless the transfer was stopped (aborted or disposed).</summary>
        void Post(Action a)
        {
            Engine.Post(() => { if (!m_Stopped) a(); });
        }

        /// <summary>The file path a local URL names, or null for a network URL.</summary>
        internal static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            const string jar = "jar:file://";
            if (url.StartsWith(jar, StringComparison.OrdinalIgnoreCase))
            {
                // The APK's assets folder: on this machine that is the streaming assets folder.
                int bang = url.IndexOf("!/assets", StringComparison.Ordinal);
                if (bang < 0) return url.Substring(jar.Length);
                string rest = url.Substring(bang + "!/assets".Length).TrimStart('/');
                return Path.Combine(Application.streamingAssetsPath, rest);
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = url.Substring("file://".Length);
                while (p.StartsWith("//", StringComparison.Ordinal)) p = p.Substring(1);
                if (!File.Exists(p) && p.IndexOf('%') >= 0) p = Uri.UnescapeDataString(p);
                return p;
            }
            if (url.IndexOf("://", StringComparison.Ordinal) >= 0) return null;
            return url;
        }

        static void ReadLocal(string path, IWebSink sink)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                sink.OnFinished("Couldn't open file " + path, true);
                return;
            }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["Content-Length"] = data.Length.ToString(System.Globalization.CultureInfo.InvariantCulture),
            };
            sink.OnResponse(200, headers, data.Length);
            if (data.Length > 0 && !sink.OnData(data, data.Length))
            {
                sink.OnFinished("Request aborted", true);
                return;
            }
            sink.OnFinished(null, false);
        }
    }
}
