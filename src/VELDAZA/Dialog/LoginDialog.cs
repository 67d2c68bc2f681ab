/*
 * Fills the store login dialog from Args: titles, placeholders and an empty error line. It wires
 * both buttons and the three input handlers. Login then sends the typed address and password to
 * APIConnecter.CheckLogin through a UniRx observable and picks the message or the success path
 * from the reply.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Constants;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    /// <summary>
    /// ストアのログインダイアログ(Prefabs/LoginDialog)。Login checks the address and password with
    /// the apps API; on success they are saved as LoginEmail/LoginPassword, LoginCallback runs and
    /// the dialog closes. On failure the error is shown and the dialog stays. Cancel runs
    /// CancelCallback, then closes the dialog.
    /// </summary>
    public class LoginDialog : DialogBase
    {
        /// <summary>
        /// Passed to Init as object. Its callbacks may be null; LoginCallback is checked before
        /// use.
        /// </summary>
        public class Args
        {
            public Action activeCallback;
            public Action deactiveCallback;
            public Constants.DialogTextType textType;
            public Action LoginCallback;
            public Action CancelCallback;
        }

        [SerializeField]
        private Text TitleLabel;
        [SerializeField]
        private InputField EmailInput;
        [SerializeField]
        private InputField PasswordInput;
        [SerializeField]
        private Text EmailPlaceholder;
        [SerializeField]
        private Text PasswordPlaceholder;

        private Args m_Args;

        public override void Init(object args)
        {
            // Init must receive a LoginDialog.Args; any other object throws InvalidCastException
            // here.
            m_Args = (Args)args;
            ActiveCallback = m_Args.activeCallback;
            DeactiveCallback = m_Args.deactiveCallback;

            SetDialogPosition(m_Args.textType);
            TitleLabel.text = LanguageTextConstants.LoginDialogTitleText;
            EmailPlaceholder.text = LanguageTextConstants.LoginEmailPlaceHolderText;
            PasswordPlaceholder.text = LanguageTextConstants.LoginPasswordPlaceHolderText;
            // エラーメッセージ欄
            MessageLabel.text = string.Empty;

            DialogButton loginButton = transform.Find("LoginButton").GetComponent<DialogButton>();
            loginButton.SetButtonText(LanguageTextConstants.LoginButtonText);
            // Login is bound both to a click and to selection, so either way of choosing the
            // button starts the same check.
            loginButton.SetClickCallback(Login);
            loginButton.SetSelectedCallback(Login);

            // Unlike the login button, cancel goes through SetButton, which the class summary says
            // runs CancelCallback and then closes.
            DialogButton cancelButton = SetButton("CancelButton", LanguageTextConstants.cancelButtonText, m_Args.CancelCallback);

            // Each of the three handlers is forwarded to both buttons, so whichever input mode is
            // active drives login and cancel alike.
            SetHandler(
                () => { loginButton.SingleLensHandler(); cancelButton.SingleLensHandler(); },
                () => { loginButton.TwoLensHandler(); cancelButton.TwoLensHandler(); },
                () => { loginButton.GearVRTouchHandler(); cancelButton.GearVRTouchHandler(); });
        }

        void Login()
        {
            if (!IsEnabled) return;

            // The fields are read once here, so the values saved on success are exactly the ones
            // that were checked, even if the fields change while the request is pending.
            string email = EmailInput.text;
            string password = PasswordInput.text;
            // ログイン前なので、uuid(またはコード)のapps APIのURLにメールアドレスとパスワードを付けて確認する
            string url = SingletonMonoBehaviour<JSONManager>.Instance.GetDecodeURL();

            // CheckLogin gets the observer and pushes one NetworkResponseParam. Subscribe then
            // handles a reply or an error; neither path clears the fields.
            Observable.FromCoroutine<APIConnecter.NetworkResponseParam>(
                (observer) => APIConnecter.Instance.CheckLogin(observer, url, email, password))
                .Subscribe((result) =>
                {
                    // Checked before the status code, so an unreachable network always shows the
                    // no-network text, whatever statusCode holds.
                    if (result.NotReachable)
                    {
                        MessageLabel.text = LanguageTextConstants.NoNetworkLoginText;
                    }
                    else if (result.statusCode == StatusCode.OK)
                    {
                        // Saved and flushed before LoginCallback runs, so a callback that reads
                        // these PlayerPrefs keys already sees the new values.
                        PlayerPrefs.SetString("LoginEmail", email);
                        PlayerPrefs.SetString("LoginPassword", password);
                        PlayerPrefs.Save();
                        if (m_Args.LoginCallback != null) m_Args.LoginCallback();
                        // Closing comes after the callback, and only on success; the other
                        // outcomes leave the dialog open for another try.
                        CloseCallback();
                    }
                    else
                    {
                        // Any status other than OK from a reachable server shows the login error.
                        MessageLabel.text = LanguageTextConstants.LoginErrorMessageText;
                    }
                },
                (error) =>
                {
                    // An error raised by the observable itself is shown with the same no-network
                    // text as an unreachable server.
                    MessageLabel.text = LanguageTextConstants.NoNetworkLoginText;
                });
        }
    }
}
