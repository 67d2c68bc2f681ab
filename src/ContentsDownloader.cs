/*
 * Sizes and downloads the videos of one scenario. DownloadContentsRoutine first runs
 * CalculateContentLength, which adds the byte length of each distinct video URL to the shared
 * m_SizeInfo total. ShowDiskFullDialog then cancels when free storage is not more than twice that
 * total. Only after that are items downloaded one after another through a VideoDownLoader added to
 * the host's GameObject. Cancellation from any stage arrives through callbacks that set one local
 * flag, and FileDownloadHandler streams each response body straight into a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ContentsDownloader
{
    public event Action DownloadAllCompleteCallback;
    public event Action DownloadForceCanceoCallback;

    public VideoDownLoader videoDownloader;

    /// <summary>
    /// Running total of bytes still to download, shared by every scenario this instance handles:
    /// CalculateContentLength adds to it and CancelAndCompleteScenario takes a scenario's share
    /// back out.
    /// </summary>
    public DownloadSizeInfo m_SizeInfo;

    private List<ContentsData> m_DownloadContentsList; // ダウンロードたちのリスト

    private MonoBehaviour m_Behavior;

    // 汎用MAP
    private Dictionary<int,Dictionary<string,object>> downloadObjDic;

    private Dictionary<string,string> DialogTexts;

    public ContentsDownloader(MonoBehaviour _behavior ,DownloadContents _downloadcontents)
    {
        m_Behavior = _behavior;
        m_SizeInfo = new DownloadSizeInfo();

        DialogTexts = new Dictionary<string,string>();
        EntryDialogtext("diskFullErrorText",Constants.LanguageTextConstants.diskFullErrorText);
    }

    public ContentsDownloader(MonoBehaviour _behavior, DownloadContents _downloadcontents, Action completeCallback)
    :this(_behavior, _downloadcontents)
    {
        DownloadAllCompleteCallback += completeCallback;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the key is already present, so each key may be
    /// registered only once per instance.
    /// </summary>
    private void EntryDialogtext(string key, string text)
    {
        DialogTexts.Add(key,text);
    }

    /// <summary>
    /// Called with a scenario's summed size once it finishes or is cancelled, so the shared total
    /// only counts work still pending.
    /// </summary>
    public void CancelAndCompleteScenario(long removesize)
    {
        m_SizeInfo.RemoveTotalSize(removesize);
        Debug.LogFormat("ダウンロードするSize : {0}",m_SizeInfo.TotalSize);
    }

    /// <summary>
    /// Items without a video URL, or whose file name was already seen, add nothing; each length
    /// request finishes before the next starts, so content.size is set before it is summed.
    /// </summary>
    public IEnumerator CalculateContentLength(ScenarioData scenario)
    {
        List<string> files = new List<string>();
        long scenarioSize = 0;
        foreach (var content in scenario.itemList)
        {
            string downloadUrl;

            if (content.content_download_video_url != null)
            {
                downloadUrl = content.content_download_video_url;

                // Duplicates are detected by file name, not full URL: two URLs both ending in
                // clip.mp4 are measured and counted once.
                if (files.Contains(System.IO.Path.GetFileName(downloadUrl)))
                {
                    continue;
                }
                files.Add(System.IO.Path.GetFileName(downloadUrl));

                 yield return m_Behavior.StartCoroutine(APIConnecter.Instance.getContentLength(downloadUrl, (result) =>
                {
                    content.size = result;
                }));

                Debug.LogFormat("title {0} size {1}", content.content_title, content.size.ToString());
                scenarioSize += content.size;

                m_SizeInfo.AddTotalSize(content.size);
            }
            else
            {
                continue;
            }
        }
        scenario.size = scenarioSize;
        Debug.LogFormat("シナリオタイトル : {0} シナリオの動画合計サイズ : {1} TotalSize : {2}",scenario.scenario_title ,scenario.size, m_SizeInfo.TotalSize);

        Debugger.List(files);
    }

    /// <summary>
    /// Free space on the persistent data volume, as available blocks times block size from the
    /// Android plugin.
    /// </summary>
    public long GetAvailableStorage()
    {
        long availableByts = 0;
        int blockSize = 0;
        int blocks = 0;
        
            blockSize = AndroidPluginConnector.getBlockSize<int>(Application.persistentDataPath);
            blocks = AndroidPluginConnector.getAvailableBlocks<int>(Application.persistentDataPath);
            // The cast to long happens before multiplying so large volumes don't overflow int:
            // 1,000,000 blocks of 4096 bytes is 4,096,000,000, above int.MaxValue.
            availableByts = (long)blocks * blockSize;

        float availableMegaBytes = availableByts / (1048576);
        Debug.LogFormat("ディスク空き容量 : {0}MB", availableMegaBytes);
        return availableByts;
    }
    /// <summary>
    /// dic must hold a ScenarioData under "scenario" and the menu button under "button", both cast
    /// without checks; steps run as measure, disk check, setup, then sequential downloads.
    /// </summary>
    public IEnumerator DownloadContentsRoutine(Dictionary<string,object> dic, DownloadActionInfo actionInfo, Action<GameObject> completeAllCallback)
    {
        var scenario = (ScenarioData)dic["scenario"];
        videoDownloader = m_Behavior.gameObject.AddComponent<VideoDownLoader>();
        var tempContentsList = scenario.itemList;
        yield return m_Behavior.StartCoroutine(CalculateContentLength(scenario));

        // Captured by the dialog and download callbacks; setting it skips or stops the remaining
        // downloads.
        bool isCancel = false;

        yield return m_Behavior.StartCoroutine(ShowDiskFullDialog(() =>
        {
            actionInfo.CancelAllCallback.Invoke();
            isCancel = true;
        },(GameObject)dic["button"],() => isCancel = true));
        if (!isCancel)
        {
            videoDownloader.Setup(m_SizeInfo.TotalSize, tempContentsList.Count);

            for (int i = 0; i < tempContentsList.Count; ++i)
            {
                if (isCancel)
                {
                    break;
                }

                Debug.Log("index " + i);
                DownloadPathInfo videoInfo = new DownloadPathInfo(tempContentsList[i].content_download_video_url,PathUtility.GetVideoFileName(tempContentsList[i].content_download_video_url));
                if(!videoInfo.IsURLEmpty())
                {
                    // Rechecks the button on each report since it may be destroyed mid-download;
                    // Unity treats destroyed objects as null.
                    Action<float> setReceiveCallback = ( progress )=>          
                    {
                        if((GameObject)dic["button"] != null)
                        {
                            GameObject go = (GameObject)dic["button"];
                            go.GetComponent<MenuObject>().SetDownloadProgress(progress);
                        }
                    };
                    // Arguments map to cancel-all, force-cancel, progress and failure; a failure
                    // reports the button to CancelCallBack and, like the others, stops the
                    // remaining items.
                    yield return m_Behavior.StartCoroutine(PrepareVideoDownload(videoInfo,
                    () => 
                    {
                        Debug.LogError("aaa");
                    // ダウンロード中のキャンセルとダウンロード削除の処理
                        actionInfo.CancelAllCallback.Invoke();
                        isCancel = true;
                    },
                    () => 
                    {
                        Debug.LogError("bbb");
                        isCancel = true;                        
                    },
                    setReceiveCallback,
                    () => 
                    {
                        isCancel = true;
                        if (actionInfo.CancelCallBack != null)
                        {
                            actionInfo.CancelCallBack.Invoke((GameObject)dic["button"]);
                        }
                    }
                    ));
                }
                else
                {
                    actionInfo.CancelCallBack.Invoke((GameObject)dic["button"]);
                    break;
                }
            }
            // The completion callback is cleared after use so it fires at most once, and
            // completion requires the "button" key.
            if(!isCancel && completeAllCallback != null && dic.ContainsKey("button"))
            {
                completeAllCallback((GameObject)dic["button"]);
                CancelAndCompleteScenario(scenario.size);
                completeAllCallback = null;
            }
        }
        // A cancelled scenario still returns its bytes to the shared total.
        if (isCancel)
        {
            CancelAndCompleteScenario(scenario.size);
        }
    }

    //サムネイルをダウンロード
    private IEnumerator PrepareThumbnailDownload(DownloadPathInfo info, Action cancelAllCallback, Action ForceCancel, Action faildCallback)
    {
        DownloadForceCanceoCallback = null;
        DownloadForceCanceoCallback += ForceCancel;
        videoDownloader.DownloadFile(info.DownloadURL, info.FileName);
        yield return m_Behavior.StartCoroutine(videoDownloader.ExecDownload(new VideoDownLoader.ExecuteArgs(null, faildCallback, null, cancelAllCallback, ForceCancel)));
    }

    //ビデオをダウンロード
    private IEnumerator PrepareVideoDownload(DownloadPathInfo info, Action cancelAllCallback, Action ForceCancel, Action<float> setReceiveCallBack, Action faiedCallback)
    {
        DownloadForceCanceoCallback = null;
        DownloadForceCanceoCallback += ForceCancel;
        videoDownloader.DownloadFile(info.DownloadURL, info.FileName);
        yield return m_Behavior.StartCoroutine(videoDownloader.ExecDownload(new VideoDownLoader.ExecuteArgs(null, faiedCallback, setReceiveCallBack, cancelAllCallback, ForceCancel)));
    }

    /// <summary>
    /// Needs free space above twice the total: with 500 MB to fetch and 900 MB free, 1000 MB
    /// exceeds 900 MB, so the disk-full dialog shows and both cancel callbacks run. The other
    /// branch expects a GameObject named Dialog to exist.
    /// </summary>
    private IEnumerator ShowDiskFullDialog(Action CancelAllcallback, GameObject buttonGO, Func<bool> ForceCancelAsync)
    {
        long totalSize = m_SizeInfo.TotalSize;
        long diskAvailableSize = GetAvailableStorage();
        Debug.LogFormat("ディスク空き容量　: {0} 総ダウンロードサイズ　: {1} 総ダウンロードサイズの2倍　: {2}", diskAvailableSize, totalSize, totalSize * 2);

        GameObject Dialog = GameObject.Find("Dialog");
        if (totalSize *2 > diskAvailableSize)
        {
            VELDAZA.Dialog.DialogManager.Instance.showDialog(Constants.HitButtonType.MenuItemDownload,buttonGO,Constants.DialogState.DiskFullError, null);
            CancelAllcallback();
            ForceCancelAsync();
        }
        else
        {
            if(Dialog.GetComponent<VELDAZA.Dialog.DialogManager>().HitType == Constants.HitButtonType.DialogButtons)
            {
                buttonGO.SendMessage("HitCancel");
            }
        }
        yield break;
    }
}

/// <summary>
/// Writes each received chunk to a file opened with FileMode.Create, which truncates any existing
/// file, counting bytes in offset.
/// </summary>
public class FileDownloadHandler : UnityEngine.Networking.DownloadHandlerScript
{
    FileStream m_FileStream;
    private int offset;
    private int length;
    public Action<float> progressCallback;
    public Action<int> DataLengthCallback;
    /// <summary>
    /// The supplied buffer is given to the base class as preallocated receive storage, which is why
    /// ReceiveData writes only dataLength bytes of it.
    /// </summary>
    public FileDownloadHandler(string path, byte[] buffer, Action<float> _progressCallback, Action<int> _datalengthcallback) : base(buffer)
    {
        m_FileStream = new FileStream(path, FileMode.Create,FileAccess.Write);
        progressCallback = _progressCallback;
        DataLengthCallback = _datalengthcallback;
        offset = 0;
        length = 0;
    }

    public FileDownloadHandler(string path) : base()
    {
        m_FileStream = new FileStream(path, FileMode.Create,FileAccess.Write);
        offset = 0;
        length = 0;
    }

    public int Length
    {
        get;
        protected set;
    }
    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || data.Length < 1)
        {
            return false;
        }
        m_FileStream.Write(data, 0, dataLength);
        offset += dataLength;
        if (DataLengthCallback != null)
        {
            // Reports the cumulative bytes of this file, not the chunk size.
            DataLengthCallback(offset);
        }

        return true;
    }
    protected override string GetText()
    {
        return base.GetText();
    }
    protected override byte[] GetData()
    {
        Debug.LogError("GetData" + base.GetData());
        return base.GetData();
    }
    protected override void CompleteContent()
    {
        // Flushing and closing here is what makes the file complete before the downloader renames
        // it.
        m_FileStream.Flush();
        m_FileStream.Close();
    }
    protected override void ReceiveContentLength(int contentLength)
    {
        length = contentLength;

    }protected override float GetProgress()
    {
        if(length == 0)
        {
            return 0;
        }
        // e.g. 4 MB written of 16 MB gives 0.25; the progress callback fires each time this value
        // is read.
        float progress = (float)offset / length;
        if (progressCallback != null)
        {
            progressCallback(progress);
        }
        return progress;
    }
}
