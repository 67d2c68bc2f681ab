/*
 * Tracks one asset load: progress starts at 0, and Done stores the asset, marks completion and
 * reports progress 1. Both methods are virtual so subclasses can react to either step.
 */
using UnityEngine;

public class LoadAsyncOperation<T> where T : Object
{
    public LoadAsyncOperation()
    {
        Progress = 0f;
        IsDone = false;
    }

    public float Progress { get; private set; }
    public bool IsDone { get; private set; }
    public T Asset { get; private set; }

    public virtual void Done(T asset)
    {
        Asset = asset;
        IsDone = true;
        // IsDone is set first, so an overriding UpdateProgress already sees the finished state.
        UpdateProgress(1f);
    }

    public virtual void UpdateProgress(float progress)
    {
        Progress = progress;
    }
}
