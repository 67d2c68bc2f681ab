// Stand-in for UnityEngine (engine core): Object.Instantiate (deep copy of a hierarchy with references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null)
            {
                // An asset gets a memberwise copy here, so its array and list fields stay shared
                // with the original and its non-serialized fields are copied too, while Unity
                // copies an asset through its serializer.
                var a = original.CloneAsset();
                a.name = original.name + "(Clone)";
                return a;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Shell(srcGo, null, map);
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var kv in pairs)
                if (kv.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)kv.Value, map);
            clone.m_Name = srcGo.m_Name + "(Clone)";

            var st = srcGo.m_Transform;
            var t = clone.m_Transform;
            if (!ReferenceEquals(parent, null))
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldStays && !setPose) { t.position = st.position; t.rotation = st.rotation; }
            }
            else
            {
                World.AddRoot(World.SceneForNew(), clone);
                t.m_LocalPosition = st.position;
                t.m_LocalRotation = st.rotation;
            }
            if (setPose) { t.position = pos; t.rotation = rot; }
            if (clone.activeInHierarchy) Engine.ActivateTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        /// <summary>The clone's objects and components (constructed, so field initializers ran), without field values.</summary>
        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.IsPlaceholder = src.IsPlaceholder;
            var s = src.m_Transform;
            if (s is RectTransform srt)
            {
                var rt = new RectTransform();
                go.ReplaceTransform(rt);
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
            }
            var t = go.m_Transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            map[src] = go;
            map[s] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Engine.CreateObject(c.GetType());
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is Behaviour b) { b.m_Enabled = ((Behaviour)c).m_Enabled; Engine.Register(b); }
                map[c] = nc;
            }
            if (!ReferenceEquals(parent, null)) { t.m_Parent = parent; parent.m_Children.Add(t); }
            foreach (var ch in s.m_Children) if (!ch.m_GameObject.m_Destroyed) Shell(ch.m_GameObject, t, map);
            return go;
        }

        /// <summary>Project types: serialized fields as Unity's serializer copies them. Stand-in types: all their state.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !Placeholders.IsEngineBase(t); t = t.BaseType)
            {
                bool stub = Placeholders.IsStub(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!stub && !Placeholders.IsSerialized(f)) continue;
                    var v = CopyValue(f.GetValue(src), f.FieldType, map, !stub, 0);
                    if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, bool strict, int depth)
        {
            if (v == null) return strict ? Placeholders.EmptyValue(declared, 0) : null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return strict ? Skip : null;
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 16) return v;
            if (v is Array arr && arr.Rank == 1)
            {
                var et = t.GetElementType();
                if (strict && !Placeholders.IsSerializableType(et)) return Skip;
                var na = Array.CreateInstance(et, arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CopyValue(arr.GetValue(i), et, map, strict, depth + 1);
                    if (!ReferenceEquals(e, Skip)) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                if (strict && !Placeholders.IsSerializableType(et)) return Skip;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v)
                {
                    if (e is Delegate) continue;    // runtime listeners are not copied
                    var c = CopyValue(e, et, map, strict, depth + 1);
                    if (!ReferenceEquals(c, Skip)) nl.Add(c);
                }
                return nl;
            }
            if (t.IsValueType) return strict && !Placeholders.IsSerializableType(t) ? Skip : v;
            if (strict)
            {
                if (!Placeholders.IsSerializableType(t) || typeof(Delegate).IsAssignableFrom(t)) return Skip;
                var copy = Engine.CreateObject(t);
                map[v] = copy;
                foreach (var f in Placeholders.SerializedFields(t))
                {
                    var c = CopyValue(f.GetValue(v), f.FieldType, map, true, depth + 1);
                    if (!ReferenceEquals(c, Skip)) f.SetValue(copy, c);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[CopyValue(e.Key, typeof(object), map, false, depth + 1)] = CopyValue(e.Value, typeof(object), map, false, depth + 1);
                return nd;
            }
            if (t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System")) return v;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = clone;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CopyValue(f.GetValue(v), f.FieldType, map, false, depth + 1));
            return clone;
        }
    }
}
