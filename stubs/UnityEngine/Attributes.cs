// Stand-in for Unity's attributes and SendMessageOptions.
using System;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0;

        /// <summary>
        /// Unity also has constructors taking two or three types; this stub takes one.
        /// </summary>
        public RequireComponent(Type requiredComponent) {
            m_Type0 = requiredComponent;
        }
    }

    public enum SendMessageOptions {
        RequireReceiver,
        DontRequireReceiver
    }
}
