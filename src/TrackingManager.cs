/*
 * Records viewer tracking logs, namely video-view records, periodic head-position samples and
 * event records, into a local SQLite store, and later posts the stored position rows to a tracking
 * endpoint. TrackingManager builds each record from persisted user, device and session UUIDs plus
 * the shared TrackingParams object on MenuContext.Instance. InsertTrackingLog writes the
 * next-content id, play time and button id into that shared object and then reads them back, so
 * those setters must run before the record is built. PositionsSendTracking raises IsRequest while
 * a post is in flight, which blocks new position inserts until the table has been cleared or the
 * post has failed.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Singleton component; OnUpdate is a plain public method, so the owner has to call it every frame
/// for position sampling to happen.
/// </summary>
public class TrackingManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the stored UUIDs; each key also forms the creation-time key
    /// "create_time_" + key.
    /// </summary>
    public const string USER_ID_KEY = "user_uuid";
    public const string SESSION_ID_KEY = "session_uuid";
    public const string DEVICE_ID_KEY = "device_uuid";

    private static TrackingManager instance;
    public static TrackingManager Instance { get { return instance; } }

    /// <summary>
    /// Log template used in SetNextContentId: {0} is the destination content id and {1} is its
    /// title.
    /// </summary>
    private const string LOG_FORMAT = "next_content_id : {0}動画名 : {1}設定しました";
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    //仕様書の性質上リクエスト送信タイミングによって、不整合が起きそうな気がする.
    public EasySQLiteManager dynamicDB;

    List<PositionsTrackingTable> m_PositionsTrackingTables;

    /// <summary>
    /// True while PositionsSendTracking is waiting on its POST; SetPositionLog skips the database
    /// insert while it is set.
    /// </summary>
    bool IsRequest;

    GuidCreater m_UserGuid;
    GuidCreater m_SessionGuid;
    GuidCreater m_DeviceGuid;

    /// <summary>
    /// A second instance logs an error and returns before assigning itself, so Instance keeps
    /// pointing at the first one.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("TrackingManagerはインスタンスは生成されています");
            return;
        }
        instance = this;
        IsRequest = false;
        m_Elapse = 0f;

        SetupUUID();
    }

    /// <summary>
    /// The session guid has to exist before UpdateSessionID runs, because that method does nothing
    /// while m_SessionGuid is null.
    /// </summary>
    public void SetupUUID()
    {
        InitializeUUID(ref m_UserGuid, USER_ID_KEY);
        InitializeUUID(ref m_DeviceGuid, DEVICE_ID_KEY);
        InitializeUUID(ref m_SessionGuid, SESSION_ID_KEY);

        UpdateSessionID(false);
    }

    /// <summary>
    /// A stored UUID is reused only when its length equals GuidCreater.STR_LIMIT; a missing or
    /// wrong-length value gets a fresh GuidCreater built from the key alone.
    /// </summary>
    private void InitializeUUID(ref GuidCreater guid, string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var uuid = PlayerPrefs.GetString(key);
            if (uuid.Length != GuidCreater.STR_LIMIT)
            {
                Debug.Log(string.Format("uuidが{0}文字に満たないため新たに発行します uuid : {1}", GuidCreater.STR_LIMIT, uuid));
                guid = new GuidCreater(key);
            }
            else
            {
                guid = new GuidCreater(key, uuid);
                // For key "session_uuid" this reads "create_time_session_uuid"; without it the
                // restored guid keeps whatever creation time its constructor set.
                var time_key = string.Format("{0}_{1}", "create_time", key);
                if (PlayerPrefs.HasKey(time_key))
                {
                    guid.SetDateTime(PlayerPrefs.GetString(time_key));
                }
            }
        }
        else
        {
            Debug.LogFormat("{0}のuuidが保存されていないためuuidを発行します", key);
            guid = new GuidCreater(key);
        }
    }

    private float m_Elapse;

    /// <summary>
    /// Accumulates frame time and samples a position once the total passes 0.5 s; resetting to zero
    /// drops the overshoot, so at 0.016 s per frame a sample fires after 32 frames (0.512 s).
    /// </summary>
    public void OnUpdate()
    {
        m_Elapse += Time.deltaTime;

        if (m_Elapse > 0.5f)
        {
            m_Elapse = 0.0f;

            SetPositionLog();
        }
    }

    /// <summary>
    /// A preview-code change renews the session at once; otherwise it is renewed when 30 minutes
    /// have passed since its creation time, so a session created at 10:00 is renewed on any call
    /// from 10:30 on.
    /// </summary>
    public void UpdateSessionID(bool isPreviewInput)
    {
        if (m_SessionGuid != null)
        {
            if (isPreviewInput)
            {
                Debug.Log("プレビューコードが変わったのでsession_uuidを更新します");
                m_SessionGuid.UpdateUUID();
                return;
            }

            var lastDateTime = m_SessionGuid.CreateTime.AddMinutes(30d);
            if (DateTime.Now.CompareTo(lastDateTime) >= 0)
            {
                Debug.Log("現在の時刻はuuidを発行した３０分後より時間経過している");
                m_SessionGuid.UpdateUUID();
            }
        }
    }

    /// <summary>
    /// 同期動画視聴ログのパラメータを設定する
    /// </summary>
    public void InsertTrackingLog(ContentPlayTrackingParameter param)
    {
        // Records with no transition type are dropped before the session is refreshed or any
        // shared parameter is touched.
        if (param == null || param.m_TransitionTrackingType == Constants.TransitionTrackingType.None)
        {
            return;
        }

        UpdateSessionID(false);

        string contentuuid = string.Empty;

        // An empty content_uuid falls back to the content currently playing in VideoManager.
        if (string.IsNullOrEmpty(param.content_uuid))
        {
            contentuuid = VideoManager.Instance.currentContent.content_id;
        }
        else
        {
            contentuuid = param.content_uuid;
        }

        ContentsData data = VideoManager.Instance.contents.Find((content) =>
        {
            return content.content_id == contentuuid;
        });

        Debug.Log(string.Format("contentId : {0}動画名 : {1}設定しました", contentuuid, data.content_title));

        SetNextContentId(param.next_content_id, param.m_TransitionTrackingType, param.buttonList);

        var nowSeconds = GetNowSeconds();
        float playTime = 0;
        // A play time of zero or less is taken from the menu's progress circle, and it stays 0
        // when no circle is found.
        if (param.m_playTime <= 0)
        {
            ProgressCircle progress = MenuContext.Instance.GetProgressCircle<ProgressCircle>();
            if (progress != null)
            {
                playTime = progress.playTime;
            }
        }
        else
        {
            playTime = param.m_playTime;
        }

        Debug.Log("playtTime を設定しました :" + playTime);

        MenuContext.Instance.trackingParam.SetPlayTime(playTime);

        Debug.Log("ButtonIdを設定しました:" + param.m_ButtonId);

        MenuContext.Instance.trackingParam.SetButtonId(param.m_ButtonId);

        // Must come last, since SetVideoViewLog reads back the next-content id, play time and
        // button id that were just stored in trackingParam.
        SetVideoViewLog(contentuuid, nowSeconds);
    }

    public double GetNowSeconds()
    {
        // Seconds since the Unix epoch as a double; callers cast it to long, so 1700000000.9
        // becomes 1700000000.
        return (DateTime.UtcNow.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
    }

    /// <summary>
    /// Back, Loop and PlayNext resolve nextContentId as an item_index into a content_id; Menu, None
    /// and ButtonToButton leave no destination.
    /// </summary>
    private void SetNextContentId(long nextContentId, Constants.TransitionTrackingType type, List<ButtonData> buttons)
    {
        string destinationContentId = null;

        switch (type)
        {
            case Constants.TransitionTrackingType.Menu:
                Debug.Log("SetNextContentId Menu");
                destinationContentId = null;
                break;
            case Constants.TransitionTrackingType.Back:
                Debug.Log("SetNextContentId Back");
                destinationContentId = BackToTrackingData(nextContentId);
                break;
            case Constants.TransitionTrackingType.Loop:
                Debug.Log("SetNextContentId Loop");
                destinationContentId = PlayLoopTrackingData(nextContentId);
                break;
            case Constants.TransitionTrackingType.PlayNext:
                Debug.Log("SetNextContentId PlayNext");
                destinationContentId = PlayNextToTrackingData(nextContentId);
                break;
            case Constants.TransitionTrackingType.None:
                Debug.Log("SetNextContentId None");
                break;

            case Constants.TransitionTrackingType.ButtonToButton:
                Debug.Log("SetNextContentId ButtonToButton");
                break;
        }

        // No destination, or an index that matched no content, is stored as "0".
        if (string.IsNullOrEmpty(destinationContentId))
        {
            destinationContentId = "0";
        }
        else
        {
            ContentsData data = VideoManager.Instance.contents.Find((content) =>
            {
                return content.content_id == destinationContentId;
            });

            Debug.Log(string.Format(LOG_FORMAT, destinationContentId, data.content_title));

        }

        MenuContext.Instance.trackingParam.SetNextContentId(destinationContentId);
    }

    /// <summary>
    /// Playnext 仕様格納
    /// </summary>
    private string PlayNextToTrackingData(long nextContentId)
    {
        // Matches on item_index, not content_id, and returns null when nothing matches or the
        // match has an empty content_id.
        ContentsData nextContent = VideoManager.Instance.contents.Find((content) =>
        {
            return content.item_index == nextContentId;
        });

        //簡易Nullチェック　
        if (nextContent != null && !string.IsNullOrEmpty(nextContent.content_id))
        {
            return nextContent.content_id;
        }
        return null;
    }




    /// <summary>
    /// Returns the button's next_content_id when it equals the decimal text of nextContentId, for
    /// example 12 matches "12", or null when no button matches.
    /// </summary>
    private string VRButtonToTrackingData(long nextContentId, List<ButtonData> buttons)
    {

        string id = null;

        foreach (ButtonData item in buttons)
        {
            if (item.next_content_id == nextContentId.ToString())
            {
                return item.next_content_id;
            }
        }

        return id;
    }

    /// <summary>
    /// Loop　仕様格納
    /// </summary>
    private string PlayLoopTrackingData(long nextContentId)
    {
        // Same item_index lookup as PlayNext, with the same null result when nothing matches.
        ContentsData nextContent = VideoManager.Instance.contents.Find((content) =>
        {
            return content.item_index == nextContentId;
        });

        if (nextContent != null && !string.IsNullOrEmpty(nextContent.content_id))
        {
            return nextContent.content_id;
        }
        return null;
    }

    /// <summary>
    /// Same item_index lookup as PlayNext, used for the Back transition.
    /// </summary>
    private string BackToTrackingData(long nextContentId)
    {
        ContentsData backContent = VideoManager.Instance.contents.Find((content) =>
        {
            return content.item_index == nextContentId;
        });

        if (backContent != null && !string.IsNullOrEmpty(backContent.content_id))
        {
            return backContent.content_id;
        }

        return null;
    }

    /// <summary>
    /// Writes the "0" sentinel directly, which is the value SetNextContentId stores when a
    /// transition has no destination.
    /// </summary>
    private void MenuToTrackingData()
    {
        MenuContext.Instance.trackingParam.SetNextContentId("0");
    }

    //送信データを作る...
    private void SetVideoViewLog(string contentid, double nowSeconds)
    {
        // The record takes the current user and session UUIDs, the truncated timestamp and the
        // Videoview type, and gets the remaining fields from the shared video-view parameters.
        string userUuid = m_UserGuid.GetUUID();
        string sessionUuid = m_SessionGuid.GetUUID();
        Constants.TrackingType type = Constants.TrackingType.Videoview;
        long timestamp = (long)nowSeconds;
        LogVer2 log = new LogVer2(userUuid, sessionUuid, timestamp, type);

        TrackingVideoViewParameter param = MenuContext.Instance.trackingParam.GetTrackingVideoViewParam();

        log.button_id = param.button_id.ToString();
        log.content_id = contentid;
        log.scenario_id = param.scenario_id;
        log.play_time = param.play_time;
        log.play_mode = param.play_mode;
        log.next_content_id = param.next_content_id;

        // Devices whose selected sync channel starts with "Recv" build the record but do not store
        // it.
        string channel = PlayerPrefs.GetString("Select_Sync_Channel", string.Empty);
        if (!channel.StartsWith("Recv"))
        {
            dynamicDB.Insert(log);
        }
    }


    /// <summary>
    /// 位置情報のログを記録する.
    /// </summary>
    public void SetPositionLog()
    {
        // The content id comes from the video currently playing, not from the position parameters,
        // so TrackingParams.SetNextContentId does not affect this field.
        var nowSeconds = GetNowSeconds();
        string contentuuid = VideoManager.Instance.currentContent.content_id;
        string userUuid = m_UserGuid.GetUUID();
        string sessionUuid = m_SessionGuid.GetUUID();
        long timestamp = (long)nowSeconds;

        PositionsTrackingTable log = new PositionsTrackingTable(userUuid, sessionUuid, timestamp);

        // Created lazily on the first sample; every sample is appended here whether or not it
        // reaches the database.
        if (m_PositionsTrackingTables == null)
        {
            m_PositionsTrackingTables = new List<PositionsTrackingTable>();
        }

        TrackingPositionParameter param = MenuContext.Instance.trackingParam.GetTrackingPositionParam();
        log.content_id = contentuuid;
        log.scenario_id = param.scenario_id;
        log.play_mode = param.play_mode;
        log.positions = param.positions;

        m_PositionsTrackingTables.Add(log);

        LowerUI ui = VideoManager.Instance.GetLowerUI;
        string channel = PlayerPrefs.GetString("Select_Sync_Channel", string.Empty);

        // The row is stored only when no upload is in flight, the lower UI text is hidden, and the
        // sync channel does not start with "Recv".
        if (IsRequest == false && ui.UITextVisible == false && !channel.StartsWith("Recv"))
        {
            dynamicDB.Insert(log);
        }
    }


    /// <summary>
    /// Stores an event record with a fixed tag "log" and message "ログ", stamped with the caller's
    /// time truncated to whole seconds.
    /// </summary>
    public void SetEventLog(double nowSeconds)
    {
        string userUuid = m_UserGuid.GetUUID();
        string sessionUuid = m_SessionGuid.GetUUID();
        Constants.TrackingType type = Constants.TrackingType.Event;
        long timestamp = (long)nowSeconds;
        //ここからRequestのパラメータを投入していく.
        LogVer2 log = new LogVer2(userUuid, sessionUuid, timestamp, type);
        TrackingEventParameter param = MenuContext.Instance.trackingParam.GetTrackingEventParam();
        log.tag = "log";
        log.message = "ログ";
        dynamicDB.Insert(log);
    }



    /// <summary>
    /// Field-for-field copy of a stored position row, in the shape that PositionsSendTracking posts
    /// as a JSON array.
    /// </summary>
    [Serializable]
    public class PositionsRequest
    {
        public string app_uuid;
        public string app_version;
        public string os_name;
        public string device_name;
        public string user_id;
        public string session_id;
        public string content_id;
        public string scenario_id;
        public int play_mode;
        public string positions;
        public long tracked_timestamp;
        public int debug;

        public PositionsRequest(PositionsTrackingTable table)
        {
            this.app_uuid = table.app_uuid;
            this.app_version = table.app_version;
            this.os_name = table.os_name;
            this.device_name = table.device_name;
            this.user_id = table.user_id;
            this.session_id = table.session_id;
            this.content_id = table.content_id;
            this.scenario_id = table.scenario_id;
            this.play_mode = table.play_mode;
            this.positions = table.positions;
            this.tracked_timestamp = table.tracked_timestamp;
            this.debug = table.debug;
        }
    }


    /// <summary>
    /// Returns at once when offline; otherwise it reads every stored position row, posts all of
    /// them in one JSON body, and clears the table only after a successful response.
    /// </summary>
    public IEnumerator PositionsSendTracking()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }

        // Set before the read so that samples arriving during the request are not inserted; on
        // success DeleteAll clears the whole table, which would remove such rows without their
        // having been sent.
        IsRequest = true;

        EasySQLiteManager SqLiteManager = TrackingManager.Instance.dynamicDB;
        string selectSql = "Select * from PositionsTrackingTable";
        List<PositionsTrackingTable> records = SqLiteManager.Select<PositionsTrackingTable>(selectSql);

        if (records == null || records.Count <= 0)
        {
            IsRequest = false;
            yield break;
        }

        List<PositionsRequest> jsonRequestList = new List<PositionsRequest>();

        foreach (PositionsTrackingTable item in records)
        {
            jsonRequestList.Add(new PositionsRequest(item));
        }

        PositionsRequest[] requestArray = jsonRequestList.ToArray();

        var postStr = JsonHelper.arrayToJson(requestArray);
        byte[] postBytes = Encoding.Default.GetBytes(postStr);

        // The endpoint is JSONManager's base URL + API version + "/trackings/positions".
        string url = JSONManager.Instance.baseUrl + JSONManager.apiVer + "/trackings/positions";
        UnityWebRequest request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST);
        request.uploadHandler = new UploadHandlerRaw(postBytes);
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.Send();

        // On a network or HTTP error the rows stay in the database and go out with the next call.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogError("status : " + request.error);
            Debug.LogError("status code :" + request.responseCode.ToString());
        }
        else
        {
            Debug.Log("Tracking Positionsの送信に成功しました。");
            // Clears the whole table, not only the rows that were read, which is why inserts are
            // held back while IsRequest is set.
            dynamicDB.DeleteAll<PositionsTrackingTable>();
        }
        IsRequest = false;
    }

    /// <summary>
    /// Runs the send as a nested coroutine only when the table has rows, and resets IsRequest when
    /// it is empty.
    /// </summary>
    public IEnumerator ExistPositionsTracking()
    {
        EasySQLiteManager SqLiteManager = TrackingManager.Instance.dynamicDB;
        string selectSql = "Select * from PositionsTrackingTable";
        List<PositionsTrackingTable> records = SqLiteManager.Select<PositionsTrackingTable>(selectSql);

        if (records == null || records.Count <= 0)
        {
            IsRequest = false;
            yield break;
        }

        yield return StartCoroutine(PositionsSendTracking());

    }

}

/// <summary>
/// Latest video-view values shared through TrackingParams; button_id is converted to a string when
/// copied into a record.
/// </summary>
public class TrackingVideoViewParameter
{
    public int button_id;
    public string content_id;
    public string scenario_id;
    public float play_time;
    public int play_mode;
    public string next_content_id;
}

public class TrackingEventParameter
{
    public string tag;
    public string message;
}

/// <summary>
/// positions holds the "playTime:yaw:pitch" text built by TrackingParams.SetPositions.
/// </summary>
public class TrackingPositionParameter
{
    public string content_id;
    public string scenario_id;
    public int play_mode;
    public string positions;
}

/// <summary>
/// Builds a GET query URL from a LogVer2 record: the common fields, then the fields for its
/// tracked_type.
/// </summary>
public class LogRequestFormatter
{
    /// <summary>
    /// The common block ends with "&amp;", so the type-specific block is appended directly, for
    /// example "...&amp;debug=0&amp;tag=log&amp;message=ログ".
    /// </summary>
    private const string REQUIRED_FORMAT = "app_uuid={0}&app_version={1}&os_name={2}&device_name={3}&user_id={4}&session_id={5}&tracked_timestamp={6}&tracked_type={7}&format={8}&debug={9}&";
    private const string REQUIRED_VIDEOVIEW_FORMAT = "button_id={0}&content_id={1}&scenario_id={2}&play_time={3}&play_mode={4}&next_content_id={5}";
    private const string REQUIRED_POSITION_FORMAT = "content_id={0}&scenario_id={1}&current_time={2}&play_mode={3}&position_x={4}&position_y={5}";
    private const string REQUIRED_EVENT_FORMAT = "tag={0}&message={1}";

    private string FormatParameter;
    private Constants.TrackingType m_TrackingType;
    private LogVer2 m_Log;

    public LogRequestFormatter(LogVer2 log)
    {
        m_Log = log;

        SetLogParameter();
    }

    private void SetLogParameter()
    {
        // For "position" and for unknown types FormatParameter stays unset, so GetURL then logs an
        // error and returns an empty string.
        switch (m_Log.tracked_type)
        {
            case "videoview":
                SetVideoviewParameter();
                break;
            case "position":
                //不要だから飛ばす
                break;
            case "event":
                SetEventParameter();
                break;
            default:
                Debug.LogError("TrackingTypeは適切な値ではない");
                break;
        }
    }

    private void SetVideoviewParameter()
    {
        string required = string.Format(REQUIRED_FORMAT, m_Log.app_uuid, m_Log.app_version, m_Log.os_name, m_Log.device_name, m_Log.user_id, m_Log.session_id,
                                            m_Log.tracked_timestamp, m_Log.tracked_type, m_Log.format, m_Log.debug);

        string addition = string.Format(REQUIRED_VIDEOVIEW_FORMAT, m_Log.button_id, m_Log.content_id, m_Log.scenario_id, m_Log.play_time, m_Log.play_mode, m_Log.next_content_id);

        FormatParameter = required + addition;
    }

    //これは使わない.
    private void SetPositionParameter() { }

    private void SetEventParameter()
    {
        string required = string.Format(REQUIRED_FORMAT, m_Log.app_uuid, m_Log.app_version, m_Log.os_name, m_Log.device_name, m_Log.user_id, m_Log.session_id,
                                            m_Log.tracked_timestamp, m_Log.tracked_type, m_Log.format, m_Log.debug);

        string addition = string.Format(REQUIRED_EVENT_FORMAT, m_Log.tag, m_Log.message);

        FormatParameter = required + addition;
    }

    public string GetURL()
    {
        // The URL is base URL + API version + "/trackings/?" + the query string.
        if (!string.IsNullOrEmpty(FormatParameter))
        {
            return JSONManager.Instance.baseUrl + JSONManager.apiVer + "/trackings/?" + FormatParameter;
        }

        Debug.LogError("formatParameterに値が設定されていません!");

        return string.Empty;
    }
}



//値をとりあえずリンクさせる
public class TrackingParams
{
    /// <summary>
    /// A single instance is shared through MenuContext; setters copy shared values into both the
    /// video-view and the position parameters.
    /// </summary>
    private TrackingVideoViewParameter m_VideoViewArgs;
    private TrackingEventParameter m_EventArgs;
    private TrackingPositionParameter m_PositionsArgs;

    public TrackingParams()
    {
        m_VideoViewArgs = new TrackingVideoViewParameter();
        m_PositionsArgs = new TrackingPositionParameter();
        m_EventArgs = new TrackingEventParameter();
    }

    /// <summary>
    /// Play mode is stored as its integer enum value in both parameter sets.
    /// </summary>
    public void SetPlayMode(Constants.ContentsPlayMode playMode)
    {
        this.m_VideoViewArgs.play_mode = (int)playMode;
        this.m_PositionsArgs.play_mode = (int)playMode;
    }

    public void SetScenarioID(string scenarioid)
    {
        this.m_VideoViewArgs.scenario_id = scenarioid;
        this.m_PositionsArgs.scenario_id = scenarioid;
    }

    public void SetButtonId(int buttonid)
    {
        this.m_VideoViewArgs.button_id = buttonid;
    }

    /// <summary>
    /// Also sets the position parameters' content_id, which SetPositionLog overwrites with the
    /// current content's id.
    /// </summary>
    public void SetNextContentId(string contentid)
    {
        this.m_VideoViewArgs.next_content_id = contentid;
        this.m_PositionsArgs.content_id = contentid;
    }

    public void SetPlayTime(float playtime)
    {
        this.m_VideoViewArgs.play_time = playtime;
    }

    public void SetPositions(Vector3 vec, float playtime)
    {
        string yaw;
        // DeltaAngle(-y, 360) normalizes y into -180..180, and the pitch line gives the negated x;
        // for y = 270, x = 30 and a play time of 12.34 the result is "12.3:-90:-30".
        yaw = Math.Round(Mathf.DeltaAngle(-vec.y, 360f), 1).ToString();
        string pitch;
        pitch = Math.Round(Mathf.DeltaAngle(vec.x, 360f), 1).ToString();
        string playTime = Math.Round(playtime, 1).ToString();
        string positions = string.Format("{0}:{1}:{2}", playTime, yaw, pitch);
        this.m_PositionsArgs.positions = positions;
    }

    /// <summary>
    /// The getters return the stored object itself, so a caller that edits the result changes the
    /// shared values.
    /// </summary>
    public TrackingVideoViewParameter GetTrackingVideoViewParam()
    {
        if (m_VideoViewArgs != null)
        {
            return m_VideoViewArgs;
        }

        Debug.LogError("VideoViewParameterインスタンスを生成してません!");

        return new TrackingVideoViewParameter();
    }

    public TrackingEventParameter GetTrackingEventParam()
    {
        if (m_EventArgs != null)
        {
            return m_EventArgs;
        }

        Debug.LogError("TrackingEventParameterインスタンスを生成してません!");

        return new TrackingEventParameter();
    }

    public TrackingPositionParameter GetTrackingPositionParam()
    {
        if (m_PositionsArgs != null)
        {
            return m_PositionsArgs;
        }

        Debug.LogError("VideoViewParameterインスタンスを生成してません!");

        return new TrackingPositionParameter();
    }
}
