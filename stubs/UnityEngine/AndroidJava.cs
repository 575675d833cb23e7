// Stand-in for Unity's Android bridge: there is no Java runtime in this player, so making a Java object fails
// with AndroidJavaException, as it does off Android. Only the Unity player's class is here: its current activity
// answers GetRegistar with this device's push registration id, made once and kept in the player's data folder.
using System;
using System.IO;

namespace UnityEngine {
    public class AndroidJavaException : Exception {
        public AndroidJavaException(string message) : base(message) {
        }
    }

    public class AndroidJavaObject : IDisposable {
        internal const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        internal const string Activity = "com.unity3d.player.UnityPlayerActivity";
        readonly string className;

        public AndroidJavaObject(string className) : this(className, null) {
        }

        // Only the class or object named here is made; any other has no Java runtime to come from.
        internal AndroidJavaObject(string className, string found) {
            if (className != found) throw new AndroidJavaException("No Java runtime here for " + className);
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args) {
            if (className == Activity && methodName == "GetRegistar" && typeof(T) == typeof(string)) {
                return (T)(object)RegistrationId();
            }
            throw new AndroidJavaException("No Java runtime here");
        }

        public void CallStatic(string methodName, params object[] args) {
            throw new AndroidJavaException("No Java runtime here");
        }

        public void Dispose() {
        }

        // The device's push registration id: made on its first ask and kept in a file, so the device keeps it across runs.
        static string RegistrationId() {
            string path = Path.Combine(Application.persistentDataPath, "push_registration_id");
            if (!File.Exists(path)) {
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            }
            return File.ReadAllText(path);
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className, UnityPlayer) {
        }

        public T GetStatic<T>(string fieldName) {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) {
                return (T)(object)new AndroidJavaObject(Activity, Activity);
            }
            throw new AndroidJavaException("No Java runtime here");
        }
    }
}
