using UnityEngine;

/// <summary>
/// Package name and version name of the installed app.
/// </summary>
public static class AndroidBundleVersionManager
{
    public static string GetAppPackageName_Android()
    {
        return Application.identifier;
    }

    public static string GetAppVersionName_Android()
    {
        return Application.version;
    }
}
