/*
 * Runs the hospital building's screens as coroutine actions. Each action_* method reads a
 * Hashtable of input, queries HospitalModel, BuildingModel, CityModel or ActionModel, and passes
 * results to the view through ClearParam and AddParam. Opening sets the status, the repositioning
 * flag, the building name and the level. Heal, cancel and abandon send a network request and, only
 * on a zero error code, broadcast a message that reruns a list action. The field woundedTroopId is
 * shared state: action_heal_tap_btn sets it, and the heal and abandon requests read it, so a heal
 * tap must come before either.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HospitalCtl : BuildingDetailBaseCtl {
    /// <summary>
    /// Troop id chosen on the last heal tap; it keeps its previous value (0 at first) when a tap
    /// carries no "troop" key.
    /// </summary>
    private int woundedTroopId;

    #region open

    /// <summary>
    /// Waits for the base open to finish before filling params; a missing "status" defaults to 0
    /// and a missing "re_position" defaults to true.
    /// </summary>
    public override IEnumerator action_open(Hashtable info) {
        yield return StartCoroutine(base.action_open (info));

        if (!gameObject.activeSelf) {
            gameObject.SetActive (true);
        }

        ClearParam ();
        if (!info.ContainsKey ("status")) {
            AddParam ("status", 0);
        } else {
            AddParam("status", (int)info["status"]);
        }
        if (!info.ContainsKey ("re_position")) {
            AddParam ("re_position", true);
        } else {
            AddParam ("re_position", (bool)info ["re_position"]);
        }
        
        var name = DocmData.GetBuildingName ((int)BUILDING_ID.HOSPITAL);
        AddParam ("building_name", name);
        // Without a "building_pos", uses the location and level of the highest-level hospital,
        // queried with -1 as the last argument; otherwise reads the level of the given city space.
        if (!info.ContainsKey ("building_pos")) {
            building_pos = BuildingModel.GetMaxLevelLocation ((int)BUILDING_ID.HOSPITAL, -1);
            var level = BuildingModel.GetMaxLevel ((int)BUILDING_ID.HOSPITAL, -1);
            AddParam ("building_level", level);
        } else {
            building_pos = (int)info ["building_pos"];
            var level = CityModel.GetOneSpaceInfo (building_pos).level;
            AddParam ("building_level", level);
        }
    }

    #endregion

    #region close

    public override IEnumerator action_close (Hashtable param) {
        yield break;
    }
    /// <summary>
    /// Closes by broadcasting the Hospital close action through MsgManager rather than by calling
    /// action_close directly.
    /// </summary>
    public IEnumerator action_items_close_button(Hashtable info){
        MsgManager.Broadcast (MsgHelper.Action ("Hospital", "action_close"), null);
        yield break;
    }
    #endregion

    #region action

    /// <summary>
    /// Reads building_pos set by action_open, so it gives a sensible result only after an open.
    /// </summary>
    IEnumerator action_detail_button (Hashtable info) {
        building_detail = BuildingModel.GetBuildingDetailByPos (building_pos, -1);
        AddParam ("building_detail", building_detail);

        yield break;
    }

    IEnumerator action_wounded_item_button (Hashtable info) {
        // When no hospital of level 1 or higher exists in the current base, shows error
        // description 10106 and sends no list.
        int hospital_level = BuildingModel.GetMaxLevel ((int)BUILDING_ID.HOSPITAL, CityModel.CurrentBase ());
        if (hospital_level < 1) {
            SetErrorWindow (DocmData.GetErrorDesc (10106));
            yield break;
        }

        // get all wounded troops in this base, get peek(all wounded troops and its quantity)
        var peek = HospitalModel.GetTroopWoundedPeek ();

        List<TroopWoundedBrief> wounded_list = new List<TroopWoundedBrief> ();

        // The list created above is discarded and replaced by peek.list.
        wounded_list = peek.list;

        Debug.Log ("[wounded list count] : " + wounded_list.Count);

        ClearParam ();
        // re_position is forwarded only when the caller supplies it.
        if (info.ContainsKey ("re_position")) {
            AddParam ("re_position", (bool)info ["re_position"]);
        }
        AddParam ("wounded_list", wounded_list);
        AddParam ("troop_wounded_peek", peek);
    }

    IEnumerator action_healing_list_button (Hashtable info) {
        List<TroopHealingBrief> list = HospitalModel.GetHealingBreifList();
        Debug.Log("[healing troop count] : " + list.Count);

        ClearParam();
        AddParam ("healing_list", list);
        yield break;
    }

    IEnumerator action__d__d_wounded_troops_item (Hashtable param) {
        TroopDetail detail = new TroopDetail ();
        UnityEngine.Transform btn = (UnityEngine.Transform)param["button"];
        // Element 0 of the split button name is the row index and element 1 is the troop id, e.g.
        // ["3","17"] shows troop 17 at index 3; woundedTroopId is not changed here.
        var btn_list = Util.GetParamList (btn.name);
        detail = HospitalModel.GetWoundedDetail (int.Parse(btn_list[1]));
        ClearParam ();
        AddParam ("troop_detail", detail);
        AddParam ("index", int.Parse(btn_list[0]));
        
        yield break;
    }

    /// <summary>
    /// Reopens the hospital with status 1 and re_position false.
    /// </summary>
    IEnumerator action_items_back_button (Hashtable info) {
        Hashtable info_hash = new Hashtable();
        info_hash.Add("status", 1);
        info_hash.Add("re_position", false);

        MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), info_hash);

        yield break;
    }
    

    IEnumerator action_abandon_tap_btn (Hashtable info) {
        yield break;
    }

    IEnumerator action_heal_tap_btn (Hashtable param) {
        TroopWoundedBrief brief = new TroopWoundedBrief ();
        if (param.ContainsKey ("troop")) {
            brief = (TroopWoundedBrief)param ["troop"];
            woundedTroopId = brief.nId;
        }
        TroopDetail detail = new TroopDetail ();

        detail = HospitalModel.GetWoundedDetail (woundedTroopId);
        ClearParam ();
        AddParam ("troop_detail", detail);
        yield break;
    }



    IEnumerator action_Instant_button(Hashtable param) {
        Hashtable show_screen_param = new Hashtable();

        UnityEngine.Transform btn = (UnityEngine.Transform)param["button"];
        var btn_parent = btn.parent;
        // The action id comes from element 1 of the parent's name, not from the button's own name.
        long actionId = long.Parse(Util.GetParamList(btn_parent.name)[1]);
        show_screen_param.Add("action_id", actionId);
        // Gives SpeedUp a callback so that it can rerun the healing list afterwards.
        show_screen_param.Add("action_callback", MsgHelper.Action("Hospital", "action_healing_list_button"));
        
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), show_screen_param);

        yield break;
    }

    IEnumerator action_cancle_button(Hashtable param) {
        UnityEngine.Transform btn = (UnityEngine.Transform)param["button"];
        var btn_parent = btn.parent;
        long actionId = long.Parse(Util.GetParamList(btn_parent.name)[1]);
        MdNetParam cancel_param = ActionModel.RequestCancel(actionId);
        
        yield return StartCoroutine (NetProtocol.SyncRequest (cancel_param));
        
        // A nonzero error code ends silently, so both refresh broadcasts happen only after a
        // successful cancel.
        int errCode = NetProtocol.GetErrCode(cancel_param);
        if (errCode != 0) {
            yield break;
        }
        
        MsgManager.Broadcast(MsgHelper.Action("Hospital"
            , "action_healing_list_button")
            , new Hashtable ());
        
        MsgManager.Broadcast(MsgHelper.Action("system"
                , "action_refresh_train_progress")
                , new Hashtable());
    }

    IEnumerator action_heal_detail_heal_button(Hashtable info) {
        var number_string = (string)info["train_detail_cur_num_desc"];
        // int.Parse throws on non-numeric text; a count of zero or less stops before any capacity
        // check or request.
        int number = int.Parse(number_string);
        if (number <= 0) {
            yield break;
        }
        // Compares the number of running hospital actions with the total number of hospitals in
        // the current base, e.g. 2 running actions and 2 hospitals open error 10043 and send no
        // request.
        var curTotalIds = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HOSPITAL, 0, -1);
        int curTotalCount = curTotalIds.Count;
        int maxCount = BuildingModel.GetTotalCount((int)BUILDING_ID.HOSPITAL, CityModel.CurrentBase());
        if (curTotalCount >= maxCount) {
            Hashtable param = new Hashtable();
            param.Add("content", DocmData.GetErrorDesc(10043));
            param.Add("status", 0);
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
            yield break;
        }
        
        
        // Heals the troop recorded by the last heal tap.
        MdNetParam target_param = HospitalModel.TroopHeal(woundedTroopId, number);

        yield return StartCoroutine (NetProtocol.SyncRequest (target_param));

        int errCode = NetProtocol.GetErrCode (target_param);
        if (errCode != 0) {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action("Hospital"
            , "action_healing_list_button")
            , new Hashtable ());
    }

    IEnumerator action_abandon_troop (Hashtable info) {
        // Follows the same flow as healing but has no capacity check, logs a count of zero or
        // less, and on success reruns the wounded list instead of the healing list.
        var number_string = (string)info["abandon_detail_cur_num_desc"];
        int number = int.Parse(number_string);
        if (number <= 0) {
            Debug.LogError("[abandon num]: " + number);
            yield break;
        }
        MdNetParam target_param = HospitalModel.TroopAbandon(woundedTroopId, number);
        
        yield return StartCoroutine (NetProtocol.SyncRequest (target_param));
        
        int errCode = NetProtocol.GetErrCode(target_param);
        if (errCode != 0) {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action("Hospital"
            , "action_wounded_item_button")
            , new Hashtable ());
    }    

    #endregion

    #region private function

    /// <summary>
    /// status defaults to 0 and is sent to the Error screen together with the message text.
    /// </summary>
    private void SetErrorWindow (string content, int status = 0) {
        Hashtable param = new Hashtable ();
        param.Add ("status", status);
        param.Add ("content", content);

        MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), param);
    }

    #endregion
}
