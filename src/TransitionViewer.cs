/*
 * Runs a transition found by name among this object's children in a fixed order: Init, a timed
 * before phase, CoreLogicStart, the caller's core coroutine to its end, CoreLogicEnd, a timed
 * after phase, Terminate, then the end callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the transition named by its child object: the before phase, the core coroutine, the after
/// phase, then the end callback.
/// </summary>
public class TransitionViewer : SingletonMonoBehaviour<TransitionViewer>
{
    public Camera TransitionCamera;

    public void Show(string transitionName, object args, Func<IEnumerator> core, Action end = null)
    {
        StartCoroutine(ShowAsync(transitionName, args, core, end));
    }

    IEnumerator ShowAsync(string transitionName, object args, Func<IEnumerator> core, Action end)
    {
        // transitionName must name a child that carries a TransitionBase; otherwise this line
        // throws and nothing else runs.
        var transition = transform.Find(transitionName).GetComponent<TransitionBase>();
        transition.Init(args);

        yield return Phase(transition.GetBeforeTransitonSeconds(), transition.BeforeTransition);

        transition.CoreLogicStart();
        if (core != null)
        {
            // Nested through StartCoroutine so that CoreLogicEnd and the after phase wait until
            // core, such as a scene load, has finished.
            yield return StartCoroutine(core());
        }
        transition.CoreLogicEnd();

        yield return Phase(transition.GetAfterTransitionSeconds(), transition.AfterTransition);

        transition.Terminate();
        if (end != null)
        {
            end();
        }
    }

    /// <summary>
    /// step gets 0 first, then elapsed/seconds once per frame, and always 1 last: 0.5 s at 0.25 s
    /// frames gives 0, 0.5, 1. With 0 s the loop is skipped, so only 1 is sent and nothing is
    /// divided by zero.
    /// </summary>
    IEnumerator Phase(float seconds, Action<float> step)
    {
        for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
        {
            step(elapsed / seconds);
            yield return null;
        }
        step(1f);
    }
}
