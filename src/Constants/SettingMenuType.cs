namespace Constants{
	/// <summary>
	/// In the setting menu's order.
	/// </summary>
	public enum SettingMenuType
	{
		VERSION = 0,
		PRIVACY_POLICY = 1,
		CLOSE = 2,
	}
}
