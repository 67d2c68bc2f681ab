/*
 * Runs queued HTTP requests one at a time. Request and RequestLocal only enqueue work. Update
 * starts the head request's coroutine when idle, then waits until that request reports IsDone. A
 * successful request is dequeued so the next one can start. A failed one stays at the head, sets
 * the connector's IsRetry and invokes its retry callback on every following frame until RetryStart
 * is called. RetryStart removes the failed head request without resending it and lets the queue
 * move on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;
using VELDAZA.HTTP;

public class HttpConnector : SingletonMonoBehaviour<HttpConnector>
{
    private Queue<HttpRequest> m_requestQueue;
    bool m_waiting;
    /// <summary>
    /// Set when a finished head request failed; cleared when a later request completes with OK.
    /// </summary>
    public bool IsRetry { get; set; }

    void Awake()
    {
        m_requestQueue = new Queue<HttpRequest>();
        m_waiting = false;
        IsRetry = false;
    }

    public void Request(string url, Constants.HttpMethod method, Constants.HttpResponseType responseType, byte[] postData, Dictionary<string, string> headers, Action<float> update, Action<HttpResponse> callback ,Action retrycallback)
    {
        // Non-local requests are stopped with ReachableError whenever the device reports no
        // network.
        HttpRequest request = new HttpRequest(url, method, responseType, postData, headers, update, callback , false , retrycallback );
        m_requestQueue.Enqueue(request);
    }

    public void RequestLocal(string url, Constants.HttpMethod method, Constants.HttpResponseType responseType, byte[] postData, Dictionary<string, string> headers, Action<float> update, Action<HttpResponse> callback, Action retrycallback)
    {
        // Local requests skip the reachability check in connect.
        HttpRequest request = new HttpRequest(url, method, responseType, postData, headers, update, callback, true, retrycallback);
        m_requestQueue.Enqueue(request);
    }

    public void RetryStart()
    {
        if (m_requestQueue.Count > 0)
        {
            m_requestQueue.Dequeue();
        }
        m_waiting = false;
    }

    void Update()
    {
        if (m_requestQueue.Count > 0)
        {
            var request = m_requestQueue.Peek();
            if (m_waiting)
            {
                // m_waiting stays true while a failed request sits here, so no other request
                // starts until RetryStart.
                if (request.IsDone)
                {
                    if (request.IsRetry)
                    {
                        IsRetry = true;
                        request.Retry();
                    }
                    else
                    {
                        m_requestQueue.Dequeue();
                        m_waiting = false;
                    }
                }
            }
            else
            {
                m_waiting = true;
                StartCoroutine(connect(request));
            }            
        }
    }

    IEnumerator connectForUnityWebReqest(HttpRequest request)
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(request.URL))
        {
            var status = Constants.HttpStatus.OK;
            var progress = 0f;
            DateTime progressTime = TimeKeeper.Now;
            var timeOutSpan = TimeSpan.FromSeconds(Constants.AppConstants.TIMEOUT_SECONDS);
            while (true)
            {
                if (!request.IsLocal && Application.internetReachability == NetworkReachability.NotReachable)
                {
                    status = Constants.HttpStatus.ReachableError;
                    break;
                }
				yield return www.SendWebRequest();
                if (progress != www.downloadProgress)
                {
                    progress = www.downloadProgress;
                    progressTime = TimeKeeper.Now;
                    request.UpdateProgress(progress);
                }
                else if (TimeKeeper.Now - progressTime > timeOutSpan)
                {
                    status = Constants.HttpStatus.TimeOut;
                    UnityEngine.Debug.LogError("タイムアウトしました second : " + timeOutSpan.TotalSeconds);
                    break;
                }
                if (www.isDone)
                {
                    break;
                }
                UnityEngine.Debug.LogError("complete");
            }
            yield return null;
            if (IsRetry && status == Constants.HttpStatus.OK)
            {
                IsRetry = false;
            }
            request.Done(www, request.responseType, status);
        }
    }


    IEnumerator connect(HttpRequest request)
    {
        // The plain constructor is used only when there is neither a body nor headers. Otherwise
        // the three-argument form is used, with null headers replaced by an empty dictionary.
        var www = request.PostData == null && request.Headers == null ? new WWW(request.URL) : new WWW(request.URL, request.PostData, request.Headers ?? new Dictionary<string, string>());
        var status = Constants.HttpStatus.OK;
        var progress = 0f;
        DateTime progressTime = TimeKeeper.Now;
        var timeOutSpan = TimeSpan.FromSeconds(Constants.AppConstants.TIMEOUT_SECONDS);
        while (true)
        {
            // Checked on every frame, so losing the network mid-transfer also ends a non-local
            // request with ReachableError.
            if(!request.IsLocal && Application.internetReachability == NetworkReachability.NotReachable)
            {
                status = Constants.HttpStatus.ReachableError;
                break;
            }
            // Waits a frame before the first progress read, so each loop pass covers one frame.
            yield return null;
            if (progress != www.progress)
            {
                progress = www.progress;
                progressTime = TimeKeeper.Now;
                request.UpdateProgress(progress);
            }
            else if (TimeKeeper.Now - progressTime > timeOutSpan)
            {
                status = Constants.HttpStatus.TimeOut;
                UnityEngine.Debug.LogError("タイムアウトしました second : " + timeOutSpan.TotalSeconds);
                break;
            }
            if (www.isDone)
            {
                break;
            }
        }

        // One more frame passes before the result is delivered.
        yield return null;
        // IsRetry is cleared only by a successful completion; a failure leaves it for Update to
        // set.
        if (IsRetry && status == Constants.HttpStatus.OK)
        {
            IsRetry = false;
        }
        // Done sets IsDone, which Update sees on a later frame, before the WWW is disposed.
        request.Done(www, request.responseType, status);
        www.Dispose();
    }
}
