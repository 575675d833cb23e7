// Stand-in for the Facebook Android plugin's FacebookAndroid: no Facebook here, so starting it and the app events the game tracks are only written to the log.
using System.Collections.Generic;
using System.Text;

public static class FacebookAndroid {
    public static void init(bool value) {
        UnityEngine.Debug.Log("Facebook: init " + value);
    }

    public static void logEvent(string eventName, Dictionary<string, object> parameters) {
        var line = new StringBuilder("Facebook: logEvent ").Append(eventName);
        if (parameters != null) {
            foreach (var pair in parameters) line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
        }
        UnityEngine.Debug.Log(line.ToString());
    }
}
