//--------------------------------------------------------------------
// メニュー前のコンテンツ準備を行うクラス
//--------------------------------------------------------------------
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDAZA.AssetBundle
{
	/// <summary>
	/// Checks the network, decodes the catalogue into MainPlayer (the cached one offline), shows the
	/// terms of service when the server's are newer than the ones agreed, then splits the bundle
	/// URLs of the app and its categories into cached and to-download and changes scene:
	/// AssetBundleDownload when something is to be downloaded, else 3DMenu.
	/// </summary>
	public class PrepareAssetBundle
	{
		MonoBehaviour m_Owner;

		/// <param name="owner">コルーチンを実行するMonoBehaviour</param>
		public PrepareAssetBundle(MonoBehaviour owner)
		{
			m_Owner = owner;
		}

		public IEnumerator ExistAssetDownload()
		{
			//ネットワークチェック(JSONManager.FirstnetworkIsNotReachableも設定される)
			yield return m_Owner.StartCoroutine(APIConnecter.Instance.CheckNetworkStatus(true));

			//Jsonの取得と解析
			JSONManager jsonManager = SingletonMonoBehaviour<JSONManager>.Instance;
			jsonManager.SetupAppUUID();
			jsonManager.SetJsonDecoder(m_Owner);
			yield return m_Owner.StartCoroutine(jsonManager.m_JsonDecoder.ExecDecode());

			bool isNoJson = MainPlayer.Instance.appData == null;

			//利用規約 : 同意済みのタイムスタンプより新しい規約がある時だけ表示し、同意を待つ
			TermsOfServicePanel termsPanel = GameObject.Find("TermsOfServicePanel").GetComponent<TermsOfServicePanel>();
			yield return m_Owner.StartCoroutine(termsPanel.DOTermsOfServiceAPI());
			TermsOfServiceData termData = MainPlayer.Instance.termsOfServiceData;
			if (termData != null && termData.HasTimeStampUpdate) {
				bool isAgreed = false;
				termsPanel.ShowPanel(() => isAgreed = true);
				while (!isAgreed) {
					yield return null;
				}
				termsPanel.HidePanel();
			}

			//アセットバンドルの振り分け
			string appAssetUrl = string.Empty;
			List<string> cacheUrls = new List<string>();
			List<string> downloadUrls = new List<string>();
			if (!isNoJson) {
				appAssetUrl = MainPlayer.Instance.appData.asset_bundle_url;
				AddAssetBundleUrl(appAssetUrl, cacheUrls, downloadUrls);
				if (MainPlayer.Instance.CategoryList != null) {
					foreach (CategoryData category in MainPlayer.Instance.CategoryList) {
						AddAssetBundleUrl(category.asset_bundle_url, cacheUrls, downloadUrls);
					}
				}
			}

			var menuArgs = new MenuInitSceneParameter(appAssetUrl, downloadUrls.Count == 0, cacheUrls, downloadUrls, isNoJson);
			if (0 < downloadUrls.Count) {
				SingletonMonoBehaviour<SceneChanger>.Instance.Change("AssetBundleDownload", menuArgs, "FadeTransition", null);
			} else {
				SingletonMonoBehaviour<SceneChanger>.Instance.Change("3DMenu", menuArgs, "FadeTransition", null);
			}
		}

		/// <summary>
		/// Each URL goes once into one list: cached ones into cacheUrls, the rest into downloadUrls.
		/// </summary>
		void AddAssetBundleUrl(string url, List<string> cacheUrls, List<string> downloadUrls)
		{
			if (string.IsNullOrEmpty(url) || cacheUrls.Contains(url) || downloadUrls.Contains(url)) {
				return;
			}

			if (Caching.IsVersionCached(url, 0)) {
				cacheUrls.Add(url);
			} else {
				downloadUrls.Add(url);
			}
		}
	}
}
