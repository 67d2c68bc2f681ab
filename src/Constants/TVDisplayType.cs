/*
 * Two display kinds; BackgroundDisplay is zero and so the default value.
 */
namespace Constants{
	public enum TVDisplayType
	{
		BackgroundDisplay = 0,
		DefaultDisplay = 1,
	}
}
