/*
 * Acts as the scene-wide hub for the menu: Awake stores the component in a static instance and
 * starts in Menu mode, and other code reaches the VR controller, progress circles, menu, dialogs
 * and network manager through it. SetUp runs the start-up sequence: settings, VR controller, video
 * manager, network manager, a client or server updater, then the menu controller's setup
 * coroutine. InitVRController subscribes OnUpdate to the frame loop, and each frame OnUpdate ticks
 * the VR controller and network updater, runs one-shot connect callbacks once m_ObjectSync exists,
 * then handles pause. The connection status read from m_netWorkManager.Connect and the
 * Menu/Contents Mode choose which branch most methods take. Lens switching goes through the
 * controller's ToggleVR, whose callback rearranges the UI for the new lens.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using VELDAZA.AssetBundle;
using UniRx;
using UniRx.Triggers;
using VELDAZA.Dialog;

/// <summary>
/// Menu用のGameContext
/// </summary>
public class MenuContext : MonoBehaviour
{
	/// <summary>
	/// 同期用
	/// </summary>
	public SyncPlatform m_SyncPlatform;

	/// <summary>
	/// 変更されたプレハブをインスペクタから渡す
	/// </summary>
	public Transform VRButtonPrefab;
	/// <summary>
	/// Its UIButtonCanvas is the canvas shown or hidden by both UIButtonCanvasEnabled overloads;
	/// Awake disables it before anything else runs.
	/// </summary>
	public CanvasContext m_CanvasContenxt;
	public PrrogressCircleObjects m_ProgressObjects;
	public VideoMaterialsContext m_MaterialContent;

	//=========private=========
	private static MenuContext instance;

	[SerializeField]
	private FadeMaterials m_FadeSphere;
	[SerializeField]
	private ProgressCircleforMenu m_ProgressCircleforMenu;
	/// <summary>
	/// Replaced by InitVRController through the BaseVRCotroller.GetController factory; most members
	/// call it without a null check, so SetUp (via VRSetting) must have run first.
	/// </summary>
	public BaseVRCotroller m_VRController;
	[SerializeField]
	private ProgressCircle m_ProgressCircle;
	[SerializeField]
	private MenuController m_MenuController;
	[SerializeField]
	private VideoManager m_videoManager;
	[SerializeField]
	private CategoryManager m_CategoryManager;
	[SerializeField]
	private GyroCameraController m_GyroController;
	[SerializeField]
	private UnityEngine.EventSystems.StandaloneInputModule m_StandaloneInputModule;
	[SerializeField]
	private ScenarioDetailController m_ScenarioDetailController;
	[SerializeField]
	public ScreenUIButtonLayout m_ScreenUI;
	[SerializeField]
	private List<FadeMaterials> m_BGThumbnails;
	[SerializeField]
	private MyNetManager m_netWorkManager;
	[SerializeField]
	private NoDataMessage m_NoDataMessage;
	[SerializeField]
	private MainCameraCollision m_MainCameraCollision;
	[SerializeField]
	private SettingMenuGroup m_SettingMenuGroup;
	/// <summary>
	/// Filled only through the SetGazeInput setter and used only by ValidGetGazeInput in Contents
	/// mode.
	/// </summary>
	private GetGazeInput m_GetGazeInput;

	/// <summary>
	/// プレハブの入れ替え処理
	/// </summary>
	[Header("Prefabs")]
	public GvrPrefab GvrPrefabs;
	public OvrPrefab OvrPrefabs;
	[SerializeField]
	private GameObject HiddenCommandPrefab;


	/// <summary>
	/// IsPauseStatus mirrors the last value Unity passed to OnApplicationPause; IsPauseTrigger is
	/// raised there and cleared by UpdatePause on the next frame that is not a device toggle.
	/// </summary>
	public bool IsPauseStatus;
	public bool IsPauseTrigger;

	[SerializeField]
	private Camera m_MainCamera;

	/// <summary>
	/// One-shot actions: each is run once by OnUpdate or UpdatePause and then set back to null, so
	/// a queued action fires at most once.
	/// </summary>
	private Action ClientConnectCallback = null;
	private Action ServerConnectCallback = null;
	private Action OnApplicationCallback = null;

	private bool toggleFlag = false;
	public AssetBundleLoader m_AssetBundleLoader = null;
	/// <summary>
	/// Created in SetUp as a client or server updater from the connection status, and left null
	/// when there is no connection; the HMD handlers cast it to ServerUpdater when acting as
	/// server.
	/// </summary>
	public NetworkUpdater netWorkUpdater;
	public TrackingParams trackingParam {get;private set;}
	public GameObject Target = null;


	//===============

	public static MenuContext Instance{
		// Null until Awake has run on this component.
		get{
			return instance;
		}
	}

	/// <summary>
	/// プログレスサークルのGameObjectを入れるメソッド
	/// </summary>
	/// <param name="circle">Circle.</param>
	public void SetProgressCircle(ProgressCircle circle){
		m_ProgressCircle = circle;
	}

	public MyNetManager NetworkManager
	{
		get{ return m_netWorkManager; }
	}
	  
	/// <summary>
	/// ネットワークの回転処理をスタートさせるかどうかのフラグ
	/// </summary>
	/// <value><c>true</c> if is sync rotation; otherwise, <c>false</c>.</value>
	public bool IsSyncRotation{ get; set; }

	/// <summary>
	/// 設定ボタン押下時に出る各メニューのオブジェクト
	/// </summary>
	/// <value>The setting menu group.</value>
	public SettingMenuGroup SettingMenuGroup
	{
		get{
			return m_SettingMenuGroup;
		}
	}

	public GetGazeInput SetGazeInput {
		set{
			m_GetGazeInput = value;
		}
	}

	/// <summary>
	/// Unlike IsSyncServerValid, these three status checks read m_netWorkManager directly, so they
	/// need the inspector reference to be set.
	/// </summary>
	public bool NetworkClient{
		get{
			if(m_netWorkManager.Connect == Constants.ConnectionStatus.Client){
				return true;
			}

			return false;
		}
	}
	public bool NetworkSever{
		get{
			if(m_netWorkManager.Connect == Constants.ConnectionStatus.Server){
				return true;
			}

			return false;
		}
	}
	public bool NetworkNone
	{
		get{
			if(m_netWorkManager.Connect == Constants.ConnectionStatus.None){
				return true;
			}

			return false;
		}
	}
	/// <summary>
	/// シーン終わりの遷移時などに使用
	/// </summary>
	/// <returns></returns>
	public FadeMaterials GetFadeSphere{
		get{
			return m_FadeSphere;
		}
	}
  /// <summary>
  /// シナリオの詳細パネルのコントローラクラス
  /// </summary>
	public ScenarioDetailController ScenarioDetailController{
		get{
			return m_ScenarioDetailController;
		}
	}
	/// <summary>
	/// カメラのコライダー(画面に設定がとりあえず例外が発生しないようにはした)
	/// </summary>
	/// <param name="isvalid"></param>
	public void ValidCameraCollision(bool isvalid){
		// Only acts in Menu mode; in Contents mode the call is ignored. Both branches log the same
		// line.
		if (Mode == Constants.MainMode.Menu) {
			
			if(isvalid == true){
				UnityEngine.Debug.Log("ValidCameraCollision isvalid : " + isvalid);
			}else{
				UnityEngine.Debug.Log("ValidCameraCollision isvalid : " + isvalid);
			}
			
			
			m_MainCameraCollision.enabled = isvalid;
		}
	}

	/// <summary>
	/// 画面呼び込み時の視線入力の有効化処理(画面に設定済み)
	/// </summary>
	/// <param name="isvalid"></param>
	public void ValidGetGazeInput(bool isvalid){
		// The log runs in every mode, but the component is only toggled in Contents mode.
		Debug.Log("ValidGetGazeInput"+isvalid);

		if (Mode == Constants.MainMode.Contents) {
			m_GetGazeInput.enabled = isvalid;
		}
	}

	/// <summary>
	/// 空白ページのインターフェイスの取得
	/// </summary>
	/// <returns>The data message.</returns>
	public NoDataMessage noDataMessage
	{
		get{ return m_NoDataMessage; }
	}

	/// <summary>
	/// Returns false in every case.
	/// </summary>
	public bool IsDemoModeAndRecv()
	{
		return false;
	}

	public Camera MainCamera{
		get{ return m_MainCamera; }
		set{ m_MainCamera = value; }
	}

	public Constants.MainMode Mode{get;private set;}
	public bool IsToggleVRDevice {get; set;}


	/// <summary>
	/// ハンドルタップ時に対して開いているパネルを(アニメーションなしで)強制で閉じる
	/// シーンを終了する前に呼び出される処理
	/// </summary>
	public void ForceDestroyScenarioDetailPanel()
	{
		// Looks the instantiated panel up by its clone name; if none exists the call does nothing.
		if(GameObject.Find("ScenarioDetailPanel(Clone)") != null)
			GameObject.Find("ScenarioDetailPanel(Clone)").GetComponent<ScenarioDetailPanel>().RemoveScenarioDetailPanel();
	}



	/// <summary>
	/// ボタンなどのUIを非表示にする
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	/// <param name="showType">区別しやすいようにとりあえず俺が定義</param>
	public void UIButtonCanvasEnabled(bool enabled, Constants.UIButtonCanvasShowType showType)
	{
		// For CommonButtonForResetRotation the canvas is forced on and the requested state goes to
		// the cardboard switch button instead, e.g. enabled=false hides only that button while the
		// canvas stays on in single-lens mode; any other show type passes enabled straight
		// through.
		bool canvasEnabled = enabled;

		if ( showType == Constants.UIButtonCanvasShowType.CommonButtonForResetRotation) {
			canvasEnabled = true;

			//判定は一応……
			if (enabled == true) {
				m_ScreenUI.EnabledSwitchCardBoardButton(true);
			} else {
				m_ScreenUI.EnabledSwitchCardBoardButton(false);
			}
		}

		UIButtonCanvasEnabled(canvasEnabled);
	}

	//OverLoad

	/// <summary>
	/// ボタンなどのUIを非表示にする
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void UIButtonCanvasEnabled(bool enabled)
	{
		// The canvas can only be shown in single-lens mode; with two lenses it is turned off even
		// when enabled is true.
		if (enabled == true && m_VRController.m_LensType == Constants.LensType.Single) {
			m_CanvasContenxt.UIButtonCanvas.enabled = enabled;
		} else {
			m_CanvasContenxt.UIButtonCanvas.enabled = false;
		}
	}


	/// <summary>
	/// VRにもので上限値をmツールが変えるので、設定したい処理
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetCpuLevel(int level)
	{
		m_VRController.SetCpuLevel(level);
	}
	/// <summary>
	/// VRにもので上限値をmツールが変えるので、設定したい処理
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetGpuLevel(int level)
	{
		m_VRController.SetGpuLevel(level);
	}

	/// <summary>
	/// VR再生時に必要な初期処理
	/// </summary>
	public void VideoStartVRSetting()
	{
		m_VRController.VideoStartSetting();
	}

	/// <summary>
	/// When the controller or its TouchToRotate is missing, logs an error and returns Vector3.zero.
	/// </summary>
	public Vector3 GetTouchToRotateRotation()
	{
		if(m_VRController != null && m_VRController.m_TouchToRotate != null) {
			return m_VRController.m_TouchToRotate.GetRotateAngle;
		} else {
			UnityEngine.Debug.LogError("not found TouchToRotate");
			return Vector3.zero;
		}
	}

	public void TouchToRotateResetYAngle(float angleY){
		// With a missing controller or TouchToRotate only an error is logged and no angle is
		// reset.
		if(m_VRController != null && m_VRController.m_TouchToRotate != null) {
			 m_VRController.m_TouchToRotate.ResetYAngle(angleY);
		} else {
			UnityEngine.Debug.LogError("TouchToRotateResetRotation() not found TouchToRotate");
		}
	}

	public bool IsVideoStart{
		get{
			return m_VRController.IsVideoStart;
		}
	}

	/// <summary>
	/// 視線入力のプログレスのオブジェクトをアクティブ化させる処理を入れたかったので作成
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void SyncByProgressCirsor(bool show)
	{
		// While the loading view or a content load is active, the dot is hidden whatever show asks
		// for; only otherwise does show decide.
		if (SingletonMonoBehaviour<LoadingView>.Instance.IsLoading) {
			m_ProgressCircleforMenu.HideDot ();
			return;
		}

		if (m_MenuController != null && m_MenuController.IsContentLoad) {
			m_ProgressCircleforMenu.HideDot ();
			return;
		}

		if (show == true) {
			m_ProgressCircleforMenu.ShowDot ();
		} else {
			m_ProgressCircleforMenu.HideDot ();
		}
	}

	/// <summary>
	/// 動画終了時の初期化処理(UI挙動・リセット回転)
	/// </summary>
	public void VideoEndVRSetting(bool isFacebookButton)
	{
		// Branches on the controller's runtime type. For Cardboard with the Facebook button, the
		// end setting gets false and the UI buttons and setting toggle stay hidden; otherwise it
		// gets null and they are restored. Gear always restores them, and any other controller
		// type does nothing.
		if(m_VRController is CardboardController)
		{
			CardboardController cardboardController =  m_VRController as CardboardController;
			if(isFacebookButton == true){
				cardboardController.VideoEndSetting (false);
				
				UIButtonCanvasEnabled(false);
				m_SettingMenuGroup.ToggleButton (false);
				if (GetLensType == Constants.LensType.Two) {
					SingletonMonoBehaviour<GlobalCardboard>.Instance.HideButton();
				}

			}else{
				cardboardController.VideoEndSetting (null);
				UIButtonCanvasEnabled(true);
				m_SettingMenuGroup.ToggleButton (true);
			}
			
			// Puts the dot back in step with the lens: hidden for two lenses, shown for one.
			ToggleProgressCircleDot();
		}
		else if(m_VRController is GearController)
		{
			GearController gearController =  m_VRController as GearController;
			gearController.VideoEndSetting();
			UIButtonCanvasEnabled(true);
			m_SettingMenuGroup.ToggleButton(true);
		}
	}

	//TwoLens→動画視聴時に使用
	public void SetGazeInputVrModeOnly(bool enabled)
	{
		// Only the Cardboard controller handles this; for other controller types the call does
		// nothing.
		if(m_VRController is CardboardController)
		{
			CardboardController cardboardController =  m_VRController as CardboardController;
			 cardboardController.SetGazeInputVRModeOnly(enabled);
		}
	}

	public string GetPlatform{
		get{
			// Unknown is overwritten straight away, so the property always returns the enum name
			// of Platform.Android.
			Constants.Platform pf = Constants.Platform.Unknown;
			pf = Constants.Platform.Android;
			return pf.ToString();
		}
	}


	/// <summary>
	/// クライアント側が接続したタイミングの呼び出し
	/// </summary>
	public void ClientConnect()
	{
		//同期オブジェクトとある程度操作できる状態になったかどうか
		if (ClientConnectCallback == null) {
			// Nothing runs here: the action is queued and OnUpdate runs it on the first frame
			// m_ObjectSync is non-null. If an action is already pending, a second call keeps the
			// existing one.
			ClientConnectCallback = () => {
				if(m_ObjectSync != null) {
					m_ObjectSync.CallCmdSetPlatform(GetPlatform);
					if (Mode == Constants.MainMode.Menu) {
						//スマホの方が読み込みにラグがあるので、少し待つ処理
						Observable.Timer (TimeSpan.FromSeconds (0.5)).Subscribe (_ => {
							m_ObjectSync.CallCmdOpenedPanel ();
						});
					}
				}

				// In Contents mode the video manager takes over the connect handling; in the menu
				// the handler menus are enabled instead.
				if(Mode == Constants.MainMode.Contents){
					VideoManager.Instance.ClientConnect();
				}else{
					GetMenuController.EnabledHandlerMenus();
				}
			};
		}
	}

	/// <summary>
	/// サーバ側でパネルを開いている場合の通信同期をとる処理
	/// 宣言としてはクラス間に記載するものでないものだが、
	/// 開いているパネルを管理しているところがないので苦肉のはずれ策
	/// </summary>
	public void ServerOpenedPanel()
	{
		// Each panel is announced only while this side is a valid sync server; the category list
		// and the scenario detail are sent independently.
		if(CategoryManager.Instance.IsOpenCategoryListPanel && IsSyncServerValid){
			m_ObjectSync.CallRpcOpenCategoryListPanel();
		}

		if(m_ScenarioDetailController.IsPanelOpen() && IsSyncServerValid)
		{
			var objs = GetMenuController.MenuObjects;
			// Picks the first menu object whose IsDetailOpen is true and sends its name;
			// ForceOpenScenarioDetailPanel on the other side looks the object up by that same
			// name.
			var clickObj = objs.Find(item => item.IsDetailOpen == true);

			m_ObjectSync.CallRpcOpenScenarioDetailPanel(clickObj.name );
			return;
		}

	}
	public void ForceOpenScenarioDetailPanel(string objName)
	{
		// An unknown name matches nothing and the call does nothing.
		var obj = GetMenuController.MenuObjects.Find( x => x.name == objName);
		if (obj != null) {
			obj.ShowDetail ();
		}
	}

	/// <summary>
	/// クライアント側が切断したタイミングの呼び出し
	/// </summary>
	public void ClientDisconnect()
	{
		//クライアント側が切断タイミング
		if(Mode == Constants.MainMode.Contents){
			// In Contents mode the video manager handles the disconnect; in the menu any open
			// panel and dialog are forced closed.
			VideoManager.Instance.ClientDisconnect();
		}
		else{
			ForceClosePanel();
			ForceCloseDialog();
		}
	}

	/// <summary>
	/// サーバ側からクライアント側に接続した場合の呼び出し
	/// </summary>
	public void ServerConnect()
	{
		// Same deferred pattern as ClientConnect: only the first call queues, and OnUpdate runs it
		// once m_ObjectSync exists.
		if (ServerConnectCallback == null) {
			ServerConnectCallback = () => {
				if(m_ObjectSync != null) {
					m_ObjectSync.CallRpcSetPlatform(GetPlatform);
				}

				if(Mode == Constants.MainMode.Contents){
					VideoManager.Instance.ServerConnect();
				}
			};
		}
	}

	/// <summary>
	/// クライアントとの切断を行った際に呼ばれる処理
	/// </summary>
	public void ServerDisconnect()
	{
		// Mirrors ClientDisconnect for the server side.
		if(Mode == Constants.MainMode.Contents){
			VideoManager.Instance.ServerDisconnect();
		}
		else{
			ForceClosePanel();
			ForceCloseDialog();
		}
	}

	public Constants.VRType GetVRTYPE{
		get{ return m_VRController.GetVRType; }
	}

	/// <summary>
	/// Assigned from outside; while it is null, queued connect actions wait and both sync-valid
	/// checks return false.
	/// </summary>
	public ObjectSync m_ObjectSync{get; set;}
	public MotionSync m_MotionSync{get; set;}

	/// <summary>
	/// サーバーに接続しているか
	/// </summary>
	/// <value><c>true</c> if is sync server valid; otherwise, <c>false</c>.</value>
	public bool IsSyncServerValid{
		// True only when the network manager and ObjectSync both exist and the status is Server;
		// any missing piece gives false rather than an exception.
		get{
			if (m_netWorkManager == null) {
				return false;
			}
			
			if (m_ObjectSync == null) {
				return false;
			}
			
			if(m_netWorkManager.Connect == Constants.ConnectionStatus.Server){
				return true;
			}
			

			return false;
		}
	}


	public void SetMenuOVREvent()
	{
		// Each call adds the handlers once more, so it must be balanced by ReleaseOVREvent or the
		// handlers run several times per event.
		OVRManager.HMDUnmounted += OnUnmounted;
		OVRManager.HMDMounted +=  OnMounted;
	}

	public void ReleaseOVREvent()
	{
		OVRManager.HMDUnmounted -= OnUnmounted;
		OVRManager.HMDMounted -= OnMounted;
	}

	void OnUnmounted()
	{
		// Only the server reacts: it stops rotation sync and progress, closes panels and dialogs,
		// tells clients to disable objects, and then notifies the server updater.
		if(NetworkSever){
			ServerUpdater serverUpdater = (ServerUpdater)netWorkUpdater;
			IsSyncRotation = false;
			Instance.GetProgressCircle().StopProgress();
			Instance.ForceClosePanel();
			Instance.ForceCloseDialog();

			
			if (IsSyncServerValid) {
				m_ObjectSync.CallRpcDisabledObject ();
			}
			
			serverUpdater.OnHmdUnMounted ();
		}
	}
	void OnMounted()
	{
		if(NetworkSever){

			ServerUpdater serverUpdater = (ServerUpdater)netWorkUpdater;
			serverUpdater.OnHmdMounted();
			IsSyncRotation = true;
			
			
			// Starts with empty names. With more than one handler, each pass overwrites both
			// fields, so the last handler wins, e.g. handlers A under P and B under Q send B and
			// Q; with zero or one handler the empty names are sent.
			ObjectSync.RpcParam objSync = new ObjectSync.RpcParam(string.Empty,string.Empty);
			if(CollisionManager.Instance.MenuCollision.MainMenuHandlerList.Count > 1){
				objSync = new ObjectSync.RpcParam();
				var handlerlist = CollisionManager.Instance.MenuCollision.MainMenuHandlerList;
				foreach(ObjectHandler handler in handlerlist)
				{
					objSync.objName = handler.name;
					objSync.parentName = handler.transform.parent.name;
				}
			}
			
			if (IsSyncServerValid) {
				m_ObjectSync.CallRpcEnalbedObject(objSync);
			}
		}
	}


	/// <summary>
	/// クライアントと繋がっているかどうかのフラグ
	/// </summary>
	/// <value><c>true</c> if is sync client valid; otherwise, <c>false</c>.</value>
	public bool IsSyncClientValid{
		// Client-side counterpart of IsSyncServerValid, with the same null checks.
		get{
			if (m_netWorkManager == null) {
				return false;
			}
			
			if (m_ObjectSync == null) {
				return false;
			}

			if(m_netWorkManager.Connect == Constants.ConnectionStatus.Client){
				return true;
			}

			return false;
		}
	}

	public FadeMaterials GetBGThumbnail(int index)
	{
		// A null list logs and returns null, but an index outside the list still makes the List
		// indexer throw ArgumentOutOfRangeException.
		if(m_BGThumbnails == null) {
			UnityEngine.Debug.LogError ("m_BGThumbnailsにオブジェクトがありません"); 
			return null;
		}

		return m_BGThumbnails [index];
	}

	/// <summary>
	/// プログレスサークルを取得する処理 → プログレスした際のフェードアウト用
	/// あえて二重に作成しておいて、ゲームコンテキストクラスの変数を探索しに行く手間を省く。
	/// </summary>
	/// <returns>The progress circle.</returns>
	public T GetProgressCircle<T>()where T : ProgressCircleBase
	{
		// Compares exact types, so a subclass of either circle type falls through and gets null;
		// GetComponent finds T on the stored circle's GameObject.
		if (typeof(T) == typeof(ProgressCircle)) {
			return m_ProgressCircle.GetComponent<T> ();
		}else if (typeof(T) == typeof(ProgressCircleforMenu)) {
			return m_ProgressCircleforMenu.GetComponent<T>();
		}

		return null;
	}

	/// <summary>
	/// Without generic type
	/// </summary>
	/// <returns>The progress circle.</returns>
	public ProgressCircleBase GetProgressCircle()
	{
		// Picks the circle for the current Mode; any mode other than Contents or Menu gives null.
		if (Mode == Constants.MainMode.Contents)
			return m_ProgressCircle;
		else if (Mode == Constants.MainMode.Menu)
			return m_ProgressCircleforMenu;
		else
			return null;
	}


	public MenuController GetMenuController{
		get{ return m_MenuController; }
	}


	public void HiddenGlobalUI()
	{
		// Single lens hides the button canvas, while two lenses hide the GlobalCardboard button
		// instead.
		if (Instance.GetLensType == Constants.LensType.Single) {
			Instance.UIButtonCanvasEnabled (false);
		} else {
			
			SingletonMonoBehaviour<GlobalCardboard>.Instance.HideButton ();
		}
	}

	/// <summary>
	/// オリジナルのOnApplicationPause
	/// モバイル端末のトンネル通過時にログアウトする対策、
	/// および、HMDONOFF時にHMD側の情報を保持するために作成
	/// </summary>
	/// <param name="isPause">If set to <c>true</c> is pause.</param>
	private void OnApplicationPause(bool isPause)
	{
		// While IsToggleVRDevice is set, the pause comes from a VR device switch, so network pause
		// and resume are skipped; otherwise the server pauses or resumes and, on pause, closes
		// panels and dialogs, while a client only pauses or resumes.
		IsPauseStatus = isPause;

		if(IsToggleVRDevice == false){
			IsPauseTrigger = true;
			if (IsSyncServerValid) {
				if (isPause == true) {
					m_netWorkManager.ServerPause ();
					ForceClosePanel ();
					ForceCloseDialog ();
				} else {
					m_netWorkManager.ServerResume ();
				}
			} else if (IsSyncClientValid) {
				if (isPause == true) {
					m_netWorkManager.ClientPause ();
				} else {
					m_netWorkManager.ClientResume ();
				}
			}
		}

		// Any resume ends the device toggle, and a valid server tells clients the toggle is over.
		if (isPause == false) {
			IsToggleVRDevice = false;
			if (IsSyncServerValid) {
					m_ObjectSync.CallRpcToggleDeviceOff ();

			}
		}
	}


	/// <summary>
	/// アセットバンドルを利用するコンテンツを読み込む際にメニュー画面に挟むダウンロードが必要かどうか
	/// アセットバンドルをPersistentに落としているかどうか・シーン遷移後のバックグラウンドでダウンロードしているかどうかで分岐
	/// </summary>
	/// <value><c>true</c> if this instance is background asset bundle; otherwise, <c>false</c>.</value>
	public bool IsBackgroundAssetBundle{
		// A set background scene path always counts; otherwise the current URL must be non-empty
		// and found in Unity's Caching at version 0, e.g. an empty URL on first launch gives
		// false.
		get{
			//背景がアセットバンドルの場合
			if (!string.IsNullOrEmpty (BackgroundScenePath)) {
				return true;
			}

			//アプリの初回の完全に起動時
			if (string.IsNullOrEmpty (CurrentAssetBundleURL)) {
				return false;
			}else if (Caching.IsVersionCached(CurrentAssetBundleURL, 0) == false) {
				return false;
			}
			
			return true;
		}
	}
	  

	/// <summary>
	/// 背景のシーンパス 後で値を入れます
	/// </summary>
	/// <value>The background scene path.</value>
	public string BackgroundScenePath{
		get;
		set;
	}


	/// <summary>
	/// アプリ起動時のアセットバンドルURL
	/// </summary>
	/// <value>The app asset bundle UR.</value>
	public string AppAssetBundleURL{ get; private set; }

	/// <summary>
	/// 現在のアセットバンドルのURL
	/// </summary>
	/// <value>The current asset bundle UR.</value>
	public string CurrentAssetBundleURL { get; set; }

	/// <summary>
	/// コンテンツシーン名
	/// </summary>
	/// <value>The name of the current asset bundle scene.</value>
	public string CurrentAssetBundleSceneName {get ; set; }

	/// <summary>
	/// ダウンロードしているかどうか
	/// </summary>
	/// <value><c>true</c> if is download asset bundle; otherwise, <c>false</c>.</value>
	public bool IsDownloadAssetBundle{ get; private set; }
	public List<string> CacheAssetUrls{ get; private set; }

	/// <summary>
	/// Falls back to Single when no controller exists yet, so it is safe to read before
	/// InitVRController.
	/// </summary>
	public Constants.LensType GetLensType {
		get {
			if (m_VRController != null) {
				return m_VRController.m_LensType;
			}

			return Constants.LensType.Single;
		}
	}

	private void Awake()
	{
		// The instance is stored first so that later lines and other components can reach
		// Instance.
		instance = this;
		m_CanvasContenxt.UIButtonCanvas.enabled = false;
		Mode = Constants.MainMode.Menu;
		m_ProgressCircleforMenu.Setup();
	}

	public void SetSyncPlatform (SyncPlatform info){
		m_SyncPlatform = info;
		// The platform is pushed to clients only when acting as server with ObjectSync present.
		if (NetworkSever) {
			if (m_ObjectSync != null) {
				m_ObjectSync.CallRpcSetPlatform(GetPlatform);
			}
		}
	}

	/// <summary>
	/// VRのコントローラークラスの初期化
	/// </summary>
	public void InitVRController()
	{
		// The old controller is destroyed before the factory makes a new one, then the new one is
		// bound to the main camera and input module before the update loop is hooked up.
		if (m_VRController != null) {
			m_VRController.Destroy ();
		}

		 m_VRController = BaseVRCotroller.GetController ();

		m_VRController.Init (m_MainCamera);
		m_VRController.SetupInputModule(m_StandaloneInputModule);
		ExecuterUpdate ();
	}

	public void ReSetupVRController()
	{
		// Rebinds the existing controller without replacing it; ExecuterUpdate does not subscribe
		// again.
		m_VRController.Init (m_MainCamera);
		m_VRController.SetupInputModule(m_StandaloneInputModule);
		ExecuterUpdate ();
	}

	/// <summary>
	/// EventSystemをOff/Onを設定する
	/// ライフサイクルにまたがって設定はしておきたいが、空きがないのでとりあえずPCの所のみ設定
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetStandaloneEnabled(bool active)
	{
		m_VRController.SetStandaloneEnabled(active);
	}
 
	/// <summary>
	/// 全ての同期さを行っているクラスの更新処理
	/// </summary>
	private void OnUpdate()
	{
		// VRのコントローラクラスの更新
		if (m_VRController != null) {
			// Order each frame: VR controller, network updater and UI checks, pending connect
			// actions, then pause handling.
			m_VRController.OnUpdate ();
		}

		// 一応　ネットワークコントローラクラスの更新
		if (netWorkUpdater != null) {
			// 各ネットワークコントローラクラスの更新処理
			netWorkUpdater.OnUpdate ();

			// Each of the four UI checks calls OnUIControl on its own, so it can run up to four
			// times in one frame when several are active.
			bool isOpenPanel = m_ScenarioDetailController.IsPanelOpen();

			//サーバ側で回転情報を制御している
			if(isOpenPanel == true){
				netWorkUpdater.OnUIControl();
			}

			bool isCategoryListOpen = CategoryManager.Instance.IsShowCategoryListPanel;
			if(isCategoryListOpen == true){
				netWorkUpdater.OnUIControl();
			}

			//フラグを同期しあう
			var arrowSelected = m_MenuController.IsScenarioArrowButtonSelected();
			if(arrowSelected == true){
				netWorkUpdater.OnUIControl();
			}

			//カテゴリボタンが選択されているか取得できるもの
			var categoryButtonselcted = CategoryManager.Instance.CategoryButtonsSelected();
			if(categoryButtonselcted == true){
				netWorkUpdater.OnUIControl();
			}
		}

		// オブジェクトのSync
		if (m_ObjectSync != null) {
			// クライアントが接続したときに接続されたタイミングでを入れ替えるかどうか
				if (ClientConnectCallback != null) {
					// Queued connect actions wait until ObjectSync exists; the client action runs
					// before the server action in the same frame.
					ClientConnectCallback ();
					ClientConnectCallback = null;
				}

			// サーバークライアントコネクト
			if (ServerConnectCallback != null) {
				ServerConnectCallback ();
				ServerConnectCallback = null;
			}
		}

		UpdatePause ();
	}

	public void UpdatePause(){
		// During a device toggle it returns before clearing IsPauseTrigger, so the trigger
		// survives until the toggle ends.
		if (IsToggleVRDevice == true) {
			return;
		}

		// The pending pause action runs only while connected as client or server and after a pause
		// event; the trigger is cleared either way.
		if (NetworkClient || NetworkSever) {
			if (IsPauseTrigger == true) {
				if (OnApplicationCallback != null) {
					OnApplicationCallback ();
					OnApplicationCallback = null;
				}
			}
		}

		IsPauseTrigger = false;
	}

	/// <summary>
	/// クライアント側でアプリを閉じているかどうかの情報の送信を明したい
	/// </summary>
	public void ClientApplicationPause(){
		// Forwards to the network manager, which sends the client's app-pause state.
		m_netWorkManager.ApplicationPause();
	}

	private IDisposable m_UpdateSubscription;

	/// <summary>
	/// 全ての同期さを行っているクラスの更新処理
	/// </summary>
	private void ExecuterUpdate()
	{
		// The subscription lives as long as this component. InitVRController and
		// ReSetupVRController both call this; only the first call subscribes, so OnUpdate runs
		// once per frame.
		if (m_UpdateSubscription != null) {
			return;
		}
		m_UpdateSubscription = this.UpdateAsObservable ().Subscribe (_=> {
			OnUpdate();
		});
	}

	public void SwitchLens(Constants.LensType currentLens, Action callback = null)
	{
		// Both collision sets drop their first handler before the lens changes. currentLens is the
		// lens in use now, so Single switches to two lenses and anything else switches to one.
		CollisionManager.Instance.ContentsCollision.ResetFirstHandler ();
		CollisionManager.Instance.MenuCollision.ResetFirstHandler ();

		if (currentLens == Constants.LensType.Single) {
			
			SwitchTwoLens (callback);
			
			// Called right after ToggleVR returns, not inside its callback.
			m_MenuController.SwitchMenuObjectsHandler ();

		} else {
			
			SwitchSingleLens (callback);
			m_MenuController.SwitchMenuObjectsHandler ();
		}
	}

	public void ToggleProgressCircleDot()
	{
		// The menu dot shows only with a single lens.
		if (GetLensType == Constants.LensType.Two) {
			m_ProgressCircleforMenu.HideDot ();
		} else {
			m_ProgressCircleforMenu.ShowDot ();
		}
	} 

	private void ToggleLensByCollisionCancel()
	{
		//入力キャンセルタイミングでVR用のUIの変更
		if (Mode == Constants.MainMode.Menu) {
			CollisionManager.Instance.MenuCollision.CancelAll ();
		}
	}

	private void SwitchTwoLens(Action callback)
	{
		m_VRController.ToggleVR(()=> {
			
			// Two-lens layout: moves the detail panel, hides the canvas and category list button,
			// shows category buttons and the cardboard button.
			m_ScenarioDetailController.MovePanelByTwoLens();
			UIButtonCanvasEnabled(false);
			m_SettingMenuGroup.EnabledCategoryListButton(false);
			ToggleProgressCircleDot();
			m_MenuController.SetArrowButtonHandler();

			CategoryManager.Instance.ShowCategoryButtons();
			SingletonMonoBehaviour<GlobalCardboard>.Instance.ShowButton();
			
			if(callback != null ){
				callback();
				// Clearing the captured variable makes any later run of this lambda skip the
				// callback.
				callback = null;
			}
		});
	}
	private void SwitchSingleLens(Action callback)
	{
		m_VRController.ToggleVR(()=> {
			m_ScenarioDetailController.MovePanelBySingleLens();
			// If the settings panel is open it stays in charge: handler menus and camera collision
			// are turned off; otherwise the button canvas and category list button come back.
			if(m_SettingMenuGroup.m_SettingMenuPanel.IsOpen){
				GetMenuController.DisableHandleMenus();
				m_SettingMenuGroup.Show();
				m_SettingMenuGroup.m_SettingMenuPanel.ToggleButtonHandlerForItem();
				ValidCameraCollision(false);
			}else{
				UIButtonCanvasEnabled(true);
				m_SettingMenuGroup.EnabledCategoryListButton(true);
			}

			m_MenuController.SetArrowButtonHandler();
			ToggleProgressCircleDot();
			CategoryManager.Instance.HideCategoryButtons();
			
			SingletonMonoBehaviour<GlobalCardboard>.Instance.HideButton();
			if(callback != null ){
				callback();
				callback = null;
			}
		});
	}

	/// <summary>
	/// LoadingTaskから起動時に呼び出されるコントローラの初期化メソッド
	/// </summary>
	public void SetUp(object obj)
	{
		//トラッキングで利用する情報を設定
		trackingParam = new TrackingParams();

		// The controller must exist (VRSetting) before the video manager is initialized with
		// GetVRTYPE.
		m_SettingMenuGroup.Initialize();
		VRSetting ();
		PluginSetting ();
		IsSyncRotation = true;

		// Without a MenuInitSceneParameter the URL properties and download flag keep their current
		// values; with one, both URLs get the same value.
		if (obj is MenuInitSceneParameter) {
			MenuInitSceneParameter param = obj as MenuInitSceneParameter;
			CurrentAssetBundleURL = param.AppAssetBundleUrl;
			AppAssetBundleURL = param.AppAssetBundleUrl;
			IsDownloadAssetBundle = param.AssetBundleDownloaded;
			MainPlayer.Instance.MenuInitSceneParameter = param;

			m_videoManager.Initialize (GetVRTYPE);
		} else {
			m_videoManager.Initialize (GetVRTYPE);
		}



		 // The sphere is found by the path the video manager exposes, so that manager must be
		 // initialized first.
		 m_VRController.SetUpInput (GameObject.Find (m_videoManager.SpherePath));

		//ネットワーク初期化
		m_netWorkManager.Setup ();
		// The status is read after Setup; if it is neither client nor server, no updater or
		// SyncPlatform is created.
		if (NetworkClient) {
			m_videoManager.CreateQRCodeController ();
			netWorkUpdater = NetworkUpdater.CreateUpdater (Constants.ConnectionStatus.Client);
			m_SyncPlatform = new SyncPlatform ();
		}
		if (NetworkSever) {
			m_SyncPlatform = new SyncPlatform ();
			netWorkUpdater = NetworkUpdater.CreateUpdater (Constants.ConnectionStatus.Server);
		}

		// Starts the menu controller's setup coroutine; no callback follows it.
		Initialize(m_MenuController.Setup, null);
	}

	public void SetRotationEnabled(bool enabled)
	{
	}

	/// <summary>
	/// 強制でパネルを閉じる処理(PlayMakerから利用)
	/// </summary>
	public void ForceClosePanel()
	{
		// Looks up each panel by name; a panel that is not in the scene is skipped.
		if(GameObject.Find("ScenarioDetailPanel(Clone)")){
			var scenarioPanel = GameObject.Find ("ScenarioDetailPanel(Clone)").GetComponent<ScenarioDetailPanel>();
			scenarioPanel.HiddenPanel();
		}
		if(GameObject.Find("CategoryListPanel")){
			var categoryListPanel = GameObject.Find("CategoryListPanel").GetComponent<CategoryListPanel>();
			categoryListPanel.HidePanel();
		}
	}

	/// <summary>
	/// ダイアログが開いた際に強制的に閉じるための処理
	/// Playmakerから呼ばないとダイアログコントローラーを参照できないため作成……
	/// </summary>
	public void ForceCloseDialog()
	{
		// Tries Cancel first, then center OK, and only then a plain click; the DialogController is
		// closed in every case.
		if(DialogManager.Instance.IsButtonEnabled("CancelButton")){
			DialogManager.Instance.ForceCancelClick();
		}else if(DialogManager.Instance.IsButtonEnabled("CenterOKButton")){
			DialogManager.Instance.ForceCenterOKClick();
		}else if(DialogManager.Instance.GetComponent<Canvas>().enabled){
			// A dialog with no enabled button, such as Glasses, is closed through Click as well.
			DialogManager.Instance.Click(DialogManager.Instance.transform);
		}

		SingletonMonoBehaviour<DialogController>.Instance.Close();
	}

	public void ShowLoadingByMainMenu()
	{
		//データ受信の時点でローディング画面の生成隠す処理を入れる
		var prog = Instance.GetProgressCircle<ProgressCircleforMenu>();
		// showProgress stays null for a single lens, so only two lenses get ShowDot in that slot;
		// HideDot is always passed.
		Action showProgress = null;
		if (Instance.GetLensType == Constants.LensType.Two) {
			showProgress = prog.ShowDot;
		}
		var Args = new LoadingIndicator.Args (prog.HideDot, null, showProgress, SingletonMonoBehaviour<LoadingView>.Instance.LoadingVisible, null, LoadingIndicator.HideType.Default);
		SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs (Args, true);
		SingletonMonoBehaviour<LoadingView>.Instance.ShowLoading ();
	}



	/// <summary>
	/// VRのデバイスの設定
	/// 起動時のマインカメラの回転処理もかねてる
	/// </summary>
	private void VRSetting()
	{
		// The controller is created first because the CPU and GPU levels are set on it.
		InitVRController ();

		// 横画面を開始時点から固定
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		m_VRController.SetCpuLevel (2);
		m_VRController.SetGpuLevel (2);
	}

	/// <summary>
	/// プラグインの初期化など(2017年末にリーシュを実装するために追加。とりあえず用)
	/// </summary>
	private void PluginSetting(){
	}

	/// <summary>
	/// 非同期で通信同期用の初期化処理
	/// </summary>
	/// <returns>The and network setup.</returns>
	/// <param name="loadingAction">Loading action.</param>
	private void Initialize(Func<IEnumerator> initCoroutine, Action initcallback)
	{
		if (initCoroutine != null) {
			// The coroutine runs on this component, so it stops if the object is disabled or
			// destroyed; initcallback runs at once, not after the coroutine ends.
			StartCoroutine (initCoroutine ());
		}
		
		if (initcallback != null) {
			initcallback ();
		}
			
	}

	public void SetMode(Constants.MainMode mode){
		// Mode steers the Menu/Contents branches of most members, including which progress circle
		// GetProgressCircle returns.
		Mode = mode;
		
	}

	public void SetAppAssetURL(string url){
		// Overwrites the URL set by SetUp; CurrentAssetBundleURL is left as it was.
		AppAssetBundleURL = url;
	}

	/// <summary>
	/// Serializable groups so the inspector can fill these references on MenuContext.
	/// </summary>
	[Serializable]
	public class CanvasContext{
		public Canvas ScenarioDetailCanvas;
		public Canvas ScenarioDetailTwoLensCanvas;
		public Canvas UIButtonCanvas;

	}
	[Serializable]
	public class PrrogressCircleObjects{
		public GameObject CursorGO;
		public Transform ProgressCircleGO;
		public GameObject CircleGO;
		public GameObject DotCircleGO;
	}

	[Serializable]
	public class VideoMaterialsContext{
		public Material VideoMappingMaterials;
	}

	[Serializable]
	public class GvrPrefab
	{
		public GameObject GvrControllerInput;
		public GameObject GvrEmulatorInput;
		public GameObject GvrTracker;
	}

	[Serializable]
	public class OvrPrefab
	{
		public GameObject OvrEmulatorInput;
	}

	public static class LensType
	{
		/// <summary>
		/// Exposes Constants.LensType.SingleLens under MenuContext.LensType.
		/// </summary>
		public const Constants.LensType SingleLens = Constants.LensType.SingleLens;
	}

}
