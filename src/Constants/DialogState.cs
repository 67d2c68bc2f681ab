namespace Constants{
	/// <summary>
	/// Sent between synced devices by name (ToString / Enum.Parse), so names must not change.
	/// </summary>
	public enum DialogState
	{
		None = 0,
		DiskFullError = 1,
		Glasses = 2,
		Sample = 3,
		Delete = 4,
		NoNetworkError = 5,
		FacebookShare = 6,
		Browser = 7,
	}
}
