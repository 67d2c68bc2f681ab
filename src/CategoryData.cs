/*
 * Decodes one category entry from a parsed JSON dictionary into properties; Dump writes a summary
 * of some of them to the Unity log.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

/// <summary>
/// カテゴリ情報格納クラス。
/// </summary>
public class CategoryData
{
    /// <summary>
    /// カテゴリ情報のデコード
    /// </summary>
    public CategoryData(Dictionary<string, object> dictionary)
    {
        // The fallback applies only when the key exists with an empty or null value; a missing key
        // leaves asset_bundle_url null. It reads MainPlayer.Instance.appData, so app data must be
        // loaded before categories are decoded.
        if (dictionary.ContainsKey("asset_bundle_url"))
        {
            asset_bundle_url = Convert.ToString(dictionary["asset_bundle_url"]);

            if (string.IsNullOrEmpty(asset_bundle_url))
            {
                // 空の場合親のアセットバンドルURLを利用する（今後アセットバンドルなしの実装をした場合向けのかんすう）
                asset_bundle_url = MainPlayer.Instance.appData.asset_bundle_url;
            }
        }

        if (dictionary.ContainsKey("scene_name"))
        {
            scene_name = Convert.ToString(dictionary["scene_name"]);
        }

        if (dictionary.ContainsKey("category_id"))
        {
            category_id = Convert.ToInt32(dictionary["category_id"]);
        }

        if (dictionary.ContainsKey("category_name"))
        {
            category_name = Convert.ToString(dictionary["category_name"]);
        }

        if (dictionary.ContainsKey("circle_logo_image_url"))
        {
            string _url = Convert.ToString(dictionary["circle_logo_image_url"]);
            // An empty URL leaves the property null instead of being passed through
            // GetLeftPartURL.
            if (!string.IsNullOrEmpty(_url)){

                circle_logo_image_url = PathUtility.GetLeftPartURL(_url);
            }
            
        }

        if (dictionary.ContainsKey("published_at"))
        {
            // A null value yields DateTime.MinValue. A string is parsed with the current culture's
            // date rules and throws FormatException if it cannot be read.
            published_at = Convert.ToDateTime(dictionary["published_at"]);
        }
    }

 
    ///デフォルトコンストラクタ
    public CategoryData()
    {
    }

    /// <summary>
    /// アセットバンドルのURL。
    /// </summary>
    public string asset_bundle_url { get; private set; }

    /// <summary>
    /// シーン名
    /// </summary>
    public string scene_name { get; set; }

    /// <summary>
    /// カテゴリID。※内部処理
    /// </summary>
    public int category_id { get; private set; }

    /// <summary>
    /// カテゴリ名
    /// </summary>
    public string category_name { get; private set; }

    /// <summary>
    /// 円形ロゴ画像URL。
    /// </summary>
    public string circle_logo_image_url { get; private set; }

    /// <summary>
    /// 公開日時。
    /// </summary>
    public DateTime published_at { get; private set; }

    public void Dump()
    {
        var newLine = Environment.NewLine;
        var sb = new StringBuilder();
        sb.Append("------------Category---------------" + newLine);
        // Dump leaves out scene_name and published_at, and a null string prints as nothing after
        // the colon.
        sb.Append("category_id : " + category_id +newLine);
        sb.Append("category_name : " + category_name +newLine);
        sb.Append("circle_logo_image_url : " + circle_logo_image_url +newLine);
        sb.Append("asset_budle_url : " + asset_bundle_url +newLine);

        Debug.Log(sb.ToString());
    }
}
