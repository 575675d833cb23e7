/*
 * Building detail controller: after the base open finishes, it loads the detail for
 * data["building_pos"] and passes it on as "building_detail". Its close button broadcasts
 * action_close to its own plugin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonBuildingCtl : BuildingDetailBaseCtl 
{
    public override IEnumerator action_open (Hashtable data)
    {
        yield return StartCoroutine(base.action_open(data));

        var building_pos = (int)data["building_pos"];
        m_building_pos = building_pos;
        m_cur_building_detail = BuildingModel.GetBuildingDetailByPos(building_pos);
        AddParam("building_detail", m_cur_building_detail);
    }

    public IEnumerator action_create_building_close_button(Hashtable data)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
