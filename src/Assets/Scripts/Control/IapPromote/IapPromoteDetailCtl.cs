/*
 * Runs the promotion detail window: on open it reads the promotion from the "iap_promote" entry,
 * puts its bonus reward at the front of the reward list when that bonus has an amount, and passes
 * the promotion on as the "iap_promote" parameter; closing clears the parameters.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IapPromoteDetailCtl : WindowBaseCtl
{
    private IapPromoteDetail promote_detail;

    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open(ht));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        ClearParam();

        promote_detail = (IapPromoteDetail)ht["iap_promote"];
        if (promote_detail.bonusGamePart.amount > 0)
        {
            // Inserting at index 0 puts the bonus ahead of every other reward, so it becomes the
            // first row of the list.
            promote_detail.iap_promote_briefs.Insert(0, promote_detail.bonusGamePart);
        }
        AddParam("iap_promote", promote_detail);
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        ClearParam();

        yield break;
    }

    private IEnumerator action_close_btn(Hashtable param)
    {
        ClearParam();

        // The close button clears the parameters, then broadcasts action_close for the current
        // plugin.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
