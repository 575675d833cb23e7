/*
 * Keeps one ObjInstantian per GameObject name, all under one parent transform. Init must run
 * before Add, because each entry takes the parent held at that moment. Get and Return look entries
 * up by name, so a returned transform must keep its registered name; unknown names yield null or
 * are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 对象池
/// </summary>
public class GameObjectPool
{
    private Transform mPoolParent;
    private Dictionary<string, ObjInstantian> mObjDictionary = new Dictionary<string, ObjInstantian>();

    public void Init(Transform parent)
    {
        mPoolParent = parent;
    }

    public void Add(GameObject spriteGameObject)
    {
        // A later object with an already registered name is ignored, and the first registration
        // stays.
        if (!mObjDictionary.ContainsKey(spriteGameObject.name))
        {
            ObjInstantian pObj = new ObjInstantian();
            pObj.Init(mPoolParent, spriteGameObject);
            mObjDictionary.Add(spriteGameObject.name, pObj);
        }
    }

    public Transform Get(string resName)
    {
        if (mObjDictionary.ContainsKey(resName))
        {
            return mObjDictionary[resName].AddItem();
        }
        return null;
    }

    public void Return(Transform pObj)
    {
        if (mObjDictionary.ContainsKey(pObj.name))
        {
            mObjDictionary[pObj.name].ReturnItem(pObj);
            // The local position is reset after the item is handed back to its entry.
            pObj.localPosition = Vector3.zero;
        }
    }

    public bool Check(string resName)
    {
        return mObjDictionary.ContainsKey(resName);
    }

    public void Clear()
    {
        // Drops only the references; nothing is called on the entries or their objects.
        mPoolParent = null;
        mObjDictionary.Clear();
    }
}
