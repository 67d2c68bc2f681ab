// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, Ease, callbacks and the chained settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, while DOTween's Ease has many more; OutQuad is the default both
    /// here and in DOTween.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration, position;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, begun, complete, sequenced, autoKill = true;
        internal TweenCallback onStart, onComplete, onKill;

        /// <summary>Shows the tween at a time from its start (0..duration).</summary>
        internal abstract void Render(float time);
        /// <summary>Puts back what the tween changed, as at its start.</summary>
        internal abstract void Rewind();

        internal void Step(float dt)
        {
            if (!begun) { begun = true; onStart?.Invoke(); }
            position = Math.Min(position + dt, duration);
            Render(position);
            if (position >= duration)
            {
                complete = true;
                playing = false;
                onComplete?.Invoke();
                // OnComplete may have restarted it; only a tween still complete is killed.
                if (complete && autoKill) Kill();
            }
        }

        /// <summary>
        /// Kill takes no argument here; DOTween's Kill takes an optional flag that first completes
        /// the tween.
        /// </summary>
        public void Kill()
        {
            if (!active) return;
            active = false;
            playing = false;
            onKill?.Invoke();
        }

        public Tween Play()
        {
            if (active && !complete) playing = true;
            return this;
        }

        /// <summary>
        /// Restart takes no arguments here, so there is no delay to include or change, unlike
        /// DOTween's Restart.
        /// </summary>
        public void Restart()
        {
            if (!active) return;
            Rewind();
            position = 0;
            begun = false;
            complete = false;
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        readonly Action capture;
        readonly Action<float> apply; // takes the eased fraction
        bool captured;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = Math.Max(0f, duration);
            this.capture = capture;
            this.apply = apply;
        }

        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var t = new Tweener(target, duration, () => start = get(), f => set(lerp(start, end, f)));
            DOTween.Register(t);
            return t;
        }

        internal static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f); }
        internal static Color Lerp(Color a, Color b, float f) { return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f); }

        internal override void Render(float time)
        {
            if (!captured) { captured = true; capture(); }
            float f = duration > 0f ? Math.Min(time / duration, 1f) : 1f;
            apply(Eased(f));
        }

        internal override void Rewind()
        {
            if (captured) apply(0f);
        }

        float Eased(float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                default: return f * (2f - f); // OutQuad, DOTween's default
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<Tween, float>> items = new List<KeyValuePair<Tween, float>>();
        float lastAt;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { Add(t, duration); return this; }
        public Sequence Join(Tween t) { Add(t, lastAt); return this; }
        public Sequence AppendInterval(float interval) { duration += Math.Max(0f, interval); return this; }

        void Add(Tween t, float at)
        {
            t.sequenced = true; // the sequence drives it from now on
            t.playing = false;
            items.Add(new KeyValuePair<Tween, float>(t, at));
            lastAt = at;
            duration = Math.Max(duration, at + t.duration);
        }

        /// <summary>
        /// The sequence's own ease is never applied here: each child gets the sequence time as it
        /// is, whereas DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Render(float time)
        {
            foreach (var item in items.ToArray())
            {
                var t = item.Key;
                if (time < item.Value || t.complete || !t.active) continue;
                if (!t.begun) { t.begun = true; t.onStart?.Invoke(); }
                t.position = Math.Min(time - item.Value, t.duration);
                t.Render(t.position);
                if (t.position >= t.duration) { t.complete = true; t.onComplete?.Invoke(); }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].Key;
                if (t.begun) t.Rewind();
                t.begun = false;
                t.complete = false;
                t.position = 0;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }
}
