/*
 * Creates a touch rotator and a Gear VR button controller, both aimed at the scene object named
 * "TouchToRotate", and drives both from the owner's per-frame update.
 */
using UnityEngine;
using UniRx;
using System;
using UniRx.Triggers;

/// <summary>
/// GearVR入力コントローラ.
/// </summary>
public class GearVrInputController
{
    #region メンバ変数
    /// <summary>
    /// GearVRボタンコントローラ.
    /// </summary>
    private GearVRButtonController m_GearVRButtonControllrer;

    /// <summary>
    /// タッチで回転するスクリプト.
    /// </summary>
    private TouchToRotate m_TouchToRotate;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="UpdateOwner">毎フレーム更新するオブジェクト.</param>
    public GearVrInputController(GameObject UpdateOwner)
    {
        m_TouchToRotate = new TouchToRotate(UpdateOwner, GameObject.Find("TouchToRotate"));
        m_GearVRButtonControllrer = new GearVRButtonController(GameObject.Find("TouchToRotate"));

        UpdateOwner.UpdateAsObservable().Subscribe(_ => OnUpdate());
    }
    #endregion

    #region 更新
    /// <summary>
    /// 更新.
    /// </summary>
    public void OnUpdate()
    {
        // Both controllers are skipped until a MenuContext exists; the button controller reads
        // MenuContext.Instance directly.
        if (MenuContext.Instance != null)
        {
            m_TouchToRotate.OnUpdate();
            m_GearVRButtonControllrer.OnUpdate();
        }
    }
    #endregion
}
