/*
 * Holds one entry of a file-existence reply: a file name and whether the server already has a file
 * of that name; missing keys leave null and false.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ファイル解析クラス。
/// </summary>
public class FileExistData
{
    /// <summary>
    /// ファイル解析情報のデコード。
    /// </summary>
    public FileExistData (Dictionary<string, object> dictionary)
    {
        if (dictionary.ContainsKey("file_name"))
        {
            file_name = Convert.ToString(dictionary["file_name"]);
        }

        if (dictionary.ContainsKey("exist"))
        {
            exist = Convert.ToBoolean(dictionary["exist"]);
        }
    }

    /// <summary> リクエスト先に保存されるファイル名。 </summary>
    public string file_name { get; private set; }
    
    /// <summary> 同名のファイルがリクエスト先に保存してあるかどうか。 </summary>
    public bool exist { get; private set; }
}
