/*
 * Three-state play check result; None is zero and so the default.
 */
namespace Constants{
	public enum ContentPlayPossible
	{
		None = 0,
		PlayOK = 1,
		PlayNG = 2,
	}
}
