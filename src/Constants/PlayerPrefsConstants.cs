/*
 * Defines the PlayerPrefs key strings for the saved sync channel, viewer mode, scanned code, login
 * details, session, user and device identifiers and the terms-dialog timestamp. Changing a value
 * makes data already saved under the old key unreachable through that constant.
 */
namespace Constants{
	public class PlayerPrefsConstants
	{
		public const string Select_Sync_Channel = "Select_Sync_Channel"; //SyncDetail画面で保存したChannelInfoの保存キー
		public const string isCardboard		= "isCardboard";			//アプリが起動する時点でCardboardを使うかどうかを保存したもの
		public const string Code 			= "Code"; 					//SIAMから起動したときにScanした情報を保存しておくのに使う
		public const string LoginEmail		= "LoginEmail";				//recommendリストのログイン画面でログインに失敗した時にemailを保存しておくときに使う
		public const string LoginPassword	= "LoginPassword";			//recommendリストのログイン画面でログインに失敗した時にpasswordを保存しておくときに使う

		/// <summary>
		/// These UUID keys use lower snake case, unlike the other keys, and stored entries use
		/// exactly these spellings.
		/// </summary>
		public const string Session_UUID    = "session_uuid";             //セッションのuuidを保存しておくのに使う
		public const string User_UUID       = "user_uuid";              //ユーザーのuuidを保存しておくのに使う
		public const string Device_UUID     = "device_uuid";            //デバイスのuuidを保存しておくのに使う
		public const string Logged_In_User_UUID = "logged_in_user_uuid";   //ログイン画面でログインした後のユーザーのuuidを保存しておくのに使う
        public const string TermsDialogTimestamp = "TermsDialogTimestamp";   //初回起動時に表示した利用規約のタイムスタンプ
	}
}
