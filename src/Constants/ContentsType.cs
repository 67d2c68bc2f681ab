/*
 * Two content kinds; VR is zero, so an unset field reads as VR.
 */
namespace Constants{
	public enum ContentsType
	{
		VR = 0,
		TwoD = 1,
	}
}
