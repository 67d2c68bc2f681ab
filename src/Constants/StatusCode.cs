namespace Constants{
	/// <summary>
	/// HTTP status codes; compared as (int) with the response status.
	/// </summary>
	public enum StatusCode
	{
		OK = 200,
		BAD_REQUEST = 400,
		FORBIDDEN = 403,
		NOT_FOUND = 404,
		INTERNAL_SERVER_ERROR = 500,
	}
}
