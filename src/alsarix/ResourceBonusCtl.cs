/*
 * Gathers the production list and type detail for one resource when the bonus window opens, and
 * publishes them under the keys that ResourceBonusView.view_open reads; the close button
 * broadcasts this window's own close action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceBonusCtl : WindowBaseCtl {
    public ResourceBonusCtl() {
    }

    // 開啟Action
    override public IEnumerator action_open(Hashtable param) {
        yield return StartCoroutine(base.action_open(param));
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        // Stays 0 when the caller passes no resource_id, so both model lookups still run, with id
        // 0.
        int resource_id = 0;
        if (param.ContainsKey("resource_id")) {
            resource_id = (int) param["resource_id"];
        }

        List <ResourceProductionBreif> rpb_list = ResourceModel.GetProductionList(resource_id);
        ResourceTypeDetail resource_type = ResourceModel.GetResourceTypeDetail(resource_id);

        AddParam("resource_production_list", rpb_list);
        AddParam("resource_detail", resource_type);
    }

    // 關閉Action
    override public IEnumerator action_close(Hashtable ht) {
        yield break;
    }

    // 關閉加成介面
    public IEnumerator action_close_btn(Hashtable ht) {
        MsgManager.Broadcast(
            MsgHelper.Action("ResourceBonus", "action_close"),
            null);
        yield break;
    }
}
