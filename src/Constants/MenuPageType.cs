/*
 * Page direction values PREV, STAY and NEXT, numbered zero to two.
 */
namespace Constants{
	public enum MenuPageType
	{
		PREV = 0,
		STAY = 1,
		NEXT = 2,
	}
}
