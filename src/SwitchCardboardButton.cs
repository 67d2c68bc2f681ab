/*
 * Unless IsInvalid is set, a click asks the shared MenuContext to switch to the Single lens type;
 * EnabledButton shows or hides the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchCardboardButton : ObjectHandler {

    public Image ButtonImage;

    public bool IsInvalid { get; set; }

    void Start() {
        IsInvalid = false;
        this.OnPointerClickCallback = SwapVRMode;
        base.SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Other, 0f, true);
    }

	public void SwapVRMode() {
        if (IsInvalid) {
            return;
        }
		if (MenuContext.Instance.NetworkClient) {
			MenuContext.Instance.SwitchLens(Constants.LensType.Single, null);
		} else {
			MenuContext.Instance.SwitchLens(Constants.LensType.Single, null);
		}
	}

    /// <summary>
    /// Toggles the image and the collider together, so a hidden button also stops being hit by
    /// physics raycasts.
    /// </summary>
    public void EnabledButton(bool enabled) {
        this.ButtonImage.enabled = enabled;
        this.GetComponent<Collider>().enabled = enabled;
    }
}
