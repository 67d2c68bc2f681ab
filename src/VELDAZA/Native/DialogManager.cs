using System;
using VELDAZA.Dialog;

namespace VELDAZA.Native
{
    /// <summary>
    /// はい/いいえの選択ダイアログ。No Java plug-in is behind it: the question is shown with the
    /// app's own YesNoDialog, and the answer comes back through the callback (true for Yes).
    /// </summary>
    public class DialogManager
    {
        private static DialogManager instance;

        private string m_YesLabel = Constants.LanguageTextConstants.YesButtonText;
        private string m_NoLabel = Constants.LanguageTextConstants.NoButtonText;

        public static DialogManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DialogManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// ボタンのラベル。YesNoDialog has no close button, so closeLabel is not shown.
        /// </summary>
        public void SetLabel(string yesLabel, string noLabel, string closeLabel)
        {
            m_YesLabel = yesLabel;
            m_NoLabel = noLabel;
        }

        public void ShowSelectDialog(string message, Action<bool> callback)
        {
            var args = new YesNoDialog.Args();
            args.Message = message;
            args.YesLabel = m_YesLabel;
            args.NoLabel = m_NoLabel;
            args.YesCallback = () => callback(true);
            args.NoCallback = () => callback(false);
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }
    }
}
