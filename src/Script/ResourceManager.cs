/*
 * Static asset loader that caches by path, plus cleanup and icon helpers. Load tries the cache,
 * then a broadcast that may return an AssetBundle, then Resources, and LoadInstantiate clones the
 * result. Bundles and Resources assets are tracked apart so UnLoad and UnInit can release each
 * kind its own way. UnInit finishes by resetting IconCtrl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

public class ResourceManager : Manager {

	// AssetBundle.LoadAsset
	private static Hashtable m_ResourceAssetBundle;
	private static Hashtable m_Resource;
	private static Hashtable m_paramTable;

	/// <summary>
	/// Must run before any other member, since the tables are created here; it also resets
	/// IconCtrl.
	/// </summary>
	public static void Init()
	{
		m_ResourceAssetBundle = new Hashtable();
		m_Resource = new Hashtable();
		m_paramTable = new Hashtable();
		
		IconCtrl.Init();
	}
	
	/// <summary>
	/// Order matters: cached assets are released first, skipping GameObjects and any type
	/// CheckCanUnload rejects. The bundles are unloaded next, and IconCtrl last.
	/// </summary>
	public static void UnInit()
	{
		m_paramTable.Clear();
		
		// free resources first.
		foreach (DictionaryEntry res in m_Resource)
		{
			if (res.Value != null && !res.Value.GetType().Equals(typeof(GameObject)) 
			    && CheckCanUnload((Object)res.Value))
				{
						Resources.UnloadAsset((Object)res.Value);
				}
		}
		m_Resource.Clear();
		
		// free bundle
		foreach (DictionaryEntry ab in m_ResourceAssetBundle)
		{
			AssetBundle bundle = (AssetBundle)ab.Value;
			bundle.Unload(true);
		}
		m_ResourceAssetBundle.Clear();

		// Clear when all Controller UnInited.
		IconCtrl.UnInit();
	}

	public static Object Load(string path)
	{
		Object obj = null;

		if (m_Resource.ContainsKey(path))
		{
			obj = (Object)m_Resource[path];
		}
		else
		{
			// Same scheme as PrefabCtrl: "ui/bag/item" broadcasts
			// "ResourceManager:LoadPrefab:ui:bag" with "path:string" set to "item".
			m_paramTable.Clear();
			string[] strs = path.Split('/');
			m_paramTable.Add("path:string",strs[strs.Length-1]);
			string scmd = "ResourceManager:LoadPrefab";
			for(int i=0;i<strs.Length-1;++i)
			{
				scmd += ":";
				scmd += strs[i];
			}
			LuaReturn ret = MsgManager.BroadcastWithReturn(scmd,m_paramTable);
			// Failed broadcast: load from Resources and cache only a non-null result, so a missing
			// asset is looked up again on the next call.
			if(!ret.IsOK)
			{
				// Local AssetBundle
				obj = Resources.Load(path);
				if (obj != null)
				{
					m_Resource.Add(path, obj);
				}
			}
			else
			{
				// The value is taken as an AssetBundle and recorded by path so UnLoad can release
				// it, and the last path segment is loaded from it. A success with no value is
				// logged and returns null.
				if(ret.retVal != null)
				{
			 		AssetBundle ab = (AssetBundle)ret.retVal;
					m_ResourceAssetBundle.Add(path,ab);
					string name = strs[strs.Length-1];
					obj = ab.Load(name);
					m_Resource.Add(path, obj);
				}
				else
				{
					Debuger.LogError("[Dynamic Resources Load Empty]: " + path);
				}
			}
		}
		
		return obj;
	}
	
	/// <summary>
	/// The explicit cast throws if path names a non-GameObject asset. The copy takes the prefab's
	/// name, dropping the (Clone) suffix Unity adds.
	/// </summary>
	public static GameObject LoadInstantiate(string path)
	{
		GameObject obj = (GameObject)Load(path);
		if (obj != null)
		{
			GameObject tmp = (GameObject)Object.Instantiate(obj);

			tmp.name = obj.name;
			return tmp;
		}

		return null;
	}

	/// <summary>
	/// Bundle-backed paths unload the whole bundle and forget the path; Resources-backed ones are
	/// unloaded only when CheckCanUnload allows.
	/// </summary>
	public static void UnLoad(string path)
	{
		if (m_ResourceAssetBundle.ContainsKey(path))
		{
			AssetBundle ab = (AssetBundle)m_ResourceAssetBundle[path];
			ab.Unload(true);
			m_ResourceAssetBundle.Remove(path);
			if (m_Resource.ContainsKey(path))
			{
				m_Resource.Remove(path);
			}
		}
		else if (m_Resource.ContainsKey(path))
		{
			Object obj = (Object)m_Resource[path];
			if (CheckCanUnload(obj))
			{
				Resources.UnloadAsset(obj);
			}
		}
	}

	/// <summary>
	/// Only the direct base type is checked against Texture, so Texture2D passes. AudioClip and
	/// TextAsset must match exactly, and a GameObject returns false.
	/// </summary>
	private static bool CheckCanUnload(Object obj)
	{
		if (obj.GetType().BaseType.Equals(typeof(Texture))
		    || obj.GetType().Equals(typeof(AudioClip))
		    || obj.GetType().Equals(typeof(TextAsset)))
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// A null sp becomes empty before the first try; sp_optional is tried only when that load fails
	/// and it is not empty.
	/// </summary>
	public static bool LoadIcon(Transform trans, string sp, string sp_optional = "")
	{
		if (sp == null)
		{
			sp = string.Empty;
		}

		if (!IconCtrl.LoadIcon(trans, sp))
		{
			if (sp_optional != string.Empty)
			{
				return IconCtrl.LoadIcon(trans, sp_optional);
			}
			return false;
		}

		return true;
	}
	
	public static void PlayMusic()
	{
	}
}
