/*
 * Collision groups; CategoryButton registers its thumbnail as Category and LowerUI its controls as
 * Lower.
 */
namespace Constants{
	public enum CollisionType
	{
		Category = 0,
		ContentButton = 1,
		Lower = 2,
		MainMenu = 3,
		Other = 4,
	}
}
