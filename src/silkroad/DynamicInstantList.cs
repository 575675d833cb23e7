/*
 * Calls the assigned list's OnUpdate from LateUpdate once per frame, whenever one is set.
 */
using UnityEngine;

public class DynamicInstantList : MonoBehaviour {

    public InstantianObjList m_cur_dynamic;

    void LateUpdate()
    {
        if (m_cur_dynamic != null)
        {
            m_cur_dynamic.OnUpdate();
        }
    }
}
