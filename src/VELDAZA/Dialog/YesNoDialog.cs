/*
 * Fills a two-button question dialog from Args: it places the dialog relative to parent and
 * sender, shows the message, can override the font size, and wires Yes and No with their own
 * callbacks. Each input handler is forwarded to both buttons.
 */
using System;
using UnityEngine;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    /// <summary>
    /// はい/いいえのダイアログ(Prefabs/YesNoDialog)。Each button runs its callback, then closes the
    /// dialog.
    /// </summary>
    public class YesNoDialog : DialogBase
    {
        public class Args
        {
            public RenderMode renderMode;
            public Transform parent;
            public Transform sender;
            public Action activeCallback;
            public Action deactiveCallback;
            public Constants.DialogTextType textType;
            public string Message;
            /// <summary>
            /// Both labels default to the shared Yes/No texts unless the caller sets them.
            /// </summary>
            public string YesLabel = Constants.LanguageTextConstants.YesButtonText;
            public string NoLabel = Constants.LanguageTextConstants.NoButtonText;
            /// <summary>
            /// Either callback may be null; the class summary says each button closes the dialog
            /// after its callback.
            /// </summary>
            public Action YesCallback;
            public Action NoCallback;
            /// <summary>
            /// 0 keeps the size the text type gives the label.
            /// </summary>
            public int FontSize;
        }

        public override void Init(object args)
        {
            Args dialogArgs = (Args)args;
            ActiveCallback = dialogArgs.activeCallback;
            DeactiveCallback = dialogArgs.deactiveCallback;

            SetPosition(dialogArgs.renderMode, dialogArgs.parent, dialogArgs.sender);
            SetDialogPosition(dialogArgs.textType);
            MessageLabel.text = dialogArgs.Message;
            // Only a positive size is applied; 0, the default, or a negative value leaves the
            // label's size unchanged, for example 28 sets 28 and 0 keeps it.
            if (dialogArgs.FontSize > 0)
            {
                MessageLabel.fontSize = dialogArgs.FontSize;
            }

            DialogButton yesButton = SetButton("YesButton", dialogArgs.YesLabel, dialogArgs.YesCallback);
            DialogButton noButton = SetButton("NoButton", dialogArgs.NoLabel, dialogArgs.NoCallback);
            // Each handler is forwarded to both buttons in turn, Yes first, so the active input
            // mode serves the two buttons alike.
            SetHandler(
                () => { yesButton.SingleLensHandler(); noButton.SingleLensHandler(); },
                () => { yesButton.TwoLensHandler(); noButton.TwoLensHandler(); },
                () => { yesButton.GearVRTouchHandler(); noButton.GearVRTouchHandler(); });
        }
    }
}
