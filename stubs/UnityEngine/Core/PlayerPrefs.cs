// Stand-in for UnityEngine (engine core): PlayerPrefs, kept in DataRoot/prefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // one key space; a value is a string, an int or a float
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        sealed class FileForm
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        static string FilePath { get { return Path.Combine(Engine.Options.DataRoot, "prefs.json"); } }

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            try
            {
                var f = JsonSerializer.Deserialize<FileForm>(File.ReadAllText(FilePath), s_Json);
                if (f == null) return;
                if (f.strings != null) foreach (var kv in f.strings) s_Values[kv.Key] = kv.Value;
                if (f.ints != null) foreach (var kv in f.ints) s_Values[kv.Key] = kv.Value;
                if (f.floats != null) foreach (var kv in f.floats) s_Values[kv.Key] = kv.Value;
            }
            catch (Exception e) { Engine.WriteOut("Exception: PlayerPrefs file unreadable: " + e.Message); }
        }

        public static void Save()
        {
            var f = new FileForm();
            foreach (var kv in s_Values)
            {
                if (kv.Value is string s) f.strings[kv.Key] = s;
                else if (kv.Value is int i) f.ints[kv.Key] = i;
                else if (kv.Value is float x) f.floats[kv.Key] = x;
            }
            Directory.CreateDirectory(Engine.Options.DataRoot);
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(f, s_Json));
            File.Move(tmp, FilePath, true);
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            s_Values[key] = value;
            // Each SetString, SetInt or SetFloat rewrites the whole prefs.json at once, as
            // DeleteKey and DeleteAll do, while Unity keeps such changes in memory and writes them
            // on Save or when the application quits.
            Save();
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return key != null && s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return key != null && s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return key != null && s_Values.TryGetValue(key, out var v) && v is float x ? x : defaultValue;
        }

        public static bool HasKey(string key) { return key != null && s_Values.ContainsKey(key); }
        public static void DeleteKey(string key)
        {
            if (key != null && s_Values.Remove(key)) Save();
        }
        public static void DeleteAll()
        {
            s_Values.Clear();
            Save();
        }

        /// <summary>For the player's <c>prefs</c> command: sorted "key=value" lines.</summary>
        public static string Dump()
        {
            var keys = new List<string>(s_Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            var sb = new StringBuilder();
            foreach (var k in keys)
            {
                var v = s_Values[k];
                sb.Append(k).Append('=').Append(v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)).Append('\n');
            }
            return sb.ToString();
        }
    }
}
