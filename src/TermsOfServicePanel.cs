/*
 * Terms panel derived from AgreePanel. Awake hides the canvas, clears the texts and sets the
 * localized button label. ShowPanel opens the panel and keeps the callback. OnAgree saves the
 * accepted terms timestamp and then runs that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TermsOfServicePanel: AgreePanel
{
    public Text AgreeButtonText;

    private bool ButtonTaped = false;
    private System.Action OnAgreeCallback;

    protected override void Awake()
    {
        // Close canvas
        TermCanvas.enabled = false;

        // text clear
        Title.text = string.Empty;
        DescriptionText.text = string.Empty;

        // set LanguageText
        AgreeButtonText.text = Constants.LanguageTextConstants.AgreeButtonText;
    }

    public override void ShowPanel(System.Action callback)
    {
        // Open canvas
        TermCanvas.enabled = true;
        OnAgreeCallback = callback;
        m_isOpen = true;
    }

	public void OnAgree()
	{
		// Ignores taps before ShowPanel has opened the panel.
		if (!m_isOpen)
			return;
		
		// ButtonTaped is never reset, so only the first agree on this instance saves and calls
		// back, even if ShowPanel runs again.
		if (!ButtonTaped) {
			// save PlayerPrefs
			var termsData = MainPlayer.Instance.termsOfServiceData;
			// Same key that TermsOfServiceData reads; with an unchanged server timestamp,
			// HasTimeStampUpdate becomes false on the next load.
			PlayerPrefs.SetInt("TermsDialogTimestamp", termsData.timestamp );
			PlayerPrefs.Save();
			ButtonTaped = true;
			if (OnAgreeCallback != null) {
				OnAgreeCallback ();
			}
		}
	}
}
