/*
 * Drives a GearVR headset: Init resets the camera rotation and fixes the lens mode to Two. Video
 * playing is tracked as one bit in the shared m_StateFlag, which VideoStartSetting sets,
 * VideoEndSetting clears and IsVideoStart reads. GPU and CPU level requests are accepted and do
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// GearVR用のVRコントローラ。ヘッドセットなので常に二眼
/// </summary>
public class GearController : BaseVRCotroller
{
    /// <summary>
    /// タッチパッドなどの入力
    /// </summary>
    private GearVrInputController m_InputController;

    public override Constants.VRType GetVRType
    {
        get { return Constants.VRType.GearVR; }
    }

    public override bool IsVideoStart
    {
        get { return (m_StateFlag & StateFlag.VideoPlaying) != 0; }
    }

    public override void Init(Camera mainCamera)
    {
        mainCamera.transform.localRotation = Quaternion.identity;
        m_LensType = Constants.LensType.Two;
        // Uses |= so other bits already in the base-class state flags are kept.
        m_StateFlag |= StateFlag.Setup;
    }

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
        // Each call makes a new input controller and replaces the one held before.
        m_InputController = new GearVrInputController(UpdateOwner);
    }

    public override void VideoStartSetting()
    {
        m_StateFlag |= StateFlag.VideoPlaying;
    }

    /// <summary>
    /// 動画終了時の設定
    /// </summary>
    public void VideoEndSetting()
    {
        m_StateFlag &= ~StateFlag.VideoPlaying;
    }
}
