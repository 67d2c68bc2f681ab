namespace Constants{
	/// <summary>
	/// Sent as an int in the tracking logs' play_mode.
	/// </summary>
	public enum ContentsPlayMode
	{
		None = 0,
		Download = 1,
		Streaming = 2,
	}
}
