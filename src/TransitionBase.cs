using UnityEngine;

/// <summary>
/// One screen transition run by TransitionViewer: before phase, core logic, after phase.
/// </summary>
public abstract class TransitionBase : MonoBehaviour
{
    public abstract void Init(object args);

    public abstract float GetBeforeTransitonSeconds();

    /// <summary>processRate goes from 0 to 1.</summary>
    public abstract void BeforeTransition(float processRate);

    public abstract void CoreLogicStart();

    public abstract void CoreLogicEnd();

    public abstract float GetAfterTransitionSeconds();

    /// <summary>processRate goes from 0 to 1.</summary>
    public abstract void AfterTransition(float processRate);

    public abstract void Terminate();
}
