// Stand-in for UnityEngine.Networking: UnityWebRequest, UnityWebRequestAsyncOperation, UnityWebRequestTexture.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable, IWebSink
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        WebTransfer m_Transfer;
        UnityWebRequestAsyncOperation m_Operation;
        bool m_Sent;
        bool m_Responded;
        long m_Received;
        long m_Expected = -1;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 means no limit.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => !isNetworkError && responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes => (ulong)m_Received;

        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                if (!m_Sent) return 0f;
                if (downloadHandler is DownloadHandlerScript) return downloadHandler.Progress;
                return m_Expected > 0 ? Mathf.Clamp01((float)m_Received / m_Expected) : 0f;
            }
        }

        /// <summary>
        /// This reads 0 until the response headers arrive and 1 after, with nothing in between,
        /// whereas Unity reports the share of the request body sent so far.
        /// </summary>
        public float uploadProgress => isDone || m_Responded ? 1f : 0f;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(formData.data));
            foreach (var kv in formData.headers) request.SetRequestHeader(kv.Key, kv.Value);
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its headers cannot be altered");
            // An empty name is stored here, while Unity rejects a null or empty header name with
            // an ArgumentException.
            m_RequestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            if (m_ResponseHeaders == null) return null;
            string value;
            return m_ResponseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin another request");
            m_Sent = true;
            m_Operation = new UnityWebRequestAsyncOperation(this);
            var headers = new Dictionary<string, string>(m_RequestHeaders, StringComparer.OrdinalIgnoreCase);
            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            if (body != null && !headers.ContainsKey("Content-Type"))
                headers["Content-Type"] = uploadHandler.contentType ?? "application/octet-stream";
            m_Transfer = WebTransfer.Start(url, method, body, headers, timeout, this);
            return m_Operation;
        }

        /// <summary>The older name of SendWebRequest.</summary>
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Abort()
        {
            if (!m_Sent || isDone) return;
            if (m_Transfer != null) m_Transfer.Abort();
            Finish("Request aborted", true);
        }

        public void Dispose()
        {
            if (m_Sent && !isDone && m_Transfer != null) m_Transfer.Abort();
            // Both handlers are always disposed here, while Unity disposes them only when
            // disposeDownloadHandlerOnDispose and disposeUploadHandlerOnDispose are true, which
            // they are by default.
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }

        void Finish(string failure, bool network)
        {
            isDone = true;
            error = failure;
            isNetworkError = network;
        }

        void IWebSink.OnResponse(long code, Dictionary<string, string> headers, long contentLength)
        {
            if (isDone) return;
            m_Responded = true;
            responseCode = code;
            m_ResponseHeaders = headers;
            m_Expected = contentLength;
            if (downloadHandler != null) downloadHandler.Length(contentLength);
        }

        bool IWebSink.OnData(byte[] chunk, int length)
        {
            if (isDone) return false;
            m_Received += length;
            if (downloadHandler != null && !downloadHandler.Deliver(chunk, length))
            {
                Finish("Request aborted", true);
                return false;
            }
            return true;
        }

        void IWebSink.OnFinished(string failure, bool network)
        {
            if (isDone) return;
            if (!network && downloadHandler != null) downloadHandler.Complete();
            if (failure != null && !network) failure = "HTTP/1.1 " + failure;
            Finish(failure, network);
        }
    }

    /// <summary>What SendWebRequest returns; done when its request is done.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone => webRequest.isDone;
        public override float progress => webRequest.downloadProgress;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        }
    }
}
