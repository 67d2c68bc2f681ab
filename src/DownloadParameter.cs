/*
 * Holds one download's URL and its temporary and final paths under Unity's temporary cache folder,
 * deleting any files already at both paths on construction; data goes to the temp path, and
 * FileMove renames it to the final path.
 */
using System.IO;
using UnityEngine;

public class DownloadParameter
{
    public string FilePath;
    public string FileTempPath;
    public byte[] Buffer;
    public string RequestUrl;

    public DownloadParameter(string filename, string url)
    {
        Buffer = new byte[16*1024*1024];
        RequestUrl = url;

        //保存先の指定
        if(string.IsNullOrEmpty(filename))
        {
            Debug.LogError("filenameが指定されてません");
        }
        FileTempPath = Application.temporaryCachePath + "/" + filename + ".!wf";
        FilePath = Application.temporaryCachePath + "/" + filename;

        FileDelete(FilePath);
        FileDelete(FileTempPath);
    }

    public enum DownloadCategory
    {
        Thumbnail,
        Video
    }

    public void FileDelete(string deleteFilePath)
    {
        if(File.Exists(deleteFilePath))
        {
            File.Delete(deleteFilePath);
        }
    }

    /// <summary>
    /// ファイルの移動処理
    /// TemPathからファイルpathに移動させる
    /// </summary>
    public void FileMove(bool isWrite = false)
    {
        // File.Move throws if FilePath exists, which the constructor's deletion prevents for a
        // fresh instance.
        File.Move(FileTempPath, FilePath);
    }
}
