// Stand-in for DOTween (DG.Tweening): the DOTween entry points and the hidden runner that advances tweens each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>Lives on the hidden "[DOTween]" object and advances every tween once a frame.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Tick(Time.deltaTime); }
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent runner;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Register(s);
            return s;
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Make(null, () => getter(), c => setter(c), endValue, duration, Tweener.Lerp);
        }

        internal static void Register(Tween t)
        {
            if (runner == null)
            {
                // A missing runner means a fresh engine (a restart destroys the old one): tweens of the old one are dropped.
                active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            active.Add(t);
        }

        internal static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (!t.active || t.sequenced || !t.playing) continue;
                if (t.hasTarget && t.target == null) { t.Kill(); continue; } // target destroyed
                try { t.Step(dt); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
            active.RemoveAll(t => !t.active || t.sequenced);
        }
    }
}
