/*
 * Turns Unity EventSystem pointer events on this object into callbacks and, in sync server mode,
 * into RPCs sent through MenuContext's ObjectSync. SetUp has to run first: it stores the
 * callbacks, names and parent, and subscribes OnTouchUpdate to every frame so that a press begun
 * in OnPointerDown can turn into a drag or a long tap. Each event goes through ExecuterCallback,
 * which chooses between running the local callback and sending an RpcParam of parent name and
 * object name, based on MenuContext's sync flags. The Disable and Enabled pairs park a callback or
 * the collider state and later put it back.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using System;
using Constants;
using GodTouches;

public partial class ObjectHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	#region メンバ変数
	//long tap時間（クリックじゃありませんよ）
	public float m_LongTapTime;

	//クリックスタート時間
	private float m_StartTime = 0.0f;

	//クリックスタート位置
	private Vector3 m_StartPos;

	//タップ状態
	private TapEventType m_TapEventType = TapEventType.None;

    //HitCallback
    public Action HitCallback = null;

    /// <summary>
    /// Run by Cancel, which skips it while the menu controller reports content loading; SetUp
    /// replaces it only when Args carries a non-null cancel callback.
    /// </summary>
    public Action CancelCallback = null;

    public Action OnPointerEnterCallback = null;
    public Action OnPointerExitCallback = null;
    public Action OnPointerClickCallback = null;
    public Action OnPointerDownCallback = null;
    public Action OnPointerUpCallback = null;
    public Action OnLongTapCallback = null;
    /// <summary>
    /// Hold the click and hit callbacks parked by DisableClickHandler and DisableHitHandler; each
    /// is null while nothing is parked, and the matching Enabled method moves it back.
    /// </summary>
    private Action TemporaryClickCallback = null;
    private Action TemporaryHitCallback = null;
    /// <summary>
    /// Null means no collider state is saved; DisabledCollision saves and disables only while this
    /// is null, so repeated calls keep the first saved value.
    /// </summary>
    private bool? TempCollisionEnabled = null;

    /// <summary>
    /// These gear VR touch and gaze click callbacks are run through OnGearVRTouch and OnGazeClick,
    /// and DestroyCallback does not clear them.
    /// </summary>
    public Action OnGearVRTouchCallback = null;
    public Action OnGearVRTouchRelease = null;
    public Action OnGazeClickCallback = null;

    private bool IsVRMode = false;

    /// <summary>
    /// Settings for SetUp. The delay constructor leaves both callbacks null and the callback
    /// constructor sets both delays to zero, so only the second one makes SetUp replace HitCallback
    /// or CancelCallback.
    /// </summary>
    public class Args
	{
		//Hit許可に充てる時間(n秒間オブジェクト内にオブジェクトがあったらHit許可)
		public float EnterDelay;
		//Hit許可解除に充てる時間間隔(n秒間オブジェクト外だとHit解除)
		public float ExitDelay;
        public Action HitCallback;
        public Action CancelCallback;

		public Args(float enter, float exit)
		{
			EnterDelay = enter;
			ExitDelay = exit;
            HitCallback = null;
            CancelCallback = null;
        }

        public Args(Action hit, Action cancel)
        {
            EnterDelay = 0.0f;
            ExitDelay = 0.0f;
            HitCallback = hit;
            CancelCallback = cancel;
        }
	}

	/// <summary>
	/// Picks the ObjectSync RPC in ExecuterRpcMethod; OnGearVRTouch is sent with the same RPC as
	/// PointerClick.
	/// </summary>
	public enum HandlerKind
	{
		Hit,
		Cancel,
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerClick,
        OnGazeClick,
        OnGearVRTouch
	}

	/// <summary>
	/// Set to Stay by OnPointerEnter and to Exit by OnPointerExit and by SetUp.
	/// </summary>
	public enum HandlerState
	{
		Exit,
		Stay
	}
    #endregion
    #region パブリック変数
	/// <summary>
	/// Set by SetUp; when false, ExecuterRpcMethod returns before sending, so server mode runs only
	/// the local callback.
	/// </summary>
	public bool IsClientRpc { get; protected set; }
	public bool IsStay { get { return State == HandlerState.Stay;} }
	public bool IsExit { get { return State == HandlerState.Exit; } }
    /// <summary>
    /// Set by SetUp; MainMenu makes ExecuterCallback add the three MenuCollision button flags to
    /// the RPC parameters.
    /// </summary>
    public Constants.CollisionType m_CollisionType { get; protected set; }
    //オブジェクトの名前
    public string Name;
    #endregion

	public HandlerState State;
	/// <summary>
	/// Largest movement on either axis from the press position that still counts as a press;
	/// OnTouchUpdate marks a drag beyond it.
	/// </summary>
	private float m_CheckDistance = 30f;

	//設定値
	private Args m_args;

    public Constants.TriggerCategory triggerCategory;

    /// <summary>
    /// Its name is sent as the first RPC parameter; when this is null an empty name is sent
    /// instead.
    /// </summary>
    public GameObject parentGameObject;

    /// <summary>
    /// Clears the pointer, hit, cancel and long tap callbacks; parked temporary callbacks are kept,
    /// so the Enabled methods can still restore them.
    /// </summary>
    public void DestroyCallback()
    {
        HitCallback = null;
        CancelCallback = null;
        OnPointerEnterCallback = null;
        OnPointerExitCallback = null;
        OnPointerDownCallback = null;
        OnPointerClickCallback = null;
        OnLongTapCallback = null;
    }

    /// <summary>
    /// With nothing parked this does nothing and leaves the current click callback as it is.
    /// </summary>
    public void EnabledClickHandler()
    {
        if (TemporaryClickCallback != null)
        {
            OnPointerClickCallback = TemporaryClickCallback;
            TemporaryClickCallback = null;
        }
    }

    /// <summary>
    /// Parks the click callback, so clicks reach ExecuterCallback with null; a second call while
    /// the click callback is still null does nothing, so the parked one is kept.
    /// </summary>
    public void DisableClickHandler()
    {
        if (OnPointerClickCallback != null)
        {
            TemporaryClickCallback = OnPointerClickCallback;
            OnPointerClickCallback = null;
        }
    }

    public void DisableHitHandler()
    {
        if (HitCallback != null)
        {
            TemporaryHitCallback = HitCallback;
            HitCallback = null;
        }
    }

    /// <summary>
    /// Looks up the Collider on each access and does nothing when there is none or when a value is
    /// already saved.
    /// </summary>
    public void DisabledCollision()
    {
        if (GetComponent<Collider>() != null && TempCollisionEnabled == null)
        {
            TempCollisionEnabled = GetComponent<Collider>().enabled;
            GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Acts only after DisabledCollision has saved a value, and clears it so the next
    /// DisabledCollision can save again.
    /// </summary>
    public void EnabledCollision()
    {
        if (GetComponent<Collider>() != null && TempCollisionEnabled != null)
        {
            GetComponent<Collider>().enabled = TempCollisionEnabled.HasValue;

            TempCollisionEnabled = null;
        }
    }

    public void EnabledHitHandler()
    {
        if (TemporaryHitCallback != null)
        {
            HitCallback = TemporaryHitCallback;
            TemporaryHitCallback = null;
        }
    }

    //初期設定
    public void SetUp(Args args, TriggerCategory category, CollisionType type, float longTapTime = 0.0f, bool isRpc = true)
	{
		// Null args leave the callbacks unchanged; otherwise only the non-null Hit and Cancel
		// callbacks replace the current ones.
		m_args = args;
        triggerCategory = category;

        if (m_args != null)
        {
            if (m_args.HitCallback != null)
            {
                HitCallback = m_args.HitCallback;
            }
            if (m_args.CancelCallback != null)
            {
                CancelCallback = m_args.CancelCallback;
            }
        }

        //名前が取得できないことがあるため
        Name = this.gameObject.name;

        //親オブジェクトのコライダータイプを取得するために使用
        m_CollisionType = type;

        IsClientRpc = isRpc;

        // On a root object parentGameObject keeps whatever it held before.
        if(transform.parent != null)
        {
            parentGameObject = gameObject.transform.parent.gameObject;
        }

		State = HandlerState.Exit;

		// A long tap time of zero or less falls back to 2 seconds; with the default 0.0f,
		// m_LongTapTime becomes 2.0.
		if(longTapTime <= 0)
		{
			m_LongTapTime = 2.0f;
		}
		else
		{
			m_LongTapTime = longTapTime;
		}

        //毎フレーム调用
		this.UpdateAsObservable()
			.Subscribe(_ =>
			{
				// Each SetUp call adds another subscription, so OnTouchUpdate runs once per frame
				// for every call made.
				OnTouchUpdate();
			});
	}

    public void ParentEmpty()
    {
        parentGameObject = null;
    }

    public void AddParent()
    {
        if(transform.parent != null && parentGameObject == null)
        {
            parentGameObject = gameObject.transform.parent.gameObject;
        }
    }

    //UpdateObservableの更新で呼ばれる
    private void OnTouchUpdate()
    {
        // Only a press still in Pressed is checked; after it becomes Drag or LongPress it stays so
        // until the next down or up, so a long tap fires once per press. Example: pressed at
        // (100,100) and now at (120,140) gives moveY 40 > 30, so Drag; staying within 30 and held
        // 2.1 s with a limit of 2.0 gives LongPress.
        if (m_TapEventType == TapEventType.Pressed)
        {
            var currentPos = GodTouch.GetPosition();
            float moveX = System.Math.Abs(currentPos.x - m_StartPos.x);
            float moveY = System.Math.Abs(currentPos.y - m_StartPos.y);
            float moveTime = Time.time - m_StartTime;

            //最初の位置と比べて移動した距離が一定値を超えていたらドラッグ
            if (moveX > m_CheckDistance || moveY > m_CheckDistance)
            {
                //ドラッグ終了
                m_TapEventType = TapEventType.Drag;
            }
            //時間オーバーしたらLongタップ
            else if (moveTime > m_LongTapTime)
            {
                //Long終了
                m_TapEventType = TapEventType.LongPress;
                OnLongTap();
            }
        }
    }
    #region イベントメソッド
    //レイがオブジェクトに入った時の処理
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The callback and RPC run before State changes, so during the callback IsStay still shows
        // the earlier state.
        ExecuterCallback(OnPointerEnterCallback, HandlerKind.PointerEnter);
        State = HandlerState.Stay;
    }

    //レイがオブジェクトを離れた時の処理
    public void OnPointerExit(PointerEventData eventData)
    {
        ExecuterCallback(OnPointerExitCallback, HandlerKind.PointerExit);
        State = HandlerState.Exit;
    }

    //マウスがオブジェクト内で押下されているときの処理
    public void OnPointerDown(PointerEventData eventData)
    {
        //クリックも含むから
        m_TapEventType = TapEventType.Pressed;
        // Start time and position are the reference points for the drag and long tap checks in
        // OnTouchUpdate.
        m_StartTime = Time.time;
        m_StartPos = GodTouch.GetPosition();
        ExecuterCallback(OnPointerDownCallback, HandlerKind.PointerDown);
    }
    //UpEvent
    public void OnPointerUp(PointerEventData e)
    {
        // A release still in Pressed is a click: the state becomes Click and OnClick routes it
        // through sync. After a drag or long tap the state resets to None and OnPointerUpCallback
        // runs locally with no sync; a click does not run it.
        if (m_TapEventType == TapEventType.Pressed)
        {
            //クリックイベント発火
            m_TapEventType = TapEventType.Click;
            OnClick();
        }
        else
        { 
            //リリースだった場合OnRelease
            m_TapEventType = TapEventType.None;
            if (OnPointerUpCallback != null)
            {
                OnPointerUpCallback();
            } 
            
        }
    }

    //ロングタップイベント
    private void OnLongTap()
    {
        if(OnLongTapCallback != null)
        {
            OnLongTapCallback();
        }
    }

    public virtual void SingleLensHandler()
    {

    }

    public virtual void TwoLensHandler()
    {

    }

    public virtual void DemoRecvHandler()
    {

    }

    public virtual void GearVRTouchHandler()
    {

    }

    /// <summary>
    /// Any lens type other than Single goes to TwoLensHandler.
    /// </summary>
    public void ToggleButtonHandler()
    {
        var type = MenuContext.Instance.GetLensType;

        if (type == LensType.Single)
        {
            SingleLensHandler();
        }
        else
        {
            TwoLensHandler();
        }
    }
    #endregion

    #region HitとCancel
    /// <summary>
    /// Routes HitCallback through the same sync handling as the pointer events.
    /// </summary>
    public void Hit()
    {
        ExecuterCallback(HitCallback, HandlerKind.Hit);
    }

    public enum TapEventType
	{
		None,
		Pressed, //マウスやタッチされた時
		Ended,	//マウスやタッチが終わった時
		Click,	//クリックした時
		LongPress,//長押し時
		Drag,	//ドラッグ時
	}
    #endregion

    public void ButtonGrayedOut<T>(bool isRay) where T : Renderer
    {
    }
    #region Rpc関連

    /// <summary>
    /// Sync server mode runs the callback and then sends the RPC. Client mode alone runs nothing
    /// here. With neither flag, or with no MenuContext, only the local callback runs. Example:
    /// server false and client true means the callback is skipped.
    /// </summary>
    public void ExecuterCallback(Action callback, HandlerKind kind)
    {
        bool isSyncServerValid = false;
        bool isSyncClientValid = false;

        if (MenuContext.Instance != null)
        {
            isSyncServerValid = MenuContext.Instance.IsSyncServerValid;
            isSyncClientValid = MenuContext.Instance.IsSyncClientValid;
        }

        if (isSyncServerValid)
        {
            if (callback != null)
            {
                callback();
            }

            string parentName = string.Empty;

            if (parentGameObject != null)
            {
                parentName = parentGameObject.name;
            }
            else
            {
                parentName = string.Empty;
            }

            //MainMenu専用処理
            if (m_CollisionType == CollisionType.MainMenu)
            {
                // These flags are read at send time and packed into the RPC parameters with the
                // parent and object names.
                bool toButton = CollisionManager.Instance.MenuCollision.IsButtonToButton();
                bool toNoRay = CollisionManager.Instance.MenuCollision.IsButtonToNoRay();
                bool toThumbnail = CollisionManager.Instance.MenuCollision.IsButtonToThumbnail();

                ExecuterRpcMethod(kind,
                        new ObjectSync.RpcParam(parentName,
                                                                    Name,
                                                                    toButton, toNoRay, toThumbnail)
                                                 );
            }
            else
            {
                ExecuterRpcMethod(kind, new ObjectSync.RpcParam(parentName, Name));
            }
        }
        else
        {
            //どっちも無効の場合ローカルで実行させる
            if (!isSyncClientValid)
            {
                if (callback != null)
                {
                    callback();
                    callback = null;
                }
            }
        }
    }

    /// <summary>
    /// Rpcメソッドを実行
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="param"></param>
    private void ExecuterRpcMethod(HandlerKind kind, ObjectSync.RpcParam param)
    {
        // When IsClientRpc is false no RPC is sent, although ExecuterCallback has already run the
        // local callback.
        if (!IsClientRpc)
        {
            return;
        }

        switch (kind)
        {
            case HandlerKind.Hit:
                MenuContext.Instance.m_ObjectSync.CallRpcClientHitObject(param);
                break;

            case HandlerKind.Cancel:
                MenuContext.Instance.m_ObjectSync.CallRpcClientCancelObject( param);
                break;
            case HandlerKind.PointerEnter:
                MenuContext.Instance.m_ObjectSync.CallRpcOnPointerEnter( param);
                break;
            
            case HandlerKind.PointerExit:
                 MenuContext.Instance.m_ObjectSync.CallRpcOnPointerExit( param);
                break;
            
            case HandlerKind.PointerDown:
                MenuContext.Instance.m_ObjectSync.CallRpcOnPointerDown( param);
                break;
            
            case HandlerKind.PointerClick:
                MenuContext.Instance.m_ObjectSync.CallRpcOnPointerClick( param);
                break;

            case HandlerKind.OnGazeClick:
                MenuContext.Instance.m_ObjectSync.CallRpcGazeClick(param);
                break;

            // Gear VR touch is forwarded as a pointer click RPC.
            case HandlerKind.OnGearVRTouch:
                MenuContext.Instance.m_ObjectSync.CallRpcOnPointerClick(param);
                break;

            default:
                Debug.LogError("該当するRpcのメソッドを呼び出すことができません");
                break;
        }
    }
    #endregion

    /// <summary>
    /// Adds up frame deltas until they reach delayTime and then calls callback once; with a delay
    /// of zero or less it calls it on the first step without yielding.
    /// </summary>
    public System.Collections.IEnumerator WaitAction(Action callback, float delayTime)
    {
        var time = 0.0f;

        while (time < delayTime)
        {
            time += Time.deltaTime;

            yield return null;
        }

        callback();
    }

    /// <summary>
    /// Reached only from OnPointerUp when a press ends as a click, since the EventSystem's
    /// OnPointerClick does nothing here.
    /// </summary>
    private void OnClick()
    {
        ExecuterCallback(OnPointerClickCallback, HandlerKind.PointerClick);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnGearVRTouch()
    {
        ExecuterCallback(OnGearVRTouchCallback, HandlerKind.OnGearVRTouch);
    }

    /// <summary>
    /// While the menu controller reports content loading, neither the callback nor an RPC runs.
    /// </summary>
    public void Cancel()
    {
        if (MenuContext.Instance.GetMenuController.IsContentLoad)
        {
            return;
        }
        ExecuterCallback(CancelCallback, HandlerKind.Cancel);
    }

    /// <summary>
    /// Called by the menu progress ring when the gazed button has a gaze click callback.
    /// </summary>
    public void OnGazeClick()
    {
        ExecuterCallback(OnGazeClickCallback, HandlerKind.OnGazeClick);
    }

    public virtual void OnSelected()
    {
    }
}
