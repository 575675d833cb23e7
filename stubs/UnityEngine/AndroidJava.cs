// Stand-in for Unity's Android bridge: there is no Java runtime in this player, so making a Java object fails
// with AndroidJavaException, as it does off Android.
using System;

namespace UnityEngine {
    public class AndroidJavaException : Exception {
        public AndroidJavaException(string message) : base(message) {
        }
    }

    public class AndroidJavaObject : IDisposable {
        public AndroidJavaObject(string className) {
            throw new AndroidJavaException("No Java runtime here for " + className);
        }

        public T Call<T>(string methodName, params object[] args) {
            throw new AndroidJavaException("No Java runtime here");
        }

        public void CallStatic(string methodName, params object[] args) {
            throw new AndroidJavaException("No Java runtime here");
        }

        public void Dispose() {
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) {
        }

        public T GetStatic<T>(string fieldName) {
            throw new AndroidJavaException("No Java runtime here");
        }
    }
}
