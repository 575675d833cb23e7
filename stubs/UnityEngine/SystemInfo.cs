// Stand-in for UnityEngine.SystemInfo: this machine's description.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public sealed class SystemInfo {
        public static string operatingSystem {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceModel {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Machine and user names joined here; Unity's identifier does not include the user name.
        /// </summary>
        public static string deviceUniqueIdentifier {
            get { return Environment.MachineName + "-" + Environment.UserName; }
        }
    }
}
