/// <summary>
/// ダウンロード待ちの動画の合計サイズ（バイト）
/// </summary>
public class DownloadSizeInfo
{
    /// <summary>
    /// 合計サイズ. ContentsDownloader adds each video's size as it is measured and removes a
    /// scenario's size once that scenario is done.
    /// </summary>
    public long TotalSize { get; private set; }

    public void AddTotalSize(long size)
    {
        TotalSize += size;
    }

    public void RemoveTotalSize(long size)
    {
        TotalSize -= size;
    }
}
