namespace Constants{
	/// <summary>
	/// Cast from the JSON int scenario_order_status. A missing status is read as 0, Free.
	/// </summary>
	public enum ScenarioOrderStatus
	{
		Free = 0,
		Paid = 1,
		NotPurchased = 2,
	}
}
