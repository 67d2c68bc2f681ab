namespace HutongGames.PlayMaker.Actions {
	/// <summary>
	/// 送信に成功したトラッキングデータをアプリ内DBから削除する
	/// </summary>
	[ActionCategory("GuruVR")]
	[Tooltip("送信に成功したトラッキングデータをアプリ内DBから削除する")]
	public class DeleteTrackingData : FsmStateAction {
		
		// オブジェクト
		public EasySQLiteManager dynamicDB;
		
		[RequiredField]
		public FsmEvent successEvent ;			// 成功イベント
		
		[RequiredField]
		public FsmEvent failureEvent ;			// 失敗イベント

		// モデル定義
		public string modelName {
			// SQLite matches table names case-insensitively, so this is the LogVer2 table read by
			// the other actions.
			get { 
				return "logVer2";
			}
		}

		public override void Reset () {
			successEvent = null ;
			failureEvent = null ;
		}
		
		// 本アクションが開始されたときの処理
		public override void OnEnter () {
			
			// 送信に成功したトラッキングデータの送信禁止
			int trackingTimestamp = FsmVariables.GlobalVariables.GetFsmInt ("tracked_timestamp").Value;

			// Removes the first row by id whose tracked_timestamp (an empty one read as 0, as the send
			// reads it) equals the value set by SendTrackingData: the row it sent, so a row sharing
			// that timestamp is kept for its own send.
			string sqlQuery = string.Format ("DELETE FROM {0} WHERE id = (SELECT id FROM {0} WHERE IFNULL(tracked_timestamp, 0) = {1} ORDER BY id LIMIT 1)", modelName, trackingTimestamp);

			// A false result fires failureEvent and leaves the rows in place.
			bool deleted = dynamicDB.ExecuteNonQuery (sqlQuery);

			if (deleted) {
				UnityEngine.Debug.Log ("DB Delete Success");
				Fsm.Event (successEvent);
			} else {
				UnityEngine.Debug.Log ("DB Delete failure");
				Fsm.Event (failureEvent);
			}
		}
	}
}
