using UnityEngine;

/// <summary>
/// APIのURL格納用クラス。
/// </summary>
public abstract class APIURLFormatter
{
    /// <summary> `baseUrl`取得。 </summary>
    public abstract string baseUrl { get; }

    /// <summary> `baseUrl`+アプリAPI取得フォーマット:UUID。 </summary>
    /// <remarks>`0:Uuid`</remarks>
    protected abstract string AppsAPIFormatByUUID { get; }
    /// <summary> `baseUrl`+アプリAPI取得フォーマット:CODE 。 </summary>
    /// <remarks>`0:Code`</remarks>
    protected abstract string AppsAPIFormatByCode { get; }

    /// <summary> アプリAPI:UUID + ログイン情報 -> URLを取得 </summary>
    public abstract string GetApiForUUIDLoginURL(string email, string password);

    // for login columns {0}:email{1}:password
    public const string LoginColumnFormat = "&email={0}&password={1}&device_id={2}";

    /// <summary> アプリAPI:CODE + ログイン情報 -> URLを取得　</summary>
    public abstract string GetApiForCodeLoginURL(string email, string password);

    /// <summary> アプリAPI:UUID -> URLを取得 </summary>
    public virtual string GetApiForUUIDURL { get; }

    /// <summary> アプリAPI:CODE -> URLを取得 </summary>
    public abstract string GetApiForCodeURL(string code);

    /// <summary> アプリAPI:CODE( ビルド時の `_Code` 日本語に差し替え) -> URLを取得 </summary>
    public abstract string GetApiForCodeURL();
}
