/*
 * Controller side of the watch tower screen. Each action_ coroutine clears the shared parameter
 * set and then adds the keys that the view_ method of the same name reads: status, count and the
 * title, building_detail, level and list, or a_detail. action_open works out the tab status and
 * the building position n_pos. action_tab_detail_btn later uses n_pos, so action_open must run
 * before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WatchTowerCtl : BuildingDetailBaseCtl
{

    //敵が攻めてくる行動

    ActionDetail m_a_detail;

    //************************************************
    //Action
    //************************************************
    public override IEnumerator action_open(Hashtable owner_info)
    {
        yield return StartCoroutine(base.action_open(owner_info));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Params are reset before status, count and the title keys are added, so only this call's
        // keys reach the view.
        ClearParam();

        int status = 0;
        //今どのタブ状態にいるか
        if (owner_info.ContainsKey("status"))
        {
            // status stays 0 when absent. The view opens the detail tab for 0 and the
            // incoming-attack tab for any other value.
            status = (int)owner_info["status"];
        }
        AddParam("status", status);

        //建物位置
        if (!owner_info.ContainsKey("building_pos"))
        {
            // With no building_pos given, the position comes from the max-level location lookup.
            n_pos = BuildingModel.GetMaxLevelLocation(5, Const.ONLINE_BASE_INDEX);
        }
        else
        {
            n_pos = (int)owner_info["building_pos"];
        }

        //********** 来ている敵襲リスト *********

        InitBuildingTitle();

        List<ActionDetail> a_list = WatchTowerModel.GetUnfriendlyList();
        // Only the count is sent on open; the view shows it as the tab bar badge when above 0.
        AddParam("count", a_list.Count);

    }
    public override IEnumerator action_close(Hashtable owner_info)
    {
        ClearParam();

        yield break;
    }
    IEnumerator action_close_btn(Hashtable owner_info)
    {
        ClearParam();

        yield break;
    }
    IEnumerator action_tab_detail_btn(Hashtable owner_info)
    {
        ClearParam();

        int level = BuildingModel.GetMaxLevel(5, Const.ONLINE_BASE_INDEX);
        // Relies on the n_pos that action_open stored.
        m_cur_building_detail = BuildingModel.GetBuildingDetail(5, level, n_pos);
        AddParam("building_detail", m_cur_building_detail);

        yield break;
    }

    IEnumerator action_tab_incoming_attack_btn(Hashtable owner_info)
    {
        ClearParam();

        List<ActionDetail> a_list = WatchTowerModel.GetUnfriendlyList();
        //各項目の解読度
        int level = BuildingModel.GetMaxLevelInAll(5);
        AddParam("level", level);
        AddParam("list", a_list);

        yield break;
    }
    IEnumerator action_back_btn(Hashtable owner_info)
    {
        ClearParam();

        yield break;
    }
    IEnumerator action__d_coming_attack_troop_list_item(Hashtable owner_info)
    {
        ClearParam();

        Transform item = (Transform)owner_info["button"];
        // The first parameter in the item name is the action_id that SetComingAttackBriefListInfo
        // prefixed onto it.
        List<string> param_list = Util.GetParamList(item.name);
        long action_id;
        if (!long.TryParse(param_list[0], out action_id))
        {
            Debuger.LogError("Parse error");
        }
        m_a_detail = ActionModel.GetActionDetail(action_id);
        
        AddParam("a_detail", m_a_detail);

        yield break;
    }

    void InitBuildingTitle()
    {
        int level = BuildingModel.GetMaxLevel(5, Const.ONLINE_BASE_INDEX);
        AddParam("building_level", level);

        string building_name = DocmData.GetBuildingName(5);
        AddParam("building_name", building_name);
    }

}
