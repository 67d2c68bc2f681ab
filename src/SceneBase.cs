using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root script of every scene. Boots the app on Awake; on Start runs Init with the arguments that
/// SceneChanger handed over (null when the scene was loaded directly), then Prepare.
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
    static bool s_HasNextArgs;
    static object s_NextArgs;

    /// <summary>
    /// SceneChanger stores the arguments for the scene it is about to load.
    /// </summary>
    public static void SetNextArgs(object args)
    {
        s_HasNextArgs = true;
        s_NextArgs = args;
    }

    protected virtual void Awake()
    {
        AppBoot.Init();
    }

    protected virtual void Start()
    {
        object args = s_HasNextArgs ? s_NextArgs : null;
        s_HasNextArgs = false;
        s_NextArgs = null;

        Init(args);
        Prepare();
        SetDebugMenu();
    }

    [System.Diagnostics.Conditional("DEBUG_MODE")]
    void SetDebugMenu()
    {
        DebugSystem.Instance.SetMenuItems(this, GetDebugMenuItems());
    }

    public virtual void Init(object args)
    {
    }

    public virtual void Prepare()
    {
    }

    /// <summary>
    /// シーン終了時（次のシーンの読み込み前）
    /// </summary>
    public virtual void Terminate()
    {
    }

    /// <summary>
    /// Debug menu label -> name of a method of the scene.
    /// </summary>
    protected virtual Dictionary<string, object> GetDebugMenuItems()
    {
        return new Dictionary<string, object>();
    }
}
