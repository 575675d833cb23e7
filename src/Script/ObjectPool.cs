/*
 * A cache that drops its least recently used entries. m_order lists the keys from oldest to newest
 * use, and GetObject and AddObject move a key to the end. After each add, ForceCheckDel walks from
 * the oldest key and removes entries until the count is at most max. It skips entries that
 * CanRemove refuses, so the pool stays over max when too many are refused.
 */
using System.Collections.Generic;

// A cache of at most max objects: past that, the oldest that CanRemove lets go are handed to HandleRemove.
public class ObjectPool<K, V>
{
    public System.Func<K, V, bool> CanRemove;
    public Callback<K, V> HandleRemove;

    private int m_max;
    private Dictionary<K, V> m_objects = new Dictionary<K, V>();
    private List<K> m_order = new List<K>();

    public ObjectPool(int max)
    {
        m_max = max;
    }

    public bool GetObject(K key, ref V obj)
    {
        if (!m_objects.ContainsKey(key))
        {
            return false;
        }
        obj = m_objects[key];
        // Moving the key to the end marks it as the most recently used.
        m_order.Remove(key);
        m_order.Add(key);
        return true;
    }

    public void AddObject(K key, V obj)
    {
        if (m_objects.ContainsKey(key))
        {
            m_order.Remove(key);
        }
        m_objects[key] = obj;
        m_order.Add(key);
        ForceCheckDel();
    }

    public bool ContainsKey(K key)
    {
        return m_objects.ContainsKey(key);
    }

    public Dictionary<K, V> GetObjectHash()
    {
        return m_objects;
    }

    public void Clear()
    {
        m_objects.Clear();
        m_order.Clear();
    }

    public void ForceCheckDel()
    {
        // The loop walks a copy because it removes keys from m_order. For example, with max 2 and
        // keys a, b, c where CanRemove refuses a, b is removed and a, c remain.
        foreach (K key in m_order.ToArray())
        {
            if (m_order.Count <= m_max)
            {
                break;
            }
            V obj = m_objects[key];
            if (CanRemove != null && !CanRemove(key, obj))
            {
                continue;
            }
            m_order.Remove(key);
            m_objects.Remove(key);
            if (HandleRemove != null)
            {
                HandleRemove(key, obj);
            }
        }
    }
}
