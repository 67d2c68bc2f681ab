/*
 * Bundles the request and the response for a file-existence check. The request lists the file
 * names in the temporary cache and identifies the app either by UUID (parameterless constructor)
 * or by code. GetColumn turns the request into form fields, and the response decodes the server's
 * files array into FileExistData items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ファイル存在確認API宛先パラメータ。
/// </summary>
public class FileExistApiParameter
{
    /// <summary>
    /// 空コンストラクタ
    /// </summary>
    public FileExistApiParameter()
    {
        // Here the request identifies the app by the UUID JSONManager currently holds, with an
        // empty code.
        request = new Request();
        response = new Response();
    }
    /// <summary>
    /// コードコンストラクタ。
    ///     コードのアップロードで使用。
    /// </summary>
    /// <param name="code"></param>
    public FileExistApiParameter(string code)
    {
        request = new Request(code);
        response = new Response();
    }

    /// <summary> ファイル存在確認 リクエスト </summary>
    public FileExistApiParameter.Request request;

    /// <summary> ファイル存在確認 レスポンス </summary>
    public FileExistApiParameter.Response response;

    public class Request
    {
        /// <summary> APIのパス。 </summary>
        public const string File_ExistPath = "file_exist";

        /// <summary> ファイル存在確認 Request 除外リスト</summary>
        public readonly string[] RequestExcludes = { ".json", ".!wf", ".DS_Store",".sqlite" };

        /// <summary>  
        /// コード
        ///     ローカルから接続時に設定 
        /// </summary>
        public string code;

        /// <summary>  
        /// uuid
        ///     リリースアプリから接続時に設定 
        /// </summary>
        public string uuid;

        /// <summary>  
        /// 対応フォーマット
        ///     json or xml
        /// </summary>
        public string format;

        /// <summary>  
        /// ローカルの一時キャッシュにあるコンテンツ一覧
        /// </summary>
        public string files;
        
    	/// <summary>
    	/// 空コンストラクタ
    	/// </summary>
    	public Request()
        {
            code = string.Empty;
            uuid = JSONManager.Instance.GetAppUUID;
            format = Constants.FormatType.json.ToString();
            // The file list is collected at construction, so files added to the cache later are
            // left out until a new Request is created. GetJoinFiles can use RequestExcludes here
            // because field initializers run before the constructor body.
            files = GetJoinFiles();
        }
        /// <summary>
        /// コードコンストラクタ
        /// </summary>
        public Request(string _code)
        {
            code = _code;
            uuid = string.Empty;
            format = Constants.FormatType.json.ToString();
            files = GetJoinFiles();
        }

        /// <summary>
        /// ファイル存在確認 Requestのカラムを取得
        /// </summary>
        /// <returns>カラム</returns>
        public Dictionary<string, string> GetColumn()
        {
            Dictionary<string, string> _dictionary = new Dictionary<string, string>();

            // Only non-empty identifiers are sent, so a request carries code or uuid depending on
            // the constructor used; format and files are always added.
            if (!string.IsNullOrEmpty(code))
            {
                _dictionary.Add("code", code);
            }
            if (!string.IsNullOrEmpty(uuid))
            {
                _dictionary.Add("uuid", uuid);

            }
            _dictionary.Add("format", format);
            _dictionary.Add("files", files);

            return _dictionary;
        }

        /// <summary>
        /// 一時キャッシュ直下のファイル一覧を取得。
        /// </summary>
        /// <returns>導入ファイルリスト</returns>
        private string GetJoinFiles()
        {
            System.IO.FileInfo[] fileInfos = PathUtility.GetTemporaryCachePathAllFiles(string.Empty);

            var list = new List<string>();

            foreach (System.IO.FileInfo fileInfo in fileInfos)
            {
                // Exclusion is a substring test on the name, so besides x.json it also skips names
                // such as x.json.bak or y.sqlite-journal. For example, a.jpg, b.json and .DS_Store
                // leave only a.jpg.
                string Exlude = Array.Find(RequestExcludes, str => fileInfo.Name.Contains(str));
                
                if( ! string.IsNullOrEmpty( Exlude  ) ) { 
                    continue; 
                };

                list.Add(fileInfo.Name);
             
            }

            return PathUtility.GetCSVDataToString( list );
        }
    }

    public class Response
    {
        public AppData AppsData;

        /// <summary>
        /// ファイル解析情報のリスト
        /// </summary>
        public List<FileExistData> FileExistList { get; private set; }

        /// <summary>
        /// ファイル存在確認 Responseのデコード。
        /// 引数：String
        /// </summary>
        public void Decode(object obj)
        {
            var APIResult = obj as Dictionary<string, object>;

            // Without a files key, FileExistList is left as it was, which is null if no earlier
            // Decode found one. With the key, the list is replaced by a new one in the array's
            // order.
            if (APIResult.ContainsKey("files"))
            {
                FileExistList = new List<FileExistData>();
                var files = APIResult["files"] as List<object>;

                foreach (object file in files)
                {
                    var files_dictionary = file as Dictionary<string, object>;
                    FileExistList.Add(new FileExistData(files_dictionary));
                }
            }
        }
    }

}
