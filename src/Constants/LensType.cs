namespace Constants{
	/// <summary>
	/// Single, One, Solo and SingleLens are one value: the single-lens (no viewer) mode. Single is
	/// 0, the mode MenuContext.GetLensType falls back to. Two is the viewer (VR) mode.
	/// </summary>
	public enum LensType
	{
		Single = 0,
		One = Single,
		Solo = Single,
		SingleLens = Single,
		Two = 1,
		NoneLens = 2,
	}
}
