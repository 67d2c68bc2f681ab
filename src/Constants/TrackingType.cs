namespace Constants{
	/// <summary>
	/// Sent lower-cased by name (ToString().ToLower()) as tracked_type.
	/// </summary>
	public enum TrackingType
	{
		Videoview = 0,
		Event = 1,
	}
}
