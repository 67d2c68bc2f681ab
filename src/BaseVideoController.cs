/*
 * Abstract base for video playback controllers in a Unity scene. Subclasses implement playback and
 * navigation, while the base holds shared state that its public members read and change. A
 * bit-flag field, Flags, records UI and player state. It also gates the per-frame loop:
 * StartUpdate subscribes to the host MonoBehaviour's Update stream and calls OnUpdate while
 * UpdateTrigger is set. The fade helpers wrap the fade-sphere FadeMaterials in a VideoFader and
 * run it as a coroutine, and ExecVideoFader then fires the one-shot close-panel and click-release
 * callbacks. Other helpers drive the VR buttons through the sphere's MakeVRButton, the loading
 * view, the content-control setting parsed from strings, and the choice of TV display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Video コンテンツの再生情報
/// </summary>
public class ContentControlInfo
{
    ///<summary> コンテンツ制御(menu) </summary>
    public Constants.ContentControl m_ContentControl;
    /// <summary>コンテンツループ flag</summary>
    public bool IsLoop;
    /// <summary> コンテンツ停止 flag </summary>
    public bool IsStop;
}

/// <summary>
/// Subclasses supply the sphere path, the base Y angle, the height correction and the play or pause
/// state. Most virtual members here have empty bodies that do nothing unless overridden.
/// </summary>
public abstract class BaseVideoController
{
    /// <summary>
    /// ローカルスクリーンセーバーデータ名
    /// </summary>
    public const string ScreenSaverFile = "screensaver.mp4";

    // GUIのアクティブ設定(ビデオプレーヤーについてる)
    protected bool m_IsShowGUI;
    public Transform CameraTransform;

    /// <summary>
    /// スクリーンセーバーを起動するまでの秒
    /// </summary>
    public const float ScreenSaverPlayWaitTime = 60f;

    /// <summary>
    /// Host behaviour whose Update stream StartUpdate subscribes to and which is passed to every
    /// VideoFader. It is set once in the constructor and must not be null before StartUpdate or a
    /// fade runs.
    /// </summary>
    public UnityEngine.MonoBehaviour m_MonoBehaviour;

    public const float REWIND_AND_FORWARD_MILLISECOND = 15000f;
    public const float FORWARD_MARGIN_TIME = 1000f;

    public ContentPlayTrackingParameter m_TrackingParam;

    public ProgressCircle m_ProgressCircle;
    public GetGazeInput m_GetGazeInput;
    public Constants.ContentsType m_ContentsType;
    public Constants.TVDisplayType m_TVDisplayType;

    /// <summary>
    /// Holds the Update subscription from StartUpdate. It is disposed when StartUpdate replaces it,
    /// or inside the callback on the first frame after UpdateTrigger is cleared.
    /// </summary>
    protected System.IDisposable UpdateDisposable;

    /// <summary>
    /// Used by DoFadeClear and DoFadeDim, each of which passes 0.2 to the fade-sphere tween.
    /// </summary>
    protected FadeMaterials m_FadeSphere;

    public GameObject Sphere;
    public GameObject TVDisplayGO;

    /// <summary>
    /// SetContentControl replaces this with a new instance on every call instead of changing the
    /// existing one, so a reference taken earlier keeps the old values.
    /// </summary>
    public ContentControlInfo m_ContentControlInfo;

    public LowerUI lowerUI;

    /// <summary>
    /// コンテンツが再生可能かどうか.
    /// </summary>
    public Constants.ContentPlayPossible PlayPossible;

    public SeekInfo m_SeekInfo;

    /// <summary>
    /// フラグ
    /// </summary>
    protected Constants.MediaUIFlags Flags;
    /// <summary>
    /// Stays null until SetPlayTimer or SetupPlayTimer runs; GetPlayText and GetTitleText return
    /// string.Empty while it is null.
    /// </summary>
    public VideoPlayTimer m_PlayTimer;

    /// <summary>
    /// One-shot callback. ExecuteClickReleaseCallback and ExecVideoFader invoke it and then set it
    /// to null, so it must be assigned again before each use.
    /// </summary>
    public Action m_ClickReleaseCallback;
    /// <summary>
    /// One-shot callback, cleared after use by ExecuteClosePanelCallback and ExecVideoFader in the
    /// same way as the click-release callback.
    /// </summary>
    public Action m_ClosePanelCallback;

    protected Action m_FacebookShareCloseCallback;
    protected Action m_QRCodeCloseCallback;

    /// <summary>
    /// VLで共通利用するGameObject: Video → Materials → Fade
    /// </summary>
    protected FadeMaterials m_VideoFadeMaterials;

    // 配信かどうかを確認するフラグ
    protected bool IsStreaming;

    public abstract string SpherePath { get; }

    public abstract float BaseSphereAngleY { get; }

    public abstract float CorrectionHeight { get; }

    public abstract bool IsPaused { get; }

    public abstract bool IsPlaying { get; }

    /// <summary>
    /// ShowLoading reads this list and treats null and empty alike: both choose the variant without
    /// FadeIn that uses DotEnable.
    /// </summary>
    private List<ButtonData> m_ButtonList;

    public MeshRenderer SphereMeshRenderer;
    public MeshRenderer TVDisplayMeshRenderer;

    /// <summary>
    /// Sphereオブジェクトを動画用に設定する.
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    public abstract void CreateSphere (GameObject prefab);

    /// <summary>
    /// 動画再生を開始する.
    /// </summary>
    public abstract void OnPlay ();

    /// <summary>
    /// 動画再生を一時停止する.
    /// </summary>
    public abstract void OnPause ();

    
    public abstract void OnRewind(System.Action callback);

    
    public abstract void OnFastForward(System.Action callback);
    
    
    /// <summary>
    /// 前へボタンタップ時のアクション定義.
    /// </summary>
    public abstract void OnBack ();

    
    /// <summary>
    /// Homeボタン押下時のハンドラ.
    /// </summary>
    public abstract void OnHome ();

    /// <summary>
    /// 動画停止.
    /// </summary>
    public abstract void OnStop ();

    /// <summary>
    /// BaseMediaコンストラクタ.
    /// </summary>
    /// <param name="behavior">behaviorの設定.</param>
    public BaseVideoController (MonoBehaviour behavior)
    {
        this.m_MonoBehaviour = behavior;

        // GameObject.Find only sees active objects and returns null otherwise, so GetComponent
        // then throws. m_VideoFadeMaterials and m_FadeSphere end up on the same component.
        this.m_VideoFadeMaterials = GameObject.Find ("FadeSphere").GetComponent<FadeMaterials> ();
        this.lowerUI = GameObject.Find ("LowerUI").GetComponent<LowerUI> ();

        this.IsStreaming = false;
        this.m_TrackingParam = new ContentPlayTrackingParameter ();

        this.m_PlayTimer = null;

        // Created here so callers can read both objects before any content loads; a fresh
        // ContentControlInfo has IsLoop and IsStop false and the enum's default control value.
        this.m_SeekInfo = new SeekInfo ();
        this.m_ContentControlInfo = new ContentControlInfo ();

        this.m_FadeSphere = GameObject.Find("FadeSphere").GetComponent<FadeMaterials>();
    }	

    public bool IsShowGUI {
        get { return m_IsShowGUI; }
        set
        {
            m_IsShowGUI = value;
        }
    }

    public bool IsSetupPlayer {
        // Bit test that is true whenever SetupPlayer is among the set flags, whatever other bits
        // are set.
        get { return (Flags & Constants.MediaUIFlags.SetupPlayer) != 0; }
    }

    public bool IsBackButtonTap {
        get { return (Flags & Constants.MediaUIFlags.BackButtonTap) != 0; }
    }

    /// <summary>
    /// VideoManager / CALocalManager が動作中かどうか.
    /// </summary>    
    public bool IsVideoManagerActive
    {
        // Compares the whole value with None instead of testing one bit. Any set flag makes this
        // true, including UpdateTrigger from StartUpdate or FocusArea from ShowLoading.
        get{ return Flags != Constants.MediaUIFlags.None; }
    }

    public bool IsMenuTransition {
        get { return (Flags & Constants.MediaUIFlags.MenuTransition) != 0; }
    }        

    /// <summary>
    /// フラグを追加する.
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void AddFlags(Constants.MediaUIFlags flag)
    {
        // OR keeps the bits already set; a combined value such as A | B sets several flags in one
        // call.
        this.Flags |= flag;
    }

    /// <summary>
    /// 指定したフラグを除去する.
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void RemoveFlags(Constants.MediaUIFlags flag)
    {
        // Clears only the given bits; bits that were not set stay unset.
        this.Flags &= ~flag;
    }

    /// <summary>
    /// 現在のフラグ内容をクリアする.
    /// </summary>
    public void ClearFlag()
    {
        // Subtracting the value from itself gives zero, and the next line then assigns None
        // explicitly.
        this.Flags -= this.Flags;
        this.Flags = Constants.MediaUIFlags.None;
    }

    /// <summary>
    /// フラグ含有判定
    /// </summary>
    /// <returns><c>true</c>, if contain was ised, <c>false</c> otherwise.</returns>
    /// <param name="flag">Flag.</param>
    public bool ContainFlags(Constants.MediaUIFlags flag)
    {
        // Returns true if any bit of flag is present, not all of them. For a combined A | B it
        // returns true when only A is set.
        if ((Flags & flag) != 0)
        {
            return true;
        }

        return false;
    }

    public Action FacebookShareCloseCallback
    {
        get{ return m_FacebookShareCloseCallback; }
        set{ m_FacebookShareCloseCallback = value; }
    }

    public Action QRCodeCloseCallback
    {
        get{ return m_QRCodeCloseCallback; }
        set{ m_QRCodeCloseCallback = value; }
    }

    public string GetPlayText
    {
        get
        {
            if (m_PlayTimer == null)
            {
                return string.Empty;
            }

            return m_PlayTimer.GetFormatPlayTime();
        }
    }

    /// get title text
    public string GetTitleText
    {
        get
        {
            if (m_PlayTimer == null)
            {
                return string.Empty;
            }
            
            return m_PlayTimer.Title;
        }
    }

    public bool IsHmdUnMounted { get; protected set;}

    /// <summary>
    /// トラッキング.
    /// </summary>
    /// <param name="param">Parameter.</param>
    public void TrackingInsert (ContentPlayTrackingParameter param)
    {
        // Passes the caller's parameter to the TrackingManager singleton; m_TrackingParam is not
        // sent unless the caller passes it.
        TrackingManager.Instance.InsertTrackingLog (param);
    }

    /// <summary>
    /// TVDisplayのMeshを有効／無効に設定する.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public virtual void TVDisplayMeshEnabled(bool enabled)
    {

    }
    
    /// <summary>
    /// 再生URLを渡して再生する.
    /// </summary>
    /// <param name="url">URL</param>
    public virtual void OnLoad(string url){}

    public virtual void OnUpdate(){}
    public virtual void ClientConnect(){}
    public virtual void ClientDisconnect(){}
    public virtual void ServerConnect(){}
    public virtual void ServerDisconnect(){}
    public virtual void SetPlayTimer(ContentsData contentData)
    {
        // Does the same as SetupPlayTimer: it builds a new VideoPlayTimer from the content data
        // and replaces any previous timer.
        m_PlayTimer = new VideoPlayTimer(contentData);
    }

    /// <summary>
    /// シーク中の座標を取得する.
    /// </summary>
    /// <returns>The seek position.</returns>
    public virtual float GetSeekPosition()
    {
        // The base result is 0 unless a subclass overrides it.
        return 0;
    }

    public virtual void ShowBrowerOpenConfirmDialog(Action callback,  string siteUrl){}

    /// <summary>
    /// Play開始の時に共通で呼ばれる処理をまとめている
    /// </summary>
    public void SetupSphere()
    {
        // Gaze input is enabled before its Setup runs. m_GetGazeInput must already be assigned, or
        // this throws.
        m_GetGazeInput.enabled = true;
        m_GetGazeInput.Setup();
        
        // The progress circle is enabled and stopped only for the two-lens type; for other lens
        // types it is left untouched and may be unassigned.
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            m_ProgressCircle.enabled = true;
            m_ProgressCircle.StopProgress();
        }
    }

    public virtual void SetMaterialColor(Color color){}

    /// <summary>
    /// リクエストニュース以外を再生した時に、リクエストを戻すかどうか.
    /// </summary>
    /// <param name="ctype">リクエストニュースリールコンテンツ.</param>
    public virtual void SetContentType(string ctype){}

    public virtual void OnApplicationBackground(){}
    
    public virtual void OnApplicationForeground(){}
    
    public virtual void OnHmdMounted(){}
    
    public virtual void OnHmdUnMounted(){}
    
    public virtual void ServerBackgroundToForground(){}
    
    /// <summary>一時停止 / 再生 processing</summary>
    /// <param name="callback"> seek position </param>      
    public virtual void PauseAndPlay(System.Action callback){}

    public virtual void PlayerUnLoad(){}
    
    /// <summary>シーク</summary>
    /// <param name="timeMS"> 再生位置（ミリ秒） </param>
    public virtual void Seek(float timeMS){}

    /// <summary>
    /// 動画上に表示するボタンを読み込む.
    /// </summary>
    /// <param name="buttonList">Button list.</param>
    public virtual void LoadVRButtons(List<ButtonData> buttonList)
    {
        // The sphere gets a fixed Euler rotation of (-5, -185, 0) before the buttons load.
        // SetSphereRotation is handed to LoadButtons as a callback, then the subclass's base angle
        // and height correction go to setCameraAngle. Sphere must carry a MakeVRButton component.
        Sphere.transform.rotation = Quaternion.Euler(-5,-185,0);
        Sphere.GetComponent<MakeVRButton>().LoadButtons(buttonList, SetSphereRotation);
        Sphere.GetComponent<MakeVRButton>().setCameraAngle(BaseSphereAngleY, CorrectionHeight);
    }

    /// <summary>
    /// ボタンをすべて削除する.
    /// </summary>
    public virtual void RemoveAllVRButtons()
    {
        Sphere.GetComponent<MakeVRButton>().RemoveButtons();
    }

    /// <summary>
    /// ボタンの有効無効を制御する.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> MeshRenderer.enabled.</param>
    public virtual void SphereMeshEnabled(bool enabled)
    {
        SphereMeshRenderer.enabled = enabled;
    }

    /// <summary>
    /// 再生タイマーを再設定する.
    /// </summary>
    /// <param name="data">VideoData.</param>
    public virtual void SetupPlayTimer (ContentsData data)
    {
        // Replaces any existing timer; the text getters read the new timer from then on.
        this.m_PlayTimer = new VideoPlayTimer (data);	
    }

    public virtual IEnumerator UnloadPlayer ()
    {
        // The base coroutine yields one frame and ends.
        yield return null;
    }

    public virtual void CloseVideo ()
    {
    }

    public virtual void OnLoop ()
    {
    }

    public virtual IEnumerator ScreenSaverCoroutine (float waitTime)
    {
        // The base coroutine ignores waitTime, yields one frame and ends.
        yield return null;	
    }

    public virtual void DOScreenSaver (bool status, float waitTime = 0f)
    {
    }

    public virtual void ScreenSaverStop ()
    {
    }

    /// <summary>
    /// VRモードに戻った時のボタンの状態
    /// </summary>
    public void ResumeVRButton()
    {
        // Clicks are released before handlers are re-enabled, so the buttons come back in an
        // unclicked state.
        Sphere.GetComponent<MakeVRButton> ().ClickReleaseAll ();
        Sphere.GetComponent<MakeVRButton> ().EnabledHandler ();
    }

    public virtual void SetStartAngle(){}
    public virtual void SetSphereRotation(){}

    /// <summary>
    /// Sets the sphere material texture.
    /// </summary>
    public void SetSphereMaterialTexture(Texture2D texture)
    {
        // In Unity, reading .material gives this renderer its own material instance, so the
        // texture does not change other renderers that share the material asset.
        SphereMeshRenderer.material.mainTexture = texture;
    }

    /// <summary>
    /// ProgressCircle を設定する.
    /// </summary>
    public void SetupProgressCircle()
    {
        m_ProgressCircle.Setup();
    }

    public void ExecuteClickReleaseCallback()
    {
        // The callback is cleared only after it returns, so it fires once; if it throws, it stays
        // assigned.
        if (m_ClickReleaseCallback != null)
        {
            m_ClickReleaseCallback();
            this.m_ClickReleaseCallback = null;
        }
    }

    public void ExecuteClosePanelCallback()
    {	
        if (m_ClosePanelCallback != null)
        {	
            m_ClosePanelCallback();
            this.m_ClosePanelCallback = null;
        }
    }

    public virtual void SeekToPlay(float timeMs)
    { 
    }

    public bool IsPlayingPossible()
    {
        // Only PlayOK counts as playable; every other PlayPossible value gives false.
        return PlayPossible == Constants.ContentPlayPossible.PlayOK;
    }

    /// <summary>
    /// Updateイベントを設定する.
    /// </summary>
    public void StartUpdate()
    {
        // If UpdateTrigger is already set, the existing subscription is kept and nothing is added,
        // so repeated calls never stack OnUpdate.
        if ((Flags & Constants.MediaUIFlags.UpdateTrigger) != 0)
        {
            return;
        }
        
        Flags |= Constants.MediaUIFlags.UpdateTrigger;
        // A subscription left from an earlier run is disposed before the new one is made.
        if (this.UpdateDisposable != null)
        {
            this.UpdateDisposable.Dispose();
        }
        this.UpdateDisposable = this.m_MonoBehaviour.UpdateAsObservable()
            .Subscribe(_ => {
                // Clearing UpdateTrigger, for example through RemoveFlags or ClearFlag, stops the
                // loop: on the next frame the subscription disposes itself instead of calling
                // OnUpdate.
                if ((Flags & Constants.MediaUIFlags.UpdateTrigger) != 0)
                {
                    OnUpdate();
                }
                else
                {
                    UpdateDisposable.Dispose();
                }
            });
    }

    #region Member Methods
    protected virtual void SetTrackingPosition()
    {

    }
    #endregion

    /// <summary>
    /// Fadeイベントを実行する.
    /// </summary>
    /// <returns>The video fader.</returns>
    /// <param name="fadeCallback">Fade callback.</param>
    /// <param name="BeforeEndCallback">Before end callback.</param>
    /// <param name="args">Fade args.</param>
    public IEnumerator ExecVideoFader(Action fadeCallback, Action BeforeEndCallback, VideoFader.Args args = null)
    {
        VideoFader.Args videoArgs = null;
        // Caller-supplied args take precedence. When args is non-null, fadeCallback and
        // BeforeEndCallback are not used at all; otherwise they go into default FadeOut args built
        // with 0f and 0.75f.
        if (args != null)
        {
            videoArgs = args;
        }
        else
        {
            videoArgs = new VideoFader.Args(VideoFader.FadeKind.FadeOut, 0f, 0.75f, fadeCallback, null, BeforeEndCallback);
        }

        var fadematerial = m_VideoFadeMaterials.GetComponent<FadeMaterials>();
        
        // The screen fade parameter is fixed at 0.75 here, whereas ExecFadeColor takes it from the
        // caller.
        var videof = new VideoFader(fadematerial, new VideoFader.ScreenFadeParameter(0.75f), videoArgs, m_MonoBehaviour);
        
        // The callbacks below run only after the fade coroutine ends. The close panel runs before
        // the click release, and each is set to null after it runs.
        yield return videof.ExecFade();
        
        if(m_ClosePanelCallback != null)
        {	
            m_ClosePanelCallback();
            this.m_ClosePanelCallback = null;
        }

        if (m_ClickReleaseCallback != null)
        {
            m_ClickReleaseCallback();
            this.m_ClickReleaseCallback = null;
        }
    }

    /// <summary>
    /// Fadeイベントを実行する.
    /// </summary>
    /// <returns>The video fader.</returns>
    /// <param name="fadeParam">Screen.</param>
    /// <param name="FadeEndCallback">Fade callback.</param>
    /// <param name="waitTime">Wait time.</param>
    public IEnumerator ExecFadeColor(VideoFader.ScreenFadeParameter fadeParam, System.Action FadeEndCallback, float waitTime = 0f)
    {
        var fadematerial = m_VideoFadeMaterials.GetComponent<FadeMaterials>();
        var videof = new VideoFader(fadematerial, fadeParam, new VideoFader.Args(FadeEndCallback), m_MonoBehaviour);

        // Optional delay before the fade starts; a waitTime of zero or less skips it.
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        yield return videof.ExecFade();
    }



    
    /*
     *  暗幕を解除する
     * DOTween実行メソッド
     * */
    public void DoFadeClear () 
    {
        m_FadeSphere.DOFadeDimClear(0.2f);
    }
    
    /*
     * 暗幕を展開する
     * DOTween実行メソッド
     * */
    public void DoFadeDim () 
    {	
        m_FadeSphere.DOFadeDim (0.2f);
    }

    /// <summary>
    /// ロード情報を表示する
    /// </summary>
    public void ShowLoading()
    {
        // Off the focus plane, FocusArea is cleared and the loading view is set up and shown. On
        // the focus plane, FocusArea is set and loading is hidden.
        if (!CollisionManager.Instance.ContentsCollision.m_IsFocusPlane)
        {
            this.Flags &= ~Constants.MediaUIFlags.FocusArea;

            var progressCircle = this.m_ProgressCircle;
            // With buttons present, the args also carry progressCircle.FadeIn and FadeEnable.
            // Without buttons, the third handler is null and DotEnable is used instead.
            if (m_ButtonList != null && m_ButtonList.Count > 0)
            {
                SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs(new LoadingIndicator.Args(
                    progressCircle.FadeOut,
                    null,
                    progressCircle.FadeIn,
                    SingletonMonoBehaviour<LoadingView>.Instance.LoadingVisible,
                    progressCircle.FadeEnable,
                    LoadingIndicator.HideType.Default
                    ), true);
            }
            else
            {
                SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs(new LoadingIndicator.Args(
                    progressCircle.FadeOut,
                    null,
                    null,
                    SingletonMonoBehaviour<LoadingView>.Instance.LoadingVisible,
                    progressCircle.DotEnable,
                    LoadingIndicator.HideType.Default
                ), true);
            }

            SingletonMonoBehaviour<LoadingView>.Instance.ShowLoading();
            
            // During a download, the loading sprite is turned off right after the view is shown.
            if ((Flags & Constants.MediaUIFlags.Download) != 0)
            {
                SingletonMonoBehaviour<LoadingView>.Instance.LoadingSprite(false);
            }
        }
        else
        {
            this.Flags |= Constants.MediaUIFlags.FocusArea;
            
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
        }
    }

    /// <summary>
    /// コンテンツの操作指定を info に追記する.
    /// </summary>
    /// <param name="ctrl">獲得したコンテンツ操作指示.</param>
    public void SetContentControl (string ctrl)
    {
        // Matching is case-sensitive. For example, "Loop" or a null string falls to default, which
        // logs an error and stores ContentControl.None. "loop" sets IsLoop, "stop" sets IsStop,
        // and "next" and "menu" leave both false.
        switch (ctrl)
        {
        case "loop": 
                m_ContentControlInfo = new ContentControlInfo
                    { m_ContentControl = Constants.ContentControl.Loop, IsLoop = true, IsStop = false };
                break;            
        case "next":
                m_ContentControlInfo = new ContentControlInfo
                    { m_ContentControl = Constants.ContentControl.Straight, IsLoop = false, IsStop = false };
                break;            
        case "stop":
                m_ContentControlInfo = new ContentControlInfo
                    { m_ContentControl = Constants.ContentControl.Stop, IsLoop = false, IsStop = true };
                break;            
        case "menu":
                m_ContentControlInfo = new ContentControlInfo
                    { m_ContentControl = Constants.ContentControl.Menu, IsLoop = false, IsStop = false };
                break;
        default:
                Debug.LogError ("該当しないcontentControlが設定されています : " + ctrl);
                m_ContentControlInfo = new ContentControlInfo
                    { m_ContentControl = Constants.ContentControl.None, IsLoop = false, IsStop = false };
                break;
        }
    }

    public virtual void SetTVDisplay()
    {
        // TVDisplay is checked first, so when both objects exist the background display is chosen.
        // When neither exists, m_TVDisplayType and TVDisplayGO keep their earlier values.
        if (GameObject.Find("TVDisplay"))
        {
            m_TVDisplayType = Constants.TVDisplayType.BackgroundDisplay;
            TVDisplayGO = GameObject.Find("TVDisplay");
            // Only the background display is rescaled, to 6.4 by 3.48 with depth 1.
            TVDisplayGO.transform.localScale = new Vector3(6.4f, 3.48f, 1f);
        }
        else if (GameObject.Find("DefaultTVDisplay"))
        {
            m_TVDisplayType = Constants.TVDisplayType.DefaultDisplay;
            TVDisplayGO = GameObject.Find("DefaultTVDisplay");
        }
    }

    public virtual void Dispose()
    {
    }

    public virtual void ShowGUI()
    {
    }

    public virtual void HideGUI()
    {
    }

}
