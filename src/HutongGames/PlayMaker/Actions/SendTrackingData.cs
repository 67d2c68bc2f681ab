/*
 * Sends one stored tracking row to the server per run and reports the outcome through FSM events.
 * OnEnter starts SendLog on the action's owner. SendLog takes the row with the lowest
 * tracked_timestamp, builds the GET URL with LogRequestFormatter and waits for the response. On OK
 * or BAD_REQUEST it writes that row's tracked_timestamp into the global FSM int that
 * DeleteTrackingData reads to remove the row. Every other outcome fires failureEvent and leaves
 * the row in place.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UniRx;

namespace HutongGames.PlayMaker.Actions {
	/// <summary>
	/// APIをコールし、トラッキングデータをサーバに送信する
	/// </summary>
	[ActionCategory("GuruVR")]
	[Tooltip("APIをコールし、トラッキングデータをサーバに送信する")]
	public class SendTrackingData : FsmStateAction {

		// オブジェクト
		public EasySQLiteManager dynamicDB;

		[RequiredField]
		public FsmEvent successEvent ;			// 成功イベント

		[RequiredField]
		public FsmEvent failureEvent ;			// 失敗イベント

		public override void Reset () {
			successEvent = null;
			failureEvent = null;
		}

		// 本アクションが開始されたときの処理
		public override void OnEnter () {
			base.StartCoroutine(SendLog());
		}

		public override void OnUpdate () {
			
		}

		private IEnumerator SendLog ()
		{
			// Sends one row per run, the oldest by tracked_timestamp first, the first by id among equal ones.
			List<LogVer2> logs = dynamicDB.Select<LogVer2>(@"SELECT * from LogVer2 ORDER BY tracked_timestamp, id LIMIT 1");

			// A null result and an empty list both count as nothing to send, and both end in
			// failureEvent.
			var log = (logs != null && logs.Count > 0) ? logs [0] : null;
			if (log == null) {
				Fsm.Event(failureEvent);
				yield break;
			}

			// APIに投げるURLを作成
			LogRequestFormatter logformat = new LogRequestFormatter (log);
			string url = logformat.GetURL ();
			Debug.LogFormat ("Tracking リクエスト url : {0}", url);

			HTTP.Request request = new HTTP.Request("GET", url);
			// Send is yielded and then isDone is polled once per frame, so the code below runs
			// only after the request has completed or thrown.
			yield return request.Send();
			while (!request.isDone)
			{
				yield return null;
			}

			if (request.exception != null)
			{
				Fsm.Event(failureEvent);
				yield break;
			}
			else
			{
				HTTP.Response response = request.response;

				Debug.Log("Tracking API レスポンス　ステータスコード :" + response.status);

				switch (response.status)
				{
					// BAD_REQUEST is reported as success so that the row gets deleted. Otherwise a
					// row the server rejects would keep the lowest timestamp and be picked first
					// on every run.
					case (int)Constants.StatusCode.BAD_REQUEST:
						Debug.LogError("urlの形式間違ってね？");
						if (request.response.Text != null) Debug.LogError("response.Text : " + request.response.Text);
						// とりあえず、同じ値でレスポンスを返します
						FsmVariables.GlobalVariables.GetFsmInt ("tracked_timestamp").Value = (int)log.tracked_timestamp;
						Fsm.Event (successEvent);
						yield break;
					case (int)Constants.StatusCode.FORBIDDEN:
						Debug.LogError(string.Format("Response Error!! {0} ", Constants.StatusCode.FORBIDDEN.ToString()));
						Fsm.Event (failureEvent);							
						yield break;
					case (int)Constants.StatusCode.NOT_FOUND:
						Debug.LogError(string.Format("Response Error!! {0} ", Constants.StatusCode.NOT_FOUND.ToString()));
						Fsm.Event (failureEvent);
						yield break;
					case (int)Constants.StatusCode.INTERNAL_SERVER_ERROR:
						Debug.LogError(string.Format("Response Error!! {0} ", Constants.StatusCode.INTERNAL_SERVER_ERROR.ToString()));
						Fsm.Event (failureEvent);
						yield break;
					case (int)Constants.StatusCode.OK:
						FsmVariables.GlobalVariables.GetFsmInt ("tracked_timestamp").Value = (int)log.tracked_timestamp;
						Fsm.Event(successEvent);
						yield break;
					// Any other status keeps the row for a later attempt, like 403, 404 and 500.
					default:
						Fsm.Event (failureEvent);
						yield break;
				}
			}
		}
	}
}
