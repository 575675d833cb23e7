/*
 * Keeps one root per window in m_Window, keyed by plugin name plus s_name_suffix, and creates it
 * on demand in GetPluginTrans, which attaches the controller and view, registers the root, then
 * broadcasts the plugin's action_init. UnInit sends action_uninit to each window and destroys
 * them; CloseAllWindow sends action_close to the active ones. Init must run first, as m_Window
 * starts null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Loads each window plugin's prefab ("prefab/ui/<Name>/<Name>_uiwindow") the first time it is asked for.
public class WindowManager : Manager
{
    public static Hashtable m_Window;
    public static string WindowPath = "prefab/ui/";
    public static string s_name_suffix = "_uiwindow";

    public static void Init()
    {
        m_Window = new Hashtable();
    }

    public static void UnInit()
    {
        foreach (DictionaryEntry tr in m_Window)
        {
            Transform trans = (Transform)tr.Value;
            MsgManager.Broadcast(MsgHelper.Action(((string)tr.Key).Replace(s_name_suffix, string.Empty), "action_uninit"), null);
            if (trans != null)
            {
                Object.DestroyImmediate(trans.gameObject);
            }
        }
        m_Window.Clear();
    }

    public static Transform GetPluginTrans(string name, bool bWindow)
    {
        string name_window = name + s_name_suffix;
        // With bWindow false nothing is loaded: the cached root comes back, or null, since a
        // Hashtable yields null for a missing key. For "Mail" the key is "Mail_uiwindow" and the
        // prefab path is "prefab/ui/Mail/Mail_uiwindow".
        if (!m_Window.Contains(name_window) && bWindow)
        {
            GameObject gameobj = ResourceManager.LoadInstantiate(WindowPath + name + "/" + name_window);
            if (gameobj == null)
            {
                Debuger.LogError("[GetPluginTrans]: Window not exist! : " + name);
                return null;
            }
            AddPart(gameobj, name + Plugin.s_controller, typeof(BaseController));
            AddPart(gameobj, name + "View", typeof(BaseView));

            Transform tr = gameobj.transform;
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            // Registering before the broadcast means an action_init handler that calls
            // GetPluginTrans gets this root instead of loading a second copy.
            m_Window.Add(name_window, tr);
            Hashtable ht = new Hashtable();
            ht.Add("trans", tr);
            MsgManager.Broadcast(MsgHelper.Action(name, "action_init"), ht);
        }
        return (Transform)m_Window[name_window];
    }

    // The controller and view sit on the window's root; a prefab that doesn't name them gets them by type name.
    private static void AddPart(GameObject gameobj, string type_name, System.Type part)
    {
        System.Type tt = System.Type.GetType(type_name);
        if (tt != null && gameobj.GetComponent(part) == null)
        {
            gameobj.AddComponent(tt);
        }
    }

    public static bool GetAtive(string name)
    {
        Transform tr = (Transform)m_Window[name + s_name_suffix];
        return tr != null && tr.gameObject.activeSelf;
    }

    public static void CloseAllWindow(List<string> except)
    {
        // Loops over a copy, since a Hashtable throws if it is changed mid-enumeration and close
        // handlers then can't disturb it; except holds suffixed keys.
        foreach (DictionaryEntry tr in new Hashtable(m_Window))
        {
            Transform trans = (Transform)tr.Value;
            if (trans != null && trans.gameObject.activeSelf && !except.Contains((string)tr.Key))
            {
                MsgManager.Broadcast(MsgHelper.Action(((string)tr.Key).Replace(s_name_suffix, string.Empty), "action_close"), new Hashtable());
            }
        }
    }
}
