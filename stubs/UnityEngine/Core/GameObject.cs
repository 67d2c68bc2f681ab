// Stand-in for UnityEngine (engine core): GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;            // set on root objects only; null = outside every scene (prefab)
        internal PlaceholderScope m_Scope;     // prefab roots: the sharing scope of their placeholders
        string m_Tag = "Untagged";

        /// <summary>A blank stand-in for scene or prefab content: missing components and children are made on demand.</summary>
        public bool IsPlaceholder;

        /// <summary>
        /// Layer is a plain field in this stub, so any int is stored as given. Unity's layer
        /// property accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool addToScene)
        {
            m_Name = name ?? "";
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (addToScene) World.AddRoot(World.SceneForNew(), this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public Scene scene { get { var s = RootScene; return s == null ? default : new Scene(s.Handle); } }

        /// <summary>
        /// The tag setter and CompareTag here accept any string, and a null tag becomes "Untagged".
        /// Unity reports an error for a tag that is not defined in its tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string t) { return m_Tag == t; }

        internal GameObject Root { get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; } }
        internal SceneData RootScene { get { return Root.m_Scene; } }

        // ---- activity ----
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                var t = m_Transform;
                while (true)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    if (t.m_Parent == null) break;
                    t = t.m_Parent;
                }
                var s = t.m_GameObject.m_Scene;
                return s != null && s.Live;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now) Engine.ActivateTree(this); else Engine.DeactivateTree(this);
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType != null && !Placeholders.IsStub(componentType)) Placeholders.AddedByCode.Add(componentType);
            var c = AddComponentInternal(componentType);
            if (c != null && c is Behaviour b && activeInHierarchy) Engine.ActivateComponent(b);
            return c;
        }

        /// <summary>Adds without sending messages (required components first).</summary>
        internal Component AddComponentInternal(Type type)
        {
            if (m_Destroyed || type == null) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponentNoAdd(req) == null)
                    {
                        var concrete = req.IsAbstract ? Placeholders.ConcreteFor(req) : req;
                        if (concrete != null) { var rcomp = AddComponentInternal(concrete); if (rcomp is Behaviour rb && activeInHierarchy) Engine.ActivateComponent(rb); }
                    }
            var c = (Component)Engine.CreateObject(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b) Engine.Register(b);
            return c;
        }

        internal void ReplaceTransform(Transform nt)
        {
            var old = m_Transform;
            nt.m_GameObject = this;
            nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
            nt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
            nt.m_Children.AddRange(old.m_Children);
            foreach (var ch in nt.m_Children) ch.m_Parent = nt;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            m_Components[m_Components.IndexOf(old)] = nt;
            m_Transform = nt;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        Component GetOrAdd(Type type)
        {
            var c = GetComponentNoAdd(type);
            // On a placeholder object, a missing component is created on demand instead of being
            // reported as absent. Unity's GetComponent returns null when the object has no such
            // component.
            if (c == null && IsPlaceholder && !m_Destroyed) c = Placeholders.AddOnDemand(this, type);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetOrAdd(typeof(T)); }
        public Component GetComponent(Type type) { return GetOrAdd(type); }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() { return ToArray<T>(Collect(typeof(T), false, false, false)); }
        public Component[] GetComponents(Type type) { return Collect(type, false, false, false).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = FindInChildren(type, includeInactive);
            if (found == null && IsPlaceholder && !m_Destroyed) found = Placeholders.AddOnDemand(this, type);
            return found;
        }
        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsDetached) return null;
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            foreach (var ch in m_Transform.m_Children.ToArray())
            {
                if (!includeInactive && !ch.m_GameObject.m_ActiveSelf) continue;
                var r = ch.m_GameObject.FindInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        bool IsDetached { get { return RootScene == null; } }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(Collect(typeof(T), true, false, includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, false, includeInactive).ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// This lookup walks up the parents without checking whether they are active, and it never
        /// creates a placeholder component. Unity's GetComponentInParent without includeInactive
        /// returns only components on active GameObjects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponentNoAdd(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return ToArray<T>(Collect(typeof(T), false, true, includeInactive)); }

        List<Component> Collect(Type type, bool children, bool parents, bool includeInactive)
        {
            var list = new List<Component>();
            if (children) CollectChildren(this, type, includeInactive, list, true);
            else if (parents)
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (includeInactive || t.m_GameObject.activeInHierarchy || IsDetached)
                        foreach (var c in t.m_GameObject.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            }
            else foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            return list;
        }
        static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> list, bool first)
        {
            if (!includeInactive && (first ? (!go.activeInHierarchy && !go.IsDetached) : !go.m_ActiveSelf)) return;
            foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) CollectChildren(ch.m_GameObject, type, includeInactive, list, false);
        }
        static T[] ToArray<T>(List<Component> list)
        {
            var a = new T[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
            return a;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = activeInHierarchy && Engine.SendMessageTo(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            if (activeInHierarchy) got = Broadcast(this, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool got = Engine.SendMessageTo(go, methodName, parameter);
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.activeInHierarchy) got |= Broadcast(ch.m_GameObject, methodName, parameter);
            return got;
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            if (activeInHierarchy)
                for (var t = m_Transform; t != null; t = t.m_Parent) got |= Engine.SendMessageTo(t.m_GameObject, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name) { return World.FindGameObject(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An unknown tag gives null here, and FindGameObjectsWithTag gives an empty array. Unity
        /// throws a UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in World.ActiveObjects()) if (go.m_Tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in World.ActiveObjects()) if (go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }

}
