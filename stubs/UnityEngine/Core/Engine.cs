// Stand-in for UnityEngine (engine core): the host API (options, frame loop) and script message dispatch.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public sealed class EngineOptions
    {
        public string DataRoot;
        public string StreamingAssetsPath;
        public bool Paced = true;
        public string Identifier = "com.example.app", Version = "1.0", ProductName = "App";
        public SystemLanguage Language = SystemLanguage.English;
        public NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public Dictionary<string, string> HostMap = new Dictionary<string, string>();
        public Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();
        /// <summary>Scene or prefab content (by scene name, Resources path or prefab name) that blank placeholders do not give.</summary>
        public Dictionary<string, SceneContent> Content = new Dictionary<string, SceneContent>();
        public string FirstScene;
        public TextWriter Out = Console.Out;
    }

    /// <summary>What a job needs of a scene or a prefab beyond blank placeholders, in its plainest form.</summary>
    public sealed class SceneContent
    {
        /// <summary>Objects by path from the scene's roots (or the prefab's root), with the scripts that sit together on each.</summary>
        public Dictionary<string, Type[]> Objects = new Dictionary<string, Type[]>();
        /// <summary>"Script.field" -> the objects (paths under the script's object, or from the roots with a leading "/"), blank
        /// assets (names) or prefabs (names in EngineOptions.Content) that the reference, array or list holds; none for a
        /// reference the scene leaves empty; a number for a number field.</summary>
        public Dictionary<string, string[]> Fields = new Dictionary<string, string[]>();
    }

    public static class Engine
    {
        static EngineOptions s_Options = new EngineOptions();
        public static EngineOptions Options { get { return s_Options; } }
        public static bool QuitRequested { get; internal set; }
        public static event Action<string> SceneChanged;
        public static float FrameTime { get { return Time.time; } }

        internal static readonly object OutLock = new object();
        internal static void WriteOut(string line)
        {
            lock (OutLock) { try { s_Options.Out?.WriteLine(line); s_Options.Out?.Flush(); } catch (ObjectDisposedException) { } }
        }

        // ---- lifecycle ----
        static bool s_Started, s_InFrame;
        static readonly Stopwatch s_Clock = new Stopwatch();
        static double s_LastFrameStart, s_NextFrameAt;

        public static void Start(EngineOptions o)
        {
            // objects of an earlier run are gone (they compare equal to null), without messages
            foreach (var go in World.AllObjects())
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (var b in s_Behaviours) b.m_Destroyed = true;
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            s_Options = o ?? new EngineOptions();
            if (string.IsNullOrEmpty(s_Options.DataRoot)) s_Options.DataRoot = Path.Combine(Path.GetTempPath(), "unity-standin");
            QuitRequested = false;
            s_Behaviours = new List<Behaviour>();
            s_Destroys = new List<KeyValuePair<Object, float>>();
            while (s_Posts.TryDequeue(out _)) { }
            s_Work = 0;
            Coroutines.Reset();
            World.Reset();
            Time.Reset();
            Screen.Reset();
            Input.Reset();
            Application.Reset();
            Debug.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            RenderState.Reset();                    // the other areas' static state
            EventSystems.UIStandIn.Reset();
            foreach (var d in new[] { "persistent", "cache", "streaming", "data" }) Directory.CreateDirectory(Path.Combine(s_Options.DataRoot, d));
            PlayerPrefs.Load();
            s_Clock.Restart();
            s_LastFrameStart = -1;
            s_NextFrameAt = 0;
            s_Started = true;
            if (!string.IsNullOrEmpty(s_Options.FirstScene)) SceneManagement.SceneManager.LoadNow(s_Options.FirstScene, SceneManagement.LoadSceneMode.Single);
        }

        static int s_MainThread = Thread.CurrentThread.ManagedThreadId;
        internal static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_MainThread; } }

        internal static double RealSeconds { get { return s_Clock.Elapsed.TotalSeconds; } }

        internal static int TargetFps { get { int f = Application.targetFrameRate; return f > 0 ? f : 60; } }

        public static void Frame()
        {
            if (!s_Started) throw new InvalidOperationException("Engine.Start first");
            if (s_InFrame) throw new InvalidOperationException("Engine.Frame is not re-entrant");
            s_InFrame = true;
            try { FrameCore(); }
            finally { s_InFrame = false; }
        }

        static void FrameCore()
        {
            if (!s_Options.Paced) WaitForWork();
            double now = RealSeconds;
            float dt;
            if (s_Options.Paced) dt = s_LastFrameStart < 0 ? 1f / TargetFps : (float)(now - s_LastFrameStart);
            else dt = 1f / TargetFps;
            s_LastFrameStart = now;
            Time.BeginFrame(dt);
            DrainPosts();
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessPending();

            RunStarts();
            while (Time.NextFixedStep())
            {
                Dispatch(Msg.FixedUpdate);
                Coroutines.AfterFixedUpdate();
            }
            Time.EndFixed();
            RunStarts();
            Dispatch(Msg.Update);
            Coroutines.AfterUpdate();
            Coroutines.PollOperations();
            Dispatch(Msg.LateUpdate);
            Dispatch(Msg.OnGUI);
            Coroutines.EndOfFrame();
            ProcessDestroys();

            if (s_Options.Paced)
            {
                // a running deadline, so sleep granularity does not add up; reset when far behind
                double period = 1.0 / TargetFps;
                s_NextFrameAt = s_NextFrameAt <= 0 || RealSeconds - s_NextFrameAt > period ? now + period : s_NextFrameAt + period;
                double wait = s_NextFrameAt - RealSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Run(float seconds)
        {
            if (s_Options.Paced)
            {
                double end = RealSeconds + seconds;
                while (RealSeconds < end && !QuitRequested) Frame();
            }
            else
            {
                double end = Time.s_Unscaled + seconds - 1e-6;
                while (Time.s_Unscaled < end && !QuitRequested) Frame();
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double start = s_Options.Paced ? RealSeconds : Time.s_Unscaled;
            while (true)
            {
                if (done()) return true;
                double t = s_Options.Paced ? RealSeconds : Time.s_Unscaled;
                if (t - start >= maxSeconds || QuitRequested) return done();
                Frame();
            }
        }

        internal static void RaiseSceneChanged(string name)
        {
            var h = SceneChanged;
            if (h != null) try { h(name); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- work and posts ----
        static int s_Work;
        static readonly object s_WorkLock = new object();
        static readonly ConcurrentQueue<Action> s_Posts = new ConcurrentQueue<Action>();

        public static void BeginWork() { Interlocked.Increment(ref s_Work); }
        public static void EndWork()
        {
            Interlocked.Decrement(ref s_Work);
            lock (s_WorkLock) Monitor.PulseAll(s_WorkLock);
        }
        public static void Post(Action a)
        {
            if (a == null) return;
            s_Posts.Enqueue(a);
            lock (s_WorkLock) Monitor.PulseAll(s_WorkLock);
        }

        static void WaitForWork()
        {
            if (Volatile.Read(ref s_Work) <= 0 || !s_Posts.IsEmpty) return;
            var deadline = DateTime.UtcNow.AddSeconds(10);
            lock (s_WorkLock)
            {
                while (Volatile.Read(ref s_Work) > 0 && s_Posts.IsEmpty)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) break;
                    Monitor.Wait(s_WorkLock, left);
                }
            }
        }

        static void DrainPosts()
        {
            int n = s_Posts.Count;   // actions posted while draining wait for the next frame
            while (n-- > 0 && s_Posts.TryDequeue(out var a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- behaviours and messages ----
        internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationFocus, OnApplicationQuit, Count }

        static List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly Dictionary<Type, MethodInfo[]> s_MsgCache = new Dictionary<Type, MethodInfo[]>();

        internal static void Register(Behaviour b) { s_Behaviours.Add(b); }

        internal static MethodInfo[] Messages(Type t)
        {
            lock (s_MsgCache)
            {
                if (s_MsgCache.TryGetValue(t, out var arr)) return arr;
                arr = new MethodInfo[(int)Msg.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    var name = ((Msg)i).ToString();
                    int pc = (Msg)i == Msg.OnApplicationPause || (Msg)i == Msg.OnApplicationFocus ? 1 : 0;
                    arr[i] = FindMethod(t, name, pc, typeof(MonoBehaviour));
                }
                s_MsgCache[t] = arr;
                return arr;
            }
        }

        /// <summary>A method by name declared in the type or its bases (any visibility); paramCount -1 = 0 or 1 parameters.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int paramCount, Type stopAt = null)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != stopAt && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo one = null;
                foreach (var m in t.GetMethods(F))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == paramCount || (paramCount == -1 && n == 0)) return m;
                    if (paramCount == -1 && n == 1) one = m;
                }
                if (one != null) return one;
            }
            return null;
        }

        internal static void Send(Behaviour b, Msg msg, object arg = null)
        {
            var m = Messages(b.GetType())[(int)msg];
            if (m == null) return;
            var r = Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            if (r is IEnumerator e && b is MonoBehaviour mb && msg == Msg.Start && mb.m_GameObject.activeInHierarchy)
                Coroutines.Start(mb, e, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }

        /// <summary>Calls a parameterless method by name if the object's type has one (ScriptableObject messages).</summary>
        internal static void CallSimple(Object o, string name)
        {
            var m = FindMethod(o.GetType(), name, 0, typeof(ScriptableObject));
            if (m != null) Invoke(o, m, null);
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool got = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                var m = FindMethod(c.GetType(), name, -1);
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                got = true;
                Invoke(c, m, ps.Length == 1 ? new[] { value } : null);
            }
            return got;
        }

        internal static object CreateObject(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Awake (first time) and OnEnable for one behaviour on an active object.</summary>
        internal static void ActivateComponent(Behaviour b)
        {
            if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Send(b, Msg.Awake); }
            if (b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Send(b, Msg.OnEnable);
            }
        }

        /// <summary>The object just became active in the hierarchy: Awake/OnEnable down its active children.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is Behaviour b) ActivateComponent(b);
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf) ActivateTree(ch.m_GameObject);
        }

        /// <summary>The object just became inactive: OnDisable down the tree, coroutines stopped.</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (b.m_EnableCalled) { b.m_EnableCalled = false; Send(b, Msg.OnDisable); }
                if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf) DeactivateTree(ch.m_GameObject);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 8; round++)
            {
                bool any = false;
                foreach (var b in s_Behaviours.ToArray())
                {
                    if (b.m_Started || !b.m_EnableCalled || b.m_Destroyed) continue;
                    b.m_Started = true;
                    any = true;
                    Send(b, Msg.Start);
                }
                if (!any) return;
            }
        }

        static void Dispatch(Msg msg)
        {
            foreach (var b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || !b.m_EnableCalled || b.m_Destroyed) continue;
                Send(b, msg);
            }
        }

        internal static void SendToAll(Msg msg, object arg)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_EnableCalled && !b.m_Destroyed) Send(b, msg, arg);
        }

        internal static void Unregister(Behaviour b) { s_Behaviours.Remove(b); }

        // ---- destroy queue ----
        static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();

        internal static void QueueDestroy(Object o, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(o, delay > 0 ? Time.time + delay : float.NegativeInfinity));
        }

        static void ProcessDestroys()
        {
            if (s_Destroys.Count == 0) return;
            float now = Time.time;
            var due = new List<Object>();
            s_Destroys.RemoveAll(kv => { if (kv.Value <= now) { due.Add(kv.Key); return true; } return false; });
            foreach (var o in due) if (Object.IsAlive(o)) World.DestroyNow(o);
        }
    }
}
