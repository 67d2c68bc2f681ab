/*
 * Turns the Android back key, and in VR mode also the Home and Menu keys, into menu and video
 * actions on every frame of the owner object. OnUpdate picks a handler from the lens type: lens
 * Two uses the VR handler and every other lens uses the back-key handler. Each action that changes
 * shared state follows one pattern: when the sync server is valid it runs locally and sends the
 * matching RPC through m_ObjectSync; when neither server nor client is valid it runs locally only;
 * when only the client is valid nothing runs on this device.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using VELDAZA.Dialog;

/// <summary>
/// Cardboard入力コントローラ.
/// </summary>
public class CardboardInputController
{
    #region メンバ変数
    /// <summary>
    /// タッチで回転するスクリプト.
    /// </summary>
    public TouchToRotate m_TouchToRotate;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="UpdateOwner">毎フレーム更新するオブジェクト.</param>
    public CardboardInputController(GameObject UpdateOwner)
    {
       // OnUpdate then runs once for each Update of UpdateOwner, for as long as that object's
       // update stream emits.
       UpdateOwner.UpdateAsObservable().Subscribe(_ => OnUpdate());

    }

    #endregion

    #region 更新
    /// <summary>
    /// 更新.
    /// </summary>
    private void OnUpdate()
    {
        // Only lens Two counts as VR mode; any other lens value takes the back-key path.
        if(MenuContext.Instance.GetLensType == Constants.LensType.Two) // VRモード.
        {
            OnVRUpdate();
        }
        else // CLモード.
        {
            OnAndroidBackButtonUpdate();
        }
    }

    /// <summary>
    /// Android端末の戻るボタン.
    /// </summary>
    private void OnAndroidBackButtonUpdate()
    {
		// Looked up every frame. When the panel is absent, categoryListPanel is null and its check is skipped.
		GameObject categoryListPanel = GameObject.Find("CategoryListPanel");
		bool closedAny = false;
		// One press closes every open overlay together. closedAny records whether anything was
		// closed.
		if (Input.GetKeyDown(KeyCode.Escape))
        {
			// In Menu mode a press closes overlays or asks to quit; in any other mode it goes to
			// the video back handler.
			if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
            {
			
				if (DialogManager.Instance.IsShow) 
				{
                    OnCloseDialog();
					closedAny = true;
				}
				if (MenuContext.Instance.ScenarioDetailController.IsPanelOpen ()) 
				{
					OnClosePanel();
					closedAny = true;
				}
				if (categoryListPanel != null && categoryListPanel.GetComponent<CategoryListPanel> ().IsShow) 
				{
                    OnClosePanel();
					closedAny = true;
				}
				// Cancelling the Facebook button counts as a closure, so that press does not open
				// the quit dialog.
				if (FacebookManager.Instance.IsShowButton) 
				{
                    FacebookManager.Instance.CancelClick();
					closedAny = true;
				}
			
				// This early return comes after the closures, so overlays still close during a
				// fade, but the quit dialog is never offered until the fade completes.
				if (!VideoManager.Instance.IsFadeComplete)
				{
					return;
				}

                // For example, with a dialog open, the first press closes it and a second press
                // opens the quit dialog. closedAny is set even on a sync client, where the close
                // helpers do nothing locally.
                if (!closedAny)
                {
                    DialogManager.Instance.ShowApplicationQuitDialog(new Action(OnApplicaitonQuit), null);
                }
            }
            else
            {
                OnVideoForAndroidBackButton();
            }
        }
    }

    /// <summary>
    /// Closes either the scenario detail panel or the category list panel, whichever the caller
    /// found open, following the server, standalone or client rule.
    /// </summary>
    private void OnClosePanel()
    {
        MenuContext context = MenuContext.Instance;
        if (context.IsSyncServerValid)
        {
            context.ForceClosePanel();
            context.m_ObjectSync.CallRpcForceClosePanel();
        }
        else if (!context.IsSyncClientValid)
        {
            context.ForceClosePanel();
        }
    }

    private void OnCloseDialog()
    {
        MenuContext context = MenuContext.Instance;
        if (context.IsSyncServerValid)
        {
            context.ForceCloseDialog();
            MenuContext.Instance.m_ObjectSync.CallRpcForceCloseDialog();
        }
        else if (!context.IsSyncClientValid)
        {
            context.ForceCloseDialog();
        }
    }

    /// <summary>
    /// Forwards the back key to the video player outside Menu mode and relays it when this device
    /// is the sync server.
    /// </summary>
    private void OnVideoForAndroidBackButton()
    {
        VideoManager videoMgr = VideoManager.Instance;
        if (MenuContext.Instance.IsSyncServerValid)
        {
            videoMgr.OnAndroidBackButton();
            MenuContext.Instance.m_ObjectSync.CallRpcAndroidBackButton();
        }
        else if (!MenuContext.Instance.IsSyncClientValid)
        {
            videoMgr.OnAndroidBackButton();
        }
    }

    /// <summary>
    /// VR時の更新.
    /// </summary>
    private void OnVRUpdate()
    {
		GameObject categoryListPanel = GameObject.Find("CategoryListPanel");

        // Any of three keys counts as the VR back action, and only in Menu mode; in other modes VR
        // presses do nothing.
        if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
            {
                if (DialogManager.Instance.IsShow)
                {
                    OnCloseDialog();
                }
                if (MenuContext.Instance.ScenarioDetailController.IsPanelOpen())
                {
                    OnClosePanel();
                }
                if (categoryListPanel != null && categoryListPanel.GetComponent<CategoryListPanel>().IsShow)
                {
                    OnClosePanel();
                }
                // Unlike the back-key path, a shown Facebook button is not cancelled here; it only
                // blocks the lens switch.
                if (FacebookManager.Instance.IsShowButton)
                {
                    return;
                }

                if (!VideoManager.Instance.IsFadeComplete)
                {
                    return;
                }

                // The same press that closed overlays also switches the lens; closing something
                // does not stop the switch.
                ToggleVRDevice();
            }
        }
    }

    /// <summary>
    /// The sync server sends the quit RPC first and delays its own Application.Quit by 0.5 seconds.
    /// A sync client does not quit from this call.
    /// </summary>
    public void OnApplicaitonQuit()
    {
        if (MenuContext.Instance.IsSyncServerValid)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcOnApplicationQuit();
            Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(complete =>
            {
                Application.Quit();
            });
        }
        else if (!MenuContext.Instance.IsSyncClientValid)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Switches to lens Two. The server also sends the lens name as a string RPC before switching
    /// itself.
    /// </summary>
    private void ToggleVRDevice()
    {
        if (MenuContext.Instance.IsSyncServerValid)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcVRBackButtonPressed(Constants.LensType.Two.ToString());
            MenuContext.Instance.SwitchLens(Constants.LensType.Two, null);
        }
        else if (!MenuContext.Instance.IsSyncClientValid)
        {
            MenuContext.Instance.SwitchLens(Constants.LensType.Two, null);
        }
    }
    #endregion
}
