// Stand-in for Unity's UnityEngine.AssetBundle: Unity's bundle format can't be read here, so no bytes make a
// bundle; the game loads from Resources/ instead (DataManager.s_use_ab off).
namespace UnityEngine {
    public sealed class AssetBundle : Object {
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) {
            Debug.LogError("AssetBundle: Unity's bundle format can't be read here.");
            return null;
        }

        public Object Load(string name) {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects) {
        }
    }
}
