/*
 * Loads the menu background, either from the app asset bundle (LoadAsync) or as an additive scene
 * given by path (LoadSceneAsync); the two Initialize overloads set the source for each. Both
 * routes first check for pending tracking data when the network was reachable at startup. They
 * then subscribe OnSceneLoadedWrapper and CategoryManager's handler to sceneLoaded, fade the
 * sphere in, load, and fade it out. When the scene loads, OnSceneLoadedWrapper starts
 * ShowLoadingAsync, and LoadAssetBundle waits on that routine after the streamed scene finishes.
 */
using System.Collections;
using UnityEngine;

namespace VELDAZA.AssetBundle
{
    public class AssetBundleLoader : MonoBehaviour
    {
        public MenuInitSceneParameter m_SceneParam;
        public Material SphereMat;

        private string m_BackgroundScenePath = string.Empty;
        private Coroutine m_SceneLoadedRoutine;

        public void Initialize(MenuInitSceneParameter param)
        {
		   m_SceneParam = param;
        }

        public void Initialize(string scenepath)
        {
            m_BackgroundScenePath = scenepath;
        }

        public IEnumerator LoadAsync()
        {
            // Skips the tracking check when the network was unreachable at first startup.
            if (!SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable)
            {
                // Tracking送信ファイル存在チェック
                yield return StartCoroutine(TrackingManager.Instance.ExistPositionsTracking());
            }

            // The bundle scene is used only when the app URL is in the cached list. For example,
            // an app URL missing from CacheAssetBundleUrls, or a null parameter, goes straight to
            // the loading indicator.
            if (m_SceneParam != null && m_SceneParam.CacheAssetBundleUrls != null && m_SceneParam.CacheAssetBundleUrls.Contains(m_SceneParam.AppAssetBundleUrl))
            {
                // Subscribed before loading so the handlers see the scene that is about to load.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoadedWrapper;
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += CategoryManager.Instance.OnSceneLoadedWrapper;

                // Version 0 matches the version used to load the bundle; a bundle not in the cache
                // returns without fading or loading.
                if (!Caching.IsVersionCached(m_SceneParam.AppAssetBundleUrl,0))
                {
                    yield break;
                }

                GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeIn(Constants.AppConstants.FadeInTime);
                // Gives the sphere fade a second before loading starts.
                yield return new WaitForSeconds(1f);
                yield return StartCoroutine(LoadAssetBundle(m_SceneParam.AppAssetBundleUrl));
                GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeOut(Constants.AppConstants.FadeOutTime);
            }
            else
            {
                yield return StartCoroutine(ShowLoadingAsync());
            }
        }

		public IEnumerator LoadSceneAsync()
		{
			if (!SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable)
			{
				// Tracking送信ファイル存在チェック
				yield return StartCoroutine(TrackingManager.Instance.ExistPositionsTracking());
			}

			// An empty path loads nothing and shows no fade.
			if (!string.IsNullOrEmpty (m_BackgroundScenePath)) {
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoadedWrapper;
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += CategoryManager.Instance.OnSceneLoadedWrapper;

				GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeIn(Constants.AppConstants.FadeInTime);
				yield return new WaitForSeconds(1f);
				yield return StartCoroutine(LoadSceneAppend());
				GameObject.Find("FadeSphere").GetComponent<FadeMaterials>().FadeOut(Constants.AppConstants.FadeOutTime);
			}
		}

		public IEnumerator LoadSceneAppend(){
			if (!string.IsNullOrEmpty (m_BackgroundScenePath)) {
				var scenename = m_BackgroundScenePath;
				// Cuts ".unity" and anything after it: "Assets/Bg/Room.unity" becomes
				// "Assets/Bg/Room", which LoadSceneAsync accepts as a scene path.
				int idx = scenename.IndexOf (".unity");
				if (0 <= idx) {
					scenename = scenename.Substring (0, idx);
				}
				yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (scenename, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			}
		}


		public IEnumerator LoadAssetBundle(string url)
        {
			Debug.Log ("アセットバンドルをロードします assetBundleUrl :  " + url);
			
			isotope.AssetBundleContainer container = isotope.AssetBundleManager.Instance.LoadBundleFromCacheOrDownloadAsync(url, 0);
            while (!container.IsReady)
            {
                yield return 0;
            }

            if (container.IsError)
            {
                Debug.LogError(container.ErrorMsg);
                yield break;
            }

			// The previous bundle scene is unloaded through the loader held by MenuContext before
			// the new one loads.
			if( !string.IsNullOrEmpty(MenuContext.Instance.CurrentAssetBundleSceneName) ){
				yield return StartCoroutine(MenuContext.Instance.m_AssetBundleLoader.UnloadSceneAsync(MenuContext.Instance.CurrentAssetBundleSceneName ) );
			}
            // シーンのプリロード
			var sceneName = container.AssetBundle.GetAllScenePaths()[0];
			if (!string.IsNullOrEmpty( sceneName  ) ){
				var preloadObject = container.LoadStreamedScene(sceneName);
				// The menu is set up after the scene's loading display is up (LoadAsync, then SetUp).
				yield return preloadObject;
				// Filled in by OnSceneLoadedWrapper when sceneLoaded fires; yielding it waits
				// until ShowLoadingAsync has finished.
				yield return m_SceneLoadedRoutine;
			}
        }

		public void OnSceneLoadedWrapper(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			// Removes itself first so it runs only once per subscription.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoadedWrapper;
			m_SceneLoadedRoutine = StartCoroutine(OnSceneLoaded(scene, mode));
		}

		IEnumerator OnSceneLoaded(UnityEngine.SceneManagement.Scene i_loadedScene, UnityEngine.SceneManagement.LoadSceneMode i_mode) 
		{
			yield return StartCoroutine(ShowLoadingAsync());
		}

		public IEnumerator CurrentUnloadSceneAsync(){
			yield return UnloadSceneAsync ( MenuContext.Instance.CurrentAssetBundleSceneName );
		}

		public IEnumerator UnloadSceneAsync(string sceneName)
		{
			// An empty name unloads nothing.
			if (!string.IsNullOrEmpty (sceneName) ) {
				yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync (sceneName);
			}
		}

        //検索中くるくる再生
        IEnumerator ShowLoadingAsync()
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            // Waits frame by frame until the loading view reports it is closed before changing the
            // scene's objects.
            while (false == SingletonMonoBehaviour<LoadingView>.Instance.IsClose())
            {
                yield return null;
            }

			//sphereのsortingOrderを下げて最背面に描画する
			if( GameObject.Find("menu_bg/Sphere") ){
				
			// Order -100 on the first sorting layer pushes the background sphere behind other
			// renderers.
			GameObject.Find("menu_bg/Sphere").GetComponent<MeshRenderer>().sortingOrder = -100;
			GameObject.Find("menu_bg/Sphere").GetComponent<MeshRenderer>().sortingLayerName = SortingLayer.layers[0].name;
			}

            if (GameObject.Find("RenderCamera"))
            {
                GameObject.Find("RenderCamera").SetActive(false);
            }
           // The transition camera is turned off so the menu scene is drawn by its own cameras.
           SingletonMonoBehaviour<TransitionViewer>.Instance
                .TransitionCamera.enabled = false;
            var progress = GameObject.Find("MenuController").GetComponent<ProgressCircleforMenu>();

            // The indicator uses the menu progress circle's HideDot and the loading view's
            // LoadingVisible.
            var args = new LoadingIndicator.Args(progress.HideDot ,
                                                   null,null,
                                                   SingletonMonoBehaviour<LoadingView>.Instance.LoadingVisible,
                                                   null,
                                                    LoadingIndicator.HideType.Default);

            // ローディングを消さないように引数を繋げる
            SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs(args, true);
            SingletonMonoBehaviour<LoadingView>.Instance.ShowLoading();
        }
    }
}
