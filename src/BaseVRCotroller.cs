/*
 * Defines the shared base for VR controllers. Subclasses implement camera, performance-level and
 * input setup, while this class holds the lens type, state flags, sync mode and an optional
 * standalone input module. A single static instance is created on first request as a
 * CardboardController and dropped again when that instance is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseVRCotroller
{
#region Private Functions
    /// <summary>
    /// Shared instance handed out by GetController; it stays null until the first request and again
    /// after Destroy.
    /// </summary>
    private static BaseVRCotroller controller;

    /// <summary>
    /// Bit flags, so both states can be held in m_StateFlag at once.
    /// </summary>
    [System.FlagsAttribute]
    public enum StateFlag
    {
        VideoPlaying  = 1 << 0,
        Setup         = 1 << 1,
    }

#endregion
    public Constants.LensType m_LensType { get; protected set; }
    protected StateFlag       m_StateFlag;
    public SyncMode m_SyncMode;

    public virtual Constants.VRType GetVRType { get; }

    public bool IsToggleDevice { get; protected set; }

    public abstract bool IsVideoStart { get; }

    protected StandaloneInputModule StandaloneInputModule;

    public enum SyncMode
    {
        None   = 0,
        Client = 1,
        Server = 2,
    }

    protected GameObject m_EditorEmulator;

    public TouchToRotate m_TouchToRotate;

    public abstract void Init(Camera mainCamera);
    public abstract void SetGpuLevel(int level);
    public abstract void SetCpuLevel(int level);
    public abstract void SetupInputModule(StandaloneInputModule _StandaloneInputModule);
    public abstract void SetUpInput(GameObject UpdateOwner);
    public abstract void VideoStartSetting();

    public virtual void SetVRMode(Constants.LensType type, System.Action toggleEndCallback) { }
    public virtual void ToggleVR(System.Action EndCallback) { }


    /// <summary>
    /// Skips silently while StandaloneInputModule is null.
    /// </summary>
    public void SetStandaloneEnabled(bool active)
    {
        if (StandaloneInputModule != null)
        {
            Debug.Log("SetStandaloneEnabled");
            StandaloneInputModule.enabled = active;
        }
    }

    public virtual void Clear()
    {
        m_SyncMode = SyncMode.None;
    }

    public virtual void Recenter()
    {

    }

    public virtual void OnUpdate()
    {

    }

    /// <summary>
    /// Clears the shared instance only if it is this object, so destroying a stale controller
    /// leaves a newer one in place; the next GetController after a clear builds a fresh
    /// CardboardController.
    /// </summary>
    public virtual void Destroy()
    {
        if (controller == this)
        {
            controller = null;
        }
    }

    public static BaseVRCotroller GetController()
    {
        if (controller == null)
        {
            controller = new CardboardController();
        }

        return controller;
    }
}
