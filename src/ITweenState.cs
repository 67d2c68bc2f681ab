/*
 * Tracks which phase a tween is in and forwards each phase to an optional callback. OnStart,
 * OnUpdate and OnComplete set State before invoking their callback, and OnComplete resets State to
 * None afterwards, so State reads Complete only while the completion callback runs.
 */
using UnityEngine;
using System;

[Serializable]
public class ITweenState
{
    public enum callBackType
    {
        None = 0,
        Start,
        Update,
        Complete,
    }
    public Action OnStartCallback;
    public Action OnUpdateCallback;
    public Action OnCompleteCallback;

    public callBackType State;
    public string Name;
    public GameObject Owner;
    public GameObject TweenOwner;

    public ITweenState(GameObject owner, GameObject TweenOwner)
    {
        this.Owner = owner;
        this.TweenOwner = TweenOwner;
        this.State = callBackType.None;
        // Name is read from owner here, so a null owner throws.
        this.Name = owner.name;
    }

    public void OnUpdate()
    {
        State = callBackType.Update;
        if (OnUpdateCallback != null)
            OnUpdateCallback();
    }

    public void OnStart()
    {
        State = callBackType.Start;
        if (OnStartCallback != null)
            OnStartCallback();
    }

    public void OnComplete()
    {
        State = callBackType.Complete;

        if (OnCompleteCallback != null)
            OnCompleteCallback();

        State = callBackType.None;
    }
}
