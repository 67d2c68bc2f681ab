// Stand-in for UnityHTTP (namespace HTTP): Request, Response and Headers, on the engine stand-in's web transport.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace HTTP
{
    /// <summary>
    /// One HTTP request. Send() starts it; it completes on the main thread (isDone). A transport failure
    /// (no connection, timeout, network off) sets exception; any HTTP status gives a response.
    /// </summary>
    public class Request : IWebSink
    {
        public float timeout;
        public Response response;
        public Exception exception;
        public bool isDone;

        readonly string m_Method;
        readonly string m_Url;
        MemoryStream m_Body;

        public Request(string method, string uri)
        {
            m_Method = method;
            m_Url = uri;
        }

        /// <summary>Starts the request; the caller polls isDone.</summary>
        public Request Send()
        {
            isDone = false;
            response = null;
            exception = null;
            m_Body = new MemoryStream();
            int seconds = timeout > 0 ? (int)Math.Ceiling(timeout) : 0;
            WebTransfer.Start(m_Url, m_Method, null, null, seconds, this);
            return this;
        }

        void IWebSink.OnResponse(long code, Dictionary<string, string> headers, long contentLength)
        {
            response = new Response((int)code, new Headers(headers));
        }

        bool IWebSink.OnData(byte[] chunk, int length)
        {
            m_Body.Write(chunk, 0, length);
            return true;
        }

        void IWebSink.OnFinished(string error, bool network)
        {
            if (network)
            {
                exception = new WebException(error);
                response = null;
            }
            else if (response != null)
            {
                response.Bytes = m_Body.ToArray();
            }
            isDone = true;
        }
    }

    public class Response
    {
        public int status;
        public Headers headers;
        public byte[] Bytes = new byte[0];

        internal Response(int status, Headers headers)
        {
            this.status = status;
            this.headers = headers;
        }

        /// <summary>The body as UTF-8 text.</summary>
        public string Text { get { return Encoding.UTF8.GetString(Bytes); } }
    }

    /// <summary>Response headers, looked up case-insensitively.</summary>
    public class Headers
    {
        readonly Dictionary<string, string> m_Values;

        internal Headers(Dictionary<string, string> values)
        {
            m_Values = new Dictionary<string, string>(values ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The header's value, or an empty string when it is absent.</summary>
        public string Get(string name)
        {
            string v;
            return m_Values.TryGetValue(name, out v) ? v : "";
        }
    }
}
