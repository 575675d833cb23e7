/*
 * Drives the castle detail popup. view_init looks up the named widgets once, groups the buttons
 * into two highlight groups, groups the panels into two tab sets and sets up two scrolling lists.
 * view_open reads a status of 0, 1 or 2 and passes it to HanleOverView, which opens the building
 * detail, the defence overview or the production breakdown. Every view_ handler switches tabs and
 * highlights, then fills widgets from the Hashtable it receives. The production breakdown starts
 * one-second repeating timers that stop when their countdown ends or the panel is hidden.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CastleView : BuildingDetailBaseView {
	/// <summary>
	/// Shorthand for the base view's widget container. Every widget lookup in this class goes
	/// through it.
	/// </summary>
	TransContainer m_container { get { return uit; } }
	protected UIPlayTween _playTween;
	
	private GameObject _tempObj;
	
	/// <summary>
	/// Index of the first panel, set from the open status: 0 is building detail, 1 is defence
	/// overview, 2 is production breakdown. It also decides whether the production panel's back
	/// button shows.
	/// </summary>
	private int _post;
	
	private string _itemPrefab = "troop_show_item" ;
	private int _perItemHeight = 140;
	
	/// <summary>
	/// Highlight group for the detail, overview and position buttons. Clicking one of them, through
	/// ClickOnObject, marks it as selected within its group.
	/// </summary>
	private ButtonGroup _castleDetailsBtnGroup = new ButtonGroup();
	/// <summary>
	/// Highlight group for the defend, troop and production buttons inside the overview panel.
	/// </summary>
	private ButtonGroup _troopDppBtnGroup = new ButtonGroup();
	
	private InstantianObjList _allTroopList = new InstantianObjList();
	private InstantianObjList _conquestListScrollView = new InstantianObjList();
	
	//Castle Detail
	private TabGroup _castleViewTab = new TabGroup();
	/// <summary>
	/// Switches among the city description, the troop list and the production totals inside the
	/// overview panel.
	/// </summary>
	private TabGroup _defendViewTab = new TabGroup();
	
	private ResourceBonusDetail _detail;
	
	/// <summary>
	/// Rows for the hero position list. SetHeroPosInfo reads from this list by index, so it has to
	/// be set before the list is sized.
	/// </summary>
	private List<HeroPosition> _heroPositionItemDetails;

	public CastleView():base() {

	}
	
	public override void view_init(Hashtable param) {
		_playTween = m_trans.GetComponent<UIPlayTween>();
		
		m_container.Prepare(new string[] {
			"create_building_title",

			"castle_production_detail",
			"building_detail_content",
			"castle_overview_detail",
			"castle_conquest_detail",

			"castle_conquest_list",
			"castle_conquest_list_root",
			
			"castle_city_detail",

			"castle_production_total",
			"castle_troop_overview_list",
			"castle_troop_overview_item_list",

			"my_troop_bg",

			"defend_btn",
			"troop_btn",
			"production_btn",

			"detail_btn",
			"overview_btn",
			
			"items_detail",
			
			"production_production_desc_3",
			"production_production_desc_4"
			});

		_castleDetailsBtnGroup.InitGroup();
		_castleDetailsBtnGroup.AddButtonInGroup(m_container["detail_btn"].transform);
		_castleDetailsBtnGroup.AddButtonInGroup(m_container["overview_btn"].transform);
		_castleDetailsBtnGroup.AddButtonInGroup(m_container["position_btn"].transform);

		_troopDppBtnGroup.InitGroup();
		_troopDppBtnGroup.AddButtonInGroup(m_container["defend_btn"].transform);
		_troopDppBtnGroup.AddButtonInGroup(m_container["troop_btn"].transform);
		_troopDppBtnGroup.AddButtonInGroup(m_container["production_btn"].transform);

		// The troop row prefab is loaded and handed to the troop list before _itemPrefab and
		// _perItemHeight are overwritten below. The order matters because Init receives the values
		// current at the time of the call.
		_tempObj = ResourceManager.Load(prefabPath+_itemPrefab) as GameObject;

		_allTroopList.Init(m_container["castle_troop_overview_list"].transform, 
		                   m_container["castle_troop_overview_item_list"].transform, 
		                   _tempObj,_perItemHeight,0,1,InstantianObjList.ScrollDirection.Vertical);
		
		// The same fields are reused for the hero position list: prefab "hero_position_item" and
		// 150 per row, where the troop list uses 140.
		_itemPrefab = "hero_position_item";
		_tempObj = ResourceManager.Load(prefabPath+_itemPrefab) as GameObject;
		
		_perItemHeight = 150;

		_conquestListScrollView.Init(m_container["castle_conquest_list_root"].transform, 
		                             m_container["castle_conquest_list"].transform, 
		                             _tempObj,_perItemHeight,0,1,InstantianObjList.ScrollDirection.Vertical);

		// Rows in the position list are filled on demand through SetHeroPosInfo with a row index.
		// The row count comes later from SetLayerMaxIdx in view_position_btn.
		_conquestListScrollView.SetDynamic(SetHeroPosInfo);
		
		_castleViewTab.AddTab(m_container["castle_production_detail"].transform);
		_castleViewTab.AddTab(m_container["building_detail_content"].transform);
		_castleViewTab.AddTab(m_container["castle_overview_detail"].transform);
		_castleViewTab.AddTab(m_container["castle_conquest_detail"].transform);

		//panel_detail
		_defendViewTab.AddTab(m_container["castle_city_detail"].transform);
		_defendViewTab.AddTab(m_container["castle_troop_overview_list"].transform);
		_defendViewTab.AddTab(m_container["castle_production_total"].transform);

		_post = 0;

		base.view_init(param); 
	}
	
	public override IEnumerator view_open(Hashtable param) {
		// The open parameters must contain an "action_param" table. A missing "status" key starts
		// the view on the building detail (0).
		Hashtable _openParam = (Hashtable)param["action_param"];

		if(_openParam.Contains("status"))
		{			
			_post = (int)_openParam["status"];
		}
		else{
			_post = 0;
		}

		// Both button groups are cleared first, so that the ClickOnObject calls in HanleOverView
		// leave exactly the buttons of the chosen panel selected.
		_castleDetailsBtnGroup.ResetButton();
		_troopDppBtnGroup.ResetButton();

		BuildingDetail _temp = (BuildingDetail)param["building_detail"];

		// A built castle shows its name and level combined through label 0, joined with "&". At
		// level 0 only the name is shown.
		if(_temp.currLevel > 0) {
			m_container["create_building_title"].text = DocmData.GetEscLabel(0,_temp.name + "&" + _temp.currLevel.ToString());
		}
		else{
			m_container["create_building_title"].text = _temp.name;
		}

		Util.SetActive(m_trans, true);

		if(_playTween != null)
		{
			_playTween.Play(true);
		}
			
		// The param table must hold the key the chosen case reads: "building_detail" for 0,
		// "troop_num" for 1, "resource_detail" for 2.
		HanleOverView(_post,param);

		// Returns after one frame, so whoever runs this coroutine gets control back once the
		// widgets are filled.
		yield return null;
	}
	public override IEnumerator view_close(Hashtable _param) {
		if(_playTween != null)
		{
			_playTween.Play(false);
		}
		
		yield break;
	}
	
	void view_defend_btn(Hashtable sender)
	{
		// The defend button runs the same overview setup as the overview button.
		HanleOverView(1,sender);
	}
	void view_production_btn(Hashtable sender)
	{
		// Shows the overview panel with its production totals tab and highlights the production
		// and overview buttons. Only then are the six resource slots filled.
		_castleViewTab.SetTab(m_container["castle_overview_detail"].transform);
		_defendViewTab.SetTab(m_container["castle_production_total"].transform);

		_troopDppBtnGroup.ClickOnObject(m_container["production_btn"].transform);
		m_container["items_detail"].active = true;
		
		_castleDetailsBtnGroup.ClickOnObject(m_container["overview_btn"].transform);
		
		// The sender must hold "resource_brief". The back button passes its own sender here as
		// well, so that table needs the key too.
		ResourceListBrief _resourceListBrief = (ResourceListBrief)sender["resource_brief"];
		
		// Sorting by iconType ascending puts each resource type into a fixed slot position,
		// whatever order the list arrived in.
		_resourceListBrief.resourceLists.Sort(
			delegate(ResourceItemBrief a, ResourceItemBrief b)
			{ return a.iconType.CompareTo(b.iconType); }
			);
		
		Transform _productionRes = m_container["castle_production_total"].transform;
		_productionRes = Util.GetTrans(_productionRes,"castle_production_list");
		
		TransContainer _temp;
		
		// There are exactly six slots, named "[0]castle_production_detail" through
		// "[5]castle_production_detail". The list must hold at least six entries, or the index
		// throws.
		for(int _idx = 0; _idx < 6; _idx ++) {
			Transform _productThings = Util.GetTrans(_productionRes,"["+_idx.ToString()+"]castle_production_detail");
			
			_temp = new TransContainer(_productThings);
			
			// Entries of icon type 4 or 5 are skipped, and their slot hidden, when
			// CityModel.CurrentBase() returns 0. Other types are always filled.
			if(_resourceListBrief.resourceLists[_idx].iconType == 5 ||
			   _resourceListBrief.resourceLists[_idx].iconType == 4){
				
				if(CityModel.CurrentBase() == 0) {
					m_container[_productThings].active = false;
					continue;
				}
			}
			
			_temp["production_type"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON,
			                                                     _resourceListBrief.resourceLists[_idx].iconType);
			
			// Production and upkeep both go through label 20, with the number as its argument.
			_temp["production_production"].text = DocmData.GetEscLabel(20,_resourceListBrief.resourceLists[_idx].resourceProduction.ToString());
			
			_temp["production_upkeep"].text = DocmData.GetEscLabel(20,_resourceListBrief.resourceLists[_idx].resourceUpkeep.ToString());
		}	
	}
	
	void view__d_castle_production_detail(Hashtable sender)
	{
		// The breakdown is kept in a field because the countdown timers below read it again every
		// second.
		_detail = (ResourceBonusDetail)sender["resource_detail"];
		
		_castleViewTab.SetTab(m_container["castle_production_detail"].transform);
		
		// When the view opened directly on this panel (status 2), the back button is hidden. From
		// any other start it leads back to the production totals.
		if(_post == 2){
			m_container["castle_production_detail"]["back_btn"].active = false;
		}
		else{			
			m_container["castle_production_detail"]["back_btn"].active = true;	
		}
		
		m_container["items_detail"].active = false;
		
		m_container["castle_production_detail"]["production_detail_name"].text = _detail.baseProject.name;
		
		m_container["castle_production_detail"]["castle_production_detail_img"].icon = _detail.baseProject.iconUrl;
		
		m_container["castle_production_detail"]["production_detail_per_hour"].text = DocmData.GetEscLabel(20,_detail.RealProduction.ToString());
		
		UITransform _temp = m_container["castle_production_detail"]["production_tip"];
		_temp.text = DocmData.GetLabel(34011);
		
		UITransform _productDetail = m_container["castle_production_detail"]["castle_production_desc_list"];
		
		_temp = _productDetail["production_production_desc_1"]["desc"];
		_temp.text = DocmData.GetLabel(34012);
		_temp = _productDetail["production_production_desc_1"]["value"];
		_temp.text = DocmData.GetEscLabel(20,_detail.BaseProduction.ToString());
		
		_temp = _productDetail["production_production_desc_2"]["desc"];
		_temp.text = DocmData.GetLabel(34013);
		_temp = _productDetail["production_production_desc_2"]["value"];
		_temp.text = DocmData.GetEscLabel(21,_detail.TypeBonus.ToString());
		
		_temp = _productDetail["production_production_desc_3"]["desc"];
		_temp.text = DocmData.GetLabel(34014);
		_temp = _productDetail["production_production_desc_3"]["value"];
		_temp.text = DocmData.GetEscLabel(21,_detail.ResBonus.ToString());
		
		bool hasItemBonusTime = false;
		bool isWild = false;
		
		// chamberLeftTime is compared against TimerManager.GameTime(), so it holds an end time,
		// not a duration. For example, an end time of 1000 at game time 940 shows 60 seconds left
		// and turns on row 3's timer. At 1000 or later the timer is hidden.
		if(_detail.chamberLeftTime - TimerManager.GameTime() > 0) {
			hasItemBonusTime = true;
			_productDetail["production_production_desc_3"]["time_root"].active = true;
			_productDetail["production_production_desc_3"]["time_left"].text = Util.SecToString(_detail.chamberLeftTime - TimerManager.GameTime());
			UiUtil.SetWidgetLeftRight(_productDetail["production_production_desc_3"]["value"].transform,_productDetail["production_production_desc_3"]["time_root"].transform,20,true);
		}
		else{
			_productDetail["production_production_desc_3"]["time_root"].active = false;
		}
		
		_temp = _productDetail["production_production_desc_4"]["value"];
		_temp.text = DocmData.GetEscLabel(21,_detail.WildBonus.ToString());
		
		_temp = _productDetail["production_production_desc_4"]["desc"];
		_temp.text = DocmData.GetLabel(35012);
		
		// Row 4 takes one of three layouts. With isAm and resourceType 1 it shows a resource icon
		// and the WildPoint amount. With isAm and resourceType 0 it shows a countdown from
		// leftTime. Otherwise both extras are hidden.
		if(_detail.isAm && _detail.resourceType == 1) {
			_productDetail["production_production_desc_4"]["time_root"].active = false;
			_productDetail["production_production_desc_4"]["amount_root"].active = true;
			_productDetail["production_production_desc_4"]["amount_root"]["icon"].icon = 
				DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON,_detail.baseProject.resourceId);
			_productDetail["production_production_desc_4"]["amount_root"]["icon"].MakePixelPerfect();
			_productDetail["production_production_desc_4"]["amount_left"].text = _detail.WildPoint.ToString();
			UiUtil.SetWidgetLeftRight(_productDetail["production_production_desc_4"]["value"].transform,
							_productDetail["production_production_desc_4"]["amount_root"].transform,20,true);
		}
		else if(_detail.isAm && _detail.resourceType == 0) {
			isWild = true;
			_productDetail["production_production_desc_4"]["time_root"].active = true;
			_productDetail["production_production_desc_4"]["amount_root"].active = false;
			_productDetail["production_production_desc_4"]["time_left"].text = Util.SecToString(_detail.leftTime);
			UiUtil.SetWidgetLeftRight(_productDetail["production_production_desc_4"]["value"].transform,
							_productDetail["production_production_desc_4"]["time_root"].transform,20,true);
			
		}
		else{
			_productDetail["production_production_desc_4"]["time_root"].active = false;
			_productDetail["production_production_desc_4"]["amount_root"].active = false;
		}
		
		// CancelInvoke runs before InvokeRepeating. Without it, reopening the panel would stack a
		// second timer that updates the same label.
		if(hasItemBonusTime) {
			// The repeating methods are invoked by string name, so renaming
			// UpdateItemBonusLeftTime or UpdateWildBonusLeftTime without changing these strings
			// stops their updates.
			CancelInvoke("UpdateItemBonusLeftTime");
			InvokeRepeating("UpdateItemBonusLeftTime", 1f, 1f);
		}
		
		if(isWild) {
			CancelInvoke("UpdateWildBonusLeftTime");
			InvokeRepeating("UpdateWildBonusLeftTime", 1f, 1f);
		}
		
		_temp = _productDetail["production_production_desc_5"]["desc"];
		_temp.text = DocmData.GetLabel(34042);
		_temp = _productDetail["production_production_desc_5"]["value"];
		_temp.text = DocmData.GetEscLabel(21,_detail.HeroLevelBonus.ToString());
		
		_temp = _productDetail["production_production_desc_6"]["desc"];
		_temp.text = DocmData.GetLabel(34016);
		_temp = _productDetail["production_production_desc_6"]["value"];
		_temp.text = DocmData.GetEscLabel(21,_detail.KnightBonus.ToString());
		
		_temp = _productDetail["production_production_desc_7"]["desc"];
		_temp.text = DocmData.GetLabel(34017);
		_temp = _productDetail["production_production_desc_7"]["value"];
		_temp.text = DocmData.GetEscLabel(20,_detail.BaseAdd.ToString());
		
		// Rows 8 through 10 are hidden each time, so only rows 1 to 7 appear.
		for(int idx = 8;idx <= 10;idx++) {
			_productDetail["production_production_desc_"+idx.ToString()].active = false;
		}
	}
	
	/// <summary>
	/// Runs once a second while the item bonus lasts. It recomputes the remaining time from the
	/// game clock instead of counting down a copy.
	/// </summary>
	void UpdateItemBonusLeftTime()
	{	
		// Hiding the production panel ends the timer on its next tick, so the timer never writes
		// into another panel's state.
		if(!m_container["castle_production_detail"].active){
			CancelInvoke("UpdateItemBonusLeftTime");
			return;
		}
		
		UITransform _productDetail = m_container["castle_production_detail"]["castle_production_desc_list"];
		
		if(_detail.chamberLeftTime - TimerManager.GameTime() > 0) {
			_productDetail["production_production_desc_3"]["time_left"].text = Util.SecToString(_detail.chamberLeftTime - TimerManager.GameTime());
		}
		else{
			_productDetail["production_production_desc_3"]["time_root"].active = false;
			CancelInvoke("UpdateItemBonusLeftTime");
		}
	}
	
	/// <summary>
	/// Unlike the item bonus, this countdown decrements _detail.leftTime in place, one per tick.
	/// </summary>
	void UpdateWildBonusLeftTime()
	{	
		if(!m_container["castle_production_detail"].active){
			CancelInvoke("UpdateWildBonusLeftTime");
			return;
		}
		
		UITransform _productDetail = m_container["castle_production_detail"]["castle_production_desc_list"];
		
		// If the breakdown no longer meets the wild-countdown condition (isAm with resourceType
		// 0), the timer stops without touching the label.
		if(_detail.isAm && _detail.resourceType == 0) {
			if(_detail.leftTime >= 0) {
				// The post-decrement shows the value before lowering it. Starting from 3, the
				// ticks show 3, 2, 1 and 0, leaving -1. The next tick shows 0 and cancels.
				_productDetail["production_production_desc_4"]["time_left"].text =
					Util.SecToString(_detail.leftTime--);
			}
			else{
				_productDetail["production_production_desc_4"]["time_left"].text = Util.SecToString(0);
				CancelInvoke("UpdateWildBonusLeftTime");
			}
		}
		else{
			CancelInvoke("UpdateWildBonusLeftTime");
		}
	}
	void view_back_btn(Hashtable sender) {
		// Going back rebuilds the production totals from the same sender. It relies on
		// "resource_brief" being present there.
		view_production_btn(sender);
	}
	void view_troop_btn(Hashtable sender) {
		_defendViewTab.SetTab(m_container["castle_troop_overview_list"].transform);
		
		_troopDppBtnGroup.ClickOnObject(m_container["troop_btn"].transform);
		
		m_container["my_troop_bg"].active = true;
		
		// The sender must hold "troop_list". An empty list hides the item list and shows the
		// no-troop tip instead.
		List<TroopBrief> _troopList = (List<TroopBrief>)sender["troop_list"];
		
		if(_troopList.Count > 0) {
			m_container["castle_troop_overview_list"]["no_troop_tip"].active = false;
			m_container["castle_troop_overview_item_list"].active = true;
			List<Transform> _containers = new List<Transform>();
			
			// GopInstantiate fills _containers with the rows to use. The loop then indexes
			// _troopList by the same position, so both lists are expected to have the same length.
			_allTroopList.GopInstantiate(_troopList.Count,ref _containers);
			
			for(int _idx = 0;_idx < _containers.Count;_idx++){
				TransContainer _temp = new TransContainer(_containers[_idx]);
				
				_temp["icon"].icon = _troopList[_idx].icon;
				_temp["name"].text = _troopList[_idx].troopName;
				_temp["num"].text = _troopList[_idx].num.ToString();
			}
		}
		else {
			m_container["castle_troop_overview_list"]["no_troop_tip"].active = true;
			m_container["castle_troop_overview_item_list"].active = false;
		}

	}

	void view_items_close_button(Hashtable sender) {
		if(_playTween != null)
		{
			_playTween.Play(false);
		}
	}
	void view_position_btn(Hashtable sender) {
		// The sender must hold "hp_list". An optional "re_pos" set to false passes false to
		// SetLayerMaxIdx as its second argument, which is true when the key is absent.
		_castleDetailsBtnGroup.ClickOnObject(m_container["position_btn"].transform);
		
		_castleViewTab.SetTab(m_container["castle_conquest_detail"].transform);
		
		bool _shouldReposition = true;
		
		if(sender.ContainsKey("re_pos")) {
			_shouldReposition = (bool)sender["re_pos"];
		}
		
		// The list is stored before SetLayerMaxIdx, because SetHeroPosInfo reads from it by index
		// to fill the rows.
		_heroPositionItemDetails = (List<HeroPosition>)sender["hp_list"];
		
		_conquestListScrollView.SetLayerMaxIdx(_heroPositionItemDetails.Count,_shouldReposition);
	}
	void view_overview_btn(Hashtable sender) {
		// The overview and defend buttons share case 1, which always resets the inner tabs to the
		// city description.
		HanleOverView(1,sender);
	}
	void view_detail_btn(Hashtable sender) {
		HanleOverView(0,sender);
	}
	/// <summary>
	/// Selects one of three panels by status. A value other than 0, 1 or 2 changes nothing.
	/// </summary>
	void HanleOverView(int _status,Hashtable sender) {
		switch (_status) {
		case 0:
			_castleDetailsBtnGroup.ClickOnObject(m_container["detail_btn"].transform);
			_castleViewTab.SetTab(m_container["building_detail_content"].transform);
			
			// This local BuildingDetail hides the ResourceBonusDetail field of the same name, but
			// only inside case 0. The timers keep reading the field.
			BuildingDetail _detail = (BuildingDetail)sender["building_detail"];
			SetBuildingDetail(_detail);
			break;
		case 1:
			_castleDetailsBtnGroup.ClickOnObject(m_container["overview_btn"].transform);
			_troopDppBtnGroup.ClickOnObject(m_container["defend_btn"].transform);
			
			_castleViewTab.SetTab(m_container["castle_overview_detail"].transform);
			
			_defendViewTab.SetTab(m_container["castle_city_detail"].transform);
			
			// The main base and other bases use different label sets for the same six widgets.
			// Only the main base version sets the side-by-side layout of the troop label and
			// value.
			if(CityModel.IsMainBase())
			{
				m_container["castle_city_detail"]["introduction_label"].text = DocmData.GetLabel(34022);
				m_container["castle_city_detail"]["attack_label"].text = DocmData.GetLabel(34023);
				
				m_container["castle_city_detail"]["defend_troop_label"].text = DocmData.GetLabel(34024);
				m_container["castle_city_detail"]["defend_troop_value"].text = sender["troop_num"].ToString();
				
				UiUtil.SetWidgetLeftRight(m_container["castle_city_detail"]["defend_troop_label"].transform,m_container["castle_city_detail"]["defend_troop_value"].transform,20,true);
				
				m_container["castle_city_detail"]["defend_force_label"].text = DocmData.GetLabel(34025);
				m_container["castle_city_detail"]["raid_label"].text = DocmData.GetLabel(34026);
				m_container["castle_city_detail"]["raid_induction"].text = DocmData.GetLabel(34027);
			}
			else
			{
				m_container["castle_city_detail"]["introduction_label"].text = DocmData.GetLabel(35018);
				m_container["castle_city_detail"]["attack_label"].text = DocmData.GetLabel(35019);
				
				m_container["castle_city_detail"]["defend_troop_label"].text = DocmData.GetLabel(35020);
				m_container["castle_city_detail"]["defend_troop_value"].text = sender["troop_num"].ToString();
				
				m_container["castle_city_detail"]["defend_force_label"].text = DocmData.GetLabel(35021);
				m_container["castle_city_detail"]["raid_label"].text = DocmData.GetLabel(35022);
				m_container["castle_city_detail"]["raid_induction"].text = DocmData.GetLabel(35023);
			}
			break;
		case 2:
			// Status 2 reuses the production detail handler, so the sender must hold
			// "resource_detail".
			view__d_castle_production_detail(sender);
			break;
		}
	}

	/// <summary>
	/// Fills one position row from _heroPositionItemDetails[idx]. idx must be less than the count
	/// given to SetLayerMaxIdx.
	/// </summary>
	void SetHeroPosInfo(Transform trans,int idx) {
		HeroPosition _hp = _heroPositionItemDetails[idx];
		
		// The position id, passed through Util.AddParam, is put in front of the row's existing
		// object name.
		trans.name = Util.AddParam(_hp.posId) + trans.name;
		
		m_container[trans]["item_position"].text = _hp.posName;
		m_container[trans]["item_info"].text = _hp.sNote;
		m_container[trans]["item_img"].icon = _hp.sIconName;
		m_container[trans]["item_position_img"].icon = _hp.sMinIconName;
		// a reused row shows again what the other case hid
		foreach (string part in new string[] { "item_assign_button", "item_desc", "item_unassign_button", "item_desc_3", "item_desc_4", "item_name", "item_salary_cost" })
		{
			m_container[trans][part].active = true;
		}
		
		// A filled position hides the assign button and the empty-slot text, then shows the salary
		// through label 34035 and the hero's name. An empty position shows the base salary through
		// label 34036 and hides the unassign button and the hero fields.
		if(_hp.hasHero) {
			m_container[trans]["item_assign_button"].active = false;
			m_container[trans]["item_desc"].active = false;
			m_container[trans]["item_salary_cost"].text = DocmData.GetEscLabel(34035,_hp.nSalary.ToString());
			UiUtil.SetWidgetLeftRight(m_container[trans]["item_desc_4"].transform,m_container[trans]["item_salary_cost"].transform,3,true);
			m_container[trans]["item_name"].text = _hp.sHeroName;
		}
		else {
			m_container[trans]["item_desc"].text = DocmData.GetEscLabel(34036,HeroModel.GetHeroSalaryBase().ToString());
			m_container[trans]["item_unassign_button"].active = false;
			
			m_container[trans]["item_desc_3"].active = false;
			m_container[trans]["item_desc_4"].active = false;
			m_container[trans]["item_name"].active = false;
			m_container[trans]["item_salary_cost"].active = false;

		}
	}
}
