// Stand-in for Unity's coroutine types: Coroutine and the instructions a coroutine yields to wait.
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction {
    }

    /// <summary>
    /// Carries its own wait state, set by Engine.Step and checked by Engine.Ready; Unity schedules
    /// coroutines natively.
    /// </summary>
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_method;
        internal object m_wait;
        internal int m_wait_frame;
        internal float m_resume_at;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method) {
            m_owner = owner;
            m_routine = routine;
            m_method = method;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }
}
