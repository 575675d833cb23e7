// Stand-in for Unity's UnityEngine.UnityException.
using System;

namespace UnityEngine {
    public class UnityException : Exception {
        public UnityException(string message) : base(message) {
        }
    }
}
