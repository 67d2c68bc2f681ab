/*
 * Highlights the clicked UI button, resets the normal colour of every other button under the Panel
 * object to white, records the clicked object on the OKButton's ChannelDialogButton, then passes
 * the object's name to the controller held in button.
 */
using UnityEngine;
using UnityEngine.UI;


public class BaseButtonController : MonoBehaviour {

    public BaseButtonController button;

    protected virtual void Awake() {
    }

    public void OnClick()
    {
        // A missing target controller throws before any colours change.
        if (button == null)
        {
            throw new System.Exception("Button instance is null!!");
        }

        

		Button btn = this.gameObject.GetComponent<Button>();
		ColorBlock selectedColors = btn.colors;
		// Copying the highlighted colour into the normal one keeps the button drawn as selected.
		selectedColors.normalColor = selectedColors.highlightedColor;
		btn.colors = selectedColors;

		GameObject.Find("OKButton").GetComponent<ChannelDialogButton>().selectedGO = this.gameObject;

		Button[] buttons = GameObject.Find("Panel").GetComponentsInChildren<Button>();

		if (buttons != null)
		{
			foreach (Button other in buttons)
			{
				if (other != btn)
				{
					ColorBlock otherColors = other.colors;
					otherColors.normalColor = Color.white;
					other.colors = otherColors;

				}
			}
		}
      
        button.OnClick(this.gameObject.name);
    }

	protected virtual void OnClick(string objectName)
	{
        
		Debug.Log("Base Button");
	
	}
}
