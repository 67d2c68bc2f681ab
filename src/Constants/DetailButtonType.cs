/*
 * Detail button kinds numbered zero to four; Delete is the default value.
 */
namespace Constants{
	public enum DetailButtonType
	{
		Delete = 0,
		Play = 1,
		Streaming = 2,
		Download = 3,
		Close = 4,
	}
}
