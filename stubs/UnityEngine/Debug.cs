// Stand-in for Unity's UnityEngine.Debug: the log, written to the standard error stream and handed to
// Application.logMessageReceived.
using System;

namespace UnityEngine {
    public static class Debug {
        /// <summary>
        /// A null message logs an empty string here; Unity logs "Null".
        /// </summary>
        public static void Log(object message) {
            Application.Log(Convert.ToString(message), string.Empty, LogType.Log);
        }

        public static void LogWarning(object message) {
            Application.Log(Convert.ToString(message), string.Empty, LogType.Warning);
        }

        public static void LogError(object message) {
            Application.Log(Convert.ToString(message), string.Empty, LogType.Error);
        }

        public static void LogErrorFormat(string format, params object[] args) {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception) {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public enum LogType {
        Error,
        Warning,
        Log,
        Exception
    }
}
