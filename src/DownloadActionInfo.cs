using System;
using UnityEngine;

/// <summary>
/// ダウンロード中に呼ぶコールバックの組
/// </summary>
public class DownloadActionInfo
{
    /// <summary>
    /// 全てのダウンロードを取り消す
    /// </summary>
    public Action CancelAllCallback;

    /// <summary>
    /// 一つのシナリオのダウンロードに失敗した時. 引数はそのシナリオのボタン
    /// </summary>
    public Action<GameObject> CancelCallBack;

    /// <summary>
    /// The third callback is accepted but not kept: DownloadContentsRoutine gets the completion
    /// callback as its own argument.
    /// </summary>
    public DownloadActionInfo(Action cancelAllCallback, Action<GameObject> cancelCallBack, Action<GameObject> completeCallBack)
    {
        CancelAllCallback = cancelAllCallback;
        CancelCallBack = cancelCallBack;
    }
}
