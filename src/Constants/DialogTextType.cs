/*
 * Dialog text kinds; None is zero and so the default for unset fields.
 */
namespace Constants{
	public enum DialogTextType
	{
		None = 0,
		Error = 1,
		Wifi = 2,
		Glasses = 3,
		Scroll = 4,
	}
}
