/*
 * Builds and runs the scenario selection menu: Setup decodes the scenario JSON, prepares
 * categories and hands off to GetContentsCoroutine, which fetches the scenario list, removes
 * unneeded cached files and starts ContentsLoadCoroutine. That coroutine creates up to 20
 * thumbnail objects for the current page, rebuilds the left and right page arrows, plays the
 * layout animation and re-enables clicks. Awake registers ShowContentsWithAnimation as the
 * animation controller's finish callback. Downloads go through a shared queue of dictionaries with
 * "scenario" and "button" keys. StartDownloadContentsRoutine drains that queue one entry at a
 * time, and SetButtonRef re-links the entries to new thumbnails whenever the list is shown again.
 * The remaining methods toggle the visibility, input handlers and colliders of thumbnails, arrows
 * and category objects, and delete cached video files.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UniRx;
using VELDAZA.Dialog;

/// <summary>
/// Awake must run before Setup, because Setup's page load relies on the animation controller and
/// the content downloader that Awake creates.
/// </summary>
public class MenuController : MonoBehaviour {
    
    /// <summary>
    /// シナリオボタンの連想配列
    /// </summary>
    public Dictionary<string, ScenarioArrowButton> ScenarioButtonDictionary;

    /// <summary>
    /// シナリオのリスト(APIから取得したもの)
    /// </summary>
    private List<ScenarioData> scenarioList { get; set; }

    /// <summary>
    /// アニメーション制御クラス
    /// </summary>
    MenuItemsAnimationController animationController;
    
    /// <summary>
    /// ダウンロードのメニューオブジェクト
    /// </summary>
    public List<MenuObject> DownloadMenuObjects;

    /// <summary>
    /// ダウンロードのキュー用のリスト
    /// </summary>
    private List<Dictionary<string, object>> downloadQueue { get; set; }

    /// <summary>
    /// メニューに設置する（シナリオ選択画面）オブジェクト
    /// </summary>
    public List<MenuObject> MenuObjects;

    /// <summary>
    /// メニュー画面で設置するシナリオリンクボタンと矢印を整列するボタンの情報
    /// </summary>
    public GameObject MenuItemsGO;

    /// <summary>
    /// ボタン並びの順番情報
    /// </summary>
    private int[] buttonOrder { set; get; }

    /// <summary>
    /// [SerializeField] 新着コンテンツがある場合の表示位置用オブジェクトトランスフォーム
    /// </summary>
    [SerializeField]
    private Transform NewMenuObjectTransform;
    
    /// <summary>
    /// 新着コンテンツボタンのプレハブ
    /// </summary>
    [SerializeField]
    private GameObject RightArrowPrefab;
    
    /// <summary>
    /// [SerializeField] 前のページ表示ボタンへのプレハブ
    /// </summary>
    [SerializeField]
    private GameObject LeftArrowPrefab;

    /// <summary>
    /// ScenarioImageLoader
    /// </summary>
    [SerializeField]
    private ScenarioImageLoader m_ScenarioImageLoader;
    /// <summary>
    /// Read-only access to the serialized loader, which Awake sets up and whose sprite collections
    /// it empties.
    /// </summary>
    public ScenarioImageLoader GetScenarioLoader => m_ScenarioImageLoader;

    /// <summary>
    /// 新着コンテンツがある場合の新着コンテンツページボタン
    /// </summary>
    GameObject RightButtonGO;

    /// <summary>
    /// 新着コンテンツがある場合のページ操作ボタン
    /// </summary>
    GameObject LeftButtonGO;

    /// <summary>
    /// ダウンロードルーチン判定
    /// </summary>
    bool downloadIsRunning = false;

    /// <summary>
    /// マルチスレッド処理のdisposable
    /// </summary>
    public IDisposable coroutineDisposable;

    /// <summary>
    /// コンテンツ読込のObservable
    /// </summary>
    public IObservable<Unit> contentObservable;

    /// <summary>
    /// Holds the most recent pause state reported by OnApplicationPause; Awake resets it to false.
    /// </summary>
    bool m_PauseStatus = false;

    /// <summary>
    /// Set to true by ReloadStart and by ShowErrorDialog before an offline or sync dialog is shown.
    /// Reload runs Setup only while this is true, and Setup clears it after choosing its retry
    /// branch.
    /// </summary>
    public bool IsRetry { get; private set; }
    /// <summary>
    /// Counts the Setup runs taken on the retry branch; only Awake resets it to zero.
    /// </summary>
    public int RetryCount { get; private set; }

    /// <summary>
    /// Zero-based page of the scenario list; page n shows scenarios n*20 through n*20+19.
    /// GetContents and the category overload of GetContentsCoroutine reset it to 0.
    /// </summary>
    int _pageIndex;

    /// <summary>
    /// メニューオブジェクトを配置する間隔
    /// </summary>
    [SerializeField]
    private float _distance = 2.5f;
    /// <summary>
    /// Passed to every AnimationScenarioController as its rotation angle when a page is built.
    /// </summary>
    float _startAng;
    float _tmpAng;

    /// <summary>
    /// コンテンツダウンローダー
    /// </summary>
    public ContentsDownloader m_contentDownloader;

    /// <summary>
    /// コンテンツロード処理を開始するフラグ（アニメーション完了及びダウンロードボタンの設定が完了）
    /// </summary>
    public bool IsContentLoad
    {
        // True while the ContentsLoad bit is set in m_State; ShowContentsWithAnimation clears that
        // bit when its tween completes.
        get { return (m_State & MenuItemFlag.ContentsLoad) != 0; }
    }

    /// <summary>
    /// アニメーションが完了しているか否か
    /// </summary>
    public bool IsAnimComplete
    {
        // Becomes true when ShowContentsWithAnimation's tween finishes and sets the
        // MenuAnimationComplete bit.
        get { return (m_State & MenuItemFlag.MenuAnimationComplete) != 0; }
    }

    /// <summary>
    /// State情報を持つ
    /// </summary>
    MenuItemFlag m_State;

    /// <summary>
    /// メニュー状態を設定する
    /// </summary>
    [Flags]
    public enum MenuItemFlag
    {
        /// <summary>
        /// コンテンツのロードが完了しているか判定
        /// </summary>
        ContentsLoad = 1,

        /// <summary>
        /// メニューのアニメーションが完了しているか判定
        /// </summary>
        MenuAnimationComplete = 2
    }

    void Awake ()
    {
        m_PauseStatus = false;
        m_State = 0;
        RetryCount = 0;
        // SetUp runs first, and the two assignments after it replace the sprite collections, so
        // both start empty whatever SetUp left in them.
        m_ScenarioImageLoader.SetUp();
        m_ScenarioImageLoader.m_SerialSprites = new Dictionary<string, ScenarioImageLoader.TextureInfo>();
        m_ScenarioImageLoader.m_ContentInfos = new List<ScenarioImageLoader.TextureInfo>();
        animationController = new MenuItemsAnimationController();
        // Each time the animation controller fires its finish callback, the reveal animation
        // starts as a new coroutine on this component.
        animationController.AddFinishCallback( () => StartCoroutine( ShowContentsWithAnimation() ) );
        // The downloader gets this controller and the DownloadContents component on the same
        // GameObject; StartDownloadContentsRoutine hands it every queued entry.
        m_contentDownloader = new ContentsDownloader(this, GetComponent<DownloadContents>());
    }

    void OnApplicationPause( bool pauseStatus )
    {
        m_PauseStatus = pauseStatus;
        // Pause handling stops here unless the user is logged in, a menu context exists in Menu
        // mode, and the first network check found the network reachable.
        if(!SingletonMonoBehaviour<JSONManager>.Instance.IsLogin || MenuContext.Instance == null || MenuContext.Instance.Mode != Constants.MainMode.Menu
            || SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable )
        {
            return;
        }
        
        //メニュー画面の場合はなおす
        if(!pauseStatus)
        {
            // The JSON hash is refreshed only on resume (pauseStatus false), never when the app
            // goes into the background.
            APIConnecter.Instance.JsonHashUpdate();
        }
    }

    
    /// <summary>
    /// The first run sets up the app UUID; a retry waits one second instead. Both paths then decode
    /// the JSON, prepare the settings panel and categories, select the New category kind and load
    /// the contents. Only after the load does Setup replace downloadQueue with an empty list, so
    /// the queue is null during the first load and every earlier entry is dropped when Setup is run
    /// again by Reload or ReSetup.
    /// </summary>
    public IEnumerator Setup ()
    {
        // On a retry the app id is not set up again. A one-second pause with loading shown and a
        // new network check (the decode reads it) precede the decode, and RetryCount grows on
        // each retry.
        if ( IsRetry ) {
            RetryCount++;
            ShowLoading();
            yield return new WaitForSeconds( 1.0f );
            yield return StartCoroutine( APIConnecter.Instance.CheckNetworkStatus( true ) );
        } else {
            // GetContentsSetupCoroutine only calls SetupAppUUID and waits one frame.
            yield return StartCoroutine( GetContentsSetupCoroutine() );
        }

        //Jsonの解析
        IsRetry = false;
        // The decoder is bound to this controller before ExecDecode runs, and Setup waits for the
        // decode to finish before anything below it reads the decoded data.
        SingletonMonoBehaviour<JSONManager>.Instance.SetJsonDecoder(this);
        yield return StartCoroutine(SingletonMonoBehaviour<JSONManager>.Instance.m_JsonDecoder.ExecDecode());

        // Category setup below is skipped for six listed app names, which leaves CategoryManager
        // in whatever state it already had for those apps.
        MenuContext.Instance.SettingMenuGroup.m_SettingMenuPanel.Prepare();

        //カテゴリの取得
        CategoryManager categoryManager = CategoryManager.Instance;
        //特定のアプリはカテゴリーなし
        if (!AppDocument.ContainsAppName(".lorranixvr") &&
            !AppDocument.ContainsAppName(".guruvrdcmdemo") &&
            !AppDocument.ContainsAppName(".guruvrtest") &&
            !AppDocument.ContainsAppName(".guruvradtest") && 
            !AppDocument.ContainsAppName(".guruvrlivedemo") &&
            !AppDocument.ContainsAppName(".dratevikvr"))
        {
            //カテゴリーの設定
            categoryManager.Setup();
        }
        
        //カテゴリーが一つの場合
        if (categoryManager != null && categoryManager.IsOneCategory) {
            // With a single category, that category's id becomes the current one, so the menu
            // opens on it.
            categoryManager.CurrentCategoryId = categoryManager.CategoryList[0].category_id;
        }            

        // The kind is set to New whether or not categories were set up, before the contents are
        // loaded.
        categoryManager.CurrentCategoryKind = Constants.CategoryButtonKind.New;

        // コンテンツの設定
        yield return StartCoroutine( GetContentsCoroutine() );

        // ダウンロードキューは空にしておく
        downloadQueue = new List<Dictionary<string, object>>();
    }

    /// <summary>
    /// レンズの状態によって、メニューオブジェクトの表示を切り替える処理
    /// </summary>
    public void SwitchMenuObjectsHandler ()
    {
        // With one lens, each menu object first switches to single-lens handling and a second pass
        // then cancels any hit on every object. Any other lens type switches each object to
        // two-lens handling and cancels nothing.
        Constants.LensType lensType = MenuContext.Instance.GetLensType;

        if (this.MenuObjects != null && this.MenuObjects.Count > 0) {
            if (lensType == Constants.LensType.One) {
                this.MenuObjects.ForEach(item => {
                    item.SingleLensHandler();
                });

                this.MenuObjects.ForEach(item => {
                    item.HitCancel();
                });
            }
            else {
                this.MenuObjects.ForEach(item => {
                    item.TwoLensHandler();
                });
            }
        }
    }

    /// <summary>
    /// ローディング表端末に表示する
    /// </summary>
    void ShowLoading ()
    {
        MenuContext.Instance.ShowLoadingByMainMenu();
    }

    void Update ()
    {
    }

    /// <summary>
    /// 一時キャッシュフォルダにあるファイル達をVRDataフォルダに移動する
    /// </summary>
    IEnumerator moveCacheToVRData()
    {
        // 移動するファイルの拡張子
        string[] moveFileExtensions = new string[]
        {
            "*.mp4",
            "*.json",
            "*.jpg",
            "*.png",
            "*.jpeg",
            "*.sqlite"
        };

        // Moves cached media and database files into a VRData folder that sits beside the
        // temporary cache folder. For example, the cache file a.mp4 goes to that folder's a.mp4;
        // if a.mp4 already exists there, the cached copy is deleted instead.
        string VRDataPath = Application.temporaryCachePath + "/../VRData/";

        // 一時キャッシュフォルダからVRDataフォルダに移動する
        for (int i = 0; i < moveFileExtensions.Length; i++)
        {
            // Directory.GetFiles with a search pattern matches only files at the top level of the
            // cache folder; subfolders are not scanned.
            string[] filePaths = Directory.GetFiles(
                Application.temporaryCachePath, moveFileExtensions[i]);
            foreach (var srcPath in filePaths)
            {
                moveFileAndDeleteSourceFile(srcPath, VRDataPath + Path.GetFileName(srcPath));
            }
        }

        // Every file is moved synchronously before this single yield, so the coroutine finishes in
        // one frame.
        yield return null;
    }


    /// <summary>
    /// ファイルを移動する
    /// </summary>
    /// <param name="srcPath">移動元のファイル</param>
    /// <param name="destPath">移動後のファイル</param>
    void moveFileAndDeleteSourceFile(string srcPath, string destPath)
    {
        // The file already at the destination always wins: it is never overwritten, and the source
        // is deleted instead. File.Move throws if the VRData folder does not exist.
        if (!File.Exists(destPath))
        {
            // ファイルが存在しない場合はそのまま移動する
            File.Move(srcPath, destPath);
        }
        else
        {
            // ファイルが存在する場合は移動元のファイルを消す
            File.Delete(srcPath);
        }
    }

    /// <summary>
    /// コンテンツ設定
    /// </summary>
    public void GetContents ()
    {
        // The page is reset before loading. The load uses PREV, and PREV keeps page 0 at 0 because
        // the page index is clamped with Mathf.Max(0, index - 1).
        _pageIndex = 0;
        StartCoroutine( GetContentsCoroutine() );
    }
    
    /// <summary>
    /// アプリのUUIDを設定する
    /// </summary>
    IEnumerator GetContentsSetupCoroutine()
    {
        // The coroutine exists only so Setup can yield on the UUID setup like on its other steps;
        // it waits one frame.
        SingletonMonoBehaviour<JSONManager>.Instance.SetupAppUUID();
        yield return null;

    }

    /// <summary>
    /// ScenarioNameでテクスチャを取得する
    /// </summary>
    /// <returns>ScenarioContentsで使用されているテクスチャ</returns>
    /// <param name="scenarioName">Scenario name.</param>
    public MeshRenderer GetScenarioTexture(string scenarioName)
    {
        // Titles are compared exactly, and the first MenuObject with an equal title is used when
        // titles repeat; Find yields null when none matches.
        return MenuObjects.Find(item => item.m_ScenarioData.scenario_title == scenarioName).Thumbnail;            
    }

    /// <summary>
    /// 指定カテゴリのコンテンツ情報を取得している
    /// </summary>
    /// <param name="categoryid">カテゴリID</param>
    /// <param name="kind">カテゴリボタンの種類</param>
    public IEnumerator GetContentsCoroutine (int categoryid, Constants.CategoryButtonKind kind)
    {
        // The page is reset so that the PREV load below shows page 0 of the newly selected list.
        _pageIndex = 0;
        // Downloaded, Paid and category-specific lists are loaded by plain calls; only the New/ALL
        // branch yields, and the switch completes before the list is read.
        switch (kind) {
            case Constants.CategoryButtonKind.DownLoaded:
                SingletonMonoBehaviour<JSONManager>.Instance.LoadDownloadedScenarios();
                break;
            case Constants.CategoryButtonKind.New:
            case Constants.CategoryButtonKind.ALL:
                yield return SingletonMonoBehaviour<JSONManager>.Instance.LoadNewScenarios();
                break;
            case Constants.CategoryButtonKind.Paid:
                SingletonMonoBehaviour<JSONManager>.Instance.LoadPaidScenarios();
                break;
            default:
                SingletonMonoBehaviour<JSONManager>.Instance.LoadScenariosByCategory(categoryid);
                break;
        }

        // The loader fills JSONManager.ScenarioList, and the list is read from there in every
        // case.
        this.scenarioList = SingletonMonoBehaviour<JSONManager>.Instance.ScenarioList;
        // A null list and an empty list are handled the same way.
        if ( scenarioList == null || 0 >= scenarioList.Count ) {
            // An empty list for a kind other than DownLoaded shows the error dialog and clears the
            // no-data text.
            if (kind != Constants.CategoryButtonKind.DownLoaded) {
                Debug.Log( "シナリオがありません！！　エラーダイアログを表示します" );
                MenuContext.Instance.ValidCameraCollision( true );
                DialogManager.Instance.HitType = Constants.HitButtonType.CancelDownloadButton;
                ShowErrorDialog();
                EmptyNoDataMessage();
            } else {
                MenuContext.Instance.ValidCameraCollision(true);
                HideLoading();
                ShowNoDataMessage();
                
                // An empty DownLoaded category shows the no-data message and destroys the current
                // thumbnails; MenuObjects becomes null until the next page load recreates it.
                DisposeMenuObjects();
            }
        } else {
            EmptyNoDataMessage();

            // Unused-file cleanup runs only when nothing is queued for download; a null queue
            // (before Setup finishes) counts as empty.
            if( downloadQueue == null || downloadQueue.Count == 0 ) {
                yield return StartCoroutine( DeleteUnUsedFiles() );
            }

            // With _pageIndex at 0, PREV clamps to page 0 and destroys the previous thumbnails
            // before building new ones.
            yield return StartCoroutine( ContentsLoadCoroutine( Constants.MenuPageType.PREV ) );
        }
    }

    /// <summary>
    /// コンテンツ情報を取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetContentsCoroutine()
    {
        // Loads the scenario list, builds categories unless the app is one of the six excluded
        // names, then either shows the error dialog or starts the page load. It does not reset
        // _pageIndex, so PREV moves back one page: from page 2 it shows page 1, and from page 0 it
        // stays on 0.
        yield return StartCoroutine( SingletonMonoBehaviour<JSONManager>.Instance.SetupLoadScenario() );

        //特定のアプリ以外ならカテゴリー情報を作る
        if (!AppDocument.ContainsAppName(".lorranixvr") &&
            !AppDocument.ContainsAppName(".guruvrdcmdemo") &&
            !AppDocument.ContainsAppName(".guruvrtest") &&
            !AppDocument.ContainsAppName(".guruvradtest") && 
            !AppDocument.ContainsAppName(".guruvrlivedemo")&&
            !AppDocument.ContainsAppName(".dratevikvr"))
        {
            //カテゴリーの作成
            yield return CategoryManager.Instance.PrepareMakeCategory();
        }

        // The list is read only after category creation, which is awaited when it runs.
        this.scenarioList = SingletonMonoBehaviour<JSONManager>.Instance.ScenarioList;

        if ( scenarioList == null || 0 == scenarioList.Count ) {
            Debug.Log("シナリオがありません！！　エラーダイアログを表示します");
            //ローディング物だけ削除
            HideLoading();
            // The camera collision component is enabled directly here, so the reticle works while
            // the error dialog is up.
            this.GetComponent<MainCameraCollision>().enabled = true;
            DialogManager.Instance.HitType = Constants.HitButtonType.CancelDownloadButton;
            ShowErrorDialog();
        } else {
            // 不要なファイルの削除を行う
            if( downloadQueue == null || downloadQueue.Count == 0 ) {
                // Cleanup is awaited before the page load starts, and only while the download
                // queue is null or empty.
                yield return StartCoroutine( DeleteUnUsedFiles() );
            }

            // コンテンツ取、表示ボタンを生成する
            contentObservable = Observable.FromCoroutine(_ => ContentsLoadCoroutine(Constants.MenuPageType.PREV));
            // Observable.FromCoroutine starts the page load only on Subscribe. This coroutine does
            // not wait for it and returns after one frame. RetryReturn disposes the kept
            // subscription to stop that load.
            coroutineDisposable = contentObservable.Subscribe();
        }

        // The method ends one frame later, usually while the page load is still running.
        yield return null;
    }

    /// <summary>
    /// メニュー画面に表示するメニューオブジェクトにタッチできないようにする
    /// </summary>
    public void DisableClickMenus()
    {
        //シナリオリンクボタン（左の矢印ボタン、右のシナリオボタンは除外）左の矢印ボタンがなかった時
        if ( this.ScenarioButtonDictionary != null) {
            // Unlike EnabledClickMenus, this loop does not skip null entries in the arrow
            // dictionary.
            foreach ( var btn in this.ScenarioButtonDictionary.Values ) {
                btn.GetComponent<ObjectHandler>().DisableClickHandler();
            }
        }

        //シナリオボタンへの右向きのボタン
        if (this.MenuObjects != null) {
            // Only clicks on each thumbnail are disabled; hit handlers and colliders stay as they
            // are.
            MenuObjects.ForEach(item => {
                item.Thumbnail.GetComponent<ObjectHandler>().DisableClickHandler();
            });
        }
    }

    /// <summary>
    /// メニュー画面に表示するメニューオブジェクトにタッチできるようにする
    /// </summary>
    public void EnabledClickMenus()
    {
        //シナリオリンクボタン（左の矢印ボタン、右のシナリオボタンは除外）左の矢印ボタンがなかった時
        if ( this.ScenarioButtonDictionary != null ) {
            foreach ( var btn in this.ScenarioButtonDictionary.Values ) {
                // Unity's overloaded == treats a destroyed arrow as null; SetArrowButtons destroys
                // arrows but replaces the dictionary that held them, so this check skips stale
                // entries.
                if ( btn != null ) {
                    btn.GetComponent<ObjectHandler>().EnabledClickHandler();
                }
            }
        }

        //シナリオボタンへの右向きのボタン
        if (this.MenuObjects != null) {
            MenuObjects.ForEach(item => {
                item.Thumbnail.GetComponent<ObjectHandler>().EnabledClickHandler();
            });
        }
    }


    /// <summary>
    /// Disables both click and hit handling on every arrow and thumbnail, which blocks more input
    /// than DisableClickMenus.
    /// </summary>
    public void DisableHandleMenus() {
        //シナリオリンクボタン（左の矢印ボタン、右のシナリオボタンは除外）左の矢印ボタンがなかった時
        if ( this.ScenarioButtonDictionary != null) {
            foreach ( var btn in this.ScenarioButtonDictionary.Values ) {
                btn.GetComponent<ObjectHandler>().DisableClickHandler();
                btn.GetComponent<ObjectHandler>().DisableHitHandler();
            }
        }

        //シナリオボタンへの右向きのボタン
        if (this.MenuObjects != null) {
            MenuObjects.ForEach(item => {
                item.Thumbnail.GetComponent<ObjectHandler>().DisableClickHandler();
                item.Thumbnail.GetComponent<ObjectHandler>().DisableHitHandler();
            });
        }
    }

    /// <summary>
    /// Only thumbnail colliders are turned off; ContentsLoadCoroutine calls this before its
    /// animation, and EnabledHandlerMenus turns them back on.
    /// </summary>
    public void DisabledCollisionMenus() {
        //シナリオボタンへの右向きのボタン
        if (this.MenuObjects != null) {
            MenuObjects.ForEach(item => {
                item.Thumbnail.GetComponent<ObjectHandler>().DisabledCollision();
            });
        }
    }

    /// <summary>
    /// Cancels any active hit on each thumbnail without changing which handlers are enabled.
    /// </summary>
    public void ForceMenuCancel() {
        if (this.MenuObjects != null) {
            MenuObjects.ForEach(item => {
                item.HitCancel();
            });
        }
    }

    /// <summary>
    /// Reverses DisableHandleMenus and DisabledCollisionMenus together: click and hit handlers on
    /// the arrows, and click, hit and collision on each thumbnail that still exists.
    /// </summary>
    public void EnabledHandlerMenus() {
        //シナリオリンクボタン（左の矢印ボタン、右のシナリオボタンは除外）左の矢印ボタンがなかった時
        if ( this.ScenarioButtonDictionary != null) {
            foreach ( var btn in this.ScenarioButtonDictionary.Values ) {
                if ( btn != null ) {
                    btn.GetComponent<ObjectHandler>().EnabledClickHandler();
                    btn.GetComponent<ObjectHandler>().EnabledHitHandler();
                }
            }
        }

        //シナリオボタンへの右向きのボタン
        if (this.MenuObjects != null) {
            MenuObjects.ForEach(item => {
                if ( item.Thumbnail != null ) {
                    item.Thumbnail.GetComponent<ObjectHandler>().EnabledClickHandler();
                    item.Thumbnail.GetComponent<ObjectHandler>().EnabledHitHandler();
                    item.Thumbnail.GetComponent<ObjectHandler>().EnabledCollision();
                }
            });
        }
    }

    /// <summary>
    /// Reloadをスタートする
    /// </summary>
    public void ReloadStart ()
    {
        // IsRetry has to be set first, because Reload does nothing while it is false. The open
        // panel, global UI and dialog are closed before Setup restarts.
        this.IsRetry = true;
        MenuContext.Instance.ForceClosePanel();
        MenuContext.Instance.HiddenGlobalUI();
        MenuContext.Instance.ForceCloseDialog();
        Reload();
    }

    /// <summary>
    /// Reload
    /// </summary>
    public void Reload ()
    {
        // Reload is also handed to the offline dialog, and ShowErrorDialog always sets IsRetry to
        // true before showing that dialog.
        if ( this.IsRetry ) {
            StartCoroutine( this.Setup() );
        }
    }

    /// <summary>
    /// 同期チャンネルとVRControllerの情報を消してSetupからやり直す。
    /// </summary>
    public void ReSetup ()
    {
        // Clearing the saved sync channel means the next failure cannot take ShowErrorDialog's
        // sync-warning branch, because that branch requires a non-empty value.
        PlayerPrefs.SetString("Select_Sync_Channel", string.Empty);
        // VRControllerの情報を削除
        MenuContext.Instance.m_VRController.Clear();
        // IsRetry is left unchanged here; when called from the sync warning dialog it is already
        // true, so Setup takes its retry branch.
        StartCoroutine( this.Setup() );
    }

    /// <summary>
    /// エラーダイアログ表示処理
    /// </summary>
    void ShowErrorDialog()
    {
        // The choice of dialog depends on the network. The first reachability result is used when
        // it reports no network. Otherwise a new check runs: with no network the offline dialog is
        // shown, with a network and a saved sync channel the sync warning is shown, and with a
        // network but no channel no dialog is shown.
        Debug.LogError("ShowErrorDialog");
        bool netWorkisNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;
        if( netWorkisNotReachable ) {
            IsRetry = true;
            this.MainCameraCollitionSetup();
            DialogManager.Instance.ShowOfflineDialog( Reload );
        } else {
            // CheckNetworkStatus pushes a bool into the observer, and true means the network is
            // not reachable.
            Observable.FromCoroutine<bool>(observer => APIConnecter.Instance.CheckNetworkStatus(observer, false))
                .Subscribe(isNotReachable => {
                    if(isNotReachable) {
                        IsRetry = true;
                        this.MainCameraCollitionSetup();
                        DialogManager.Instance.ShowOfflineDialog(Reload);
                    } else if(!string.IsNullOrEmpty(PlayerPrefs.GetString("Select_Sync_Channel", string.Empty))) {
                        // The sync warning's action is ReSetup, which clears the channel before
                        // running Setup again.
                        IsRetry = true;
                        this.MainCameraCollitionSetup();
                        DialogManager.Instance.ShowSyncWarningDialog(ReSetup);
                    }
            });
        }
    }

    void MainCameraCollitionSetup ()
    {
        // Only the two-lens layout hides the category objects and re-enables the camera collision
        // component so a dialog can be aimed at; with one lens this method does nothing.
        if ( MenuContext.Instance.GetLensType == Constants.LensType.Two ) {
            HiddenCategoryObjectsRenewal();
            MainCameraCollision mainCameraCollision = this.GetComponent<MainCameraCollision>();
            mainCameraCollision.enabled = true;
            mainCameraCollision.Setup();
        }
    }

    void ShowNoDataMessage()
    {
        NoDataMessage noDataMessage = MenuContext.Instance.noDataMessage;

        MenuContext.Instance.UIButtonCanvasEnabled( true );

        //コンテキスト情報から状態を見てCardboard用のボタンを表示するかを決める
        if ( MenuContext.Instance.GetLensType == Constants.LensType.Two ) {
            SingletonMonoBehaviour<GlobalCardboard>.Instance.ShowButton();
        }

        // Unlike the error path, the UI button canvas is enabled before the message, so the menu
        // stays usable with an empty downloaded list.
        noDataMessage.SetMessage(Constants.LanguageTextConstants.scenarioNoDataMessageText);
        noDataMessage.ShowMessage();
    }

    void EmptyNoDataMessage() {
        NoDataMessage noDataMessage = MenuContext.Instance.noDataMessage;
        // Only the text is cleared; ShowMessage's visibility is not reversed here.
        noDataMessage.SetMessage( string.Empty );
    }

    /// <summary>
    /// アニメーション付きでコンテンツを表示
    /// </summary>
    public IEnumerator ShowContentsWithAnimation ()
    {
        // Timeline of the reveal: at 0s the menu is moved to y = -0.5 and shown with a fade, at
        // 0.2s the tween starts, and at 0.4s it reaches y = 0 and its completion callback runs.
        // The coroutine itself ends once the tween is started.
        float changePos = -0.5f;
        float animTime = 0.2f;

        MenuContext context = MenuContext.Instance;

        //一時的に、リティクル移動を止める
        MainCameraCollision cameracollision = this.GetComponent<MainCameraCollision>();
        // The reticle stays frozen from here until the tween's completion callback turns the
        // component back on and calls Setup.
        cameracollision.enabled = false;

        // メニューを下に下げる
        MenuItemsGO.transform.localPosition = new Vector3( 0.0f, changePos, 0.0f );
        // HideLoading also calls ThumbnailEnable on each menu object before ShowListObjects makes
        // them visible with a fade.
        this.HideLoading();
        this.ShowListObjects( true );

        animationController.ExecBeforeAction();

        // ExecBeforeAction has already run at the end of the page load; it runs again here after
        // the menu is lowered, before the wait.
        yield return new WaitForSeconds( animTime );

        //メニューを揺り戻しアニメーションを付けて移動させる
        MenuItemsGO.transform.DOLocalMoveY( 0.0f, animTime ).SetEase(Ease.Linear).OnComplete( () => {
            // Everything in this callback runs only once the tween completes, about 0.2s after the
            // coroutine has ended.
            cameracollision.enabled = true;
            cameracollision.Setup();
            context.ToggleProgressCircleDot();
            // One lens enables the UI button canvas; two lenses instead show the Cardboard button
            // and possibly the progress dot.
            if ( MenuContext.Instance.GetLensType == Constants.LensType.One ) {
                context.UIButtonCanvasEnabled( true );
                context.SettingMenuGroup.ToggleButton( true );
            } else {
                // On the sync server the dot is shown locally and through an RPC to clients. A
                // sync client shows nothing itself. With neither sync role the dot is shown
                // locally.
                if(MenuContext.Instance.IsSyncServerValid) {
                    MenuContext.Instance.GetProgressCircle().ShowDot();
                    MenuContext.Instance.m_ObjectSync.CallRpcProgressCircleForMenuShowDot();
                } else if(!MenuContext.Instance.IsSyncClientValid) {
                    MenuContext.Instance.GetProgressCircle().ShowDot();
                }
                context.SettingMenuGroup.ToggleButton( true );
                SingletonMonoBehaviour<GlobalCardboard>.Instance.ShowButton();
            }
            // Both CPU and GPU levels are set to 0 once the menu is idle.
            context.SetCpuLevel( 0 );
            context.SetGpuLevel( 0 );
            //アニメーション終了後に不具合を発生させないようにシナリオオブジェクトのレイヤーを変更する。
            foreach (MenuObject menuObject in MenuObjects) {
                // ContentsLoadCoroutine put every thumbnail on the "InvisibleObject" layer; it
                // moves to "Default" only here, after which Terminate is called on it.
                menuObject.SetThumbnailLayer( "Default" );
                menuObject.Terminate();
            }

            //フラグの設定
            this.m_State &= ~MenuItemFlag.ContentsLoad;
            // ContentsLoad is cleared and MenuAnimationComplete set together, so IsContentLoad
            // reads false and IsAnimComplete true from this point.
            this.m_State |= MenuItemFlag.MenuAnimationComplete;
        } );
    }

    /// <summary>
    /// 指定したシナリオの矢印ボタンを取得する
    /// </summary>
    public ScenarioArrowButton GetArrowButton ( string findButton ) {
        // Keys are the arrow type names, "RIGHT" and "LEFT", added by MakeArrowButton; any other
        // key, or an absent dictionary, yields null.
        if ( this.ScenarioButtonDictionary != null && (this.ScenarioButtonDictionary.Count > 0 && this.ScenarioButtonDictionary.ContainsKey(findButton)) ) {
            return ScenarioButtonDictionary[findButton];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Each current arrow switches its handling to match the lens type.
    /// </summary>
    public void SetArrowButtonHandler() {
        MenuContext context = MenuContext.Instance;
        if ( ScenarioButtonDictionary != null ) {
            foreach ( var scenarioBtn in ScenarioButtonDictionary.Values ) {
                if ( context.GetLensType == Constants.LensType.One ) {
                    scenarioBtn.SingleLensHandler();
                }
                else {
                    scenarioBtn.TwoLensHandler();
                }
            }
        }
    }

    public bool IsScenarioArrowButtonSelected() {
        if (ScenarioButtonDictionary == null) {
            return false;
        }

        // Any returns false for an empty dictionary, and a null dictionary returns false above, so
        // both mean that no arrow is selected.
        return ScenarioButtonDictionary.Values.Any(btn => btn.IsArrowSelected);
    }

    private void DisposeMenuObjects()
    {
        if (MenuObjects != null) {
            MenuObjects.ForEach(item => {
                // Destruction is delayed by 0.1s, so the objects stay in the scene briefly after
                // the list reference is dropped.
                Destroy(item.gameObject, 0.1f);
                item = null;
            });
            // A null list is what the later page load checks for before it creates a fresh one.
            MenuObjects = null;
        }
    }
    
    /// <summary>
    /// リトライボタン押下時
    /// </summary>
    public void RetryReturn () {
       // Stops the page-load subscription kept by GetContentsCoroutine before the retry load
       // starts its own.
       coroutineDisposable.Dispose(); 
       // RetryContentLoad runs through an observable subscription that is not kept, so a later
       // RetryReturn cannot dispose it.
       Observable.FromCoroutine(observer => RetryContentLoad()).Subscribe();
    }

    /// <summary>
    /// リトライを行う前のウェイト
    /// </summary>
    /// <returns></returns>
    public IEnumerator RetryStartWait(IObserver<bool> observer, float waittime) {
        // Emits true once after waittime seconds and then completes; RetryContentLoad waits on
        // that single value.
        yield return new WaitForSeconds(waittime); 
        observer.OnNext(true);
        observer.OnCompleted();
    }

    /// <summary>
    /// リトライコンテンツロード
    /// </summary>
    /// <returns>返却情報は使用しない</returns>
    public IEnumerator RetryContentLoad() {
        // The result variable starts false and is set only by RetryStartWait's emission.
        bool result = false;

        //ローディング出力前にちょっとだけ時間が欲しいので
        Observable.FromCoroutine<bool>(observer => RetryStartWait(observer, 1.0f)).Subscribe( x => result = x );
        
        // The loop waits for RetryStartWait to push true after one second before reloading the
        // page with STAY, which appends, so the interrupted load's thumbnails go first.
        while (result == false)
        {
            yield return null;
        }

        // DisposeMenuObjects sets MenuObjects to null, so the page load below starts with a new
        // empty list.
        DisposeMenuObjects();
        // STAY leaves _pageIndex unchanged and destroys nothing itself, so the same page is
        // rebuilt and the category animation runs before the layout animation.
        Observable.FromCoroutine(_ => ContentsLoadCoroutine(Constants.MenuPageType.STAY)).Subscribe();
    }

    /// <summary>
    /// コンテンツのロード（リング）
    /// </summary>
    /// <returns>返却情報は使用しない</returns>
    public IEnumerator ContentsLoadCoroutine (Constants.MenuPageType pageType, bool isLoadingIndicator = false)
    {
        // ローディングを出力する
        LoadingView.Instance.ShowLoading();
        
        // for文から脱出するのに使う
        bool finishFlag = false;

        //ループ前にシナリオの一覧を取る。
        this.scenarioList = SingletonMonoBehaviour<JSONManager>.Instance.ScenarioList;

        // A null list, left by DisposeMenuObjects, is replaced here with an empty one.
        if( this.MenuObjects == null ) {
            this.MenuObjects = new List<MenuObject>();
        }

        // MenuObjectのリスト（MenuObjects）を再初期化
        //以降のシナリオを表示させるとき
        if( pageType == Constants.MenuPageType.NEXT ) {
            // NEXT and PREV both destroy the current thumbnails (with a 0.1s delay) and empty the
            // list; STAY does neither.
            MenuObjects.ForEach( item => Destroy( item.gameObject, 0.1f ) );
            MenuObjects.Clear();
        } 
        //前のシナリオを表示させるとき
        else if( pageType == Constants.MenuPageType.PREV ) {
            MenuObjects.ForEach( item => Destroy( item.gameObject, 0.1f ) );
            MenuObjects.Clear();
        } 

        // The arrows page by 20 (NEXT and PREV); a new list starts at its first page.
        if( pageType == Constants.MenuPageType.NEXT ) {
            // Example with 45 scenarios: page 0 shows items 0–19, NEXT moves to page 1 with items
            // 20–39, and NEXT again moves to page 2 with items 40–44. PREV on page 0 stays on page
            // 0.
            _pageIndex++;
        } else if( pageType == Constants.MenuPageType.PREV ) {
            _pageIndex = Mathf.Max( 0, _pageIndex - 1 );
        }

        //いくつ表示するか測る
        int objectCount = 0;
        //取得したジェイソンデータを並び替えする。
        foreach ( var scenario in this.scenarioList.Skip( _pageIndex * 20 ) ) {
            // objectCount limits a page to 20 thumbnails and, after the loop, tells how many were
            // actually created.
            if (objectCount >= 20) {
                break;
            }

            // MenuObjectの生成
            Vector3 basePos = new Vector3(Constants.MenuItemConstants.DefaultX, 0.18f + (Constants.MenuItemConstants.DefaultY / 2.0f), 0.0f);
            
            // Every thumbnail is instantiated from the same resource at the same base position
            // computed from the menu constants.
            GameObject go = Instantiate(
                Resources.Load(Constants.ResourceModelPath.ScenarioThumbnail) as GameObject,
                basePos, 
                Quaternion.identity
            );

            // 生成したMenuObjectコンポーネントの参照を取得する
            MenuObject menuObj = go.GetComponent<MenuObject>();         

            // Assigning a new Material copies the resource material, so the colors and textures
            // set below apply to this thumbnail only.
            menuObj.Thumbnail.material  = new Material(Resources.Load(Constants.ResourceMaterialPath.MenuThumbnailMaterial) as Material);
            menuObj.SetThumbnailDefaultTexture();
            // The shader is replaced after the default texture is assigned, and the frame colors
            // and step are set on the new shader.
            menuObj.Thumbnail.material.shader = Shader.Find("Hidden/Vertex Colored");
            menuObj.Thumbnail.material.SetColor( "_BaseColor", Color.white );
            menuObj.Thumbnail.material.SetFloat( "_FrameStep", 6f );
            menuObj.Thumbnail.material.SetColor( "_FrameColor0", Constants.FrameColor.FrameColor0 );
            menuObj.Thumbnail.material.SetColor( "_FrameColor1", Constants.FrameColor.FrameColor1 );
            menuObj.Thumbnail.material.SetColor( "_FrameColor2", Constants.FrameColor.FrameColor2 );
            menuObj.Thumbnail.material.SetColor( "_FrameColor3", Constants.FrameColor.FrameColor3 );
            menuObj.Thumbnail.material.SetColor( "_FrameColor4", Constants.FrameColor.FrameColor4 );

            // The serial count and serial overlay texture are set only for scenarios with more
            // than one item; single-item thumbnails leave those properties unset.
            if(scenario.itemList.Count > 1) {
                menuObj.Thumbnail.material.SetFloat( "_SerialCount", scenario.itemList.Count );
                menuObj.Thumbnail.material.SetTexture("_SerialThumb", Resources.Load<Texture2D>(Constants.ResourceOtherPath.DefaultSerialThumb));
            }

            // コンポーネントの初期設定
            menuObj.Init();

            //IndexOrderを取る
            int scenarioIndex = scenarioList.FindIndex(item => item.scenario_id == scenario.scenario_id);

            // MenuObjectの要素を設定
            menuObj.SetupElement(
                MenuItemsGO,                         // 親オブジェクト
                scenario,                           // シナリオデータ
                NewMenuObjectTransform,             // 並び順の親オブジェクト
                0,
                Constants.SchoolCampus.ScenarioNameFontSize,            // ファイル名の文字の大きさ
                scenarioIndex
            );

            // 表示対象のMneuObjectとして登録
            if( !this.MenuObjects.Contains( menuObj ) ) {
                // Before this, scenarioIndex was passed to SetupElement; it is the scenario's
                // position in the whole list, not in the page (the first item on page 1 gets 20),
                // taking the first match when ids repeat. Registered thumbnails stay on the
                // invisible layer until the reveal animation ends.
                this.MenuObjects.Add( menuObj );
                menuObj.SetThumbnailLayer( "InvisibleObject" );
            } else {
                Debug.LogErrorFormat( "既に登録されているMenuObjectです : {0}", menuObj.m_ScenarioData.scenario_title );
            }


            //このスレッドを次のフレームまで待つ
            yield return 0;

            // The count grows only after the per-frame yield, so one thumbnail is built per frame.
            objectCount++;
        }

        // Right arrow when scenarios remain past this page, left arrow from page 1 onward. With 45
        // scenarios, page 1 gives 20 + 20 = 40 < 45 (right shown) and page 2 gives 40 + 5 = 45
        // (right hidden).
        SetArrowButtons( _pageIndex * 20 + objectCount < scenarioList.Count, _pageIndex > 0 );

        //アニメーションの要素を渡す
        var animationScenarioController = new AnimationScenarioController(
            NewMenuObjectTransform,             // 親オブジェクト
            pageType,                           // ページのタイプ
            _startAng,                          // アニメーションの回転角度
            buttonOrder  
        );
        // A new strategy is built for every load, combining the page type, start angle and button
        // order.
        animationController.SetStrategy( animationScenarioController );

        //アニメーションを発動する前に必要な情報をセットしておく必要のある情報がある場合に処理を記述する。
        animationController.ExecBeforeAction();

        // Thumbnail colliders stay off during the animation; the end of the load re-enables clicks
        // only.
        this.DisabledCollisionMenus();
        
        //１ページを読み込む場合はカテゴリの移動は無い。
        if (pageType != Constants.MenuPageType.PREV) {
            // PREV skips the category animation. NEXT and STAY first run changeCategoryForcePage
            // and wait here until its callback disables camera collision and sets this flag.
            bool isAnimationComplete = false;

            //---カテゴリアニメーション
            CategoryManager.Instance.StartCoroutine(CategoryManager.Instance.changeCategoryForcePage(() => {
                //厳密には完了してから
                MenuContext.Instance.ValidCameraCollision( false );
                isAnimationComplete = true;
            }));

            //アニメーションが完了するまでは経たない
            yield return new WaitUntil(() => isAnimationComplete);
        } 

        // The layout animation starts only after any category animation has finished.
        animationController.ExecAnimation();

        //すべてのアニメーションが完了した時にこちらを実行する
        while( true ) {
            // Completion is polled once per frame until the animation controller reports it.
            if( animationController.GetIsAnimationComplete() ) {
                finishFlag = true;
            }

            if( finishFlag ) {
                // Only NEXT and STAY loads clear the category selection and deactivate the
                // category buttons' canvas renderers.
                if(pageType != Constants.MenuPageType.PREV) {
                    CategoryManager.Instance.ClearCategorySelection();
                    CategoryManager.Instance.CategoryButtons.ForEach(item => item.DeactiveCanvasRenderers());
                }

                // Clicks are re-enabled on arrows and thumbnails, then category menus and camera
                // collision come back on.
                this.EnabledClickMenus();
                CategoryManager.Instance.ActiveCategoryMenus();
                MenuContext.Instance.ValidCameraCollision( true );
                break;
            }
            yield return 0;
        }

        //静的ファイルを削除するのは停止させても実施したいので切り出す
        //一時キャッシュにある必要ないファイル（静止画など thumbnailのファイル達）を削除
        System.IO.FileInfo[] fileInfos = PathUtility.GetTemporaryCachePathAllFilesByExtension(Constants.DefaultValue.unCachedExtension);
        // Files with the uncached extension are removed from the temporary cache after every page
        // load, whether or not downloads are queued.
        PathUtility.DeletFileByFileInfo(fileInfos);

        // ローディングを非表示
        LoadingView.Instance.HideLoading();
        // Loading is hidden before ExecFinishAction, the controller to which Awake attached
        // ShowContentsWithAnimation.
        animationController.ExecFinishAction();

        // A second cleanup runs at the end of the load, again only while nothing is queued.
        if( this.downloadQueue == null || this.downloadQueue.Count == 0 ) {
            yield return StartCoroutine( DeleteUnUsedFiles() );
        }
    }

    /// <summary>
    /// ページ送りの矢印ボタンを作り直す（右は次のページがある時、左は2ページ目以降）
    /// </summary>
    void SetArrowButtons( bool right, bool left )
    {
        // Destroy takes effect at the end of the frame, so the old arrows may still be present
        // while the new ones are created.
        if( RightButtonGO != null ) {
            Destroy( RightButtonGO );
        }
        if( LeftButtonGO != null ) {
            Destroy( LeftButtonGO );
        }
        // A new dictionary means ScenarioButtonDictionary only ever holds the current page's
        // arrows, at most one "RIGHT" and one "LEFT".
        ScenarioButtonDictionary = new Dictionary<string, ScenarioArrowButton>();
        // The right arrow sits 10 degrees to one side of the front and the left arrow -10 degrees
        // to the other; an arrow that is not needed is left null.
        RightButtonGO = right ? MakeArrowButton( RightArrowPrefab, ScenarioArrowButton.ScenarioArrowButtonType.RIGHT, 10f ) : null;
        LeftButtonGO = left ? MakeArrowButton( LeftArrowPrefab, ScenarioArrowButton.ScenarioArrowButtonType.LEFT, -10f ) : null;
    }

    /// <summary>
    /// 矢印ボタンを正面のサムネイルの下、angle度横に置く
    /// </summary>
    GameObject MakeArrowButton( GameObject prefab, ScenarioArrowButton.ScenarioArrowButtonType type, float angle )
    {
        // The arrow is parented to MenuItemsGO, so ShowListObjects also visits it as a child.
        GameObject go = Instantiate( prefab, MenuItemsGO.transform );
        // The world position (0, -0.6, _distance) is rotated about Y by the angle. With _distance
        // 2.5 and 10 degrees this gives about (0.434, -0.6, 2.462), and -10 degrees mirrors x.
        go.transform.position = Quaternion.Euler( 0f, angle, 0f ) * new Vector3( 0f, -0.6f, _distance );
        ScenarioArrowButton button = go.GetComponent<ScenarioArrowButton>();
        button.Type = type;
        // Dictionary.Add throws on a repeated key, but SetArrowButtons creates a fresh dictionary
        // and adds each type at most once.
        ScenarioButtonDictionary.Add( type.ToString(), button );
        return go;
    }

    /// <summary>
    /// メニューオブジェクトとページ操作ボタンを非表示にする
    /// </summary>
    /// <param name="isFade">フェードアウトさせるか</param>
    /// <param name="isSwitch">動画再生フラグを切り替えるか</param>
    public void HiddenObjectsForRenewal( bool isFade, bool isSwitch = true )
    {
        // Arrows are deactivated here and reactivated by ShowListObjects.
        if( RightButtonGO != null && RightButtonGO.activeSelf ) {
            RightButtonGO.SetActive( false );
        }

        if( LeftButtonGO != null && LeftButtonGO.activeSelf ) {
            LeftButtonGO.SetActive( false );
        }

        // With no thumbnail list only the arrows are hidden.
        if( MenuObjects == null ) {
            return;
        }

        // For each thumbnail the video flag is optionally switched, renderers and texts are faded
        // or hidden, and every collider is disabled in both cases.
        foreach( MenuObject menuObject in MenuObjects ) {
            GameObject menuGo = menuObject.gameObject;
            FadeMaterials[] fadeMaterials = menuGo.GetComponentsInChildren<FadeMaterials>();
            Renderer[] renderers = menuGo.GetComponentsInChildren<Renderer>();
            Collider[] colliders = menuGo.GetComponentsInChildren<Collider>();
            Text[] texts = menuGo.GetComponentsInChildren<Text>();

            // ShowListObjects without fade switches the same flag again, so these calls come in
            // pairs.
            if( isSwitch ) {
                menuObject.SwitchPlayVideoFrag();
            }

            if( isFade ) {
                // フェードするものは名前を控えておき、それ以外は即座に非表示にする
                List<string> fadeNames = new List<string>();
                // Fading objects are matched to renderers and texts by GameObject name; anything
                // that shares a name with a fading object is also left enabled for the fade, not
                // hidden.
                foreach( FadeMaterials fade in fadeMaterials ) {
                    fade.FadeOutForType( 0.2f );
                    fadeNames.Add( fade.name );
                }

                foreach( Renderer rend in renderers ) {
                    // Renderers without a fade component switch off at once, while fading ones
                    // stay on for their 0.2s fade-out.
                    if( !fadeNames.Contains( rend.name ) ) {
                        rend.enabled = false;
                    }
                }

                foreach( Text text in texts ) {
                    if( !fadeNames.Contains( text.name ) ) {
                        text.enabled = false;
                    }
                }
            } else {
                // Without fade everything is hidden in the same frame.
                foreach( Renderer rend in renderers ) {
                    rend.enabled = false;
                }

                foreach( Text text in texts ) {
                    text.enabled = false;
                }
            }

            // Colliders are off in both modes, so hidden thumbnails cannot be hit even while they
            // are still fading.
            foreach( Collider col in colliders ) {
                col.enabled = false;
            }
        }
    }

    /// <summary>
    /// メニューオブジェクトとカテゴリを非表示にする
    /// </summary>
    public void HiddenObjects()
    {
        // Hides without fading, switches the video flag, and then hides the category objects.
        HiddenObjectsForRenewal( false, true );
        HiddenCategoryObjectsRenewal();
    }

    /// <summary>
    /// カテゴリのオブジェクトを非表示にする
    /// </summary>
    public void HiddenCategoryObjectsRenewal()
    {
        // The object named "CategoryManager" is looked up by name; only its direct children are
        // walked, and every renderer and collider under each child is disabled.
        foreach( Transform category in GameObject.Find( "CategoryManager" ).transform ) {
            GameObject categoryGo = category.gameObject;
            Renderer[] renderers = categoryGo.GetComponentsInChildren<Renderer>();
            Collider[] colliders = categoryGo.GetComponentsInChildren<Collider>();

            foreach( Renderer rend in renderers ) {
                rend.enabled = false;
            }

            foreach( Collider col in colliders ) {
                col.enabled = false;
            }
        }
    }

    /// <summary>
    /// メニューオブジェクトを表示する（二眼の場合はカテゴリも表示）
    /// </summary>
    public void ShowObjects()
    {
        // Both lens types show the list without fading; only two lenses also show the category
        // objects.
        if( MenuContext.Instance.GetLensType == Constants.LensType.Two ) {
            ShowListObjects( false );
            ShowCategoryObjects();
        } else {
            ShowListObjects( false );
        }
    }

    /// <summary>
    /// メニューオブジェクトの一覧を表示する
    /// </summary>
    /// <param name="fade">フェードインさせるか</param>
    public void ShowListObjects( bool fade )
    {
        // Walks every direct child of MenuItemsGO, including arrow buttons. A child with children
        // is treated as a thumbnail object and has its parts shown by child index and path; a
        // child without children just gets its MeshRenderer enabled.
        if( RightButtonGO != null && !RightButtonGO.activeSelf ) {
            RightButtonGO.SetActive( true );
        }

        if( LeftButtonGO != null && !LeftButtonGO.activeSelf ) {
            LeftButtonGO.SetActive( true );
        }

        // Each child is visited in transform order.
        foreach( Transform orderGo in MenuItemsGO.transform ) {
            MenuObject menuObject = orderGo.transform.GetComponent<MenuObject>();

            // Child 0 is used as the thumbnail and child 1 as the title; the title text is also
            // looked up by the path "Title/Canvas/TitleText".
            if( orderGo.childCount > 0 ) {
                // サムネイル
                Transform thumbnail = orderGo.GetChild( 0 );
                if( thumbnail != null ) {
                    // With fade, the renderer is enabled and then faded in over 0.2s; without
                    // fade, the video flag is switched back before the renderer is enabled.
                    if( fade ) {
                        thumbnail.GetComponent<MeshRenderer>().enabled = true;
                        thumbnail.GetComponent<FadeMaterials>().FadeIn( 0.2f );
                    } else {
                        menuObject.SwitchPlayVideoFrag();
                        thumbnail.GetComponent<MeshRenderer>().enabled = true;
                    }
                    // The box collider is enabled in both modes, undoing HiddenObjectsForRenewal's
                    // collider pass.
                    thumbnail.GetComponent<BoxCollider>().enabled = true;
                }

                // タイトル
                Transform title = orderGo.GetChild( 1 );
                if( title != null ) {
                    title.Find( "Canvas/TitleText" ).GetComponent<Text>().enabled = true;
                    if( fade ) {
                        title.Find( "Canvas/TitleText" ).GetComponent<FadeMaterials>().FadeInUI( 0.2f );
                    }
                }

                // The lookup by path runs in both modes; without fade the text's GameObject is
                // activated instead of faded.
                Text titleText = orderGo.Find( "Title/Canvas/TitleText" ).GetComponent<Text>();
                if( titleText != null ) {
                    if( fade ) {
                        titleText.gameObject.GetComponent<FadeMaterials>().FadeInUI( 0.2f );
                    } else {
                        titleText.gameObject.SetActive( true );
                    }
                }

                // オーバーレイは隠す
                Transform overlay = menuObject.Overlay.transform;
                if( overlay != null ) {
                    // The overlay is always hidden when the list is shown again.
                    overlay.gameObject.GetComponent<MeshRenderer>().enabled = false;
                }

                Transform balloon = menuObject.balloonText.transform;
                if( balloon != null ) {
                    balloon.GetComponent<Text>().enabled = true;
                }

                // ダウンロード中のみ進捗を表示する
                Transform progressParent = menuObject.ProgressParent.transform;
                // Progress sprites are shown only while the object is downloading.
                SpriteRenderer[] progressSprites = progressParent.GetComponentsInChildren<SpriteRenderer>();
                bool isDownLoading = menuObject.IsDownLoading;
                foreach( SpriteRenderer sprite in progressSprites ) {
                    sprite.enabled = isDownLoading;
                }

                Text progressText = progressParent.GetComponentInChildren<Text>();
                if( progressText != null ) {
                    // Outside a download the progress text is emptied and hidden, so an old
                    // percentage does not reappear.
                    if( !isDownLoading ) {
                        progressText.text = string.Empty;
                    }
                    progressText.enabled = isDownLoading;
                }

                // カテゴリのサムネイル
                Transform categoryThumbnail = menuObject.CategoryThumbnail.transform;
                if( categoryThumbnail != null ) {
                    SpriteRenderer categorySprite = categoryThumbnail.gameObject.GetComponent<SpriteRenderer>();
                    if( fade ) {
                        categorySprite.enabled = true;
                        categoryThumbnail.gameObject.GetComponent<FadeMaterials>().FadeIn( 0.2f );
                    } else {
                        // Without fade the sprite color is reset to white, which undoes any
                        // fade-out; the fade path leaves the color to FadeIn.
                        categorySprite.material.color = Color.white;
                        categorySprite.enabled = true;
                    }
                }
            } else {
                // Childless children, such as MenuItemsGO entries without parts, only get their
                // mesh renderer back.
                orderGo.GetComponent<MeshRenderer>().enabled = true;
            }
        }

        // After the objects are shown, queued downloads are re-linked to the thumbnails now
        // present.
        SetButtonRef();
    }

    /// <summary>
    /// カテゴリのオブジェクトを表示する
    /// </summary>
    void ShowCategoryObjects()
    {
        // Partial inverse of HiddenCategoryObjectsRenewal: only child 0's MeshRenderer and child
        // 1's sprite and box collider are turned back on.
        foreach( Transform category in GameObject.Find( "CategoryManager" ).transform ) {
            if( category.childCount > 0 ) {
                Transform first = category.GetChild( 0 );
                if( first != null ) {
                    first.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }

                // Child 1 is read whenever a category has any children.
                Transform second = category.GetChild( 1 );
                if( second != null ) {
                    second.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    second.gameObject.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// 不要ファイルと判定したコンテンツのファイルを削除
    /// </summary>
    /// <returns></returns>
    IEnumerator DeleteUnUsedFiles()
    {
        // Asks the server which cached files still exist and deletes the ones reported missing. It
        // returns at once when the first network check failed, and otherwise waits until the API
        // call either succeeds or fails.
        bool previewmode = MainPlayer.Instance.appData.preview_mode;
        
        APIConnecter connecter = APIConnecter.Instance;

        //ファイル削除の処理はまず、ネットワークに生きていることの確認をしないと
        if(SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable) {
            yield break;
        }
        
        // A code is sent only in preview mode; otherwise the API gets an empty string.
        string code = (!previewmode)? string.Empty : SingletonMonoBehaviour<JSONManager>.Instance.code;

        bool complete = false;

        // Success runs ExistAPIComplete before setting the flag; an error is only logged.
        Observable.FromCoroutine<APIConnecter.ExistAPIResponseParam>(observer => connecter.ExecFileExistAPI(observer, code))
            .Subscribe(result => {
                ExistAPIComplete();
                complete = true;
            }, ex => {
                Debug.LogErrorFormat("ExecFileExistAPI exception : {0}", ex);
                // The flag is set on error too, so the wait below always ends once the API call
                // finishes either way.
                complete = true;
            });

        //WaitWhile(() => コンディション) は 戻り値がTrueの間は待つ。
        yield return new WaitWhile(() => !complete);
    }

    /// <summary>
    /// ファイル存在確認APIの結果をもとに、不要なファイルを削除する。
    /// </summary>
    void ExistAPIComplete()
    {
        //一時キャッシュフォルダに残留したダウンロード途中のファイルを削除する
        FileInfo[] tmpFileInfos = PathUtility.GetTemporaryCachePathAllFilesByExtension(".!wf");
        // Files with the ".!wf" extension are deleted from the temporary cache first, before the
        // response is checked.
        PathUtility.DeletFileByFileInfo( tmpFileInfos );

        //キャッシュにあるもの達
        FileInfo[] cacheFileInfos = PathUtility.GetTemporaryCachePathAllFiles(string.Empty);

        // A cached file is deleted only when the response lists its exact name with exist set to
        // false; names missing from the response are kept. Example: a.mp4 (false) and b.mp4 (true)
        // listed, with a.mp4, b.mp4 and c.jpg cached, deletes only a.mp4.
        List<FileExistData> fileExistList = APIConnecter.Instance.GetFileExistResponse.FileExistList;
        // 100000 is only the builder's starting capacity; the log text can grow past it.
        StringBuilder deletedFiles = new StringBuilder( 100000 );

        //キャッシュにあるもの達に対して
        foreach (FileInfo file in cacheFileInfos) {
            //今あるキャッシュファイル名を取得
            FileExistData fileExistData = fileExistList.Find(e=>e.file_name == file.Name);

            //ファイル名がAPIデータにあって、存在性がfalseだったら
            if (fileExistData != null && !fileExistData.exist) {
                // Each deleted name is collected so that a single log line lists them all.
                deletedFiles.AppendFormat("{0}のファイルを削除します", file.Name).Append("\n");
                File.Delete (file.FullName);
            }
        }
        
        Debug.LogFormat( "削除したファイル\n{0}", deletedFiles.ToString() );
    }

    /// <summary>
    /// True as soon as any item has a non-empty streaming URL; a scenario with an empty item list
    /// is not streaming.
    /// </summary>
    bool IsScenarioStreaming(ScenarioData scenario) {
        foreach ( var content in scenario.itemList ) {
            if ( !string.IsNullOrEmpty( content.content_streaming_video_url ) ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// シナリオダウンロード完了後ボタン状態変更
    /// </summary>
    public void CompleteButtonAction( GameObject button ) {
        
        // Called by the downloader when an entry completes. A null button, meaning the scenario
        // was not on the current page, does nothing.
        MenuObject menuObj = null;

        if( button != null ) {
            menuObj = button.GetComponent<MenuObject>();
            menuObj.CompleteDownload();
        }

        // Children are addressed by index. Only when child 2's renderer is enabled (the thumbnail
        // is visible) are children 4 and 5 shown and the colliders on children 2 and 4 enabled.
        if( button != null && button.transform.GetChild( 2 ).GetComponent<Renderer>().enabled ) {

            //オーバーレイを表示する
            button.transform.GetChild( 4 ).GetComponent<Renderer>().enabled = true;

            button.transform.GetChild( 5 ).GetComponent<Renderer>().enabled = true;

            button.transform.GetChild( 2 ).GetComponent<Collider>().enabled = true;
            button.transform.GetChild( 4 ).GetComponent<Collider>().enabled = true;

        }
    }

    /// <summary>
    /// 子オブジェクトを持つメニューオブジェクトの動画再生フラグを切り替える
    /// </summary>
    public void SwitchingVideoFrag ()
    {
        // Only children that have their own children switch the flag; childless children such as
        // arrows are skipped.
        foreach( Transform orderGo in MenuItemsGO.transform ) {
            MenuObject menuObject = orderGo.transform.GetComponent<MenuObject>();
            if ( orderGo.childCount > 0 ) {
                menuObject.SwitchPlayVideoFrag();
            }
        }
    }

    /// <summary>
    /// 記載したオブジェクトがタッチされていた場合にキャンセルする
    /// </summary>
    public void ForceObjectsCancel ()
    {
        // Both the thumbnail hit and the button hit are cancelled on each menu object.
        if ( this.MenuObjects != null ) {
            foreach ( MenuObject menuObject in this.MenuObjects ) {
                menuObject.HitCancel();
                menuObject.HitBtnCancel();
            }
        }
    }
    
    /// <summary>
    /// ローディング表示を非表示にする
    /// </summary>
    public void HideLoading()
    {
        // Each thumbnail is enabled before the shared loading view is hidden.
        if ( this.MenuObjects != null ) {
            foreach ( var menuObject in this.MenuObjects ) {
                menuObject.ThumbnailEnable();
            }
        }
            
        LoadingView.Instance.HideLoading();
    }

    /// <summary>
    /// For each item, a file named after the last path segment of the download URL's left part is
    /// deleted from the temporary cache. For example, a left part ending in videos/abc.mp4 targets
    /// the cache's abc.mp4; a missing file is only logged.
    /// </summary>
    public void DeleteScenario(ScenarioData scenario)
    {
        Debug.Log("シナリオに紐づいている動画ファイルを削除します");

        foreach ( var content in scenario.itemList )
        {
            DirectoryInfo dir = new DirectoryInfo(Application.temporaryCachePath);

            // The left part is taken before the file name, so only the path decides which cache
            // file is deleted.
            string leftPartUrl = PathUtility.GetLeftPartURL(content.content_download_video_url);

            string path = Path.Combine(dir.ToString(), Path.GetFileName(leftPartUrl));

            if( File.Exists(path) )
            {
                File.Delete( path );
                Debug.Log("動画ファイルを削除しました : " + path);
            }
            else
            {
                Debug.Log("動画ファイルの削除が正常に行われてません Path : " + path );
            }
        }

        // The downloaded list is rebuilt only while that category is selected, so the deleted
        // scenario drops out of it.
        if(CategoryManager.Instance.CurrentCategoryKind == Constants.CategoryButtonKind.DownLoaded) {
            StartCoroutine(ReloadScenario());
        }
    }


    private IEnumerator ReloadScenario() {
        // The button whose kind is DownLoaded is passed to the category change, which reloads that
        // list with its animation.
        CategoryButton selectedCategoryButton = CategoryManager.Instance.CategoryButtons.Find(item => item.Kind == Constants.CategoryButtonKind.DownLoaded);

        yield return StartCoroutine(CategoryManager.Instance.changeCategoryWithAnimation(selectedCategoryButton));
    }

    public void DeleteScenario(GameObject currentScenario)
    {
        Debug.Log("シナリオに紐づいている動画ファイルを削除します");

        // Does the same work as the ScenarioData overload, with the scenario read from the
        // object's ScenarioInfo.
        ScenarioData scenario = currentScenario.GetComponent<ScenarioInfo>().scenario;

        foreach ( var content in scenario.itemList )
        {
            DirectoryInfo dir = new DirectoryInfo(Application.temporaryCachePath);

            string leftPartUrl = PathUtility.GetLeftPartURL(content.content_download_video_url);

            string path = Path.Combine(dir.ToString(), Path.GetFileName(leftPartUrl));

            if( File.Exists(path) )
            {
                File.Delete( path );
                Debug.Log("動画ファイルを削除しました : " + path);
            }
            else
            {
                Debug.Log("動画ファイルの削除が正常に行われてません Path : " + path );
            }
        }

        if(CategoryManager.Instance.CurrentCategoryKind == Constants.CategoryButtonKind.DownLoaded) {
            StartCoroutine(ReloadScenario());
        }
    }


    #region Download

    /// <summary>
    /// コンテンツ一式をダウンロードする
    /// </summary>
    public void DownloadContents( int order ) {

        // ダウンロードするボタンを取得
        MenuObject menu = MenuObjects.Find( item => item.indexOrder == order );
        // The thumbnail is found by its indexOrder, which AddDownloadQueue uses as an index into
        // scenarioList; Find yields null when no thumbnail on the page has that order.
        menu.SetThumbnailFocusCollider();

        // ダウンロードキューに加える
        AddDownloadQueue( order );
    }

    /// <summary>
    /// コンテンツ一式をダウンロードする
    /// </summary>
    public void DownloadContents( string scenario_uuid ) {

        // ダウンロードするボタンを取得
        MenuObject menu = MenuObjects.Find( item => item.m_ScenarioData.scenario_id == scenario_uuid );
        // The thumbnail is found by scenario id, and its indexOrder is then passed to the queue.
        menu.SetThumbnailFocusCollider();

        // ダウンロードキューに加える
        AddDownloadQueue( menu.indexOrder );
    }

    /// <summary>
    /// ダウンロードキューに加える
    /// </summary>
    void AddDownloadQueue( int order ) {
        // go stays null when the scenario has no thumbnail under MenuItemsGO; the entry is still
        // queued with a null button.
        GameObject go = null;        
        Dictionary<string, object> entry = new Dictionary<string, object>();
        // order indexes the full scenario list, so it must be between 0 and Count - 1 or the
        // indexer throws.
        ScenarioData data = scenarioList [order];

        entry.Add( "scenario", data );

        foreach( Transform btn in this.MenuItemsGO.transform ) {
            // The values are typed as object here, so == compares references; only the same
            // ScenarioData instance matches, and the last match wins.
            if( btn.GetComponent<ScenarioInfo>() != null && btn.GetComponent<ScenarioInfo>().scenario == entry ["scenario"] ) {
                go = btn.gameObject;
            } 
        }

        // The button is marked as downloading before the entry is queued.
        this.StartDownload( go );
        
        // 予めボタンのオブジェクトにアクセスできるように、ボタンのオブジェクトを取得し、追加しておく
        entry.Add( "button", go );

        // ダウンロードキューに加える
        this.downloadQueue.Add( entry );

        // キューのダウンロードのルーチンを走らせておく
        StartCoroutine( this.StartDownloadContentsRoutine() );
    }

    /// <summary>
    /// ダウンロードをキャンセルする
    /// </summary>
    void CancelAllDownload() {
        // Iterates from the end because each pass can remove several entries.
        for ( int i = ( this.downloadQueue.Count - 1 ); i >= 0; i-- ) {
            // One call removes every entry with the same button (e.g. several off-screen entries
            // with null), so i may already lie past the end.
            if( i >= this.downloadQueue.Count ) {
                // One CancelDownloadQueue call removes every entry with the same button (several
                // off-screen entries can all be null), so i can already be past the end.
                continue;
            }
            // The button is reset first; then the queue call cancels the web request if this
            // entry's button matches the first entry's, and drops all entries with that button.
            this.CancelDownload( (GameObject)this.downloadQueue[i]["button"] );
            this.CancelDownloadQueue( (GameObject)this.downloadQueue[i]["button"] );
        }

        // Any entry left over is cleared, so the queue is always empty afterwards.
        this.downloadQueue.Clear();
    }

    /// <summary>
    /// ダウンロード処理を行うフラグを振る
    /// </summary>
    void StartDownload( GameObject button ) {
        // A null button (scenario off the current page) is only logged.
        Debug.Log("StartDownload");

        if( button != null ) {
            MenuObject menu = button.GetComponent<MenuObject>();
            menu.StartDownload();

            CollisionManager.Instance.MenuCollision.CancelAll();
        }
    }

    /// <summary>
    /// ダウンロードキャンセル
    /// </summary>
    public void CancelDownload( GameObject button )
    {
        // A queued scenario that is not on the current page has no button to reset
        if( button == null ) {
            // Off-page entries have no button, so there is nothing to reset.
            return;
        }
        //ダウンロード表示をキャンセル
        button.transform.GetComponent<MenuObject>().CancelDownload();
        // The download state and any hit on the thumbnail are both cleared.
        button.GetComponent<MenuObject>().HitCancel();
    }

    /// <summary>
    /// ダウンロードのキューをキャンセルする
    /// </summary>
    public void CancelDownloadQueue( GameObject button )
    {
        // キャンセルするボタンが現在ダウンロードしているものだったらキャンセルする
        Dictionary<string, object> entry = this.downloadQueue.First();
        // The queue must not be empty, because First() throws on an empty list. Only the first
        // entry is the one downloading, so its web request is cancelled when its button matches,
        // including when both are null.
        if( (GameObject)entry["button"] == button ) {
            // Cancelling is done through the downloader's video downloader, which is shared by all
            // entries.
            this.m_contentDownloader.videoDownloader.CancelWebRequest();
        }

        // ダウンロードキューから削除する
        for ( int i = ( this.downloadQueue.Count - 1 ); i >= 0; i-- ) {
            // Iterating backwards keeps the remaining indices valid while removing; every entry
            // with the same button is removed.
            if( (GameObject)this.downloadQueue[i]["button"] == button ) {
                this.downloadQueue.Remove( this.downloadQueue[i] );
            }
        }
    }

    #endregion

    /// <summary>
    /// コンテンツのダウンロードと展開を行う
    /// </summary>
    /// <returns>返却情報は使用しない</returns>
    IEnumerator StartDownloadContentsRoutine()
    {
        // 既に処理が走っている場合はリターン
        if( this.downloadIsRunning )
        { 
            // Only one drain loop runs at a time. A second start returns here, and the running
            // loop picks up entries added later because it checks Count on each pass.
            yield break;
        }

        // 処理フラグを立てて起く
        this.downloadIsRunning = true;

        // ダウンロード待ちのキュー
        while( this.downloadQueue.Count > 0 )
        {
            // Entries are processed in the order they were queued, and each one is awaited before
            // the next starts.
            Dictionary<string, object> entry = this.downloadQueue.First();

            // CancelAllDownload is passed as the cancel action and CompleteButtonAction as the
            // per-entry completion callback.
            yield return StartCoroutine(m_contentDownloader.DownloadContentsRoutine(entry, new DownloadActionInfo(this.CancelAllDownload, null, null),
                 this.CompleteButtonAction));

            // 完了したらキューから削除
            this.downloadQueue.Remove( entry );

        } // end while

        // The flag is cleared only once the queue is empty, so the next AddDownloadQueue starts a
        // new loop.
        this.downloadIsRunning = false;
    } // end StartDownloadContentsRoutine

    /// <summary>
    /// ダウンロードキューの中身に対して再度ダウンロードところに設置しているオブジェクトを検索して
    /// リスト中に登録している情報を更新する
    /// </summary>
    private void SetButtonRef()
    {
        // ダウンロード対象がいなければバイバイ
        if( downloadQueue == null || downloadQueue.Count == 0 ) {
            // With no queue, or an empty one, no button needs to be re-linked.
            return;
        }

        // キューの中身に対して処理を行う
        foreach( Dictionary<string, object> entry in downloadQueue ) {
            // Every link is cleared first, so entries whose scenario is no longer shown end with a
            // null button.
            entry ["button"] = null;

            // シナリオを検索して、ボタンのオブジェクトを取得する
            if( entry.ContainsKey( "scenario" ) ) {
                ScenarioData queuedScenario = entry ["scenario"] as ScenarioData;

                // Candidates are the children of the GameObject named "MenuItems", found by name
                // on each entry.
                foreach( Transform btn in GameObject.Find( "MenuItems" ).transform ) {
                    if( btn.GetComponent<ScenarioInfo>() != null ) {
                        ScenarioData buttonScenario = btn.GetComponent<ScenarioInfo>().scenario;
                        string buttonThumbnailUrl = buttonScenario.scenario_thumbnail_url;
                        string queuedThumbnailUrl = queuedScenario.scenario_thumbnail_url;
                        // Matching uses the thumbnail URL, not the object, because the thumbnails
                        // are rebuilt on each page load; when several share a URL, the last match
                        // is kept.
                        if( buttonThumbnailUrl == queuedThumbnailUrl ) {
                            //シナリオに紐づいたちゃんとした動画登録
                            entry ["button"] = btn.gameObject;
                            // The matched thumbnail is marked as downloading again, so a rebuilt
                            // page shows its progress state.
                            this.StartDownload( (GameObject)entry ["button"] );
                        }
                    }
                }
            }
        } // end foreach downloadQueue
    }
}
