/*
 * Decodes one content item from a parsed JSON dictionary. It covers identifiers, text, thumbnail
 * and video URLs, playback settings, duration, file size, and a list of ButtonData built from the
 * nested buttons array. Every key is optional and a missing one keeps its default, except
 * buttonList, which the constructor always creates.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// コンテンツ情報格納クラス。
/// </summary>
public class ContentsData
{
    /// <summary>
    /// コンテンツ情報のデコード。
    /// </summary>
    public ContentsData(Dictionary<string, object> dictionary)
    {
        // Convert.ToInt32 rounds non-integer numbers and throws OverflowException outside the int
        // range; item_index, next_item_index and content_duration all follow these rules.
        if (dictionary.ContainsKey("item_index"))
        {
            item_index = Convert.ToInt32(dictionary["item_index"]);
        }

        if (dictionary.ContainsKey("content_id"))
        {
            content_id = Convert.ToString(dictionary["content_id"]);
        }

        if (dictionary.ContainsKey("content_title"))
        {
            content_title = Convert.ToString(dictionary["content_title"]);
        }

        if (dictionary.ContainsKey("item_description"))
        {
            item_description = Convert.ToString(dictionary["item_description"]);
        }

        if (dictionary.ContainsKey("hide_item_description"))
        {
            hide_item_description = Convert.ToBoolean(dictionary["hide_item_description"]);
        }

        if (dictionary.ContainsKey("content_type"))
        {
            content_type = Convert.ToString(dictionary["content_type"]);
        }

        if (dictionary.ContainsKey("content_thumbnail_url"))
        {
            string _url = Convert.ToString(dictionary["content_thumbnail_url"]);
            // An empty thumbnail URL leaves content_thumbnail_url null rather than being run
            // through GetLeftPartURL.
            if (!string.IsNullOrEmpty(_url)){
                content_thumbnail_url = PathUtility.GetLeftPartURL(_url);
            }
        }

        // 非対応httpはhttpへ飛ばし対応http化
        if (dictionary.ContainsKey("content_streaming_video_url"))
        {
            string contents_video_url = Convert.ToString(dictionary["content_streaming_video_url"]);
            if (!string.IsNullOrEmpty(contents_video_url))
            {
                // The check is a substring test anywhere in the URL, not only at the scheme. An
                // http URL whose path or query contains "https" is therefore also passed through
                // GetHttpsToHttpURL.
                if (contents_video_url.Contains("https"))
                {
                    content_streaming_video_url = PathUtility.GetHttpsToHttpURL(contents_video_url);
                }
                else
                {
                    content_streaming_video_url = contents_video_url;
                }
            }
        }

        // Unlike the other thumbnail, the serial thumbnail is stored without GetLeftPartURL, and
        // an empty value is kept as an empty string.
        if(dictionary.ContainsKey("content_serial_thumbnail_url"))
        {
            content_serial_thumbnail_url = Convert.ToString(dictionary["content_serial_thumbnail_url"]);
        }

        if (dictionary.ContainsKey("content_download_video_url"))
        {
            string download_url = Convert.ToString(dictionary["content_download_video_url"]);
            // Null and empty values both end up as string.Empty, while a missing key leaves null,
            // so a check for "no download URL" needs string.IsNullOrEmpty.
            if (!string.IsNullOrEmpty(download_url))
            {
                content_download_video_url = download_url;
            }
            else
            {
                content_download_video_url = string.Empty;
            }
        }

        if (dictionary.ContainsKey("content_control"))
        {
            content_control = Convert.ToString(dictionary["content_control"]);
        }
        
        if (dictionary.ContainsKey("next_item_index"))
        {
            next_item_index = Convert.ToInt32(dictionary["next_item_index"]);
        }

        if (dictionary.ContainsKey("content_file_size"))
        {
            // Convert.ToInt64 keeps sizes above the int range, such as 3,000,000,000 bytes.
            content_file_size = Convert.ToInt64(dictionary["content_file_size"]);
        }

        // Created before the key check so that buttonList is empty, not null, when the item has no
        // buttons.
        buttonList = new List<ButtonData>();
        if ( dictionary.ContainsKey("buttons"))
        {
            var buttons = dictionary["buttons"] as List<object>;

            foreach (object button in buttons)
            {
                // Each array element is cast to a dictionary and handed to ButtonData, keeping the
                // array order.
                var button_dictionary = button as Dictionary<string, object>;
                buttonList.Add(new ButtonData(button_dictionary));
            }
        }
        if (dictionary.ContainsKey("content_duration"))
        {
            content_duration = Convert.ToInt32(dictionary["content_duration"]);
        }
        
    }

    /// <summary> アイテム番号(配列の順番)。</summary>
    public int item_index { get; private set; }
    /// <summary> コンテンツID。 </summary>
    public string content_id { get; private set; }
    /// <summary> コンテンツタイトル。</summary>
    public string content_title { get; private set; }
    /// <summary> コンテンツ説明文。 </summary>
    public string item_description { get; private set; }

    /// <summary> 説明文を非表示にしたかどうか。  </summary>
    public bool hide_item_description { get; private set; }

    /// <summary> コンテンツタイプ。  </summary>
    public string content_type { get; private set; }

    /// <summary> 動画サムネイルのアップロードしたURL</summary>
    public string content_thumbnail_url { get; private set; }

    /// <summary> バリアブルビットレートのURL  </summary>
    public string content_streaming_video_url { get; private set; }

    /// <summary> ダウンロード用のURL</summary>
    public string content_download_video_url { get; private set; }

    /// <summary> 動画の再生コントロール。 </summary>
    public string content_control { get; private set; }

    /// <summary> 連続再生用サムネイルのURL。 </summary>
    public string content_serial_thumbnail_url{ get; private set;}
	
	/// <summary> 次のアイテムのindex 。 </summary>
    public int next_item_index { get; private set; }

    /// <summary>
    /// ボタンリスト
    /// </summary>
    public List<ButtonData> buttonList;

    /// <summary> 動画再生時間。 </summary>
    public int content_duration { get; private set; }

    /// <summary>
    /// The constructor does not set size; it stays 0 unless assigned from outside, unlike
    /// content_file_size.
    /// </summary>
    public long size;

    /// <summary> コンテンツファイルサイズ。 </summary>
    public long content_file_size { get; private set; }
}
