/*
 * Shows the loading view, waits 0.3 s, then opens a black FadeTransition and hands it
 * PrepareAssetAsync, which waits on the asset bundle download check. Initialize starts this at
 * once and DoAnimation does nothing. If skipAnimation is set beforehand, neither the loading view
 * nor the transition appears.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TopAnimationGearVR : MonoBehaviour
{

	public bool skipAnimation = false;

    float ratio;
    float width = 1920f;
    float height = 1080f;

    public void Initialize()
    {
        float aspect = width / height;
        float aspectNow = (float)Screen.width*1f / (float)Screen.height;
        // Unlike TopAnimation there is no portrait swap here, so 1080x1920 gives a ratio of about
        // 0.32.
        ratio = aspectNow/aspect;

		StartCoroutine("Animations");
	}

    public void DoAnimation()
    {
    }

    IEnumerator Animations()
    {
        if (!this.skipAnimation) 
        {
            SingletonMonoBehaviour<LoadingView>.Instance.SetLoadingArgs(null, true);
            SingletonMonoBehaviour<LoadingView>.Instance.ShowLoading();
            yield return new WaitForSeconds(0.3f);

			ExecuterFade();
        }
    }

    public void ExecuterFade() {
        FadeTransiton.Args arg = new FadeTransiton.Args(Color.black, 0.8f, 0f);
        SingletonMonoBehaviour<TransitionViewer>.Instance.Show("FadeTransition", arg, PrepareAssetAsync, null);
    }

    public IEnumerator PrepareAssetAsync() {

		var assetbundle = new VELDAZA.AssetBundle.PrepareAssetBundle(this);

		yield return StartCoroutine(assetbundle.ExistAssetDownload());
    }

	/// <summary>
	/// Demo counterpart of PrepareAssetAsync; it waits on the download check of
	/// PrepareAssetBundleForDemo instead.
	/// </summary>
	public IEnumerator PrepareAssetAsyncForDemo()
	{
		var assetbundle = new VELDAZA.AssetBundle.PrepareAssetBundleForDemo(this);
		yield return StartCoroutine(assetbundle.ExistAssetDownload());
	}
}
