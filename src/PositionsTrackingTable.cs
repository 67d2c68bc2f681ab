/*
 * Table row of tracked positions stored as one string, with the same app, OS and device fields as
 * the event log, filled by the constructor. The three-argument constructor adds user, session and
 * timestamp on top.
 */
using UnityEngine;

public class PositionsTrackingTable : IMasterTable {

	public PositionsTrackingTable() {
	
		// app_uuid is left null when no JSONManager instance exists.
		if ( JSONManager.Instance != null ) {
			this.app_uuid = JSONManager.Instance.GetAppUUID;
		}
		this.device_name = SystemInfo.deviceModel;

		this.app_version = Application.version;
		this.os_name = SystemInfo.operatingSystem;
        this.format = Constants.FormatType.json.ToString();
        this.debug = 0;
	}
	
	/// <summary>
	/// Chains to the parameterless constructor first, so the environment fields are always filled.
	/// </summary>
	public PositionsTrackingTable(string userid, string sessionid, long trackiedtimestamp) : this() {
		this.user_id = userid;
		this.session_id = sessionid;
		this.tracked_timestamp = trackiedtimestamp;
	}

	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }

	public string app_uuid { get; set; }
	public string app_version { get; set; }
    public string os_name { get; set; }
    public string device_name { get; set; }


    public string user_id { get; set; }
    public string session_id { get; set; }
    public string content_id { get; set; }
    public string scenario_id { get; set; }
    public int play_mode { get; set; }

    public string positions { get; set; }

    public long tracked_timestamp { get; set; }

    public string format { get; set; }

    public int debug { get; set; }
}
