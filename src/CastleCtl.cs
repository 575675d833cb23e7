/*
 * Drives a castle building panel. Each action coroutine fetches data from CastleModel,
 * BuildingModel or HeroModel and passes it to the view through AddParam under a fixed key.
 * action_open runs the base open first, stores the building position, then adds extra data chosen
 * by an optional status value. Button handlers read a numeric id from the clicked button's name,
 * or its parent's, through Util.GetParamList. Assigning a hero opens the HeroAssign plugin with a
 * callback to action_position_btn; unassigning waits for the server reply before sending that same
 * action to refresh the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;


public class CastleCtl : BuildingDetailBaseCtl {
    /// <summary>
    /// Wraps the base field m_building_pos; action_open sets it and action_detail_btn reads it, so
    /// the detail button only finds the right building after an open.
    /// </summary>
    int m_number_building_pos { get { return m_building_pos; } set { m_building_pos = value; } }
    BuildingDetail building_detail { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }
    public CastleCtl() {
    }
    
    public override IEnumerator action_open(Hashtable a) {
        // params[building_pos]
        
        int status = a.Contains("status") ? (int)a["status"] : 0;
        // The base open finishes before the position is read and any params are added.
        yield return StartCoroutine(base.action_open(a)); //super
        
        m_number_building_pos = (int)a["building_pos"];
        building_detail = BuildingModel.GetBuildingDetailByPos(m_number_building_pos);
        AddParam("building_detail", building_detail);
        
        switch (status) {
            case (int)CastleModel.EnumStatus.Normal:
                break;
            case (int)CastleModel.EnumStatus.Defend:
                AddParam("troop_num", CastleModel.GetDefendNum());
                AddParam("troop_force", CastleModel.GetDefendForce());
                break;
            case (int)CastleModel.EnumStatus.ProductionDetail:
                // The ProductionDetail status needs "resource_id" in the table, because the value
                // is unboxed straight to int.
                int resource_id = (int)a["resource_id"];
                AddParam("resource_detail", CastleModel.GetResourceBonusDetailById(resource_id));
                break;
        }
        yield return null;
    }

    public override IEnumerator action_close(Hashtable a) {
        yield return null;
    }
    
    IEnumerator action_troop_btn(Hashtable a) {
        List<TroopBrief> troops = CastleModel.GetToopList();
        AddParam("troop_list", troops);
        yield return null;
    }
    
    IEnumerator action_defend_btn(Hashtable _) {
        AddParam("troop_num", CastleModel.GetDefendNum());
        AddParam("troop_force", CastleModel.GetDefendForce());
        yield return null;
    }
    
    IEnumerator action__d_castle_production_detail(Hashtable p) {
        Transform t = (Transform)p["button"];
        List<string> li = Util.GetParamList(t.name);
        int resource_id = 0;
        // A failed parse leaves resource_id at 0, and the lookup still runs with 0. For example, a
        // first name parameter of "abc" gives a lookup for id 0.
        int.TryParse(li[0], out resource_id);
        
        ResourceBonusDetail detail = CastleModel.GetResourceBonusDetailById(resource_id);
        AddParam("resource_detail", detail);
        yield return null;
    }
    
    IEnumerator action_back_btn(Hashtable a) {
        ResourceListBrief rlb = CastleModel.GetResourceBrief();
        AddParam("resource_brief", rlb);
        yield return null;
    }
    
    IEnumerator action_production_btn(Hashtable _) {
        ResourceListBrief rlb = CastleModel.GetResourceBrief();
        AddParam("resource_brief", rlb);
        yield return null;
    }
    
    IEnumerator action_items_close_button(Hashtable _) {
        MsgManager.Broadcast(MsgHelper.Action("Castle", "action_close"), new Hashtable());
        yield return null;
    }
    
    IEnumerator action_overview_btn(Hashtable a) {
        AddParam("troop_num", CastleModel.GetDefendNum());
        AddParam("troop_force", CastleModel.GetDefendForce());
        
        ResourceListBrief rlb = CastleModel.GetResourceBrief();
        AddParam("resource_brief", rlb);
        yield return null;
    }
    
    IEnumerator action_detail_btn(Hashtable _) {
        building_detail = BuildingModel.GetBuildingDetailByPos(m_number_building_pos);
        AddParam("building_detail", building_detail);
        yield return null;
    }
    
    
    IEnumerator action_position_btn(Hashtable p) {
        if (p.ContainsKey("re_pos")) {
            AddParam("re_pos", (bool)p["re_pos"]);
        }
        
        List<HeroPosition> hp_list = HeroModel.GetHeroPositionList();
        AddParam("hp_list", hp_list);
        yield return null;
    }
    
    IEnumerator action_item_assign_button(Hashtable a) {
        Transform t = (Transform)a["button"];
        // The slot id sits in the name of the button's parent, not the button itself.
        t = t.parent;
        List<string> li = Util.GetParamList(t.name);
        int index = 0;
        // On a parse failure the error is logged and the code carries on with index 0.
        if (!int.TryParse(li[0], out index)) {
            Debuger.LogError("Parse error");
        }
        int pos = index;
        
        Hashtable p = new Hashtable();
        p.Add("pos_id", pos);
        // Lets HeroAssign call back into this plugin's position list when it closes.
        p.Add("close_callback", MsgHelper.Action(m_cur_plugin, "action_position_btn"));
        
        MsgManager.Broadcast(MsgHelper.Action("HeroAssign", "action_open"), p);
        yield return null;
    }
    
    IEnumerator action_item_unassign_button(Hashtable a) {
        Transform t = (Transform)a["button"];
        t = t.parent;
        List<string> li = Util.GetParamList(t.name);
        int index = 0;
        if (!int.TryParse(li[0], out index)) {
            Debuger.LogError("Parse error");
        }
        // The slot index is turned into the hero position's nId before the unassign request is
        // built.
        int hero_pos = HeroModel.GetHeroPosition(index).nId;

        MdNetParam nps = HeroModel.UnAssignHero(hero_pos);

        // The refresh below runs only after the server replies with success; any other error code
        // ends the coroutine.
        yield return StartCoroutine(NetProtocol.SyncRequest(nps));

        int err_code = NetProtocol.GetErrCode(nps);
        if (err_code != (int)ERR_CODE.SUCCESS) {
            yield break;
        }
        
        Hashtable p = new Hashtable();
        // action_position_btn passes re_pos on to the view when the key is present.
        p.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_position_btn"), p);
    }
}
