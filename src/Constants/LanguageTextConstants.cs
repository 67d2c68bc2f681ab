/*
 * Provides user-facing strings for dialogs, login, logout, QR code and settings screens in
 * Japanese or English. Each field picks its text during type initialization, before any field is
 * first read, by checking whether Application.systemLanguage is Japanese; any other system
 * language gets the English text. The choice then stays fixed for the life of the process, so a
 * change of device language shows only after a restart.
 */
using UnityEngine;

namespace Constants{
	/// <summary>
	/// All members are static readonly rather than const because their values come from a runtime
	/// call, which a const initializer cannot contain.
	/// </summary>
	public class LanguageTextConstants
	{
		public static readonly string diskFullErrorText					= Application.systemLanguage == SystemLanguage.Japanese ? "コンテンツのダウンロードに必要な空き容量が不足しています。\n\n不要なデータを削除し、もう一度お試しください。": "There is not enough available storage to download contents.\n\nTo free up space, delete unused data.";
		public static readonly string NoNetworkText						= Application.systemLanguage == SystemLanguage.Japanese ? "\nネットワークに接続できません。\n通信状況をお確かめの上、再度お試しください。" : "\nCannot connect to network.\nPlease check internet connection.";
		public static readonly string NoNetworkLoginText				= Application.systemLanguage == SystemLanguage.Japanese ? "サーバーに接続できません。" : "Cannot connect to server.";
		/// <summary>
		/// The English branch is one sentence after the newline while the Japanese spans two lines,
		/// so the two render at different heights.
		/// </summary>
		public static readonly string syncNoDownloadErrorDialogText		= Application.systemLanguage == SystemLanguage.Japanese ? "\nコンテンツがダウンロードされていません。\nスマートシンク機能を利用するには事前にコンテンツのダウンロードが必要です。" : "\nTo use the smart sync function, you need to download all the content.";
		public static readonly string scenarioNoDataMessageText  		= Application.systemLanguage == SystemLanguage.Japanese ? "ダウンロード済みのコンテンツがありません。": "No downloaded content.";
		public static readonly string DeleteConfirmMessage				= Application.systemLanguage == SystemLanguage.Japanese ? "\nダウンロードしたコンテンツを削除します。\n削除してもよろしいですか。" : "\nAre you sure you want to delete this content?";
		/// <summary>
		/// Both branches yield OK, so the value is the same whatever the language.
		/// </summary>
		public static readonly string okButtonText						= Application.systemLanguage == SystemLanguage.Japanese ? "OK" : "OK";
		public static readonly string cancelButtonText					= Application.systemLanguage == SystemLanguage.Japanese ? "キャンセル" : "Cancel";
		public static readonly string YesButtonText						= Application.systemLanguage == SystemLanguage.Japanese ? "はい" : "Yes";
		public static readonly string NoButtonText						= Application.systemLanguage == SystemLanguage.Japanese ? "いいえ" : "No";
		/// <summary>
		/// The Japanese text begins with two newlines and the English with one, and the English has
		/// its own inner line break, so each language's layout depends on its own string.
		/// </summary>
		public static readonly string ApplicationCloseConfirmDialogText = Application.systemLanguage == SystemLanguage.Japanese ? "\n\nアプリを終了しますか？":"\nDo you want to exit \nthe application?";
		public static readonly string BrowserChangeDialogText		    = Application.systemLanguage == SystemLanguage.Japanese ? "\nブラウザに切り替えますが、\nよろしいですか?" : "Would you like to\nswitch to web browser?";
		/// <summary>
		/// Both languages put a blank line, two newlines, between the recommendation and the
		/// question.
		/// </summary>
		public static readonly string WifiWarningDialogText				= Application.systemLanguage == SystemLanguage.Japanese ? "映像をより快適にご覧いただくため、Wi-Fiに接続することをおすすめいたします。\n\nこのまま続行する場合、大量のデータ通信による速度制限の対象となることがございます。よろしいですか。" : "Turn on Wi-Fi to download the video file quickly and to avoid data charges.\n\nProceed with download?";

		public static readonly string LoginErrorMessageText				= Application.systemLanguage==SystemLanguage.Japanese ? "メールアドレスまたはパスワードが違います" : "Wrong email address or password.";
		public static readonly string LoginButtonText					= Application.systemLanguage==SystemLanguage.Japanese ? "ログイン" : "Login";
		/// <summary>
		/// The Japanese and English titles share the same first line and differ only after the
		/// newline.
		/// </summary>
		public static readonly string LoginDialogTitleText				= Application.systemLanguage==SystemLanguage.Japanese ? "GuruVR Store\nログイン" : "GuruVR Store\nLogin";

		public static readonly string LogoutDialogTitleText				= Application.systemLanguage == SystemLanguage.Japanese ? "GuruVR Store\nログアウト" : "GuruVR Store\nLogout";
		public static readonly string LogoutButtonText					= Application.systemLanguage == SystemLanguage.Japanese ? "ログアウト" : "Logout";
		public static readonly string LogoutDialogAccountText			= Application.systemLanguage == SystemLanguage.Japanese ? "ログイン中のアカウント:" : "Logged in account:";
		public static readonly string LogoutConfirmText					= Application.systemLanguage == SystemLanguage.Japanese ? "ログアウトしてもよろしいですか?" : "Are you sure you want to logout?";

		public static readonly string LoginEmailPlaceHolderText			= Application.systemLanguage==SystemLanguage.Japanese ? "メールアドレス" : "E-mail Address";
		/// <summary>
		/// Only the Japanese placeholder states a minimum length; nothing in this class enforces
		/// that length.
		/// </summary>
		public static readonly string LoginPasswordPlaceHolderText		= Application.systemLanguage==SystemLanguage.Japanese ? "パスワード（8文字以上）" :"Password";

		/// <summary>
		/// Both branches are identical, so this title never changes with language.
		/// </summary>
		public static readonly string QrCodeTitleText					= Application.systemLanguage==SystemLanguage.Japanese ? "GuruVR TO GO" : "GuruVR TO GO";
		public static readonly string QrCodeDescriptionText				= Application.systemLanguage==SystemLanguage.Japanese ? "上のQRコードを読み取って\n閲覧いただけます。" : "You can read and view\n the QR code above.";

		public static readonly string AgreeButtonText					= Application.systemLanguage==SystemLanguage.Japanese ? "同意する" : "AGREE";
		public static readonly string DisAgreeButtonText				= Application.systemLanguage==SystemLanguage.Japanese ? "同意しない" : "DISAGREE";

		public static readonly string CloseText							= Application.systemLanguage==SystemLanguage.Japanese ? "閉じる" : "Close";
		public static readonly string SettingText						= Application.systemLanguage==SystemLanguage.Japanese ? "設定" : "Settings";
		public static readonly string PrivacyPolicyText					= Application.systemLanguage==SystemLanguage.Japanese ? "プライバシーポリシー" : "Privacy Policy";
		public static readonly string VersionText						= Application.systemLanguage==SystemLanguage.Japanese ? "バージョン" : "Version";
		public static readonly string TermsOfServiceText				= Application.systemLanguage==SystemLanguage.Japanese ? "利用規約" : "Terms Of Service";
		public static readonly string RetryText							= Application.systemLanguage==SystemLanguage.Japanese ? "再試行" : "Retry";
		public static readonly string GlassesWarningText                = Application.systemLanguage==SystemLanguage.Japanese ? "\n一眼モードに切り替えますが、\nよろしいですか？" : "Do you wish to switch to non-VR Viewer mode?";
		/// <summary>
		/// A shorter form of NoNetworkText: the same first line, without the request to check the
		/// connection.
		/// </summary>
		public static readonly string NetworkShortErrorText             = Application.systemLanguage==SystemLanguage.Japanese ? "\nネットワークに接続できません。" : "\nCannot connect to network.";
    }
}
