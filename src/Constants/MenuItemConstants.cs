namespace Constants{
	public class MenuItemConstants
	{
		/// <summary>
		/// Where a scenario thumbnail is first made, before SetupElement places it on the ring: X is
		/// the sideways offset, Y the height of a thumbnail, so its centre sits at 0.18 + Y / 2.
		/// </summary>
		public const float DefaultX = 0.0f;	//メニューオブジェクトの初期位置（横）
		public const float DefaultY = 1.0f;	//メニューオブジェクトの高さ
	}
}
