/*
 * Holds the sync info panel's description Text and replaces its whole text with the given message.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyncInfoPanel : MonoBehaviour
{
    #region inspector fields

    [SerializeField]
    private Text DescriptionText;

    #endregion

    #region public methods

    public void SetDescription(string message)
    {
        DescriptionText.text = message;
    }

    #endregion
}
