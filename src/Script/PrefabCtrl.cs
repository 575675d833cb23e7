/*
 * Instantiates prefabs by path, caching each prefab in a bounded pool and recording every instance
 * it creates. The prefab comes from a broadcast that may return an AssetBundle, or otherwise from
 * Resources. When the pool evicts a path, its callbacks refuse while any instance is active.
 * Otherwise they unload that path's bundle and destroy all of its instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Only Prefab load
public class PrefabCtrl
{
	// Max num
	private int max_num = 30;
	// same prefab gameobject hash
	private Hashtable m_gameobjs = new Hashtable();
	// AssetBundle find the location.
	private Hashtable m_hashAssetBundle = new Hashtable();
	/// <summary>
	/// Caches the prefab asset per path; num from the constructor sets its capacity.
	/// </summary>
	ObjectPool<string, Object> m_objPrefab = null;
	
	private Hashtable m_paramTable = new Hashtable();
	
	public PrefabCtrl(int num)
	{
		max_num = num;
		m_objPrefab = new ObjectPool<string, Object>(max_num);
		m_objPrefab.HandleRemove = RemovePrefab;
		m_objPrefab.CanRemove = CanRemovePrefab;
	}

	/// <summary>
	/// Unloads every recorded bundle together with the objects loaded from it; the pool and the
	/// instance lists are left as they are.
	/// </summary>
	public void UnInit()
	{
		// free within
		foreach (DictionaryEntry d in m_hashAssetBundle)
		{
			if(d.Value.GetType() == typeof(AssetBundle))
			{
				AssetBundle ab = (AssetBundle)d.Value;
				ab.Unload(true);
			}
		}
		m_hashAssetBundle.Clear();
	}

	public GameObject LoadPrefab(string path)
	{
		Object obj = null;

		// pool.
		if (!m_objPrefab.GetObject(path, ref obj))
		{
			// On a pool miss the path is split into a command and a parameter: "ui/bag/item"
			// broadcasts "PrefabCtrl:LoadPrefab:ui:bag" with "path:string" set to "item".
			m_paramTable.Clear();
			string[] strs = path.Split('/');
			m_paramTable.Add("path:string",strs[strs.Length-1]);
			string scmd = "PrefabCtrl:LoadPrefab";
			for(int i=0;i<strs.Length-1;++i)
			{
				scmd += ":";
				scmd += strs[i];
			}
			Debuger.LogError("message: "+scmd);
			LuaReturn ret = MsgManager.BroadcastWithReturn(scmd,m_paramTable);
 			// A failed broadcast falls back to Resources. A success with a value is taken as an
 			// AssetBundle, recorded for later unload, and the asset named by the last segment is
 			// loaded from it. A success with no value leaves obj null.
 			if(!ret.IsOK)
			{
				// Local AssetBundle
				obj = LoadLocalPrefab(path);
			}
			else if (ret.retVal != null)
			{
			 	m_hashAssetBundle.Add(path, ret.retVal);
				AssetBundle ab = (AssetBundle)ret.retVal;
				string name = strs[strs.Length-1];
				obj = ab.Load(name);
			}
		}

		if (obj == null)
		{
			Debuger.LogError("[AssetBundle and prefab not exist]: " + path);
			return null;
		}

		// Each instance is recorded under its path so eviction can destroy all of them and
		// CanRemovePrefab can see whether any is active.
		GameObject gamo = (GameObject)Object.Instantiate(obj);
		
		// Group by prefab to destory and other query.
		BetterList<GameObject> obj_list = null;
		if (m_gameobjs.Contains(path))
		{
			obj_list = (BetterList<GameObject>)m_gameobjs[path];
		}
		else
		{
			obj_list = new BetterList<GameObject>();
			m_gameobjs.Add(path, obj_list);
		}
		obj_list.Add(gamo);

		if (!m_objPrefab.ContainsKey(path))
		{
			m_objPrefab.AddObject(path, obj);
		}
		m_objPrefab.ForceCheckDel();
		
		return gamo;
	}
	
	private GameObject LoadLocalPrefab(string path)
	{
		return Resources.Load<GameObject>(path);
	}

	/// <summary>
	/// Unloads the path's bundle with true, which also unloads objects loaded from it, then
	/// destroys every recorded instance and drops the list.
	/// </summary>
	private void RemovePrefab(string key, Object obj)
	{
		if (!m_gameobjs.Contains(key))
		{
			Debuger.LogError("[RemovePrefab error. Not exist list.]: " + key);
			return ;
		}
		
		if (m_hashAssetBundle.Contains(key) 
		    && m_hashAssetBundle[key].GetType() == typeof(AssetBundle))
		{
			AssetBundle ab = (AssetBundle)m_hashAssetBundle[key];
			m_hashAssetBundle.Remove(key);
			ab.Unload(true);
		}
		
		BetterList<GameObject> obj_list = (BetterList<GameObject>)m_gameobjs[key];
		for(int i=0; i < obj_list.size; ++i)
		{
			if (obj_list[i] != null)
			{
				Object.Destroy(obj_list[i]);
				obj_list[i] = null;
			}
		}

		m_gameobjs.Remove(key);
	}
	
	/// <summary>
	/// Removal is allowed when no recorded instance is active. Destroyed entries compare equal to
	/// null and are skipped, and a path with no list counts as removable.
	/// </summary>
	private bool CanRemovePrefab(string key, Object obj)
	{
		if (!m_gameobjs.Contains(key))
		{
			Debuger.LogError("[CanRemovePrefab error. Not exist list.]: " + key);
			return true;
		}
		
		BetterList<GameObject> obj_list = (BetterList<GameObject>)m_gameobjs[key];
		for(int i=0; i < obj_list.size; ++i)
		{
			if (obj_list[i] !=null && obj_list[i].activeSelf)
			{
				Debuger.LogError("[Can't be remove]: " + key);
				return false;
			}
		}
		
		return true;
	}
}
