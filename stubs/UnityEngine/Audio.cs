// Stand-in for Unity's sound components: nothing is heard, and a blank clip ends as soon as it is played.
namespace UnityEngine {
    public sealed class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying {
            get { return false; }
        }

        public void Play() {
        }
    }

    public sealed class AudioListener : Behaviour {
    }

    public sealed class Animation : Behaviour {
        public bool isPlaying {
            get { return false; }
        }
    }
}
