/*
 * Two canvas show kinds; CategoryList is zero and so the default value.
 */
namespace Constants{
	public enum UIButtonCanvasShowType
	{
		CategoryList = 0,
		CommonButtonForResetRotation = 1,
	}
}
