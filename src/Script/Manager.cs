/*
 * Starts the game's managers in a fixed order, finds the plugins by reflection, and shuts
 * everything down again. ManagerInit first starts the managers and models, then registers the
 * plugins, and only then broadcasts "system:game_load", so listeners of that message can already
 * reach every plugin. ManagerUnInit stops the managers, clears the messages and data tables last,
 * and destroys the shared "Manager" object.
 */
using System;
using System.Reflection;
using UnityEngine;
using LuaInterface;

// Base of the managers; brings them up and down and registers every plugin.
public class Manager : MonoBehaviour
{
    private static GameObject s_manager_obj;

    public static LuaState luaManager
    {
        get { return LuaLoad.lua; }
    }

    public static GameObject GetManagerObj()
    {
        // The object is made once and reused until ManagerUnInit destroys it.
        if (s_manager_obj == null)
        {
            s_manager_obj = new GameObject("Manager");
        }
        return s_manager_obj;
    }

    public static void ManagerInit()
    {
        ResourceManager.Init();
        SceneManager.Init();
        WindowManager.Init();
        TimerManager.Init();
        NetProtoBase.Init();
        MusicManager.Init();
        PluginManager.Init();
        TipModel.Init();
        CityModel.Init();
        MapModel.Init();
        RegistPlugins();
        MsgManager.Broadcast("system:game_load", new System.Collections.Hashtable());
    }

    public static void ManagerUnInit()
    {
        WindowManager.UnInit();
        SceneManager.UnInit();
        PluginManager.UnInit();
        MusicManager.UnInit();
        NetProtoBase.UnInit();
        TimerManager.UnInit();
        ResourceManager.UnInit();
        MsgManager.UnInit();
        DataManager.UnInit();
        if (s_manager_obj != null)
        {
            // DestroyImmediate removes the object before the method returns. Setting the field to
            // null lets GetManagerObj build a fresh one later.
            DestroyImmediate(s_manager_obj);
            s_manager_obj = null;
        }
    }

    // Each <Name>Ctl of the program is a plugin: windows, scenes, and the system controllers;
    // the <Kind>BaseCtl classes they derive from are not.
    private static void RegistPlugins()
    {
        foreach (Type tt in typeof(Manager).Assembly.GetTypes())
        {
            if (tt.IsAbstract || tt.IsNested || !tt.Name.EndsWith(Plugin.s_controller) || tt.Name.EndsWith("Base" + Plugin.s_controller))
            {
                continue;
            }
            // The plugin name is the type name with the s_controller suffix cut off; with the
            // suffix Ctl, a type MailCtl registers as Mail.
            string name = tt.Name.Substring(0, tt.Name.Length - Plugin.s_controller.Length);
            // The checks run in order, and the first one that matches decides the kind. Types that
            // match none of them are not registered.
            if (typeof(SceneBaseCtl).IsAssignableFrom(tt))
            {
                PluginManager.RegistPlugin(name, (int)Plugin.EnumPluginType.SCENE);
            }
            else if (typeof(BaseController).IsAssignableFrom(tt))
            {
                PluginManager.RegistPlugin(name, (int)Plugin.EnumPluginType.UI);
            }
            else if (!typeof(Component).IsAssignableFrom(tt) && tt.GetMethod("Init", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) != null)
            {
                PluginManager.RegistPlugin(name, (int)Plugin.EnumPluginType.SYSTEM);
            }
        }
    }
}
