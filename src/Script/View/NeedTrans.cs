using System.Collections.Generic;
using UnityEngine;

// The named nodes a view needs under its root, looked up once.
public class NeedTrans
{
    private Dictionary<string, Transform> m_trans = new Dictionary<string, Transform>();

    public NeedTrans(Transform root, string[] names)
    {
        foreach (string name in names)
        {
            m_trans[name] = Util.GetTrans(root, name);
        }
    }

    public Transform GetTrans(string name)
    {
        return m_trans[name];
    }
}
