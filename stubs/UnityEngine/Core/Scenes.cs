// Stand-in for UnityEngine (engine core): scenes (UnityEngine.SceneManagement) and the object registry.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>One loaded (or once loaded) scene.</summary>
    internal sealed class SceneData
    {
        public int Handle;
        public string Name;
        public int BuildIndex = -1;
        public bool IsLoaded;
        public bool Live;                     // objects in it are active in the hierarchy
        public bool FromTable;                // made from the scene table: a placeholder scene
        public readonly List<GameObject> Roots = new List<GameObject>();
        public readonly PlaceholderScope Scope = new PlaceholderScope();
    }

    /// <summary>Scenes, roots, and walks over the live objects.</summary>
    internal static class World
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static readonly Dictionary<int, SceneData> All = new Dictionary<int, SceneData>();
        internal static SceneData Active, Ddol, Loading;
        static int s_NextHandle;

        internal static void Reset()
        {
            Loaded.Clear(); All.Clear();
            Active = Loading = null;
            s_NextHandle = 0;
            Ddol = NewScene("DontDestroyOnLoad");
            Ddol.IsLoaded = Ddol.Live = true;
        }

        internal static SceneData NewScene(string name)
        {
            var s = new SceneData { Handle = ++s_NextHandle, Name = name };
            All[s.Handle] = s;
            return s;
        }

        /// <summary>Where a new root object goes: the scene being made, else the active scene.</summary>
        internal static SceneData SceneForNew()
        {
            if (Loading != null) return Loading;
            if (Active == null)
            {
                if (Ddol == null) Reset();
                Active = NewScene("Untitled");
                Active.IsLoaded = Active.Live = true;
                Loaded.Add(Active);
            }
            return Active;
        }

        internal static void AddRoot(SceneData s, GameObject go)
        {
            go.m_Transform.m_Parent = null;
            go.m_Scene = s;
            s.Roots.Add(go);
        }

        internal static void MoveRootToScene(GameObject go, SceneData s)
        {
            if (go.m_Scene == s) return;
            bool was = go.activeInHierarchy;
            go.m_Transform.Detach();
            AddRoot(s, go);
            bool now = go.activeInHierarchy;
            if (was != now) { if (now) Engine.ActivateTree(go); else Engine.DeactivateTree(go); }
        }

        /// <summary>Loaded scenes in load order, DontDestroyOnLoad last.</summary>
        internal static IEnumerable<SceneData> Scenes()
        {
            foreach (var s in Loaded.ToArray()) yield return s;
            if (Ddol != null) yield return Ddol;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (var s in Scenes())
                foreach (var r in s.Roots.ToArray())
                    foreach (var go in Walk(r, true)) yield return go;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (var s in Scenes())
                foreach (var r in s.Roots.ToArray())
                    foreach (var go in Walk(r, false)) yield return go;
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (go.m_Destroyed || (activeOnly && !go.activeInHierarchy)) yield break;
            yield return go;
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                foreach (var g in Walk(ch.m_GameObject, activeOnly)) yield return g;
        }

        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            foreach (var go in ActiveObjects())
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
        }

        /// <summary>GameObject.Find: an active object by name, or by a path "a/b" matched against its ancestors.</summary>
        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in ActiveObjects())
                if (MatchesPath(go, parts, rooted)) return go;
            // a placeholder scene makes what is missing (not clones, and not what exists but is inactive)
            var active = Active;
            // Unity's GameObject.Find returns null for any object it does not find. Here, in a
            // live scene made from the table, a path found nowhere, active or not, is built
            // instead. When the path is not rooted, an active object named by the first part is
            // reused, otherwise a new root is made. Each missing child along the path is then
            // created, and an inactive child on the path ends the search with null.
            if (active == null || !active.FromTable || !active.Live || name.EndsWith("(Clone)") || Placeholders.IsPrefabName(parts[0])) return null;
            foreach (var go in AllObjects())
                if (MatchesPath(go, parts, rooted)) return null;
            GameObject first = null;
            if (!rooted) foreach (var go in ActiveObjects()) if (go.m_Name == parts[0]) { first = go; break; }
            if (first == null)
            {
                foreach (var go in AllObjects()) if (go.m_Name == parts[0]) return null;
                first = Placeholders.MakeRoot(parts[0], active);
            }
            var t = first.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.m_GameObject.m_Name == parts[i]) { next = c; break; }
                if (next != null && !next.m_GameObject.activeInHierarchy) return null;
                t = next ?? Placeholders.MakeChild(parts[i], t).transform;
            }
            return t.m_GameObject;
        }

        static bool MatchesPath(GameObject go, string[] parts, bool rooted)
        {
            var t = go.m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_GameObject.m_Name != parts[i]) return false;
                t = t.m_Parent;
            }
            return !rooted || t == null;
        }

        // ---- destruction ----
        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.activeInHierarchy) Engine.DeactivateTree(go);
            go.m_Transform.Detach();
            SendDestroy(go);
        }

        static void SendDestroy(GameObject go)
        {
            if (go.m_Destroyed) return;
            go.m_Destroyed = true;
            foreach (var c in go.m_Components.ToArray()) Finish(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SendDestroy(ch.m_GameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b && b.m_EnableCalled) { b.m_EnableCalled = false; Engine.Send(b, Engine.Msg.OnDisable); }
            Finish(c);
            c.m_GameObject?.m_Components.Remove(c);
        }

        static void Finish(Component c)
        {
            if (c.m_Destroyed) return;
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvokes(mb, null); }
            if (c is Behaviour b)
            {
                Engine.Unregister(b);
                if (b.m_Awoken) Engine.Send(b, Engine.Msg.OnDestroy);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneData Data { get { return World.All.TryGetValue(m_Handle, out var s) ? s : null; } }

        public int handle { get { return m_Handle; } }
        public string name { get { return Data?.Name; } }
        /// <summary>
        /// Unity gives the scene asset's real path, while this stub builds
        /// Assets/Scenes/&lt;name&gt;.unity from the scene's name.
        /// </summary>
        public string path { get { var d = Data; return d == null ? null : "Assets/Scenes/" + d.Name + ".unity"; } }
        public int buildIndex { get { return Data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return Data?.IsLoaded ?? false; } }
        public int rootCount { get { return Data?.Roots.Count ?? 0; } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects() { return Data?.Roots.ToArray() ?? new GameObject[0]; }

        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();

        internal static void Reset()
        {
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            s_Pending.Clear();
        }

        public static int sceneCount { get { return World.Loaded.Count; } }
        public static Scene GetActiveScene() { return World.Active == null ? default : new Scene(World.Active.Handle); }
        public static Scene GetSceneAt(int index) { return new Scene(World.Loaded[index].Handle); }
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in World.Loaded) if (s.Name == name) return new Scene(s.Handle);
            return default;
        }
        public static bool SetActiveScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || !d.IsLoaded || d == World.Ddol) return false;
            SetActive(d);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            int frames = 0;
            op.m_Step = o =>
            {
                frames++;
                if (frames == 1) { o.SetProgress(0.5f); return false; }
                o.SetProgress(0.9f);
                if (!o.allowSceneActivation) return false;
                LoadNow(sceneName, mode);
                return true;
            };
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            foreach (var s in World.Loaded) if (s.BuildIndex == sceneBuildIndex) return UnloadSceneAsync(new Scene(s.Handle));
            return null;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = scene.Data;
            // Unity refuses to unload the last loaded scene, but this check lets it go. That
            // leaves no active scene until SceneForNew makes an Untitled one.
            if (d == null || !d.IsLoaded || d == World.Ddol) return null;
            var op = new AsyncOperation();
            op.m_Step = o => { if (d.IsLoaded) Unload(d); return true; };
            return op;
        }

        static string NameOf(int buildIndex)
        {
            int i = 0;
            // Build indexes here are positions in the order of the Options.Scenes table, not
            // Unity's build settings. An index past its end gives null, which LoadNow logs as an
            // error.
            foreach (var k in Engine.Options.Scenes.Keys) { if (i == buildIndex) return k; i++; }
            return null;
        }

        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            var list = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var p in list) LoadNow(p.Key, p.Value);
        }

        /// <summary>Makes the scene: its root object from the table with placeholders filled, then Awake/OnEnable, then the events.</summary>
        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (name == null) { Debug.LogError("Scene couldn't be loaded: no name"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in World.Loaded.ToArray()) Unload(s);
                Time.MarkLevelLoad();
            }
            // Any name loads, even one missing from the table, and gives a loaded scene with no
            // roots. Unity logs an error and loads nothing for a scene not in the build settings.
            var d = World.NewScene(name);
            d.IsLoaded = true;
            int i = 0;
            foreach (var k in Engine.Options.Scenes.Keys) { if (k == name) d.BuildIndex = i; i++; }
            World.Loaded.Add(d);
            if (Engine.Options.Scenes.TryGetValue(name, out var rootTypes) && rootTypes != null)
            {
                d.FromTable = true;
                var prev = World.Loading;
                World.Loading = d;
                try
                {
                    if (Engine.Options.Content.TryGetValue(name, out var content))
                    {
                        d.Scope.Content = content;
                        d.Scope.Scene = d;
                        Placeholders.MakeObjects(d.Scope);
                    }
                    foreach (var rootType in rootTypes)
                    {
                        if (d.Scope.Shared.ContainsKey(rootType)) continue;   // already made for a field of an earlier root
                        var root = new GameObject(rootType.Name);
                        root.IsPlaceholder = true;
                        var comp = root.AddComponentInternal(rootType);
                        if (comp != null) Placeholders.FillRoot(comp, d.Scope);
                    }
                }
                finally { World.Loading = prev; }
            }
            d.Live = true;
            if (mode == LoadSceneMode.Single || World.Active == null || !World.Active.IsLoaded) SetActive(d);
            foreach (var r in d.Roots.ToArray()) if (r.m_ActiveSelf) Engine.ActivateTree(r);
            Engine.RaiseSceneChanged(name);
            var h = sceneLoaded;
            if (h != null)
                foreach (Action<Scene, LoadSceneMode> a in h.GetInvocationList())
                    try { a(new Scene(d.Handle), mode); } catch (Exception e) { Debug.LogException(e); }
        }

        static void SetActive(SceneData d)
        {
            var old = World.Active;
            if (old == d) return;
            World.Active = d;
            var h = activeSceneChanged;
            if (h != null) try { h(old == null ? default : new Scene(old.Handle), new Scene(d.Handle)); } catch (Exception e) { Debug.LogException(e); }
        }

        static void Unload(SceneData d)
        {
            foreach (var r in d.Roots.ToArray()) Object.DestroyImmediate(r);
            d.Roots.Clear();
            d.IsLoaded = false;
            d.Live = false;
            World.Loaded.Remove(d);
            if (World.Active == d) World.Active = World.Loaded.Count > 0 ? World.Loaded[0] : null;
            var h = sceneUnloaded;
            if (h != null) try { h(new Scene(d.Handle)); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
