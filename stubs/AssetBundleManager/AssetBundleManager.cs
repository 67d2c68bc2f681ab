// Stand-in for the isotope asset-bundle manager: downloads a bundle file once, keeps it in the engine's bundle cache, loads it and its scenes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace isotope
{
    /// <summary>
    /// Loads bundles by URL and version. A bundle already cached (Caching.CachePathFor) is read from the
    /// cache; otherwise it is downloaded, written to the cache and read. A URL already loaded gives its
    /// container again until UnloadBundle.
    /// </summary>
    public class AssetBundleManager
    {
        static AssetBundleManager s_Instance;

        readonly EngineOptions m_Run;
        readonly Dictionary<string, AssetBundleContainer> m_Loaded = new Dictionary<string, AssetBundleContainer>();

        AssetBundleManager(EngineOptions run) { m_Run = run; }

        /// <summary>The manager of the current engine run (a new run starts with nothing loaded).</summary>
        public static AssetBundleManager Instance
        {
            get
            {
                if (s_Instance == null || s_Instance.m_Run != Engine.Options) s_Instance = new AssetBundleManager(Engine.Options);
                return s_Instance;
            }
        }

        public AssetBundleContainer LoadBundleFromCacheOrDownloadAsync(string url, int version)
        {
            AssetBundleContainer existing;
            if (url != null && m_Loaded.TryGetValue(url, out existing) && !existing.IsError) return existing;

            var container = new AssetBundleContainer(this, url);
            if (string.IsNullOrEmpty(url))
            {
                container.Fail("AssetBundle URL is empty");
                return container;
            }
            m_Loaded[url] = container;

            string cachePath = Caching.CachePathFor(url, version);
            if (File.Exists(cachePath))
            {
                container.LoadFile(cachePath);
            }
            else if (WebTransfer.LocalPath(url) == null && Application.internetReachability == NetworkReachability.NotReachable)
            {
                container.Fail("Cannot load AssetBundle " + url + ": it is not cached and the network is not reachable");
            }
            else
            {
                WebTransfer.Start(url, "GET", null, null, 0, new Download(container, cachePath));
            }
            return container;
        }

        public bool HasLoaded(string url)
        {
            AssetBundleContainer c;
            return url != null && m_Loaded.TryGetValue(url, out c) && c.IsReady && !c.IsError && c.AssetBundle != null;
        }

        /// <summary>Unloads the container's bundle (its loaded objects stay) and forgets it.</summary>
        public void UnloadBundle(AssetBundleContainer container)
        {
            if (container == null) return;
            Forget(container);
            container.Unload();
        }

        internal void Forget(AssetBundleContainer container)
        {
            AssetBundleContainer current;
            if (container.Url != null && m_Loaded.TryGetValue(container.Url, out current) && current == container) m_Loaded.Remove(container.Url);
        }

        /// <summary>Receives a bundle download on the main thread, then caches and loads it.</summary>
        sealed class Download : IWebSink
        {
            readonly AssetBundleContainer m_Container;
            readonly string m_CachePath;
            readonly MemoryStream m_Body = new MemoryStream();
            long m_Length = -1;

            public Download(AssetBundleContainer container, string cachePath)
            {
                m_Container = container;
                m_CachePath = cachePath;
            }

            public void OnResponse(long code, Dictionary<string, string> headers, long contentLength)
            {
                m_Length = contentLength;
            }

            public bool OnData(byte[] chunk, int length)
            {
                m_Body.Write(chunk, 0, length);
                if (m_Length > 0) m_Container.SetProgress(Math.Min(0.99f, (float)m_Body.Length / m_Length));
                return true;
            }

            public void OnFinished(string error, bool network)
            {
                if (error != null)
                {
                    m_Container.Fail("Failed to download AssetBundle " + m_Container.Url + ": " + error);
                    return;
                }
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(m_CachePath));
                    string part = m_CachePath + ".part";
                    File.WriteAllBytes(part, m_Body.ToArray());
                    File.Move(part, m_CachePath, true);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    m_Container.Fail("Failed to cache AssetBundle " + m_Container.Url + ": " + e.Message);
                    return;
                }
                m_Container.LoadFile(m_CachePath);
            }
        }
    }

    /// <summary>One bundle being loaded: progress, then the bundle or an error.</summary>
    public class AssetBundleContainer
    {
        readonly AssetBundleManager m_Manager;

        internal AssetBundleContainer(AssetBundleManager manager, string url)
        {
            m_Manager = manager;
            Url = url;
        }

        internal string Url { get; private set; }

        public bool IsReady { get; private set; }
        public float Progress { get; private set; }
        public bool IsError { get; private set; }
        public string ErrorMsg { get; private set; }
        public AssetBundle AssetBundle { get; private set; }

        /// <summary>
        /// Loads one of the bundle's scenes (by its path or name) additively. Null, with an error logged,
        /// when the bundle is not loaded or does not hold the scene.
        /// </summary>
        public AsyncOperation LoadStreamedScene(string sceneName)
        {
            if (AssetBundle == null)
            {
                Debug.LogError("LoadStreamedScene: the AssetBundle " + Url + " is not loaded");
                return null;
            }
            foreach (string path in AssetBundle.GetAllScenePaths())
            {
                string name = Path.GetFileNameWithoutExtension(path);
                if (path == sceneName || name == sceneName || Path.ChangeExtension(path, null) == sceneName)
                    return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
            }
            Debug.LogError("LoadStreamedScene: the AssetBundle " + Url + " holds no scene " + sceneName);
            return null;
        }

        internal void SetProgress(float p) { Progress = p; }

        internal void LoadFile(string path)
        {
            var bundle = AssetBundle.FromFile(path);
            if (bundle == null)
            {
                Fail("Failed to read AssetBundle " + Url + " from " + path);
                return;
            }
            AssetBundle = bundle;
            Progress = 1f;
            IsReady = true;
        }

        internal void Fail(string message)
        {
            ErrorMsg = message;
            IsError = true;
            IsReady = true;
            m_Manager.Forget(this);
        }

        internal void Unload()
        {
            if (AssetBundle != null) AssetBundle.Unload(false);
            AssetBundle = null;
        }
    }
}
