// Stand-in for BestHTTP: HTTPRequest, HTTPResponse and the request states, on the engine stand-in's web transport.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Processing, Finished, Error }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// A GET request. Send() starts it; on the main thread it becomes Finished (a response with any status)
    /// or Error (transport failure) and then calls the callback. Yielding the request in a coroutine waits
    /// until then.
    /// </summary>
    public class HTTPRequest : IEnumerator, IWebSink
    {
        const int DefaultTimeoutSeconds = 60;

        readonly Uri m_Uri;
        readonly OnRequestFinishedDelegate m_Callback;
        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public bool DisableCache;
        public HTTPRequestStates State { get; private set; }
        HTTPResponse m_Response;

        MemoryStream m_Body;
        int m_Status;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            m_Uri = uri;
            m_Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            m_Response = null;
            m_Body = new MemoryStream();
            // The transport connects within its own limit; the whole request gets BestHTTP's default time.
            int seconds = Math.Max(DefaultTimeoutSeconds, (int)Math.Ceiling(ConnectTimeout.TotalSeconds));
            WebTransfer.Start(m_Uri.OriginalString, "GET", null, null, seconds, this);
            return this;
        }

        void IWebSink.OnResponse(long code, Dictionary<string, string> headers, long contentLength)
        {
            m_Status = (int)code;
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
                State = HTTPRequestStates.Error;
            }
            else
            {
                m_Response = new HTTPResponse(m_Status, m_Body.ToArray());
                State = HTTPRequestStates.Finished;
            }
            if (m_Callback != null) m_Callback(this, m_Response);
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return State == HTTPRequestStates.Initial || State == HTTPRequestStates.Processing; }
        void IEnumerator.Reset() { throw new NotSupportedException(); }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        readonly byte[] m_Data;

        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            m_Data = data;
        }

        /// <summary>2xx, or 304 (not modified).</summary>
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }

        public string DataAsText { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
    }
}
