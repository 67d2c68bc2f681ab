/*
 * Collects slash-separated scene hierarchy paths to UI text objects and the main camera, so the
 * scene must keep these names and nesting for the paths to resolve.
 */
namespace Constants{
	public class GameObjectPaths
	{
		public const string TitleTextPath 		= "Canvas/TitleText";//スマートシンク画面でタイトルを表示するテキストオブジェクトのパス
		public const string PlayTextPath 		= "Canvas/PlayText";//スマートシンク画面でダウンロードした端末数を表示するテキストオブジェクトのパス
		public const string DownloadTextPath 	= "Canvas/DownloadText";//スマートシンク画面でダウンロード済み端末数、未ダウンロード端末数を表示するテキストオブジェクトのパス
		public const string ProgressTextPath	= "Canvas/ProgressText"; //スマートシンク画面でプログレスバーの割合を表示するテキストオブジェクトのパス
		public const string BalloonTextPath 	= "Balloon/Canvas/BalloonText";//シナリオ選択画面で温泉ごとの吹き出しのオブジェクトのパス
		/// <summary>
		/// BalloonTextPath is this path plus /BalloonText, so the two must change together.
		/// </summary>
		public const string BalloonCanvasPath 	= "Balloon/Canvas";//シナリオ選択画面で温泉ごとの吹き出しのオブジェクトのパス
		public const string MainCameraPath		= "MainCamera"; //MainCameraのパス
	}
}
