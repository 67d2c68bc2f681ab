namespace Constants{
	/// <summary>
	/// Cast from the JSON int scenario_delivery_method. 0, the value kept when the code is outside
	/// the enum, is DownloadAndStreaming; Download and Streaming have the numbers of
	/// ContentsPlayMode.
	/// </summary>
	public enum ScenarioDelivery
	{
		DownloadAndStreaming = 0,
		Download = 1,
		Streaming = 2,
	}
}
