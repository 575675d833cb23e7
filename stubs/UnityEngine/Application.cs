// Stand-in for Unity's UnityEngine.Application: the platform (a Linux player), the data folder, links and the log.
using System;
using System.IO;

namespace UnityEngine {
    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isPlaying {
            get { return true; }
        }

        // The setting PLAYER_DATA_PATH names the folder; else a folder in the user's home.
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
                if (string.IsNullOrEmpty(path)) {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-player");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Files that ship beside the player.
        public static string streamingAssetsPath {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        // No browser here: the link is written to the log.
        public static void OpenURL(string url) {
            Debug.Log("OpenURL " + url);
        }

        internal static void Log(string message, string stack, LogType type) {
            Console.Error.WriteLine("[" + type + "] " + message);
            if (type == LogType.Exception && !string.IsNullOrEmpty(stack)) Console.Error.WriteLine(stack);
            logMessageReceived?.Invoke(message, stack ?? string.Empty, type);
        }
    }

    public enum RuntimePlatform {
        OSXEditor = 0,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
