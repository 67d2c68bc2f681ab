// Stand-in for UnityEngine (engine core): Resources (blank prefabs and assets) and TextAsset.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

        internal static void Reset() { s_Cache.Clear(); }

        /// <summary>
        /// Without a type, Unity returns whatever asset the path holds, while this stub picks the
        /// type from the path's words through GuessType.
        /// </summary>
        public static Object Load(string path) { return Load(path, GuessType(path)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// No asset is ever read here. Any non-null path gives a made object: a placeholder prefab,
        /// a blank TextAsset or ScriptableObject, or a new instance of a concrete type. Unity
        /// returns null for a path with no asset under a Resources folder, but this stub returns
        /// null only for a null path, a type with no concrete class and parameterless constructor,
        /// or a failed construction.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(GameObject);
            if (type == typeof(Object)) type = GuessType(path);
            var key = type.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out var o) && Object.IsAlive(o)) return o;
            o = Make(path, type);
            if (o != null) s_Cache[key] = o;
            return o;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest();
            r.m_Step = op => { ((ResourceRequest)op).m_Asset = Load(path, type); return true; };
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // This finishes on its first step having freed nothing, while Unity unloads the assets
            // that are no longer referenced.
            op.m_Step = _ => true;
            return op;
        }
        /// <summary>
        /// The body is empty, so nothing is released, unlike Unity, which unloads the given asset
        /// from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static string LastPart(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        /// <summary>Load(path) without a type: a prefab, unless the path's words name an asset kind.</summary>
        static Type GuessType(string path)
        {
            var p = path.ToLowerInvariant();
            if (FindComponentType(LastPart(path)) != null) return typeof(GameObject);
            string[][] kinds =
            {
                new[] { "material", "UnityEngine.Material" },
                new[] { "texture", "UnityEngine.Texture2D" },
                new[] { "sprite", "UnityEngine.Sprite" },
                new[] { "atlas", "UnityEngine.U2D.SpriteAtlas" },
            };
            foreach (var k in kinds)
                if (p.Contains(k[0]))
                {
                    var t = typeof(Object).Assembly.GetType(k[1]);
                    if (t != null) return t;
                }
            return typeof(GameObject);
        }

        static Object Make(string path, Type type)
        {
            var name = LastPart(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name, false) { IsPlaceholder = true };
                prefab.m_Scope = new PlaceholderScope { Root = prefab };
                if (Engine.Options.Content.TryGetValue(path, out var content))
                {
                    prefab.m_Scope.Content = content;
                    Placeholders.MakeObjects(prefab.m_Scope);
                }
                var ct = FindComponentType(name);
                Component comp = null;
                if (ct != null)
                {
                    comp = prefab.AddComponentInternal(ct);
                    if (comp != null) Placeholders.FillRoot(comp, prefab.m_Scope);
                }
                if (type == typeof(GameObject)) return prefab;
                return comp != null && type.IsInstanceOfType(comp) ? comp : prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return new TextAsset("") { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            var concrete = Placeholders.ConcreteFor(type);
            if (concrete == null || concrete.GetConstructor(Type.EmptyTypes) == null) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(concrete);
                o.name = name;
                return o;
            }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        /// <summary>A component type whose name is the given name: project types first, then the stand-ins.</summary>
        internal static Type FindComponentType(string name)
        {
            lock (s_ComponentTypes)
            {
                if (s_ComponentTypes.TryGetValue(name, out var t)) return t;
                t = Search(name, false, StringComparison.Ordinal) ?? Search(name, true, StringComparison.Ordinal)
                    ?? Search(name, false, StringComparison.OrdinalIgnoreCase) ?? Search(name, true, StringComparison.OrdinalIgnoreCase);
                s_ComponentTypes[name] = t;
                return t;
            }
        }

        static Type Search(string name, bool stubs, StringComparison cmp)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if ((a == typeof(Object).Assembly) != stubs) continue;
                var an = a.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                foreach (var t in Placeholders.TypesOf(a))
                    if (string.Equals(t.Name, name, cmp) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                        return t;
            }
            return null;
        }
    }
}
