namespace Constants{
	/// <summary>
	/// OK, SUCCEEDED and Success are one value: the loaders set OK or SUCCEEDED and the callers
	/// test Success.
	/// </summary>
	public enum HttpStatus
	{
		NONE = 0,
		OK = 1,
		SUCCEEDED = OK,
		Success = OK,
		ReachableError = 2,
		TimeOut = 3,
		Error = 4,
	}
}
