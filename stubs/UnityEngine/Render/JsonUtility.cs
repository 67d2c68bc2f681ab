// Stand-in for UnityEngine (JSON): JsonUtility, with Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: the fields written and read are the instance fields that are public or
    /// [SerializeField], not readonly and not [NonSerialized], base class first; of types bool, the
    /// integer and floating types, string, enums (as numbers), engine structs (Vector3, Color, ...),
    /// [Serializable] classes and structs, and one-level arrays or List&lt;T&gt; of those. Other
    /// fields (dictionaries, object references, classes without [Serializable]) are skipped.
    /// A null string is written "", a null array [], a null [Serializable] class as a fresh one.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType());
            if (!prettyPrint) return sb.ToString();
            using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
            {
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                });
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                // A type derived from UnityEngine.Object is built here through its constructor and
                // then filled, unlike Unity, whose FromJson throws ArgumentException for such
                // types and leaves them to FromJsonOverwrite.
                object result = Create(type);
                Fill(result, type, doc.RootElement);
                return result;
            }
        }

        // ---- which fields and types take part ----

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (!t.IsValueType && IsEngineType(t)) break; // engine base classes (MonoBehaviour, ...) hold no data
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(f.FieldType, true)) continue;
                    yield return f;
                }
            }
        }

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (IsPlain(t)) return true;
            Type element = ElementType(t);
            if (element != null) return allowCollection && IsSerializable(element, false);
            // Fields that refer to a UnityEngine.Object are left out of the JSON here, unlike
            // Unity, which writes such a reference as an object holding its instance ID.
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace == "System" || (t.Namespace != null && t.Namespace.StartsWith("System.", StringComparison.Ordinal))) return false; // Dictionary, DateTime, ...
            if (t.IsValueType && IsEngineType(t)) return true; // Vector3, Color, Rect, ...
            return t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        private static bool IsEngineType(Type t)
        {
            return t.Namespace == "UnityEngine" || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        private static bool IsPlain(Type t)
        {
            return t.IsEnum || t == typeof(string) || t == typeof(bool)
                || t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong)
                || t == typeof(short) || t == typeof(ushort) || t == typeof(byte) || t == typeof(sbyte)
                || t == typeof(float) || t == typeof(double) || t == typeof(char);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----

        private static void WriteObject(StringBuilder sb, object obj, Type type)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type t)
        {
            if (t == typeof(string)) { WriteString(sb, (string)value ?? string.Empty); return; }
            if (t == typeof(bool)) { sb.Append((bool)value ? "true" : "false"); return; }
            if (t == typeof(char)) { sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture)); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (IsPlain(t)) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            Type element = ElementType(t);
            if (element != null)
            {
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, element);
                    }
                }
                sb.Append(']');
                return;
            }
            WriteObject(sb, value ?? Create(t), t);
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading: fields absent from the JSON keep the values the constructor gave them ----

        private static void Fill(object obj, Type type, JsonElement json)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonElement e;
                if (!json.TryGetProperty(f.Name, out e)) continue;
                object value;
                if (TryRead(e, f.FieldType, f.GetValue(obj), out value)) f.SetValue(obj, value);
            }
        }

        private static bool TryRead(JsonElement e, Type t, object current, out object value)
        {
            value = null;
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) { value = e.GetString(); return true; }
                if (e.ValueKind == JsonValueKind.Null) { value = null; return true; }
                return false;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetBoolean(); return true; }
                return false;
            }
            if (IsPlain(t))
            {
                if (e.ValueKind != JsonValueKind.Number) return false;
                Type target = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                object number;
                if (target == typeof(float)) number = (float)e.GetDouble();
                else if (target == typeof(double)) number = e.GetDouble();
                else
                {
                    long l;
                    decimal d;
                    if (e.TryGetInt64(out l)) number = l;
                    else if (e.TryGetDecimal(out d)) number = (long)Math.Truncate(d);
                    else return false;
                    try { number = target == typeof(char) ? (object)(char)Convert.ToUInt16(number) : Convert.ChangeType(number, target, CultureInfo.InvariantCulture); }
                    catch (OverflowException) { return false; }
                }
                value = t.IsEnum ? Enum.ToObject(t, number) : number;
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object v;
                        items.Add(TryRead(item, element, null, out v) ? v : (element.IsValueType ? Activator.CreateInstance(element) : null));
                    }
                }
                else if (e.ValueKind != JsonValueKind.Null) return false;
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    value = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object item in items) list.Add(item);
                    value = list;
                }
                return true;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                object target = current ?? Create(t);
                Fill(target, t, e);
                value = target;
                return true;
            }
            if (e.ValueKind == JsonValueKind.Null)
            {
                value = Create(t);
                return true;
            }
            return false;
        }
    }
}
