/*
 * Base for actions tied to a menu progress circle: subclasses supply OnUpdate and OnAction. The
 * held MonoBehaviour runs coroutines, and the circle is attached later through SetProgressCirle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class ProgressActionState 
{
    public ProgressCircleforMenu progressCircle;
    public MonoBehaviour behaviour;
    public IEnumerator m_ExecAction;

    public ProgressActionState(MonoBehaviour behaviour)
    {
        this.behaviour = behaviour;
    }

    /// <summary>
    /// ProgressCircleからコールされる.
    /// </summary>
    public abstract void OnUpdate();
    public abstract void OnAction();
    protected virtual void ShowDialog()
    {}

    public void Couroutine(Action action)
    {
        behaviour.StartCoroutine(m_ExecAction);
    }

    /// <summary>
    /// Needs SetProgressCirle to have been called first; until then progressCircle is null and this
    /// throws.
    /// </summary>
    public void StopProgress()
    {
        progressCircle.StopProgress();
    }

    public void SetProgressCirle(ProgressCircleforMenu circle)
    {
        progressCircle = circle;
    }   
}
