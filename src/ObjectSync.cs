/*
 * Relays menu, gaze, dialog and video events from the host to the viewer through Unity's UNet
 * networking, and sends a few requests the other way. The host calls a CallRpc method, which
 * writes the method's registered hash, this object's netId and the arguments. On the viewer the
 * matching InvokeRpc handler reads them back in the same order and runs the Rpc method, which
 * passes the event to MenuContext, VideoManager, CategoryManager or a named ObjectHandler. CallCmd
 * methods go from viewer to host, or run the command in place when already on the host. Object
 * events name their target by parent and object name, and CurrentParam keeps the last one
 * received.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

/// <summary>
/// プレイヤーオブジェクトに付ける同期用のNetworkBehaviour。
/// ホスト(サーバ)で起きた操作をRpcで受信側(クライアント)に送り、クライアントからはCmdでホストに知らせる。
/// Rpc handlers run on the viewer and repeat what the host did; Cmd handlers run on the host.
/// </summary>
public class ObjectSync : NetworkBehaviour
{
	/// <summary>
	/// ObjectHandlerのイベントを送る時の引数。parentNameの子のobjNameを探して実行する
	/// </summary>
	public struct RpcParam
	{
		/// <summary>
		/// Scene object under which objName is searched; when null or empty, FindObject searches
		/// for objName across the whole scene instead.
		/// </summary>
		public string parentName;
		/// <summary>
		/// Name of the object whose ObjectHandler or VRButton gets the event. Under a parent it
		/// goes to Transform.Find, so it may also be a slash-separated path below that parent.
		/// </summary>
		public string objName;
		// Where the host's gaze went when it left a main-menu button: to another button, to
		// nothing, or to a thumbnail.
		public bool IsButtonToButton;
		public bool IsButtonToNoRay;
		public bool IsButtonToThumbnail;

		/// <summary>
		/// For events that carry no gaze move. The three flags start false, the same as in a
		/// default RpcParam, so readers of CurrentParam see no button-to-anything move.
		/// </summary>
		public RpcParam(string parentName, string objName)
		{
			this.parentName = parentName;
			this.objName = objName;
			IsButtonToButton = false;
			IsButtonToNoRay = false;
			IsButtonToThumbnail = false;
		}

		/// <summary>
		/// For events that also report where the host's gaze went from a button. The viewer reads
		/// the flags from CurrentParam, which ExecuterHandlerCallback sets before the handler runs.
		/// </summary>
		public RpcParam(string parentName, string objName, bool isButtonToButton, bool isButtonToNoRay, bool isButtonToThumbnail)
		{
			this.parentName = parentName;
			this.objName = objName;
			IsButtonToButton = isButtonToButton;
			IsButtonToNoRay = isButtonToNoRay;
			IsButtonToThumbnail = isButtonToThumbnail;
		}
	}

	/// <summary>
	/// ホストで開いたダイアログの状態(Constants.DialogStateの名前)
	/// </summary>
	public struct RpcDialogParam
	{
		/// <summary>
		/// Stored as sent by RpcSetCurrentDialog; nothing in this file parses it back into a
		/// Constants.DialogState.
		/// </summary>
		public string dialogState;

		/// <summary>
		/// Wraps the single string, so dialog state has its own write and read pair instead of
		/// sharing the RpcParam layout.
		/// </summary>
		public RpcDialogParam(string dialogState)
		{
			this.dialogState = dialogState;
		}
	}

	/// <summary>
	/// ホストのプラットフォーム名(クライアント側で受信)
	/// </summary>
	public string m_ServerPlatform;

	/// <summary>
	/// 最後に受信したObjectHandlerの引数。MenuObjectがボタンから外れた先を見るのに使う
	/// </summary>
	public RpcParam CurrentParam { get; private set; }

	/// <summary>
	/// 最後に受信したダイアログの状態
	/// </summary>
	public RpcDialogParam CurrentDialogParam { get; private set; }

	/// <summary>
	/// Only a spawned copy (on the host or on the viewer) registers itself; MenuContext treats a
	/// set m_ObjectSync as a live sync connection.
	/// </summary>
	void Start()
	{
		// isServer is true on the host and isClient on the viewer, and a host reports both. If a
		// second spawned instance starts, it overwrites the reference, so the last one to start is
		// the one MenuContext uses.
		if (isServer || isClient)
		{
			// MenuContext reads this reference to reach the Call methods below, so nothing can be
			// relayed until Start has run on a spawned instance.
			MenuContext.Instance.m_ObjectSync = this;
		}
	}

	#region Rpc (クライアント側で実行)

	/// <summary>
	/// Carries no argument; the viewer only learns that the host's HMD was mounted and lets
	/// VideoManager react.
	/// </summary>
	[ClientRpc]
	public void RpcHmdMounted()
	{
		VideoManager.Instance.HMDMounted();
	}

	/// <summary>
	/// Counterpart of RpcHmdMounted, with no argument. HMDUnmouted is the VideoManager method's own
	/// spelling.
	/// </summary>
	[ClientRpc]
	public void RpcHmdUnmounted()
	{
		VideoManager.Instance.HMDUnmouted();
	}

	/// <summary>
	/// Opens the category list through CategoryManager rather than MenuContext, which the scenario
	/// panel RPC uses.
	/// </summary>
	[ClientRpc]
	public void RpcOpenCategoryListPanel()
	{
		CategoryManager.Instance.ForceOpenCategoryListPanel();
	}

	/// <summary>
	/// objName is the only data sent; ForceOpenScenarioDetailPanel alone decides what it selects.
	/// </summary>
	[ClientRpc]
	public void RpcOpenScenarioDetailPanel(string objName)
	{
		MenuContext.Instance.ForceOpenScenarioDetailPanel(objName);
	}

	/// <summary>
	/// ホストのプラットフォームを受け取って、同期先の情報として持つ
	/// </summary>
	[ClientRpc]
	public void RpcSetPlatform(string platform)
	{
		// Set before SetSyncPlatform runs, so anything that reads m_ServerPlatform during that
		// call already sees the host's value.
		m_ServerPlatform = platform;
		// Here the target is the host's platform. CmdSetPlatform builds the opposite record on the
		// host, with the viewer's platform as the target.
		MenuContext.Instance.SetSyncPlatform(CreateSyncPlatform(platform));
	}

	/// <summary>
	/// ホストがHMDを外した: 進行中の選択と開いているパネル・ダイアログを閉じて、メニューの操作を止める
	/// </summary>
	[ClientRpc]
	public void RpcDisabledObject()
	{
		// Fetched once so the four reset steps below all act on the same context instance.
		MenuContext context = MenuContext.Instance;
		// The running selection progress is stopped first, before the panel and dialog it may
		// belong to are closed.
		context.GetProgressCircle().StopProgress();
		context.ForceClosePanel();
		context.ForceCloseDialog();
		// Turned back on by EnabledHandlerMenus in RpcEnalbedObject, which the host sends when its
		// HMD is mounted again.
		context.GetMenuController.DisableHandleMenus();
	}

	/// <summary>
	/// ホストがHMDを着けた: メニューの操作を戻し、ホストが見ているオブジェクトがあればそれをHitさせる
	/// (an empty objName means the host sent no handler).
	/// </summary>
	[ClientRpc]
	public void RpcEnalbedObject(RpcParam param)
	{
		// Menus are enabled before the hit is replayed, so the handler called below runs with
		// menus already usable.
		MenuContext.Instance.GetMenuController.EnabledHandlerMenus();

		// With an empty objName, CurrentParam keeps its old value, since ExecuterHandlerCallback
		// is the only place that writes it.
		if (!string.IsNullOrEmpty(param.objName))
		{
			ExecuterHandlerCallback(param, handler => handler.HitCallback);
		}
	}

	[ClientRpc]
	public void RpcToggleDeviceOff()
	{
		// This only clears the flag; nothing in this file sets it back to true.
		MenuContext.Instance.IsToggleVRDevice = false;
	}

	/// <summary>
	/// ホストのレンズに合わせる。同じレンズなら何もしないので、毎回送られても切り替えは一度だけ
	/// </summary>
	[ClientRpc]
	public void RpcLensType(bool isSingleLensType)
	{
		// Example: the viewer is on Single and the host sends false. The comparison gives true !=
		// false, so SwitchLens runs once; a second false then finds a non-Single lens and does
		// nothing.
		Constants.LensType current = MenuContext.Instance.GetLensType;
		if ((current == Constants.LensType.Single) != isSingleLensType)
		{
			// Passes the viewer's current lens so SwitchLens switches away from it. The second
			// argument is null here.
			MenuContext.Instance.SwitchLens(current, null);
		}
	}

	[ClientRpc]
	public void RpcSetSphereAngle(float startAngleY, float baseSphereAngleY)
	{
		// The sphere is looked up on each call, so it follows any VideoController VideoManager
		// holds at that moment.
		GameObject sphere = VideoManager.Instance.VideoController.Sphere;
		// Only the Y angle is set, and X and Z become zero. Example: startAngleY 30 and
		// baseSphereAngleY 90 give an absolute rotation of 120 degrees about Y, replacing any
		// earlier rotation.
		sphere.transform.rotation = Quaternion.Euler(new Vector3(0.0f, startAngleY + baseSphereAngleY, 0.0f));
	}

	/// <summary>
	/// ホストは一時停止中、毎フレーム送ってくる。再生中の時だけ止める
	/// </summary>
	[ClientRpc]
	public void RpcPausing()
	{
		// Read once so IsPlaying and OnPause act on the same controller within this call.
		BaseVideoController controller = VideoManager.Instance.VideoController;
		// The check makes repeated per-frame calls harmless: a call that arrives while the video
		// isn't playing does nothing.
		if (controller.IsPlaying)
		{
			controller.OnPause();
		}
	}

	/// <summary>
	/// ホストは再生中、毎フレーム送ってくる。一時停止中の時だけ再生する
	/// </summary>
	[ClientRpc]
	public void RpcPlay()
	{
		// Same pattern as RpcPausing, in the opposite direction.
		BaseVideoController controller = VideoManager.Instance.VideoController;
		// Only a paused video is resumed, so per-frame calls during playback don't restart or
		// stutter it.
		if (controller.IsPaused)
		{
			controller.OnPlay();
		}
	}

	[ClientRpc]
	public void RpcMediaSeekTo(float timeMs)
	{
		// timeMs is passed on unchanged; any conversion of the unit happens inside SeekToPlay.
		VideoManager.Instance.VideoController.SeekToPlay(timeMs);
	}

	[ClientRpc]
	public void RpcServerBackgroundToForground()
	{
		// Same target method as CmdServerBackgroundToForground, which lets the host trigger this
		// on the viewer and the viewer trigger it on the host.
		VideoManager.Instance.VideoController.ServerBackgroundToForground();
	}

	/// <summary>
	/// 読み込み済みの動画をホストと同じタイミングで再生する
	/// </summary>
	[ClientRpc]
	public void RpcCanMediaPlay()
	{
		// Unlike RpcPlay there is no IsPaused check, so OnPlay runs on every receipt.
		VideoManager.Instance.VideoController.OnPlay();
	}

	[ClientRpc]
	public void RpcClientOnSelectedButtonForContents()
	{
		// Asks the generic getter for a ProgressCircle, while the menu RPCs below ask for
		// ProgressCircleforMenu.
		MenuContext.Instance.GetProgressCircle<ProgressCircle>().ExecuteOnSelected();
	}

	[ClientRpc]
	public void RpcProgressCircleForMenuShowDot()
	{
		// Shows the dot on the menu progress circle; no argument travels with it.
		MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().ShowDot();
	}

	[ClientRpc]
	public void RpcClientSetNextHitType(string hitType)
	{
		// The host sends the enum as its name string. EnumTryParse turns that name back into
		// Constants.HitButtonType on the viewer.
		Constants.HitButtonType type;
		if (GlobalUtil.EnumTryParse(hitType, out type))
		{
			// Reached only when the name is a member of the viewer's Constants.HitButtonType.
			MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().SetNextHitType(type);
		}
		else
		{
			// On an unknown name the next hit type is left unchanged; only the log shows the
			// mismatch.
			Debug.LogError("HitButtonTypeのParseに失敗しました hitType " + hitType);
		}
	}

	[ClientRpc]
	public void RpcClientOnSelectedButtonForMenu(string hitType)
	{
		// hitType is handed on as a raw string, without the parse that RpcClientSetNextHitType
		// does.
		MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().SelectedClientButton(hitType);
	}

	[ClientRpc]
	public void RpcForceClosePanel()
	{
		// Closes only the panel. RpcDisabledObject makes this call too, as part of its larger
		// reset.
		MenuContext.Instance.ForceClosePanel();
	}

	[ClientRpc]
	public void RpcForceCloseDialog()
	{
		// Closes only the dialog; CurrentDialogParam is not changed here.
		MenuContext.Instance.ForceCloseDialog();
	}

	[ClientRpc]
	public void RpcAndroidBackButton()
	{
		// Replays the host's Android back button on the viewer through VideoManager.
		VideoManager.Instance.OnAndroidBackButton();
	}

	/// <summary>
	/// ホストのアプリ終了に合わせて終了する
	/// </summary>
	[ClientRpc]
	public void RpcOnApplicationQuit()
	{
		// Application.Quit has no effect in the Unity editor, only in a built player.
		Application.Quit();
	}

	/// <summary>
	/// lensType is the host's lens before its switch; the viewer switches only from that same
	/// lens, so this and RpcLensType never switch twice.
	/// </summary>
	[ClientRpc]
	public void RpcVRBackButtonPressed(string lensType)
	{
		Constants.LensType current;
		// A string that doesn't parse as a Constants.LensType fails the first test, so nothing
		// switches.
		if (GlobalUtil.EnumTryParse(lensType, out current) && MenuContext.Instance.GetLensType == current)
		{
			// Switches away from the lens the host had before its own switch, so both sides end on
			// the same lens.
			MenuContext.Instance.SwitchLens(current, null);
		}
	}

	[ClientRpc]
	public void RpcClientHitObject(RpcParam param)
	{
		// Each ObjectHandler RPC from here on differs only in which callback the lambda picks. The
		// lambda runs only after the handler has been found.
		ExecuterHandlerCallback(param, handler => handler.HitCallback);
	}

	[ClientRpc]
	public void RpcClientCancelObject(RpcParam param)
	{
		// Cancel counterpart of RpcClientHitObject; CurrentParam is updated here too, before the
		// cancel callback runs.
		ExecuterHandlerCallback(param, handler => handler.CancelCallback);
	}

	[ClientRpc]
	public void RpcOnPointerEnter(RpcParam param)
	{
		// Replays a pointer-enter from the host; a null OnPointerEnterCallback is skipped
		// silently.
		ExecuterHandlerCallback(param, handler => handler.OnPointerEnterCallback);
	}

	[ClientRpc]
	public void RpcOnPointerExit(RpcParam param)
	{
		// Replays a pointer-exit. The flags in param tell the exit handler, through CurrentParam,
		// where the host's gaze went.
		ExecuterHandlerCallback(param, handler => handler.OnPointerExitCallback);
	}

	[ClientRpc]
	public void RpcOnPointerDown(RpcParam param)
	{
		// Replays a pointer-down on the named handler.
		ExecuterHandlerCallback(param, handler => handler.OnPointerDownCallback);
	}

	[ClientRpc]
	public void RpcOnPointerClick(RpcParam param)
	{
		// Replays a pointer-click on the named handler.
		ExecuterHandlerCallback(param, handler => handler.OnPointerClickCallback);
	}

	[ClientRpc]
	public void RpcGazeClick(RpcParam param)
	{
		// Replays a gaze click, the gaze-driven selection, on the named handler.
		ExecuterHandlerCallback(param, handler => handler.OnGazeClickCallback);
	}

	[ClientRpc]
	public void RpcVRButtonStopMovingButton(RpcParam param)
	{
		// These two VRButton RPCs look the object up directly and don't touch CurrentParam, unlike
		// the ObjectHandler RPCs.
		GameObject target = FindObject(param);
		if (target != null)
		{
			// Runs only when FindObject found the object; a missing object was already logged
			// there.
			target.GetComponent<VRButton>().StopMovingButton();
		}
	}

	[ClientRpc]
	public void RpcVRButtonUpDownMovement(RpcParam param)
	{
		// Same lookup as RpcVRButtonStopMovingButton, starting the up-down movement instead.
		GameObject target = FindObject(param);
		if (target != null)
		{
			target.GetComponent<VRButton>().ButtonUpDownMovement();
		}
	}

	/// <summary>
	/// ホストでUI操作があった: QRコードを閉じる要求をClientUpdaterに渡す(閉じるのは次の更新時)
	/// </summary>
	[ClientRpc]
	public void RpcClosePossibleQRCode()
	{
		// Only the viewer runs Rpc handlers, so its netWorkUpdater is read as a ClientUpdater
		// here.
		ClientUpdater updater = (ClientUpdater)MenuContext.Instance.netWorkUpdater;
		updater.ClosePossibleQRCode();
	}

	[ClientRpc]
	public void RpcSetCurrentDialog(RpcDialogParam param)
	{
		// Only stores the host's dialog state; nothing in this file opens or closes a dialog from
		// it.
		CurrentDialogParam = param;
	}

	#endregion

	#region Command (ホスト側で実行)

	/// <summary>
	/// クライアントのプラットフォームを受け取る。SetSyncPlatformがホストのプラットフォームを返送する
	/// </summary>
	[Command]
	public void CmdSetPlatform(string platform)
	{
		// Runs on the host with the viewer's platform string as the target.
		MenuContext.Instance.SetSyncPlatform(CreateSyncPlatform(platform));
	}

	[Command]
	public void CmdOpenedPanel()
	{
		// Lets the host's MenuContext know a panel was opened; no argument is sent.
		MenuContext.Instance.ServerOpenedPanel();
	}

	/// <summary>
	/// クライアントがQRコードを閉じたので、ホスト側のステップも戻す
	/// </summary>
	[Command]
	public void CmdCloseQRCode()
	{
		// Reached through CallCmdCloseQRCode, which on the host itself calls this method directly.
		MenuContext.Instance.netWorkUpdater.OnQrCodeClose();
	}

	[Command]
	public void CmdScreenSaverStop()
	{
		// Stops the host's screen saver when the viewer asks; no argument is sent.
		VideoManager.Instance.VideoController.ScreenSaverStop();
	}

	/// <summary>
	/// 一時停止中にクライアントが繋がった: ホストも暗幕と再開ボタンを出す
	/// </summary>
	[Command]
	public void CmdShowResumeButton()
	{
		// The dim is started before the resume button is shown, so both appear together on the
		// host's screen.
		VideoManager.Instance.VideoController.DoFadeDim();
		// GetLowerUI is read from VideoManager on each call.
		VideoManager.Instance.GetLowerUI.ShowResumeButton();
	}

	[Command]
	public void CmdServerBackgroundToForground()
	{
		// Same method as RpcServerBackgroundToForground, run on the host instead of the viewer.
		VideoManager.Instance.VideoController.ServerBackgroundToForground();
	}

	#endregion

	/// <summary>
	/// Used by both RpcSetPlatform and CmdSetPlatform, so each side records itself as myPlatform
	/// and the peer as targetPlatform.
	/// </summary>
	private SyncPlatform CreateSyncPlatform(string targetPlatform)
	{
		// A new record on each call, so nothing is shared between the two sides' calls.
		SyncPlatform info = new SyncPlatform();
		// Always this device's own platform, read from MenuContext.
		info.myPlatform = MenuContext.Instance.GetPlatform;
		// The peer's string, stored as received without any check.
		info.targetPlatform = targetPlatform;
		return info;
	}

	/// <summary>
	/// parentNameの子のobjNameを探す。親が無い(空の)場合はobjNameで探す
	/// </summary>
	private GameObject FindObject(RpcParam param)
	{
		// Without a parent the whole scene is searched by name with GameObject.Find, which sees
		// only active objects.
		if (string.IsNullOrEmpty(param.parentName))
		{
			GameObject obj = GameObject.Find(param.objName);
			if (obj == null)
			{
				// Logged here, so callers can return quietly on null.
				Debug.LogError("同期するオブジェクトが見つかりません objName " + param.objName);
			}
			return obj;
		}

		// The parent has to be active to be found. Transform.Find then searches its children by
		// name, or by a slash path, inactive ones included.
		GameObject parent = GameObject.Find(param.parentName);
		// A missing parent ends up in the same logged null as a missing child.
		Transform child = parent == null ? null : parent.transform.Find(param.objName);
		if (child == null)
		{
			// Logs both names, so a wrong parent can be told apart from a wrong child name.
			Debug.LogError("同期するオブジェクトが見つかりません parentName " + param.parentName + " objName " + param.objName);
			return null;
		}
		return child.gameObject;
	}

	/// <summary>
	/// The callback is called directly: ObjectHandler.ExecuterCallback runs nothing on a sync
	/// client. CurrentParam is set first, so the callback can read where the host's gaze went.
	/// </summary>
	private void ExecuterHandlerCallback(RpcParam param, Func<ObjectHandler, Action> callbackOf)
	{
		// Set before the lookup, so CurrentParam changes even when the target or handler is
		// missing and no callback runs.
		CurrentParam = param;

		// A null here was already logged by FindObject.
		GameObject target = FindObject(param);
		if (target == null)
		{
			return;
		}

		// A found object without an ObjectHandler is skipped without a log.
		ObjectHandler handler = target.GetComponent<ObjectHandler>();
		if (handler == null)
		{
			return;
		}

		// The lambda only selects the callback. A callback that is null, for example one not set
		// by the handler's owner, is skipped.
		Action callback = callbackOf(handler);
		if (callback != null)
		{
			// Called directly on the handler, so the viewer replays the event without running its
			// own input logic.
			callback();
		}
	}

	#region UNet Internal

	private void UNetVersion()
    {
    }

    /// <summary>
    /// RpcParam and RpcDialogParam are written field by field, and read back in the same order.
    /// </summary>
    private static void WriteRpcParam(NetworkWriter writer, RpcParam param)
    {
        // The writes here and the reads in ReadRpcParam must stay in the same order and types.
        // Adding a field means adding it at the same position in both, or every value after it is
        // misread.
        writer.Write(param.parentName);
        writer.Write(param.objName);
        // Each flag travels as a bool, after the two strings.
        writer.Write(param.IsButtonToButton);
        writer.Write(param.IsButtonToNoRay);
        writer.Write(param.IsButtonToThumbnail);
    }

    private static RpcParam ReadRpcParam(NetworkReader reader)
    {
        // Starts from the default struct, so all three flags are false until read, and the strings
        // are filled below.
        RpcParam param = new RpcParam();
        // Strings come back in the order they were written: parentName first, then objName.
        param.parentName = reader.ReadString();
        param.objName = reader.ReadString();
        // The three flags are read in constructor order: button-to-button, button-to-no-ray,
        // button-to-thumbnail.
        param.IsButtonToButton = reader.ReadBoolean();
        param.IsButtonToNoRay = reader.ReadBoolean();
        param.IsButtonToThumbnail = reader.ReadBoolean();
        return param;
    }

    private static void WriteRpcDialogParam(NetworkWriter writer, RpcDialogParam param)
    {
        // A single string, so the matching reader needs only one ReadString.
        writer.Write(param.dialogState);
    }

    private static RpcDialogParam ReadRpcDialogParam(NetworkReader reader)
    {
        // A default struct whose only field is filled just below.
        RpcDialogParam param = new RpcDialogParam();
        param.dialogState = reader.ReadString();
        return param;
    }

    /// <summary>
    /// Registered for kRpcRpcHmdMounted in the static constructor and run when that message
    /// arrives, with the reader placed after the netId.
    /// </summary>
    protected static void InvokeRpcRpcHmdMounted(NetworkBehaviour obj, NetworkReader reader)
    {
        // Checks for an active NetworkClient, so with no client running the call is dropped with
        // an error log.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcHmdMounted called on server.");
            return;
        }
        ((ObjectSync)obj).RpcHmdMounted();
    }

    /// <summary>
    /// Same check and dispatch as InvokeRpcRpcHmdMounted; no argument is read.
    /// </summary>
    protected static void InvokeRpcRpcHmdUnmounted(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcHmdUnmounted called on server.");
            return;
        }
        ((ObjectSync)obj).RpcHmdUnmounted();
    }

    /// <summary>
    /// No argument is read; the cast holds because registration is for typeof(ObjectSync).
    /// </summary>
    protected static void InvokeRpcRpcOpenCategoryListPanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOpenCategoryListPanel called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOpenCategoryListPanel();
    }

    /// <summary>
    /// Reads the one string written by CallRpcOpenScenarioDetailPanel.
    /// </summary>
    protected static void InvokeRpcRpcOpenScenarioDetailPanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOpenScenarioDetailPanel called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOpenScenarioDetailPanel(reader.ReadString());
    }

    /// <summary>
    /// Reads the platform string written by CallRpcSetPlatform.
    /// </summary>
    protected static void InvokeRpcRpcSetPlatform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetPlatform called on server.");
            return;
        }
        ((ObjectSync)obj).RpcSetPlatform(reader.ReadString());
    }

    /// <summary>
    /// No argument; the reset itself is in RpcDisabledObject.
    /// </summary>
    protected static void InvokeRpcRpcDisabledObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcDisabledObject called on server.");
            return;
        }
        ((ObjectSync)obj).RpcDisabledObject();
    }

    /// <summary>
    /// Reads a full RpcParam with ReadRpcParam, the reverse of WriteRpcParam in
    /// CallRpcEnalbedObject.
    /// </summary>
    protected static void InvokeRpcRpcEnalbedObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcEnalbedObject called on server.");
            return;
        }
        ((ObjectSync)obj).RpcEnalbedObject(ReadRpcParam(reader));
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcToggleDeviceOff(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcToggleDeviceOff called on server.");
            return;
        }
        ((ObjectSync)obj).RpcToggleDeviceOff();
    }

    /// <summary>
    /// Reads the single bool written by CallRpcLensType.
    /// </summary>
    protected static void InvokeRpcRpcLensType(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcLensType called on server.");
            return;
        }
        ((ObjectSync)obj).RpcLensType(reader.ReadBoolean());
    }

    /// <summary>
    /// Reads two floats in the order written, startAngleY first. Swapped reads would not change the
    /// result, since RpcSetSphereAngle only adds them: 30 plus 90 and 90 plus 30 both give 120.
    /// </summary>
    protected static void InvokeRpcRpcSetSphereAngle(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetSphereAngle called on server.");
            return;
        }
        ((ObjectSync)obj).RpcSetSphereAngle(reader.ReadSingle(), reader.ReadSingle());
    }

    /// <summary>
    /// No argument, so a per-frame RpcPausing costs only the header on the wire.
    /// </summary>
    protected static void InvokeRpcRpcPausing(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPausing called on server.");
            return;
        }
        ((ObjectSync)obj).RpcPausing();
    }

    /// <summary>
    /// No argument is read, as for RpcPausing.
    /// </summary>
    protected static void InvokeRpcRpcPlay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPlay called on server.");
            return;
        }
        ((ObjectSync)obj).RpcPlay();
    }

    /// <summary>
    /// Reads the single float timeMs.
    /// </summary>
    protected static void InvokeRpcRpcMediaSeekTo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcMediaSeekTo called on server.");
            return;
        }
        ((ObjectSync)obj).RpcMediaSeekTo(reader.ReadSingle());
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcServerBackgroundToForground(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcServerBackgroundToForground called on server.");
            return;
        }
        ((ObjectSync)obj).RpcServerBackgroundToForground();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcCanMediaPlay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCanMediaPlay called on server.");
            return;
        }
        ((ObjectSync)obj).RpcCanMediaPlay();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcClientOnSelectedButtonForContents(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClientOnSelectedButtonForContents called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClientOnSelectedButtonForContents();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcProgressCircleForMenuShowDot(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcProgressCircleForMenuShowDot called on server.");
            return;
        }
        ((ObjectSync)obj).RpcProgressCircleForMenuShowDot();
    }

    /// <summary>
    /// Reads the hitType name string; parsing happens later in RpcClientSetNextHitType.
    /// </summary>
    protected static void InvokeRpcRpcClientSetNextHitType(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClientSetNextHitType called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClientSetNextHitType(reader.ReadString());
    }

    /// <summary>
    /// Reads the hitType string, which is passed on unparsed.
    /// </summary>
    protected static void InvokeRpcRpcClientOnSelectedButtonForMenu(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClientOnSelectedButtonForMenu called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClientOnSelectedButtonForMenu(reader.ReadString());
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcForceClosePanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcForceClosePanel called on server.");
            return;
        }
        ((ObjectSync)obj).RpcForceClosePanel();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcForceCloseDialog(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcForceCloseDialog called on server.");
            return;
        }
        ((ObjectSync)obj).RpcForceCloseDialog();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcAndroidBackButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcAndroidBackButton called on server.");
            return;
        }
        ((ObjectSync)obj).RpcAndroidBackButton();
    }

    /// <summary>
    /// No argument is read; the quit follows in RpcOnApplicationQuit.
    /// </summary>
    protected static void InvokeRpcRpcOnApplicationQuit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnApplicationQuit called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOnApplicationQuit();
    }

    /// <summary>
    /// Reads the lens name string the host wrote before its own switch.
    /// </summary>
    protected static void InvokeRpcRpcVRBackButtonPressed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcVRBackButtonPressed called on server.");
            return;
        }
        ((ObjectSync)obj).RpcVRBackButtonPressed(reader.ReadString());
    }

    /// <summary>
    /// Reads an RpcParam, as do the other ObjectHandler and VRButton handlers below.
    /// </summary>
    protected static void InvokeRpcRpcClientHitObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClientHitObject called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClientHitObject(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for the cancel callback.
    /// </summary>
    protected static void InvokeRpcRpcClientCancelObject(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClientCancelObject called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClientCancelObject(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for pointer-enter.
    /// </summary>
    protected static void InvokeRpcRpcOnPointerEnter(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnPointerEnter called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOnPointerEnter(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for pointer-exit.
    /// </summary>
    protected static void InvokeRpcRpcOnPointerExit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnPointerExit called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOnPointerExit(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for pointer-down.
    /// </summary>
    protected static void InvokeRpcRpcOnPointerDown(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnPointerDown called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOnPointerDown(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for pointer-click.
    /// </summary>
    protected static void InvokeRpcRpcOnPointerClick(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnPointerClick called on server.");
            return;
        }
        ((ObjectSync)obj).RpcOnPointerClick(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam for the gaze click.
    /// </summary>
    protected static void InvokeRpcRpcGazeClick(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcGazeClick called on server.");
            return;
        }
        ((ObjectSync)obj).RpcGazeClick(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam naming the VRButton to stop.
    /// </summary>
    protected static void InvokeRpcRpcVRButtonStopMovingButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcVRButtonStopMovingButton called on server.");
            return;
        }
        ((ObjectSync)obj).RpcVRButtonStopMovingButton(ReadRpcParam(reader));
    }

    /// <summary>
    /// Reads an RpcParam naming the VRButton to move.
    /// </summary>
    protected static void InvokeRpcRpcVRButtonUpDownMovement(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcVRButtonUpDownMovement called on server.");
            return;
        }
        ((ObjectSync)obj).RpcVRButtonUpDownMovement(ReadRpcParam(reader));
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeRpcRpcClosePossibleQRCode(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClosePossibleQRCode called on server.");
            return;
        }
        ((ObjectSync)obj).RpcClosePossibleQRCode();
    }

    /// <summary>
    /// Reads an RpcDialogParam with ReadRpcDialogParam, the one handler that uses the dialog
    /// layout.
    /// </summary>
    protected static void InvokeRpcRpcSetCurrentDialog(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetCurrentDialog called on server.");
            return;
        }
        ((ObjectSync)obj).RpcSetCurrentDialog(ReadRpcDialogParam(reader));
    }

    /// <summary>
    /// Command handlers check for an active NetworkServer instead, so they run only where the
    /// server runs, on the host.
    /// </summary>
    protected static void InvokeCmdCmdSetPlatform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetPlatform called on client.");
            return;
        }
        ((ObjectSync)obj).CmdSetPlatform(reader.ReadString());
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeCmdCmdOpenedPanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdOpenedPanel called on client.");
            return;
        }
        ((ObjectSync)obj).CmdOpenedPanel();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeCmdCmdCloseQRCode(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCloseQRCode called on client.");
            return;
        }
        ((ObjectSync)obj).CmdCloseQRCode();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeCmdCmdScreenSaverStop(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdScreenSaverStop called on client.");
            return;
        }
        ((ObjectSync)obj).CmdScreenSaverStop();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeCmdCmdShowResumeButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdShowResumeButton called on client.");
            return;
        }
        ((ObjectSync)obj).CmdShowResumeButton();
    }

    /// <summary>
    /// No argument is read.
    /// </summary>
    protected static void InvokeCmdCmdServerBackgroundToForground(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdServerBackgroundToForground called on client.");
            return;
        }
        ((ObjectSync)obj).CmdServerBackgroundToForground();
    }

    /// <summary>
    /// Host-side sender for RpcHmdMounted. The check below means only a process with an active
    /// server sends anything; on a viewer the call is logged and dropped.
    /// </summary>
    public void CallRpcHmdMounted()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcHmdMounted called on client.");
            return;
        }
        // A new writer for each send. The layout is a leading short 0, the Rpc message type, this
        // method's hash, this object's netId, then any arguments, and the Invoke handler reads the
        // arguments in that same order.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        // The hash must equal the one registered with InvokeRpcRpcHmdMounted, or the viewer
        // dispatches to the wrong handler or none.
        writer.WritePackedUInt32((uint)kRpcRpcHmdMounted);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // Sent on channel 0; the name is passed along with the message.
        SendRPCInternal(writer, 0, "RpcHmdMounted");
    }

    /// <summary>
    /// Same layout as CallRpcHmdMounted, with no argument after the netId.
    /// </summary>
    public void CallRpcHmdUnmounted()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcHmdUnmounted called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcHmdUnmounted);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcHmdUnmounted");
    }

    /// <summary>
    /// Same layout, with no argument.
    /// </summary>
    public void CallRpcOpenCategoryListPanel()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOpenCategoryListPanel called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOpenCategoryListPanel);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcOpenCategoryListPanel");
    }

    /// <summary>
    /// objName is written after the netId as the only argument.
    /// </summary>
    public void CallRpcOpenScenarioDetailPanel(string objName)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOpenScenarioDetailPanel called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOpenScenarioDetailPanel);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // Must stay the only value after the netId, since the handler reads exactly one string.
        writer.Write(objName);
        SendRPCInternal(writer, 0, "RpcOpenScenarioDetailPanel");
    }

    /// <summary>
    /// The host sends its own platform; the viewer stores it and answers nothing over this RPC.
    /// </summary>
    public void CallRpcSetPlatform(string platform)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetPlatform called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetPlatform);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(platform);
        SendRPCInternal(writer, 0, "RpcSetPlatform");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcDisabledObject()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcDisabledObject called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcDisabledObject);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcDisabledObject");
    }

    /// <summary>
    /// param goes through WriteRpcParam, so its five fields follow the netId.
    /// </summary>
    public void CallRpcEnalbedObject(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcEnalbedObject called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcEnalbedObject);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // Shared writer for RpcParam, which keeps this layout the same as the hit and pointer
        // RPCs.
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcEnalbedObject");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcToggleDeviceOff()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcToggleDeviceOff called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcToggleDeviceOff);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcToggleDeviceOff");
    }

    /// <summary>
    /// Sends one bool: whether the host uses the single lens.
    /// </summary>
    public void CallRpcLensType(bool isSingleLensType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcLensType called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcLensType);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // Read back with ReadBoolean by InvokeRpcRpcLensType.
        writer.Write(isSingleLensType);
        SendRPCInternal(writer, 0, "RpcLensType");
    }

    /// <summary>
    /// Two floats follow the netId.
    /// </summary>
    public void CallRpcSetSphereAngle(float startAngleY, float baseSphereAngleY)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetSphereAngle called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetSphereAngle);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // Written in parameter order so InvokeRpcRpcSetSphereAngle reads them back the same way.
        writer.Write(startAngleY);
        writer.Write(baseSphereAngleY);
        SendRPCInternal(writer, 0, "RpcSetSphereAngle");
    }

    /// <summary>
    /// The class docs say the host sends this every frame while paused. Each call still builds a
    /// new writer.
    /// </summary>
    public void CallRpcPausing()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPausing called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcPausing);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcPausing");
    }

    /// <summary>
    /// No argument, like CallRpcPausing.
    /// </summary>
    public void CallRpcPlay()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPlay called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcPlay);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcPlay");
    }

    /// <summary>
    /// One float, timeMs, follows the netId.
    /// </summary>
    public void CallRpcMediaSeekTo(float timeMs)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcMediaSeekTo called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcMediaSeekTo);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(timeMs);
        SendRPCInternal(writer, 0, "RpcMediaSeekTo");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcServerBackgroundToForground()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcServerBackgroundToForground called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcServerBackgroundToForground);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcServerBackgroundToForground");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcCanMediaPlay()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCanMediaPlay called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcCanMediaPlay);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcCanMediaPlay");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcClientOnSelectedButtonForContents()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientOnSelectedButtonForContents called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClientOnSelectedButtonForContents);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcClientOnSelectedButtonForContents");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcProgressCircleForMenuShowDot()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcProgressCircleForMenuShowDot called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcProgressCircleForMenuShowDot);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcProgressCircleForMenuShowDot");
    }

    /// <summary>
    /// hitType is written as a string; the viewer parses it back with EnumTryParse.
    /// </summary>
    public void CallRpcClientSetNextHitType(string hitType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientSetNextHitType called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClientSetNextHitType);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(hitType);
        SendRPCInternal(writer, 0, "RpcClientSetNextHitType");
    }

    /// <summary>
    /// hitType is written as a string and passed on unparsed by the viewer.
    /// </summary>
    public void CallRpcClientOnSelectedButtonForMenu(string hitType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientOnSelectedButtonForMenu called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClientOnSelectedButtonForMenu);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(hitType);
        SendRPCInternal(writer, 0, "RpcClientOnSelectedButtonForMenu");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcForceClosePanel()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcForceClosePanel called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcForceClosePanel);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcForceClosePanel");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcForceCloseDialog()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcForceCloseDialog called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcForceCloseDialog);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcForceCloseDialog");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcAndroidBackButton()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcAndroidBackButton called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcAndroidBackButton);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcAndroidBackButton");
    }

    /// <summary>
    /// No argument; the viewer quits on receipt.
    /// </summary>
    public void CallRpcOnApplicationQuit()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnApplicationQuit called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOnApplicationQuit);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcOnApplicationQuit");
    }

    /// <summary>
    /// lensType should be the host's lens before it switches, since the viewer switches only from
    /// that same lens.
    /// </summary>
    public void CallRpcVRBackButtonPressed(string lensType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcVRBackButtonPressed called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcVRBackButtonPressed);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(lensType);
        SendRPCInternal(writer, 0, "RpcVRBackButtonPressed");
    }

    /// <summary>
    /// The RpcParam is written with WriteRpcParam.
    /// </summary>
    public void CallRpcClientHitObject(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientHitObject called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClientHitObject);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcClientHitObject");
    }

    /// <summary>
    /// Same RpcParam layout as CallRpcClientHitObject.
    /// </summary>
    public void CallRpcClientCancelObject(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientCancelObject called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClientCancelObject);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcClientCancelObject");
    }

    /// <summary>
    /// Same RpcParam layout, for pointer-enter.
    /// </summary>
    public void CallRpcOnPointerEnter(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnPointerEnter called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOnPointerEnter);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcOnPointerEnter");
    }

    /// <summary>
    /// Same RpcParam layout, for pointer-exit.
    /// </summary>
    public void CallRpcOnPointerExit(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnPointerExit called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOnPointerExit);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcOnPointerExit");
    }

    /// <summary>
    /// Same RpcParam layout, for pointer-down.
    /// </summary>
    public void CallRpcOnPointerDown(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnPointerDown called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOnPointerDown);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcOnPointerDown");
    }

    /// <summary>
    /// Same RpcParam layout, for pointer-click.
    /// </summary>
    public void CallRpcOnPointerClick(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnPointerClick called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcOnPointerClick);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcOnPointerClick");
    }

    /// <summary>
    /// Same RpcParam layout, for the gaze click.
    /// </summary>
    public void CallRpcGazeClick(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcGazeClick called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcGazeClick);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcGazeClick");
    }

    /// <summary>
    /// Same RpcParam layout, naming the VRButton to stop.
    /// </summary>
    public void CallRpcVRButtonStopMovingButton(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcVRButtonStopMovingButton called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcVRButtonStopMovingButton);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcVRButtonStopMovingButton");
    }

    /// <summary>
    /// Same RpcParam layout, naming the VRButton to move.
    /// </summary>
    public void CallRpcVRButtonUpDownMovement(RpcParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcVRButtonUpDownMovement called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcVRButtonUpDownMovement);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcParam(writer, param);
        SendRPCInternal(writer, 0, "RpcVRButtonUpDownMovement");
    }

    /// <summary>
    /// No argument follows the netId.
    /// </summary>
    public void CallRpcClosePossibleQRCode()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClosePossibleQRCode called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClosePossibleQRCode);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcClosePossibleQRCode");
    }

    /// <summary>
    /// Writes the RpcDialogParam, the only sender that uses WriteRpcDialogParam.
    /// </summary>
    public void CallRpcSetCurrentDialog(RpcDialogParam param)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetCurrentDialog called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetCurrentDialog);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        WriteRpcDialogParam(writer, param);
        SendRPCInternal(writer, 0, "RpcSetCurrentDialog");
    }

    /// <summary>
    /// Sender for CmdSetPlatform. A Command needs an active NetworkClient; without one the call is
    /// logged and dropped.
    /// </summary>
    public void CallCmdSetPlatform(string platform)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSetPlatform called on server.");
            return;
        }
        // On the host, which is both server and client, the command runs in place and nothing goes
        // over the network.
        if (isServer)
        {
            CmdSetPlatform(platform);
            return;
        }
        // Otherwise the layout matches the Rpc senders, but with the Command message type and
        // SendCommandInternal.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdSetPlatform);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // The viewer's platform string follows the netId.
        writer.Write(platform);
        SendCommandInternal(writer, 0, "CmdSetPlatform");
    }

    /// <summary>
    /// Same pattern as CallCmdSetPlatform, with no argument.
    /// </summary>
    public void CallCmdOpenedPanel()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdOpenedPanel called on server.");
            return;
        }
        if (isServer)
        {
            CmdOpenedPanel();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdOpenedPanel);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdOpenedPanel");
    }

    /// <summary>
    /// Same pattern, with no argument; on the host it calls CmdCloseQRCode directly.
    /// </summary>
    public void CallCmdCloseQRCode()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdCloseQRCode called on server.");
            return;
        }
        if (isServer)
        {
            CmdCloseQRCode();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdCloseQRCode);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdCloseQRCode");
    }

    /// <summary>
    /// Same pattern, with no argument.
    /// </summary>
    public void CallCmdScreenSaverStop()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdScreenSaverStop called on server.");
            return;
        }
        if (isServer)
        {
            CmdScreenSaverStop();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdScreenSaverStop);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdScreenSaverStop");
    }

    /// <summary>
    /// Same pattern, with no argument.
    /// </summary>
    public void CallCmdShowResumeButton()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdShowResumeButton called on server.");
            return;
        }
        if (isServer)
        {
            CmdShowResumeButton();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdShowResumeButton);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdShowResumeButton");
    }

    /// <summary>
    /// Same pattern, with no argument.
    /// </summary>
    public void CallCmdServerBackgroundToForground()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdServerBackgroundToForground called on server.");
            return;
        }
        if (isServer)
        {
            CmdServerBackgroundToForground();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdServerBackgroundToForground);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdServerBackgroundToForground");
    }

    /// <summary>
    /// Each hash is unique across the networked scripts (ButtonSync's included), so an incoming
    /// RPC or Command reaches only its own handler.
    /// </summary>
    static ObjectSync() {
        // Each field is assigned before the registration that reads it. The Call methods send
        // these same fields, and the static constructor runs before any instance method can send.
        kRpcRpcHmdMounted = 690119882;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcHmdMounted, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcHmdMounted));
        kRpcRpcHmdUnmounted = 2129927057;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcHmdUnmounted, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcHmdUnmounted));
        kRpcRpcOpenCategoryListPanel = 1582628749;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOpenCategoryListPanel, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOpenCategoryListPanel));
        kRpcRpcOpenScenarioDetailPanel = 835617832;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOpenScenarioDetailPanel, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOpenScenarioDetailPanel));
        kRpcRpcSetPlatform = 2048362948;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcSetPlatform, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetPlatform));
        kRpcRpcDisabledObject = 1867273132;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcDisabledObject, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDisabledObject));
        kRpcRpcEnalbedObject = 368707099;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcEnalbedObject, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcEnalbedObject));
        kRpcRpcToggleDeviceOff = 1808455060;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcToggleDeviceOff, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcToggleDeviceOff));
        kRpcRpcLensType = 453967081;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcLensType, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcLensType));
        kRpcRpcSetSphereAngle = 1739852309;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcSetSphereAngle, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetSphereAngle));
        kRpcRpcPausing = 1170595714;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcPausing, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPausing));
        kRpcRpcPlay = 1573520197;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcPlay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlay));
        kRpcRpcMediaSeekTo = 2127920870;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcMediaSeekTo, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMediaSeekTo));
        kRpcRpcServerBackgroundToForground = 998006419;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcServerBackgroundToForground, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcServerBackgroundToForground));
        kRpcRpcCanMediaPlay = 941039193;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcCanMediaPlay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCanMediaPlay));
        kRpcRpcClientOnSelectedButtonForContents = 341413051;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClientOnSelectedButtonForContents, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClientOnSelectedButtonForContents));
        kRpcRpcProgressCircleForMenuShowDot = 825917938;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcProgressCircleForMenuShowDot, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcProgressCircleForMenuShowDot));
        kRpcRpcClientSetNextHitType = 967683060;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClientSetNextHitType, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClientSetNextHitType));
        kRpcRpcClientOnSelectedButtonForMenu = 1404125056;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClientOnSelectedButtonForMenu, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClientOnSelectedButtonForMenu));
        kRpcRpcForceClosePanel = 831371142;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcForceClosePanel, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcForceClosePanel));
        kRpcRpcForceCloseDialog = 1813643270;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcForceCloseDialog, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcForceCloseDialog));
        kRpcRpcAndroidBackButton = 1656852055;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcAndroidBackButton, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAndroidBackButton));
        kRpcRpcOnApplicationQuit = 1935060847;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOnApplicationQuit, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnApplicationQuit));
        kRpcRpcVRBackButtonPressed = 384473980;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcVRBackButtonPressed, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcVRBackButtonPressed));
        kRpcRpcClientHitObject = 1891216502;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClientHitObject, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClientHitObject));
        kRpcRpcClientCancelObject = 14872597;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClientCancelObject, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClientCancelObject));
        kRpcRpcOnPointerEnter = 1063327979;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOnPointerEnter, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnPointerEnter));
        kRpcRpcOnPointerExit = 172857515;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOnPointerExit, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnPointerExit));
        kRpcRpcOnPointerDown = 172819503;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOnPointerDown, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnPointerDown));
        kRpcRpcOnPointerClick = 1061410715;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcOnPointerClick, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnPointerClick));
        kRpcRpcGazeClick = 602348946;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcGazeClick, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcGazeClick));
        kRpcRpcVRButtonStopMovingButton = 7953633;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcVRButtonStopMovingButton, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcVRButtonStopMovingButton));
        kRpcRpcVRButtonUpDownMovement = 114581515;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcVRButtonUpDownMovement, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcVRButtonUpDownMovement));
        kRpcRpcClosePossibleQRCode = 1163141190;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcClosePossibleQRCode, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClosePossibleQRCode));
        kRpcRpcSetCurrentDialog = 595980656;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ObjectSync), kRpcRpcSetCurrentDialog, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetCurrentDialog));
        kCmdCmdSetPlatform = 2051099471;
        // Commands go through RegisterCommandDelegate, so they are looked up apart from the Rpc
        // delegates above.
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdSetPlatform, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSetPlatform));
        kCmdCmdOpenedPanel = 856452981;
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdOpenedPanel, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdOpenedPanel));
        kCmdCmdCloseQRCode = 417528832;
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdCloseQRCode, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCloseQRCode));
        kCmdCmdScreenSaverStop = 630864005;
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdScreenSaverStop, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdScreenSaverStop));
        kCmdCmdShowResumeButton = 1206666562;
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdShowResumeButton, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdShowResumeButton));
        kCmdCmdServerBackgroundToForground = 641706526;
        NetworkBehaviour.RegisterCommandDelegate(typeof(ObjectSync), kCmdCmdServerBackgroundToForground, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdServerBackgroundToForground));
        // Registers this script's name with NetworkCRC, which the library uses to compare
        // networked scripts between host and viewer.
        NetworkCRC.RegisterBehaviour("ObjectSync", 0);
    }
    /// <summary>
    /// Returning false reports that nothing was written. There are no synced variables, so all
    /// traffic goes through the RPCs and Commands.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        return false;
    }

    /// <summary>
    /// Reads nothing, to match OnSerialize; reading here would consume bytes that were never sent.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState) {
    }
    #endregion

    /// <summary>
    /// Set only in the static constructor. The Call methods write these values and the registry
    /// maps them back to the Invoke handlers.
    /// </summary>
    private static int kRpcRpcHmdMounted;
    private static int kRpcRpcHmdUnmounted;
    private static int kRpcRpcOpenCategoryListPanel;
    private static int kRpcRpcOpenScenarioDetailPanel;
    private static int kRpcRpcSetPlatform;
    private static int kRpcRpcDisabledObject;
    private static int kRpcRpcEnalbedObject;
    private static int kRpcRpcToggleDeviceOff;
    private static int kRpcRpcLensType;
    private static int kRpcRpcSetSphereAngle;
    private static int kRpcRpcPausing;
    private static int kRpcRpcPlay;
    private static int kRpcRpcMediaSeekTo;
    private static int kRpcRpcServerBackgroundToForground;
    private static int kRpcRpcCanMediaPlay;
    private static int kRpcRpcClientOnSelectedButtonForContents;
    private static int kRpcRpcProgressCircleForMenuShowDot;
    private static int kRpcRpcClientSetNextHitType;
    private static int kRpcRpcClientOnSelectedButtonForMenu;
    private static int kRpcRpcForceClosePanel;
    private static int kRpcRpcForceCloseDialog;
    private static int kRpcRpcAndroidBackButton;
    private static int kRpcRpcOnApplicationQuit;
    private static int kRpcRpcVRBackButtonPressed;
    private static int kRpcRpcClientHitObject;
    private static int kRpcRpcClientCancelObject;
    private static int kRpcRpcOnPointerEnter;
    private static int kRpcRpcOnPointerExit;
    private static int kRpcRpcOnPointerDown;
    private static int kRpcRpcOnPointerClick;
    private static int kRpcRpcGazeClick;
    private static int kRpcRpcVRButtonStopMovingButton;
    private static int kRpcRpcVRButtonUpDownMovement;
    private static int kRpcRpcClosePossibleQRCode;
    private static int kRpcRpcSetCurrentDialog;
    private static int kCmdCmdSetPlatform;
    private static int kCmdCmdOpenedPanel;
    private static int kCmdCmdCloseQRCode;
    private static int kCmdCmdScreenSaverStop;
    private static int kCmdCmdShowResumeButton;
    private static int kCmdCmdServerBackgroundToForground;
}
