namespace Constants{
	public class DefaultValue
	{
		/// <summary>
		/// Thumbnails with this extension are not kept: each menu load removes them from the
		/// temporary cache once they are shown.
		/// </summary>
		public const string unCachedExtension = ".jpg";	//キャッシュに残さない静止画の拡張子
	}
}
