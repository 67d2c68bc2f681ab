using System;
using UnityEngine;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    /// <summary>
    /// OKボタンだけのダイアログ(Prefabs/OkDialog)。OK runs Callback, then closes the dialog.
    /// </summary>
    public class OkDialog : DialogBase
    {
        public class Args
        {
            public RenderMode renderMode;
            public Action activeCallback;
            public Action deactiveCallback;
            public Constants.DialogTextType textType;
            public string Message;
            public string OkLabel = Constants.LanguageTextConstants.okButtonText;
            public Action Callback;
        }

        public override void Init(object args)
        {
            Args dialogArgs = (Args)args;
            ActiveCallback = dialogArgs.activeCallback;
            DeactiveCallback = dialogArgs.deactiveCallback;

            SetPosition(dialogArgs.renderMode, null, null);
            SetDialogPosition(dialogArgs.textType);
            MessageLabel.text = dialogArgs.Message;

            DialogButton okButton = SetButton("OKButton", dialogArgs.OkLabel, dialogArgs.Callback);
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
