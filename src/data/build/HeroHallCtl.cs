/*
 * Prepares the parameters that the hero hall screen shows, one coroutine per screen action, keyed
 * by the names that HeroHallView reads (status, building_level, building_name, building_detail,
 * hero_list, re_pos). Each handler calls ClearParam before AddParam, so keys left by an earlier
 * action are not carried over. action_open runs the base open first, then records which building
 * is shown. action_add_exp_button does not fill parameters; it opens the ExpUse screen for the
 * clicked hero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroHallCtl : BuildingDetailBaseCtl
{
	public override IEnumerator action_open(Hashtable tb)
	{
		// The base open finishes before this object is activated and its parameters are reset.
		yield return StartCoroutine(base.action_open(tb));
		if(!this.gameObject.activeSelf){
			this.gameObject.SetActive(true);
		}
		ClearParam();
		int status = 0;
		if(tb.ContainsKey("status")){
			// When the caller gives no status, it stays 0, which the view treats as the detail
			// tab.
			status = (int)tb["status"];
		}
		AddParam("status", status);
		if(!tb.ContainsKey("building_pos")){
			// When no position is given, it falls back to the location returned by
			// GetMaxLevelLocation(18).
			this.m_building_pos = BuildingModel.GetMaxLevelLocation(18);
		}else{
			this.m_building_pos = (int)tb["building_pos"];
		}
		InitBuildingTitle();
	}
	public override IEnumerator action_close(Hashtable tb)
	{
		ClearParam();
		yield break;
	}
	IEnumerator action_items_close_button(Hashtable tb)
	{
		ClearParam();
		yield break;
	}
	IEnumerator action_back_btn(Hashtable tb)
	{
		ClearParam();
		yield break;
	}
	IEnumerator action_detail_button(Hashtable tb)
	{	
		ClearParam();
		// The building detail is read again here rather than reused from open, so the view gets it
		// as it is now.
		this.m_cur_building_detail = BuildingModel.GetBuildingDetailByPos(m_building_pos);
		AddParam("building_detail", this.m_cur_building_detail);
		yield break;
	}
	IEnumerator action_hero_list_button(Hashtable tb)
	{
		ClearParam();
		List<HeroDetail> hero_list = HeroModel.GetHeroList();
		if(tb.ContainsKey("re_pos")){
			// re_pos is passed on only when the caller supplied it; the view defaults it to true.
			AddParam("re_pos", (bool)tb["re_pos"]);
		}
		AddParam("hero_list", hero_list);
		yield break;
	}
	IEnumerator action_add_exp_button(Hashtable msg)
	{
		ClearParam();
		Transform btn = (Transform)msg["button"];
		// The hero id is encoded in the name of the button's parent row, not in the button's own
		// name.
		btn = btn.parent;
		List<string> paramlist = Util.GetParamList(btn.name);
		int heroid;
		if(!int.TryParse(paramlist[0], out heroid)){
			// On a failed parse TryParse leaves heroid at 0, and that 0 is still sent on.
			Debuger.LogError("Parse error");
		}
		int hero_id = heroid;
		Hashtable tb = new Hashtable();
		tb.Add("hero_id", hero_id);
		// ExpUse is given the name of this plugin's hero list action as its close callback.
		tb.Add("close_callback", MsgHelper.Action(this.m_cur_plugin, "action_hero_list_button"));
		MsgManager.Broadcast(MsgHelper.Action("ExpUse", "action_open"), tb);
		yield break;
	}
	void InitBuildingTitle()
	{
		// The title is built from the building at m_building_pos, so that position must be set
		// first, as action_open does.
		this.m_cur_building_detail = BuildingModel.GetBuildingDetailByPos(this.m_building_pos);
		int building_level = this.m_cur_building_detail.currLevel;
		AddParam("building_level", building_level);
		AddParam("building_name", this.m_cur_building_detail.name);
	}
}
