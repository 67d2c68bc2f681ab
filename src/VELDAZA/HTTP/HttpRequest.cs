/*
 * Carries one queued request: its URL, method, body, headers, locality and callbacks. Done stores
 * the final status, builds an HttpResponse and passes it to the result callback. IsRetry is true
 * whenever that status is not OK. Retry only invokes the retry callback; the request is not resent
 * from here.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

namespace VELDAZA.HTTP
{
    public class HttpRequest
    {
        private Action<float> m_update;
        private Action<HttpResponse> m_callback;
        private Action m_RetryCallback;
        private Constants.HttpStatus m_status;

        public HttpRequest(string url, Constants.HttpMethod method, Constants.HttpResponseType responseType, byte[] postData, Dictionary<string, string> headers, Action<float> update, Action<HttpResponse> callback, bool isLocal = false, Action retryCallback = null)
        {
            URL = url;
            Method = method;
            this.responseType = responseType;
            // The body is kept only for POST, so a request with no body and null headers takes the
            // plain GET path in HttpConnector.connect.
            PostData = method == Constants.HttpMethod.POST ? postData : null;
            Headers = headers;
            IsLocal = isLocal;
            m_RetryCallback = retryCallback;
            m_update = update;
            m_callback = callback;
            m_status = Constants.HttpStatus.OK;
        }

        public string URL { get; private set; }
        public Constants.HttpMethod Method { get; private set; }
        public bool IsDone { get; private set; }
        public Constants.HttpResponseType responseType { get; private set; }
        public byte[] PostData { get; private set; }
        public Dictionary<string, string> Headers { get; private set; }
        public bool IsLocal { get; private set; }

        public bool IsRetry
        {
            get
            {
                // m_status starts as OK, so this is false until Done records a failure.
                return m_status != Constants.HttpStatus.OK;
            }
        }

        public void UpdateProgress(float progress)
        {
            if (m_update != null)
            {
                m_update(progress);
            }
        }

        public void Done(UnityWebRequest www, Constants.HttpResponseType responseType, Constants.HttpStatus status)
        {
            // IsDone and the status are set before the callback, so code it triggers sees the
            // request as finished, with its final IsRetry.
            IsDone = true;
            m_status = status;
            if (m_callback != null)
            {
                var response = new HttpResponse(www, responseType, status);
                m_callback(response);
            }
        }

        public void Done(WWW www, Constants.HttpResponseType responseType, Constants.HttpStatus status)
        {
            IsDone = true;
            m_status = status;
            if (m_callback != null)
            {
                var response = new HttpResponse(www, responseType, status);
                m_callback(response);
            }
        }

        public void Retry()
        {
            if (m_RetryCallback != null)
            {
                m_RetryCallback();
            }
        }
    }
}
