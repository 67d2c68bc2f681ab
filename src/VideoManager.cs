/*
 * Plays a scenario's linked video items and returns to the main menu. It is a scene singleton that
 * hands the player work to a BaseVideoController built in Initialize. SetContents loads the items;
 * play and the playNext, playPrevious and playContentById entry points pick one and start
 * SetupPlayer, which hides the menu, prepares the sphere or flat display and opens the player.
 * OnReady, startPlayer and OnVideoFirstFrameReady then enable the controls, and OnEnd chooses a
 * loop, the next item or the menu. CallMainMenu, ExecuterFadeAsync and MainMenuTransitonExec tear
 * playback down, while a stack of item indexes lets back steps retrace the path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using DG.Tweening;
using DG.Tweening.Core;

public class VideoManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the newest instance, and OnDestroy clears it only while it still points
    /// at the object being destroyed, so a later duplicate replaces an earlier one.
    /// </summary>
    private static VideoManager instance;
    public const string DEFAULT_TV_SHADER = "Unlit/Texture";

    /// <summary>
    /// Holds the running startPlayer coroutine so that MainMenuTransitonExec can stop it when
    /// playback is left before the first frame arrives.
    /// </summary>
    private IEnumerator startPlayerCoroutine;

    /// <summary>
    /// Within this class it is created by SetFadeDisplay, faded to opaque alongside the screen fade
    /// in ExecuterFadeAsync, and destroyed and nulled in MainMenuTransitonExec.
    /// </summary>
    public GameObject FadeDisplayGO;

    public bool CanPlayRemote;

    /// <summary>
    /// SetContents fills this list, and SearchContentById looks items up in it by item_index, so it
    /// must be set before any play entry point runs.
    /// </summary>
    public List<ContentsData> contents;
    public ContentsData currentContent;
    /// <summary>
    /// The item_index of the playing item, or -1 after SetContents. Forward moves push it onto
    /// previousContents, and playNextContent uses it plus one when no next link exists.
    /// </summary>
    private int currentContentId;
    /// <summary>
    /// Copied from the current item's next_item_index, and -1 when no item is current. A negative
    /// value makes playNextContent fall back to sequential order.
    /// </summary>
    private int nextContentId;

    public List<ButtonData> buttonList;

    [SerializeField]
    private Material TVFadeMaterial;

    [SerializeField]
    private Material VideoMaterial;

    [SerializeField]
    private Material FadeVideoMaterial;

    // VR表示用のSphereにつけるEasyVideoPlayerのPrefab
    [SerializeField]
    private GameObject MediaPlayerPrefab;

    [SerializeField]
    private GameObject QRCodeControllerPrefab;
    
    /// <summary>
    /// Chosen in ExecuterFadeAsync. When true, MainMenuTransitonExec leaves menu input disabled and
    /// FacebookShareCloseCallback enables it later.
    /// </summary>
    private bool isFacebookButton = false;
    private bool isQrCode = false;

    private ScenarioData m_ScenarioData;
    /// <summary>
    /// Set by CallMainMenu when the downloaded JSON hash differs. FadeCompleteCallback,
    /// QRCodeCloseCallback or FacebookShareCloseCallback resets it and calls ReloadStart. While it
    /// is set, MainMenuTransitonExec does not show the menu objects.
    /// </summary>
    private bool isReload = false;
    public const float TimeOutSecond = 5;

	/// <summary>
	/// Item indexes of items left by forward moves. play pushes only when an item is current and
	/// isPrevious is false, and playPreviousContent pops. Example: playing 1, then 2, then 3 leaves
	/// [1, 2]; a back step plays 2 and leaves [1].
	/// </summary>
	public Stack<int> previousContents = new Stack<int>();

    private BaseVideoController m_VideoController;

    private QRCodeController m_QRCodeController;
    public QRCodeController QRCodeCtrl => m_QRCodeController == null ? null : m_QRCodeController;

    public BaseVideoController VideoController
    {
        get
        {
            return this.m_VideoController == null ? null : this.m_VideoController;
        }
    }
    
    /// <summary>
    /// Set at the end of OnEnd and cleared by OnVideoFirstFrameReady and ExecuterFadeAsync. While
    /// it is set, a repeated end event does not advance to another item.
    /// </summary>
    private bool isCallFromOnEnd = false;

	//ただ前の画面に戻る処理用
	private int lastPositionCount = 0;

    public Constants.ContentsPlayMode PlayMode = Constants.ContentsPlayMode.None;

    private Constants.VRType m_VrType;
    public static VideoManager Instance { get { return instance; } }
    
    /// <summary>
    /// SetupPlayer captures these only when the thumbnail's fade flag is NONE, and otherwise keeps
    /// the earlier object. They fade out when playback starts and fade back in
    /// MainMenuTransitonExec.
    /// </summary>
    private GameObject BGThumb1, BGThumb2;
    
    public LowerUI GetLowerUI
    {
        get
        {
            return this.m_VideoController == null ? null : this.m_VideoController.lowerUI;
        }
    }

    // メインメニューに戻るときに使う
    [SerializeField]
    private MenuController m_MenuController;
    [SerializeField]
    private FadeMaterials m_FadeMaterials;

    /// <summary>
    /// False from the start of ExecuterFadeAsync until FadeCompleteCallback sets it for a plain
    /// fade, or the QR or share coroutine sets it after its overlay appears.
    /// </summary>
    [HideInInspector]
    public bool IsFadeComplete { get; private set; }

	private System.Action m_ClosePanelCallback;

	[SerializeField]
	private BookMarker bookmarker;

    [SerializeField]
    private Material BGMaterial;
    /// <summary>
    /// Loaded in Initialize. SetupPlayer places it on the sphere before the new player opens, so
    /// the previous frame does not show through.
    /// </summary>
    private Texture2D blackTexture;
    /// <summary>
    /// Initialize creates both with five entries. MainMenuTransitonExec reads the first three of
    /// bookmarkFlag and the first two of bookmark2Flag, and shows the marker on the Bookmark or
    /// Bookmark2 child with the same index.
    /// </summary>
    public bool[] bookmarkFlag;
    public bool[] bookmark2Flag;

    public string m_tapInfo;

    /// <summary>
    /// Returns false while no controller exists, so callers before Initialize see no flags set.
    /// </summary>
    public bool ContainFlags(Constants.MediaUIFlags flags)
    {
        return this.m_VideoController == null ? false : this.m_VideoController.ContainFlags(flags);
    }

    private void Awake()
    {
        // A duplicate is only logged; the new object still becomes the instance below.
        if (instance != null)
        {
            Debug.LogError("instanceはすでに存在しています");
        }
        instance = this;
    }
    
    [System.Diagnostics.Conditional("DEBUG_MODE")]
    public void SetDebugInfo(string tapInfo)
    {
        this.m_tapInfo = tapInfo;
    }
    
    /// <summary>
    /// Must run before the members that use m_VideoController without a null check, such as play,
    /// Resume, OnEnd and MainMenuTransitonExec. It leaves the sphere hidden, the progress circle
    /// disabled, PlayPossible at None and the lower UI in menu mode.
    /// </summary>
    public void Initialize(Constants.VRType type)
    {
        m_VrType = type;

        isFacebookButton = false;
        isQrCode = false;

        IsFadeComplete = true;
        
        nextContentId = -1;

        blackTexture = Resources.Load("Dummy") as Texture2D;

        this.m_VideoController = VideoControllerFactory.CreateController(this);
        this.m_VideoController.CreateSphere(MediaPlayerPrefab);
        this.m_VideoController.m_ProgressCircle.Initialize();
        this.m_VideoController.SphereMeshEnabled(false);
        this.m_VideoController.m_ProgressCircle.enabled = false;
        this.m_VideoController.PlayPossible = Constants.ContentPlayPossible.None;
        
        // Fixed size of five; the menu loops read only the low indexes.
        this.bookmarkFlag = new bool[5];
        this.bookmark2Flag = new bool[5];

        this.m_VideoController.lowerUI.SetUp(Constants.MainMode.Menu, m_VrType);
        
        // Reaches the current Android activity through JNI to change screen brightness when
        // playback is set up.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        
        // Window attributes are changed on the Android UI thread. The runnable sets the window's
        // screenBrightness, then writes system settings: brightness mode 0, which Android defines
        // as manual, and a fixed brightness value. These writes need the app's permission to
        // change system settings.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow");
                AndroidJavaObject layoutParams = window.Call<AndroidJavaObject>("getAttributes");
                layoutParams.Set("screenBrightness", 0.8f);
                window.Call("setAttributes", layoutParams);
                
                AndroidJavaClass system = new AndroidJavaClass("android.provider.Settings$System");
                AndroidJavaObject resolver = activity.Call<AndroidJavaObject>("getContentResolver");
                system.CallStatic("putInt", resolver, system.GetStatic<string>("SCREEN_BRIGHTNESS_MODE"), 0);
                system.CallStatic("putInt", resolver, system.GetStatic<string>("SCREEN_BRIGHTNESS"), 204);
            }
            ));
    }


    /// <summary>
    /// On a sync server, the mount is sent to clients by RPC, applied locally and reported to the
    /// ServerUpdater. Without any sync link, it is only applied locally. On a sync client neither
    /// branch runs, so the local mount event is ignored.
    /// </summary>
    public void OnHMDMounted()
    {
        if (MenuContext.Instance.IsSyncServerValid)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcHmdMounted();
            HMDMounted();

            // Assumes netWorkUpdater is a ServerUpdater whenever the sync server is valid; any
            // other type makes this cast throw.
            ServerUpdater serverUpdater = (ServerUpdater) MenuContext.Instance.netWorkUpdater;
            serverUpdater.OnHmdMounted();

        }
        else if (!MenuContext.Instance.IsSyncClientValid)
        {
            HMDMounted();
        }
        
    }
    /// <summary>
    /// Mirrors OnHMDMounted: the server relays the unmount and applies it, a standalone device
    /// applies it, and a sync client ignores it.
    /// </summary>
    public void OnHMDUnMounted()
    {
        if (MenuContext.Instance.IsSyncServerValid)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcHmdUnmounted();
            HMDUnmouted();
            
            ServerUpdater serverUpdater = (ServerUpdater) MenuContext.Instance.netWorkUpdater;
            serverUpdater.OnHmdUnMounted();
        }
        else if (!MenuContext.Instance.IsSyncClientValid)
        {
            HMDUnmouted();
        }
        
    }

    /// <summary>
    /// ExecuterFadeAsync calls ExistQRCodeUUID on the controller created here when NetworkClient is
    /// set. This must therefore run before playback returns to the menu in that mode.
    /// </summary>
    public void CreateQRCodeController()
    {
        // Parented to the main camera, so the QR view moves with the camera.
        GameObject qrCodeController = Instantiate(QRCodeControllerPrefab, MenuContext.Instance.MainCamera.transform);
        this.m_QRCodeController = qrCodeController.GetComponent<QRCodeController>();
        // UnityDLL生成直後に呼び出すとエラー吐くから
        this.m_QRCodeController.Initialize();
    }

    public bool IsPlayingPossible()
    {
        return this.m_VideoController == null ? false : this.m_VideoController.IsPlayingPossible();
    }

    public void ClientDisconnect()
    {
        if (m_VideoController != null)
        {
            m_VideoController.ClientDisconnect();
        }
    }

    public void ClientConnect()
    {
        if (m_VideoController != null)
        {
            m_VideoController.ClientConnect();
        }
    }

    public void ServerDisconnect()
    {
        if (m_VideoController != null)
        {
            m_VideoController.ServerDisconnect();
        }
    }
    public void ServerConnect()
    {
        if (m_VideoController != null)
        {
            m_VideoController.ServerConnect();
        }
    }

    /// <summary>
    /// True for a null list or a list with no entries. Callers use it to pick the menu or content
    /// progress circle and to decide on the resume button.
    /// </summary>
    public bool ButtonListIsNullEmpty()
    {
        return this.buttonList == null || !(this.buttonList.Count > 0);
    }
    
    /// <summary>
    /// The history stack and current item reset only when the scenario carries an item list. With a
    /// null list, the scenario changes but the previous contents and history stay.
    /// </summary>
    public void SetContents(ScenarioData data)
    {
        this.m_ScenarioData = null;
        this.m_ScenarioData = data;
        var itemList = data.itemList;
        if (itemList != null)
        {
            // 動画1 -> 動画2 -> 再生 -> 戻るを複数による残留の防止
            this.previousContents.Clear();
            this.contents = itemList;
            this.currentContent = null;
            this.currentContentId = -1;
        }
    }

    /// <summary>
    /// Switches playback to content. It records history, disables the transport buttons until the
    /// first frame, updates the current and next ids, and starts SetupPlayer as a coroutine, so the
    /// call returns before the player opens.
    /// </summary>
    public void play(ContentsData content, bool isPrevious)
    {
        this.m_VideoController.SetupPlayTimer(content);
        // 最初の動画はプレビュー動画として扱われるので、スタックしない
        if (currentContent != null && !isPrevious)
        {
            this.previousContents.Push(this.currentContentId);
            Debug.Log("前の動画idをスタックしました stackid : " + this.currentContentId);
        }

        // The bookmark2 flags depend on the item being left, so they are checked before
        // currentContent is replaced below.
        if (currentContent != null)
        {
            string currentcontenttitle = currentContent.content_title;
            int contentIndex = content.item_index;

            if (currentcontenttitle == "Beer Demo")
            {
                bookmark2Flag[0] = true;
            }
        
            if (currentcontenttitle == "カーディーラーデモ")
            {
                bookmark2Flag[1] = true;
            }
        }

        //ビデオ再生時は一時停止でないので
        this.m_VideoController.lowerUI.SetDisable("Pause");
        this.m_VideoController.lowerUI.SetDisable("Bwd");
        this.m_VideoController.lowerUI.SetDisable("Fwd");
        this.m_VideoController.lowerUI.SetDisable("Play");

        // A null item sends the user to the main menu with PlayEnd. currentContent keeps the item
        // it held before.
        if (content != null)
        {
            currentContent = content;
            currentContentId = content.item_index;
            buttonList = currentContent.buttonList;
        }
        else
        {
            CallMainMenu(ContentToMenuType.PlayEnd);
        }

        if (currentContent != null)
        {
            // Example: an item with next_item_index 7 makes playNextContent jump to 7; -1 means
            // sequential order.
            nextContentId = currentContent.next_item_index;
        }
        else
        {
            nextContentId = -1;
        }

        this.m_VideoController.lowerUI.SetUp(Constants.MainMode.Contents);
        this.m_VideoController.lowerUI.HideUITexts();


        // Switching to Contents mode and resetting the first handler of both collision sets
        // happens before setup, so taps that were pending on the menu do not carry into the video.
        MenuContext.Instance.SetMode(Constants.MainMode.Contents);
        CollisionManager.Instance.ContentsCollision.ResetFirstHandler();
        CollisionManager.Instance.MenuCollision.ResetFirstHandler();
        StartCoroutine(SetupPlayer());
    }
 
    /// <summary>
    /// Coroutine that moves from the menu to the player. It fades out the menu or background scene
    /// and hides the menu objects. It then rebuilds the sphere, VR buttons and progress circle,
    /// unloads the old player and opens the new one. Finally it connects OnReady and OnEnd for
    /// whichever controller type is in use.
    /// </summary>
    private IEnumerator SetupPlayer()
    {
        // Both flags stay set until the sphere setup below; OnAndroidBackButton ignores back
        // presses while BackButtonTap is set.
        this.m_VideoController.AddFlags(Constants.MediaUIFlags.SetupPlayer);
        this.m_VideoController.AddFlags(Constants.MediaUIFlags.BackButtonTap);

        GameObject DescriptionGO = GameObject.Find("Description");
        GameObject BGDescriptionGO = GameObject.Find("BGDescription");

        // Description visibility is set through alpha, not the renderers. The renderers are
        // switched off and on again later and keep this transparency.
        if (currentContent.hide_item_description)
        {
            DescriptionGO.GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            BGDescriptionGO.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
        }
        else
        {
            DescriptionGO.GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            BGDescriptionGO.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f,0.25f);
        }
        
        string contentUrl = "Blank.mp4";
        
        this.m_VideoController.SetContentControl(currentContent.content_control);
        
        FadeMaterials BGThumbFadeMat = MenuContext.Instance.GetBGThumbnail(0);
        FadeMaterials BGThumbFadeMatR = MenuContext.Instance.GetBGThumbnail(1);
        // A thumbnail is captured only while it is not fading, so a thumbnail caught in a fade
        // keeps the previously captured object.
        if (BGThumbFadeMat.m_FadeFlag == FadeMaterials.FadeFlag.NONE)
        {
            BGThumb1 = BGThumbFadeMat.gameObject;
        }
        if (BGThumbFadeMatR.m_FadeFlag == FadeMaterials.FadeFlag.NONE)
        {
            BGThumb2 = BGThumbFadeMatR.gameObject;
        }

        bool hidden = false;
        
        var contenttype = currentContent.content_type;
        
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // With the two-lens type and no VR buttons, the menu progress circle fades out here.
            // OnVideoFirstFrameReady fades in the content circle only when buttons exist.
            if(this.ButtonListIsNullEmpty())MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().FadeOut();
        }
        
        m_MenuController.GetComponent<MainCameraCollision>().enabled = false;
        // Without an asset-bundle background, only the two thumbnails fade over 0.2 s and the
        // standard video fade runs.
        if (!MenuContext.Instance.IsBackgroundAssetBundle)
        {
            if (BGThumb1 != null)
            {
                BGThumb1.GetComponent<FadeMaterials>().FadeOut(0.2f);
            }
            if (BGThumb2 != null)
            {
                BGThumb2.GetComponent<FadeMaterials>().FadeOut(0.2f);
            }
            
            yield return this.m_VideoController.ExecVideoFader(null, null);
        }
        else
        {
            // With an asset-bundle background, the content type decides the fade. vr fades and
            // unloads the background scene, 2d fades out and hides the menu inside the fade, and
            // 3dvr does neither.
            switch (contenttype)
            {
                case "vr":
                    //じわっと画面が暗くなっていくよ
                    yield return this.m_VideoController.ExecVideoFader(null, null);

                    // UWB読み終わってなかったら消す
                    if (!m_VideoController.ContainFlags(Constants.MediaUIFlags.UnloadScene))
                    {
                        // A background scene path takes priority over the asset-bundle scene name.
                        // The UnloadScene flag keeps the unload to one time until
                        // LoadAssetSceneAsync or LoadAssetScenebackgroundAsync removes it on
                        // return to the menu.
                        if (!string.IsNullOrEmpty(MenuContext.Instance.BackgroundScenePath))
                        {
                            var SceneName = MenuContext.Instance.BackgroundScenePath;
                            if (!string.IsNullOrEmpty(SceneName))
                            {
                                var scene = SceneManager.GetSceneByName(SceneName);
                                yield return SceneManager.UnloadSceneAsync(scene.name);
                                this.m_VideoController.AddFlags(Constants.MediaUIFlags.UnloadScene);
                            }
                        }
                        else
                        {
                            var SceneName = MenuContext.Instance.CurrentAssetBundleSceneName;
                            if (!string.IsNullOrEmpty(SceneName))
                            {
                                var scene = SceneManager.GetSceneByName(SceneName);
                                yield return SceneManager.UnloadSceneAsync(scene.name);
                                this.m_VideoController.AddFlags(Constants.MediaUIFlags.UnloadScene);
                            }
                        }
                    }

                    break;

                case "2d":
                    // Setting hidden makes the menu objects hide inside this fade's callback, so
                    // the step after the switch does not repeat it.
                    hidden = true;
                    VideoFader.Args args = new VideoFader.Args(VideoFader.FadeKind.FadeOut, 0.5f, 0.5f, () =>
                    {
                        this.m_MenuController.HiddenObjects();
                        MenuContext.Instance.ForceDestroyScenarioDetailPanel();
                    }, null, null);
                    yield return this.m_VideoController.ExecVideoFader(null, null, args);
                    break;

                case "3dvr":
                    break;
            }
        }

        //じわっと画面が暗くなったら手前のオブジェクトは外しちゃうよ
        this.m_VideoController.lowerUI.HomeAndBackEnabled();
        DescriptionGO.GetComponent<MeshRenderer>().enabled = false;
        BGDescriptionGO.GetComponent<SpriteRenderer>().enabled = false;
        
        
        // Every path except 2d with an asset-bundle background hides the menu objects and scenario
        // detail panel here, after the fade.
        if (!hidden)
        {
            this.m_MenuController.HiddenObjects();
            MenuContext.Instance.ForceDestroyScenarioDetailPanel();
        }

        //Glassのほうも見えないようにするよ
        //LensTwo
        if (GameObject.Find("MenuGlasses"))
        {
            GameObject MenuGlassesAtMenu = GameObject.Find("MenuGlasses");
            MenuGlassesAtMenu.GetComponent<SpriteRenderer>().enabled = false;
            MenuGlassesAtMenu.GetComponent<BoxCollider>().enabled = false;
            MenuGlassesAtMenu.transform.Find("Text").GetComponent<MeshRenderer>().enabled = false;
        }

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            ProgressCircleforMenu ProgCircForMenu = this.m_MenuController.GetComponent<ProgressCircleforMenu>();
            ProgCircForMenu.StopProgress();
            ProgCircForMenu.enabled = false;
        }

        // From here on, back presses are accepted and can start playPreviousContent.
        this.m_VideoController.RemoveFlags(Constants.MediaUIFlags.SetupPlayer);
        this.m_VideoController.RemoveFlags(Constants.MediaUIFlags.BackButtonTap);
        this.m_VideoController.lowerUI.FocusColliderEnabled<Collider>();

        this.m_VideoController.SetupSphere();
        
        // Hides children 0 to 2 of Bookmark and 0 to 1 of Bookmark2, the same indexes
        // MainMenuTransitonExec shows again. Each object needs at least that many children, or
        // GetChild throws.
        if (GameObject.Find("Bookmark") != null)
        {
            for (int i = 0; i < 3; i++)
            {
                Transform childBookmarkPaint = GameObject.Find("Bookmark").transform.GetChild(i);
                childBookmarkPaint.GetComponent<BookMarkItem>().hideItem();
            }
        }
        
        if (GameObject.Find("Bookmark2") != null)
        {
            for (int i = 0 ; i < 2 ; i++)
            {
                Transform childBookmarkPaint = GameObject.Find("Bookmark2").transform.GetChild(i);
                childBookmarkPaint.Find("Quad").GetComponent<Renderer>().enabled = false;
                childBookmarkPaint.Find("New Text").GetComponent<Renderer>().enabled = false;
            }
        }
        

        // For VR content, the old buttons are removed and the sphere is hidden before the new
        // item's buttons load.
        if (this.m_VideoController.m_ContentsType == Constants.ContentsType.VR)
        {
            this.m_VideoController.RemoveAllVRButtons();
            this.m_VideoController.SphereMeshEnabled(false);
        }

        this.m_VideoController.SetupProgressCircle();
        this.m_VideoController.SetSphereRotation();

        //VRボタン読み込むよ
        this.m_VideoController.LoadVRButtons(this.buttonList);

        this.m_VideoController.SetSphereMaterialTexture(blackTexture);


        this.m_VideoController.SetContentType(contenttype);
        
        // Waits for the previous player to unload before the new one opens.
        yield return StartCoroutine(this.m_VideoController.UnloadPlayer());

        //DescriptionのTextMeshにTextをセットするよ
        DescriptionGO.GetComponent<DescriptionManager>().UpdateDescription(currentContent.item_description);

        // The EasyMovieTexture controller reports readiness and end through callbacks. The
        // ProVideo path waits for StartPlayer, calls OnReady itself, and subscribes OnEnd only
        // when no handler is attached. This keeps a single handler across the many plays of a
        // scenario.
        if (this.m_VideoController is EasyMovieTextureVideoController)
        {
            var easyVideoCtrl = (EasyMovieTextureVideoController) this.m_VideoController;
            easyVideoCtrl.AddOnReady(this.OnReady);
            easyVideoCtrl.AddOnEnd(this.OnEnd);
        }
        else
        {
            var proVideoCtrl = (ProVideoController) this.m_VideoController;
            
            yield return proVideoCtrl.StartPlayer(this.currentContent);
            this.OnReady();
            if (proVideoCtrl.GetOnEndInvocationCount() <= 0)
            {
                proVideoCtrl.OnEnd += OnEnd;
            }
        }
        
    }

    /// <summary>
    /// Clones displayGO as an overlay with FadeVideoMaterial made fully transparent. Sorting order
    /// 100 draws it over renderers with lower orders in the same layer.
    /// </summary>
    private void SetFadeDisplay(GameObject displayGO)
    {
        FadeDisplayGO = GlobalUtil.Clone(displayGO);
        FadeDisplayGO.GetComponent<MeshRenderer>().material = FadeVideoMaterial;
        FadeDisplayGO.GetComponent<MeshRenderer>().material.color = Color.clear;
        FadeDisplayGO.GetComponent<MeshRenderer>().sortingOrder = 100;
        FadeDisplayGO.GetComponent<MeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Resumes playback after the browser confirmation. It removes BrowserOpen, toggles pause,
    /// restores the VR buttons and focus colliders, and clears the screen tint. The resume button
    /// argument is true when the item has VR buttons.
    /// </summary>
    public void Resume(Action callback)
    {
        // BrowserOpenフラグを除去
        this.m_VideoController.RemoveFlags(Constants.MediaUIFlags.BrowserOpen);

        this.m_VideoController.PauseAndPlay(callback);
        this.m_VideoController.ResumeVRButton();
        this.m_VideoController.lowerUI.FocusColliderEnabled<Collider>();
        this.m_VideoController.lowerUI.HideResumeButton(! ButtonListIsNullEmpty());
        this.m_VideoController.DoFadeClear();
    }
    
    /// <summary>
    /// When the app pauses with a dialog open, the dialog is cancelled first, because its progress
    /// circle would otherwise stay on screen. The background and foreground handling runs only when
    /// no dialog is open.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.LogError("onApplication pause :" + pauseStatus);
        if (this.IsPlayingPossible() && this.m_VideoController.ContainFlags(Constants.MediaUIFlags.DialogOpen))
        {
            // Dialogが出ている状態でOn　Off動作させるとプログレスサークルが残留する
            // Dialog側を優先させるが、強制的にFalseに戻す
            VELDAZA.Dialog.DialogManager.Instance.ForceCancelClick();
        }
        if (this.IsPlayingPossible() && !this.m_VideoController.ContainFlags(Constants.MediaUIFlags.DialogOpen))
        {
            if (pauseStatus)
            {
                this.m_VideoController.OnApplicationBackground();
            }
            else
            {
                // Returning to the foreground keeps the screen from sleeping during playback.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                this.m_VideoController.OnApplicationForeground();
            }
        }
    }

    public void HMDUnmouted()
    {
        this.m_VideoController.OnHmdUnMounted();
    }

    public void HMDMounted()
    {
        this.m_VideoController.OnHmdMounted();
    }

    // Preparingが終わったら呼ばれるコールバック。動画がstartするわけではないよ。
    private void OnReady()
    {
        switch (m_VideoController.m_ContentsType)
        {
            case Constants.ContentsType.VR:
                this.m_VideoController.TVDisplayMeshEnabled(false);
                break;
            case Constants.ContentsType.TwoD:
                this.m_VideoController.SphereMeshEnabled(false);
                break;
        }

        // Stored so MainMenuTransitonExec can stop it if the user leaves before the player starts.
        this.startPlayerCoroutine = this.startPlayer();
        this.StartCoroutine(this.startPlayerCoroutine);
    }

    // OnReady()の中でstart呼んでたらVisible(bool)が変な感じになっていたので
    // Startコルーチン前にVisible処理を行うようにしました。
    IEnumerator startPlayer()
    {
        if (this.m_VideoController is EasyMovieTextureVideoController)
        {
            var easyVideoCtrl = (EasyMovieTextureVideoController) this.m_VideoController;
            yield return easyVideoCtrl.StartPlayer(this.currentContent, OnVideoFirstFrameReady);
        }
        if (this.m_VideoController is ProVideoController)
        {
            var proVideoCtrl = (ProVideoController) this.m_VideoController;
            proVideoCtrl.OpenVideoFromFile(false);
            proVideoCtrl.OnFirstFrameReady += this.OnVideoFirstFrameReady;
        }
        yield return null;
    }

    // Videoが映る状態になったら呼ばれるコールバック
    // Videoが映ってから操作可能になるように、コンテンツの再生ボタン以外は操作できないように
    private void OnVideoFirstFrameReady()
    {
        //あとPause押せるようにするよ
        this.m_VideoController.lowerUI.SetEnable("Pause");

        //動画が映ってからスキップできるよ
        this.m_VideoController.lowerUI.SetEnable("Bwd");
        this.m_VideoController.lowerUI.SetEnable("Fwd");
        this.m_VideoController.lowerUI.SetEnable("Play");
        this.m_VideoController.lowerUI.ForceShowUI();
        //ローディングを消す
        LoadingView.Instance.HideLoading();

        this.isCallFromOnEnd = false;

        switch (m_VideoController.m_ContentsType)
        {
            case Constants.ContentsType.VR:
                this.m_VideoController.SphereMeshEnabled(true);
                break;
            case Constants.ContentsType.TwoD:
                this.m_VideoController.TVDisplayMeshEnabled(true);
                break;
        }

        GameObject DescriptionGO = GameObject.Find("Description");
        GameObject BGDescriptionGO = GameObject.Find("BGDescription");


        DescriptionGO.GetComponent<MeshRenderer>().enabled = true;
        BGDescriptionGO.GetComponent<SpriteRenderer>().enabled = true;

        if (this.m_VideoController is EasyMovieTextureVideoController)
        {
            EasyMovieTextureVideoController emVideoCtr = (EasyMovieTextureVideoController) this.m_VideoController;
            // Removing the callbacks here keeps the next item's AddOnReady from adding a second
            // OnReady.
            emVideoCtr.RemoveOnReady(this.OnReady);
            emVideoCtr.RemoveOnVideoFirstFrameReady();
        }

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // Mirror of SetupPlayer: the content progress circle fades in only when the item has
            // VR buttons.
            if(!this.ButtonListIsNullEmpty())MenuContext.Instance.GetProgressCircle<ProgressCircle>().FadeIn();
        }
    }

	// 常に戻るが押された事と、メインメニューに戻ろうとした時の再生プレビューの位置を一致させるためにstackにintを入れて戻るように変更している
	public void playPreviousContent(Constants.ContentControl control, System.Action callback = null)
	{
        // Kept on the controller and invoked once, then cleared, by MainMenuTransitonExec.
        this.m_VideoController.m_ClickReleaseCallback = callback;


        int stackNum;
		var contentIndexFromQueue = 0;
		// An empty stack gives -1, which matches no item unless one uses index -1, so the user
		// goes back to the main menu.
		if (this.previousContents.Count > 0)
		{
            stackNum = this.previousContents.Pop();
            contentIndexFromQueue = stackNum;
        }
		else
		{
            stackNum = -1;
		}

		ContentsData content = this.SearchContentById(stackNum);

        //-1だとコンテンツ見つからない
        if (content == null)
        {
            CallMainMenu(ContentToMenuType.Back);
        }
        else
        {
            var seekposition = 0f;
            var transitiontype = Constants.TransitionTrackingType.None;

            // Straight comes from playNextContent when the next link equals the top of the stack.
            // It is logged as PlayNext with the seek position, and every other control is logged
            // as Back with GetProgressToPlayTime.
            if (control == Constants.ContentControl.Straight)
            {
                seekposition = this.GetSeekPosition(); 
                transitiontype = Constants.TransitionTrackingType.PlayNext;
            }
            else
            {
                seekposition = GetProgressToPlayTime();
                transitiontype = Constants.TransitionTrackingType.Back;
            }

            // currentContent is still the item being left, because play has not run yet. The
            // parameter pairs the target index with the source content id.
            this.m_VideoController.m_TrackingParam = new ContentPlayTrackingParameter(transitiontype, (long)contentIndexFromQueue, this.currentContent.content_id, seekposition);

            // isPrevious is true, so the item being left is not pushed and the stack shrinks by
            // one.
            this.play(content, true);
        }
    }
    
    /// <summary>
    /// With the two-lens type, elapsed time comes from the content progress circle's playTime;
    /// otherwise it comes from the player's seek position.
    /// </summary>
    private float GetProgressToPlayTime()
    {
        var progress = 0f;
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            progress = MenuContext.Instance.GetProgressCircle<ProgressCircle>().playTime;
        }
        else
        {
            progress = GetSeekPosition(); 
        }
        return progress;
    }

    public void playNextContent()
    {
        // A link equal to the top of the stack is treated as a back step. Example: stack [3],
        // current 5, next 3 pops 3, plays it, and leaves the stack empty, so loops between items
        // do not grow the stack.
        if (this.nextContentId >= 0)
        {
			if (this.previousContents.Count > 0 && this.previousContents.Peek() == this.nextContentId) 
			{
				this.playPreviousContent(Constants.ContentControl.Straight, null);
			}
			else 
			{
                this.m_VideoController.m_TrackingParam = new ContentPlayTrackingParameter(Constants.TransitionTrackingType.PlayNext, this.nextContentId, this.currentContent.content_id, this.GetSeekPosition());
            	this.playContentById(this.nextContentId);
			}
        }
        else
        {
            // Without a next link, the next index in order plays. Example: current 4 plays 5, and
            // if no item has index 5, playContentById returns to the menu with MenuSelected. No
            // tracking parameter is set on this path.
            this.playContentById(this.currentContentId + 1);
        }
    }
    public void StartUpdate()
    {
        if (this.m_VideoController != null)
        {
            this.m_VideoController.StartUpdate();
        }
    }
    
    /// <summary>
    /// A callback is stored only when its slot is empty, so the first caller's callback stays until
    /// it is cleared.
    /// </summary>
    public void playContentById(int id, System.Action ClosePanelCallback, System.Action ClickCallback = null)
    {
        if (this.m_VideoController.m_ClosePanelCallback == null) {
            this.m_VideoController.m_ClosePanelCallback = ClosePanelCallback;
        }
        if (this.m_VideoController.m_ClickReleaseCallback == null) {
            this.m_VideoController.m_ClickReleaseCallback = ClickCallback;
        }

        this.playContentById(id);
    }

    public void playContentById(int id)
    {
        // StartUpdate runs even when the lookup fails and the menu is called instead.
        this.StartUpdate();
        ContentsData content = this.SearchContentById(id);
        if (content == null)
        {
            this.CallMainMenu(ContentToMenuType.MenuSelected);
            return;
        }
        else
        {
            this.play(content, false);
        }
    }
    

    /// <summary>
    /// Handles the end of a video. It unsubscribes itself first, so each registration fires once.
    /// It then goes to the menu, loops, or advances depending on the item's content control and
    /// isCallFromOnEnd.
    /// </summary>
    private void OnEnd()
    {
        if (this.m_VideoController is EasyMovieTextureVideoController)
        {
            EasyMovieTextureVideoController easyVideoCtrl = (EasyMovieTextureVideoController) this.m_VideoController;
            easyVideoCtrl.RemoveOnEnd(this.OnEnd);
        }
        else
        {
            var proVideoCtrl = (ProVideoController) this.m_VideoController;
            proVideoCtrl.OnEnd -= OnEnd;
        }

        ContentControlInfo info = this.m_VideoController.m_ContentControlInfo;
        // コンテンツメニューに戻るボタンがあって、動画終了時に戻るボタンを押している場合、再生終了用のメソッドを呼ばないようにする
        if (info.m_ContentControl == Constants.ContentControl.Menu)
        {
            // With the menu control, the end of the video always returns to the menu with PlayEnd,
            // and isCallFromOnEnd stays unchanged.
            this.CallMainMenu(ContentToMenuType.PlayEnd);
            return;
        }

        if (info.IsLoop)
        {
            // A loop replays the same item with isPrevious true, so the stack is unchanged and
            // SetupPlayer subscribes OnEnd again.
            this.m_VideoController.m_TrackingParam = new ContentPlayTrackingParameter(Constants.TransitionTrackingType.Loop, this.currentContentId, this.currentContent.content_id, this.GetSeekPosition());
            this.play(this.currentContent, true);
            return;
        }

        // With the Stop control, or on a repeated end before the next first frame, nothing
        // advances. Setting the flag afterwards blocks further advances until it is cleared.
        if (!this.isCallFromOnEnd && info.m_ContentControl != Constants.ContentControl.Stop)
        {
            this.playNextContent();
        }
        this.isCallFromOnEnd = true;
    }

    /// <summary>
    /// Tears playback down and restores the menu. It logs the menu transition, stops the player
    /// coroutine, closes and disposes the player, and reloads any background scene. It restores
    /// thumbnails, bookmarks and input, resets controller state, and sends position tracking. It
    /// runs from the fader callbacks set up in ExecuterFadeAsync.
    /// </summary>
    public void MainMenuTransitonExec(ContentToMenuType type)
    {
        MenuContext.Instance.IsSyncRotation = true;
        var playtime = 0f;
        // PlayEnd logs the player's seek position; Back and MenuSelected log
        // GetProgressToPlayTime, which uses the progress circle with the two-lens type.
        switch (type)
        {
            case ContentToMenuType.PlayEnd:
                playtime = this.GetSeekPosition();
                break;
            case ContentToMenuType.Back :
            case ContentToMenuType.MenuSelected :
                playtime = this.GetProgressToPlayTime();
                break;
        }
        TrackingManager.Instance.InsertTrackingLog(new ContentPlayTrackingParameter(Constants.TransitionTrackingType.Menu, 0, string.Empty, playtime));
        
        if (this.startPlayerCoroutine != null)
        {
            // Stopping the stored coroutine keeps a player that has not opened yet from starting
            // after the menu is back.
            this.StopCoroutine(this.startPlayerCoroutine);
        }
        this.startPlayerCoroutine = null;

        //プログレスサークルのスプライトの点滅とプログレス(1週5秒)を止める　		//LensTwo;
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            this.m_VideoController.m_ProgressCircle.StopProgress();
            this.m_VideoController.m_ProgressCircle.enabled = false;
            this.m_MenuController.GetComponent<ProgressCircleforMenu>().enabled = true;
        }


        this.m_VideoController.SphereMeshEnabled(false);

        this.m_VideoController.RemoveAllVRButtons();

        this.m_VideoController.CloseVideo();

        // While a JSON reload is pending, the menu objects are not shown here; ReloadStart runs
        // later from a fade-complete or close callback.
        if (!this.isReload)
        {
            this.m_MenuController.ShowObjects();
        }
        // IsDynamicSelect is true whenever a background scene is reloaded or the 2D background
        // display is in use, and it hides the static BGThumb01 and BGThumb02. Example: an
        // asset-bundle background with VR content reloads the bundle scene after hooking
        // sceneLoaded, so the thumbnails stay off.
        bool IsDynamicSelect = false;
        //BackgroundアセットバンドルのSceneがあったら、ロードし直すよ
        if (MenuContext.Instance.IsBackgroundAssetBundle)
        {
            if (!string.IsNullOrEmpty(MenuContext.Instance.BackgroundScenePath))
            {
                StartCoroutine(LoadAssetScenebackgroundAsync());
                IsDynamicSelect = true;                
            }
            else if (this.m_VideoController.m_ContentsType == Constants.ContentsType.VR)
            {
                //SceneHLVのままだとだめだからSkyboxのsceneのやつに変えよう
                SceneManager.sceneLoaded += CategoryManager.Instance.OnSceneLoadedWrapper;
                StartCoroutine(this.LoadAssetSceneAsync());
                IsDynamicSelect = true;
            }
            else if (m_VideoController.m_ContentsType == Constants.ContentsType.TwoD)
            {
                if (m_VideoController.m_TVDisplayType == Constants.TVDisplayType.BackgroundDisplay)
                {
                    IsDynamicSelect = true;
                }
                else if (m_VideoController.m_TVDisplayType == Constants.TVDisplayType.DefaultDisplay)
                {
                    SceneManager.sceneLoaded += CategoryManager.Instance.OnSceneLoadedWrapper;
                    StartCoroutine(this.LoadAssetSceneAsync());
                    IsDynamicSelect = true;
                }
            }
        }

        if (IsDynamicSelect)
        {
            GameObject.Find("BGThumb01").GetComponent<MeshRenderer>().enabled = false;
            GameObject.Find("BGThumb02").GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            GameObject.Find("BGThumb01").GetComponent<MeshRenderer>().enabled = true;
            GameObject.Find("BGThumb02").GetComponent<MeshRenderer>().enabled = true;
        }
        

        // EasyMovieTexture callbacks are dropped so that an abandoned item cannot call OnReady or
        // OnEnd after the menu is back.
        if (this.m_VideoController is EasyMovieTextureVideoController)
        {
            var easyVideoCtrl = (EasyMovieTextureVideoController) this.m_VideoController;
            easyVideoCtrl.RemoveOnReady(this.OnReady);
            easyVideoCtrl.RemoveOnEnd(this.OnEnd);
        }

        if (LoadingView.Instance.IsShow())
        {
            LoadingView.Instance.HideLoading(LoadingIndicator.HideType.FadeOut);
        }
        else
        {
            LoadingView.Instance.HideLoading();
        }


        GameObject MainMenu = this.m_MenuController.gameObject;


        this.m_VideoController.TVDisplayMeshEnabled(false);

        GameObject DescriptionGO = GameObject.Find("Description");
        GameObject BGDescriptionGO = GameObject.Find("BGDescription");
        DescriptionGO.GetComponent<MeshRenderer>().enabled = true;
        BGDescriptionGO.GetComponent<SpriteRenderer>().enabled = true;

        if (BGThumb1 != null)
        {
            BGThumb1.GetComponent<FadeMaterials>().FadeIn(0.2f);
        }
        if (BGThumb2 != null)
        {
            BGThumb2.GetComponent<FadeMaterials>().FadeIn(0.2f);
        }
        // Shows the marker on each Bookmark child whose flag is set, and on each Bookmark2 child
        // whose flag play set when leaving one of the two matching titles.
        if (GameObject.Find("Bookmark") != null)
        {
            for (int i = 0; i < 3; i++)
            {
                Transform childBookmark = GameObject.Find("Bookmark").transform.GetChild(i);
                if (bookmarkFlag[i])
                {
                    childBookmark.Find("Quad").GetComponent<Renderer>().enabled = true;
                    childBookmark.Find("New Text").GetComponent<Renderer>().enabled = true;
                }
            }
        }

        if (GameObject.Find("Bookmark2") != null)
        {
            for (int i = 0; i < 2; i++)
            {
                Transform childBookmark = GameObject.Find("Bookmark2").transform.GetChild(i);
                if (bookmark2Flag[i])
                {
                    childBookmark.Find("Quad").GetComponent<Renderer>().enabled = true;
                    childBookmark.Find("New Text").GetComponent<Renderer>().enabled = true;
                }
            }
        }

        this.MediaPlayerDispose();

        //DescriptionのTextMeshを消すよ
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            
            GameObject.Find("Description").GetComponent<DescriptionManager>()
                .UpdateDescription(string.Empty);
        }
        else
        {
            
            GameObject.Find("Description").GetComponent<DescriptionManager>()
                .UpdateDescription(string.Empty);
        }
        
        MenuContext.Instance.trackingParam.SetPlayMode(Constants.ContentsPlayMode.None);

        //ここでメインメニュに戻ったことになるよ
        MenuContext.Instance.SetMode(Constants.MainMode.Menu);

        // With the share buttons, camera collision and menu handlers stay disabled here and are
        // enabled in FacebookShareCloseCallback after the buttons close.
        MenuContext.Instance.VideoEndVRSetting(isFacebookButton);
        if (!isFacebookButton)
        {
            MainMenu.GetComponent<MainCameraCollision>().enabled = true;
            MainMenu.GetComponent<MainCameraCollision>().Setup();
            CategoryManager.Instance.EnalbedHandlers();
            MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
        }
        this.m_VideoController.lowerUI.SetUp(Constants.MainMode.Menu);

        //フラグ類を初期化するよ
        this.m_VideoController.ClearFlag();

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // The menu progress circle fades in 0.3 s later through a UniRx timer, not on this
            // frame.
            Observable.Timer (System.TimeSpan.FromSeconds(0.3f))
                .Subscribe(_ => {
                    MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().FadeIn();
                });
        }
        
        // The stored click-release callback runs at most once per transition and is cleared right
        // after.
        if (this.m_VideoController.m_ClickReleaseCallback != null) {
            this.m_VideoController.m_ClickReleaseCallback();
            this.m_VideoController.m_ClickReleaseCallback = null;
        }

        this.m_VideoController.PlayPossible = Constants.ContentPlayPossible.None;

        this.m_MenuController.SwitchingVideoFrag();
        
        //動画の再生位置をApi送信
        var context = MenuContext.Instance;
        
        // Position tracking is sent only when the network is reachable and this device is not a
        // sync client.
        if (!APIConnecter.Instance.NetworkIsNotReachable && !context.IsSyncClientValid)
        {
            StartCoroutine(TrackingManager.Instance.PositionsSendTracking());
        }

        if (FadeDisplayGO != null)
        {
            FadeDisplayGO.GetComponent<MeshRenderer>().material.color = Color.clear;
            Destroy(FadeDisplayGO);
            FadeDisplayGO = null;
        }

        m_VideoController.lowerUI.HideUITexts();
        m_VideoController.lowerUI.HideResumeButton(true);

        LoadingView.Instance.HideLoading();

        // As in play, the first handler of both collision sets resets, so the menu starts without
        // carried-over taps.
        CollisionManager.Instance.ContentsCollision.ResetFirstHandler();
        CollisionManager.Instance.MenuCollision.ResetFirstHandler();
    }

    public void MediaPlayerDispose()
    {
        this.m_VideoController.PlayerUnLoad();

    }

    /// <summary>
    /// Loads the asset-bundle scene additively only if that bundle has already been loaded.
    /// UnloadScene is removed in every case, so the next vr SetupPlayer unloads the scene again.
    /// </summary>
    public IEnumerator LoadAssetSceneAsync()
    {
        if (MenuContext.Instance.IsBackgroundAssetBundle)
        {
            string assetBundleUrl = MenuContext.Instance.CurrentAssetBundleURL;


            if (isotope.AssetBundleManager.Instance.HasLoaded(assetBundleUrl))
            {
                var SceneName = MenuContext.Instance.CurrentAssetBundleSceneName;
                yield return SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
            }
        }

        this.m_VideoController.RemoveFlags(Constants.MediaUIFlags.UnloadScene);
    }
    
    /// <summary>
    /// Same as LoadAssetSceneAsync for the background scene path: it loads only with an
    /// asset-bundle background and a non-empty path, and always removes UnloadScene.
    /// </summary>
    public IEnumerator LoadAssetScenebackgroundAsync()
    {
        if (MenuContext.Instance.IsBackgroundAssetBundle && !string.IsNullOrEmpty(MenuContext.Instance.BackgroundScenePath))
        {
            var SceneName = MenuContext.Instance.BackgroundScenePath;
            yield return SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
        }
        this.m_VideoController.RemoveFlags(Constants.MediaUIFlags.UnloadScene);
    }

    public void OnAndroidBackButton()
    {
        // Acts as a debounce: the first press sets BackButtonTap, and further presses are ignored
        // until SetupPlayer removes the flag. SetupPlayer also sets the flag for the whole setup.
        if (!this.m_VideoController.ContainFlags(Constants.MediaUIFlags.BackButtonTap))
        {
            this.m_VideoController.AddFlags(Constants.MediaUIFlags.BackButtonTap);

            this.playPreviousContent(this.m_VideoController.m_ContentControlInfo.m_ContentControl);
        }
    }
    
    /// <summary>
    /// Chooses which play time MainMenuTransitonExec logs: PlayEnd uses the seek position, and Back
    /// and MenuSelected use the progress time.
    /// </summary>
    public enum ContentToMenuType
    {
        PlayEnd,
        Back,
        MenuSelected
    }

    public void CallMainMenu(ContentToMenuType type)
    {
        // When online and logged in, the scenario JSON is downloaded first, and the transition
        // starts only when its result arrives. A hash mismatch marks a pending reload.
        if (!AppDocument.IsNotReachable() && JSONManager.Instance.IsLogin)
        {
            var jsonURL = JSONManager.Instance.GetDecodeURL();
            Observable.FromCoroutine<APIConnecter.NetworkResponseParam>(
                    (Observer) => APIConnecter.Instance.DownloadJson(Observer, false, jsonURL))
                .Subscribe(result =>
                {
                    if (!APIConnecter.Instance.CompareJsonHash(result.JsonHash))
                    {
                        isReload = true;
                    }

                    m_VideoController.m_ClickReleaseCallback = null;

                    // The MenuTransition flag lets only one transition run. Example: if the end of
                    // a video and a back press both call this, the second request finds the flag
                    // and is dropped.
                    if (IsVideoManagerActive && !m_VideoController.ContainFlags(Constants.MediaUIFlags.MenuTransition))
                    {
                        m_VideoController.AddFlags(Constants.MediaUIFlags.MenuTransition);
                        StartCoroutine(ExecuterFadeAsync(type));
                    }
                });
        }
        else
        {
            this.m_VideoController.m_ClickReleaseCallback = null;
            if (IsVideoManagerActive && !m_VideoController.ContainFlags(Constants.MediaUIFlags.MenuTransition))
            {
                m_VideoController.AddFlags(Constants.MediaUIFlags.MenuTransition);
                StartCoroutine(ExecuterFadeAsync(type));
            }
        }
    }

	/// <summary>
	/// Waits for IsVideoStart, picks one of three endings (share buttons, QR code, or a plain
	/// fade), then starts the controller's fader. It passes MainMenuTransitonExec and
	/// FadeCompleteCallback as its callbacks. The fader coroutine is not awaited, so this coroutine
	/// ends as soon as the fader starts.
	/// </summary>
	public IEnumerator ExecuterFadeAsync(ContentToMenuType type)
	{
		// orientationが保持されていたら動画が再生されていない間は向きが変わるのでそれを防ぐ
		// 目を瞑った状態でHMDを外したり、意図しない状況で（LenseTwoで）戻るを押した時に目をつぶったままになるのを防ぐ
		// IsSyncRotationフラグはautorotationを途中で止めることになるので触らないようにする
		while (!MenuContext.Instance.IsVideoStart)
		{
			// Polls once per frame until MenuContext reports that video has started.
			yield return null;
		}

        isQrCode = false;
        // Share buttons need a reachable network, no saved sync channel and a share URL. Otherwise
        // a QR code is chosen when this device is a network client and the scenario has a QR code
        // UUID.
        if (!APIConnecter.Instance.NetworkIsNotReachable && string.IsNullOrEmpty( PlayerPrefs.GetString("Select_Sync_Channel", string.Empty)) && FacebookManager.Instance.ExistShareUrl)
        {
            // ネットワークにつながっており、同期接続無し、シェアURLが存在する場合の時だけFacebook Shareボタンを表示する
            isFacebookButton = true;
        }
        else
        {
            isFacebookButton = false;
            // ネットワークにつながっており、同期接続の場合で且つシナリオにQRCodeUUIDが存在する場合の時だけQRCodeを表示する
            if (MenuContext.Instance.NetworkClient && m_QRCodeController.ExistQRCodeUUID(m_ScenarioData.scenario_id))
            {
                isQrCode = true;
            }
        }

        IsFadeComplete = false;
		VideoFader.Args args;
        // Both overlay endings dim over 0.75 s and pass a coroutine that shows the overlay. The
        // plain ending fades out and passes null, so FadeCompleteCallback sets IsFadeComplete at
        // once.
        if (isFacebookButton)
        {
            m_VideoController.FacebookShareCloseCallback = this.FacebookShareCloseCallback;
            args = new VideoFader.Args(VideoFader.FadeKind.FadeDim, 0.75f, 0.75f,
                () =>
                {
                    this.MainMenuTransitonExec(type);
                },
                null,
                () =>
                {
                    this.FadeCompleteCallback(this.ShowFacebookShareButtonsCoroutine);
                });
        }
        else if (isQrCode)
        {
            m_VideoController.QRCodeCloseCallback = this.QRCodeCloseCallback;
            args = new VideoFader.Args(VideoFader.FadeKind.FadeDim, 0.75f, 0.75f,
                () =>
                {
                    this.MainMenuTransitonExec(type);
                },
                null,
                () =>
                {
                    this.FadeCompleteCallback(this.ShowQrCodeCoroutine);
                });
        }
        else
        {
            args = new VideoFader.Args(VideoFader.FadeKind.FadeOut, 0.75f, 0.75f,
                () =>
                {
                    this.MainMenuTransitonExec(type);
                },
                null,
                () =>
                {
                    this.FadeCompleteCallback(null);
                });
        }

        if (FadeDisplayGO != null)
        {
            // The overlay display fades to opaque over the same 0.75 s as the screen fade.
            FadeDisplayGO.GetComponent<MeshRenderer>().material.DOFade(1, 0.75f);
        }

		StartCoroutine(this.m_VideoController.ExecVideoFader(null, null, args));
		args = null;
		isCallFromOnEnd = false;
	}

    /// <summary>
    /// Clears the dim tint over 0.2 s after the QR view closes, then starts a pending reload.
    /// </summary>
    private void QRCodeCloseCallback()
    {
        StartCoroutine(this.m_VideoController.ExecFadeColor(new VideoFader.ScreenFadeParameter(0.2f, VideoFader.DEFAULT_DIM_COLOR, Color.clear), null));

        if (isReload)
        {
            isReload = false;
            MenuContext.Instance.GetMenuController.ReloadStart();
        }
    }
    
    /// <summary>
    /// Does the input restoration that MainMenuTransitonExec skipped while the share buttons were
    /// up. It clears the tint over 0.2 s, applies the VR setting for the no-buttons case, enables
    /// camera collision and handlers, and starts a pending reload.
    /// </summary>
    private void FacebookShareCloseCallback()
    {
        isFacebookButton = false;
        StartCoroutine(m_VideoController.ExecFadeColor(new VideoFader.ScreenFadeParameter(0.2f, VideoFader.DEFAULT_DIM_COLOR, Color.clear), null));
        
        MenuContext.Instance.VideoEndVRSetting(false);

        m_MenuController.GetComponent<MainCameraCollision>().enabled = true;
        m_MenuController.GetComponent<MainCameraCollision>().Setup();
        CategoryManager.Instance.EnalbedHandlers();
        MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
        
        if (isReload)
        {
            isReload = false;
            MenuContext.Instance.GetMenuController.ReloadStart();
        }
    }

    /// <summary>
    /// Starts a pending reload, hides the resume button, and either runs the overlay coroutine,
    /// which sets IsFadeComplete, or sets it directly. It then starts the JSON decode in every
    /// case.
    /// </summary>
    private void FadeCompleteCallback(Func<IEnumerator> coroutine)
    {
        if (isReload)
        {
            isReload = false;
            MenuContext.Instance.GetMenuController.ReloadStart();
        }
        
        this.m_VideoController.lowerUI.HideResumeButton(true);
        if (coroutine != null)
        {
            StartCoroutine(coroutine());
        }
        else
        {
            IsFadeComplete = true;
        }
        StartCoroutine(JSONManager.Instance.m_JsonDecoder.ExecDecode());
    }
    
    /// <summary>
    /// Waits 0.75 s after the fade before showing the QR code, hiding the cardboard button first
    /// with the two-lens type. IsFadeComplete is set only after the QR code is created.
    /// </summary>
    IEnumerator ShowQrCodeCoroutine()
    {
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            GlobalCardboard.Instance.HideButton();
        }
        yield return new WaitForSeconds(0.75f);
        this.m_QRCodeController.CreateQRCode(this.m_VideoController.QRCodeCloseCallback, m_ScenarioData);
        IsFadeComplete = true;
    }
    
    /// <summary>
    /// Same timing as ShowQrCodeCoroutine, for the share buttons; the controller's close callback
    /// is handed on to FacebookManager.
    /// </summary>
    IEnumerator ShowFacebookShareButtonsCoroutine()
    {
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            GlobalCardboard.Instance.HideButton();
        }
        yield return new WaitForSeconds(0.75f);
        FacebookManager.Instance.ShowFacebookShareButtons(m_VideoController.FacebookShareCloseCallback);
        IsFadeComplete = true;
    }

	public void ShowBrowserOpenConfirmDialog(System.Action action, string siteurl)
	{
        this.m_VideoController.ShowBrowerOpenConfirmDialog(action, siteurl);
	}

    /// <summary>
    /// List.Find returns the first item with that item_index, or null when none matches, which
    /// callers treat as going back to the menu. contents must not be null.
    /// </summary>
    private ContentsData SearchContentById(int id)
    {
        return this.contents.Find(content => content.item_index == id);
    }

    public void rewind(System.Action callback)
    {
        this.m_VideoController.OnRewind(callback);
    }

    public void PauseAndPlay(System.Action callback = null)
    {
        this.m_VideoController.PauseAndPlay(callback);
    }

    public void fastForward(System.Action callback)
    {
        this.m_VideoController.OnFastForward(callback);
    }
    

    /// <summary>
    /// Returns 0 before Initialize, so tracking logs a zero position.
    /// </summary>
    public float GetSeekPosition()
    {
        return this.m_VideoController == null ? 0f : this.m_VideoController.GetSeekPosition();
    }

    public bool IsVideoManagerActive
    {
        get
        {
            return this.m_VideoController == null ? false : this.m_VideoController.IsVideoManagerActive;
        }
    }

    /// <summary>
    /// Empty until a controller and its play timer exist; otherwise it is the timer's formatted
    /// play time.
    /// </summary>
    public string GetPlayText {
        get {
            if (this.m_VideoController == null) {
                return string.Empty;
            }
            if (this.m_VideoController.m_PlayTimer == null) {
                return string.Empty;
            }
            return this.m_VideoController.m_PlayTimer.GetFormatPlayTime();
        }
    }
    
    public string GetTitleText {
        get {
            if (this.m_VideoController == null) {
                return string.Empty;
            }
            if (this.m_VideoController.m_PlayTimer == null) {
                return string.Empty;
            }
            return this.m_VideoController.m_PlayTimer.Title;
        }
    }
    
    public int SeekPosition
    {
        get
        {
            return this.m_VideoController == null ? 0 : this.m_VideoController.m_SeekInfo.SeekPosition;
        }
    }

    public void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

    public string SpherePath
    {
        get
        {
            return this.m_VideoController == null ? string.Empty : this.m_VideoController.SpherePath;
        }
    }

    /// <summary>
    /// Download and Streaming each add their matching controller flag; any other mode adds no flag
    /// and removes none.
    /// </summary>
    public void SetPlayStartParam(PlayStartParameter startparam)
    {
        PlayMode = startparam.playmode;
        if (PlayMode == Constants.ContentsPlayMode.Download)
        {
            this.m_VideoController.AddFlags(Constants.MediaUIFlags.Download);
        }
        if (PlayMode == Constants.ContentsPlayMode.Streaming)
        {
            this.m_VideoController.AddFlags(Constants.MediaUIFlags.Streaming);
        }
    }

    private void OnGUI()
    {
    }
}
