using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents one entry in the DebugMenu. Contains a user friendly caption (label) and an Action - a delegate that represents the action that should be taken.
/// </summary>
public class DebugMenuItem : MonoBehaviour
{
    public Text CaptionLabel;
    public Action OnMenuAction;


    /// <summary>
    /// Invoked by the button's click event; OnMenuAction must be assigned first, or the call throws
    /// NullReferenceException.
    /// </summary>
    public void OnButtonClick()
    {
        OnMenuAction();
    }
}
