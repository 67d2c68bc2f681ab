/// <summary>
/// ダウンロードするファイルのURLと保存するファイル名
/// </summary>
public class DownloadPathInfo
{
    /// <summary>
    /// Both are set only in the constructor; a null or empty URL is accepted and is what IsURLEmpty
    /// tests.
    /// </summary>
    public string DownloadURL { get; private set; }
    public string FileName { get; private set; }

    public DownloadPathInfo(string downloadUrl, string fileName)
    {
        DownloadURL = downloadUrl;
        FileName = fileName;
    }

    /// <summary>
    /// URLが無い（nullか空）
    /// </summary>
    public bool IsURLEmpty()
    {
        return string.IsNullOrEmpty(DownloadURL);
    }
}
