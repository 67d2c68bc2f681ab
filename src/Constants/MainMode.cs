/*
 * Menu or Contents; LowerUI.SetUp switches its buttons and focus plane on this.
 */
namespace Constants{
	public enum MainMode
	{
		Menu = 0,
		Contents = 1,
	}
}
