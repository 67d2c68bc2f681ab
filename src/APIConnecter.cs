/*
 * Wraps the app's network calls in one lazily created singleton. It covers reachability and health
 * checks, downloading the app JSON and caching it to disk, login and code lookups, the file_exist
 * API, the terms fetch and download-size totals. Most methods are Unity coroutines. Some report
 * through an IObserver with OnNext followed by OnCompleted, and others set public properties that
 * callers read once the coroutine has finished. JsonMD5Hash is the shared state that links them.
 * The DownloadJson overloads compare against it or fill it, CompareJsonHash replaces it, and
 * JsonWrite is only reached through those comparisons. GetFileExistResponse and IsLocalNetworkOnly
 * only mean something after ExecFileExistAPI or a CheckNetworkStatus run has completed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using MiniJSON;
using UniRx;

/// <summary>
/// Besides the singleton field, all state lives in the properties below, so Terminate followed by a
/// new Instance access starts again with an empty hash and cleared flags.
/// </summary>
public class APIConnecter
{
    /// <summary>
    /// Null until the first Instance access and null again after Terminate; creation has no
    /// locking.
    /// </summary>
    static APIConnecter instance;

    public enum WriteJsonType
    {
        App = 0,
        Scenario,
        Category
    }

    /// <summary>
    /// Result handed to observers of DownloadJson and CheckLogin. statusCode starts as NOT_FOUND,
    /// so a result that no branch touched reads as not found, and JsonHash stays null unless a 200
    /// body was hashed.
    /// </summary>
    public class NetworkResponseParam
    {
        public bool NotReachable = false;

        public string JsonHash;

        public Constants.StatusCode statusCode = Constants.StatusCode.NOT_FOUND;
    }

    /// <summary>
    /// Filled by CheckJsonv2Availability, which only ever sets Isv2Json; it stays false for an
    /// empty URL or a load error.
    /// </summary>
    public class JsonCheckParam
    {
        public bool NotReachable = false;

        public bool Isv2Json = false;

        public Constants.StatusCode statusCode = Constants.StatusCode.NOT_FOUND;
    }

    /// <summary>
    /// WWWText receives the raw file_exist body and stays empty when the body was empty or no
    /// result arrived.
    /// </summary>
    public class ExistAPIResponseParam
    {
        public string WWWText = string.Empty;
    }

    /// <summary>
    /// Bundles the three parts of the terms response; TermsOfAPI passes null for any part it could
    /// not build.
    /// </summary>
    public class TermsOfServiceParam
    {
        public NormalResponse Response;

        public TermsOfServiceData TermData;

        public PrivacyPolicyData PrivacyData;

        public TermsOfServiceParam(NormalResponse res, TermsOfServiceData termdata, PrivacyPolicyData privacydata)
        {
            this.Response = res;
            this.TermData = termdata;
            this.PrivacyData = privacydata;
        }
    }

    public enum ApiName
    {
        apps = 0,
        trackings,
        healthcheck,
    }

    /// <summary>
    /// An empty hash is what the observer-less DownloadJson treats as "nothing downloaded yet", so
    /// the first successful download there writes the file.
    /// </summary>
    public APIConnecter()
    {
        JsonMD5Hash = string.Empty;
    }

    /// <summary>
    /// Created on first use; every caller shares this one object and therefore the same hash and
    /// network flags.
    /// </summary>
    public static APIConnecter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new APIConnecter();
            }
            return instance;
        }
    }

    /// <summary>
    /// Null until ExecFileExistAPI has run, so reading GetFileExistResponse before then throws a
    /// NullReferenceException.
    /// </summary>
    private FileExistApiParameter m_fileExistParameter = null;
    public FileExistApiParameter.Response GetFileExistResponse
    {
        get { return m_fileExistParameter.response; }
    }

    /// <summary>
    /// Suffix appended to the code or app UUID in JsonWrite when no login is stored; the logged-in
    /// variant below is picked by GetJsonExtensions.
    /// </summary>
    public string AppsJsonExtension
    {
        get { return "_apps.json"; }
    }

    public string LoginAppsJsonExtension
    {
        get { return "_apps_loggedin.json"; }
    }

    /// <summary>
    /// Written by both CheckNetworkStatus overloads and by DownloadJson(bool, string, string). Some
    /// health-check statuses leave it untouched, so it can carry a value from an earlier check.
    /// </summary>
    public bool NetworkIsNotReachable { get; private set; }

    public bool LocalAreaNetwork { get; private set; }

    /// <summary>
    /// True only when the last check saw a LAN connection, no carrier connection, and did not mark
    /// the network unreachable. For example, Wi-Fi with a valid health-check reply gives true, but
    /// Wi-Fi whose health check threw gives false.
    /// </summary>
    public bool IsLocalNetworkOnly
    {
        get
        {
            if (this.CarrierDataNetwork)
            {
                return false;
            }

            if (this.NetworkIsNotReachable)
            {
                return false;
            }

            return this.LocalAreaNetwork;
        }
    }

    public bool CarrierDataNetwork { get; private set; }

    /// <summary>
    /// Set by CheckJSONAvailability: false only after a 200 reply, true for an exception or any
    /// other status.
    /// </summary>
    public bool FileNotFound { get; private set; }

    /// <summary>
    /// Jsonハッシュ
    /// </summary>
    public string JsonMD5Hash { get; private set; }

    /// <summary>
    /// Jsonリクエスト
    /// </summary>
    /// <param name="url"></param>
    /// <param name="DecodeCallback"></param>
    /// <returns></returns>
    public IEnumerator DecodeJson(string url, Action<object> DecodeCallback, Action FailureCallback = null)
    {
        // Polls the WWW every frame for up to 10 seconds of realtimeSinceStartup, which ignores
        // Time.timeScale. FailureCallback runs on an empty URL, a WWW error or a timeout, and
        // DecodeCallback receives MiniJSON's deserialized object on success.
        Debug.LogFormat("DecodeJson リクエスト url : {0} ", url);
        float timeOut = 10f;

        if (!string.IsNullOrEmpty(url))
        {
            using (var www = new UnityEngine.WWW(url))
            {
                var timeOutTime = Time.realtimeSinceStartup + timeOut;

                while (!www.isDone && Time.realtimeSinceStartup < timeOutTime)
                {
                    yield return 0;
                }

                // The error check comes first, so a request that ends with an error is reported as
                // an error rather than as a timeout.
                var isTimeOut = !(www.isDone);

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("DecodeJson() 読み込みに失敗しました www.error : " + www.error);
                    if (FailureCallback != null) FailureCallback();
                    www.Dispose();
                }
                else if (isTimeOut)
                {
                    Debug.LogError("DecodeJson() timeOut!");
                    if (FailureCallback != null) FailureCallback();
                    www.Dispose();
                }
                else
                {
                    // An exception from Deserialize or from DecodeCallback itself is only logged;
                    // FailureCallback is not called in that case.
                    try
                    {
                        DecodeCallback(Json.Deserialize(www.text));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("リクエストurlがありません");
            if (FailureCallback != null) FailureCallback();
        }
    }

    /// <summary>
    /// 更新試行中にJsonデータ確認
    /// </summary>
    /// <param name="hash"></param>
    /// <returns>あり...true なし..false</returns>
    public bool CompareJsonHash(string hash)
    {
        // Returns true when the hash matches the stored one. Otherwise it stores the new hash and
        // returns false. For example, with "a" stored, a call with "b" returns false and stores
        // "b", and a repeat call with "b" then returns true. A null hash from a failed download
        // also counts as a change.
        if (hash != JsonMD5Hash)
        {
            JsonMD5Hash = hash;
            return false;
        }

        return true;
    }

    /// <summary>
    /// ホーム画面でJsonの更新チェックを行う
    /// </summary>
    public void JsonHashUpdate()
    {
        // リロード中は処理を行わない
        if (MenuContext.Instance.NetworkClient)
        {
            // When this returns early, menus are neither disabled nor re-enabled.
            return;
        }

        var jsonURL = SingletonMonoBehaviour<JSONManager>.Instance.GetDecodeURL();

        // Menu input is disabled and pending collisions are cancelled before the request starts.
        // Both the success branches and the error handler then either start a reload or re-enable
        // the menus.
        MenuContext.Instance.GetMenuController.DisableHandleMenus();

        CollisionManager.Instance.MenuCollision.CancelAll();

        // isCode is false, so any file written is named after the app UUID rather than a code.
        Observable.FromCoroutine<NetworkResponseParam>(
            (Observer) => DownloadJson(Observer, false, jsonURL))
            .Subscribe(result =>
            {
                // DownloadJson has already compared the new hash against the stored one and
                // written the file if they differ. Only here is the stored hash replaced, and the
                // reload starts when it changed.
                if (!CompareJsonHash(result.JsonHash))
                {
                    MenuContext.Instance.GetMenuController.HiddenObjectsForRenewal(true, true);
                    MenuContext.Instance.GetMenuController.ReloadStart();
                }
                else
                {
                    MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
                }
            },
            (ex) =>
            {
                Debug.LogErrorFormat("DownloadJson exception : {0}", ex);
                MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
            });
    }

    /// <summary>
    /// Jsonリクエスト
    /// </summary>
    /// <returns></returns>
    public IEnumerator DownloadJson(IObserver<NetworkResponseParam> observer, bool isCode, string decodeURL)
    {
        // status keeps NOT_FOUND and a null JsonHash unless a branch below sets them;
        // request.timeout hands the 10-second limit to the HTTP library.
        NetworkResponseParam status = new NetworkResponseParam();

        // Json内容を要求
        HTTP.Request request = new HTTP.Request(Constants.HttpMethod.GET.ToString(), decodeURL);

        request.timeout = 10.0f;

        yield return request.Send();

        while (!request.isDone)
        {
            yield return null;
        }

        if (request.exception != null)
        {
            observer.OnError(request.exception);
        }
        else if (request.response.status != (int)Constants.StatusCode.OK)
        {
            // A non-200 status is copied into the result as is; nothing is hashed or written.
            status.statusCode = (Constants.StatusCode)request.response.status;
        }
        else
        {
            status.statusCode = Constants.StatusCode.OK;

            // Hashing the UTF-8 bytes of the text yields the 32-character lowercase hex string
            // that CompareJsonHash compares.
            status.JsonHash = calcMd5(request.response.Text, Encoding.UTF8);

            // The file is rewritten only when content differs from the stored hash; the stored
            // hash itself is left for the caller to update through CompareJsonHash.
            if (status.JsonHash != this.JsonMD5Hash)
            {
                this.JsonWrite(isCode, request.response.Bytes, null);
            }
        }

        observer.OnNext(status);
        observer.OnCompleted();
    }

    /// <summary>
    /// This overload reports nothing to a caller directly; results show up in
    /// NetworkIsNotReachable, JsonMD5Hash and the written file.
    /// </summary>
    public IEnumerator DownloadJson(bool isCode, string downloadURL, string dest = null)
    {
        Debug.Log("donwload Json Request url :" + downloadURL);

        // Json内容を要求
        HTTP.Request request = new HTTP.Request(Constants.HttpMethod.GET.ToString(), downloadURL);

        request.timeout = 10.0f;

        yield return request.Send();

        while (!request.isDone)
        {
            yield return null;
        }

        if (request.exception != null)
        {
            // Only an exception marks the network unreachable; a non-200 status leaves every flag
            // and the hash unchanged.
            Debug.LogError(request.exception.StackTrace);
            this.NetworkIsNotReachable = true;
        }
        else if (request.response.status == (int)Constants.StatusCode.OK)
        {
            // The file is written only while no hash is stored, that is, after construction or
            // Terminate. Once a hash exists, later calls here write nothing even if the content
            // has changed.
            if (string.IsNullOrEmpty(JsonMD5Hash))
            {
                JsonMD5Hash = calcMd5(request.response.Text, Encoding.UTF8);
                this.JsonWrite(isCode, request.response.Bytes, dest);
            }
           
        }
    }

    /// <summary>
    /// Converts each of the 16 MD5 bytes to two lowercase hex digits, so the result is always 32
    /// characters; a byte of 0x0A becomes "0a".
    /// </summary>
    private string calcMd5(string srcStr, Encoding enc)
    {
        MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
        byte[] srcBytes = enc.GetBytes(srcStr);
        byte[] dstBytes = md5CSP.ComputeHash(srcBytes);
        StringBuilder dstStrBuilder = new StringBuilder();

        foreach (byte b in dstBytes)
        {
            dstStrBuilder.Append(b.ToString("x2"));
        }

        return dstStrBuilder.ToString();
    }

    /// <summary>
    /// ネットワークがない場合は処理しない
    /// </summary>
    /// <param name="IsFirst"></param>
    /// <returns></returns>
    public IEnumerator CheckNetworkStatus(bool IsFirst = false)
    {
        // The two flags mirror Unity's reachability enum, so at most one of them is true after
        // these checks.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            this.LocalAreaNetwork = true;
        }
        else
        {
            this.LocalAreaNetwork = false;
        }

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            this.CarrierDataNetwork = true;
        }
        else
        {
            this.CarrierDataNetwork = false;
        }

        Debug.Log("CheckNetworkStatus() ネットワークチェック");

        // With no connection at all, no request is sent and the flag is set directly.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NetworkIsNotReachable = true;
        }
        else
        {
            HTTP.Request request = new HTTP.Request(Constants.HttpMethod.GET.ToString(), SingletonMonoBehaviour<JSONManager>.Instance.Health_check_url);
            // This overload allows 5 seconds, while the observer overload allows 10.
            request.timeout = 5f;

            Debug.Log("ヘルスチェック リクエスト url" + SingletonMonoBehaviour<JSONManager>.Instance.Health_check_url);

            yield return request.Send();

            while (!request.isDone)
            {
                yield return null;
            }

            if (request.exception != null)
            {
                Debug.LogException(request.exception);
                NetworkIsNotReachable = true;
            }
            else
            {
                var res = request.response;
                // Outcomes are as follows. A 200 whose body is a JSON object with a numeric "code"
                // field clears the flag. Any other 200 body sets it. Statuses 400, 403, 404 and
                // 500 are only logged, keeping the previous value, and every other status sets the
                // flag. For example, with the flag true from an earlier check, a 404 leaves it
                // true.
                switch (res.status)
                {
                    case (int)Constants.StatusCode.BAD_REQUEST:
                    case (int)Constants.StatusCode.FORBIDDEN:
                    case (int)Constants.StatusCode.NOT_FOUND:
                        Debug.Log("ステータスコード : " + res.status);
                        break;
                    case (int)Constants.StatusCode.OK:
                        Debug.Log("Health_check_url レスポンス内容 :" + res.Text);
                        JSONObject json = GetJsonObject(res.Text);
                        if (json != null)
                        {
                            var field = json.GetField("code");

                            if (field != null && field.IsNumber)
                            {
                                NetworkIsNotReachable = false;
                            }
                            else
                            {
                                Debug.LogError("レスポンスのcodeは数字じゃないかキーを取得できません");
                                NetworkIsNotReachable = true;
                            }
                        }
                        else
                        {
                            Debug.LogError("レスポンスはJson形式じゃないです");
                            NetworkIsNotReachable = true;
                        }
                        break;
                    case (int)Constants.StatusCode.INTERNAL_SERVER_ERROR:
                        Debug.Log("ステータスコード : " + res.status);
                        break;
                    default:
                        Debug.Log("ステータスコード : " + res.status);
                        NetworkIsNotReachable = true;
                        break;
                }
            }
        }

        // On the first check the result is copied into JSONManager so it can be read there later.
        if (IsFirst)
        {
            SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable = this.NetworkIsNotReachable;
        }
    }

    /// <summary>
    /// ログインチェック
    /// </summary>
    /// <param name="email">Email.</param>
    /// <param name="passward">Passward.</param>
    public IEnumerator CheckLogin(IObserver<NetworkResponseParam> observer, string url, string email, string passward)
    {
        // JSONManager builds the login URL from the given url, email and password; the password
        // travels inside that GET URL.
        var loginURL = SingletonMonoBehaviour<JSONManager>.Instance.GetFormatLoginURL(url, email, passward);
        NetworkResponseParam status = new NetworkResponseParam();

        // When offline, the result is sent immediately with NotReachable true and no request is
        // made.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            status.NotReachable = true;

            observer.OnNext(status);
            observer.OnCompleted();
            yield break;
        }

        HTTP.Request request = new HTTP.Request(Constants.HttpMethod.GET.ToString(), loginURL);
        request.timeout = 10.0f;

        yield return request.Send();

        while (!request.isDone)
        {
            yield return null;
        }

        if (request.exception != null)
        {
            observer.OnError(request.exception);
            observer.OnNext(status);
            observer.OnCompleted();
        }
        else
        {
            var res = request.response;
            // Any status other than 200 is reported as NOT_FOUND, whatever the server actually
            // returned; for example, a 500 arrives as NOT_FOUND.
            switch (res.status)
            {
                case (int)Constants.StatusCode.OK:
                    status.statusCode = Constants.StatusCode.OK;

                    observer.OnNext(status);
                    observer.OnCompleted();
                    yield break;
                default:
                    status.statusCode = Constants.StatusCode.NOT_FOUND;
                    observer.OnNext(status);
                    observer.OnCompleted();
                    break;
            }
        }
    }

    /// <summary>
    /// ネットワークがない場合は処理しない
    /// </summary>
    /// <returns>The network status.</returns>
    public IEnumerator CheckNetworkStatus(IObserver<bool> observer, bool IsFirst = false)
    {
        // This overload follows the same steps as the one above but allows 10 seconds, waits one
        // extra frame after completion, and finally sends the flag to the observer. That value may
        // be left over from an earlier check when the status was only logged.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            this.LocalAreaNetwork = true;
        }
        else
        {
            this.LocalAreaNetwork = false;
        }

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            this.CarrierDataNetwork = true;
        }
        else
        {
            this.CarrierDataNetwork = false;
        }

        Debug.Log("CheckNetworkStatus() ネットワークチェック");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NetworkIsNotReachable = true;
        }
        else
        {
            HTTP.Request request = new HTTP.Request(Constants.HttpMethod.GET.ToString(), SingletonMonoBehaviour<JSONManager>.Instance.Health_check_url);
            request.timeout = 10.0f;

            Debug.Log("ヘルスチェック リクエスト url : " + SingletonMonoBehaviour<JSONManager>.Instance.Health_check_url);

            yield return request.Send();

            while (!request.isDone)
            {
                yield return null;
            }

            yield return null;
            if (request.exception != null)
            {
                Debug.Log(request.exception);
                NetworkIsNotReachable = true;
            }
            else
            {
                var res = request.response;
                switch (res.status)
                {
                    case (int)Constants.StatusCode.BAD_REQUEST:
                    case (int)Constants.StatusCode.FORBIDDEN:
                    case (int)Constants.StatusCode.NOT_FOUND:
                        Debug.Log("ステータスコード : " + res.status);
                        break;
                    case (int)Constants.StatusCode.OK:
                        Debug.Log("Health_check_url レスポンス内容 :" + res.Text);
                        JSONObject json = GetJsonObject(res.Text);
                        if (json != null)
                        {
                            var field = json.GetField("code");

                            if (field != null && field.IsNumber)
                            {
                                NetworkIsNotReachable = false;
                            }
                            else
                            {
                                Debug.LogError("レスポンスのcodeは数字じゃないかキーを取得できません");
                                NetworkIsNotReachable = true;
                            }
                        }
                        else
                        {
                            Debug.LogError("レスポンスはJson形式じゃないです");
                            NetworkIsNotReachable = true;
                        }
                        break;
                    case (int)Constants.StatusCode.INTERNAL_SERVER_ERROR:
                        Debug.Log("ステータスコード : " + res.status);
                        break;
                    default:
                        Debug.Log("ステータスコード : " + res.status);
                        NetworkIsNotReachable = true;
                        break;
                }
            }
        }

        if (IsFirst)
        {
            SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable = this.NetworkIsNotReachable;
        }

        // The emitted value is true when the network counts as unreachable.
        observer.OnNext(NetworkIsNotReachable);
        observer.OnCompleted();
    }

    /// <summary>
    /// JSONに変換
    /// </summary>
    /// <param name="responseText"></param>
    /// <returns></returns>
    JSONObject GetJsonObject(string responseText)
    {
        // Only a parsed value whose top-level type is an object is returned; every other parsed
        // type gives null, and callers treat that as "not JSON".
        var json = new JSONObject(responseText, -2, false, false);
        if (json.type == JSONObject.Type.OBJECT)
        {
            return json;
        }
        return null;
    }

    /// <summary>
    /// ログイン情報が保存されていればJson拡張子を変更
    /// </summary>
    /// <returns>The json request extensions.</returns>
    public string GetJsonExtensions()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so the logged-in suffix
        // is used only when both an email and a password are stored.
        var email = PlayerPrefs.GetString("LoginEmail");
        var password = PlayerPrefs.GetString("LoginPassword");
        if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
        {
            return LoginAppsJsonExtension;
        }
        return AppsJsonExtension;
    }

    /// <summary>
    /// Jsonファイルを書き込み
    /// </summary>
    /// <returns></returns>
    void JsonWrite(bool isCode, byte[] bytes, string dest)
    {
        // The name is the code or the app UUID plus the suffix. For example, code "abc" with a
        // stored login gives "abc_apps_loggedin.json".
        var downloadType = GetJsonExtensions();

        string path = string.Empty;
        string name = string.Empty;

        LocalFilePaths defaultPath = new LocalFilePaths();
        if (!string.IsNullOrEmpty(dest))
        {
            path = dest;
        }
        else
        {
            path = defaultPath.TemporaryCachePath;
        }

        if (isCode)
        {
            name = SingletonMonoBehaviour<JSONManager>.Instance.code + downloadType;
        }
        else
        {
            name = SingletonMonoBehaviour<JSONManager>.Instance.GetAppUUID + downloadType;
        }

        Debug.Log(string.Format("ディレクトリ{0}にJsonファイル{1}を作成しました", path, name));

        // Path and name are joined without a separator, so dest or TemporaryCachePath must already
        // end with one for the file to land inside that directory; an existing file is
        // overwritten.
        File.WriteAllBytes(path + name, bytes);
    }

    /// <summary>
    /// ローカル上に保存されたJsonがv2かをチェック
    /// </summary>
    /// <param name="observer"></param>
    /// <param name="jsonUrl"></param>
    /// <returns></returns>
    public IEnumerator CheckJsonv2Availability(IObserver<JsonCheckParam> observer, string jsonUrl)
    {
        // Isv2Json ends up true only when the loaded body is a JSON object containing an "app"
        // field; an empty URL, a load error, a non-object body or a missing field all give false.
        JsonCheckParam param = new JsonCheckParam();
        if (string.IsNullOrEmpty(jsonUrl))
        {
            observer.OnNext(param);
            observer.OnCompleted();
            yield break;
        }

        var request = new WWW(jsonUrl);

        while (!request.isDone)
        {
            yield return null;
        }

        yield return null;

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError(request.error);
            observer.OnNext(param);
            observer.OnCompleted();
            yield break;
        }

        var json = GetJsonObject(request.text);

        // Starts as true and is cleared by whichever check below fails.
        param.Isv2Json = true;
        if (json != null)
        {
            var appsField = json.GetField("app");

            if (appsField == null)
            {
                param.Isv2Json = false;
            }
        }
        else
        {
            param.Isv2Json = false;
        }

        observer.OnNext(param);
        observer.OnCompleted();
    }

    /// <summary>
    /// JSONアップデートとJSONファイルの有無を確認するAPI
    /// </summary>
    public IEnumerator CheckJSONAvailability(string code)
    {
        // The HEAD request only tests whether the code's JSON exists; no body is read.
        var url = SingletonMonoBehaviour<JSONManager>.Instance.GetApiForCodeURL(code);
        Debug.Log("入力したコード :" + code);
        Debug.Log("CheckJSONAvailability url : " + url);
        HTTP.Request request = new HTTP.Request("HEAD", url);

        request.timeout = 10.0f;

        yield return request.Send();

        while (!request.isDone)
        {
            yield return null;
        }

        if (request.exception != null)
        {
            Debug.Log("request exception : " + request.exception);
            FileNotFound = true;
        }
        else
        {
            // Only a 200 clears FileNotFound; 404, 400 and every other status set it, as an
            // exception does above.
            switch (request.response.status)
            {
                case (int)Constants.StatusCode.OK:
                    Debug.Log("コード入力成功！");
                    FileNotFound = false;
                    break;
                case (int)Constants.StatusCode.NOT_FOUND:
                    Debug.Log("コードの入力エラー");
                    Debug.Log("ステータスコード : " + request.response.status);
                    FileNotFound = true;
                    break;
                case (int)Constants.StatusCode.BAD_REQUEST:   //  400
                    Debug.LogError("url形式間違ってね？");
                    FileNotFound = true;
                    break;
                default:
                    Debug.Log("ステータスコード : " + request.response.status);
                    FileNotFound = true;
                    break;
            }
        }
    }

    /// <summary>
    /// 動画IDからコードを取得する(file_existAPI呼ぶ)
    /// </summary>
    /// <returns></returns>
    public IEnumerator ExecFileExistAPI(IObserver<ExistAPIResponseParam> observer, string _code)
    {
        // A fresh parameter object replaces the previous one on every call, so
        // GetFileExistResponse always reflects the latest call.
        if (string.IsNullOrEmpty(_code))
        {
            m_fileExistParameter = new FileExistApiParameter();
        }
        else
        {
            m_fileExistParameter = new FileExistApiParameter(_code);
        }

        var RequestParam = m_fileExistParameter.request;
        var url = Path.Combine(SingletonMonoBehaviour<JSONManager>.Instance.baseUrlForApps, "file_exist");
        WWWForm form = new WWWForm();
        // Each request column becomes a POST form field sent to the file_exist endpoint under
        // baseUrlForApps.
        var column = RequestParam.GetColumn();
        foreach (var entry in column)
        {
            form.AddField(entry.Key, entry.Value);
        }

        ExistAPIResponseParam responseParam = new ExistAPIResponseParam();

        // This flag links the UniRx subscription back to the coroutine. It is set by the success
        // handler, by the WWWErrorException handler in CatchIgnore and by the generic error
        // handler, and the loop below polls it every frame.
        bool isComplete = false;

        var fileExist = ObservableWWW.Post(url, form)
        .CatchIgnore((WWWErrorException ex) =>
        {
            observer.OnError(ex);
            isComplete = true;
        })
        .Subscribe((string result) =>
        {
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // Decoding fills the response object that GetFileExistResponse exposes;
                    // WWWText is still set even when decoding throws.
                    m_fileExistParameter.response.Decode(Json.Deserialize(result));
                }
                catch (Exception ex)
                {
                    observer.OnError(ex);
                }
                responseParam.WWWText = result;
            }
            isComplete = true;
        },
        (Exception ex) =>
        {
            observer.OnError(ex);
            isComplete = true;
        });

        while (!isComplete)
        {
            yield return null;
        }

        // The observer receives responseParam once the flag is set, whichever handler set it.
        observer.OnNext(responseParam);
        observer.OnCompleted();
    }

    /// <summary>
    /// ストリーミング動画が受信可能な状態かチェック
    /// </summary>
    /// <param name="videoUrl">チェックする動画URL</param>
    /// <returns></returns>
    public IEnumerator PreloadStreamingVideo(string videoUrl)
    {
        // Sends a HEAD request to the video URL and waits at most 5 seconds; the outcome is only
        // logged and nothing is returned to the caller.
        HTTP.Request request = new HTTP.Request("HEAD", videoUrl);

        Debug.Log("preloadStreamingVideo URL : " + videoUrl);

        yield return request.Send();
        yield return CheckTimeOut(request, 5f);

        // A null response is treated as a timeout in the log message; an exception takes priority,
        // then a missing response, then a non-200 status.
        if (request.exception != null || request.response == null || request.response.status != (int)Constants.StatusCode.OK)
        {
            Debug.LogError("preloadStreamingVideo request status:" + (request.exception != null ? request.exception.Message : request.response == null ? "TimeOut" : request.response.status.ToString()));
            yield break;
        }
    }

    private IEnumerator CheckTimeOut(HTTP.Request request, float timeout)
    {
        // Time.time follows the time scale, so this limit stretches or pauses with it. Breaking
        // out of the loop stops the waiting but does not cancel the request.
        var requestTime = Time.time;
        while (!request.isDone)
        {
            if (Time.time - requestTime < timeout)
            {
                yield return null;
                continue;
            }
            else
            {
                Debug.LogError("CheckTimeOut() TimeOut!");
                break;
            }
        }
        yield return null;
    }

    public void Terminate()
    {
        // Only the shared reference is dropped; the next Instance access builds a new object with
        // an empty hash and reset flags.
        instance = null;
    }

    public IEnumerator TermsOfAPI(IObserver<TermsOfServiceParam> observer)
    {
        // The query is appended directly, so TermOfServiceURL must already end with "?" or "&" for
        // "uuid=" to form a valid parameter.
        string url = SingletonMonoBehaviour<JSONManager>.Instance.TermOfServiceURL + "uuid=" + SingletonMonoBehaviour<JSONManager>.Instance.GetAppUUID;


        // The callback fills these locals. Yielding the request below suspends the coroutine until
        // BestHTTP has finished with it, so they are set before OnNext.
        NormalResponse normalRes = null;

        TermsOfServiceData termsData = null;
        PrivacyPolicyData privacyData = null;

        BestHTTP.HTTPRequest httpRequest = new BestHTTP.HTTPRequest(new Uri(url), (request, response) =>
        {
            switch (request.State)
            {
                case BestHTTP.HTTPRequestStates.Finished:
                    if (response.IsSuccess)
                    {
                        if (response.DataAsText != null)
                        {
                            // A non-success reply or null text leaves all three parts null. The
                            // terms and privacy sections are each built only when their key is
                            // present, non-null and an object, and both receive the code from the
                            // normal response.
                            Dictionary<string, object> json = MiniJSON.Json.Deserialize(response.DataAsText) as Dictionary<string, object>;

                            normalRes = new NormalResponse(json);

                            //  規約データ
                            if (json.ContainsKey("terms") && json["terms"] != null)
                            {
                                Dictionary<string, object> localJson = json["terms"] as Dictionary<string, object>;
                                if (localJson != null)
                                {
                                    termsData = new TermsOfServiceData(localJson, normalRes.code);
                                }
                            }

                            //  プライバシーポリシー
                            if (json.ContainsKey("privacy_policy") && json["privacy_policy"] != null)
                            {
                                Dictionary<string, object> localJson = json["privacy_policy"] as Dictionary<string, object>;
                                if (localJson != null)
                                {
                                    privacyData = new PrivacyPolicyData(localJson, normalRes.code);
                                }
                            }
                        }
                    }
                    break;
                case BestHTTP.HTTPRequestStates.Error:
                    // The error state is reported through OnError; OnNext and OnCompleted still
                    // follow after the yield.
                    observer.OnError(new NullReferenceException());
                    break;
            }

        });

        // Caching is disabled, so every call reaches the server; the 10-second limit applies to
        // connecting.
        httpRequest.ConnectTimeout = TimeSpan.FromSeconds(10);
        httpRequest.DisableCache = true;
        httpRequest.Send();

        yield return httpRequest;

        observer.OnNext(new TermsOfServiceParam(normalRes, termsData, privacyData));
        observer.OnCompleted();
    }

    /// <summary>
    /// Content-Lengthヘッダを取得.
    /// </summary>
    /// <returns>Content-Lengthヘッダ値</returns>
    public IEnumerator getContentLength(string downloadUrl, UnityEngine.Events.UnityAction<long> callback)
    {
        // The callback receives 0 on an exception or a non-200 status. Otherwise it receives the
        // parsed Content-Length, which is also 0 when the header is missing or unparsable, because
        // TryParse writes 0 on failure.
        HTTP.Request request = new HTTP.Request("HEAD", downloadUrl);

        yield return request.Send();

        while (!request.isDone)
        {
            yield return null;
        }

        if (request.exception != null || request.response.status != (int)Constants.StatusCode.OK)
        {
            Debug.LogError(request.exception != null ? (object)request.exception.Message : request.response.status);
            callback(0);
        }
        else
        {
            var res = request.response;
            long length;
            long.TryParse(res.headers.Get("Content-Length"), out length);
            callback(length);
        }
    }

    /// <summary>
    /// 総コンテンツサイズを算出する.
    /// </summary>
    public IEnumerator CalculateContentLength(IObserver<long> observer, ScenarioData scenario)
    {
        // Sums the sizes of unique download files. Items without a download URL are skipped, and
        // duplicates are detected by file name only. For example, two items whose URLs both end in
        // "a.mp4" on different hosts are counted once, and the second item's size is not updated.
        var files = new List<string>();
        long scenarioSize = 0;

        foreach (var content in scenario.itemList)
        {
            string downloadUrl;

            if (content.content_download_video_url != null)
            {
                downloadUrl = content.content_download_video_url;

                if (files.Contains(Path.GetFileName(downloadUrl)))
                {
                    continue;
                }
                files.Add(Path.GetFileName(downloadUrl));
            }
            else
                continue;

            // Requests run one after another, each finishing before the next starts; the callback
            // stores the size on the item, and a failed lookup contributes 0 to the total.
            yield return this.getContentLength(downloadUrl, result => content.size = result);
            Debug.LogFormat("title {0} size {1}", content.content_title, content.size.ToString());
            scenarioSize += content.size;
        }
        // The observer receives the summed byte count after every item has been visited.
        observer.OnNext(scenarioSize);
        observer.OnCompleted();
        Debugger.List(files);
    }
}
