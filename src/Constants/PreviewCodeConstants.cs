/*
 * Holds the preview-code markers; SYNC1 and SYNC0 share the SYNC prefix, and CODE_LIMIT 5 equals
 * their length.
 */
namespace Constants{
	public class PreviewCodeConstants
	{
		public const string SYNCON = "SYNC1";//スマートシンク機能をオンにするコメント
		public const string SYNCOFF = "SYNC0";//スマートシンク機能をオフにするコメント

		public const string SYNCKEY = "SYNC";//プレビュー機能でチャンネル情報を受け取ったときの判断するキー
		public const string PREVIEWUPDATE = "PREVIEWUPDATE";//プレビュー機能で温泉のデータダウンロード促しを示すキー

		public const int CODE_LIMIT = 5; //プレビュー機能でチャンネル情報を受け取ったときの文字数判定数
	}
}
