// Stand-in for UnityEngine: Caching (the bundle cache) and AssetBundle (a bundle file listing its scene paths).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>Bundles are cached as files under temporaryCachePath/bundles, one per URL and version.</summary>
    public static class Caching
    {
        public static bool IsVersionCached(string url, int version)
        {
            if (string.IsNullOrEmpty(url)) return false;
            return File.Exists(CachePathFor(url, version));
        }

        /// <summary>The file a bundle downloaded from url at version is kept in.</summary>
        public static string CachePathFor(string url, int version)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""));
            string name = Convert.ToHexString(hash, 0, 8).ToLowerInvariant() + "_" + version;
            return Path.Combine(Application.temporaryCachePath, "bundles", name);
        }
    }

    /// <summary>A loaded bundle: a text file whose lines are the scene paths it holds.</summary>
    public sealed class AssetBundle : Object
    {
        readonly string[] m_ScenePaths;
        bool m_Unloaded;

        AssetBundle(string name, string[] scenePaths)
        {
            this.name = name;
            m_ScenePaths = scenePaths;
        }

        /// <summary>Reads a bundle file; null when the file cannot be read.</summary>
        public static AssetBundle FromFile(string path)
        {
            string[] lines;
            try { lines = File.ReadAllLines(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) { return null; }
            var scenes = new List<string>();
            foreach (var line in lines)
            {
                string s = line.Trim();
                if (s.Length > 0) scenes.Add(s);
            }
            return new AssetBundle(Path.GetFileName(path), scenes.ToArray());
        }

        public string[] GetAllScenePaths()
        {
            return m_Unloaded ? new string[0] : (string[])m_ScenePaths.Clone();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Unloaded = true;
        }
    }
}
