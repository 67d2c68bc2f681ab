/*
 * Builds the JSON API URLs that look up an app by UUID or by code, optionally with login
 * credentials. Each format property is recomputed on every access from JSONManager's API version,
 * Unity version, platform and debug setting, leaving {0} for the UUID or code.
 */
using UnityEngine;

/// <summary>
/// APIのURL格納用クラス。
/// </summary>
public class CMSUrlFormatter:APIURLFormatter
{
    public override string baseUrl { get { return "https://api.content-host.example/api/"; } }

    protected override string AppsAPIFormatByUUID
    {
        // The query ends with the debug value, so the login columns appended later can start
        // directly with &.
        get { return baseUrl + JSONManager.apiVer+ "/apps/?uuid={0}&format=json&ab=" + JSONManager.GetUnityVersion + "&os=" + JSONManager.GetPlatform.ToString() + "&debug=" + JSONManager.GetDebugColume.ToString(); }
    }

    protected override string AppsAPIFormatByCode
    {
        get { return baseUrl + JSONManager.apiVer + "/apps/?code={0}&format=json&ab=" + JSONManager.GetUnityVersion + "&os=" + JSONManager.GetPlatform.ToString() + "&debug=" + JSONManager.GetDebugColume.ToString(); }
    }

    public override string GetApiForUUIDURL
    {
        get
        {
            return string.Format(AppsAPIFormatByUUID, JSONManager.Instance.GetAppUUID);
        }
    }

    public override string GetApiForUUIDLoginURL(string email,string password)
    {
        string uuid = MainPlayer.Instance.userData.m_DeviceGuid.GetUUID();
        // Email and password are percent-encoded with Uri.EscapeDataString, so "a b@x" becomes
        // "a%20b%40x". The UUID, code and device id are inserted as given.
        return string.Format(AppsAPIFormatByUUID, JSONManager.Instance.GetAppUUID)+string.Format(LoginColumnFormat, System.Uri.EscapeDataString(email), System.Uri.EscapeDataString(password), uuid) ;
    }

    public override string GetApiForCodeLoginURL(string email, string password)
    {
        string uuid = MainPlayer.Instance.userData.m_DeviceGuid.GetUUID();
        return string.Format(AppsAPIFormatByCode, JSONManager.Instance.GetCode)+string.Format(LoginColumnFormat, System.Uri.EscapeDataString(email), System.Uri.EscapeDataString(password), uuid);
    }

    /// <summary>
    /// The code is inserted as given, without escaping.
    /// </summary>
    public override string GetApiForCodeURL(string code)
    {
        return string.Format(AppsAPIFormatByCode, code);
    }

    public override string GetApiForCodeURL()
    {
        return string.Format(AppsAPIFormatByCode, JSONManager.Instance.GetCode);
    }
}
