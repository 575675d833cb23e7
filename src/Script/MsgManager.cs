using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Messages between the parts: "<Plugin>:action_x" runs the action on the plugin's controller,
// other messages reach the callbacks and forwards added for them.
public class MsgManager
{
    private class Forward
    {
        public string target;
        public bool open;
    }

    private static Dictionary<string, List<Callback<Hashtable>>> s_callbacks = new Dictionary<string, List<Callback<Hashtable>>>();
    private static Dictionary<string, List<Callback>> s_plain_callbacks = new Dictionary<string, List<Callback>>();
    private static Dictionary<string, List<Forward>> s_forwards = new Dictionary<string, List<Forward>>();

    public static void UnInit()
    {
        s_callbacks.Clear();
        s_plain_callbacks.Clear();
        s_forwards.Clear();
    }

    public static void AddListener(string msg, Callback<Hashtable> callback)
    {
        if (!s_callbacks.ContainsKey(msg))
        {
            s_callbacks.Add(msg, new List<Callback<Hashtable>>());
        }
        s_callbacks[msg].Add(callback);
    }

    public static void AddListener(string msg, Callback callback)
    {
        if (!s_plain_callbacks.ContainsKey(msg))
        {
            s_plain_callbacks.Add(msg, new List<Callback>());
        }
        s_plain_callbacks[msg].Add(callback);
    }

    // open: the target plugin's window or scene is loaded for the message when it isn't yet.
    public static void AddListener(string msg, string target_msg, bool open = false)
    {
        if (!s_forwards.ContainsKey(msg))
        {
            s_forwards.Add(msg, new List<Forward>());
        }
        Forward forward = new Forward();
        forward.target = target_msg;
        forward.open = open;
        s_forwards[msg].Add(forward);
    }

    public static void RemoveListener(string msg, Callback<Hashtable> callback)
    {
        if (s_callbacks.ContainsKey(msg))
        {
            s_callbacks[msg].Remove(callback);
        }
    }

    // True when someone took the message.
    public static bool Broadcast(string msg, Hashtable param)
    {
        return Broadcast(msg, param, true, false);
    }

    // A forwarded message loads its target when open says so, but runs only on a target that is on the screen.
    private static bool Broadcast(string msg, Hashtable param, bool open, bool forwarded)
    {
        bool handled = false;
        if (s_callbacks.ContainsKey(msg))
        {
            foreach (Callback<Hashtable> callback in s_callbacks[msg].ToArray())
            {
                callback(param);
                handled = true;
            }
        }
        if (s_plain_callbacks.ContainsKey(msg))
        {
            foreach (Callback callback in s_plain_callbacks[msg].ToArray())
            {
                callback();
                handled = true;
            }
        }
        if (s_forwards.ContainsKey(msg))
        {
            foreach (Forward forward in s_forwards[msg].ToArray())
            {
                handled = Broadcast(forward.target, param, forward.open, true) || handled;
            }
        }
        return SendAction(msg, param, open, forwarded) || handled;
    }

    // A plugin's Lua answer; the plugins here are C#, so nobody answers.
    public static LuaReturn BroadcastWithReturn(string msg, Hashtable param)
    {
        return new LuaReturn();
    }

    private static bool SendAction(string msg, Hashtable param, bool open, bool forwarded)
    {
        string[] parts = msg.Split(':');
        if (parts.Length != 2 || !parts[1].StartsWith("action_"))
        {
            return false;
        }
        Plugin plugin = PluginManager.GetPlugin(parts[0]);
        if (plugin == null)
        {
            return false;
        }
        BaseController controller = plugin.GetController(open) as BaseController;
        if (controller == null)
        {
            return false;
        }
        if (!controller.gameObject.activeInHierarchy)
        {
            // only its open shows a plugin that is not on the screen
            if (!open || forwarded || parts[1] != "action_open")
            {
                return false;
            }
            Util.SetActive(controller.transform, true);
        }
        Hashtable user_data = new Hashtable();
        // a button's name may carry values: "action_3_d_place" runs action__d_place.
        user_data.Add("action", "action_" + Util.RemoveParam(parts[1].Substring("action_".Length)));
        user_data.Add("param", param);
        controller.StartCoroutine(controller.action_execute(user_data));
        return true;
    }
}
