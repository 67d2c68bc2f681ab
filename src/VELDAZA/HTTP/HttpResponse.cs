/*
 * Captures a finished request's result from either WWW or UnityWebRequest into the same read-only
 * properties. Bytes, Error and Status are always filled. Of Text, Texture and TextureNonReadable,
 * only the one matching responseType is read; the others stay null.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VELDAZA.HTTP
{
    public class HttpResponse
    {
        public HttpResponse(WWW www, Constants.HttpResponseType responseType, Constants.HttpStatus status)
        {
            ResponseType = responseType;
            Bytes = www.bytes;
            Text = responseType == Constants.HttpResponseType.text ? www.text : null;
            Texture = responseType == Constants.HttpResponseType.Texture ? www.texture : null;
            TextureNonReadable = responseType == Constants.HttpResponseType.TextureNonReadable ? www.textureNonReadable : null;
            Error = www.error;
            Status = status;
        }

        public HttpResponse(UnityWebRequest www, Constants.HttpResponseType responseType, Constants.HttpStatus status)
        {
            ResponseType = responseType;
            // Reading from downloadHandler requires the request to have one attached.
            Text = responseType == Constants.HttpResponseType.text ? www.downloadHandler.text : null;
            // Both texture properties use DownloadHandlerTexture.GetContent on this path, so they
            // differ only in which one is filled. The request's download handler must be a
            // DownloadHandlerTexture.
            Texture = responseType == Constants.HttpResponseType.Texture ? DownloadHandlerTexture.GetContent(www) : null;
            TextureNonReadable = responseType == Constants.HttpResponseType.TextureNonReadable ? DownloadHandlerTexture.GetContent(www) : null;
            Error = www.error;
            Status = status;
            Bytes = www.downloadHandler.data;
        }

        public byte[] Bytes { get; private set; }
        public string Text { get; private set; }
        public string Error { get; private set; }
        public Texture2D Texture { get; private set; }
        public Texture2D TextureNonReadable { get; private set; }
        public Constants.HttpStatus Status { get; private set; }
        public Constants.HttpResponseType ResponseType { get; private set; }
    }
}
