namespace Constants{
	/// <summary>
	/// Sent by name (ToString) as the request method.
	/// </summary>
	public enum HttpMethod
	{
		GET = 0,
		POST = 1,
	}
}
