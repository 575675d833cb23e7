// Stand-in for Unity's asset types: a TextAsset holds the text of a file under Resources/; textures, fonts and
// sounds are blank placeholders with a name.
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        readonly byte[] m_bytes;

        internal TextAsset(string name, byte[] bytes) {
            this.name = name;
            m_bytes = bytes;
        }

        public string text {
            get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes {
            get { return m_bytes; }
        }

        public override string ToString() {
            return text;
        }
    }

    // A blank texture of one pixel.
    public class Texture : Object {
        public int width = 1;
        public int height = 1;
    }

    public class Font : Object {
        // Nothing is drawn here, so no glyph has to be made ready.
        public void RequestCharactersInTexture(string characters) {
        }
    }

    public sealed class AudioClip : Object {
    }
}
