/*
 * Maps the Gear VR back key to leaving content or closing menu overlays, once per call to
 * OnUpdate, which its owner must make each frame. In Contents mode it stops the progress circle,
 * runs the video back handler and relays an RPC when this device is the sync server. In Menu mode
 * it closes a shown dialog, otherwise a scenario detail panel if one exists, with no sync call.
 */
using UnityEngine;
using VELDAZA.Dialog;

/// <summary>
/// GearVRボタンコントローラー.
/// </summary>
public class GearVRButtonController
{
    #region 定数・列挙型宣言
    private const float BASE_ROTATE_VELOCITY = 20.0f;
    private const float MAX_ACCELERATION = 0.4f;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="_target"> "TouchToRotate" </param>
    public GearVRButtonController(GameObject _target)
    {
    }

    #endregion

    #region メソッド
    /// <summary>
    /// 操作の入力を受け付ける.
    /// </summary>
    public void OnUpdate()
    {
        // GetKeyUp acts on release, not on press.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnGearVRBackButton();
        }
    }

    public void OnGearVRBackButton()
    {
        VideoManager videoMgr = VideoManager.Instance;
        if (MenuContext.Instance.Mode == Constants.MainMode.Contents)
        {
            MenuContext.Instance.GetProgressCircle<ProgressCircle>().StopProgress();
            videoMgr.OnAndroidBackButton();
            // The local back action runs on every device; only the RPC depends on the server role.
            if (MenuContext.Instance.IsSyncServerValid)
            {
                MenuContext.Instance.m_ObjectSync.CallRpcAndroidBackButton();
            }
        }
        else if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
        {
            if (DialogManager.Instance.IsShow)
            {
                MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().StopProgress();
                MenuContext.Instance.ForceCloseDialog();
            }
            else
            {
                // The dialog takes precedence, so each release closes one overlay. The panel is
                // found by its clone name.
                if(GameObject.Find("ScenarioDetailPanel(Clone)") != null)
                {
                    MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().StopProgress();
                    MenuContext.Instance.ForceClosePanel();
                }
            }
        }
    }
    #endregion
}
