/*
 * Manages the menu's category buttons and swaps the background when a category is picked. Setup
 * takes MainPlayer's category list, and PrepareMakeCategory hands that list to MakeCategoryButton
 * to build the buttons. changeCategoryWithAnimation fades the menu out and swaps the background.
 * It either reloads a configured background scene or loads the button's asset bundle through
 * LoadAssetBundle. In the asset bundle case it polls State until LoadAssetBundle or OnSceneLoaded
 * sets SceneLoadedComplete. Only then does it record the new category and request its contents.
 */
using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;

using DateTime = System.DateTime;


/// <summary>
/// Awake stores the most recently awakened component in the static field, so Instance is null until
/// some CategoryManager has run Awake.
/// </summary>
public class CategoryManager : MonoBehaviour
{
    [System.Flags]
    public enum CategoryFlags
    {
        /// <summary>
        /// This is the only flag. State starts at 0, so State == 0 means the background scene has
        /// not finished loading.
        /// </summary>
        SceneLoadedComplete = (1 << 0)
    }

    private static CategoryManager instance;

    [SerializeField]
    private CategoryListPanel m_CategoryListPanel = null;

    public List<CategoryData> CategoryList;
    public List<CategoryButton> CategoryButtons;
    public List<CategoryListButton> CategoryListButtons;

    /// <summary>
    /// Setup replaces this with a new empty dictionary on each call.
    /// </summary>
    public Dictionary<string, Sprite> CategorySprites;

    public bool fileNotFound;

    const string CATEGORY_JSON = "_categories.json";

    public string code;
    public JSONManager jsonManager;

    /// <summary> Category準備フラグ </summary>
    public CategoryFlags State;

    /// <summary>
    /// This is assigned only at the end of changeCategoryWithAnimation, just before contents are
    /// requested. GetCategoryData() with no argument looks it up.
    /// </summary>
    public int CurrentCategoryId;
    public Constants.CategoryButtonKind CurrentCategoryKind;

    public static CategoryManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// カテゴリーリストを表示可能か.
    /// </summary>
    public bool IsShowCategoryListPanel
    {
        get
        {
            // When the panel is not assigned, this logs an error and reports false instead of
            // throwing.
            if ( m_CategoryListPanel != null )
            {
                return m_CategoryListPanel.IsShow;
            }

            Debug.LogError("m_CategoryListPanelがnullです!");
            return false;
        }
    }

    /// <summary>
    /// カテゴリーリストを表示中か.
    /// </summary>
    public bool IsOpenCategoryListPanel
    {
        get
        {
            if ( m_CategoryListPanel != null )
            {
                Debug.LogError(m_CategoryListPanel.IsOpen); 
                return m_CategoryListPanel.IsOpen;
            }

            Debug.LogError("m_CategoryListPanelがnullです!");
            return false;
        }
    }

    /// <summary>
    /// カテゴリボタンの表示状態
    /// </summary>
	public bool isShowing
	{
		// Only this class sets it. ShowCategoryButtons and ShowFadeInCategoryButtons set it true,
		// and HideCategoryButtons sets it false.
		private set;
		get;
	}

    /// <summary>
    /// カテゴリーが一つしかない.
    /// </summary>
    public bool IsOneCategory { get; set; }

    void Awake()
    {
        instance = this;
		isShowing = false;
        IsOneCategory = false;
    }

	public void EnalbedHandlers(){
		// The null check makes a call before Setup do nothing.
		if(CategoryButtons!=null){
			CategoryButtons.ForEach(item=>{
				item.EnabledHandler();
			});
		}
	}


	public void DisabledHandlers(){
		if(CategoryButtons!=null){
			CategoryButtons.ForEach(item=>{
				item.DisabledHandler();
			});
		}
	}

    /// <summary>
    /// 冊子ボタン押下時、強制的にカテゴリーリストを表示する.
    /// </summary>
    public void ForceOpenCategoryListPanel()
    {
        if ( m_CategoryListPanel != null )
        {
            m_CategoryListPanel.ShowPanel();
        }
    }

    /// <summary>
    /// Must run before PrepareMakeCategory, which passes CategoryList on. CategoryList refers to
    /// the same List object as MainPlayer's, so removals made by RemoveCategoryList show up here.
    /// </summary>
    public void Setup()
    {
        CategoryList = null;

        Instance.CategoryButtons = new List<CategoryButton>();

        CategoryList = MainPlayer.Instance.CategoryList;

        //カテゴリサムネイル格納用辞書
        CategorySprites = new Dictionary<string, Sprite>();
    }


    public IEnumerator PrepareMakeCategory()
    {
        // Needs MakeCategoryButton on the same GameObject. Without it makecategory is null and the
        // next line throws.
        MakeCategoryButton makecategory = GetComponent<MakeCategoryButton>();

        yield return StartCoroutine(makecategory.LoadCategoryButtonsRoutine(CategoryList));
    }

    //ネットワーク接続が出来ていない為、
    //while分がループして、MAINMENUに遷移しない
    public void RemoveCategoryList()
    {
        var newScenarios = MainPlayer.Instance.New_ScenarioList;

        bool isNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;

        // Pruning happens only when the first network check failed or a sync channel is stored in
        // PlayerPrefs. Otherwise the list is left as is.
        if (isNotReachable||
        	!string.IsNullOrEmpty(PlayerPrefs.GetString("Select_Sync_Channel", string.Empty)))
        {
            if (MainPlayer.Instance.CategoryList == null)
            {
                return;
            }

            // Walks backward so that removing an entry does not shift the entries still to be
            // visited. For [A,B,C], removing C at index 2 leaves index 1 still pointing at B.
            for (int i = MainPlayer.Instance.CategoryList.Count - 1; i >= 0; i--)
            {
                var category = MainPlayer.Instance.CategoryList[i];
                // A category survives only if at least one scenario in New_ScenarioList has its
                // category_id.
                ScenarioData scenario = newScenarios.Find(item => item.category_id == category.category_id);
                if(scenario == null)
                {
                    MainPlayer.Instance.CategoryList.Remove(category);
                }
            }
        }
    }

    //PDFが表示されている時の条件を解除する
    public void ForceCancel()
    {
        foreach (var category in CategoryButtons)
        {
            category.HitCancel();
        }
    }

    #region category button

    /// <summary>
    /// List.Find returns null when no category matches CurrentCategoryId, so callers must handle
    /// null.
    /// </summary>
    public CategoryData GetCategoryData()
    {
        return CategoryList.Find(item=>item.category_id==this.CurrentCategoryId);
    }

    public CategoryData GetCategoryData(int categoryid)
    {
        return CategoryList.Find(item => item.category_id == categoryid);
    }

    public void ShowCategoryButtons()
    {
        CategoryButtons.ForEach(btn =>
        {
            btn.CategoryThumbnailEnable(true);
        });
		isShowing = true;
    }

    public void HideCategoryButtons()
    {
        CategoryButtons.ForEach(btn =>
        {
            btn.CategoryThumbnailEnable(false);
        });
		isShowing = false;
    }

    public bool CategoryButtonsSelected()
    {
        if(CategoryButtons == null)
        {
            return false;
        }

        // True if any button is selected. An empty list gives false.
        return CategoryButtons.Exists(btn =>
        {
            return btn.IsSelected;
        });
    }

	public void ShowFadeInCategoryButtons(){
		// The guard makes repeat calls while the buttons are showing do nothing, so FadeIn does
		// not restart. HideCategoryButtons clears it again.
		if(!isShowing){
			isShowing = true;
			CategoryButtons.ForEach(btn=>{
				btn.FadeIn();
			});
		}
	}

    /// <summary>
    /// Re-reads the list after MainPlayer updates, so CategoryList follows MainPlayer if it built a
    /// new list.
    /// </summary>
    void DecodeForCategory(object DecodeObject)
    {
        MainPlayer.Instance.UpdateParameter(DecodeObject);
		CategoryList = MainPlayer.Instance.CategoryList;
    }

	public void CategoryListButtonDispose(){
		if(CategoryListButtons!=null){
			// Destroys each button's GameObject and then drops the list, so a second call does
			// nothing.
			CategoryListButtons.ForEach(item=>{Object.Destroy(item.gameObject);});
			CategoryListButtons = null;
		}
	}

	protected void ShowLoading()
	{
		MenuContext.Instance.ShowLoadingByMainMenu();
    }

    /// <summary>
    /// Fades the thumbnails, shows loading, disables MainCameraCollision and drops the menu. It
    /// then swaps the background and finally loads the contents for the button's category.
    /// </summary>
    public IEnumerator changeCategoryWithAnimation(CategoryButton categoryButton)
    {
        GameObject fadeSphere = GameObject.Find("BGThumb01");
        GameObject fadeSphere2 = GameObject.Find("BGThumb02");
        FadeMaterials fadeMat = fadeSphere.GetComponent<FadeMaterials>();
        FadeMaterials fadeMat2 = fadeSphere2.GetComponent<FadeMaterials>();

        fadeMat.FadeOut(0.2f);
        fadeMat2.FadeOut(0.2f);

        ShowLoading();

        GameObject.Find("MenuController").GetComponent<MainCameraCollision>().enabled = false;
        GameObject menuItems = GameObject.Find("MenuItems");

        // Lowers the menu items to y -0.5 over 0.2s. Each background path below puts them back at
        // the origin.
        iTween.MoveTo(menuItems, iTween.Hash("y", -0.5F, "time", 0.2F, "easeType", iTween.EaseType.linear));

        //コンテンツ取得時演出
        MenuContext.Instance.GetMenuController.HiddenObjectsForRenewal(true, true);
        MenuContext.Instance.HiddenGlobalUI();
        // The 0.3s wait outlasts the 0.2s fades and move started above.
        yield return new WaitForSeconds(0.3f);

        // A configured background scene path takes priority. That scene is unloaded and the same
        // path appended again, and the button's asset bundle URL is ignored.
        if (!string.IsNullOrEmpty(MenuContext.Instance.BackgroundScenePath))
        {
            //背景切り替え演出
            GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeIn(1f);

            // Each 1s wait matches the 1s FadeSphere fade before it.
            yield return new WaitForSeconds(1f);

            menuItems.transform.position = new Vector3(0f, 0f, 0f);
            yield return SingletonMonoBehaviour<SceneChanger>.Instance.UnloadSceneAsync(MenuContext.Instance.BackgroundScenePath);

            GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeOut(1f);

            yield return new WaitForSeconds(1f);

            SingletonMonoBehaviour<SceneChanger>.Instance.Append(MenuContext.Instance.BackgroundScenePath);
        }
        else
        {
            bool isBackgroundAssetBundle = MenuContext.Instance.IsBackgroundAssetBundle;
            string currentURL = MenuContext.Instance.CurrentAssetBundleURL;
            bool cachedFlag = false;

            if (!string.IsNullOrEmpty(categoryButton.assetBundleUrl))
            {
                cachedFlag = Caching.IsVersionCached(categoryButton.assetBundleUrl, 0);
            }

            // The bundle loads only when the URL differs from the current one. When the URL is
            // unchanged, only the 1s wait and the menu reset run.
            if (currentURL != categoryButton.assetBundleUrl)
            {
                //背景切り替え演出
                //不透明→透明
                GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeIn(1f);

                yield return new WaitForSeconds(1f);

                menuItems.transform.position = new Vector3(0f, 0f, 0f);

                // Clears the bit before starting the load, so a flag left from an earlier change
                // cannot end the wait below at once.
                State &= ~CategoryFlags.SceneLoadedComplete;
                // Started without yield, so this coroutine polls State instead of waiting on the
                // load coroutine.
                StartCoroutine(LoadAssetBundle(categoryButton.assetBundleUrl));
                // Waits until OnSceneLoaded sets SceneLoadedComplete. On a bundle error or when
                // the bundle holds no scene path, LoadAssetBundle sets the flag itself.
                while (State == 0)
                {
                    yield return null;
                }

                // LoadAssetBundle has unloaded the last bundle scene and OnSceneLoaded recorded the
                // new one. Without a scene name the URL is recorded and the name is left empty.
                if (string.IsNullOrEmpty(MenuContext.Instance.CurrentAssetBundleSceneName))
                {
                    MenuContext.Instance.CurrentAssetBundleURL = categoryButton.assetBundleUrl;
                    MenuContext.Instance.CurrentAssetBundleSceneName = string.Empty;
                }

                //背景切り替え演出
                //透明→不透明
                GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeOut(1f);

                yield return new WaitForSeconds(1f);

                // Deselects the button only after the background has faded back.
                categoryButton.UnSelected();
            }
            else
            {
                yield return new WaitForSeconds(1f);

                menuItems.transform.position = new Vector3(0f, 0f, 0f);
                categoryButton.UnSelected();
            }
        }

        // Assigned before GetContentsCoroutine starts, so GetCategoryData() resolves the new
        // category from here on.
        CurrentCategoryId = categoryButton.categoryId;
        CurrentCategoryKind = categoryButton.Kind;

        yield return StartCoroutine(MenuContext.Instance.GetMenuController.GetContentsCoroutine(categoryButton.categoryId, categoryButton.Kind));
    }

    /// <summary>
    /// ページ送り時のカテゴリの演出。カテゴリは切り替えずに、カテゴリボタンの視線を止めて操作できないようにしてから完了を通知する
    /// ActiveCategoryMenusで操作できる状態に戻る
    /// </summary>
    public IEnumerator changeCategoryForcePage(System.Action completeCallback)
    {
        // Cancels any selection and disables the handlers. They stay disabled until
        // ActiveCategoryMenus calls EnalbedHandlers.
        ForceCancel();
        DisabledHandlers();

        // Waits the same 0.3s as changeCategoryWithAnimation before the new page is shown.
        yield return new WaitForSeconds(0.3f);

        // It is invoked directly, so completeCallback must not be null.
        completeCallback();
    }

    /// <summary>
    /// カテゴリボタンの選択状態を解除する
    /// </summary>
    public void ClearCategorySelection()
    {
        CategoryButtons.ForEach(btn =>
        {
            btn.UnSelected();
        });
    }

    /// <summary>
    /// コンテンツ読込の完了後にカテゴリボタンを操作できるようにする（二眼の時は表示もする）
    /// </summary>
    public void ActiveCategoryMenus()
    {
        // In two-lens mode the buttons also fade back in. Otherwise only the handlers are
        // re-enabled.
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            ShowFadeInCategoryButtons();
        }

        EnalbedHandlers();
    }

    #endregion, category button

    #region AssetBundle

    /// <summary>
    /// Subscribes before loading so OnSceneLoadedWrapper receives the sceneLoaded event for the
    /// streamed scene.
    /// </summary>
    public IEnumerator LoadAssetBundle(string assetBundleUrl)
    {
        SceneManager.sceneLoaded += OnSceneLoadedWrapper;

        Debug.Log("アセットバンドルをロードします assetBundleUrl :  " + assetBundleUrl);

        // Version 0 matches the Caching.IsVersionCached check in changeCategoryWithAnimation.
        var container = isotope.AssetBundleManager.Instance.LoadBundleFromCacheOrDownloadAsync(assetBundleUrl, 0);

        // Polls once per frame until the container is ready or has failed.
        while (!container.IsReady)
        {
            yield return 0;
        }

        if(container.IsError)
        {
            Debug.LogError(container.ErrorMsg);
            // Setting the flag on error ends the polling loop in changeCategoryWithAnimation.
            // Without it that coroutine would spin forever.
            this.State |= CategoryFlags.SceneLoadedComplete;
            yield break;
        }

        // Only the first scene path in the bundle is used. A bundle with no scenes gives null.
        string ChangeSceneName = container.AssetBundle.GetAllScenePaths().FirstOrDefault();

        // Finishes unloading the previous bundle scene before the new one is streamed in.
        if (!string.IsNullOrEmpty(MenuContext.Instance.CurrentAssetBundleSceneName))
        {
            yield return StartCoroutine(MenuContext.Instance.m_AssetBundleLoader.UnloadSceneAsync(MenuContext.Instance.CurrentAssetBundleSceneName));
        }

        if(!string.IsNullOrEmpty(ChangeSceneName))
        {
            // The URL is recorded here only when a scene exists. Otherwise
            // changeCategoryWithAnimation records it.
            container.LoadStreamedScene(ChangeSceneName);
            MenuContext.Instance.CurrentAssetBundleURL = assetBundleUrl;
        }
        else
        {
            this.State |= CategoryFlags.SceneLoadedComplete;
        }
    }


    /// <summary>
    /// OnSceneLoaded()を呼び出すためのWrapper.
    /// SceneManager.sceneLoaded += OnSceneLoadedWrapper を呼び出しているのに対し、
    ///  Coroutine は呼び出し側(UnityAssetBundle.LoadScene())でR実行できないため
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="mode"></param>
    public void OnSceneLoadedWrapper(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribes first so the handler runs once per LoadAssetBundle call. The next load
        // subscribes again.
        SceneManager.sceneLoaded -= OnSceneLoadedWrapper;

        // Wrapperでコルーチンを呼び出してやる.
        StartCoroutine(OnSceneLoaded(scene, mode));
    }

    /// <summary>
    /// 別シーン遷移用のデリゲート.
    /// 読み込んだシーンの表示設定を行い、読み込み完了フラグを立てる.
    /// </summary>
    /// <param name="i_loadedScene"></param>
    /// <param name="i_mode"></param>
    /// <returns></returns>
    private IEnumerator OnSceneLoaded(Scene i_loadedScene, LoadSceneMode i_mode)
    {
        // GameObject.Find only finds active objects, so an inactive RenderCamera is left alone.
        if(GameObject.Find("RenderCamera")!=null)
        {
            GameObject.Find("RenderCamera").SetActive(false);
        }

        if(GameObject.Find("menu_bg/geometry"))
        {
            GameObject geometry = GameObject.Find("menu_bg/geometry");

            Transform[] transforms = geometry.GetComponentsInChildren<Transform>();
            // Moves the whole background geometry hierarchy to Ignore Raycast, so raycasts pass
            // through it.
            int layer = LayerMask.NameToLayer("Ignore Raycast");

            foreach (var trans in transforms)
            {
                trans.gameObject.layer = layer;
            }
        }

        if(GameObject.Find("menu_bg/Sphere"))
        {
            // Puts the background sphere at order 100 on the Transition sorting layer.
            GameObject.Find("menu_bg/Sphere").GetComponent<MeshRenderer>().sortingOrder = 100;
            GameObject.Find("menu_bg/Sphere").GetComponent<MeshRenderer>().sortingLayerName = "Transition";
        }

        SingletonMonoBehaviour<TransitionViewer>.Instance.TransitionCamera.enabled = false;

        if(GameObject.Find("TVDisplay"))
        {
            // Removes SphereMirror, destroys the renderer's material and adds ApplyToMesh if it is
            // absent, then hides the renderer.
            GameObject TVDisplay = GameObject.Find("TVDisplay");

            if(TVDisplay.GetComponent<SphereMirror>() != null)
            {
                Destroy(TVDisplay.GetComponent<SphereMirror>());
            }

            if(TVDisplay.GetComponent<MeshRenderer>() != null)
            {
                Destroy(TVDisplay.GetComponent<MeshRenderer>().material);
            }

            if(TVDisplay.GetComponent<ApplyToMesh>() == null)
            {
                TVDisplay.AddComponent<ApplyToMesh>();
            }

            TVDisplay.GetComponent<MeshRenderer>().enabled = false;
        }
        else if(GameObject.Find("DefaultTVDisplay"))
        {
            // When there is no TVDisplay, only the default display's renderer is hidden.
            GameObject.Find("DefaultTVDisplay").GetComponent<MeshRenderer>().enabled = false;
        }
        // The next LoadAssetBundle call unloads the scene by this name before it streams a new
        // one.
        MenuContext.Instance.CurrentAssetBundleSceneName = i_loadedScene.name;

        Debug.LogFormat(
            "OnSceneLoaded() current:{0} loadedScene:{1} mode:{2}",
            SceneManager.GetActiveScene().name, i_loadedScene.name, i_mode
        );

        // This sets the flag for a loaded scene (LoadAssetBundle sets it when none loads).
        // changeCategoryWithAnimation waits for it before the fade back.
        this.State |= CategoryFlags.SceneLoadedComplete;

        yield return null;
    }

    #endregion AssetBundle
}
