/*
 * Base for views holding one parameter table, m_param, which AddParam overwrites by key,
 * ClearParam empties and SetParam replaces.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseView : MonoBehaviour
{
    public Transform m_trans;
    public abstract void view_init(Hashtable userData);
    public abstract void view_uninit(Hashtable userData);
    public abstract IEnumerator view_open(Hashtable userData);
    public abstract IEnumerator view_close(Hashtable userData);
    public void AddParam(object key, object value)
    {
        if (m_param.Contains(key))
        {
            m_param.Remove(key);
        }
        m_param.Add(key, value);
    }
    public Hashtable m_param = new Hashtable();
    public void ClearParam()
    {
        m_param.Clear();
    }
    public void SetParam(Hashtable param)
    {
        // The reference is stored, not copied, so later changes the caller makes to it show up
        // here.
        m_param = param;
    }
}
