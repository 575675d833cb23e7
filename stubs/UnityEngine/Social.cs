// Stand-in for Unity's UnityEngine.Social: the sign-in service is not here, so the local user is a plain
// user of this machine who signs in at once; scores and progress are written to the log.
using System;

namespace UnityEngine {
    public static class Social {
        static readonly LocalUser s_user = new LocalUser();

        public static LocalUser localUser {
            get { return s_user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Debug.Log("Social: score " + score + " on " + board);
            callback?.Invoke(s_user.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Debug.Log("Social: achievement " + achievementID + " at " + progress);
            callback?.Invoke(s_user.authenticated);
        }

        public static void ShowLeaderboardUI() {
            Debug.Log("Social: leaderboards");
        }

        public static void ShowAchievementsUI() {
            Debug.Log("Social: achievements");
        }
    }

    public sealed class LocalUser {
        bool m_authenticated;
        string m_name = Environment.UserName;

        public bool authenticated {
            get { return m_authenticated; }
        }

        public string id {
            get { return m_authenticated ? "local-" + m_name : string.Empty; }
        }

        public string userName {
            get { return m_authenticated ? m_name : string.Empty; }
        }

        public void Authenticate(Action<bool> callback) {
            m_authenticated = true;
            callback?.Invoke(true);
        }

        // The person signs in on the device with another account.
        public void SignIn(string name) {
            m_name = name;
            m_authenticated = true;
        }
    }
}
