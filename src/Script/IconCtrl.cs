/*
 * Loads icon textures onto UI objects and decides when they may be unloaded. LoadIcon first checks
 * a size-limited pool under a dyn_-prefixed key. Otherwise it broadcasts a LoadIcon message and
 * falls back to Resources under texture/. It then puts a UITexture on the object and records the
 * object under the texture's name. The pool's removal callbacks consult that name-to-objects
 * table: a texture is unloaded only when none of its objects are active, and otherwise it goes
 * back into the pool. Object lists are reused through a free list instead of being reallocated.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class IconCtrl : MonoBehaviour
{
	// icon load path
	public static string pathIcon = "texture/";
	
	// max size
	private static ObjectPool<string, Texture> m_iconTex;
	/// <summary>
	/// Capacity given to the texture pool when LoadIcon first creates it; it is read only at that
	/// moment.
	/// </summary>
	private static int max_num_icon = 70;

	// 利用BetterList，避免Hashtable array装箱 消耗内存.
	static List<BetterList<Transform>> m_icon_list = new List<BetterList<Transform>>();
	/// <summary>
	/// Maps a texture's asset name to the transforms currently showing it; the removal callbacks
	/// read it to decide whether a texture is still in use.
	/// </summary>
	static Hashtable m_texture2trans = new Hashtable();
	// dynamic load
	public static string pathDynObj = "dyn_";

	/// <summary>
	/// Shared by LoadIcon and SetTexture: LoadIcon resets it before broadcasting and reads it
	/// afterwards, so a texture passed to SetTexture during the broadcast becomes the result.
	/// </summary>
	private static Texture m_curIcon = null;
	
	private static Hashtable m_paramTable = new Hashtable();
	
	/// <summary>
	/// Resets all icon state by running UnInit.
	/// </summary>
	public static void Init()
	{
		UnInit();
	}
	
	public static void UnInit()
	{
		foreach (DictionaryEntry p in m_texture2trans)
		{
			DelBetterList((BetterList<Transform>)p.Value);
		}

		m_texture2trans.Clear();

		if (m_iconTex != null)
		{
			foreach (KeyValuePair<string, Texture> kv in m_iconTex.GetObjectHash())
			{
				Resources.UnloadAsset(kv.Value);
			}
			m_iconTex.Clear();
		}
	}
	
	// CAUTION： sp_icon在引擎内的名字和实际资源名称一致，并且同名icon不能出现在不同的atlas中。
	public static bool LoadIcon(Transform trans, string sp_icon)
	{
		// The pool is created on the first call, with the removal callbacks attached; UnInit
		// empties it but keeps the instance.
		if (m_iconTex == null)
		{
			m_iconTex = new ObjectPool<string, Texture>(max_num_icon);
			m_iconTex.HandleRemove = RemoveIconTexture;
			m_iconTex.CanRemove = CanRemoveIconTexture;
		}
		
		if (trans == null)
		{
			Debuger.LogError("[Load Icon obj null]: " + sp_icon);
			return false;
		}
		
		BetterList<Transform> trans_list = null;
		m_curIcon = null;

		// store texture2trans
		UITexture tex = trans.gameObject.GetComponent<UITexture>();

		bool no_dyn = true;
		// dynamic load
		if (!m_iconTex.GetObject(GetDynTextureName(sp_icon), ref m_curIcon))
		{
			// On a miss under the dyn_ key, LoadIcon is broadcast with sp_name. A false return
			// falls back to Resources. A true return with no texture set adds a DynamicLoadIcon to
			// the object and also falls back. A texture set during the broadcast is kept as is.
			m_paramTable.Clear();
			m_paramTable.Add("sp_name",sp_icon);
			DynamicLoadIcon dyn_load = trans.GetComponent<DynamicLoadIcon>();	

			// CAUTION： new
			if(!MsgManager.Broadcast("LoadIcon",m_paramTable))
			{
				no_dyn = false;
				if(dyn_load != null)dyn_load.StopSetIcon();
			}
			else if (m_curIcon == null)
			{
				no_dyn = false;
				if (dyn_load == null)
				{
					dyn_load = trans.gameObject.AddComponent<DynamicLoadIcon>();
				}	
				dyn_load.SetIcon(sp_icon);
			}
			else if(dyn_load != null)
			{
				dyn_load.StopSetIcon();
			}
		}
		// Runs only on the fallback paths; for example, sp_icon "sword" missing from the pool
		// loads "texture/sword" from Resources.
		if(!no_dyn && !m_iconTex.GetObject(sp_icon, ref m_curIcon))
		{
			m_curIcon = LoadTexture(sp_icon);
		}
		
		if (m_curIcon == null)
		{
			Debuger.LogError("[LoadIcon not exist]: " + sp_icon);
			return false;
		}
		// From here the texture's own asset name is the key, which is why the engine name must
		// match the resource name.
		sp_icon = m_curIcon.name;

		
		if (tex == null)
		{
			tex = trans.gameObject.AddComponent<UITexture>();
		}
		else if (tex.mainTexture != null && m_texture2trans.ContainsKey(tex.mainTexture.name))
		{
			// The object already shows a tracked texture. If it is a different one, this transform
			// is dropped from the old list, and the list is recycled once it is empty. If it is
			// the same one, the transform only needs to be listed, and the method returns with
			// mainTexture untouched.
			if (tex.mainTexture.name != sp_icon)
			{
				trans_list = (BetterList<Transform>)m_texture2trans[tex.mainTexture.name];
				if (trans_list.Contains(trans))
				{
					trans_list.Remove(trans);
					if (trans_list.size == 0)
					{
						m_texture2trans.Remove(tex.mainTexture.name);
						// store. Connot unload
						DelBetterList(trans_list);
					}
				}
			}
			else
			{
				trans_list = (BetterList<Transform>)m_texture2trans[sp_icon];
				if (!trans_list.Contains(trans))
				{
					trans_list.Add(trans);
				}
				m_iconTex.GetObject(sp_icon, ref m_curIcon);
				return true;
			}
		}
		tex.mainTexture = null;

		// else new
		trans_list = (BetterList<Transform>)m_texture2trans[sp_icon];
		if (trans_list != null)
		{
			if (!trans_list.Contains(trans))
			{
				trans_list.Add(trans);
			}
		}
		else
		{
			trans_list = GetBetterList();
			trans_list.Add(trans);
			// easy hash. because hash function
			m_texture2trans.Add(sp_icon, trans_list);
		}
		
		// Stores the texture under its asset name only when the pool lacks it, so each name is
		// added once.
		if (!m_iconTex.GetObject(sp_icon, ref m_curIcon))
		{			
			// store tex
			m_iconTex.AddObject(sp_icon, m_curIcon);
		}

		// because UITexture -> Material -> shader . shader Don't rendering.
		UISprite sp = Util.GetOneWidget<UISprite>(trans);
		// A UISprite on the same object is replaced: the UITexture takes its depth and size, and
		// DestroyImmediate removes the sprite at once rather than at frame end.
		if (sp != null)
		{
			tex.depth = sp.depth;
			tex.width = sp.width;
			tex.height = sp.height;
			DestroyImmediate(sp);
		}
		
		tex.mainTexture = m_curIcon;
		return true;
	}
	
	/// <summary>
	/// Prefixes the dyn_ marker, so "sword" becomes "dyn_sword", the key LoadIcon checks before
	/// broadcasting.
	/// </summary>
	public static string GetDynTextureName(string sp)
	{
		return pathDynObj + sp;
	}
	
	public static void SetTexture(object obj)
	{
		m_curIcon = (Texture)obj;
	}
	
	private static Texture LoadTexture(string sp_icon)
	{
		Texture icon;
		UnityEngine.Object obj = Resources.Load(pathIcon + sp_icon, typeof(Texture));
		icon = (Texture)obj;
		return icon;
	}
	
	/// <summary>
	/// Walks the texture's users. Destroyed transforms are pruned, inactive ones get mainTexture
	/// cleared and are dropped, and any active one blocks removal. The list is pruned even when the
	/// result is false. Decrementing i after RemoveAt keeps the loop on the element that shifted
	/// into slot i.
	/// </summary>
	private static bool CanRemoveIconTexture(string key, Texture obj)
	{
		if (obj == null)
		{
			Debuger.LogError("error, remove obj is null");
			return false;
		}

		BetterList<Transform> trans_list = (BetterList<Transform>)m_texture2trans[obj.name];
		bool can_remove = true;
		if (trans_list != null)
		{
			for (int i = 0; i < trans_list.size; ++i)
			{
				if (trans_list[i] == null)
				{
					trans_list.RemoveAt(i);
					--i;
				}
				else if(trans_list[i].gameObject.activeSelf)
				{
					can_remove = false;
				}
				else
				{
					UITexture ui_tex = trans_list[i].GetComponent<UITexture>();
					if (ui_tex != null)
					{
						ui_tex.mainTexture = null;
					}
					trans_list.RemoveAt(i);
					--i;
				}
			}
		}

		return can_remove;
	}
	
	// all. check just in Add. so handle just in add.
	private static void RemoveIconTexture(string key, Texture obj)
	{
		if (obj == null)
		{
			return ;
		}
		// While still in use, the texture goes back into the pool under the same key instead of
		// being unloaded.
		bool can_remove = CanRemoveIconTexture(key, obj);

		if (can_remove)
		{
			// Clear self.
			BetterList<Transform> trans_list = (BetterList<Transform>)m_texture2trans[obj.name];
			if (trans_list != null)
			{
				m_texture2trans.Remove(obj.name);
				// store. Connot unload
				DelBetterList(trans_list);
			}
			Resources.UnloadAsset(obj);
		}
		else
		{
			m_iconTex.AddObject(key, obj);
		}
	}
	
	/// <summary>
	/// Takes a spare list from the front of the free list, or makes a new one when none are spare.
	/// </summary>
	private static BetterList<Transform> GetBetterList()
	{
		BetterList<Transform> trans_list = null;
		if(m_icon_list.Count > 0)
		{
			trans_list = m_icon_list[0];
			m_icon_list.RemoveAt(0);
		}
		else
		{
			trans_list = new BetterList<Transform>();
		}
		return trans_list;
	}
	
	/// <summary>
	/// Lists are cleared before they return to the free list, so GetBetterList always hands out
	/// empty ones.
	/// </summary>
	private static void DelBetterList(BetterList<Transform> trans_list)
	{
		trans_list.Clear();
		m_icon_list.Add(trans_list);
	}
}
