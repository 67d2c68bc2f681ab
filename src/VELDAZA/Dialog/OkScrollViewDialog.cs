using System;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    /// <summary>
    /// タイトルとスクロールする本文のダイアログ(Prefabs/OKScrollViewDialog): 利用規約、プライバシーポリシー。
    /// OK runs Callback, then closes the dialog.
    /// </summary>
    public class OkScrollViewDialog : DialogBase
    {
        public class Args
        {
            public RenderMode renderMode;
            public Transform parent;
            public Transform sender;
            public Action activeCallback;
            public Action deactiveCallback;
            public Constants.DialogTextType textType;
            public string Title;
            public string Message;
            public string OKButtonText = Constants.LanguageTextConstants.okButtonText;
            public Action Callback;
        }

        [SerializeField]
        private Text TitleLabel;

        public override void Init(object args)
        {
            Args dialogArgs = (Args)args;
            ActiveCallback = dialogArgs.activeCallback;
            DeactiveCallback = dialogArgs.deactiveCallback;

            SetScrollPosition(dialogArgs.renderMode, dialogArgs.parent, dialogArgs.sender, null, null);
            SetDialogPosition(dialogArgs.textType);
            TitleLabel.text = dialogArgs.Title;
            MessageLabel.text = dialogArgs.Message;

            DialogButton okButton = SetButton("OKButton", dialogArgs.OKButtonText, dialogArgs.Callback);
            SetHandler(okButton.SingleLensHandler, okButton.TwoLensHandler, okButton.GearVRTouchHandler);
        }

        /// <summary>
        /// クリック(1眼)でも注視(2眼)でも、コールバックを実行してからダイアログを閉じる
        /// </summary>
        DialogButton SetButton(string buttonName, string label, Action callback)
        {
            DialogButton button = transform.Find(buttonName).GetComponent<DialogButton>();
            button.SetButtonText(label);
            Action onClick = () =>
            {
                // Ignored while the dialog is not active (opening, or already closing).
                if (!IsEnabled) return;
                if (callback != null) callback();
                CloseCallback();
            };
            button.SetClickCallback(onClick);
            button.SetSelectedCallback(onClick);
            return button;
        }
    }
}
