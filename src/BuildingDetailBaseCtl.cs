/*
 * Base controller for a building detail window whose button handlers are coroutines. Each handler
 * reads the slot in m_building_pos and the record in m_cur_building_detail. It either sends a
 * building or action request through NetProtocol.SyncRequest and then broadcasts refresh and close
 * messages, or it opens another window by broadcasting an action_open message with a Hashtable.
 * Both fields must be filled in before any button fires. The protected alias properties at the end
 * give other names for these same two fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingDetailBaseCtl : WindowBaseCtl {
	protected int m_building_pos;//建筑位置
	/// <summary>
	/// Every handler that reads this dereferences it without a null check, so it must be assigned
	/// before such a handler runs.
	/// </summary>
	protected BuildingDetail m_cur_building_detail;
	
	
	public override IEnumerator action_open(Hashtable data){
		// Opening adds nothing beyond the base window's open coroutine.
		yield return StartCoroutine(base.action_open(data));
		
	}
	
	public IEnumerator action_bdc_destory_button(Hashtable data){
		//销毁建筑
		MdNetParam param = BuildingModel.RequestRemove(m_cur_building_detail.index, m_building_pos,0,m_cur_building_detail.index);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		// Only a successful removal plays the sound, refreshes build progress and closes the
		// window; on a nonzero error code the window stays open.
		if(NetProtocol.GetErrCode(param) == 0 ){
			MusicManager.Play(Enum_Music.l_building_destroyed.ToString(),false);
			MsgManager.Broadcast(MsgHelper.Action("system","action_refresh_build_progress"),new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_close"),null);
		}
	}
	
	
	public IEnumerator action_bdc_upgrade_button(Hashtable data){
		//升级/建造建筑
		MdNetParam param = BuildingModel.RequestBuild(m_cur_building_detail,0,m_building_pos);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		int err_code = NetProtocol.GetErrCode(param);
		if(err_code == 0){
			MusicManager.Play(Enum_Music.d_building.ToString(),false);	
		}
		// Unlike the destroy handler, the refresh and close happen whatever the error code, so the
		// window closes even when the build fails.
		MsgManager.Broadcast(MsgHelper.Action("system","action_refresh_build_progress"),new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_close"),null);
	}
	
	public IEnumerator action_bdc_instant_button(Hashtable data){
		//升级/建造建筑
		int c_type = 1;
		// The range test is inclusive of both ends, so FUEL_MINE, TITANNIUM_MINE, each id between
		// them and WAREHOUSE send 2; every other building sends 1.
		if((m_cur_building_detail.index >= (int)BUILDING_ID.FUEL_MINE && m_cur_building_detail.index <= (int)BUILDING_ID.TITANNIUM_MINE) || m_cur_building_detail.index == (int)BUILDING_ID.WAREHOUSE){
			c_type = 2;
		}
		MdNetParam param = BuildingModel.RequestBuild(m_cur_building_detail,c_type,m_building_pos);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		int err_code = NetProtocol.GetErrCode(param);
		if(err_code == 0){
			MusicManager.Play(Enum_Music.e_build_over.ToString(),true);	
		}
		// No build-progress refresh is broadcast here, and the window closes on failure as well as
		// success.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_close"),null);
	}
	
	public IEnumerator action_bdc_upgrade_cancel_button(Hashtable data){
		//取消升级/建造
		MdNetParam param = ActionModel.RequestCancel(m_cur_building_detail.action_id);
		// The error code is not read, so the progress refresh and close happen even if the cancel
		// request fails.
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		MsgManager.Broadcast(MsgHelper.Action("Main","action_refresh_progress_status"),new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_close"),null);
	}
	
	public IEnumerator action_bdc_speed_up_button(Hashtable data){
		//加速建造中的建筑
		Hashtable speed_data = new Hashtable();
		speed_data.Add("action_id",m_cur_building_detail.action_id);
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp","action_open"),speed_data);
		// This key is added to the same Hashtable after the SpeedUp broadcast call.
		speed_data.Add("action_callback",MsgHelper.Action(m_cur_plugin,"action_close"));
		yield break;
	}
	
	
	
	public IEnumerator action_bdc_buy_item_button(Hashtable data){
		List< Requirement > requirement_list = m_cur_building_detail.reqList;
		int item_id = 0;
		int num = 0;
		// If several item requirements are unmet, the last one in the list wins; if none are,
		// item_id and num stay 0.
		foreach(Requirement r in requirement_list){
			if(!r.enough && r.type == (int)ReqirementType.Item ){
				item_id = r.id;
				num = r.num;
			}
		}
		Hashtable shop_data = new Hashtable();
		shop_data.Add("status",1);
		shop_data.Add("id",item_id);
		shop_data.Add("require_num",num);
		shop_data.Add("action_callback",MsgHelper.Action(m_cur_plugin,"action_buy_item_callback"));
		MsgManager.Broadcast(MsgHelper.Action("FastItemShop","action_open"),shop_data);
		yield break;
	}
	
	public IEnumerator action_buy_item_callback(Hashtable data){
		Hashtable guide_data = new Hashtable();
		guide_data.Add("building_pos",m_building_pos);
		// Re-opens this plugin with only the slot position, after the shop reports back.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,"action_open"),guide_data);
		yield break;
	}
	
	public IEnumerator action_bdc_help_button(Hashtable data){
		Hashtable help_data = new Hashtable();
		help_data.Add("help_id",m_cur_building_detail.index);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo","action_open"),help_data);
		yield break;
	}
	/// <summary>
	/// Uninit and close are overridden with empty coroutines that do not call the base versions.
	/// </summary>
	public override IEnumerator action_uninit(Hashtable data){
		yield break;
	}
	
	public override IEnumerator action_close(Hashtable data){
		yield break;
	}
	
	public IEnumerator action_requirement_guide(Hashtable data){
		Transform btn = (Transform)data["button"];
		// The button's parent name is split into a list: index 0 is the requirement type, 1 the
		// target id and 2 a value where 0 picks the create guide over the upgrade guide. int.Parse
		// throws if any of these is not numeric.
		List<string> qg_info = Util.GetParamList(btn.parent.name);
		int quest_guide_type =  int.Parse(qg_info[0]);
		int type_val = int.Parse(qg_info[2]);
		switch(int.Parse(qg_info[0])){
		case (int)ReqirementType.Research:
			quest_guide_type = QuestGuideModel.GUIDE_RESEARCH_UPGRADE;
			break;
		case (int)ReqirementType.Building:
			if(type_val == 0){
				quest_guide_type = QuestGuideModel.GUIDE_BUILD_CREATE;	
			}else{
				quest_guide_type = QuestGuideModel.GUIDE_BUILD_UPGRADE;	
			}
			break;
		default:
			// Any other requirement type is sent to QuestGuide as -1.
			quest_guide_type = -1;
			break;
		}
		int id =  int.Parse(qg_info[1]);
		Hashtable guide_data = new Hashtable();
		guide_data.Add("quest_guide_type",quest_guide_type);
		guide_data.Add("id",id);
		MsgManager.Broadcast(MsgHelper.Action("QuestGuide","action_open"),guide_data);
		yield break;
	}
	
	//子类读车位和建筑详情的其他名字
	protected int building_pos { get { return m_building_pos; } set { m_building_pos = value; } }
	/// <summary>
	/// Each alias reads and writes the same field, so assigning through any of them changes the
	/// slot used by every handler above.
	/// </summary>
	protected int build_index { get { return m_building_pos; } set { m_building_pos = value; } }
	protected int g_building_pos { get { return m_building_pos; } set { m_building_pos = value; } }
	protected int m_number_building_pos { get { return m_building_pos; } set { m_building_pos = value; } }
	protected int n_pos { get { return m_building_pos; } set { m_building_pos = value; } }
	protected int m_land_id { get { return m_building_pos; } set { m_building_pos = value; } }
	protected BuildingDetail building_detail { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }
	protected BuildingDetail m_cur_detail { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }
	protected BuildingDetail m_building_detail_bri { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }
}
