/*
 * Wraps one plugin by name and type and runs its controller's Init once, at construction. UI,
 * SCENE and SYSTEM plugins resolve a C# type named after the plugin plus Ctl and call its static
 * Init, and SYSTEM also keeps an instance. LUA plugins fetch a Lua table of that name and call its
 * Init function. GetController later returns the BaseController on the plugin's UI or scene
 * transform, or the stored instance or table.
 */
using UnityEngine;
using System;

// Plugin like iOS module
// Plugin must be start at Init unstance.
public class Plugin
{
	protected string m_name;
	protected int m_type;
	
	private string m_strInitFunc = "Init";
	public static string s_controller = "Ctl";
	
	// about Lua.
	private object m_luaClass;
	
	public Plugin(string _name, int _type, object _obj = null)
	{
		m_type = -1;
		m_name = _name;
		m_type = _type;

		if (m_type == (int)EnumPluginType.UI || m_type == (int)EnumPluginType.SCENE)
		{
			// For name "Bag" the type looked up is "BagCtl", by plain type name. A missing type is
			// only logged for UI and SCENE, so m_type keeps its value.
			System.Type tt = System.Type.GetType(_name + s_controller);
			if (tt != null)
			{
				System.Reflection.MethodInfo method = tt.GetMethod(m_strInitFunc);
				if (method != null)
				{
					tt.InvokeMember(m_strInitFunc,
						System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public
						| System.Reflection.BindingFlags.Static,null,null,null);
				}
			}
			else
			{
				Debuger.LogError("[Plugin System not exist.]: " + _name);
			}
		}
		else if (m_type == (int)EnumPluginType.SYSTEM)
		{
			System.Type tt = System.Type.GetType(_name + s_controller);
			if (tt != null)
			{
				// SYSTEM keeps a new instance of the controller type, which GetController returns.
				m_luaClass = Activator.CreateInstance(tt);
				System.Reflection.MethodInfo method = tt.GetMethod(m_strInitFunc);
				if (method != null)
				{
					tt.InvokeMember(m_strInitFunc,
						System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public
						| System.Reflection.BindingFlags.Static,null,null,null);
				}
			}
			else
			{
				Debuger.LogError("[Plugin System not exist.]: " + _name);
				m_type = -1;
			}
		}
		else if (m_type == (int)EnumPluginType.LUA)
		{
			// The Init field of the table is called with no arguments if present; a missing table
			// sets m_type to -1.
			LuaInterface.LuaTable tbl = Manager.luaManager.GetTable(_name + s_controller);
			if (tbl != null)
			{
				m_luaClass = tbl;
				LuaInterface.LuaFunction ctr = (LuaInterface.LuaFunction)tbl[m_strInitFunc];
				if (ctr != null)
				{
					ctr.Call();
					ctr = null;
				}
			}
			else
			{
				Debuger.LogError("[Plugin Lua not exist.]: " + _name);
				m_type = -1;
			}
		}
	}
	
	public string GetPluginName()
	{
		return m_name;
	}
	
	public int GetPluginType()
	{
		return m_type;
	}
	
	// 为了易于Lua调用，接口仅返回Obj。
	public object GetController(bool _visible)
	{
		// For UI and SCENE the transform comes from WindowManager or SceneManager with the visible
		// flag; the result is null when no transform comes back.
		if (m_type == (int)EnumPluginType.UI)
		{
			Transform t = WindowManager.GetPluginTrans(m_name, _visible);
			if (null == t)
			{
				return null;
			}
			
			BaseController bc = t.GetComponent<BaseController>();
			return bc;
		}
		else if (m_type == (int)EnumPluginType.SCENE)
		{
			Transform t = SceneManager.GetPluginTrans(m_name, _visible);
			if (null == t)
			{
				return null;
			}
			
			BaseController bc = t.GetComponent<BaseController>();
			return bc;
		}
		
		return m_luaClass;
	}
	
	// Plugin Type
	public enum EnumPluginType
	{
		/// <summary>
		/// Compared as ints against m_type: UI 0, SYSTEM 1, LUA 2, SCENE 3; -1 marks a plugin that
		/// failed to set up.
		/// </summary>
		UI = 0,
		SYSTEM,			// use system controller.
		LUA,
		SCENE,
	}
}
