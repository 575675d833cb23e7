/*
 * Drives the embassy building's detail panel: opening it resolves a building position and
 * publishes that building's detail, and each button handler replaces the published parameters with
 * new data through ClearParam and AddParam. The detail button reuses the position stored on open,
 * so action_open must run first. The mail button sends an open request to SendMail with a
 * recipient name resolved from an id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EmbassyCtl : BuildingDetailBaseCtl {

	public EmbassyCtl(){
		//Constructor
	}

	//MsgProcess
	public override IEnumerator action_open(Hashtable _param) {
		
		yield return StartCoroutine(base.action_open(_param));
		if(!gameObject.activeInHierarchy){
			gameObject.SetActive(true);
		}
		ClearParam();
		
		// With no position given, falls back to the location from GetMaxLevelLocation(6).
		if(!_param.ContainsKey("building_pos")){
			m_building_pos = BuildingModel.GetMaxLevelLocation(6);
		}else{
			m_building_pos = (int)_param["building_pos"];
		}
		
		building_detail = BuildingModel.GetBuildingDetailByPos(m_building_pos);
		AddParam("building_detail", building_detail);
	
		yield return false;
	}
	
	public override IEnumerator action_close(Hashtable hash){
		return base.action_close (hash);
	}
	IEnumerator action_detail_button(Hashtable _params){
		// Unlike the other handlers, this one adds to the current parameters without clearing them
		// first.
		building_detail = BuildingModel.GetBuildingDetailByPos(m_building_pos);
		AddParam("building_detail", building_detail);
		yield return false;
	}
	
	IEnumerator action_encamped_button(Hashtable _params){
		ClearParam();
		List<EnCampBrief> encamped_list = EmbassyModel.GetCampList();
		AddParam("encamped_list", encamped_list);
		yield return false;
	}
	
	IEnumerator action__d_reinforce_item(Hashtable _params){
		Transform button = (Transform)_params["button"];
		// The camp id is the first segment of the button's name, and long.Parse throws if that
		// segment isn't numeric.
		List<string> param_list = Util.GetParamList(button.name);
		ClearParam();
		EnCampDetail detail = EmbassyModel.GetCampDetailById(long.Parse(param_list[0]));
		AddParam("reinforce_detail", detail);
		yield return false;
	}

	IEnumerator action_back_btn(Hashtable _params){
		ClearParam();
		yield return false;
	}
	
	IEnumerator action_mail_btn(Hashtable _params){
		Transform button = (Transform)_params["button"];
		Transform btn_parent = button.parent;
		// Here the id comes from the parent's name, not from the button's own name.
		List<string> param_list = Util.GetParamList(btn_parent.name);
		ClearParam();
		int type = 0;
		string address = EmbassyModel.IdToName( param_list[0].ToString() );
		Hashtable sendTable = new Hashtable();
		sendTable.Add("type",type);
		sendTable.Add("address",address);
		MsgManager.Broadcast(MsgHelper.Action("SendMail","action_open"),sendTable);
		yield return false;
	}
	
	IEnumerator action_from_btn(Hashtable _params){
		yield return false;
	}
	
	IEnumerator action_to_btn(Hashtable _params){
		yield return false;
	}
	
	IEnumerator action_items_close_button(Hashtable _params){
		// Closes whichever plugin m_cur_plugin names, not this panel directly.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_close"), new Hashtable());
		yield return false;
	}
}
