using UnityEngine;

/// <summary>
/// The lens switch button shown over every scene.
/// </summary>
public class GlobalCardboard : SingletonMonoBehaviour<GlobalCardboard>
{
    [SerializeField]
    private GameObject CardboardButton;

    public void ShowButton()
    {
        CardboardButton.SetActive(true);
    }

    public void HideButton()
    {
        CardboardButton.SetActive(false);
    }
}
