// Stand-in for the AppsFlyer attribution SDK: no tracking service here, so the actions the game tracks are only written to the log.
public static class AppsFlyer {
    public static void TrackAction(System.Enum action) {
        UnityEngine.Debug.Log("AppsFlyer: TrackAction " + action);
    }
}
