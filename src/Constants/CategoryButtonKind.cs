/*
 * Category button kinds; CategoryButton stores one through SetCategoryInfo and exposes it as Kind.
 */
namespace Constants{
	public enum CategoryButtonKind
	{
		Default = 0,
		Paid = 1,
		Recommend = 2,
		ALL = 3,
		DownLoaded = 4,
		New = 5,
	}
}
