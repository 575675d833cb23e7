/*
 * Drives a scene whose "place_root" children act as selectable places. action_init stores the
 * scene root in m_trans, renames each place child from its index and puts that name on its label.
 * A click on a place runs action__d_place, which broadcasts action_open to "User" or "User2"
 * depending on the first entry read back from the clicked button's name. action_init must run
 * before the other handlers, because each of them reads m_trans.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Scene1Ctl : SceneBaseCtl
{
	public Scene1Ctl()
	{
	}

	public override IEnumerator action_init(Hashtable param)
	{
		// The base init runs as its own coroutine with an empty table and is not awaited, so this
		// method carries on at once.
		StartCoroutine(base.action_init(new Hashtable()));

		// The "trans" entry is required: m_trans is dereferenced right away and by every later
		// handler.
		m_trans = (Transform)param["trans"];
		// The shared param store is emptied first, so only "trans" is left in it after init.
		ClearParam();
		AddParam("trans", m_trans);
		Debug.LogWarning(m_trans.name + " action_init");

		Transform placeRoot = Util.GetTrans(m_trans, "place_root");
		for (int i = 0; i < placeRoot.childCount; ++i)
		{
			// Each child is renamed from its position under place_root, so the names follow child
			// order.
			placeRoot.GetChild(i).name = Util.AddParam(i) + "place";
			UiUtil.SetLabel(placeRoot.GetChild(i), placeRoot.GetChild(i).name);
		}

		yield return null;
	}

	public override IEnumerator action_uninit(Hashtable param)
	{
		Debug.LogWarning(m_trans.name + " action_uninit");
		yield return null;
	}

	public override IEnumerator action_open(Hashtable param)
	{
		Debug.LogWarning(m_trans.name + " action_open");
		Util.SetActive(m_trans, true);
		// Opening finishes only after a fixed five-second wait.
		yield return new WaitForSeconds(5.0f);
	}

	public override IEnumerator action_close(Hashtable param)
	{
		Debug.LogWarning(m_trans.name + " action_close");
		yield return null;
	}

	private IEnumerator action__d_place(Hashtable param)
	{
		Transform button = (Transform)param["button"];
		List<string> index = Util.GetParamList(button.name);
		Debug.LogWarning(m_trans.name + " : " + button.name + " -- " + index[0]);

		// "0" opens User and "1" opens User2; any other first entry broadcasts nothing.
		if (index[0] == "0")
		{
			MsgManager.Broadcast(MsgHelper.Action("User", "action_open"), new Hashtable());
		}
		else if (index[0] == "1")
		{
			MsgManager.Broadcast(MsgHelper.Action("User2", "action_open"), new Hashtable());
		}
		yield return null;
	}
}
