using UnityEngine;

namespace VELDAZA.AssetBundle
{
	/// <summary>
	/// デモ用(Gear VR)のコンテンツ準備。処理は PrepareAssetBundle と同じ。
	/// </summary>
	public class PrepareAssetBundleForDemo : PrepareAssetBundle
	{
		public PrepareAssetBundleForDemo(MonoBehaviour owner) : base(owner)
		{
		}
	}
}
