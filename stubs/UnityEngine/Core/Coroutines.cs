// Stand-in for UnityEngine (engine core): coroutines, yield instructions, AsyncOperation, Invoke scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until) return true;
                m_Until = -1f;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Wait m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal object m_Target;                 // the Coroutine or AsyncOperation waited for
        internal List<Coroutine> m_Waiters;
        internal Coroutine() { }
    }

    /// <summary>An operation that completes over frames; the "is done" check is virtual for subclasses.</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        float m_Progress;
        bool m_CompletedFired;
        Action<AsyncOperation> m_Completed;
        internal Func<AsyncOperation, bool> m_Step;     // engine-driven operations: called each frame until it returns true

        public AsyncOperation() { Coroutines.Track(this); }

        public virtual bool isDone { get { return m_IsDone; } }
        public virtual float progress { get { return m_IsDone ? 1f : m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (m_CompletedFired) Safe(value); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        protected internal void SetProgress(float p) { m_Progress = p; }
        /// <summary>Marks the operation done and raises <c>completed</c>.</summary>
        protected internal void SetDone()
        {
            m_IsDone = true;
            m_Progress = 1f;
            FireCompleted();
        }
        internal void FireCompleted()
        {
            if (m_CompletedFired) return;
            m_CompletedFired = true;
            var c = m_Completed; m_Completed = null;
            if (c != null) Safe(c);
        }
        internal bool CompletedFired { get { return m_CompletedFired; } }
        void Safe(Action<AsyncOperation> a)
        {
            try { a(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        /// <summary>
        /// Before the request is done this stub returns null. Unity instead stalls until the asset
        /// has loaded and then returns it.
        /// </summary>
        public Object asset { get { return isDone ? m_Asset : null; } }
    }

    /// <summary>The coroutine and Invoke scheduler driven by the frame loop.</summary>
    internal static class Coroutines
    {
        internal enum Wait { None, NextFrame, Seconds, Fixed, EndOfFrame, Coroutine, Async }

        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Name; public MethodInfo Method; public float Due; public float Rate;
        }

        static List<Coroutine> s_Running = new List<Coroutine>();
        static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static List<AsyncOperation> s_Ops = new List<AsyncOperation>();

        internal static void Reset()
        {
            s_Running = new List<Coroutine>();
            s_Invokes = new List<InvokeEntry>();
            lock (s_OpsLock) s_Ops = new List<AsyncOperation>();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = name };
            co.m_Stack.Push(routine);
            owner.m_Coroutines.Add(co);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
            s_Running.Remove(co);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in mb.m_Coroutines.ToArray()) Stop(c);
        }

        static void Finish(Coroutine co)
        {
            Stop(co);
            var waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null) return;
            foreach (var w in waiters)
            {
                if (w.m_Done || w.m_Wait != Wait.Coroutine) continue;
                w.m_Wait = Wait.None;
                Step(w);
            }
        }

        /// <summary>Runs the coroutine until its next yield that has to wait.</summary>
        static void Step(Coroutine co)
        {
            co.m_Wait = Wait.None;
            co.m_Target = null;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    co.m_Waiters = null;   // as Unity: whoever waits on a failed coroutine is never resumed
                    Stop(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                if (SetWait(co, top.Current)) return;
            }
        }

        /// <summary>Returns true if the coroutine must wait; false to continue at once.</summary>
        static bool SetWait(Coroutine co, object y)
        {
            co.m_Frame = Time.frameCount + 1;
            switch (y)
            {
                case null:
                    co.m_Wait = Wait.NextFrame; return true;
                case WaitForSeconds w:
                    co.m_Wait = Wait.Seconds; co.m_Until = Time.time + w.m_Seconds; return true;
                case WaitForFixedUpdate _:
                    co.m_Wait = Wait.Fixed; return true;
                case WaitForEndOfFrame _:
                    co.m_Wait = Wait.EndOfFrame; co.m_Frame = Time.frameCount; return true;
                case Coroutine c:
                    if (c.m_Done) return false;
                    (c.m_Waiters ??= new List<Coroutine>()).Add(co);
                    co.m_Wait = Wait.Coroutine; co.m_Target = c; return true;
                case AsyncOperation op:
                    if (op.isDone) return false;
                    co.m_Wait = Wait.Async; co.m_Target = op; return true;
                case IEnumerator e:
                    co.m_Stack.Push(e); return false;
                default:
                    co.m_Wait = Wait.NextFrame; return true;
            }
        }

        static bool OwnerAlive(Coroutine co)
        {
            var o = co.m_Owner;
            if (!o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy) return true;
            Stop(co);
            return false;
        }

        internal static void AfterFixedUpdate()
        {
            foreach (var co in s_Running.ToArray())
                if (!co.m_Done && co.m_Wait == Wait.Fixed && OwnerAlive(co)) Step(co);
        }

        internal static void AfterUpdate()
        {
            int frame = Time.frameCount;
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                bool ready;
                switch (co.m_Wait)
                {
                    case Wait.NextFrame: ready = frame >= co.m_Frame; break;
                    case Wait.Seconds: ready = frame >= co.m_Frame && Time.time >= co.m_Until; break;
                    case Wait.Async: ready = SafeIsDone((AsyncOperation)co.m_Target); break;
                    default: ready = false; break;
                }
                if (ready && OwnerAlive(co)) Step(co);
            }
            RunInvokes();
        }

        internal static void EndOfFrame()
        {
            int frame = Time.frameCount;
            foreach (var co in s_Running.ToArray())
                if (!co.m_Done && co.m_Wait == Wait.EndOfFrame && co.m_Frame <= frame && OwnerAlive(co)) Step(co);
        }

        static bool SafeIsDone(AsyncOperation op)
        {
            try { return op.isDone; } catch (Exception e) { Debug.LogException(e); return true; }
        }

        // ---- async operations ----
        static readonly object s_OpsLock = new object();
        internal static void Track(AsyncOperation op) { lock (s_OpsLock) s_Ops.Add(op); }

        /// <summary>Steps engine-driven operations and raises <c>completed</c> for those that finished.</summary>
        internal static void PollOperations()
        {
            AsyncOperation[] ops;
            lock (s_OpsLock) ops = s_Ops.ToArray();
            foreach (var op in ops)
            {
                if (op.m_Step != null && !op.isDone)
                {
                    bool done;
                    try { done = op.m_Step(op); } catch (Exception e) { Debug.LogException(e); done = true; }
                    if (done) { op.m_Step = null; op.SetDone(); }
                }
                if (!op.CompletedFired && SafeIsDone(op)) op.FireCompleted();
                if (op.CompletedFired) lock (s_OpsLock) s_Ops.Remove(op);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            var m = Engine.FindMethod(mb.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            var e = new InvokeEntry { Owner = mb, Name = name, Method = m, Due = Time.time + Math.Max(0f, time), Rate = rate };
            mb.m_Invokes.Add(e);
            s_Invokes.Add(e);
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (var e in mb.m_Invokes.ToArray())
                if (name == null || e.Name == name) { mb.m_Invokes.Remove(e); s_Invokes.Remove(e); }
        }

        static void RunInvokes()
        {
            float now = Time.time;
            foreach (var e in s_Invokes.ToArray())
            {
                if (now < e.Due || !s_Invokes.Contains(e)) continue;
                if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.Rate > 0f) e.Due += e.Rate;
                else { s_Invokes.Remove(e); e.Owner.m_Invokes.Remove(e); }
                Engine.Invoke(e.Owner, e.Method, null);
            }
        }
    }
}
