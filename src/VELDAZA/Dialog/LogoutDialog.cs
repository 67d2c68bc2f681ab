/*
 * Fills the store logout dialog from Args: a title, the signed-in address taken from
 * JSONManager.GetEmail, and a confirmation line. It wires the logout and cancel buttons and the
 * three input handlers. On logout the stored sign-in is removed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Constants;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    /// <summary>
    /// ストアのログアウトダイアログ(Prefabs/LogoutDialog)。Logout forgets LoginEmail/LoginPassword,
    /// runs LogoutCallback, then closes the dialog. Cancel runs CancelCallback, then closes it.
    /// </summary>
    public class LogoutDialog : DialogBase
    {
        /// <summary>
        /// Passed to Init as object; LogoutCallback may be null, and Logout checks it.
        /// </summary>
        public class Args
        {
            public Action activeCallback;
            public Action deactiveCallback;
            public Constants.DialogTextType textType;
            public Action LogoutCallback;
            public Action CancelCallback;
        }

        [SerializeField]
        private Text TitleLabel;
        [SerializeField]
        private Text AccountLabel;

        private Args m_Args;

        public override void Init(object args)
        {
            // Init must receive a LogoutDialog.Args; any other object throws InvalidCastException.
            m_Args = (Args)args;
            ActiveCallback = m_Args.activeCallback;
            DeactiveCallback = m_Args.deactiveCallback;

            SetDialogPosition(m_Args.textType);
            TitleLabel.text = LanguageTextConstants.LogoutDialogTitleText;
            // ログイン中のアカウント
            AccountLabel.text = LanguageTextConstants.LogoutDialogAccountText + "\n" + SingletonMonoBehaviour<JSONManager>.Instance.GetEmail;
            MessageLabel.text = LanguageTextConstants.LogoutConfirmText;

            // Logout is given as the button callback. Logout itself does not close; per the class
            // summary, the button closes the dialog after the callback.
            DialogButton logoutButton = SetButton("LogoutButton", LanguageTextConstants.LogoutButtonText, Logout);
            DialogButton cancelButton = SetButton("CancelButton", LanguageTextConstants.cancelButtonText, m_Args.CancelCallback);

            SetHandler(
                () => { logoutButton.SingleLensHandler(); cancelButton.SingleLensHandler(); },
                () => { logoutButton.TwoLensHandler(); cancelButton.TwoLensHandler(); },
                () => { logoutButton.GearVRTouchHandler(); cancelButton.GearVRTouchHandler(); });
        }

        void Logout()
        {
            // Both keys are deleted and flushed before LogoutCallback runs, so the callback
            // already sees a logged-out state in PlayerPrefs.
            PlayerPrefs.DeleteKey("LoginEmail");
            PlayerPrefs.DeleteKey("LoginPassword");
            PlayerPrefs.Save();
            if (m_Args.LogoutCallback != null) m_Args.LogoutCallback();
        }
    }
}
