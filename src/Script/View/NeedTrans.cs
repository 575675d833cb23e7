using UnityEngine;

// The named nodes a view needs under its root, looked up once (through a TransContainer).
public class NeedTrans
{
    private TransContainer m_container;

    public NeedTrans(Transform root, string[] names)
    {
        m_container = new TransContainer(root);
        m_container.Prepare(names);
    }

    public Transform GetTrans(string name)
    {
        UITransform found = m_container[name];
        return found == null ? null : found.transform;
    }
}
