/*
 * Scene that starts the asset bundle download step. Init hides two camera layers, hides the
 * loading view and starts a fade transition. It also passes the URL lists from a
 * MenuInitSceneParameter to AssetBundleDownload. OnActive and ObjActive are handed to the
 * transition. ObjActive picks the offline route (check local files, then load from the temporary
 * cache or leave at once) or the online route (download from the URLs).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using VELDAZA.AssetBundle;

public class AssetBundleDownloadScene : SceneBase
{
	public AssetBundleDownload assetBundleDownload;
	private string assetbundleurl;
    public Camera MainCamera;

    public override void Init(System.Object args)
	{
        // Clears bit 8 and then bit 9 of the culling mask, so objects on layers 8 and 9 are not
        // drawn by the main camera.
        MainCamera.cullingMask &= ~(1 << 8);
        MainCamera.cullingMask &= ~(1 << 9);

        // 画面遷移時のLoading非表示
        SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
        FadeTransiton.Args fargs = new FadeTransiton.Args ( Color.black, 0.0f , 0.8f );
		SingletonMonoBehaviour<TransitionViewer> .Instance .Show ( "FadeTransition" , fargs , OnActive ,()=> ObjActive() );
		// Any other argument type leaves AssetBundleDownload without URLs.
		if (args is MenuInitSceneParameter) {
			var menuinitparam = args as MenuInitSceneParameter;

			assetbundleurl = menuinitparam.AppAssetBundleUrl;

			assetBundleDownload.SetAssetURL( assetbundleurl , menuinitparam.CacheAssetBundleUrls , menuinitparam.DownloadAssetBundleUrls ,  menuinitparam.IsNoJson );
		}
	}

	//シーン遷移のFadeが終わっている状態で呼ばれる
	IEnumerator OnActive(){
        yield return null;
        assetBundleDownload.gameObject.SetActive(true);
	}

    public void ObjActive()
    {
        // Offline: only bundles already on the device can be used.
        if (APIConnecter.Instance.NetworkIsNotReachable)
        {
			Observable
				.FromCoroutine<List<AssetDownloadInfo>>(ob => assetBundleDownload.CheckExistAssetBundleFile(ob))
				.Subscribe(result => {
					// A null or empty result means nothing usable is stored locally, so the scene
					// changes at once with the downloaded flag false.
					if (result != null && 0 < result.Count) {
					//ダウンロード済みだからTempCacheを読み込むだけ
					StartCoroutine(assetBundleDownload.loadAssetBundleForTemporaryCache(result));
					} else {
						assetBundleDownload.ForceSceneChange();
					}
				});
        }
        else
        {
            //まだアセットダウンロードもしていないので、URLからダウンロードを行う
            StartCoroutine(assetBundleDownload.loadAssetBundle());
        }
    }
}
