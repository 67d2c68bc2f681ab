/*
 * One script serves both the clear and OK buttons of a channel dialog, branching on the
 * GameObject's name. Clear resets every button under "Panel" to white, deletes the saved channel
 * and empties the OK button's selection. OK saves the selected object's name as the channel once,
 * then asks the scene to change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChannelDialogButton : UnityEngine.MonoBehaviour
{
	public GameObject selectedGO;
	public SelectChannelScene m_Scene;
	private bool hasOkClick;
	// Use this for initialization
	void Start ()
	{
		this.hasOkClick = false;
	}

	public void OnClick()
	{
		if (this.gameObject.name == "ClearButton") {
			
			Button[] buttons = GameObject.Find ("Panel").GetComponentsInChildren<Button> ();
			if (buttons != null) {
				foreach (Button button in buttons) {
					ColorBlock colors = button.colors;
					colors.normalColor = Color.white;
					button.colors = colors;
				}
			}

			PlayerPrefs.DeleteKey ("Select_Sync_Channel");
			GameObject.Find ("OKButton").GetComponent<ChannelDialogButton> ().selectedGO = null;
		}
		if (this.gameObject.name == "OKButton") {

			// hasOkClick is never cleared after this, so later OK clicks do nothing until Start
			// runs again.
			if (this.hasOkClick)
				return;
			this.hasOkClick = true;

			if (selectedGO != null) {
				Debug.LogError (selectedGO.ToString ());
				PlayerPrefs.SetString ("Select_Sync_Channel", selectedGO.name);
				PlayerPrefs.Save ();
			}
			m_Scene.SceneChange ();

		}

	}
}
