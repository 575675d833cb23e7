/*
 * Shows the hero hall as two tabs, building detail and hero list, selected by a pair of buttons.
 * view_init prepares the widgets and builds a vertical recycled list whose rows are filled by
 * SetHeroListInfo from m_hero_list. view_open sets the title and, depending on status, broadcasts
 * the controller's detail or hero list action. view_detail_button and view_hero_list_button then
 * switch the tab and button and show the data those actions provided.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroHallView : BuildingDetailBaseView
{
	TransContainer widgets { get { return uit; } }
	UIPlayTween m_ptw;
	private InstantianObjList m_info_list = new InstantianObjList();
	private TabGroup m_tab_group = new TabGroup();
	private ButtonGroup m_button_group = new ButtonGroup();
	private List<HeroDetail> m_hero_list = new List<HeroDetail>();

	public override void view_init(Hashtable tb)
	{
		base.view_init(tb);
		this.widgets.Prepare(new string[]{"create_building_title", 
			"hero_list_root", "hero_panel", "hero_list", "detail_button", "hero_list_button"});
		m_ptw = m_trans.GetComponent<UIPlayTween>();
		
		// Every row is taken as 134 units tall when the list is laid out.
		float item_height = 134.0f;
		string itemName = "hero_info_item";
		GameObject item = (GameObject) (ResourceManager.Load(prefabPath + itemName));
		m_info_list.Init(this.widgets["hero_panel"].transform, this.widgets["hero_list"].transform, item, item_height, 
			0, 1, InstantianObjList.ScrollDirection.Vertical);
		// SetHeroListInfo indexes m_hero_list by the id it is given, so the list must be set
		// before rows are filled.
		m_info_list.SetDynamic(SetHeroListInfo);

		m_tab_group.AddTab(this.widgets["building_detail_content"].transform);
		m_tab_group.AddTab(this.widgets["hero_list_root"].transform);

		m_button_group.InitGroup();
		m_button_group.AddButtonInGroup(this.widgets["detail_button"].transform);
		m_button_group.AddButtonInGroup(this.widgets["hero_list_button"].transform);

	}
	public override IEnumerator view_open(Hashtable tb)
	{
		this.widgets[m_trans].active = true;
		if(m_ptw != null){
			m_ptw.Play(true);
		}
		m_button_group.ResetButton();
		InitBuildingTitle(tb);
		// A status of 0 opens the detail tab; any other value opens the hero list.
		int status = (int)tb["status"];
		if(status == 0){
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_detail_button"), null);
		}else{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_list_button"), null);	
		}
		yield break;
	}
	public override IEnumerator view_close(Hashtable tb)
	{
		if(m_ptw != null){
			m_ptw.Play(false);
		}
		ClearParam();
		yield break;
	}
	void view_items_close_button(Hashtable tb)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}
	void view_back_btn(Hashtable tb)
	{
		this.widgets["tabbar_menu"].active = true;
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_list_button"), null);	
	}
	void view_detail_button(Hashtable msg)
	{
		Transform btn = this.widgets["detail_button"].transform;
		m_button_group.ClickOnObject(btn, false);
		m_tab_group.SetTab(this.widgets["building_detail_content"].transform);
		SetBuildingDetail((BuildingDetail)msg["building_detail"], false);
	}
	void view_hero_list_button(Hashtable msg)
	{
		Transform btn = this.widgets["hero_list_button"].transform;
		// re_pos defaults to true when the message has no re_pos key.
		bool re_pos = true;
		if(msg.ContainsKey("re_pos")){
			re_pos = (bool)msg["re_pos"];
		}
		m_button_group.ClickOnObject(btn, false);
		m_tab_group.SetTab(this.widgets["hero_list_root"].transform);
		m_hero_list = (List<HeroDetail>)msg["hero_list"];
		// The row count follows the new hero list, so rows only index heroes that are in it.
		m_info_list.SetLayerMaxIdx(m_hero_list.Count, re_pos, false);
	}
	void SetHeroListInfo(Transform trans, int id)
	{
		HeroDetail h = m_hero_list[id];
		// The hero id is prepended to the row name, which is where the controller's add-exp
		// handler reads it from the clicked button's parent.
		trans.name = Util.AddParam(h.hero_id) + trans.name;
		this.widgets[trans]["item_name"].text = h.name;
		this.widgets[trans]["item_img"].icon = h.sIconName;
		this.widgets[trans]["item_level"].text = DocmData.GetEscLabel(1, h.heroLevel.ToString());
		this.widgets[trans]["item_exp"].text = DocmData.GetEscLabel(5, h.nProgress + "&" + h.m_total_needed_exp);
		// a reused row shows again what another hero's state hid
		foreach (string part in new string[] { "exp_progress_bar", "add_exp_button", "item_base", "gray_exp_button", "item_position", "disable" })
		{
			this.widgets[trans][part].active = true;
		}
		// At max level the progress bar is hidden, and the add button only stays if the hero still
		// has exp items.
		if(h.heroLevel >= GameData.GetHeroItemMaxLevel()){
			this.widgets[trans]["exp_progress_bar"].active = false;
			if(HeroModel.GetExpItemList(h.hero_id).Count == 0){
				this.widgets[trans]["add_exp_button"].active = false;
			}
		}else{
			// A needed amount of 0 or less shows a full bar and avoids dividing by it.
			if(h.m_total_needed_exp <= 0){
				this.widgets[trans]["exp_progress_bar"].sliderValue = 1.0f;
			}else{
				// Float division, for example 30 of 120 gives a slider value of 0.25.
				this.widgets[trans]["exp_progress_bar"].sliderValue = (float)(h.nProgress / (float)h.m_total_needed_exp);
			}
		}
		switch(h.nState)
		{
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.ENABLED:
			this.widgets[trans]["item_base"].active = false;
			this.widgets[trans]["gray_exp_button"].active = false;
			this.widgets[trans]["item_position"].active = false;
			this.widgets[trans]["disable"].active = false;
			break;
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_POS0:
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_POS1:
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_POS2:
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_POS3:
			// nAssignPos is zero-based, so position 0 is shown as 1.
			this.widgets[trans]["item_base"].text = DocmData.GetLabel(44002)  + " " + DocmData.GetEscLabel(44003, (h.nAssignPos + 1 + "" ) );
			this.widgets[trans]["gray_exp_button"].active = false;
			this.widgets[trans]["disable"].active = false;
			// The icon index is the state's offset from HERO_POS0 plus one, so HERO_POS0 uses
			// index 1.
			this.widgets[trans]["item_position"].icon = DataUtil.GetIconName(ICON_TYPE.HERO_MIN_POS2, h.nState - HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_POS0 + 1);
			break;
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_CAPTAIN:
			this.widgets[trans]["item_base"].text = DocmData.GetLabel(44006);
			this.widgets[trans]["add_exp_button"].active = false;
			this.widgets[trans]["item_position"].active = false;
			this.widgets[trans]["disable"].active = false;
			break;
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_EMPLOYED:
			this.widgets[trans]["item_base"].text = DocmData.GetLabel(44007);
			this.widgets[trans]["add_exp_button"].active = false;
			this.widgets[trans]["item_position"].active = false;
			break;
		case HeroCrazy.Plugin.HERO_ITEM_TYPE.HERO_UNEMPLOYED:
			// The unemployed label depends on isFree.
			this.widgets[trans]["item_base"].text = (h.isFree == true) ? DocmData.GetLabel(42022) : DocmData.GetLabel(44007);
			this.widgets[trans]["add_exp_button"].active = false;
			this.widgets[trans]["item_position"].active = false;
			break;
		}
	}

	void InitBuildingTitle(Hashtable tb)
	{
		int level = (int)tb["building_level"];
		string title = (string)tb["building_name"];
		// A level above 0 is joined to the name with "&" for the formatted label; otherwise only
		// the name is shown.
		if(level > 0){
			this.widgets["create_building_title"].text = DocmData.GetEscLabel(0, title + "&" + level);
		}else{
			this.widgets["create_building_title"].text = title;
		}
	}
}
