/// <summary>
/// 消息名: a message is "<plugin>:<action>".
/// </summary>
public class MsgHelper
{
    public const string system = "system";
    public const string Error = "Error";
    public const string Iap = "Iap";
    public const string action_open = "action_open";
    public const string action_sync_request_err = "action_sync_request_err";

    /// <summary>
    /// Joins plugin and action with a colon, e.g. Action("system", "action_open") gives
    /// "system:action_open", the name MsgManager.Broadcast receives.
    /// </summary>
    public static string Action(string plugin, string action)
    {
        return plugin + ":" + action;
    }
}
