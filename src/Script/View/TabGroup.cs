using System.Collections.Generic;
using UnityEngine;

// Tabs of a window, of which one shows at a time.
public class TabGroup
{
    private List<Transform> m_tabs = new List<Transform>();

    public void AddTab(Transform tab)
    {
        m_tabs.Add(tab);
    }

    // Shows this tab and hides the others.
    public void SetTab(Transform tab)
    {
        foreach (Transform one in m_tabs)
        {
            Util.SetActive(one, one == tab);
        }
    }
}
