// Stand-in for the app's content API (api.content-host.example and the media host content-host.example).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace ContentServer
{
    /// <summary>
    /// HTTP/1.1 server on 127.0.0.1 answering the paths the app's code builds (CMSUrlFormatter, JSONManager,
    /// APIConnecter, TrackingManager, LogRequestFormatter) from a data folder:
    ///   apps/&lt;uuid&gt;.json    catalogue for GET/HEAD api/v4/apps/?uuid=…
    ///   codes/&lt;code&gt;.json   catalogue for GET/HEAD api/v4/apps/?code=… (preview codes)
    ///   terms/&lt;uuid&gt;.json   answer of api/v4/apps/terms?uuid=…
    ///   files/…             static files: URL path /x/y answers files/x/y (both hosts)
    /// Logs (LOGDIR): trackings.log (one query a line), positions.log (one posted array a line),
    /// requests.log ("METHOD path?query status" a line).
    /// </summary>
    public sealed class Server : IDisposable
    {
        const string Api = "/api/v4/";
        static readonly Regex Key = new Regex("^[A-Za-z0-9_-]+$");

        readonly TcpListener listener;
        readonly HashSet<TcpClient> open = new HashSet<TcpClient>();
        readonly object logLock = new object();
        bool stopped;

        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public string LogDir { get; private set; }
        /// <summary>Bytes a second at which files under videos/ are sent, like a slow network; 0 sends them at once.</summary>
        public int VideoRate { get; set; }

        Server(TcpListener l, string dataDir, string logDir)
        {
            listener = l; Port = ((IPEndPoint)l.LocalEndpoint).Port; DataDir = dataDir; LogDir = logDir;
        }

        /// <summary>port 0 picks a free port; a null dataDir is stubs/ContentServer/data, a null logDir a temp folder.</summary>
        public static Server Start(int port, string dataDir, string logDir)
        {
            dataDir = Path.GetFullPath(dataDir ?? DefaultDataDir);
            if (!Directory.Exists(dataDir)) throw new DirectoryNotFoundException("content data folder not found: " + dataDir);
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            logDir = Path.GetFullPath(logDir ?? Path.Combine(Path.GetTempPath(), "content-server-" + ((IPEndPoint)l.LocalEndpoint).Port));
            Directory.CreateDirectory(logDir);
            var s = new Server(l, dataDir, logDir);
            new Thread(s.Loop) { IsBackground = true, Name = "ContentServer" }.Start();
            return s;
        }

        /// <summary>stubs/ContentServer/data, found upward from this program's folder or the current folder.</summary>
        public static string DefaultDataDir
        {
            get
            {
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        if (File.Exists(Path.Combine(d.FullName, "ContentServer.csproj"))) return Path.Combine(d.FullName, "data");
                        var nested = Path.Combine(d.FullName, "stubs", "ContentServer", "data");
                        if (Directory.Exists(nested)) return nested;
                    }
                return Path.Combine(Directory.GetCurrentDirectory(), "data");
            }
        }

        public void Stop()
        {
            lock (open)
            {
                if (stopped) return;
                stopped = true;
                listener.Stop();
                foreach (var c in open) c.Close();
                open.Clear();
            }
        }

        public void Dispose() { Stop(); }

        void Loop()
        {
            while (true)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // stopped
                lock (open) { if (stopped) { c.Close(); return; } open.Add(c); }
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        // One connection: requests in turn while the client keeps it open (HTTP/1.1 keep-alive).
        void Serve(TcpClient client)
        {
            try
            {
                var net = client.GetStream();
                var input = new BufferedStream(net);
                while (true)
                {
                    var req = Request.Read(input);
                    if (req == null) return;
                    Response res;
                    try { res = Route(req); }
                    catch (Exception e) { res = Reply(500, e.Message); }
                    Append("requests.log", req.Method + " " + req.Target + " " + res.Status);
                    bool close = req.Header("connection").ToLowerInvariant() == "close" || req.Version == "HTTP/1.0";
                    var head = "HTTP/1.1 " + res.Status + " " + Reason(res.Status) + "\r\nContent-Type: " + res.Type
                        + "\r\nContent-Length: " + res.Body.Length + "\r\nConnection: " + (close ? "close" : "keep-alive") + "\r\n\r\n";
                    var bytes = Encoding.ASCII.GetBytes(head);
                    net.Write(bytes, 0, bytes.Length);
                    int step = VideoRate > 0 && req.Path.StartsWith("/videos/") ? Math.Max(1, VideoRate / 100) : Math.Max(1, res.Body.Length);
                    for (int i = 0; req.Method != "HEAD" && i < res.Body.Length; i += step)
                    {
                        net.Write(res.Body, i, Math.Min(step, res.Body.Length - i));
                        if (step < res.Body.Length) Thread.Sleep(10);
                    }
                    if (close) return;
                }
            }
            catch (Exception) { } // the client went away, or the server stopped
            finally
            {
                lock (open) open.Remove(client);
                client.Close();
            }
        }

        Response Route(Request req)
        {
            string path = req.Path.TrimEnd('/') + "/";
            bool get = req.Method == "GET" || req.Method == "HEAD";
            switch (path)
            {
                case Api + "health_check/":
                    return get ? Reply(200, "OK") : NotAllowed();
                case Api + "apps/":
                {
                    if (!get) return NotAllowed();
                    string code = req.Query["code"], uuid = req.Query["uuid"];
                    string file = !string.IsNullOrEmpty(code) ? KeyFile("codes", code) : KeyFile("apps", uuid);
                    return file != null ? FileReply(file) : Reply(404, "no such app");
                }
                case Api + "apps/terms/":
                {
                    if (!get) return NotAllowed();
                    string file = KeyFile("terms", req.Query["uuid"]);
                    return file != null ? FileReply(file) : Reply(404, "no terms for this app");
                }
                case Api + "apps/file_exist/":
                    return req.Method == "POST" ? FileExist(req) : NotAllowed();
                case Api + "trackings/":
                {
                    if (!get) return NotAllowed();
                    int q = req.Target.IndexOf('?');
                    string query = q < 0 ? "" : Uri.UnescapeDataString(req.Target.Substring(q + 1));
                    if (query.Length == 0) return Reply(400, "no tracking parameters");
                    Append("trackings.log", query);
                    return Reply(200, "OK");
                }
                case Api + "trackings/positions/":
                {
                    if (req.Method != "POST") return NotAllowed();
                    string body = Encoding.UTF8.GetString(req.Body);
                    try
                    {
                        using (var doc = JsonDocument.Parse(body))
                            if (doc.RootElement.ValueKind != JsonValueKind.Array) return Reply(400, "a JSON array is expected");
                    }
                    catch (JsonException) { return Reply(400, "a JSON array is expected"); }
                    Append("positions.log", body);
                    return Reply(200, "OK");
                }
            }
            if (path.StartsWith(Api)) return Reply(404, "no such API");
            if (!get) return NotAllowed();
            string root = Path.GetFullPath(Path.Combine(DataDir, "files"));
            string full = Path.GetFullPath(Path.Combine(root, path.Trim('/')));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(full)) return Reply(404, "not found");
            return FileReply(full);
        }

        // The form the app posts (FileExistApiParameter.Request.GetColumn): code or uuid, format, files
        // (comma-joined names from its temporary cache). Each name is answered with whether the server
        // holds a file of that name (FileExistData: file_name, exist).
        Response FileExist(Request req)
        {
            var form = req.Form();
            string code = form["code"], uuid = form["uuid"];
            if (string.IsNullOrEmpty(code) && string.IsNullOrEmpty(uuid)) return Reply(400, "code or uuid is required");
            if ((!string.IsNullOrEmpty(code) ? KeyFile("codes", code) : KeyFile("apps", uuid)) == null) return Reply(404, "no such app");
            var held = new HashSet<string>(Directory.EnumerateFiles(Path.Combine(DataDir, "files"), "*", SearchOption.AllDirectories)
                .Select(Path.GetFileName));
            var files = (form["files"] ?? "").Split(',').Select(f => f.Trim()).Where(f => f.Length > 0)
                .Select(f => new Dictionary<string, object> { { "file_name", f }, { "exist", held.Contains(f) } }).ToList();
            var answer = new Dictionary<string, object> { { "code", 200 }, { "message", "OK" }, { "files", files } };
            return new Response(200, JsonSerializer.Serialize(answer));
        }

        string KeyFile(string folder, string key)
        {
            if (string.IsNullOrEmpty(key) || !Key.IsMatch(key)) return null;
            string f = Path.Combine(DataDir, folder, key + ".json");
            return File.Exists(f) ? f : null;
        }

        // {"code":…,"message":…}, the plain answer the app reads (health check, NormalResponse).
        static Response Reply(int status, string message)
        {
            return new Response(status, JsonSerializer.Serialize(new Dictionary<string, object> { { "code", status }, { "message", message } }));
        }

        static Response NotAllowed() { return Reply(405, "method not allowed"); }

        static Response FileReply(string file)
        {
            string type;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": type = "application/json; charset=utf-8"; break;
                case ".png": type = "image/png"; break;
                case ".jpg": case ".jpeg": type = "image/jpeg"; break;
                case ".mp4": type = "video/mp4"; break;
                default: type = "application/octet-stream"; break;
            }
            return new Response(200, File.ReadAllBytes(file), type);
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                default: return "Internal Server Error";
            }
        }

        void Append(string log, string line)
        {
            line = line.Replace("\r", "").Replace("\n", " ");
            lock (logLock) File.AppendAllText(Path.Combine(LogDir, log), line + "\n");
        }

        sealed class Response
        {
            public readonly int Status; public readonly byte[] Body; public readonly string Type;
            public Response(int status, byte[] body, string type) { Status = status; Body = body; Type = type; }
            public Response(int status, string json) : this(status, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8") { }
        }

        /// <summary>One HTTP/1.1 request: request line, headers, body (Content-Length or chunked).</summary>
        sealed class Request
        {
            public string Method, Target, Version, Path;
            public NameValueCollection Query;
            public byte[] Body = new byte[0];
            readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public string Header(string name) { string v; return headers.TryGetValue(name, out v) ? v : ""; }

            public static Request Read(Stream s)
            {
                string line = ReadLine(s);
                while (line == "") line = ReadLine(s); // stray CRLF between requests
                if (line == null) return null;
                var parts = line.Split(' ');
                if (parts.Length != 3) throw new InvalidDataException("bad request line");
                var r = new Request { Method = parts[0], Target = parts[1], Version = parts[2] };
                for (string h = ReadLine(s); !string.IsNullOrEmpty(h); h = ReadLine(s))
                {
                    int colon = h.IndexOf(':');
                    if (colon > 0) r.headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                }
                string target = r.Target;
                if (target.StartsWith("http://") || target.StartsWith("https://")) target = new Uri(target).PathAndQuery; // absolute form
                int q = target.IndexOf('?');
                r.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
                r.Query = System.Web.HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q + 1));
                if (r.Header("transfer-encoding").ToLowerInvariant().Contains("chunked"))
                {
                    var body = new MemoryStream();
                    for (int n; (n = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16)) > 0; ReadLine(s))
                        body.Write(ReadExactly(s, n), 0, n);
                    while (!string.IsNullOrEmpty(ReadLine(s))) { } // trailers
                    r.Body = body.ToArray();
                }
                else if (r.Header("content-length") != "")
                    r.Body = ReadExactly(s, int.Parse(r.Header("content-length")));
                return r;
            }

            // application/x-www-form-urlencoded or multipart/form-data, over the query string.
            public NameValueCollection Form()
            {
                var form = new NameValueCollection(Query);
                string type = Header("content-type"), body = Encoding.UTF8.GetString(Body);
                var m = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
                if (type.StartsWith("multipart/form-data") && m.Success)
                {
                    foreach (var part in body.Split("--" + m.Groups[1].Value))
                    {
                        int split = part.IndexOf("\r\n\r\n");
                        var name = Regex.Match(part, "name=\"?([^\";\r\n]*)\"?");
                        if (split < 0 || !name.Success) continue;
                        string value = part.Substring(split + 4);
                        form[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                    }
                }
                else form.Add(System.Web.HttpUtility.ParseQueryString(body));
                return form;
            }

            static string ReadLine(Stream s)
            {
                var sb = new StringBuilder();
                for (int b; (b = s.ReadByte()) >= 0;)
                {
                    if (b == '\n') return sb.ToString().TrimEnd('\r');
                    sb.Append((char)b);
                }
                return sb.Length > 0 ? sb.ToString() : null;
            }

            static byte[] ReadExactly(Stream s, int n)
            {
                var buf = new byte[n];
                s.ReadExactly(buf, 0, n);
                return buf;
            }
        }
    }
}
