/*
 * Polls every fifth frame while DataManager is not connecting. If no inspire is open, it
 * broadcasts the Inspire action_open message with the head of InspireModel's queue under
 * "inspire_detail", then removes that entry.
 */
using UnityEngine;
using System.Collections;

public class InspireHelper : MonoBehaviour
{
    private float deltaTime = InspireModel.InspireInterval + 0.5f;

    void Update()
    {
		if(Time.frameCount % 5 == 0 && !DataManager.isConnecting)			
		{
        	PopInspire();
		}
    }

    private void PopInspire()
    {
        if(InspireModel.IsOpenInspire())
        {
            return;
        }

        if(InspireModel.GetInspireCount() <= 0)
        {
            return;
        }

        InspireDetail detail = InspireModel.GetTopInspireDetail();
        if(detail == null)
        {
            return;
        }

        Hashtable data = new Hashtable();
        data.Add("inspire_detail", detail);
        MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_open"), data);

        InspireModel.RemoveTopInspireDetail();
    }
}
