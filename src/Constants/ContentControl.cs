namespace Constants{
	/// <summary>
	/// Set from a content's control string ("loop", "next", "stop", "menu"); None for any other.
	/// </summary>
	public enum ContentControl
	{
		None = 0,
		Loop = 1,
		Straight = 2,
		Stop = 3,
		Menu = 4,
	}
}
