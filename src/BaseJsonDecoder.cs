/*
 * Base for decoders that fetch and apply JSON as coroutines. The constructor stores the code flag
 * and the MonoBehaviour that subclasses use to start coroutines, reads the decode URL from
 * JSONManager once, and clears IsTransferFile, which only subclasses can set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseJsonDecoder
{
    protected bool Iscode;
    protected string DecodeURL;
    protected MonoBehaviour behavior;

    /// <summary>
    /// json更新中は新たなjsonの更新処理が行われないようにする
    /// iOSで画面をステレオ化・シネスコ化をしたときに Failed to network connection となってしまうのが原因（重複した処理が原因で落ちていた）
    /// </summary>
    protected bool IsUpdate;

    public BaseJsonDecoder(bool iscode, MonoBehaviour _behavior)
    {
        this.Iscode = iscode;
        this.behavior = _behavior;
        IsTransferFile = false;
        DecodeURL = JSONManager.Instance.GetDecodeURL();
    }

    public abstract IEnumerator ExecDecode();

    public bool IsTransferFile
    {
        get;
        protected set;
    }
}
