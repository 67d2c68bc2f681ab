// Stand-in for UnityEngine (engine core): Application, Screen, SleepTimeout, SystemInfo, Random.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static NetworkReachability s_Reachability;
        static bool s_QuitSent;

        internal static void Reset()
        {
            s_Reachability = Engine.Options.Reachability;
            s_QuitSent = false;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.Normal;
            runInBackground = false;
            logMessageReceived = null;
        }

        public static string identifier { get { return Engine.Options.Identifier; } }
        public static string version { get { return Engine.Options.Version; } }
        public static string productName { get { return Engine.Options.ProductName; } }
        /// <summary>
        /// A fixed name in this stub, where Unity returns the company name set in the player
        /// settings.
        /// </summary>
        public static string companyName { get { return "DefaultCompany"; } }
        public static string unityVersion { get { return "2019.4.0f1"; } }
        /// <summary>
        /// This stub always reports a mobile player that is running outside the editor. Unity reads
        /// these values from the real platform and play state.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return Engine.Options.Language; } }
        public static NetworkReachability internetReachability { get { return s_Reachability; } }
        /// <summary>For the player's <c>network</c> command.</summary>
        public static void SetReachability(NetworkReachability r) { s_Reachability = r; }

        /// <summary>
        /// These paths are folders under the configured data root, not the platform folders that
        /// Unity uses.
        /// </summary>
        public static string persistentDataPath { get { return Path.Combine(Engine.Options.DataRoot, "persistent"); } }
        public static string temporaryCachePath { get { return Path.Combine(Engine.Options.DataRoot, "cache"); } }
        public static string streamingAssetsPath { get { return Engine.Options.StreamingAssetsPath ?? Path.Combine(Engine.Options.DataRoot, "streaming"); } }
        public static string dataPath { get { return Path.Combine(Engine.Options.DataRoot, "data"); } }

        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only writes the link to the engine's output. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.WriteOut("OpenURL: " + url); }

        /// <summary>Requests the player to stop and sends OnApplicationQuit (once).</summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            if (s_QuitSent) return;
            s_QuitSent = true;
            Engine.SendToAll(Engine.Msg.OnApplicationQuit, null);
        }

        /// <summary>For the player: the app goes to the background (true) or comes back (false).</summary>
        public static void CallPause(bool paused)
        {
            Engine.SendToAll(Engine.Msg.OnApplicationPause, paused);
            Engine.SendToAll(Engine.Msg.OnApplicationFocus, !paused);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            if (!Engine.IsMainThread) { Engine.Post(() => RaiseLog(condition, stackTrace, type)); return; }   // as Unity: main thread only
            try { h(condition, stackTrace, type); } catch (Exception) { }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// A fixed value in this stub, where Unity reports the display's real density.
        /// </summary>
        public static float dpi { get { return 420f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;

        internal static void Reset()
        {
            width = 1920; height = 1080;
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = SleepTimeout.SystemSetting;
            fullScreen = true;
        }

        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        /// <summary>
        /// This stub ignores the refresh rate, where Unity uses it.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text in this stub, where Unity reports the hardware model.
        /// </summary>
        public static string deviceModel { get { return "Headless"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>Made once per data root and kept in it.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Engine.Options.DataRoot, "device-id");
                try
                {
                    if (File.Exists(file)) return File.ReadAllText(file).Trim();
                    var id = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Engine.Options.DataRoot);
                    File.WriteAllText(file, id);
                    return id;
                }
                catch (IOException) { return "headless-device"; }
            }
        }
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static int seed { get { return s_Seed; } set { InitState(value); } }
        public static void InitState(int s) { s_Seed = s; s_Rng = new System.Random(s); }
        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
    }
}
