// Stand-in for UnityEngine: WWW (the older download class) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Starts its request when made. Local files (file://, the APK assets path, a plain path) are read at
    /// once, so isDone is already true; http(s) completes on a later frame.
    /// </summary>
    public class WWW : IDisposable, IWebSink
    {
        readonly MemoryStream m_Body = new MemoryStream();
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        readonly WebTransfer m_Transfer;
        long m_Expected = -1;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string method = postData == null ? "GET" : "POST";
            m_Transfer = WebTransfer.Start(url, method, postData, headers, 0, this);
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes => m_Body.ToArray();
        /// <summary>
        /// The body is always decoded as UTF-8 here, while Unity's WWW takes the charset from the
        /// response's Content-Type header when one is given.
        /// </summary>
        public string text => Encoding.UTF8.GetString(m_Body.GetBuffer(), 0, (int)m_Body.Length);

        /// <summary>Header names in upper case, plus STATUS with the status line, as WWW gives them.</summary>
        public Dictionary<string, string> responseHeaders => m_Headers;

        public float progress
        {
            get
            {
                if (isDone) return 1f;
                return m_Expected > 0 ? Mathf.Clamp01((float)m_Body.Length / m_Expected) : 0f;
            }
        }

        /// <summary>A new texture from the body on each read; a body that is no image gives a blank 8x8 texture.</summary>
        public Texture2D texture => MakeTexture();
        /// <summary>
        /// This gives the same readable texture as texture, while Unity's textureNonReadable gives
        /// one whose pixels scripts cannot read.
        /// </summary>
        public Texture2D textureNonReadable => MakeTexture();

        Texture2D MakeTexture()
        {
            var t = new Texture2D(2, 2);
            return t.LoadImage(bytes) ? t : new Texture2D(8, 8);
        }

        public void Dispose()
        {
            if (!isDone)
            {
                m_Transfer.Abort();
                isDone = true;
                error = "Request aborted";
            }
        }

        void IWebSink.OnResponse(long code, Dictionary<string, string> headers, long contentLength)
        {
            if (isDone) return;
            var upper = new Dictionary<string, string>();
            foreach (var kv in headers) upper[kv.Key.ToUpperInvariant()] = kv.Value;
            upper["STATUS"] = "HTTP/1.1 " + code;
            m_Headers = upper;
            m_Expected = contentLength;
        }

        bool IWebSink.OnData(byte[] chunk, int length)
        {
            if (isDone) return false;
            m_Body.Write(chunk, 0, length);
            return true;
        }

        void IWebSink.OnFinished(string failure, bool network)
        {
            if (isDone) return;
            error = failure;
            isDone = true;
        }
    }

    /// <summary>Form fields for a POST: url-encoded, or multipart once binary data is added.</summary>
    public class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        bool m_Multipart;
        readonly string m_Boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            Add(fieldName, contents ?? Array.Empty<byte>(), fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            m_Names.Add(name);
            m_Values.Add(value);
            m_FileNames.Add(fileName);
            m_Types.Add(type);
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = m_Multipart
                ? "multipart/form-data; boundary=\"" + m_Boundary + "\""
                : "application/x-www-form-urlencoded",
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0) ms.WriteByte((byte)'&');
                        Write(ms, Uri.EscapeDataString(m_Names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i])));
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    Write(ms, "--" + m_Boundary + "\r\n");
                    if (m_FileNames[i] == null)
                    {
                        Write(ms, "Content-Disposition: form-data; name=\"" + m_Names[i] + "\"\r\n");
                        Write(ms, "Content-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    }
                    else
                    {
                        Write(ms, "Content-Disposition: form-data; name=\"" + m_Names[i] + "\"; filename=\"" + m_FileNames[i] + "\"\r\n");
                        Write(ms, "Content-Type: " + m_Types[i] + "\r\n\r\n");
                    }
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(MemoryStream ms, string s)
        {
            var b = Encoding.UTF8.GetBytes(s);
            ms.Write(b, 0, b.Length);
        }
    }
}
