using UnityEngine;

/// <summary>
/// 游戏日志: Log and LogWarning go to Unity's log unless s_log_close, LogError unless s_logerror_close;
/// s_log_console sends them to the console (Unity's log) at all.
/// </summary>
public class Debuger
{
    public static bool s_log_console = false;
    public static bool s_log_close = false;
    public static bool s_logerror_close = false;

    public static void Log(object message)
    {
        if (s_log_console && !s_log_close)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (s_log_console && !s_log_close)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        if (s_log_console && !s_logerror_close)
        {
            Debug.LogError(message);
        }
    }
}
