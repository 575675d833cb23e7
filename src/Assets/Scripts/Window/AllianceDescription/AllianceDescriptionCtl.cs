/*
 * Controller for the player's own alliance description window: on open, after a cancel and after a
 * changed save, it puts the player's alliance and whether the player can manage it into the window
 * parameters. The save action sends a description change to the server only when the submitted
 * text differs from the stored one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AllianceDescriptionCtl : WindowBaseCtl
{
	public AllianceDescriptionCtl() : base()
	{
	}


    public override IEnumerator action_open(Hashtable param)
    {
		yield return StartCoroutine(base.action_open(param));

		AddParam("alliance", AllianceModel.GetSelfAlliance());
        AddParam("is_champons", AllianceModel.CanManageAlliance());
        yield return null;
    }


    public override IEnumerator action_close(Hashtable param)
    {
		yield break;
	}


    public IEnumerator action_items_close_button(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }



    public IEnumerator action_desc_cancel_button(Hashtable param)
    {
        AddParam("alliance", AllianceModel.GetSelfAlliance());
        AddParam("is_champons", AllianceModel.CanManageAlliance());

        yield break;
    }

    public IEnumerator action_desc_edit_button(Hashtable param)
    {
        yield break;

    }

    public IEnumerator action_desc_save_button(Hashtable param)
    {
        // This key matches the one the view's submit handler broadcasts; it holds the input
        // field's text.
        string desc = (string)param["mail_article_insert"];

        // When the text is unchanged, no request is sent and no parameters are refreshed.
        if (desc != AllianceModel.GetSelfAlliance().m_description)
        {
            MdNetParam mdParam = AllianceModel.RequestChangeBrief(desc);

            yield return StartCoroutine(NetProtocol.SyncRequest(mdParam));

            AddParam("alliance", AllianceModel.GetSelfAlliance());
            AddParam("is_champons", AllianceModel.CanManageAlliance());
        }
    }
}
