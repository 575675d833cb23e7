/*
 * Opens the event reward window by passing the incoming status and event_detail on to its view.
 * The close button broadcasts this plugin's own action_close, which does nothing further.
 */
using System;
using System.Collections;
using UnityEngine;

//♀活动盛典领奖ctl
public class EventAllRewardCtl : WindowBaseCtl
{
	public override IEnumerator action_open(Hashtable param)
	{
		//基础处理
		yield return StartCoroutine( base.action_open( param ) );
		AddParam("status", param["status"]);
		AddParam("event_detail", param["event_detail"]);
	}

	public override IEnumerator action_close(Hashtable param)
	{
		//基础处理
		yield break;
	}

	private IEnumerator action_items_close_button(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}
}
