/*
 * Record of one tracked event for logging. It stores app, OS and device details along with user,
 * session, content, playback and position fields. The parameterless constructor fills the
 * environment fields; the four-argument one runs it first, then adds user, session, timestamp and
 * event type.
 */
using UnityEngine;

public class LogVer2 : IMasterTable {

    // 追加
    public LogVer2()
    {
        if (JSONManager.Instance != null)
        {
            // Without a JSONManager instance, app_uuid stays null.
            this.app_uuid = JSONManager.Instance.GetAppUUID;
        }
        this.device_name = SystemInfo.deviceModel;

        this.app_version = Application.version;
        this.os_name = SystemInfo.operatingSystem;
        this.device_name = SystemInfo.deviceModel;
        // This is the enum member's name, so format holds the text json.
        this.format = Constants.FormatType.json.ToString();
        this.debug = 0;
    }

    public LogVer2(string userid, string sessionid, long trackiedtimestamp, Constants.TrackingType trackedtype) : this() {
		this.user_id = userid;
		this.session_id = sessionid;
		this.tracked_timestamp = trackiedtimestamp;
		// Stored as the enum member name in lower case.
		this.tracked_type = trackedtype.ToString().ToLower ();
	}

	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; } 		// primary key

	public string app_uuid { get; set; }
	public string app_version { get; set; }
    public string os_name { get; set; }
	public string device_name { get; set; }


    public string user_id { get; set; }
    public string session_id { get; set; }
    public string button_id { get; set; }
    public string content_id { get; set; }
    public string scenario_id { get; set; }
    public float play_time { get; set; }
    public int play_mode { get; set; }
    public string next_content_id { get; set; }
    public float current_time { get; set; }

    public float position_x { get; set; }
    public float position_y { get; set; }

    public string tag { get; set; }
    public string message { get; set; }

    public long tracked_timestamp { get; set; }

	public string tracked_type { get; set; }

    public string format { get; set; }

    public int debug { get; set; }
}
