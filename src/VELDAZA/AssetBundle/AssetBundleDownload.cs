//--------------------------------------------------------------------
// AssetBundleを取得するクラス
//--------------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using isotope;
using UniRx;

namespace VELDAZA.AssetBundle
{
	/// <summary>
	/// Runs the asset bundle download screen. SetAssetURL stores the app bundle URL, the cached URL
	/// list and the URLs to fetch. Online, loadAssetBundle loads each URL. Offline,
	/// CheckExistAssetBundleFile finds stored bundles and loadAssetBundleForTemporaryCache loads
	/// them. Both load through AssetBundleManager, write a 0–1 fraction to manager.progress, add
	/// each loaded URL to m_CacheUrls and unload it. Update, GoCancelButton and ForceSceneChange
	/// all go through SceneChange, which fades out, hides the canvas and opens "3DMenu" with a
	/// MenuInitSceneParameter. A bundle error ends loading with progress below 1, so the cancel
	/// button is then the only way out.
	/// </summary>
	public class AssetBundleDownload : MonoBehaviour
	{
		public AssetBundleDownloadManager manager;
		/// <summary>
		/// Shared by Update and GoCancelButton so at most one scene change starts.
		/// </summary>
		bool  isSceneChanging;
		string m_AppAssetURL;
        MenuInitSceneParameter m_menuInitParam;
		bool    m_IsNoJson;
		/// <summary>
		/// Download/TempDirectory/以下に作成されているadmin登録用Json
		/// </summary>
		List<string> m_CacheUrls;
		/// <summary>
		/// 今回DLを行う対象 
		/// </summary>
		List<string> m_DownloadUrls;
		/// <summary>
		/// Set by SceneChange and read later by SceneChangeAsync, since the transition callbacks
		/// take no arguments.
		/// </summary>
		bool IsDownloaded=false;

        void Start()
		{
            //メニュー画面再取得時(シナリオ削除時など)に
            //更新ボタンが表示されず止まってしまうので初期化
			isSceneChanging = false;
		}


		/// <summary>
		/// The lists are kept by reference. m_CacheUrls must be non-null before either load
		/// coroutine runs, because both call Contains and Add on it, and the same list goes on to
		/// the menu scene.
		/// </summary>
		public void SetAssetURL( string url ,  List<string> cacheUrl , List<string> downloadUrl , bool nojson ){
			m_AppAssetURL = url;
			m_CacheUrls = cacheUrl;
			m_DownloadUrls = downloadUrl;
			m_IsNoJson = nojson;
		}

		void Update()
		{
			// Reaching 1.0 is the completion signal; both load coroutines set it only after every
			// bundle loads.
			if( 1.0f <= manager.progress ){
				if (!isSceneChanging) {
                    isSceneChanging = true;
                    SceneChange(true);
				}
			}
		}

		/// <summary>
		/// ローカルにダウンロードされているアセットバンドルを確認する
		/// </summary>
		/// <returns>ローカルに保存されている見れる状態のアセットバンドル一覧</returns>
		public IEnumerator CheckExistAssetBundleFile(IObserver<List<AssetDownloadInfo>> observer)
		{
            // Returns through the observer rather than a return value, so it can run as a
            // coroutine under Observable.FromCoroutine.
            List<string> assetBundledownloadUrls = m_DownloadUrls;
            List<AssetDownloadInfo> donwloadedAssetBundleFile = new List<AssetDownloadInfo> ();
            //assetBundleの取得なし
            if (assetBundledownloadUrls == null || assetBundledownloadUrls.Count == 0) {
                // An empty list makes the caller force a scene change with nothing downloaded.
                observer.OnNext(donwloadedAssetBundleFile);
                observer.OnCompleted();
                yield break;
            }

			//ローカルにあるアセット情報の探索
            List<AssetDownloadInfo> localAssetFilePaths = new List<AssetDownloadInfo> ();
			LocalFilePaths paths = new LocalFilePaths ();
			foreach (string url in assetBundledownloadUrls) {
                // The file name from the URL is looked up in DataPath first and in the temporary
                // cache second. A URL is listed once, using the first location found.
                string localFilepath = paths.DataPath + PathUtility.GetSceneFileName (url);
				string localFilepathTempCache = paths.TemporaryCachePath + PathUtility.GetSceneFileName (url);

				//Document直下にあるsceneAssetがないかをチェック
                if (File.Exists(localFilepath)) {
                    if (!localAssetFilePaths.Exists(item => item.downloadUrl == url))
                    {
                        localAssetFilePaths.Add(new AssetDownloadInfo() 
                        {
                            fileName = PathUtility.GetSceneFileName(url),
                            downloadUrl = url,
                            wwwPath = paths.DataWWWPath
                        });
                    }
                }
                else if (File.Exists(localFilepathTempCache) )
                {
                    if (!localAssetFilePaths.Exists(item => item.downloadUrl == url))
                    {
                        localAssetFilePaths.Add(new AssetDownloadInfo()
                        {
                            fileName = PathUtility.GetSceneFileName(url),
                            downloadUrl = url,
                            wwwPath = paths.TemporaryCacheWWWPath
                        });
                    }
                }
            }

            // Second pass: a bundle already in the temporary cache is used as is. Otherwise it is
            // read through WWW from its current location and its bytes are copied into the
            // temporary cache.
            foreach( var info in localAssetFilePaths ){
                var path = info.wwwPath + info.fileName;

				if (File.Exists (paths.TemporaryCachePath + info.fileName)) {
					Debug.LogFormat ("CheckExistAssetBundleFile() : unity3d fileがTemporaryCachePathに存在します path {0}", info.fileName);
					// Points at the temporary cache WWW path, even when the first pass found the
					// file in DataPath.
					donwloadedAssetBundleFile.Add (new AssetDownloadInfo () {
						fileName = info.fileName,
						downloadUrl = info.downloadUrl,
						wwwPath = paths.TemporaryCacheWWWPath
					});
				} else {

                    WWW www = new WWW(path);
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    // A failed read is left out of the result with no log.
                    if (string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogFormat("CheckExistAssetBundleFile() : unity3d fileをTemporaryCachePathに作成します path {0}", path);
						File.WriteAllBytes (paths.TemporaryCachePath + info.fileName, www.bytes);

                        // Keeps the original wwwPath, so this bundle is loaded from where it was
                        // found, not from the new copy.
                        donwloadedAssetBundleFile.Add(new AssetDownloadInfo()
                        {
                            fileName = info.fileName,
                            downloadUrl = info.downloadUrl,
                            wwwPath = info.wwwPath
                        });
                    }
                }
            }

            //この時点でダウンロード必要
            observer.OnNext(donwloadedAssetBundleFile);
			observer.OnCompleted();
		}

		/// <summary>
		/// テンポラリキャッシュにあるアセットを読み込む処理
		/// </summary>
		public IEnumerator loadAssetBundleForTemporaryCache(List<AssetDownloadInfo> localAssetFilePaths)
		{

			Debug.Log( "loadAssetBundleForTemporaryCache" );
			LocalFilePaths paths = new LocalFilePaths ();

			int assetDownloadedCount = 0;
			foreach ( var info in localAssetFilePaths) {
				var path = info.wwwPath + info.fileName;

				Debug.LogFormat( "loadAssetBundleForTemporaryCache asset path {0} " , path );

				AssetBundleContainer container = AssetBundleManager.Instance.LoadBundleFromCacheOrDownloadAsync(path, 0);
				while (!container.IsReady)
				{
					// The current bundle fills its equal share on top of finished ones. For
					// example, with 4 bundles, 2 done and the current one at 0.5: 0.5 × 0.25 + 2/4
					// = 0.625.
					manager.progress = container.Progress * (1.0f / localAssetFilePaths.Count) + ((float)assetDownloadedCount / (float)localAssetFilePaths.Count);
					yield return null;
				}
				if (container.IsError)
				{
					Debug.LogError(container.ErrorMsg);
					// Stops at the first error; progress stays below 1, so Update never triggers a
					// scene change.
					yield break;
				}

				// unloadBundle
				AssetBundleManager.Instance.UnloadBundle(container);

				// Avoids duplicate URLs in the list passed to the menu scene.
				if( !m_CacheUrls.Contains( info.downloadUrl ) ){
					m_CacheUrls.Add(  info.downloadUrl  );
				}
				assetDownloadedCount++;
			}
			// Setting 1.0 lets Update start SceneChange(true) on a later frame.
			manager.progress = 1.0f;
			yield return null;
		}

		/// <summary>
		/// テンポラリキャッシュ以外  プログレスバーの進行具合用
		/// </summary>
		public IEnumerator loadAssetBundle()
		{
			// m_DownloadUrls must be non-null here; unlike CheckExistAssetBundleFile, there is no
			// empty or null check.
			List<string> assetBundledownloadUrls = m_DownloadUrls;
			int assetDownloadedCount = 0;
			foreach (string url in assetBundledownloadUrls)
			{
				AssetBundleContainer container = AssetBundleManager.Instance.LoadBundleFromCacheOrDownloadAsync(url, 0);
				while (!container.IsReady)
				{
					// Same share formula as the temporary cache loader.
					manager.progress = container.Progress * (1.0f / assetBundledownloadUrls.Count) + ((float)assetDownloadedCount / (float)assetBundledownloadUrls.Count);
					yield return 0;
				}
				if (container.IsError)
				{
					Debug.LogError(container.ErrorMsg);
					yield break;
				}

				// キャッシュ対象です

				if( !m_CacheUrls.Contains( url ) ){
					m_CacheUrls.Add( url );
				}

				// unloadBundle
				AssetBundleManager.Instance.UnloadBundle(container);
				assetDownloadedCount++;
			}
			// Completion signal picked up by Update.
			manager.progress = 1.0f;
		}

		public void ForceSceneChange() {
			// Used when nothing usable exists offline; the menu is told nothing was downloaded.
			SceneChange (false);
		}

		private void SceneChange(bool isdownloaded) {
            // ★遷移
            // 遷移を実行するコード
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            FadeTransiton.Args fargs = new FadeTransiton.Args ( Color.black,0.8f,0.8f );
			this.IsDownloaded = isdownloaded;
			// The fade hides this screen's canvas through HideCanvasCoroutine and starts the scene
			// change through SceneChangeStart.
			SingletonMonoBehaviour<TransitionViewer>.Instance.Show ( "FadeTransition" , fargs , HideCanvasCoroutine , SceneChangeStart );
		}

		IEnumerator HideCanvasCoroutine(){
			manager.GetComponent<Canvas> ().enabled = false;
			yield return null;
		}

		private void SceneChangeStart(){
			SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs (null , true );
			StartCoroutine(SceneChangeAsync());
		}

		private IEnumerator SceneChangeAsync(){
			// InitSceneを挟まずに、Menu2.0に直接遷移するように変更
			var menuArgs = new MenuInitSceneParameter(m_AppAssetURL, IsDownloaded, m_CacheUrls, null , m_IsNoJson);

			SingletonMonoBehaviour<SceneChanger>.Instance.Change("3DMenu", menuArgs, "FadeTransition", null);
			yield return null;
		}

		public void GoCancelButton() {
			bool isdownloaded = false;
			// Cancelling after loading has reached 1.0 still reports the bundles as downloaded.
			if (1.0f <= manager.progress ) {
				isdownloaded = true;
			}

			if (!isSceneChanging) {
				isSceneChanging = true;
				SceneChange(isdownloaded);
			}
		}
	}
}
