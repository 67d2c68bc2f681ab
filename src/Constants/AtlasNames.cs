/*
 * Holds the path string of the sprite atlas for setting icons.
 */
namespace Constants{
	public class AtlasNames
	{
		public const string SettingIconAtlas			= "SpriteAtlas/SettingIconAtlas";
	}
}
