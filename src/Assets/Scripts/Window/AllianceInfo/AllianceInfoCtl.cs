/*
 * Controller for another alliance's info window. It keeps the AllianceBrief passed on open, and
 * its buttons send a join request, open the mail window addressed to the alliance president, or
 * close the window. action_open must run before the button actions, which read the stored brief
 * and id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class AllianceInfoCtl : WindowBaseCtl
{
	public AllianceInfoCtl() : base()
	{
	}


    private int m_id;

    private AllianceBrief m_alliance_detail;

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));

        m_alliance_detail = (AllianceBrief)param["alliance_brief"];
        m_id = m_alliance_detail.allianceId;

        AddParam("alliance_brief", m_alliance_detail);
    }

    public override IEnumerator action_close(Hashtable param)
    {

        ClearParam();

        yield break;
    }

    public IEnumerator action_alliance_join_button(Hashtable param)
    {
        // When policy is false the request is sent with isApply true; when policy is true it is
        // sent with isApply false.
        bool isApply = !m_alliance_detail.policy;
        MdNetParam mdParam = AllianceModel.RequestJoin(m_id, isApply);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdParam));

        int errorCode = NetProtocol.GetErrCode(mdParam);
        // Error code zero also closes the Alliance window; the info window closes whether or not
        // the request succeeded.
        if (errorCode == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
    }

    public IEnumerator action_alliance_mail_button(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("address", m_alliance_detail.presidentName);
        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), hash);

        yield break;
    }

    public IEnumerator action_items_close_button(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield break;
    }


}
