using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR;

/// <summary>
/// Cardboard用のVRコントローラ
/// 二眼(Two)の時はcardboardのXRデバイスを読み込み視点は頭の向き、一眼(Single)の時はXRデバイスを外しドラッグで視点を回す
/// </summary>
public class CardboardController : BaseVRCotroller
{
    /// <summary>
    /// 二眼表示のXRデバイス名
    /// </summary>
    private const string CardboardDeviceName = "cardboard";

    /// <summary>
    /// 戻るボタンなどの入力
    /// </summary>
    private CardboardInputController m_InputController;

    public override Constants.VRType GetVRType
    {
        get { return Constants.VRType.Cardboard; }
    }

    public override bool IsVideoStart
    {
        get { return (m_StateFlag & StateFlag.VideoPlaying) != 0; }
    }

    /// <summary>
    /// The lens is the one chosen on the Insert_Cardboard screen ("isCardboard"); the camera starts
    /// looking straight ahead.
    /// </summary>
    public override void Init(Camera mainCamera)
    {
        mainCamera.transform.localRotation = Quaternion.identity;

        bool isCardboard = PlayerPrefs.GetString(Constants.PlayerPrefsConstants.isCardboard, "false") == "true";
        SetLensType(isCardboard ? Constants.LensType.Two : Constants.LensType.Single);

        m_StateFlag |= StateFlag.Setup;
    }

    //Cardboardには性能レベルの設定が無い
    public override void SetGpuLevel(int level)
    {
    }

    public override void SetCpuLevel(int level)
    {
    }

    public override void SetupInputModule(StandaloneInputModule _StandaloneInputModule)
    {
        StandaloneInputModule = _StandaloneInputModule;
    }

    /// <summary>
    /// 入力を毎フレーム更新するオブジェクトを設定する
    /// </summary>
    public override void SetUpInput(GameObject UpdateOwner)
    {
        m_InputController = new CardboardInputController(UpdateOwner);
        m_TouchToRotate = new TouchToRotate(UpdateOwner, GameObject.Find("TouchToRotate"));
        m_InputController.m_TouchToRotate = m_TouchToRotate;
        // Dragging turns the view only without the viewer; with it the head turns the view.
        m_TouchToRotate.SlideEnabled = (m_LensType == Constants.LensType.Single);
    }

    public override void VideoStartSetting()
    {
        m_StateFlag |= StateFlag.VideoPlaying;
    }

    /// <summary>
    /// 動画終了時の設定
    /// </summary>
    /// <param name="slideEnabled">ドラッグで視点を回すか。nullならレンズに合わせる（一眼の時だけ回す）</param>
    public void VideoEndSetting(bool? slideEnabled)
    {
        m_StateFlag &= ~StateFlag.VideoPlaying;

        if (m_TouchToRotate != null)
        {
            m_TouchToRotate.SlideEnabled = slideEnabled ?? (m_LensType == Constants.LensType.Single);
        }
    }

    /// <summary>
    /// 動画の視線入力を二眼の時だけ使う（true）か、一眼でも使う（false）。二眼ではどちらでも有効
    /// </summary>
    public void SetGazeInputVRModeOnly(bool enabled)
    {
        MenuContext.Instance.ValidGetGazeInput(!enabled || m_LensType == Constants.LensType.Two);
    }

    /// <summary>
    /// 一眼と二眼を切り替えて、切り替え後の処理を呼ぶ
    /// </summary>
    public override void ToggleVR(System.Action EndCallback)
    {
        if (m_LensType == Constants.LensType.Two)
        {
            SetLensType(Constants.LensType.Single);
        }
        else
        {
            SetLensType(Constants.LensType.Two);
        }
        // The next start opens in the lens chosen last.
        PlayerPrefs.SetString(Constants.PlayerPrefsConstants.isCardboard, m_LensType == Constants.LensType.Two ? "true" : "false");

        EndCallback();
    }

    /// <summary>
    /// The XR device change takes effect from the next frame, as XRSettings loads devices.
    /// </summary>
    private void SetLensType(Constants.LensType type)
    {
        m_LensType = type;

        if (type == Constants.LensType.Two)
        {
            XRSettings.LoadDeviceByName(CardboardDeviceName);
        }
        else
        {
            XRSettings.LoadDeviceByName(string.Empty);
        }

        if (m_TouchToRotate != null)
        {
            m_TouchToRotate.SlideEnabled = (type == Constants.LensType.Single);
        }
    }
}
