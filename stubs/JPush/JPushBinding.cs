// Stand-in for JPush's JPushBinding: no push service here, so starting it only writes to the log and no notification ever arrives.
namespace JPush {
    public static class JPushBinding {
        // gameObject names the object that would receive the plugin's messages; the second value is passed on as given.
        public static void initJPush(string gameObject, string value) {
            UnityEngine.Debug.Log("JPush: initJPush gameObject=" + gameObject + " value=" + value);
        }
    }
}
