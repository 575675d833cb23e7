/*
 * Keeps one instantiated root per scene plugin, keyed by name plus _scene. Scenes are built on
 * first request, announced with an action_init broadcast and left hidden. UnInit broadcasts
 * action_uninit and destroys them, and GetCurScene reports the active one.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : Manager
{
	public static Hashtable m_Scene;
	// Root obj name
	public static string RootObjName = "prefab/UI_root";
	// resource path
	public static string ScenePath = "prefab/scene/";
	public static string SceneSign = "_scene";
	
	public static void Init()
	{
		m_Scene = new Hashtable();
	}
	
	public static void UnInit()
	{
		// Each scene gets its action_uninit broadcast before its object is destroyed.
		foreach(DictionaryEntry tr in m_Scene)
		{
			Transform trans = (Transform) tr.Value;
			MsgManager.Broadcast(MsgHelper.Action(((string)tr.Key).Replace(SceneSign,string.Empty), "action_uninit"),null);
			
			if(trans != null)
			{
				Object.DestroyImmediate(trans.gameObject);
			}
		}
		m_Scene.Clear();
	}
	
	public static Transform GetPluginTrans(string name, bool bScene)
	{
		Transform tr = null;
		
		string name_scene = name + SceneSign;
		// With bScene false nothing is created, and a missing scene yields null from the Hashtable
		// indexer. For name "bag" the prefab loaded is "prefab/scene/bag/bag_scene".
		if(!m_Scene.Contains(name_scene) && bScene)
		{
			GameObject gameobj = ResourceManager.LoadInstantiate(ScenePath + name + "/" + name_scene);

			if(gameobj == null)
			{
				Debuger.LogError("[GetPluginTrans]: Scene not exist! : " + name);
				return null;
			}
			
			tr = gameobj.transform;
			tr.localScale = Vector3.one;
			tr.localPosition = Vector3.zero;
			
			// hide just in init
			m_Scene.Add(name_scene,tr);
			Hashtable ht = new Hashtable();
			ht.Add("trans",tr);
			MsgManager.Broadcast(MsgHelper.Action(name_scene.Replace(SceneSign,string.Empty), "action_init"), ht);
			Util.SetActive(tr,false);
		}

		tr = (Transform)m_Scene[name_scene];
	
		return tr;
	}
	
	public static string GetCurScene()
	{
		// Returns the first active scene found, without its suffix; Hashtable order is
		// unspecified, so with several active any one may come back.
		foreach(DictionaryEntry p in m_Scene)
		{
			Transform tr = (Transform)p.Value;
			if (tr != null && tr.gameObject.activeSelf)
			{
				return ((string)p.Key).Replace(SceneSign,string.Empty);
			}
		}
		
		return string.Empty;
	}
}
