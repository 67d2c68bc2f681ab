namespace Constants{
	/// <summary>
	/// Sent between synced devices by name and parsed back, so names must not change.
	/// </summary>
	public enum HitButtonType
	{
		NONE = 0,
		MenuItemDownload = 1,
		DialogButtons = 2,
		GlassesButton = 3,
		CancelDownloadButton = 4,
		DetailButton = 5,
		ForwardButton = 6,
		BackwardButton = 7,
		categoryButton = 8,
		SampleButton = 9,
		SampleButton2 = 10,
		MenuItem = 11,
		SettingMenuButton = 12,
		DeleteButton = 13,
		FacebookShare = 14,
	}
}
