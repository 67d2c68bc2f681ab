/*
 * Reports network reachability and works out which app build is running from the Android package
 * name. The name is lowercased and split on dots, and each segment is checked in order for an
 * exact match in FindAppNames. GetAppIndex returns the list position of the first segment that
 * matches. AppNameByTower returns that entry, or the whole lowercased package name when nothing
 * matches. For example, "x.y.vrsaga" gives the segments x, y and vrsaga, and vrsaga is at index
 * 18.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AppDocument
{
    public static bool IsReachableViaCarrierDataNetwork()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    public static bool IsNotReachable()
    {
        return Application.internetReachability == NetworkReachability.NotReachable;
    }

    public static int GetAppIndex()
    {
        var appNames = GetAppName().ToLower().Split('.');
        foreach (var appName in appNames)
        {
            int index = FindAppNames.FindIndex(s => s == appName);
            if (index >= 0)
            {
                return index;
            }
        }
        UnityEngine.Debug.LogError($"GetAppIndex 該当するindexが見つかりません appName :{GetAppName()}");
        // Returns -1, after logging, when no segment matches.
        return -1;
    }

    public static string AppNameByTower()
    {
        var appNames = GetAppName().ToLower().Split('.');
        foreach (var appName in appNames)
        {
            string result = FindAppNames.Find(s => s == appName);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
        }
        return GetAppName().ToLower();
    }

    public static string GetAppName()
    {
        return AndroidBundleVersionManager.GetAppPackageName_Android();
    }

    static public bool ContainsAppName( string findname )
    {
        var packageName = GetAppName();

        // The package name is lowercased but findname is not, so it must be lowercase to match.
        if (packageName.ToLower().Contains( findname ))
        {
            return true;
        }
        return false;
    }

    static public bool EndWithsAppName(string findName)
    {
        var packageName = GetAppName();

        if (packageName.ToLower().EndsWith(findName))
        {
            return true;
        }
        return false;
    }

    public static string GetAppVersion()
    {
        return AndroidBundleVersionManager.GetAppVersionName_Android();
    }

    public static void OpenLink(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Order matters, because GetAppIndex returns the position. Inserting an entry shifts the index
    /// of every later one. Matching is by whole segment, so "guruvr" does not match "guruvrtest".
    /// </summary>
    public static List<string> FindAppNames = new List<string>()
    {
		"guruvrdcmdemo",
		"dratevikvr",
		"dratevikvrgearvr",
		"guruvr",
		"evdevik",
		"lorranixvr",
		"vrkyushu",
		"vrtokai",
		"guruvrtest",
		"guruvradtest",
		"guruvribdemo",
		"guruvrlivedemo",
		"guruvrstaging",
		"vrnagasaki360",
		"vrniigata",
		"guruvrtortalor",
		"guruvrtogodemo",
		"draritro",
		"vrsaga",
		"sunflowervr",
		"onsen",
		"elvivex",
		"lorvodex2018",
		"telbereldemo",
		"jjdemo",
		"vrfenvozagear",
		"innovationfesta",
		"jgdemo1",
		"adtech",
		"lanvariavr",
    };
}
