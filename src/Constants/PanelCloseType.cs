/*
 * Two panel close kinds; FadeClose is zero and so the default value.
 */
namespace Constants{
	public enum PanelCloseType
	{
		FadeClose = 0,
		Default = 1,
	}
}
