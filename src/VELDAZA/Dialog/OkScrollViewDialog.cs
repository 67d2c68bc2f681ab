/*
 * Fills a dialog that has a title and a scrolling body, such as the terms of service or the
 * privacy policy. The scroll area is placed from the render mode, parent and sender, the text type
 * and texts are applied, and OK plus all three input handlers go to one button.
 */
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
            /// <summary>
            /// The default OK label is used unless the caller sets another.
            /// </summary>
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

            // Places the scrolling layout from parent and sender; the last two arguments are left
            // null.
            SetScrollPosition(dialogArgs.renderMode, dialogArgs.parent, dialogArgs.sender, null, null);
            SetDialogPosition(dialogArgs.textType);
            TitleLabel.text = dialogArgs.Title;
            MessageLabel.text = dialogArgs.Message;

            // The button is found by the child name OKButton, so the prefab must keep that name.
            DialogButton okButton = SetButton("OKButton", dialogArgs.OKButtonText, dialogArgs.Callback);
            SetHandler(okButton.SingleLensHandler, okButton.TwoLensHandler, okButton.GearVRTouchHandler);
        }
    }
}
