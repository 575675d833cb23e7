/*
 * Runs the inspire window as a queue fed by InspireModel. Init rebuilds the model whenever the op
 * guide data updates. Opening shows any detail passed in and marks the window open in the model.
 * The next action reports the shown detail as finished to the server, then either closes the
 * window when the model has nothing left or sends the model's top detail to action_refresh and
 * removes it from the model. current_inspire_detail holds the detail on screen between these
 * steps, and closing clears it along with the open flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InspireCtl : WindowBaseCtl
{
    private InspireDetail current_inspire_detail = null;

    // the inspire messages start with their config (op_guide), which comes with the login
    public static void Init()
    {
        MsgManager.AddListener("data:action_op_guide_update", (Hashtable ht) => InspireModel.Init());
    }

    public override IEnumerator action_init(Hashtable param)
    {
        return base.action_init(param);
    }

    public override IEnumerator action_open(Hashtable ht)
    {
        // Hashtable.Add throws if the key is already there, so callers must not put close_sound in
        // the table themselves.
        ht.Add("close_sound", true);

        yield return StartCoroutine(base.action_open(ht));

        // Without an inspire_detail entry the window opens with no current detail, so the first
        // next action sends no finish request.
        if (ht.ContainsKey("inspire_detail") == true)
        {
            InspireDetail inspire_detail = (InspireDetail)ht["inspire_detail"];
            AddParam("inspire_detail", inspire_detail);
            current_inspire_detail = inspire_detail;
        }

        InspireModel.SetIsOpenInspire(true);

        yield return false;
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        InspireModel.SetIsOpenInspire(false);
        current_inspire_detail = null;

        yield return false;
    }

    public IEnumerator action_ui_mask_layer_hide(Hashtable param)
    {
        yield return false;
    }

    public IEnumerator action_inspire_next_button(Hashtable param)
    {
        yield return false;
    }

    private IEnumerator action_refresh(Hashtable param)
    {
        if (param.ContainsKey("inspire_detail") == true)
        {
            InspireDetail inspire_detail = (InspireDetail)param["inspire_detail"];
            AddParam("inspire_detail", inspire_detail);
            current_inspire_detail = inspire_detail;
        }
        yield return false;
    }

    private IEnumerator action_get_next_inspire(Hashtable param)
    {
        RequestInspireFinish();
        CheckNextInspire();
        yield return false;
    }

    private void RequestInspireFinish()
    {
        if (current_inspire_detail != null)
        {
            Debuger.LogWarning("send finish request: " + current_inspire_detail.tutorial_id);
            MdNetParam md_param = InspireModel.RequestFinish(current_inspire_detail.tutorial_id);
            NetProtocol.AsyncRequest(md_param);
        }
        // This is cleared even when no request was sent, so a second next action in a row cannot
        // report the same tutorial twice.
        current_inspire_detail = null;
    }

    private void CheckNextInspire()
    {
        // An empty model closes the window, and so does a null top detail.
        if (InspireModel.GetInspireCount() <= 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_close"), new Hashtable());
            return;
        }

        InspireDetail top_inspire_detail = InspireModel.GetTopInspireDetail();
        if (top_inspire_detail == null)
        {
            MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_close"), new Hashtable());
            return;
        }

        Hashtable param = new Hashtable();
        param.Add("inspire_detail", top_inspire_detail);
        MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_refresh"), param);
        // The top detail is removed only after it has been broadcast, so each next action takes
        // one detail off the model. After the last one, the following call reaches the close
        // branch.
        InspireModel.RemoveTopInspireDetail();
    }
}
