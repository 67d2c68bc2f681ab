/*
 * Only one member, UrlOpen, which is also the default zero value.
 */
namespace Constants{
	public enum VRButtonKind
	{
		UrlOpen = 0,
	}
}
