/*
 * Holds a seek unit of 1000 per second and the blank video file name.
 */
namespace Constants{
	public class ContentConstants
	{
		public const float SEEK_ONE_SECONDS   = 1000f;     //ファイルをシークさせる単位を秒に変換したもの
		public const string BLANKFILE 	= "Blank.mp4"; //空のファイルの名前
	}
}
