/*
 * When the state is entered, maps Application.internetReachability to one of two FSM events:
 * NotReachable fires notReachableEvent, while carrier data and local area network both fire
 * reachableEvent. The value is the device's reported connection type and no request is made, so
 * reachableEvent does not mean any server answered.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	/// <summary>
	/// ネットワークに接続できているかどうかを調べる
	/// </summary>
	[ActionCategory("GuruVR")]
	[Tooltip("ネットワークに接続できているかどうかを調べる")]
	public class CheckReachability : FsmStateAction {

		[RequiredField]
        public FsmEvent reachableEvent ;			// ネットワークにつながっているとき

		[RequiredField]
        public FsmEvent notReachableEvent ;			// ネットワークにつながっていないとき

		public override void Reset () {
            reachableEvent = null ;
            notReachableEvent = null ;
		}

		public override void OnEnter () {
			switch (Application.internetReachability) {

			case NetworkReachability.NotReachable:
				Debug.Log ("ネットワークには到達不可");
				Fsm.Event (notReachableEvent) ;
				break;

			case NetworkReachability.ReachableViaCarrierDataNetwork:
				Debug.Log ("キャリアデータネットワーク経由で到達可能");
				Fsm.Event (reachableEvent) ;
				break;

			case NetworkReachability.ReachableViaLocalAreaNetwork:
				Debug.Log ("Wifiまたはケーブル経由で到達可能");
				Fsm.Event (reachableEvent) ;
				break;
			}
		}
	}
}
