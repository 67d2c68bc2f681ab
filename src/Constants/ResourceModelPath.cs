namespace Constants{
	/// <summary>
	/// Prefab paths under Resources, without the file extension.
	/// </summary>
	public class ResourceModelPath
	{
		public const string ScenarioThumbnail	= "Prefabs/ScenarioThumbnail";	//シナリオのメニューオブジェクト
	}
}
