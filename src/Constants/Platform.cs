namespace Constants{
	/// <summary>
	/// Sent and compared by name (ToString).
	/// </summary>
	public enum Platform
	{
		Unknown = 0,
		Android = 1,
		GearVR = 2,
	}
}
