// Stand-in for UnityEngine (engine core): blank placeholders for scene and prefab content (engine data that is not written).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Within one scene (or one prefab) all fields of one project MonoBehaviour type share one instance.</summary>
    internal sealed class PlaceholderScope
    {
        public readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();
        public SceneContent Content;          // what the table gives beyond blanks, if anything
        public SceneData Scene;               // a scene's scope
        public GameObject Root;               // a prefab's scope
    }

    internal static class Placeholders
    {
        const int MaxDepth = 8;
        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        internal static bool IsStub(Type t) { return t.Assembly == s_Stubs; }

        /// <summary>Serialized instance fields (public and not [NonSerialized], or [SerializeField]) declared below the engine's base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var arr)) return arr;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                arr = list.ToArray();
                s_Fields[type] = arr;
                return arr;
            }
        }
        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        }
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>The type itself if concrete; for an abstract type its one concrete subclass in the loaded assemblies; else null.</summary>
        internal static Type ConcreteFor(Type type)
        {
            if (type.IsInterface) return null;
            if (!type.IsAbstract) return type;
            lock (s_Concrete)
            {
                if (s_Concrete.TryGetValue(type, out var c)) return c;
                Type found = null; int n = 0;
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var t in TypesOf(a))
                        if (!t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && type.IsAssignableFrom(t)) { found = t; n++; }
                c = n == 1 ? found : null;
                s_Concrete[type] = c;
                return c;
            }
        }
        internal static Type[] TypesOf(Assembly a)
        {
            if (a.IsDynamic) return Type.EmptyTypes;
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
            catch { return Type.EmptyTypes; }
        }

        static PlaceholderScope ScopeOf(GameObject go)
        {
            var root = go.Root;
            if (root.m_Scene != null) return root.m_Scene.Scope;
            return root.m_Scope ??= new PlaceholderScope();
        }

        internal static GameObject MakeChild(string name, Transform parent)
        {
            var go = new GameObject(name, false) { IsPlaceholder = true };
            if (parent is RectTransform) go.ReplaceTransform(new RectTransform());
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            return go;
        }

        internal static GameObject MakeRoot(string name, SceneData scene)
        {
            var go = new GameObject(name, false) { IsPlaceholder = true };
            World.AddRoot(scene, go);
            return go;
        }

        /// <summary>The component at a scene root or a prefab root: fill its fields (no messages are sent here).</summary>
        internal static void FillRoot(Component c, PlaceholderScope scope)
        {
            var t = c.GetType();
            if (!IsStub(t) && !scope.Shared.ContainsKey(t)) scope.Shared[t] = c;
            Fill(c, scope, 0, false);
        }

        /// <summary>Scripts the code adds itself (AddComponent): scene data never holds them.</summary>
        internal static readonly HashSet<Type> AddedByCode = new HashSet<Type>();

        /// <summary>GetComponent on a placeholder: add the missing component, fill it, then wake what is new. A script is
        /// added only where the object holds no script yet or is named after it, and never one the code adds itself.</summary>
        internal static Component AddOnDemand(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            var ct = ConcreteFor(type);
            if (ct == null) return null;
            if (typeof(Transform).IsAssignableFrom(ct)) return go.AddComponentInternal(ct);
            if (!IsStub(ct) && (AddedByCode.Contains(ct) || ct.Name != go.m_Name && HoldsProjectScript(go))) return null;     // a presence test answers as the engine does
            var scope = ScopeOf(go);
            var c = go.AddComponentInternal(ct);
            if (c == null) return null;
            if (!IsStub(ct) && !scope.Shared.ContainsKey(ct)) scope.Shared[ct] = c;
            Fill(c, scope, 1, false);
            if (go.activeInHierarchy) Engine.ActivateTree(go);
            return c;
        }

        static bool HoldsProjectScript(GameObject go)
        {
            foreach (var c in go.m_Components) if (!c.m_Destroyed && !IsStub(c.GetType())) return true;
            return false;
        }

        static void Fill(Component owner, PlaceholderScope scope, int depth, bool madeForStub)
        {
            bool stub = IsStub(owner.GetType());
            if (stub && madeForStub) return;     // stand-in types are filled one level only
            foreach (var f in SerializedFields(owner.GetType()))
            {
                var ft = f.FieldType;
                object cur;
                try { cur = f.GetValue(owner); } catch { continue; }
                if (!stub && scope.Content != null && scope.Content.Fields.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var items)
                    && (cur == null || (cur is Object co && !Object.IsAlive(co)) || (cur is ICollection col && col.Count == 0)))
                {
                    f.SetValue(owner, Bound(ft, items, owner, scope, depth));
                    continue;
                }
                if (!stub && scope.Content != null && scope.Content.Values.Count > 0
                    && scope.Content.Values.TryGetValue(PathIn(scope, owner.transform) + ":" + f.DeclaringType.Name + "." + f.Name, out var value))
                {
                    f.SetValue(owner, ft.IsEnum ? Enum.Parse(ft, value) : Convert.ChangeType(value, ft, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (cur is Object o && Object.IsAlive(o)) continue;
                    var v = MakeFor(ft, f.Name, owner, scope, depth, stub);
                    if (v != null) f.SetValue(owner, v);
                }
                else if (!stub)
                {
                    if (cur == null)
                    {
                        cur = EmptyValue(ft, 0);
                        if (cur != null) f.SetValue(owner, cur);
                    }
                    if (cur != null) FillNested(cur, owner, scope, depth, 0);
                }
            }
        }

        /// <summary>Object references inside a [Serializable] class held by a component get placeholders too, made
        /// under the component.</summary>
        static void FillNested(object inst, Component owner, PlaceholderScope scope, int depth, int nest)
        {
            var t = inst.GetType();
            if (t.IsValueType || nest >= 4 || IsStub(t) || !HasSerializable(t) || t.Assembly == typeof(object).Assembly) return;
            foreach (var f in SerializedFields(t))
            {
                var cur = f.GetValue(inst);
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    if (cur is Object o && Object.IsAlive(o)) continue;
                    var v = MakeFor(f.FieldType, f.Name, owner, scope, depth, false);
                    if (v != null) f.SetValue(inst, v);
                }
                else if (cur != null) FillNested(cur, owner, scope, depth, nest + 1);
            }
        }

        static Object MakeFor(Type ft, string fieldName, Component owner, PlaceholderScope scope, int depth, bool ownerIsStub)
        {
            if (ft == typeof(Object)) return null;
            if (depth >= MaxDepth) { if (!typeof(Component).IsAssignableFrom(ft)) return null; }
            var given = scope.Content != null ? ChildNamed(owner.transform, fieldName) : null;   // made for the table's content
            if (ft == typeof(GameObject)) return given ?? MakeChild(fieldName, owner.transform);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                var ct = ConcreteFor(ft);
                if (ct == null) return null;
                if (typeof(Transform).IsAssignableFrom(ct))
                {
                    if (depth >= MaxDepth) return null;
                    if (given != null && !ct.IsInstanceOfType(given.transform)) given.ReplaceTransform(new RectTransform());
                    if (given != null) return given.transform;
                    var g = MakeChild(fieldName, owner.transform);
                    return g.AddComponentInternal(ct);
                }
                bool project = !IsStub(ct);
                if (project && scope.Shared.TryGetValue(ct, out var shared) && Object.IsAlive(shared)) return shared;
                if (depth >= MaxDepth) return null;
                if (given != null && !project) return ComponentOn(given, ct, scope, depth);
                var go = MakeChild(project ? ct.Name : fieldName, owner.transform);
                var c = go.AddComponentInternal(ct);
                if (c == null) return null;
                if (project) scope.Shared[ct] = c;
                Fill(c, scope, depth + 1, ownerIsStub);
                return c;
            }
            if (ft.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                var so = ScriptableObject.CreateInstance(ft);
                so.name = fieldName;
                return so;
            }
            if (ft.GetConstructor(Type.EmptyTypes) == null) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(ft);
                o.name = fieldName;
                return o;
            }
            catch (Exception) { return null; }
        }

        /// <summary>The content's objects, each with its scripts together, made before the rest of a scene or prefab.</summary>
        internal static void MakeObjects(PlaceholderScope scope)
        {
            if (scope.Content == null) return;
            var made = new List<Component>();
            foreach (var kv in scope.Content.Objects)
            {
                var go = ObjectAt(scope, null, kv.Key);
                if (scope.Content.Values.TryGetValue(kv.Key + ":active", out var active)) go.m_ActiveSelf = bool.Parse(active);
                if (scope.Content.Values.TryGetValue(kv.Key + ":tag", out var tag)) go.tag = tag;
                foreach (var t in kv.Value)
                {
                    var c = go.GetComponentNoAdd(t) ?? go.AddComponentInternal(ConcreteFor(t));
                    if (c == null) continue;
                    if (!IsStub(c.GetType())) scope.Shared[c.GetType()] = c;
                    made.Add(c);
                }
            }
            foreach (var c in made) Fill(c, scope, 0, false);
        }

        /// <summary>A prefab the content gives by name: detached, like a Resources prefab.</summary>
        internal static GameObject MakePrefab(string name, SceneContent content)
        {
            var prefab = new GameObject(name, false) { IsPlaceholder = true };
            prefab.m_Scope = new PlaceholderScope { Content = content, Root = prefab };
            MakeObjects(prefab.m_Scope);
            return prefab;
        }

        internal static bool IsPrefabName(string name)
        {
            var o = Engine.Options;
            return o.Content.ContainsKey(name) && !o.Scenes.ContainsKey(name) && !name.Contains("/");
        }

        /// <summary>The value of a field that the content gives: one object, or an array or list of them.</summary>
        static object Bound(Type ft, string[] items, Component owner, PlaceholderScope scope, int depth)
        {
            bool array = ft.IsArray, list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
            var et = array ? ft.GetElementType() : list ? ft.GetGenericArguments()[0] : ft;
            var values = new List<object>();
            foreach (var item in items) values.Add(Item(et, item, owner, scope, depth));
            if (!array && !list) return values.Count > 0 ? values[0] : null;
            var result = array ? (IList)Array.CreateInstance(et, values.Count) : (IList)Activator.CreateInstance(ft);
            for (int i = 0; i < values.Count; i++) { if (array) result[i] = values[i]; else result.Add(values[i]); }
            return result;
        }

        static object Item(Type et, string item, Component owner, PlaceholderScope scope, int depth)
        {
            if (IsPrefabName(item))
            {
                var prefab = MakePrefab(item, Engine.Options.Content[item]);
                return et == typeof(GameObject) ? prefab : ComponentOn(prefab, ConcreteFor(et), prefab.m_Scope, depth);
            }
            var under = item.StartsWith("/") ? null : owner.transform;     // "/a/b": from the scope's roots
            item = item.TrimStart('/');
            if (et == typeof(GameObject)) return ObjectAt(scope, under, item);
            if (typeof(Component).IsAssignableFrom(et)) return ComponentOn(ObjectAt(scope, under, item), ConcreteFor(et), scope, depth);
            var o = (Object)Activator.CreateInstance(ConcreteFor(et));
            o.name = item;
            return o;
        }

        static Component ComponentOn(GameObject go, Type ct, PlaceholderScope scope, int depth)
        {
            var c = go.GetComponentNoAdd(ct);
            if (c != null || ct == null) return c;
            c = go.AddComponentInternal(ct);
            if (c == null || typeof(Transform).IsAssignableFrom(ct)) return c;
            if (!IsStub(ct) && !scope.Shared.ContainsKey(ct)) scope.Shared[ct] = c;
            Fill(c, scope, depth + 1, false);
            return c;
        }

        /// <summary>An object's path from its prefab's root ("" for the root), or from the scene's roots.</summary>
        static string PathIn(PlaceholderScope scope, Transform t)
        {
            var parts = new List<string>();
            for (; t != null && t.m_GameObject != scope.Root; t = t.m_Parent) parts.Insert(0, t.m_GameObject.m_Name);
            return string.Join("/", parts);
        }

        static GameObject ChildNamed(Transform t, string name)
        {
            foreach (var c in t.m_Children) if (c.m_GameObject.m_Name == name) return c.m_GameObject;
            return null;
        }

        /// <summary>The object at a path under an object, or from the scope's roots (a prefab's root for ""); made where missing.</summary>
        static GameObject ObjectAt(PlaceholderScope scope, Transform under, string path)
        {
            var parts = path.Length == 0 ? new string[0] : path.Split('/');
            var t = under ?? scope.Root?.transform;
            int i = 0;
            if (t == null)
            {
                GameObject first = null;
                foreach (var r in scope.Scene.Roots) if (r.m_Name == parts[0]) { first = r; break; }
                t = (first ?? MakeRoot(parts[0], scope.Scene)).transform;
                i = 1;
            }
            for (; i < parts.Length; i++) t = (ChildNamed(t, parts[i]) ?? MakeChild(parts[i], t)).transform;
            return t.m_GameObject;
        }

        /// <summary>What Unity's serializer leaves in a serialized field that holds nothing: "" for strings, empty arrays and
        /// lists, a new instance of a [Serializable] class. Null for other types.</summary>
        internal static object EmptyValue(Type ft, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializableType(ft.GetElementType())) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(ft.GetGenericArguments()[0]))
                return Activator.CreateInstance(ft);
            // Nested [Serializable] classes are built only four levels deep here, while Unity's
            // serializer keeps going until its depth limit of 10.
            if (depth < 4 && ft.IsClass && !ft.IsAbstract && !IsStub(ft) && HasSerializable(ft) && !typeof(Object).IsAssignableFrom(ft)
                && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly)
            {
                object inst;   // the serializer makes one without a parameterless constructor too, running none
                try { inst = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft); }
                catch { return null; }
                foreach (var f in SerializedFields(ft))
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(inst) == null)
                    {
                        var v = EmptyValue(f.FieldType, depth + 1);
                        if (v != null) f.SetValue(inst, v);
                    }
                return inst;
            }
            return null;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return IsStub(t) || HasSerializable(t);
            if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;  // nested collections are not serialized
            return HasSerializable(t) && t.Assembly != typeof(object).Assembly;
        }
        internal static bool HasSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }
    }
}
