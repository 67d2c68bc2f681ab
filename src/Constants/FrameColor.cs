using UnityEngine;

namespace Constants{
	/// <summary>
	/// Colours of the thumbnail frame, set on the thumbnail material as _FrameColor0 to _FrameColor4.
	/// </summary>
	public class FrameColor
	{
		public static readonly Color FrameColor0 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public static readonly Color FrameColor1 = new Color(0.85f, 0.85f, 0.85f, 1.0f);
		public static readonly Color FrameColor2 = new Color(0.7f, 0.7f, 0.7f, 1.0f);
		public static readonly Color FrameColor3 = new Color(0.55f, 0.55f, 0.55f, 1.0f);
		public static readonly Color FrameColor4 = new Color(0.4f, 0.4f, 0.4f, 1.0f);
	}
}
