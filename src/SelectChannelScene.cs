/*
 * The channel-selection scene. Init unloads an active cardboard XR device and the gyro, stores
 * isCardboard as false, keeps the channel panel hidden and fades in. OnActiveAsync then waits one
 * second, hides any loading view, deletes the saved sync channel key and shows the panel.
 * SceneChange fades out and loads the 3DMenu scene, passing on the MenuInitSceneParameter received
 * in Init.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.XR;

public class SelectChannelScene : SceneBase
{
    #region inner classes

    #endregion

    #region private fields

    private MenuInitSceneParameter m_MenuParam;

    #endregion

    #region public fields

    public GameObject ChannelPanel;
    public BaseVRCotroller vrController;

    #endregion

    #region inspector fields

    [SerializeField]
    private Camera MainCamera;
    [SerializeField]
    private GameObject CursorPrefab;
    [SerializeField]
    private GameObject OvrEmulationPrefab;

    #endregion

    #region private fields(VRScene)

    private GameObject CursorGO;

    #endregion

    #region mono methods

    #endregion

    #region public methods

    public override void Init(object args)
    {
        // Only a loaded cardboard device is handled. Loading the empty device name leaves no XR
        // device, and XR and gyro updates are then switched off.
        if (!string.IsNullOrEmpty(XRSettings.loadedDeviceName)
            &&
            XRSettings.loadedDeviceName == "cardboard")
        {
            // Font_Zoom_InのためにUIが反転していた問題を解決する
            XRSettings.LoadDeviceByName(string.Empty);
            XRSettings.enabled = false;
		    Debug.LogError("Input gyro enabled" + Input.gyro.enabled);
            Input.gyro.updateInterval = 0f;
            Input.gyro.enabled = false;
        }

        //isCardboard無効化
        PlayerPrefs.SetString("isCardboard", "false");
        // Written out at once rather than waiting for PlayerPrefs to save on its own.
        PlayerPrefs.Save();

        ChannelPanel.SetActive(false);

        // Any other argument type leaves m_MenuParam null, and SceneChangeAsync then passes that
        // null to the menu scene.
        if (args is MenuInitSceneParameter)
        {
            this.m_MenuParam = args as MenuInitSceneParameter;
        }

        var effectArgs = new FadeTransiton.Args(Color.black, 0.5f, 0.8f);
        TransitionViewer.Instance.Show(
            "FadeTransition",
            effectArgs,
            OnActiveAsync);
    }

    public override void Prepare()
    {
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>
    public void SceneChange()
    {
        FadeTransiton.Args args = new FadeTransiton.Args(Color.black, 0.8f, 0.8f);
        TransitionViewer.Instance.Show("FadeTransition", args, SceneChangeAsync);
    }

    /// <summary>
    /// 解像度選択ダイアログ 非表示処理
    /// </summary>
    public void HiddenChannelPanel()
    {
        ChannelPanel.SetActive(false);
    }
    #endregion

    #region private methods

    private IEnumerator SceneChangeAsync()
    {
        HiddenChannelPanel();

        // Waits one frame after hiding the panel before starting the scene change.
        yield return null;

        SingletonMonoBehaviour<SceneChanger>.Instance.Change(
            "3DMenu",
            this.m_MenuParam,
            "FadeTransition");
    }

    private IEnumerator OnActiveAsync()
    {
        yield return new WaitForSeconds(1.0f);
        if(SingletonMonoBehaviour<LoadingView>.Instance.IsShow())
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
        }
        PlayerPrefs.DeleteKey("Select_Sync_Channel");
        ChannelPanel.SetActive(true);
    }
    #endregion
}
