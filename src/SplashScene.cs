using UnityEngine;

public class SplashScene : SceneBase
{
    public TopAnimation topAnimation;
    public TopAnimationGearVR topAnimationGearVR;

    public GameObject CursorGO;

    //2948 Android Permission ストレージ権限取得
    public PermissionController m_PermissionController;

    public override void Init(object args)
    {
        if (topAnimation != null)
        {
            StartCoroutine(m_PermissionController.RequestPermissionCoroutine());

            topAnimation.Initialize();
        }
        else if (topAnimationGearVR != null)
        {
            topAnimationGearVR.Initialize();
        }
    }

    public override void Prepare()
    {
        if (topAnimation != null)
        {
            topAnimation.DoAnimation();
        }
    }

    // アニメーション_GearVR_TopBG_Foの終了タイミング
    public void ShowCursor()
    {
#if !UNITY_EDITOR
        CursorGO.SetActive(true);
#endif
    }
}
