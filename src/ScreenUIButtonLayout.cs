/*
 * Keeps the cardboard switch button in step with sync, dialog and loading state. A valid sync
 * client always forces it off when enabling is requested. Each frame, an open dialog disables it,
 * and loading or an open dialog marks it invalid.
 */
using UnityEngine;

public class ScreenUIButtonLayout : MonoBehaviour
{
    #region inspector fields

    [SerializeField]
    private SwitchCardboardButton m_SwitchCardBoardButton;

    #endregion

    #region public methods

    public void EnabledSwitchCardBoardButton(bool enabled)
    {
        if (MenuContext.Instance.IsSyncClientValid)
        {
            m_SwitchCardBoardButton.EnabledButton(false);
            return;
        }

        m_SwitchCardBoardButton.EnabledButton(enabled);
    }
    #endregion

    void Update()
    {
        if (VELDAZA.Dialog.DialogManager.Instance.IsShow)
        {
            m_SwitchCardBoardButton.EnabledButton(false);
        }

        if (SingletonMonoBehaviour<LoadingView>.Instance.IsLoading || VELDAZA.Dialog.DialogManager.Instance.IsShow)
        {
            m_SwitchCardBoardButton.IsInvalid = true;
        }
        else
        {
            m_SwitchCardBoardButton.IsInvalid = false;
        }
    }
}
