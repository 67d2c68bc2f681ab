/*
 * Holds the application settings decoded from a parsed JSON object given as a string-keyed
 * dictionary. The constructor copies each recognised key into a read-only property, converting it
 * with System.Convert, and every key is optional.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アプリケーション情報格納クラス。
/// </summary>
public class AppData
{
    /// <summary>
    ///  アプリケーション情報のデコード
    /// </summary>
    public AppData(Dictionary<string, object> dictionary)
    {
        // A missing key leaves the default: null for strings, false for flags and 0 for app_id. A
        // key that is present with a null value gives an empty string, false or 0, since Convert
        // treats null that way.
        if (dictionary.ContainsKey("app_name"))
        {
            app_name = Convert.ToString(dictionary["app_name"]);
        }

        if (dictionary.ContainsKey("app_language"))
        {
            app_language = Convert.ToString(dictionary["app_language"]);
        }

        if(dictionary.ContainsKey("app_uuid"))
        {
            app_uuid = Convert.ToString(dictionary["app_uuid"]);
        }

        if(dictionary.ContainsKey("preview_mode"))
        {
            // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the strings "true"
            // and "false" in any letter case; any other text throws FormatException.
            preview_mode = Convert.ToBoolean(dictionary["preview_mode"]);
        }

        if (dictionary.ContainsKey("debug_mode"))
        {
            debug_mode = Convert.ToBoolean(dictionary["debug_mode"]);
        }

        if (dictionary.ContainsKey("asset_bundle_url"))
        {
            // This value is also the fallback CategoryData uses when a category has an empty asset
            // bundle URL, so app data has to be decoded before categories.
            asset_bundle_url = Convert.ToString(dictionary["asset_bundle_url"]);
        }

        if (dictionary.ContainsKey("landing_page_url"))
        {
            landing_page_url = Convert.ToString(dictionary["landing_page_url"]);
        }

        if (dictionary.ContainsKey("user_id"))
        {
            user_id = Convert.ToString(dictionary["user_id"]);
        }

        if (dictionary.ContainsKey("app_id"))
        {
            // Convert.ToInt32 rounds a floating-point value to the nearest even integer on ties,
            // so 2.5 gives 2 and 3.5 gives 4. It throws OverflowException outside the int range.
            app_id = Convert.ToInt32(dictionary["app_id"]);
        }

        if (dictionary.ContainsKey("terms_page_url"))
        {
            terms_page_url = Convert.ToString(dictionary["terms_page_url"]);
        }

        if (dictionary.ContainsKey("privacy_policy_page_url"))
        {
            privacy_policy_page_url = Convert.ToString(dictionary["privacy_policy_page_url"]);
        }
        if (dictionary.ContainsKey("app_bundle_id"))
        {
            app_bundle_id = Convert.ToString(dictionary["app_bundle_id"]);
        }
        
    }

    /// <summary> アプリ名。  </summary>
    public string app_name { get; private set; }


    /// <summary>
    /// アプリの言語
    /// </summary>
    public string app_language { get; private set; }

   /// <summary>
   /// アプリケーションUUID
   /// </summary>
    public string app_uuid { get; private set; }

    /// <summary> アプリケーションのプレビューモード。 </summary>
    public bool preview_mode { get; private set; }

    /// <summary> アプリケーションのデバッグモード。</summary>
    public bool debug_mode { get; private set; }

    /// <summary> アセットバンドルのURL。</summary>
    public string asset_bundle_url { get; private set; }

    /// <summary> ランディングページのURL。 </summary>
    public string landing_page_url { get; private set; }

    /// <summary> ユーザ名称(運営者名)。 </summary>
    public string user_id { get; private set; }

    /// <summary> Unity軽量版(ARCore)で使用しているBundle Identifier </summary>
    public string app_bundle_id { get; private set; }

    /// <summary>
    /// Pravacy Policy page のURL。
    /// </summary>
    public string privacy_policy_page_url { get; private set; }
    /// <summary>
    ///  Terms page のURL。
    /// </summary>
    public string terms_page_url { get; private set; }

    /// <summary> アプリID ※内部使用。</summary>
    public int app_id { get; private set; }
}
