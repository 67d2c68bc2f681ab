/*
 * Trigger kinds for ObjectHandler.SetUp: Thumbnail for category buttons, Button for LowerUI
 * controls.
 */
namespace Constants{
	public enum TriggerCategory
	{
		Thumbnail = 0,
		Button = 1,
		Plane = 2,
		Text = 3,
	}
}
