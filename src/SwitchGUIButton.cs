/*
 * Runs a touch button as a small state machine driven once per frame by GodTouch input: Update
 * first picks the next state from the current one, then a loop applies it and swaps the texture. A
 * touch that begins on the texture moves UP to DOWN; moving off it gives CANCEL, and lifting on it
 * gives END. Both CANCEL and END return to UP on the following frame, so each lasts exactly one
 * frame.
 */
using UnityEngine;
using GodTouches;

public class SwitchGUIButton: MonoBehaviour
{
	public enum BUTTON_STATUS {
		NONE = -1,
		UP,
		DOWN,
		END,
		CANCEL,
	}

	public BUTTON_STATUS buttonStatus = SwitchGUIButton.BUTTON_STATUS.UP;
	/// <summary>
	/// Queued state: NONE means nothing is pending. The first switch sets it and the apply loop
	/// clears it.
	/// </summary>
	private BUTTON_STATUS buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.NONE;
	public Texture textureUp;
	public Texture textureDown;
	public GUITexture guiTexture;
    public string OnTap;

void Start() {
}

	void Update()
    {
		GodPhase phase = GodTouch.GetPhase();
		switch (buttonStatus) {
		case SwitchGUIButton.BUTTON_STATUS.UP:
			if (phase == GodPhase.Began && guiTexture.HitTest(GodTouch.GetPosition())) {
				buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.DOWN;
			}
			break;

		case SwitchGUIButton.BUTTON_STATUS.DOWN:
			if (phase == GodPhase.Moved) {
				if (!guiTexture.HitTest(GodTouch.GetPosition())) {
					buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.CANCEL;
				}
			} else if (phase == GodPhase.Ended) {
				if (guiTexture.HitTest(GodTouch.GetPosition())) {
					buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.END;
				}
			}
			break;

		case SwitchGUIButton.BUTTON_STATUS.CANCEL:
			buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.UP;
			break;

        case SwitchGUIButton.BUTTON_STATUS.END:
            buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.UP;
            break;
		}
		
		// Every entry action below leaves nothing queued, so this loop runs once for each change.
		while (buttonStatusNext != SwitchGUIButton.BUTTON_STATUS.NONE) {
			buttonStatus = buttonStatusNext;
			buttonStatusNext = SwitchGUIButton.BUTTON_STATUS.NONE;
			switch (buttonStatus) {
			case SwitchGUIButton.BUTTON_STATUS.DOWN:
                guiTexture.texture = textureDown;
                break;
			
			case SwitchGUIButton.BUTTON_STATUS.CANCEL:
				break;
			
			case SwitchGUIButton.BUTTON_STATUS.END:
				break;
			
			case SwitchGUIButton.BUTTON_STATUS.UP:
                guiTexture.texture = textureUp;
                break;
			}
		}
    }

}
