namespace Constants{
	/// <summary>
	/// Material paths under Resources, without the file extension.
	/// </summary>
	public class ResourceMaterialPath
	{
		public const string MenuThumbnailMaterial	= "Materials/MenuThumbnailMaterial";	//メニューオブジェクトのサムネイル用マテリアル
	}
}
