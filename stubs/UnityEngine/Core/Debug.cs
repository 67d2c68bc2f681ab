// Stand-in for UnityEngine (engine core): Debug, ILogger/Logger, LogType.
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    /// <summary>Writes to the engine's output while enabled, and raises Application.logMessageReceived.</summary>
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception || filterLogType == LogType.Exception) return true;
            return logType <= filterLogType;
        }

        public void Log(LogType logType, object message)
        {
            if (!IsLogTypeAllowed(logType)) return;
            var text = Debug.Text(message);
            string prefix = logType == LogType.Warning ? "Warning: " : logType == LogType.Error || logType == LogType.Assert ? "Error: " : "";
            Engine.WriteOut(prefix + text);
            Application.RaiseLog(text, "", logType);
        }
        public void Log(object message) { Log(LogType.Log, message); }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag + ": " + Debug.Text(message)); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag + ": " + Debug.Text(message)); }
        public void LogException(Exception exception) { Debug.LogException(exception); }
    }

    public static class Debug
    {
        static ILogger s_Logger = new Logger();
        public static ILogger unityLogger { get { return s_Logger; } }
        /// <summary>
        /// Always false in this stub, where Unity gives true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        internal static void Reset() { s_Logger = new Logger(); }

        internal static string Text(object message)
        {
            if (message is Object o && !Object.IsAlive(o)) return "null";
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
        /// <summary>
        /// This stub drops the context object, where Unity passes it to the logger with the
        /// message.
        /// </summary>
        public static void Log(object message, Object context) { s_Logger.Log(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { s_Logger.Log(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.Log(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.Log(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { s_Logger.Log(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.Log(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { s_Logger.Log(LogType.Error, string.Format(format, args)); }

        /// <summary>Always printed (prefix "Exception: "), even with the logger off, so failures are visible.</summary>
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            // Unity logs the exception it is given as it is. This stub reports the inner exception
            // of a reflection wrapper instead.
            if (exception is TargetInvocationException tie && tie.InnerException != null) exception = tie.InnerException;
            var text = exception == null ? "Null" : Trim(exception.ToString());
            // In Unity exceptions go through the logger, so a disabled logger hides them there.
            Engine.WriteOut("Exception: " + text);
            if (s_Logger.logEnabled) Application.RaiseLog(exception?.GetType().Name + ": " + exception?.Message, exception?.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>Drops the reflection frames that script message dispatch adds to a stack trace.</summary>
        static string Trim(string text)
        {
            var lines = text.Split('\n');
            var keep = new System.Text.StringBuilder();
            foreach (var l in lines)
            {
                if (l.Contains("at System.Reflection.") || l.Contains("at InvokeStub_") || l.Contains("--- End of inner exception stack trace ---")) continue;
                if (keep.Length > 0) keep.Append('\n');
                keep.Append(l.TrimEnd('\r'));
            }
            return keep.ToString();
        }

        /// <summary>
        /// These always run here, where Unity compiles Assert calls in only when assertions are
        /// enabled.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) s_Logger.Log(LogType.Assert, string.Format(format, args)); }

        /// <summary>
        /// These do nothing in this stub. Unity draws in the editor's Scene view and pauses the
        /// editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }
}
