/*
 * VideoDownLoader fetches one file per ExecDownload with UnityWebRequest, streaming it through
 * FileDownloadHandler into the temp path set by a prior DownloadFile call and renaming it on HTTP
 * 200. Setup resets the counters once per batch; each finished file then adds its bytes and 100
 * progress units, so progress and byte counts cover the whole batch. Results and cancellations go
 * back through the ExecuteArgs callbacks. DownloadContents is a separate downloader built on
 * WebClient whose results are exposed through isDone, isError and the byte fields, which its
 * WebClient event handlers update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;

public class VideoDownLoader : MonoBehaviour
{
    /// <summary>
    /// Fraction from 0 to 1 of the current request, refreshed every frame while it runs.
    /// </summary>
    private float loading;
    private float elapsed;
    /// <summary>
    /// Grows by 100 for each finished file, matching the 100 units per file in ContentProgress.
    /// </summary>
    private float DownloadedProgress;
    private bool isCancel;
    private string fileTempPath;
    private string filePath;
    /// <summary>
    /// Request of the most recent ExecDownload; CancelWebRequest aborts it.
    /// </summary>
    UnityWebRequest CurrentWWW;
    DownloadParameter m_DownloadParam;

    /// <summary>
    /// CancelAllCallback and ForceCancelCallback are invoked without a null check, so callers must
    /// supply them; the other three may be null.
    /// </summary>
    public class ExecuteArgs
    {
        public Action CompleteCallback;
        public Action FailedCallback;
        public Action<float> SetReceiveCallback;
        public Action CancelAllCallback;
        public Action ForceCancelCallback;
        public ExecuteArgs(Action completeCallback, Action failedCallback, Action<float> setReceiveCallback, Action cancelAllCallback, Action forceCancel)
        {
            CompleteCallback = completeCallback;
            FailedCallback = failedCallback;
            SetReceiveCallback = setReceiveCallback;
            CancelAllCallback = cancelAllCallback;
            ForceCancelCallback = forceCancel;
        }
    }
    /// <summary>
    /// Call once before the batch: ContentProgress becomes 100 per file, e.g. 300 for three files,
    /// and the byte and progress counters restart at zero.
    /// </summary>
    public void Setup(long _contentTotalBytes, int count)
    {
        TotalByte = 0;
        DownloadedByte = 0;
        ContentTotalBytes = _contentTotalBytes;
        ContentProgress = 100f * count;
        DownloadedProgress = 0;
    }
    /// <summary>
    /// Only prepares the URL and paths, deleting earlier files at those paths; no request starts
    /// until ExecDownload.
    /// </summary>
    public void DownloadFile(string url, string fileName)
    {
        m_DownloadParam = new DownloadParameter(fileName, url);
    }
    //ダウンロード処理の本体
    public IEnumerator ExecDownload(ExecuteArgs arg)
    {
        CurrentWWW = UnityWebRequest.Get(m_DownloadParam.RequestUrl);

        loading = 0;
        // A fresh 16 MiB buffer per call is handed to the handler as receive storage.
        byte[] buffer = new byte[16 * 1024 * 1024];
        CurrentWWW.downloadHandler = new FileDownloadHandler(m_DownloadParam.FileTempPath, buffer, AddProgress, AddReceiveData);
        var operation = CurrentWWW.SendWebRequest();

        while (!operation.isDone)
        {
            // Losing connectivity aborts the request and runs CancelAllCallback; after the break
            // the result checks below still run on the aborted request.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                CancelWebRequest();
                arg.CancelAllCallback();
                break;
            }
            loading = CurrentWWW.downloadProgress;
            if (arg.SetReceiveCallback != null)
            {
                // Passes the batch-wide percent from GetProgress, not this file's fraction.
                arg.SetReceiveCallback(GetProgress());
            }
            yield return null;
        }

        if (CurrentWWW.isNetworkError || CurrentWWW.isHttpError)
        {
            // An error message containing "aborted" marks a cancel and returns right away through
            // ForceCancelCallback; any other error goes to FailedCallback.
            if (!CurrentWWW.error.Contains("aborted"))
            {
                if (arg.FailedCallback != null)
                {
                    arg.FailedCallback();
                }
                CurrentWWW.Dispose();
            }
            else
            {
                arg.ForceCancelCallback();
                CurrentWWW.Dispose();
                yield break;
            }
        }
        else if (CurrentWWW.responseCode == 200)
        {
            // The handler wrote to the temp path, so the finished file appears at the final path
            // only after this rename.
            m_DownloadParam.FileMove();
            if (arg.CompleteCallback != null)
            {
                arg.CompleteCallback();
            }
            // Makes the finished file's bytes the base for the next one: after a 50 MB file, the
            // next file's 10 MB received gives TotalByte 60 MB.
            DownloadedByte = TotalByte;
            DownloadedProgress += 100;
        }
        else
        {
            Debug.LogError("ステータスコード : " + CurrentWWW.responseCode);
        }
        arg = null;
        CurrentWWW.Dispose();
        buffer = null;
    }
    /// <summary>
    /// Floors the share of batch bytes received, e.g. 30 MB of 120 MB gives 25.
    /// </summary>
    public float GetPercentBytes()
    {
        return Mathf.FloorToInt((float)TotalByte / ContentTotalBytes * 100);
    }
    public void AddProgress(float progress)
    {
    }
    /// <summary>
    /// bytesReceived is the current file's running count from the handler, added to bytes of files
    /// already finished.
    /// </summary>
    public void AddReceiveData(int bytesReceived)
    {
        TotalByte = bytesReceived + DownloadedByte;
        Debug.Log(TotalByte.ToString());
    }
    /// <summary>
    /// With a request present it aborts at once; otherwise it starts a one-second UniRx timer that
    /// aborts whatever request exists by then, covering a cancel issued before ExecDownload creates
    /// it.
    /// </summary>
    public void CancelWebRequest()
    {
        if (CurrentWWW != null)
        {
            Debug.LogError("cancel");
            isCancel = true;
            CurrentWWW.Abort();
            return;
        }
        else
        {
            var CountTime = Observable.Timer(TimeSpan.FromSeconds(1.0f));
            CountTime.Subscribe
            (
                _=>
                {
                    if (CurrentWWW != null)
                    {
                        Debug.LogError("cancel");
                        isCancel = true;
                        CurrentWWW.Abort();
                    }
                }
            );
            Debug.LogError("ダウンロード開始前にキャンセル");
            isCancel = true;
            return;
        }

    }

    /// <summary>
    /// Releases the request if the application quits while one exists.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (CurrentWWW != null)
        {
            CurrentWWW.Dispose();
        }
    }
    /// <summary>
    /// Progress in per-file units over ContentProgress, floored: with two files (200), the first
    /// finished (100) and the second half done (50), 150/200 gives 75.
    /// </summary>
    public float GetProgress()
    {
        float progress = loading * 100 + DownloadedProgress;
        //0~100までの値に変換
        return Mathf.FloorToInt((progress / ContentProgress) * 100);
    }
    public long TotalByte
    {
        get;
        private set;
    }
    public long DownloadedByte
    {
        get;
        private set;
    }
    public long ContentTotalBytes
    {
        get;
        private set;
    }
    public float ContentProgress
    {
        get;
        private set;
    }
}


public class DownloadContents : MonoBehaviour
{
    public bool isDone = false;
    public bool isError = false;
    public long downloadBytes;
    public long downloadedBytes;
    private string fileTempPath;
    private string filePath;
    public long contentLength;
    /// <summary>
    /// Update drops both flags after targetTime seconds with both SetupEnd and DownloadStart set.
    /// </summary>
    private State m_State = State.None;
    private const float targetTime = 10f;
    private float elapsedTime = 0f;
    private const string OleoresinCaertificate = "SSEESDE303";
    private const System.Security.Cryptography.X509Certificates.X509ChainStatusFlags IgnoreChainStatus = System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError
                                                                                                   | System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.UntrustedRoot
                                                                                                   | System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown
                                                                                                   | System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.PartialChain
                                                                                                   | System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.OfflineRevocation;
    private readonly List<string> TrustedThumbprints = new List<string>
    {
        "F207B0C2158DD482DA6B8E78FE7A635E010ED978",
        "FF67367C5CD4DE4AE18BCCE1D70FDABD7C866135"
    };
    private MyWebClient currentClient;

    [System.Flags]
    public enum State
    {
        None = 0,
        SetupEnd = 1 << 0,
        DownloadStart = 1 << 1,
    }

    /// <summary>
    /// Accumulates frame time only while exactly both flags are set; once it reaches 10 seconds the
    /// state returns to None.
    /// </summary>
    void Update()
    {
        const State flag = State.SetupEnd | State.DownloadStart;
        bool isAllState = (m_State == flag);
        if (isAllState)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= targetTime)
                m_State = State.None ;
        }
    }
    public void Awake()
    {
        m_State = State.None;
    }

    /// <summary>
    /// Clears the completion flags and all byte counters.
    /// </summary>
    public void Setup()
    {
        isDone = false;
        isError = false;
        TotalBytes = 0;
        downloadBytes = 0;
        downloadedBytes = 0;
    }
    /// <summary>
    /// Also records the total used by GetProgerss and sets SetupEnd.
    /// </summary>
    public void Setup(long totalbytes)
    {
        Setup();
        TotalBytes = totalbytes;
        m_State |= State.SetupEnd;
    }
    public long TotalBytes { get; private set; }

    /// <summary>
    /// Floors downloadBytes over TotalBytes as a percent, e.g. 25 MB of 100 MB gives 25.
    /// </summary>
    public int GetProgerss()
    {
        return Mathf.FloorToInt((float)downloadBytes / TotalBytes * 100);
    }

    /// <summary>
    /// Gives every request made through this client a 30-second timeout (30,000 ms).
    /// </summary>
    private class MyWebClient : System.Net.WebClient
    {
        protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
        {
            System.Net.WebRequest request = base.GetWebRequest(uri);
            request.Timeout = 1000 * 30;
            return request;
        }
    }

    /// <summary>
    /// Deletes earlier files, then opens the URL once only to read Content-Length, throwing a
    /// WebException if it is absent or unparsable, which the catch turns into isError. The download
    /// itself then runs asynchronously into the temp path and ends in OnDownloadComplete.
    /// </summary>
    public void downloadFile(string uriString, string fileName)
    {
        isDone = false;
        fileTempPath = Application.temporaryCachePath + "/" + fileName + ".!wf";
        filePath = Application.temporaryCachePath + "/" + fileName;
        var uri = new System.Uri(uriString);

        if (System.IO.File.Exists(fileTempPath))
            System.IO.File.Delete(fileTempPath);
        if (System.IO.File.Exists(filePath))
            System.IO.File.Delete(filePath);
        m_State |= State.DownloadStart;
        try
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            using (var client = new MyWebClient())
            {
                currentClient = client;
                using(System.IO.Stream stream = client.OpenRead(uri))
                { 
                    // contentLength is what OnDownloadComplete compares the finished file's size
                    // against.
                    if (!long.TryParse(client.ResponseHeaders["Content-Length"], out contentLength))
                        throw new System.Net.WebException("No Content-Length");
                }
                client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(OnDownloadComplete);
                client.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(OnUpdateDownloadProgress);
                client.DownloadFileAsync(uri, fileTempPath);
            }
        }
        catch (System.Net.WebException e)
        {
            DownloadFailed(e);
        }
        ;
    }

    bool ValidateServerCertificate(
        object sender,
        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain,
        System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {

        CerficateShowDebugLog(certificate);

        if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
        {
            Debug.Log("サーバー証明書の検証に成功しました");
            return true;
        }
        if (TrustedThumbprints.Contains(((System.Security.Cryptography.X509Certificates.X509Certificate2)certificate).Thumbprint))
        {
            return true;
        }

        if ((sslPolicyErrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != System.Net.Security.SslPolicyErrors.None)
            return false;
        for (int i = 0; i < chain.ChainStatus.Length; ++i)
            if ((chain.ChainStatus[i].Status & ~IgnoreChainStatus) != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError)
                return false;
        for (int i = 0; i < chain.ChainElements.Count; i++)
        {
            var element = chain.ChainElements[i];
            if (TrustedThumbprints.Contains(element.Certificate.Thumbprint))
            {
                Debug.Log("サーバー証明書の検証に成功しました");
                TrustedThumbprints.Add(element.Certificate.Thumbprint);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the certificate's subject, issuer, validity, key and serial fields to the log as one
    /// message.
    /// </summary>
    private void CerficateShowDebugLog(System.Security.Cryptography.X509Certificates.X509Certificate certificate)
    {
        string lineFeed = Environment.NewLine;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("Subject :" + certificate.Subject + lineFeed);
        stringBuilder.Append("Issuer  :" + certificate.Issuer + lineFeed);
        stringBuilder.Append("Format  :" + certificate.GetFormat() + lineFeed);
        stringBuilder.Append("ExpirationDate :" + certificate.GetExpirationDateString() + lineFeed);
        stringBuilder.Append("EffectiveDate : " + certificate.GetEffectiveDateString() + lineFeed);
        stringBuilder.Append("KeyAlgorithm : " + certificate.GetKeyAlgorithm() + lineFeed);
        stringBuilder.Append("PublicKey : " + certificate.GetPublicKeyString() + lineFeed);
        stringBuilder.Append("SerialNumber : " + certificate.GetSerialNumberString() + lineFeed);
        Debug.Log(stringBuilder.ToString());
    }
    /// <summary>
    /// Sends a HEAD request and reports the Content-Length header value; an exception or non-200
    /// status reports 0, and a missing or unparsable header also yields 0 because TryParse leaves
    /// the output at 0.
    /// </summary>
    public IEnumerator getContentLength(string downloadUrl, UnityEngine.Events.UnityAction<long> callback)
    {
        HTTP.Request theRequest = new HTTP.Request("HEAD", downloadUrl);
        yield return theRequest.Send();
        while (!theRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (theRequest.exception != null || theRequest.response.status != 200)
        {
            Debug.LogError(theRequest.exception != null ? (object)theRequest.exception.Message : theRequest.response.status);
            callback(0);
            yield break;
        }
        else
        {
            HTTP.Response response = theRequest.response;
            long length;
            long.TryParse(response.headers.Get("Content-Length"), out length);
            callback(length);
        }

    }




    /// <summary>
    /// Cancel and error both delete the temp file and set isError. Otherwise the temp file must
    /// exist and match contentLength exactly before it is renamed and isDone is set; a size
    /// mismatch sets isError and leaves the temp file.
    /// </summary>
    private void OnDownloadComplete(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        if (e.Cancelled)
        {
            if (System.IO.File.Exists(fileTempPath))
                System.IO.File.Delete(fileTempPath);

            isError = true;
            Debug.Log("Download Canceled.");
            return;
        }
        else if (e.Error != null)
        {
            isError = true;
            if (System.IO.File.Exists(fileTempPath))
                System.IO.File.Delete(fileTempPath);

            Debug.LogError("Download Error (" + e.Error.Message + ").");
            return;
        }

        if (System.IO.File.Exists(fileTempPath))
        {
            System.IO.FileInfo info = new System.IO.FileInfo(fileTempPath);
            if (info.Length == contentLength)
            {
                System.IO.File.Move(fileTempPath, filePath);
                // Carries the received bytes forward as the base for the next file's progress.
                downloadedBytes = downloadBytes;
                isDone = true;
                Debug.Log("Download Complete!!!");
            }
            else
            {
                Debug.LogError("Download Error (Can't match size).");
                Debug.LogError("FILESIZE: " + info.Length + "  CLENGTH: " + contentLength);
                isError = true;
            }
        }
        else
        {
            Debug.Log("Download Error (File Not Exist).");
            Debug.Log(fileTempPath);
            isError = true;
        }
    }

    private void DownloadFailed(System.Net.WebException e)
    {
        Debug.LogError("Download Error (" + e.Message + ")");
        isError = true;
    }


    private void OnUpdateDownloadProgress(object sender, System.Net.DownloadProgressChangedEventArgs e)
    {
        // Adds this file's received bytes to those of earlier files, e.g. 40 MB earlier and 10 MB
        // now gives 50 MB.
        downloadBytes = e.BytesReceived + downloadedBytes;
    }

    /// <summary>
    /// CancelAsync leads OnDownloadComplete to see Cancelled, which removes the temp file.
    /// </summary>
    public void Cancel()
    {
        if (currentClient != null)
        {
            currentClient.CancelAsync();
        }
    }
}
