/*
 * Fills a one-button message dialog from Args: it places the dialog for its render mode and text
 * type, shows the message, and binds OK and all three input handlers to that single button.
 */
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
            /// <summary>
            /// The default is used unless the caller sets another label.
            /// </summary>
            public string OkLabel = Constants.LanguageTextConstants.okButtonText;
            public Action Callback;
        }

        public override void Init(object args)
        {
            Args dialogArgs = (Args)args;
            ActiveCallback = dialogArgs.activeCallback;
            DeactiveCallback = dialogArgs.deactiveCallback;

            // No parent or sender is given, so the position depends only on the render mode.
            SetPosition(dialogArgs.renderMode, null, null);
            SetDialogPosition(dialogArgs.textType);
            MessageLabel.text = dialogArgs.Message;

            // Callback may be left null; SetButton still gives the dialog its OK button.
            DialogButton okButton = SetButton("OKButton", dialogArgs.OkLabel, dialogArgs.Callback);
            SetHandler(okButton.SingleLensHandler, okButton.TwoLensHandler, okButton.GearVRTouchHandler);
        }
    }
}
