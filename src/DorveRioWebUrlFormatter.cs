/*
 * Builds URLs for app JSON files on a static host. The UUID or code is placed in front of
 * _apps.json, and a random number is appended after ?_= so each request URL differs. Login URLs
 * are not supported and throw NotSupportedException.
 */
using System;
using UnityEngine;

/// <summary>
/// APIのURL格納用クラス。
/// </summary>
public class DorveRioWebUrlFormatter:APIURLFormatter
{
    public override string baseUrl { get { return "http://content-host.example/data/v2/"; } }

    protected override string AppsAPIFormatByUUID
    {
        get { return baseUrl + "{0}_apps.json?_=" + UnityEngine.Random.value; }
    }

    protected override string AppsAPIFormatByCode
    {
        get { return baseUrl + "{0}{1}{2}" + UnityEngine.Random.value; }
    }

    public override string GetApiForUUIDURL
    {
        get
        {
            Debug.LogError(JSONManager.Instance.GetAppUUID);
            return String.Format(AppsAPIFormatByUUID, JSONManager.Instance.GetAppUUID);
        }
    }

    public override string GetApiForCodeURL(string code)
    {
        // The format assembles the pieces, so code abc gives baseUrl + "abc_apps.json?_=" followed
        // by the random value.
        return String.Format(AppsAPIFormatByCode, code, "_apps.json","?_=");
    }

    public override string GetApiForCodeURL()
    {
        return String.Format(AppsAPIFormatByCode, JSONManager.Instance.GetCode,"_apps.json","?_=");
    }


    public override string GetApiForCodeLoginURL(string email,string password)
    {
        throw new NotSupportedException();
    }

    public override string GetApiForUUIDLoginURL(string email, string password)
    {
        throw new NotSupportedException();
    }
}
