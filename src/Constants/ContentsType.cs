namespace Constants{
	/// <summary>
	/// VR must stay 0: VideoManager tests (int)m_ContentsType == 0 for VR.
	/// </summary>
	public enum ContentsType
	{
		VR = 0,
		TwoD = 1,
	}
}
