/*
 * Transition kinds for tracking; None is zero and so the default value.
 */
namespace Constants{
	public enum TransitionTrackingType
	{
		None = 0,
		Menu = 1,
		Back = 2,
		Loop = 3,
		PlayNext = 4,
		ButtonToButton = 5,
	}
}
