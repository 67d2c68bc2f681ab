// Stand-in for UnityEngine (engine core): hierarchy text and path lookup for the player's tree/click/gaze commands.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class SceneDump
    {
        /// <summary>The active hierarchy (or the subtree at path): one line per active object, indented by depth:
        /// <c>Name [Comp1, Comp2] "text"</c>; a subtree's first line ends with the object's world position (and its world rotation in Euler angles if it is turned).</summary>
        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(path))
            {
                var go = FindPath(path);
                if (go == null) return "not found: " + path + "\n";
                Dump(go, 0, sb);
                var at = sb.ToString().IndexOf('\n');
                var p = go.transform.position;
                var r = go.transform.eulerAngles;
                var turned = go.transform.rotation == Quaternion.identity ? "" : FormattableString.Invariant($" rotation ({r.x:0.#}, {r.y:0.#}, {r.z:0.#})");
                if (at >= 0) sb.Insert(at, FormattableString.Invariant($" at ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})") + turned);
                return sb.ToString();
            }
            foreach (var s in World.Scenes())
            {
                sb.Append("Scene ").Append(s.Name).Append(s == World.Active ? " (active)" : "").Append('\n');
                foreach (var r in s.Roots.ToArray()) Dump(r, 1, sb);
            }
            return sb.ToString();
        }

        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.m_Name);
            var names = new List<string>();
            string text = null;
            foreach (var c in go.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                names.Add(c.GetType().Name + (c is Behaviour b && !b.m_Enabled ? "(off)" : ""));
                if (text == null) text = TextOf(c);
            }
            if (names.Count > 0) sb.Append(" [").Append(string.Join(", ", names)).Append(']');
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "")).Append('"');
            sb.Append('\n');
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Dump(ch.m_GameObject, depth + 1, sb);
        }

        static readonly Dictionary<Type, PropertyInfo> s_TextProps = new Dictionary<Type, PropertyInfo>();
        static string TextOf(Component c)
        {
            var t = c.GetType();
            PropertyInfo p;
            lock (s_TextProps)
            {
                if (!s_TextProps.TryGetValue(t, out p))
                {
                    p = t.GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                    if (p != null && (p.PropertyType != typeof(string) || !p.CanRead || p.GetIndexParameters().Length > 0)) p = null;
                    s_TextProps[t] = p;
                }
            }
            if (p == null) return null;
            try { return (string)p.GetValue(c); } catch { return null; }
        }

        /// <summary>"Root/Child/Grandchild" from the roots of every loaded scene (DontDestroyOnLoad too), else the path's
        /// end anywhere (as GameObject.Find matches it), else a bare name anywhere, depth-first. Active objects first.</summary>
        public static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Trim('/').Split('/');
            foreach (bool activeOnly in new[] { true, false })
            {
                foreach (var s in World.Scenes())
                    foreach (var r in s.Roots.ToArray())
                    {
                        if (r.m_Name != parts[0]) continue;
                        var hit = Descend(r, parts, 1, activeOnly);
                        if (hit != null) return hit;
                    }
                foreach (var s in World.Scenes())
                    foreach (var r in s.Roots.ToArray())
                        foreach (var go in World.Walk(r, activeOnly))
                            if (go.m_Name == parts[parts.Length - 1] && Ends(go, parts)) return go;
            }
            return null;
        }

        static GameObject Descend(GameObject go, string[] parts, int i, bool activeOnly)
        {
            if (activeOnly && !go.activeInHierarchy) return null;
            if (i == parts.Length) return go;
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.m_Name == parts[i])
                {
                    var hit = Descend(ch.m_GameObject, parts, i + 1, activeOnly);
                    if (hit != null) return hit;
                }
            return null;
        }

        static bool Ends(GameObject go, string[] parts)
        {
            var t = go.m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_GameObject.m_Name != parts[i]) return false;
                t = t.m_Parent;
            }
            return true;
        }
    }
}
