namespace VELDAZA.AssetBundle
{
	/// <summary>
	/// 端末に保存されているアセットバンドルの情報。WWWで読む時は wwwPath + fileName
	/// </summary>
	public class AssetDownloadInfo
	{
		public string fileName;
		public string downloadUrl;
		public string wwwPath;
	}
}
