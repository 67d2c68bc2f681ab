namespace Constants{
	/// <summary>
	/// The viewer the VR controller drives: CardboardController or GearController.
	/// </summary>
	public enum VRType
	{
		Cardboard = 0,
		GearVR = 1,
	}
}
