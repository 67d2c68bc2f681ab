namespace Constants{
	/// <summary>
	/// Texture paths under Resources, without the file extension.
	/// </summary>
	public class ResourceOtherPath
	{
		public const string DefaultThumbnail		= "Textures/DefaultThumbnail";		//サムネイル読込前に表示するテクスチャ
		public const string DefaultSerialThumb		= "Textures/DefaultSerialThumb";	//複数動画のシナリオのサムネイルに重ねるテクスチャ
	}
}
