/*
 * Carries out what a scenario detail button does once it is selected: play, stream, download,
 * delete or close. OnSelectedAsync checks that the panel allows the click, may run the click
 * callback, waits for any fade-out, then dispatches by button type. Streaming and download first
 * check network reachability. On a mobile carrier network or with no connection they show a
 * dialog, force the panel closed and stop. Play paths record tracking parameters, hide the menu UI
 * and start the video. Each path that finishes calls SelectedEnd on the owning button so it can be
 * selected again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELDAZA.Dialog;
using UnityEngine;

public class ScenarioDetailButtonAction
{
    public ScenarioData m_ScenarioData;
    public Constants.PanelCloseType m_CloseType {get; protected set;}
    /// <summary>
    /// Both callbacks start as the same delegate. This one runs on a direct selection, and the gaze
    /// one is handed to the progress circle as its completion.
    /// </summary>
    event Action ClickCallback;

    event Action GazeSelectCallback;

    /// <summary>
    /// Holds the accept action for the mobile-data warning dialog, built in IsShowWarningDialog.
    /// </summary>
    event Action OKButtonCallback;
    Constants.DetailButtonType m_type;
    ScenarioDetailButton m_DetailButton;
    GameObject m_MenuObjectGO;
	public bool IsButtonClick;

    public ScenarioDetailButtonAction(ScenarioData data , Constants.DetailButtonType type, Constants.PanelCloseType _closeType , Action clickCallback , ScenarioDetailButton button , GameObject menuObjectGO)
    {
        m_DetailButton = button;
        m_ScenarioData = data;
        m_type = type;
        m_CloseType = _closeType;
        IsButtonClick = false;
        m_MenuObjectGO = menuObjectGO;

        ClickCallback = null;
        GazeSelectCallback = null;
        
        ClickCallback += clickCallback;
        GazeSelectCallback += clickCallback;
    }

    void OnSelected()
    {
        // Types with no case do nothing and do not call SelectedEnd.
        switch (m_type) {
        case Constants.DetailButtonType.Streaming:
            StreamingButtonSelected();
            break;

        case Constants.DetailButtonType.Download:
            DownloadButtonSelected();
            break;

        case Constants.DetailButtonType.Close:
            CloseButtonSelected();
            break;

        case Constants.DetailButtonType.Delete:
            DeleteButtonSelected();
            break;

        case Constants.DetailButtonType.Play:
            PlayButtonSelected();
            break;
        }
    }

    public void OnGazeEnterProgress()
    {
        var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        // The delegate's current invocation list is passed here, so later changes to
        // GazeSelectCallback do not affect a fill that is already running.
        progressCircle.StartProgressForDetailPanel(this.m_DetailButton.gameObject , m_MenuObjectGO  ,  GazeSelectCallback);
    }

	public void OnGazeExit() {
		var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
		progressCircle.StopProgress ();
	}

	public IEnumerator OnSelectedAsync()
	{
        // Stops before IsButtonClick is set if the panel reports that not all taps are released.
        if(m_DetailButton.IsClickValid() == false){
            yield break;
        }
		IsButtonClick = true;
        // A tap ends as a finished gaze does: the panel's callback runs for every button.
        if (m_CloseType == Constants.PanelCloseType.FadeClose || m_DetailButton.PointerType == ScenarioDetailButton.ButtonPointerType.Pointer) {
            if (ClickCallback != null) {
                ClickCallback();   
            }
        }
        // Polls once per frame, so the selected action runs only after the detail controller's
        // fade-out has finished.
        while(MenuContext.Instance.ScenarioDetailController.IsFadeOut){
            yield return null;
        }
        OnSelected ();
	}

    void PlayButtonSelected()
    {
        
        // Sets the share URL and contents before tracking and playback, so the player has them
        // when it starts.
        FacebookManager.Instance.SetScenarioShareUrl = m_ScenarioData.scenario_share_url;

        VideoManager.Instance.SetContents(m_ScenarioData);
        MenuContext.Instance.trackingParam.SetPlayMode(Constants.ContentsPlayMode.Download);
        MenuContext.Instance.trackingParam.SetScenarioID(m_ScenarioData.scenario_id);
        playContent(Constants.ContentsPlayMode.Download);
        m_DetailButton.SelectedEnd();
    }

    void DeleteButtonSelected()
    {
        Action positiveAction = () => {
            MenuContext.Instance.GetMenuController.DeleteScenario(m_ScenarioData);
        };

        Action negativeAction = () => {};
        // SelectedEnd runs as soon as the dialog is shown, not after the user answers it. Deletion
        // happens only in the positive branch.
        DialogManager.Instance.ShowDeleteDialog(positiveAction, negativeAction);
        m_DetailButton.SelectedEnd();
    }

    void CloseButtonSelected()
    {
        m_DetailButton.SelectedEnd();
    }

    void StreamingButtonSelected()
    {
        FacebookManager.Instance.SetScenarioShareUrl = m_ScenarioData.scenario_share_url;
        VideoManager.Instance.SetContents(m_ScenarioData);
        // A scenario that is already downloaded plays from local data in Download mode, even
        // though the streaming button was pressed.
        if (!SingletonMonoBehaviour<JSONManager>.Instance.IsScenarioDownloaded(m_ScenarioData))
        {
            if (IsShowWarningDialog(Constants.HitButtonType.MenuItem))
            {
                MenuContext.Instance.HiddenGlobalUI();
                // This returns before SelectedEnd, so the button's selected flag stays set. The
                // panel has already been force-closed in IsShowWarningDialog.
                return;
            }
            else
            {
                PlayStreaming();
            }
        }
        else
        {
            MenuContext.Instance.trackingParam.SetPlayMode(Constants.ContentsPlayMode.Download);
            MenuContext.Instance.trackingParam.SetScenarioID(m_ScenarioData.scenario_id);
            playContent(Constants.ContentsPlayMode.Download);
        }

        m_DetailButton.SelectedEnd();
    }

    void DownloadButtonSelected()
    {
        if(IsShowWarningDialog(Constants.HitButtonType.MenuItemDownload))
        {
            MenuContext.Instance.HiddenGlobalUI();
            return;
        }
        else
        {
            StartDownload();
        }
        m_DetailButton.SelectedEnd();
    }
    
	public void StartDownload()
	{
        // Clears the stored accept action so the dialog's delegate is not kept after it has been
        // used.
        OKButtonCallback = null;
        MenuContext.Instance.GetMenuController.DownloadContents(m_ScenarioData.scenario_id);
	}
	
	bool IsShowWarningDialog(Constants.HitButtonType type)
	{
		// Mobile data: the dialog's accept action is PlayStreaming for MenuItem and StartDownload
		// for MenuItemDownload. Any other type gets a null action. The dialog gets a copy of the
		// delegate as it is at this point.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
            OKButtonCallback = null;
			if (type == Constants.HitButtonType.MenuItemDownload) {
				OKButtonCallback += StartDownload;
			}
			if (type == Constants.HitButtonType.MenuItem) {
				OKButtonCallback += PlayStreaming;
			}

			Action positiveAction = OKButtonCallback;
			Action negativeAction = () => {};
			DialogManager.Instance.ShowWifiWarningDialog(positiveAction , negativeAction);

			MenuContext.Instance.ForceClosePanel ();
			return true;
		}else if (Application.internetReachability == NetworkReachability.NotReachable) {
            OKButtonCallback = null;
			Action dialogClose = () => {};
			DialogManager.Instance.ShowOfflineDialog(dialogClose);
            MenuContext.Instance.ForceClosePanel ();
            return true;
        }else{
            return false;
        }
	}

	public void PlayStreaming()
	{
        MenuContext.Instance.trackingParam.SetScenarioID(m_ScenarioData.scenario_id);

        // The scenario ID is recorded before the mode, matching the order used in the download
        // play paths.
        Constants.ContentsPlayMode mode = Constants.ContentsPlayMode.Streaming;
        MenuContext.Instance.trackingParam.SetPlayMode(mode);

        playContent(mode);
	}

	public void playContent(Constants.ContentsPlayMode mode)
	{
        // Hides the UI canvas and the setting menu button before playback. The default-close click
        // callback in ScenarioDetailButton turns them back on.
        MenuContext.Instance.UIButtonCanvasEnabled(false);
        MenuContext.Instance.SettingMenuGroup.ToggleButton(false);

        var playParam = new PlayStartParameter(mode);
        VideoManager.Instance.SetPlayStartParam (playParam);
        ClickCallback += MenuContext.Instance.VideoStartVRSetting;
        VideoManager.Instance.playContentById(0, MenuContext.Instance.VideoStartVRSetting);

		// ClickCallback ends as null, so a later OnSelectedAsync on this action skips the click
		// callback.
		ClickCallback = null;
	}
}
