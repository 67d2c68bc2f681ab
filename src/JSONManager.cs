/*
 * Loads app video and capture content from the CMS and builds its API URLs. The URL variant
 * depends on two things: whether a preview code of the required length is set, and whether login
 * email and password are stored in PlayerPrefs. It also finds the locally cached apps JSON files
 * and filters the scenario lists held by MainPlayer by network reachability and by which scenarios
 * have their downloaded content on disk. Awake must run before the members that read
 * m_ApiParameter or Formatter. ButtonData, OemData and PrivacyPolicyData copy keys from an already
 * decoded JSON dictionary into read-only properties; any key that is absent keeps its default
 * value.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Constants;

/**
 *
 * アプリの動画、キャプチャーをコンテンツをCMSから読み込むクラス
 *
 */
public class JSONManager : SingletonMonoBehaviour<JSONManager>
{
    /// <summary>
    /// Replaced in Awake by a new CMSUrlFormatter, so any value assigned before Awake is discarded;
    /// every URL property below reads from it.
    /// </summary>
    public APIURLFormatter Formatter;

    public const string APPSJSONFILE = "_apps.json";

    public const string LOGINAPPSJSONFILE = "_apps_loggedin.json";

    /// <summary>
    /// Kept as a literal query prefix; it begins with '?', so it can only start a query string and
    /// cannot be appended after one.
    /// </summary>
    public const string TIMESTAMP = "?_=";

    /// <summary>
    /// 全シナリオリスト
    /// </summary>
    /// <value>The scenario list.</value>
    public List<ScenarioData> ScenarioList;

    /// <summary>
    /// アプリのデータ
    /// </summary>
    private AppData appData;

    /// <summary>
    /// IsCode treats this value as a code only when its length equals
    /// PreviewCodeConstants.CODE_LIMIT; SetupAppUUID can overwrite it from the saved "Code"
    /// preference.
    /// </summary>
    public string code;//5文字の英数字Id

    public IDictionary files;

    /// <summary>
    /// Created in Awake; the app_uuid it holds drives GetAppUUID, GetAppsJsonFile and the key
    /// matching in GetCMSPersistentJsonPath.
    /// </summary>
    private APIParameter m_ApiParameter;

    /// <summary>
    /// Created by SetJsonDecoder with the IsCode value at the time of that call, so a later change
    /// to code is not reflected until SetJsonDecoder is called again.
    /// </summary>
    public BaseJsonDecoder m_JsonDecoder;

    #region app_uuid

    public static string apiVer { get { return "v4"; } }

    /// <summary>
    /// 1は印を付加する、0は付加しない
    /// </summary>
    /// <value>The get debug.</value>
    public static int GetDebugColume { get { return 0; } }

    public static int GetPlatform { get { return 2; } }

    /// <summary>
    /// Returns an empty string, rather than null, while Awake has not yet created m_ApiParameter.
    /// </summary>
    public string GetAppUUID
    {
        get
        {
            if (m_ApiParameter == null)
            {
                return string.Empty;
            }
            return m_ApiParameter.app_uuid;
        }
    }

    /// <summary>
    /// アカウントの情報
    /// </summary>
    /// <value>The get account info.</value>
    public string GetEmail
    {
        get
        {
            // A missing key and an empty stored value both produce string.Empty, so IsLogin cannot
            // tell them apart.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LoginEmail", string.Empty)))
            {
                return PlayerPrefs.GetString("LoginEmail");
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The m_ApiParameter check only confirms that Awake has run; the value returned is the code
    /// field itself.
    /// </summary>
    public string GetCode
    {
        get
        {
            if (m_ApiParameter == null)
            {
                Debug.LogError("GetCode property m_AppParameter empty");
                return string.Empty;
            }

            return code;
        }
    }

    public string GetPassword
    {
        get
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LoginPassword", string.Empty)))
            {
                return PlayerPrefs.GetString("LoginPassword");
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Login counts as active only when both the stored email and the stored password are
    /// non-empty; one without the other selects the non-login URLs.
    /// </summary>
    public bool IsLogin
    {
        get
        {
            return !string.IsNullOrEmpty(GetEmail) && !string.IsNullOrEmpty(GetPassword);
        }
    }

    //ログインの有無に応じて、適切なAPIのURLを返却する
    public string GetDecodeURL()
    {
        // Both flags are read once, then one of four formatter URLs is chosen. No code and no
        // login gives the UUID URL; code without login gives the code URL; login without code
        // gives the UUID login URL; code with login gives the code login URL.
        bool isCode = IsCode;
        bool isLogin = IsLogin;

        if (isLogin == false)
        {
            if (isCode == false)
            { return GetApiForUUIDURL(); }
            else
            { return GetApiForCodeURL(); }
        }
        else
        {
            if (isCode == false)
            { return GetApiForUUIDLoginURL(); }
            else
            { return GetApiForCodeLoginURL(); }
        }
    }

    /// <summary>
    /// Cuts the version at the first 'f' or 'p' that is not at position 0. For "2019.4.1f1" the 'f'
    /// is at index 8, so the result is "2019.4.1"; a version with neither letter is returned
    /// unchanged.
    /// </summary>
    public static string GetUnityVersion
    {
        get
        {
            string version = Application.unityVersion;
            if (version.IndexOf("f") >= 1)
            {
                int index = version.IndexOf("f");
                return version.Substring(0, index);
            }
            else if (version.IndexOf("p") >= 1)
            {
                int index = version.IndexOf("p");
                return version.Substring(0, index);
            }
            else
            {
                return version;
            }
        }
    }

    public APIParameter APIParameter { get { return m_ApiParameter; } }

    /// <summary>
    /// Formatter.baseUrl, apiVer and the path are joined by plain concatenation with no separator
    /// inserted, so the form of baseUrl decides the final URL; the login and terms URLs below are
    /// built the same way.
    /// </summary>
    public string Health_check_url
    {
        get
        {
            return Formatter.baseUrl + apiVer + @"/health_check/?from=app&format=json";
        }
    }

    public string GetApiForCodeURL(string code)
    {
        return Formatter.GetApiForCodeURL(code);
    }

    public string GetApiForCodeURL()
    {
        return Formatter.GetApiForCodeURL();
    }

    public string GetApiForCodeLoginURL()
    {
        return Formatter.GetApiForCodeLoginURL(GetEmail, GetPassword);
    }

    public string GetApiForUUIDURL()
    {
        return Formatter.GetApiForUUIDURL;
    }

    public string GetApiForUUIDLoginURL()
    {
        return Formatter.GetApiForUUIDLoginURL(GetEmail, GetPassword);
    }

    public string baseUrl
    {
        get
        {
            return Formatter.baseUrl;
        }
    }

    /// <summary>
    /// Unlike the concatenated URLs, this joins the versioned base and the "apps" API name with
    /// Path.Combine, which adds a separator between them.
    /// </summary>
    public string baseUrlForApps
    {
        get
        {
            return Path.Combine(Formatter.baseUrl + apiVer, APIConnecter.ApiName.apps.ToString());
        }
    }

    /// <summary>
    /// Both objects are created here, so members that dereference Formatter throw a
    /// NullReferenceException if they are used before Awake; the null checks on m_ApiParameter
    /// exist for the same ordering reason.
    /// </summary>
    void Awake()
    {
        m_ApiParameter = new APIParameter();
        Formatter = new CMSUrlFormatter();
    }

    /// <summary>
    /// The length comparison dereferences code, so code must be non-null whenever this property is
    /// read.
    /// </summary>
    public bool IsCode
    {
        get
        {
            return this.code.Length == PreviewCodeConstants.CODE_LIMIT;
        }
    }
    #endregion

    #region login

    public string LoginURL
    {
        get
        {
            return Formatter.baseUrl + apiVer + @"/auth/login";
        }
    }

    public string RefreshAcessTokenURL
    {
        get
        {
            return Formatter.baseUrl + apiVer + @"/auth/token";
        }
    }

    public string TermOfServiceURL
    {
        get
        {
            return Formatter.baseUrl + apiVer + @"/apps/terms?";
        }
    }

    #endregion

    //インターネットに通信できるかどうか
    public bool FirstnetworkIsNotReachable
    {
        // A plain flag with no logic behind it; nothing in this class reads it, and
        // RemoveScenarioListAsync uses AppDocument.IsNotReachable instead.
        get;
        set;
    }

    /// <summary>
    /// app_uuidの設定
    /// 保存済みのCodeがあればそれを使ってapp_uuidを設定する
    /// </summary>
    public void SetupAppUUID()
    {
        // A saved code is used only when it has exactly CODE_LIMIT characters; otherwise the
        // current field value is passed on unchanged.
        if (PlayerPrefs.HasKey("Code") && PlayerPrefs.GetString("Code").Length == PreviewCodeConstants.CODE_LIMIT)
        {
            code = PlayerPrefs.GetString("Code");
        }

        m_ApiParameter.SetAppUUID(code);
    }

    //最新のjsonを取得する前にログインのjsonをデリートしておく
    //これはアカウント切り替え時に必要な処理
    public void DeleteLoginedJsonFile()
    {
        // Each call builds a new LocalFilePaths to resolve the temporary cache directory.
        LocalFilePaths local_path = new LocalFilePaths();
        string tempPath = local_path.TemporaryCachePath;

        if (Directory.Exists(tempPath))
        {
            FileInfo[] infoArray = PathUtility.GetTemporaryCachePathAllFilesByExtension(LOGINAPPSJSONFILE);
            foreach (FileInfo info in infoArray)
            {
                // Deletes every file that PathUtility returns for the logged-in apps JSON suffix,
                // so the next fetch cannot reuse another account's data.
                File.Delete(info.FullName);
            }
        }
        else
        {
            Debug.LogErrorFormat("該当のディレクトリが見つかりません : {0}", tempPath);
        }
    }

    /// <summary>
    /// The behaviour passed in is handed to the CmsJsonDecoder together with the current IsCode
    /// value.
    /// </summary>
    public void SetJsonDecoder(MonoBehaviour behavior)
    {
        m_JsonDecoder = new CmsJsonDecoder(IsCode, behavior);
    }

    private string GetAppsJsonFile()
    {
        // The cache file name is the code plus the JSON extension when a code is set, and
        // otherwise the app_uuid plus the extension.
        var extensions = APIConnecter.Instance.GetJsonExtensions();
        if (IsCode)
        { return code + extensions; }
        else
        { return m_ApiParameter.app_uuid + extensions; }
    }

    /// <summary>
    /// Returns string.Empty when the DataPath directory is missing, when it holds no JSON file, or
    /// when several are present and none matches the current app_uuid.
    /// </summary>
    public string GetCMSPersistentJsonPath()
    {
        LocalFilePaths local_path = new LocalFilePaths();

        string path = local_path.DataPath;
        string persistentPath = string.Empty;
        string wwwPath = local_path.DataWWWPath;

        if (Directory.Exists(path))
        {
            // Only the top level of DataPath is searched, for names ending in ".json".
            var jsonPath = Directory.GetFiles(path, "*.json").ToList();

            //ここからPersistantにコンテンツデータに保存処理
            if (jsonPath.Count == 1)
            {
                // With exactly one JSON file, that file is chosen without checking its key against
                // the app_uuid.
                persistentPath = Path.Combine(wwwPath, Path.GetFileName(jsonPath[0]));
            }
            //複数キーが保存されたときは、現在のapp_uuidに合致するものを取得する
            else if (jsonPath.Count > 1)
            {
                foreach (var item in jsonPath)
                {
                    string filename = Path.GetFileName(item);
                    var extensionString = APIConnecter.Instance.GetJsonExtensions();
                    var index = filename.IndexOf(extensionString);
                    // A name that does not contain the extension gives -1 and goes to the error
                    // log; a name that starts with it gives 0 and is also rejected, because an
                    // empty key could never match.
                    if (index > 0)
                    {
                        // Removes the first occurrence of the extension from the name, and what
                        // remains is compared with the app_uuid. If the extension string is X, the
                        // file "abcX" gives the key "abc".
                        string key = filename.Remove(index, extensionString.Length);
                        Debug.LogError(key);
                        if (key == JSONManager.Instance.GetAppUUID)
                        {
                            persistentPath = PathUtility.Combine(wwwPath, filename);
                            Debug.LogError(persistentPath);
                            break;
                        }
                    }
                    else
                    {
                        Debug.LogError("GetCMSPersistentJsonPath() 合致するjson拡張子がみつかりません filename : " + filename);
                    }
                }
            }
            //ここまでPersistantにコンテンツデータに保存処理
        }
        // The path returned uses DataWWWPath, while the directory searched was DataPath.
        return persistentPath;
    }

    /// <summary>
    /// Existence is checked under TemporaryCachePath, but the path returned is built on
    /// TemporaryCacheWWWPath.
    /// </summary>
    public string GetCMSAppsJsonPath()
    {
        LocalFilePaths local_path = new LocalFilePaths();
        string file = GetAppsJsonFile();

        var jsonpath = Path.Combine(local_path.TemporaryCachePath, file);
        // Returns null, unlike the empty string returned by GetCMSPersistentJsonPath, so callers
        // must check for null.
        if (File.Exists(jsonpath) == false)
        {
            Debug.LogErrorFormat("Not found Json File... {0}", jsonpath);
            return null;
        }

        var wwwPath = local_path.TemporaryCacheWWWPath;
        return Path.Combine(wwwPath, file);
    }

    #region シナリオの管理

    //引数のカテゴリのシナリオにソートする
    public void LoadScenariosByCategory(int categoryid)
    {
        // Each Load method clears ScenarioList and then points it at one of MainPlayer's lists, so
        // the list is shared with MainPlayer and is not a copy.
        ScenarioList = null;
        ScenarioList = MainPlayer.Instance.GetCategoryForScenarioList(categoryid);
    }

    /// <summary>
    /// Same steps as LoadNewScenarios. It must run as a coroutine on an active object, because it
    /// waits for RemoveScenarioListAsync to prune New_ScenarioList before taking that list.
    /// </summary>
    public IEnumerator SetupLoadScenario()
    {
        ScenarioList = null;
        yield return StartCoroutine(JSONManager.Instance.RemoveScenarioListAsync());
        ScenarioList = MainPlayer.Instance.New_ScenarioList;

    }

    public IEnumerator LoadNewScenarios()
    {
        ScenarioList = null;
        yield return StartCoroutine(JSONManager.Instance.RemoveScenarioListAsync());
        ScenarioList = MainPlayer.Instance.New_ScenarioList;
    }

    //有料コンテンツ一覧を取得する
    public void LoadPaidScenarios()
    {
        // The list comes straight from MainPlayer.GetPaidScenarioList.
        ScenarioList = null;
        ScenarioList = MainPlayer.Instance.GetPaidScenarioList();
    }

    /// <summary>
    /// The downloaded list is rebuilt from New_ScenarioList first, so the list assigned here
    /// reflects the files currently on disk.
    /// </summary>
    public void LoadDownloadedScenarios()
    {
        ScenarioList = null;
        AddDownloadedScenarioList();
        ScenarioList = MainPlayer.Instance.DownloadedScenarioList;
    }

    /// <summary>
    /// 非同期でwwwなどの読み込み処理に影響が発生しないように、
    /// 取得したシナリオリストから非ダウンロード済みのシナリオを削除することで
    /// オフライン時はシナリオ画面にオフラインの画面のみを表示するようにすする処理を入れています。
    /// </summary>
    public IEnumerator RemoveScenarioListAsync()
    {
        // The branches are checked in order. First, local-network-only mode with a sync channel
        // saved drops the undownloaded scenarios. Next, no reachability with a saved channel
        // clears both lists. Next, no reachability without a channel drops the undownloaded
        // scenarios. Otherwise, only the downloaded list is rebuilt.
        var networkIsNot = AppDocument.IsNotReachable();
        var IsLocalNetworkOnly = APIConnecter.Instance.IsLocalNetworkOnly;

        // This check comes before the reachability test, so in local-network-only mode the lists
        // are never cleared completely even when the device is offline.
        if (IsLocalNetworkOnly == true
                && !string.IsNullOrEmpty(PlayerPrefs.GetString("Select_Sync_Channel", string.Empty)))
        {
            if (MainPlayer.Instance.New_ScenarioList != null)
            {
                RemoveNotDownloadedScenario();
            }
        }
        //        ネットワークに接続できないなら
        else if (networkIsNot == true && !string.IsNullOrEmpty(PlayerPrefs.GetString("Select_Sync_Channel", string.Empty)))
        {
        //            全部のシナリオを削除する
            RemoveAllScenario();
        }
        else if (networkIsNot == true)
        {
            if (MainPlayer.Instance.New_ScenarioList != null)
            {
                RemoveNotDownloadedScenario();
            }

        }
        else
        {
            //ダウンロード済みのシナリオリストを作成
            if (MainPlayer.Instance.New_ScenarioList != null)
            {
                AddDownloadedScenarioList();
            }
        }

        // Yields one frame before the category list is pruned, and the pruning happens on every
        // branch.
        yield return null;
        CategoryManager.Instance.RemoveCategoryList();

    }

    //アプリで管理しているapp_uuidの更新
    private void SaveAppUUID()
    {
        // PlayerPrefs is written and saved only when the stored app_uuid is missing or differs
        // from the current one, so unchanged values cause no disk write.
        if (PlayerPrefs.HasKey("app_uuid"))
        {
            string saved_uuid = PlayerPrefs.GetString("app_uuid");
            if (saved_uuid.Equals(m_ApiParameter.app_uuid) == false)
            {
                Debug.Log("app_uuidを上書きしました" + m_ApiParameter.app_uuid);
                PlayerPrefs.SetString("app_uuid", m_ApiParameter.app_uuid);
                PlayerPrefs.Save();
            }
            else
            {
                return;
            }
        }
        else
        {
            PlayerPrefs.SetString("app_uuid", m_ApiParameter.app_uuid);
            PlayerPrefs.Save();
            Debug.Log("app_uuidを保存しました");
        }
    }

    private void AddDownloadedScenarioList()
    {
        // Reads New_ScenarioList without a null check; callers in this class check it beforehand,
        // except LoadDownloadedScenarios.
        var list = MainPlayer.Instance.New_ScenarioList;
        MainPlayer.Instance.DownloadedScenarioList = null;
        MainPlayer.Instance.DownloadedScenarioList = new List<ScenarioData>();
        for (int i = 0; i < list.Count; i++)
        {
            ScenarioData scenario = list[i];
            if (IsScenarioDownloaded(scenario) == true)
            {
                MainPlayer.Instance.DownloadedScenarioList.Add(scenario);
            }
        }
    }

    public void RemoveNotDownloadedScenario()
    {
        // Iterates backwards so that removing an entry does not shift the indexes still to be
        // visited.
        for (int i = MainPlayer.Instance.New_ScenarioList.Count - 1; i >= 0; i--)
        {
            ScenarioData scenario = MainPlayer.Instance.New_ScenarioList[i];

            if (IsScenarioDownloaded(scenario) == false)
            {
                Debug.Log(string.Format("シナリオ{0}はダウンロードされていないシナリオです 削除します ", scenario.scenario_title));
                MainPlayer.Instance.New_ScenarioList.Remove(scenario);
                // The same scenario object is also removed from MainPlayer.ScenarioList, so both
                // lists stay consistent.
                MainPlayer.Instance.ScenarioList.Remove(scenario);
            }
        }
    }

    /// <summary>
    /// 新着シナリオリスト中にダウンロード済みのものがあるか
    /// </summary>
    /// <returns><c>true</c>, if download scenario was containsed, <c>false</c> otherwise.</returns>
    public bool ContainsDownloadScenario()
    {
        // Returns false for an empty list; New_ScenarioList must be non-null.
        return MainPlayer.Instance.New_ScenarioList.Any(scenario =>
        {
            return IsScenarioDownloaded(scenario);
        });
    }

    /// <summary>
    /// シナリオリストからすべて削除する
    /// </summary>
    public void RemoveAllScenario()
    {
        // Clears the shared list objects in place, so any field pointing at them, such as
        // ScenarioList after a Load call, also becomes empty.
        MainPlayer.Instance.New_ScenarioList.Clear();
        MainPlayer.Instance.ScenarioList.Clear();
    }

    public List<ContentsData> GetContentList(ScenarioData scenario)
    {
        return scenario.itemList;
    }

    public string GetDownloadVideoURL(ContentsData data)
    {
        return data.content_download_video_url;
    }

    public string GetStreamingURL(ContentsData data)
    {
        return data.content_streaming_video_url;
    }

    /// <summary>
    /// The parameters are appended with '&amp;', so the url must already contain a query. Both
    /// values go through Uri.EscapeDataString, so a password "x y" is sent as "x%20y".
    /// </summary>
    public string GetFormatLoginURL(string url, string email, string password)
    {
        return string.Format("{0}&email={1}&password={2}", url, System.Uri.EscapeDataString(email), System.Uri.EscapeDataString(password));
    }

    /// <summary>
    /// ダウンロードシナリオに必要なコンテンツが揃っているかどうか
    /// </summary>
    /// <returns><c>true</c> if this instance is download scenario; otherwise, <c>false</c>.</returns>
    /// <param name="scenario">Scenario.</param>
    public bool IsScenarioDownloaded(ScenarioData scenario)
    {
        // A streaming scenario never counts as downloaded. Otherwise each content item with an
        // http download URL must have a non-empty file in StreamingAssets, the temporary cache or
        // the persistent data path.
        if (scenario.scenarioDelivery == ScenarioDelivery.Streaming)
        {
            return false;
        }

        /*ディレクトリにファイルが存在するか調べる*/
        List<ContentsData> list = GetContentList(scenario);
        LocalFilePaths filePath = new LocalFilePaths();

        // Items with an empty or non-http download URL are skipped, so a scenario with no such
        // items counts as downloaded.
        foreach (ContentsData c_data in list)
        {
            var downloadVideoURL = GetDownloadVideoURL(c_data);
            if (string.IsNullOrEmpty(downloadVideoURL) || downloadVideoURL.StartsWith("http") == false)
            {
                continue;
            }

            string content_path = PathUtility.GetLeftPartURL(GetDownloadVideoURL(c_data));

            string path = Path.Combine(Application.streamingAssetsPath, content_path);

            // The file name is appended to each directory by string concatenation without
            // Path.Combine, so the directory strings must already end with a separator.
            if (File.Exists(path) == false)
            {
                string fileName = Path.GetFileName(content_path);

                string cachePath = filePath.TemporaryCachePath;
                string persPath = filePath.DataPath;

                // When the cache copy exists and is non-empty, the persistent copy is not checked;
                // a zero-byte file is treated as an incomplete download.
                if (File.Exists(cachePath + fileName))
                {
                    FileInfo file = new FileInfo(cachePath + fileName);
                    if (file.Length == 0)
                    { return false; }
                }

                else if (File.Exists(persPath + fileName))
                {
                    FileInfo file = new FileInfo(persPath + fileName);
                    if (file.Length == 0)
                    { return false; }
                }
                else
                {
                    return false;
                }
            }
        }

        Debug.Log("ダウンロード済みのシナリオです scenario Title" + scenario.scenario_title);

        return true;
    }

    /// <summary>
    /// The id is used as a position in ScenarioList. For id 2 the third entry is returned, and an
    /// id outside 0 to Count-1 gives null.
    /// </summary>
    public ScenarioData GetScenario(int id)
    {

        for (int i = 0; i < ScenarioList.Count; i++)
        {
            var scenario = ScenarioList[i];

            if ((i == id))
            {
                return scenario;
            }
        }

        return null;
    }
    #endregion
}

#region Json decoder

public class ButtonData
{
    /// <summary>
    /// Every key is optional: missing numbers stay 0 and missing strings stay null. The Convert
    /// calls throw if a value cannot be converted.
    /// </summary>
    public ButtonData(Dictionary<string, object> dictionary)
    {
        //button_angle
        if (dictionary.ContainsKey("button_angle"))
        {
            button_angle = System.Convert.ToSingle(dictionary["button_angle"]);
        }
        //button_finish_time
        if (dictionary.ContainsKey("button_finish_time"))
        {
            button_finish_time = System.Convert.ToSingle(dictionary["button_finish_time"]);
        }
        //button_height
        if (dictionary.ContainsKey("button_height"))
        {
            button_height = System.Convert.ToSingle(dictionary["button_height"]);
        }
        //button_id
        if (dictionary.ContainsKey("button_id"))
        {
            button_id = System.Convert.ToInt32(dictionary["button_id"]);
        }
        //button_progress_speed
        if (dictionary.ContainsKey("button_progress_speed"))
        {
            button_progress_speed = System.Convert.ToInt32(dictionary["button_progress_speed"]);
        }
        //button_show_content_indexes
        button_show_content_indexes = new List<int>();
        // The list is always created, so it is empty rather than null when the key is absent; if
        // present, the value must be a List<object> of numbers.
        if (dictionary.ContainsKey("button_show_content_indexes"))
        {
            var indexes = dictionary["button_show_content_indexes"] as List<object>;
            foreach (var index in indexes)
            {
                button_show_content_indexes.Add(System.Convert.ToInt32(index));
            }
        }
        //button_start_time
        if (dictionary.ContainsKey("button_start_time"))
        {
            button_start_time = System.Convert.ToSingle(dictionary["button_start_time"]);
        }
        //next_content_id
        if (dictionary.ContainsKey("next_content_id"))
        {
            next_content_id = System.Convert.ToString(dictionary["next_content_id"]);
        }
        //next_content_index
        if (dictionary.ContainsKey("next_content_index"))
        {
            next_content_index = System.Convert.ToInt32(dictionary["next_content_index"]);
        }
        //button_action
        if (dictionary.ContainsKey("button_action"))
        {
            button_action = System.Convert.ToInt32(dictionary["button_action"]);
        }
        //button_site_url
        if (dictionary.ContainsKey("button_site_url"))
        {
            button_site_url = System.Convert.ToString(dictionary["button_site_url"]);
        }
        //button_site_name
        if (dictionary.ContainsKey("button_site_name"))
        {
            button_site_name = System.Convert.ToString(dictionary["button_site_name"]);
        }
        //button_icon_file
        if (dictionary.ContainsKey("button_icon_file"))
        {
            button_icon_file = System.Convert.ToString(dictionary["button_icon_file"]);
        }
    }

    public float button_angle { get; private set; }

    public float button_height { get; private set; }

    public float button_start_time { get; private set; }

    public float button_finish_time { get; private set; }

    public int button_id { get; private set; }

    public int button_progress_speed { get; private set; }

    public int next_content_index { get; private set; }

    public string next_content_id { get; private set; }

    public List<int> button_show_content_indexes { get; private set; }

    public int button_action { get; private set; }

    public string button_site_url { get; private set; }

    public string button_site_name { get; private set; }

    public string button_icon_file { get; private set; }

}

public class OemData
{
    /// <summary>
    /// Each field is copied only when its key exists, so a missing key leaves that property null.
    /// </summary>
    public OemData(Dictionary<string, object> dictionary)
    {
        //app_name
        if (dictionary.ContainsKey("app_name"))
        {
            app_name = System.Convert.ToString(dictionary["app_name"]);
        }
        //app_description
        if (dictionary.ContainsKey("app_description"))
        {
            app_description = System.Convert.ToString(dictionary["app_description"]);
        }
        //app_icon_url
        if (dictionary.ContainsKey("app_icon_url"))
        {
            app_icon_url = System.Convert.ToString(dictionary["app_icon_url"]);
        }
        //landing_page_url	
        if (dictionary.ContainsKey("landing_page_url"))
        {
            landing_page_url = System.Convert.ToString(dictionary["landing_page_url"]);
        }
    }

    public string app_name { get; private set; }

    public string app_description { get; private set; }

    public string app_icon_url { get; private set; }

    public string landing_page_url { get; private set; }
}

public class PrivacyPolicyData
{
    /// <summary>
    /// The HTTP status code is supplied separately from the JSON body and is stored whether or not
    /// any body keys are present.
    /// </summary>
    public PrivacyPolicyData(Dictionary<string, object> dictionary, int statuscode)
    {
        if (dictionary.ContainsKey("title"))
        {
            title = System.Convert.ToString(dictionary["title"]);
        }

        if (dictionary.ContainsKey("description"))
        {
            description = System.Convert.ToString(dictionary["description"]);
        }

        if (dictionary.ContainsKey("timestamp"))
        {
            timestamp = System.Convert.ToInt32(dictionary["timestamp"]);
        }

        if (dictionary.ContainsKey("url"))
        {
            url = System.Convert.ToString(dictionary["url"]);
        }

        statusCode = statuscode;
    }


    public string title { get; private set; }

    public string description { get; private set; }

    public int timestamp { get; private set; }

    public string url { get; private set; }

    public int statusCode { get; private set; }

    /// <summary>
    /// Never assigned in the shown code, so it stays false.
    /// </summary>
    public bool HasTimeStampUpdate { get; private set; }

    /// <summary>
    /// statusCode is not included in this text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[PrivacyPolicyData: title={0}, description={1}, timestamp={2}, url={3}]", title, description, timestamp, url);
    }
}

#endregion
