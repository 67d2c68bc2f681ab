/*
 * Loads the 3D menu scene. MenuInitSceneParameter carries the asset bundle URLs and flags. Init
 * picks the parameter: one stored on MainPlayer wins, then a parameter passed as args, else a
 * default. PrepareAsync then loads either a fixed background scene, for the "lanvariavr"
 * application, or the parameter's bundles. After loading it sets up MenuContext and renews the
 * session ID. The debug menu maps labels to method names of this class.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Constants;

/// <summary>
/// The default constructor gives an empty URL, null URL lists and both flags false.
/// </summary>
public class MenuInitSceneParameter
{
    public string AppAssetBundleUrl;
    public bool AssetBundleDownloaded;
    public bool IsNoJson;
    public List<string> CacheAssetBundleUrls;
    public List<string> DownloadAssetBundleUrls;

    public MenuInitSceneParameter()
    {
        AppAssetBundleUrl = string.Empty;
        AssetBundleDownloaded = false;
        CacheAssetBundleUrls = null;
        DownloadAssetBundleUrls = null;
        IsNoJson = false;
    }

    public MenuInitSceneParameter(string _assetBundleUrl, bool _AssetBundleDownloaded, List<string> _cacheAssetUrls, List<string> _downloadAsseturl, bool _IsNoJson)
    {
        AppAssetBundleUrl = _assetBundleUrl;
        AssetBundleDownloaded = _AssetBundleDownloaded;
        CacheAssetBundleUrls = _cacheAssetUrls;
        DownloadAssetBundleUrls = _downloadAsseturl;
        IsNoJson = _IsNoJson;
    }
}

public class ThreeDMenuScene : SceneBase
{
    public enum Mode
    {
        Menu,
        Content
    }

    bool isFirst = false;

    #region ゲームマネージャ類
    /// <summary>
    /// 動画コントローラ.
    /// </summary>
    public VideoManager videoManager;

    /// <summary>
    /// カテゴリコントローラ.
    /// </summary>
    public CategoryManager categoryManager;

    /// <summary>
    /// JSON管理.
    /// </summary>
    public JSONManager jsonManager;
    #endregion

    /// <summary>
    /// メニュー初期化パラメータ.
    /// </summary>
    private MenuInitSceneParameter m_SceneParam;

    public GameObject VRDebugInfoPrefab;

    public GameObject VRDebugInfo;

    public ScenarioDetailController DetailController;

    /// <summary>
    /// Args of any other type, including null, fall through to a default parameter.
    /// </summary>
    public override void Init(object args)
    {
        if (MainPlayer.Instance.MenuInitSceneParameter != null)
        {
            m_SceneParam = MainPlayer.Instance.MenuInitSceneParameter;
        }else  if (args is MenuInitSceneParameter)
        {
            m_SceneParam = args as MenuInitSceneParameter;
        }
        else
        {
            m_SceneParam = new MenuInitSceneParameter();
        }
    }

    public override void Prepare()
    {
        StartCoroutine(PrepareAsync());
    }

    public override void Terminate()
    {
        MenuContext.Instance.m_VRController.Destroy();
    }

    /// <summary>
    /// Needs Init first, because the non-"lanvariavr" branch hands m_SceneParam to the loader and
    /// to MenuContext.
    /// </summary>
    public IEnumerator PrepareAsync()
    {
        bool islanvaria = false;
        if (JSONManager.Instance.APIParameter.applicationIdentifier == "lanvariavr")
        {
            islanvaria = true;
        }

        // This application loads one named background scene instead of the parameter's bundles and
        // sets up MenuContext with no parameter.
        if (islanvaria)
        {

            {
                var assetbundleloader = MenuContext.Instance.m_AssetBundleLoader;

                assetbundleloader.Initialize("Background_LanvaRia");

                // MenuContext setup runs only after the scene-load coroutine finishes.
                yield return StartCoroutine(assetbundleloader.LoadSceneAsync());

                MenuContext.Instance.SetUp(null);
                MenuContext.Instance.BackgroundScenePath = "Background_LanvaRia";
            }
        }
        else
        {
            var assetbundleloader = MenuContext.Instance.m_AssetBundleLoader;

            assetbundleloader.Initialize(m_SceneParam);
            // Setup with the parameter waits until every bundle load in the coroutine completes.
            yield return StartCoroutine(assetbundleloader.LoadAsync());

            MenuContext.Instance.SetUp(m_SceneParam);
        }

        // Any non-empty PREVIEWUPDATE preference counts as preview input.
        bool previewInput = false;
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("PREVIEWUPDATE", string.Empty)))
        {
            previewInput = true;
        }
        MainPlayer.Instance.userData.UpdateSessionID(previewInput);
        // TrackingManager read the session id when the scene awoke; read again, its rows carry a renewed one.
        TrackingManager.Instance.SetupUUID();
    }

    /// <summary>
    /// Each value is a method name, such as VRDebugOpen; Dictionary.Add throws if a label is
    /// repeated.
    /// </summary>
    protected override Dictionary<string, object> GetDebugMenuItems()
    {
        Dictionary<string, object> items = new Dictionary<string, object>();
        items.Add("VR用デバッグログ画面を開く", "VRDebugOpen");
        items.Add("VR用デバッグログ画面を閉じる", "VRDebugClose");
        items.Add("NetworkGUI開く", "NetworkGUIOpen");
        items.Add("NetworkGUI閉じる", "NetworkGUIClose");
        items.Add("VideoGUI開く", "VideoGUIOpen");
        items.Add("VideoGUI閉じる", "VideoGUIClose");
        items.Add("カメラ情報開く", "CameraInfoOpen");
        items.Add("カメラ情報閉じる", "CameraInfoClose");

        return items;
    }

    /// <summary>
    /// Creates at most one overlay; calling again while one exists does nothing.
    /// </summary>
    public void VRDebugOpen()
    {
        if (VRDebugInfo == null)
        {
            GameObject debuInfObj = Instantiate(VRDebugInfoPrefab);
            VRDebugInfo = debuInfObj;

            Canvas canvas = debuInfObj.GetComponent<Canvas>();
            canvas.enabled = true;
        }
    }

    /// <summary>
    /// Clearing the reference lets the next VRDebugOpen create a fresh overlay.
    /// </summary>
    public void VRDebugClose()
    {
        Destroy(VRDebugInfo);
        VRDebugInfo = null;
    }

    /// <summary>
    /// Does nothing when no object named NetworkManager exists; the lookup is done twice.
    /// </summary>
    public void NetworkGUIOpen()
    {
        if (GameObject.Find("NetworkManager"))
        {
            GameObject.Find("NetworkManager").GetComponent<MyNetManager>().ShowGUI();
        }
    }

    public void NetworkGUIClose()
    {
        if (GameObject.Find("NetworkManager"))
        {
            GameObject.Find("NetworkManager").GetComponent<MyNetManager>().HideGUI();
        }
    }

    /// <summary>
    /// Only sets the flag on the shared video controller.
    /// </summary>
    public void VideoGUIOpen()
    {
        VideoManager.Instance.VideoController.IsShowGUI = true;
    }

    public void VideoGUIClose()
    {
        VideoManager.Instance.VideoController.IsShowGUI = false;
    }
}
