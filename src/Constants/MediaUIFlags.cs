namespace Constants{
	/// <summary>
	/// Bit flags, combined with | and tested with &amp;.
	/// </summary>
	[System.Flags]
	public enum MediaUIFlags
	{
		None = 0,
		SetupPlayer = 1 << 0,
		BackButtonTap = 1 << 1,
		MenuTransition = 1 << 2,
		UpdateTrigger = 1 << 3,
		FocusArea = 1 << 4,
		Download = 1 << 5,
		DialogOpen = 1 << 6,
		ScreenSaver = 1 << 7,
		BrowserOpen = 1 << 8,
		UnloadScene = 1 << 9,
		Streaming = 1 << 10,
	}
}
