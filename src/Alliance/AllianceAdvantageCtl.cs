/*
 * Controls the alliance advantage window, passing a first-join flag to its view and closing the
 * window from its OK button.
 */
using UnityEngine;
using System.Collections;

public class AllianceAdvantageCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable result)
    {
        // The view's view_open reads this as a bool to choose which panel to show.
        AddParam("is_first", AllianceModel.IsFirstJoin());
        yield return StartCoroutine(base.action_open(result));
    }

    public override IEnumerator action_close(Hashtable result) 
    {
        yield break;
    }

    public IEnumerator action_join_alliance_ok_button(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield break;
    }
	
}
