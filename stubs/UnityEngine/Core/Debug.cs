// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to Console.Out and to the
// LogReceived event (host API); Application.logMessageReceived is raised as in Unity.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Every line logged (host API, not in Unity).</summary>
        public static event Action<string> LogReceived;

        /// <summary>
        /// Fixed true in this stub; Unity gives false in player builds made without the development
        /// option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        static readonly object s_lock = new object();

        static void Write(LogType type, string line, string stack)
        {
            string text = type == LogType.Log ? line
                : type == LogType.Warning ? "[warning] " + line
                : "[" + type.ToString().ToLowerInvariant() + "] " + line;
            lock (s_lock) Console.Out.WriteLine(text);
            LogReceived?.Invoke(text);
            Application.RaiseLog(line, stack ?? "", type);
        }

        static string S(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, S(message), null); }
        /// <summary>
        /// The context object is ignored here, as in every overload that takes one; Unity uses it
        /// to highlight that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { Write(LogType.Warning, S(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogError(object message) { Write(LogType.Error, S(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message, exception?.StackTrace); if (exception != null) Console.Out.WriteLine(exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, S(message), null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

        /// <summary>
        /// These drawing, break and console calls do nothing in this stub; Unity draws the line or
        /// ray in the Scene view, pauses the editor on Break and clears the development console.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
}
