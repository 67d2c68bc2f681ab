// Stand-in for UnityEngine.Networking: DownloadHandler (+ Buffer, Texture, Script) and UploadHandler (+ Raw).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>Receives a response body. The hooks run on the main thread as the data arrives.</summary>
    public class DownloadHandler : IDisposable
    {
        /// <summary>The body kept so far; null for handlers that do not keep it (the script handler).</summary>
        internal MemoryStream Kept = new MemoryStream();
        internal long Received;
        internal long Expected = -1;

        public bool isDone { get; private set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => Kept == null ? null : Kept.ToArray();

        protected virtual string GetText()
        {
            var bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            if (Kept != null) Kept.Write(data, 0, dataLength);
            return true;
        }

        protected virtual void ReceiveContentLength(int contentLength) { }

        protected virtual void CompleteContent() { }

        protected virtual float GetProgress() => Expected > 0 ? Mathf.Clamp01((float)Received / Expected) : 0f;

        public virtual void Dispose()
        {
            Kept = null;
        }

        internal virtual bool Deliver(byte[] chunk, int length)
        {
            Received += length;
            return ReceiveData(chunk, length);
        }

        internal void Length(long contentLength)
        {
            Expected = contentLength;
            if (contentLength >= 0) ReceiveContentLength((int)Math.Min(contentLength, int.MaxValue));
        }

        internal void Complete()
        {
            isDone = true;
            CompleteContent();
        }

        internal float Progress => GetProgress();
    }

    /// <summary>Keeps the whole body in memory.</summary>
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    /// <summary>Keeps the body and decodes it as an image.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        bool m_Decoded;

        public DownloadHandlerTexture() { }

        /// <summary>The decoded image, or null while the body is incomplete or not an image.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return null;
                if (!m_Decoded)
                {
                    m_Decoded = true;
                    var bytes = GetData();
                    if (bytes != null && bytes.Length > 0)
                    {
                        var t = new Texture2D(2, 2);
                        if (t.LoadImage(bytes)) m_Texture = t;
                    }
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerTexture;
            if (handler == null) throw new InvalidOperationException("The UnityWebRequest has no DownloadHandlerTexture.");
            return handler.texture;
        }
    }

    /// <summary>Hands each chunk of the body to the subclass's ReceiveData; keeps nothing itself.</summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] m_Buffer;

        public DownloadHandlerScript()
        {
            Kept = null;
        }

        /// <summary>Chunks are copied into this buffer (reused) before ReceiveData sees them.</summary>
        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            Kept = null;
            m_Buffer = preallocatedBuffer;
        }

        internal override bool Deliver(byte[] chunk, int length)
        {
            if (m_Buffer == null || m_Buffer.Length == 0) return base.Deliver(chunk, length);
            int offset = 0;
            while (offset < length)
            {
                int n = Math.Min(m_Buffer.Length, length - offset);
                Buffer.BlockCopy(chunk, offset, m_Buffer, 0, n);
                offset += n;
                if (!base.Deliver(m_Buffer, n)) return false;
            }
            return true;
        }
    }

    /// <summary>The request body.</summary>
    public class UploadHandler : IDisposable
    {
        internal byte[] Body;
        public byte[] data => Body;
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            Body = data;
        }
    }
}
