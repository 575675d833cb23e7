/*
 * Coroutine handlers for a research building panel. Each handler clears the shared parameter set
 * with ClearParam and then adds keys through AddParam for the view to read. Three fields carry
 * state between handlers: last_click_type holds the chosen tab, g_my_tab marks the span from
 * opening until back, and g_r holds the research picked from the list. The upgrade, instant and
 * speed-up handlers read g_r, so they act on whichever research the list-item handler last stored.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ResearchCtl : BuildingDetailBaseCtl
{
	/// <summary>
	/// Tab index set by the four tab handlers to 0–3. GetResearchList passes it to
	/// ResearchModel.GetResearchBriefList.
	/// </summary>
	int last_click_type = 0;
	/// <summary>
	/// Set true on open and false only by the back handler, so every tab click after opening
	/// requests re_pos until back is pressed.
	/// </summary>
	bool g_my_tab = false;
	/// <summary>
	/// Starts as a default ResearchDetail and is replaced only by the list-item handler.
	/// </summary>
	ResearchDetail g_r = new ResearchDetail();
	
	/// <summary>
	/// The base open runs to completion before the panel is activated and its parameters are reset.
	/// </summary>
	public override IEnumerator action_open(Hashtable param)
	{
		yield return StartCoroutine(base.action_open(param));
		
		if(false == gameObject.activeSelf)
			gameObject.SetActive(true);
		ClearParam();
		
		int _status = 0;
		if( param.ContainsKey("status") )
			_status = (int)param["status"];
		AddParam("status", _status);
		
		// Without a given position, the location comes from BuildingModel.GetMaxLevelLocation.
		if(!param.ContainsKey("building_pos"))
			m_building_pos = BuildingModel.GetMaxLevelLocation(4, Const.ONLINE_BASE_INDEX);
		else
			m_building_pos = (int)param["building_pos"];
		g_my_tab = true;
		AddParam("last_click_type", last_click_type); // init
		
		InitBuildingTitle();
	}
	
	public override IEnumerator action_close(Hashtable h)
	{
		ClearParam();
		yield return false;
	}
	
	IEnumerator action_close_btn(Hashtable h)
	{
		ClearParam();
		yield return false;
	}
	
	IEnumerator action_tab_detail_btn(Hashtable h)
	{
		ClearParam();
		int _lv = BuildingModel.GetMaxLevel(4, Const.ONLINE_BASE_INDEX);
		m_cur_building_detail = BuildingModel.GetBuildingDetail(4, _lv, m_building_pos);
		AddParam("building_detail", m_cur_building_detail);
		yield return false;
	}
	
	IEnumerator action_tab_research_btn(Hashtable h)
	{
		ClearParam();
		AddParam("last_click_type", last_click_type); // update
		yield return false;
	}
	
	IEnumerator action_back_btn(Hashtable h)
	{
		ClearParam();
		InitBuildingTitle(); // init ui
		AddParam("last_click_type", last_click_type); // update
		g_my_tab = false;
		yield return false;
	}

	IEnumerator action_tab_0_btn(Hashtable param) 
	{
		ClearParam();
		
		bool _re_pos = false;
		// Example: last_click_type 2 with tab 0 clicked gives re_pos true, while tab 0 clicked
		// again with g_my_tab false gives false.
		if(0 != last_click_type || g_my_tab)
			_re_pos = true;
		AddParam("re_pos", _re_pos);  // update
		
		last_click_type = 0;
		GetResearchList();
		yield return false;
	}
	
	IEnumerator action_tab_1_btn(Hashtable param) 
	{
		ClearParam();
		
		bool _re_pos = false;
		if(1 != last_click_type || g_my_tab)
			_re_pos = true;
		AddParam("re_pos", _re_pos);  // update
		
		last_click_type = 1;
		GetResearchList();
		yield return false;
	}
	
	IEnumerator action_tab_2_btn(Hashtable h) 
	{
		ClearParam();
		
		bool _re_pos = false;
		if(2 != last_click_type || g_my_tab)
			_re_pos = true;
		AddParam("re_pos", _re_pos);  // update
		
		last_click_type = 2;
		GetResearchList();
		yield return false;
	}
	
	IEnumerator action_tab_3_btn(Hashtable h) 
	{
		ClearParam();
		
		bool _re_pos = false;
		if(3 != last_click_type || g_my_tab)
			_re_pos = true;
		AddParam("re_pos", _re_pos);  // update
		
		last_click_type = 3;
		GetResearchList();
		yield return false;
	}
	
	IEnumerator action_speed_up_btn(Hashtable h)
	{
		ClearParam();
		
		long action_id = g_r.queue_id;
		AddParam("action_id", action_id);
		AddParam("last_click_type", last_click_type);
		yield return false;
	}
	
	IEnumerator action_buy_upgrade_btn(Hashtable h)
	{
		ClearParam();
		
		int _pos = 0;
		// The upgrade position sent becomes 1 for Gems_Research_To_Next_lev and 2 for
		// Gems_Upgrading or Cancle_Upgrade. Any other value keeps 0, the same value
		// action_research_btn sends.
		switch(g_r.instantCost)
		{
		case (int)Research_Item_State.Gems_Research_To_Next_lev:
			_pos = 1;
			break;
		case (int)Research_Item_State.Gems_Upgrading:
		case (int)Research_Item_State.Cancle_Upgrade:
			_pos = 2;
			break;
		}
		
		MdNetParam _np = ResearchModel.RequestResearchUpgrade(g_r.research_id, _pos);
		// The handler waits for the request to finish before reading its error code, where 0 means
		// success.
		yield return StartCoroutine(NetProtocol.SyncRequest(_np, true));
		int _err = NetProtocol.GetErrCode(_np, true);
		if(0 == _err)
			MusicManager.Play(Enum_Music.i_research.ToString(), false, 1f);
		else
			yield return false;
		MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);
		yield return false;
	}
	
	IEnumerator action_research_btn(Hashtable h)
	{
		ClearParam();
		
		MdNetParam _np = ResearchModel.RequestResearchUpgrade(g_r.research_id, 0);
		yield return StartCoroutine(NetProtocol.SyncRequest(_np, true));
		int _err = NetProtocol.GetErrCode(_np, true);
		if(0 == _err)
			MusicManager.Play(Enum_Music.i_research.ToString(), true, 1f);
		else
			yield return false;
		MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);
		// Unlike the other upgrade handlers, this one also asks the system controller to refresh
		// build progress, passing an empty Hashtable.
		MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_build_progress"), new Hashtable());
		yield return false;
	}
	
	IEnumerator action_instant_btn(Hashtable h)
	{
		ClearParam();
		
		MdNetParam _np = ResearchModel.RequestResearchUpgrade(g_r.research_id, 1);
		yield return StartCoroutine(NetProtocol.SyncRequest(_np, true));
		int _err = NetProtocol.GetErrCode(_np, true);
		if(0 == _err)
		{
			MusicManager.Play(Enum_Music.i_research.ToString(), true, 1f);
			MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);
		}
	}
	
	IEnumerator action__d_research_list_item(Hashtable h)
	{
		ClearParam();
		
		// The clicked button's name is split by Util.GetParamList, and its first entry is parsed
		// as the research position. If parsing fails, TryParse leaves _pos at 0.
		Transform _tf = (Transform)h["button"];
		List<string> _param_list = Util.GetParamList(_tf.name);
		List<ResearchBrief> _list = ResearchModel.GetResearchBriefList(last_click_type);
		int _pos = 0;
		if( !int.TryParse(_param_list[0], out _pos) )
		{
			Debuger.LogError("Parse error");
		}
		
		g_r = ResearchModel.GetResearchDetail(_pos);
		AddParam("r_detail", g_r);
		
		yield return false;
	}
	
	// Logic Function
	
	void InitBuildingTitle()
	{
		// Fills the title keys building_level and building_name. This runs on open and again on
		// back.
		int _lv = BuildingModel.GetMaxLevel(4, Const.ONLINE_BASE_INDEX);
		AddParam("building_level", _lv);
		string _name = DocmData.GetBuildingName(4);
		AddParam("building_name", _name); 
	}
	
	void GetResearchList()
	{
		// The tab handlers set last_click_type before calling this, so the list matches the tab
		// just clicked.
		List<ResearchBrief> _list = ResearchModel.GetResearchBriefList(last_click_type);
		AddParam("list", _list);
	}
	
}
