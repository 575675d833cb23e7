/*
 * Resolves named nodes under a view root into UITransform wrappers, caching each name's first hit
 * in m_named. Prepare only warms that cache; the Transform and GameObject indexers and
 * MainGameObject build fresh, uncached wrappers on each call.
 */
using System.Collections.Generic;
using UnityEngine;

// A view's widgets by name: uit["name"] is the first node of that name under the view's root.
public class TransContainer
{
    private Transform m_root;
    private Dictionary<string, UITransform> m_named = new Dictionary<string, UITransform>();

    public TransContainer(Transform root)
    {
        m_root = root;
    }

    public UITransform MainGameObject
    {
        get { return new UITransform(m_root); }
    }

    public UITransform root
    {
        get { return MainGameObject; }
    }

    // Finds these names now, so that later lookups are quick.
    public void Prepare(params string[] names)
    {
        foreach (string name in names)
        {
            _ = this[name];
        }
    }

    public UITransform this[string name]
    {
        get
        {
            UITransform found;
            // A cached wrapper whose node was destroyed compares null under Unity's overloaded
            // equality, so the name is searched again and the entry is replaced.
            if (m_named.TryGetValue(name, out found) && found.transform != null)
            {
                return found;
            }
            Transform trans = Util.GetTrans(m_root, name);
            if (trans == null)
            {
                // A miss is not cached, so each later lookup of the same name searches and logs
                // again.
                Debuger.LogError("[TransContainer]: " + m_root.name + " has no " + name);
                return null;
            }
            found = new UITransform(trans);
            m_named[name] = found;
            return found;
        }
    }

    public UITransform this[Transform trans]
    {
        get { return trans == null ? null : new UITransform(trans); }
    }

    public UITransform this[GameObject obj]
    {
        get { return obj == null ? null : new UITransform(obj.transform); }
    }
}
