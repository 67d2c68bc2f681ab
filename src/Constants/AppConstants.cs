/*
 * Holds app-wide numbers: a 1136 by 680 base screen, 0.8 fade times, a 60-second network timeout
 * and the progress circle speed.
 */
namespace Constants{
	public class AppConstants
	{
		public const float BASE_WIDHT = 1136;//アプリのベーススクリーン幅
		public const float BASE_HEIGHT = 680;//アプリのベーススクリーン高さ

		public const float FadeOutTime = 0.8f; //フェードアウトにかかる時間
		public const float FadeInTime = 0.8f; //フェードインにかかる時間
		public const float TIMEOUT_SECONDS = 60.0f; //通信タイムアウト時間
		public const float PROGRESS_CIRCLE_SPEED	= 0.012f;
	}
}
