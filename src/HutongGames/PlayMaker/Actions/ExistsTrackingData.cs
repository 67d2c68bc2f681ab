/*
 * Fires dataExistsEvent when the tracking database file exists and the LogVer2 count is above
 * zero, and fires noDataExistsEvent otherwise, including when there is no file. The file check
 * comes first, so the count never runs against a missing database.
 */
using System;

namespace HutongGames.PlayMaker.Actions {
	
	/// <summary>
	/// Trackingのデータベースにデータがあるかどうか調べる
	/// </summary>
	[ActionCategory("GuruVR")]
	[Tooltip("Trackingのデータベースにデータがあるかどうか調べる")]
	public class ExistsTrackingData : FsmStateAction {

		// オブジェクト
		public EasySQLiteManager dynamicDB;

		[RequiredField]
		public FsmEvent dataExistsEvent;			// データがあるとき

		[RequiredField]
		public FsmEvent noDataExistsEvent;			// データが無いとき

		public override void Reset () {
			dataExistsEvent = null;
			noDataExistsEvent = null;
		}

		public override void OnEnter () {
            // dbファイルがあるかを確認する
            if (!dynamicDB.HasDatabaseFile())
            {
                // With no database file there is no data to send.
                Fsm.Event (noDataExistsEvent);
                return;
            }

			// 送信イベントしていないトラッキングデータがあるかを確認
			int trackedCount = dynamicDB.Count<LogVer2> (string.Empty);
			if (trackedCount > 0) {
				UnityEngine.Debug.Log ("Trackingがありました！ データ個数 : " + trackedCount); 
			}

			if (trackedCount > 0) {
				Fsm.Event (dataExistsEvent); // データがあるとき
			} else {
				Fsm.Event (noDataExistsEvent); // Trackingデータが無いとき
			}
		}
    }
}
