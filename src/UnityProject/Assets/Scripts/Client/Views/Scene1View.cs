/*
 * Scene view that logs each lifecycle step. On open, it broadcasts "system:plugin_init:end" with a
 * "plugin" entry derived from the scene transform's name. view_init must run first, since every
 * other method reads the m_trans it stores.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Scene1View : SceneBaseView
{
    public Scene1View()
    {
    }

    public override void view_init(Hashtable param)
    {
        m_trans = (Transform)param["trans"];
        Debuger.LogWarning(m_trans.name + ": view_init");
    }

    public override void view_uninit(Hashtable param)
    {
        Debuger.LogWarning(m_trans.name + ": view_uninit");
    }

    public override IEnumerator view_open(Hashtable param)
    {
		Debuger.LogWarning(m_trans.name + ": view_open");

		ClearParam();
		// The plugin name is the transform name with every occurrence of SceneManager.SceneSign
		// removed.
		AddParam("plugin", m_trans.name.Replace(SceneManager.SceneSign, string.Empty));
		// m_param holds only the "plugin" entry here, because it was cleared just before.
		MsgManager.Broadcast("system:plugin_init:end", m_param);

        yield return false;
    }

	public override IEnumerator view_close(Hashtable param)
	{
		Debuger.LogWarning(m_trans.name + ": view_close");
		yield return false;
	}
}
