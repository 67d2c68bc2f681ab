/*
 * Builds base directory strings and their file-URL forms for cached and persistent data per
 * platform. The constructor records the product name and calls only the Android setter. Because
 * each setter is marked Conditional, a call to it is compiled only when its platform symbol is
 * defined, so on other platforms the paths stay null until an enabled setter is called.
 */
using UnityEngine;
using System.IO;
using System.Diagnostics;

public class LocalFilePaths {

    public string TemporaryCachePath;
    public string TemporaryCacheWWWPath;
    public string DataWWWPath;
    public string DataPath;
    public string AssetPath;
    public string AppName; 

    public LocalFilePaths () {
        AppName = Application.productName;
        SetUnityAndroidPath();
	}

    [Conditional("UNITY_EDITOR")]
    public void SetUnityEditorPath()
    {
        TemporaryCachePath = Application.temporaryCachePath + "/";
        TemporaryCacheWWWPath = "file:///" + Application.temporaryCachePath + "/";

        DataPath = Application.persistentDataPath + "/";
        DataWWWPath = "file://" + Application.persistentDataPath + "/";
    }

    [Conditional("UNITY_ANDROID")]
    public void SetUnityAndroidPath()
    {
        TemporaryCachePath = Application.temporaryCachePath + "/";
        TemporaryCacheWWWPath = "file:///" + Application.temporaryCachePath + "/";

        // On Android the persistent data paths become empty strings, not null.
        DataPath = string.Empty;
        DataWWWPath = string.Empty;
    }

    [Conditional("UNITY_IOS")]
    public void SetUnityiOSPath()
    {
        // Points to a VRData folder beside the cache directory, as cache/../VRData/, and creates
        // it when it is absent.
        TemporaryCachePath = Application.temporaryCachePath + "/../VRData/";
        if (!Directory.Exists(TemporaryCachePath) )
        {
            UnityEngine.Debug.LogError("TemporaryCacheディレクトリが存在しないため"+ TemporaryCachePath + "にファイルを作成しました");
            Directory.CreateDirectory(TemporaryCachePath);
        }
        TemporaryCacheWWWPath = "file:///" + Application.temporaryCachePath + "/../VRData/";

        DataPath = Application.persistentDataPath + "/";
        DataWWWPath = "file://" + Application.persistentDataPath + "/";
    }
}
