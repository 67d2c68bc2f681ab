namespace Constants{
	/// <summary>
	/// None is the default (0): no sync connection.
	/// </summary>
	public enum ConnectionStatus
	{
		None = 0,
		Client = 1,
		Server = 2,
	}
}
