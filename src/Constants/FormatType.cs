namespace Constants{
	/// <summary>
	/// Sent by name (ToString) as the format query value.
	/// </summary>
	public enum FormatType
	{
		json = 0,
	}
}
