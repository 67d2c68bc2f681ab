// Stand-in for UnityEngine (engine core): Time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelLoad;
        static float s_Delta, s_UnscaledDelta;
        static bool s_InFixed;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        /// <summary>
        /// smoothDeltaTime here is the plain scaled frame delta with no smoothing, unlike Unity,
        /// which returns a smoothed deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoad); } }
        /// <summary>Real seconds since start when paced; simulated seconds when unpaced.</summary>
        public static float realtimeSinceStartup { get { return Engine.Options.Paced ? (float)Engine.RealSeconds : (float)s_Unscaled; } }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_LevelLoad = 0;
            s_Delta = s_UnscaledDelta = 0;
            s_InFixed = false;
            fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; timeScale = 1f;
            frameCount = 0;
        }

        internal static void BeginFrame(float dt)
        {
            if (dt < 0) dt = 0;
            if (dt > maximumDeltaTime) dt = maximumDeltaTime;
            frameCount++;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
        }

        /// <summary>Advances fixed time by one step if it is behind frame time.</summary>
        internal static bool NextFixedStep()
        {
            if (s_FixedTime + fixedDeltaTime > s_Time + 1e-7) { s_InFixed = false; return false; }
            s_FixedTime += fixedDeltaTime;
            s_InFixed = true;
            return true;
        }
        internal static void EndFixed() { s_InFixed = false; }
        internal static void MarkLevelLoad() { s_LevelLoad = s_Time; }
    }
}
