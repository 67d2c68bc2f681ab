/*
 * Response type choices; text is zero and so the default value.
 */
namespace Constants{
	public enum HttpResponseType
	{
		text = 0,
		Texture = 1,
		TextureNonReadable = 2,
	}
}
