/*
 * Registers plugins by name, keeping one Plugin per type under each name, sorted by type in
 * descending order. GetPlugin therefore returns the highest-typed plugin for a name, or null.
 * Registering an existing name and type replaces the earlier plugin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PluginManager : Manager
{
    private static Hashtable s_plugin_table = new Hashtable();

    public static void Init()
    {
        s_plugin_table = new Hashtable();
    }

    public static void UnInit()
    {
        s_plugin_table.Clear();
    }

    /// <summary>
    /// The table key is the Plugin's own GetPluginName, not plg_name.
    /// </summary>
    public static void RegistPlugin(string plg_name, int type)
    {
        Plugin plugin = new Plugin(plg_name, type);

        List<Plugin> plugin_list = null;
        string name = plugin.GetPluginName();
        if (s_plugin_table.ContainsKey(name))
        {
            plugin_list = (List<Plugin>)s_plugin_table[name];
            //移除相同类型

            for (int i = 0; i < plugin_list.Count; ++i)
            {
                if (plugin_list[i].GetPluginType() == plugin.GetPluginType())
                {
                    plugin_list.RemoveAt(i);
                    break;
                }
            }

            plugin_list.Add(plugin);
            // Descending by type, e.g. types 1, 3, 2 become 3, 2, 1.
            plugin_list.Sort((a, b) => { return b.GetPluginType() - a.GetPluginType(); });

            s_plugin_table.Remove(name);
            s_plugin_table.Add(name, plugin_list);
        }
        else
        {
            plugin_list = new List<Plugin>();
            plugin_list.Add(plugin);
            s_plugin_table.Add(name, plugin_list);
        }

        Debuger.LogWarning("[RegistPlugin]: " + plugin.GetPluginName() + ", " + plugin.GetPluginType());
    }

    /// <summary>
    /// Type -1 removes every plugin under the name. For an unknown name with a specific type, the
    /// list is null and the exception is swallowed by the empty catch.
    /// </summary>
    public static void UnregisterPlugin(string plugin_name, int type = -1)
    {
        try
        {
            if (type == -1)
            {
                s_plugin_table.Remove(plugin_name);
            }
            else
            {
                List<Plugin> plugin_list = (List<Plugin>)s_plugin_table[plugin_name];
                for (int i = 0; i < plugin_list.Count; ++i)
                {
                    if (plugin_list[i].GetPluginType() == type)
                    {
                        plugin_list.RemoveAt(i);
                        break;
                    }
                }
            }

        }
        catch (System.Exception)
        {
        }

    }

    /// <summary>
    /// Also returns null when a name remains with an empty list after unregistering.
    /// </summary>
    public static Plugin GetPlugin(string plugin_name)
    {
        if (s_plugin_table.ContainsKey(plugin_name))
        {
            List<Plugin> plugin_list = (List<Plugin>)s_plugin_table[plugin_name];
            if (plugin_list.Count > 0)
            {
                return plugin_list[0];
            }
        }
        return null;
    }
}
