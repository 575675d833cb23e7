/*
 * Drives the altar building window, a set of tabbed panels: building detail, a dead-troop list and
 * its detail page, a dead-hero list and its detail page, and a list of heroes being revived. Each
 * view_* handler takes a Hashtable of data, stores any list it needs in a field, switches the
 * TabGroup to one panel and fills its labels. The dynamic list callbacks read those stored fields
 * by index, so each field must be set before its list is laid out. Once-a-second Invoke timers
 * count down the remaining times; each cancels itself when its panel is hidden and broadcasts an
 * action message when a countdown reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AltarView : BuildingDetailBaseView 
{
    /// <summary>
    /// Every UI lookup goes through this container, and it can only resolve the names given to
    /// Prepare in view_init.
    /// </summary>
    TransContainer m_refTrans { get { return uit; } }
    UIPlayTween m_tween;
	List<DeadHeroDetail> m_deadHeroList;
	List<RevivingHeroDetail> m_revHeroList;
	/// <summary>
	/// Row of the one reviving hero whose progress bar is live; RefreshRevivingTimeLeft writes only
	/// to this row.
	/// </summary>
	Transform m_tagRevHeroList;
	/// <summary>
	/// Data for that same row; its endTime and revTotalTime drive the per-second progress update.
	/// </summary>
	RevivingHeroDetail m_tagRevHero;

	InstantianObjList m_deadTroopListOrg 		= new InstantianObjList();
	InstantianObjList m_deadTroopListDetail 	= new InstantianObjList();
	InstantianObjList m_deadHeroItemList 		= new InstantianObjList();
	InstantianObjList m_revingHeroList 			= new InstantianObjList();

	InstantianObjList m_requirePanel 			= new InstantianObjList();

	List<TroopDiedBrief> m_troopDiedBriefList 	= new List<TroopDiedBrief>();
	List<TroopBrief> m_troopBriefList 			= new List<TroopBrief>();

	/// <summary>
	/// Kept parallel to m_deadtroopBriefItemTimeList: index i of both refers to the same dead-troop
	/// row, and RefreshBasicTimeLeft depends on that pairing.
	/// </summary>
	List<Transform> m_deadtroopBriefItemList 	= new List<Transform>();
	List<long> m_deadtroopBriefItemTimeList 	= new List<long>();


	 
	 /// <summary>
	 /// Target time of the dead-troop detail page countdown, set in SetDeadTroopDetail and read
	 /// once a second by RefreshDetailTimeLeft.
	 /// </summary>
	 long m_deadtroopDetailTime					= 0;


	TabGroup m_tabGroup = new TabGroup();
	ButtonGroup m_buttonGroup = new ButtonGroup();

    public override void view_init(Hashtable a_hasParam)
    {
        base.view_init(a_hasParam);
        // Must run before any m_refTrans[...] lookup below, since the lookups resolve against
        // these registered names.
        m_refTrans.Prepare(new string[] {
            "create_building_title",
            "tabbar_menu",
            "dead_troop_basic",
            "dead_troop_detail",
            "dead_hero_basic",
            "dead_hero_detail",
            "restoring_root",

            "building_detail_content",
            "dead_troop_panel",
            "dead_troop_list",
            "dead_troop_detail_panel",
            "dead_troop_detail_list",
            "dead_hero_panel",
            "dead_hero_list",

            "restore_panel",
            "restore_list",
        });

        m_tween = m_trans.GetComponent<UIPlayTween>();

        // Each scroll list gets its own item prefab and fixed row height in pixels, which the list
        // uses to position its rows.
        float itemHeight = 130;
        string subpath = "altar_dead_troop_list_item";
        GameObject prefab = (GameObject)ResourceManager.Load(prefabPath + subpath);
		m_deadTroopListOrg.Init(m_refTrans["dead_troop_panel"].transform, m_refTrans["dead_troop_list"].transform, prefab, itemHeight, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        itemHeight = 124;
        subpath = "altar_dead_troop_detail_list_item";
        prefab = (GameObject)ResourceManager.Load(prefabPath + subpath);
		m_deadTroopListDetail.Init(m_refTrans["dead_troop_detail_panel"].transform, m_refTrans["dead_troop_detail_list"].transform, prefab, itemHeight, 0, 1, InstantianObjList.ScrollDirection.Vertical);
		// The detail list creates rows on demand and calls SetDeadTroopDetailListInfo with a row
		// index, which reads m_troopBriefList.
		m_deadTroopListDetail.SetDynamic(SetDeadTroopDetailListInfo);

        itemHeight = 134;
        subpath = "altar_dead_hero_list_item";
        prefab = (GameObject)ResourceManager.Load(prefabPath + subpath);
		m_deadHeroItemList.Init(m_refTrans["dead_hero_panel"].transform, m_refTrans["dead_hero_list"].transform, prefab, itemHeight, 0, 1, InstantianObjList.ScrollDirection.Vertical);
		m_deadHeroItemList.SetDynamic(SetDeadHeroListInfo);

        // The restore list is laid out with the 134 row height still held from the dead-hero list.
        subpath = "altar_restore_hero_list_item";
        prefab = (GameObject)ResourceManager.Load(prefabPath + subpath);
		m_revingHeroList.Init(m_refTrans["restore_panel"].transform, m_refTrans["restore_list"].transform, prefab, itemHeight, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        itemHeight = 40;
        subpath = "requirement_list_item";
        prefab = (GameObject)ResourceManager.Load(prefabPath + subpath);
		m_requirePanel.Init(m_refTrans["require_panel"].transform, m_refTrans["require_item_list"].transform, prefab, itemHeight, 0, 1, InstantianObjList.ScrollDirection.Vertical);


		// Registers the panels that SetTab switches among; view handlers select one of these by
		// transform.
		m_tabGroup.AddTab(m_refTrans["building_detail_content"].transform);
		m_tabGroup.AddTab(m_refTrans["dead_troop_basic"].transform);
		m_tabGroup.AddTab(m_refTrans["dead_troop_detail"].transform);
		m_tabGroup.AddTab(m_refTrans["dead_hero_basic"].transform);
		m_tabGroup.AddTab(m_refTrans["dead_hero_detail"].transform);
		m_tabGroup.AddTab(m_refTrans["restoring_root"].transform);


		// The four tab bar buttons form one group, so ClickOnObject highlights the pressed button
		// within the group.
		m_buttonGroup.InitGroup();
		m_buttonGroup.AddButtonInGroup(m_refTrans["tabbar_menu"]["tab_detail_btn"].transform);
		m_buttonGroup.AddButtonInGroup(m_refTrans["tabbar_menu"]["tab_dead_troop_btn"].transform);
		m_buttonGroup.AddButtonInGroup(m_refTrans["tabbar_menu"]["tab_dead_hero_btn"].transform);
		m_buttonGroup.AddButtonInGroup(m_refTrans["tabbar_menu"]["tab_restoring_btn"].transform);


    }


    public override IEnumerator view_open(Hashtable result)
    {
        m_refTrans[m_trans].active = true;
        if (m_tween != null)
        {
            m_tween.Play(true);
        }

        InitBuildingTitle(result);

		
		// Selects which page opens first: 0 opens the building detail tab, 1 opens the dead-hero
		// detail page for hero_id, and any other value broadcasts nothing.
		int stat = (int)result["status"];


		if(stat == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_detail_btn"), null);
		}
		else if(stat == 1)
		{
			int heroId = (int)result["hero_id"];
			Hashtable para = new Hashtable();
			para.Add("hero_id", heroId);
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action__d_altar_dead_hero_list_item"), para);
		}

		// Runs after the tab broadcast, whatever page was chosen.
		m_buttonGroup.ResetButton();

        yield break;
    }


    public override IEnumerator view_close(Hashtable param)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }

        // Clears the stored parameters as the close animation starts.
        ClearParam();

        yield break;
    }

    void view_close_btn(Hashtable result)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
    }

    void view_tab_detail_btn(Hashtable result)
    {
		Transform touchedButton = m_refTrans["tabbar_menu"]["tab_detail_btn"].transform;
		m_buttonGroup.ClickOnObject(touchedButton);

        m_tabGroup.SetTab(m_refTrans["building_detail_content"].transform);


        // Passes false as the second argument of SetBuildingDetail.
        SetBuildingDetail((BuildingDetail)result["building_detail"], false);
    }

    void view_tab_dead_hero_btn(Hashtable result)
    {
		m_refTrans["tabbar_menu"].active = true;
		Transform touchedButton = m_refTrans["tabbar_menu"]["tab_dead_hero_btn"].transform;
		m_buttonGroup.ClickOnObject(touchedButton);
        m_tabGroup.SetTab(m_refTrans["dead_hero_basic"].transform);
		// The empty-list hint is hidden first and shown again only when the list turns out empty.
		m_refTrans["dead_hero_basic"]["empty_hero_list_desc"].active = false;

		// Has to be stored before SetLayerMaxIdx, because the row callback SetDeadHeroListInfo
		// indexes this field.
		m_deadHeroList = (List<DeadHeroDetail>)result["list"];

		if(m_deadHeroList.Count == 0)
		{
			m_refTrans["dead_hero_basic"]["empty_hero_list_desc"].active = true;
            m_refTrans["dead_hero_basic"]["dead_hero_panel"].active = false;
        }
		else
		{
			m_refTrans["dead_hero_basic"]["dead_hero_panel"].active = true;
			bool re_pos = true;
			// re_pos defaults to true; the back button handlers send false in their broadcasts.
			if(result.ContainsKey("re_pos") )
			{
				re_pos = (bool)result["re_pos"];
			}
		
			// Sets the row count to the number of dead heroes; rows are then filled through
			// SetDeadHeroListInfo.
			m_deadHeroItemList.SetLayerMaxIdx(m_deadHeroList.Count, re_pos);
		}


    }

    void view_tab_restoring_btn(Hashtable result)
    {
		m_refTrans["tabbar_menu"].active = true;
		Transform touchedButton = m_refTrans["tabbar_menu"]["tab_restoring_btn"].transform;
		m_buttonGroup.ClickOnObject(touchedButton);


        m_tabGroup.SetTab(m_refTrans["restoring_root"].transform);
		m_refTrans["restoring_root"]["empty_training_list_desc"].active = false;


		m_revHeroList = (List<RevivingHeroDetail>)result["list"];

		if(m_revHeroList.Count == 0)
		{
			m_refTrans["restoring_root"]["empty_training_list_desc"].active = true;
			m_refTrans["restoring_root"]["restore_panel"].active = false;
        }
		else
		{
			m_refTrans["restoring_root"]["restore_panel"].active = true;
			bool re_pos = true;
			if(result.ContainsKey("re_pos") )
			{
				re_pos = (bool)result["re_pos"];
			}

			List<Transform> changeList = new List<Transform>();
			// Fills changeList with the row transforms; the loop below reads one row for each
			// reviving hero, so it relies on at least that many being returned.
			m_revingHeroList.GopInstantiate(m_revHeroList.Count, ref changeList, re_pos);

			for(int i=0; i<m_revHeroList.Count; i++)
			{
				// A row with bStopAvailable becomes the live-countdown row and starts
				// RefreshRevivingTimeLeft.
				SetRevHeroListInfo(changeList[i], m_revHeroList[i]);
			}

		}




    }

    void view_tab_dead_troop_btn(Hashtable result)
    {
		m_refTrans["tabbar_menu"].active = true;
		Transform touchedButton = m_refTrans["tabbar_menu"]["tab_dead_troop_btn"].transform;
		m_buttonGroup.ClickOnObject(touchedButton);


        m_tabGroup.SetTab(m_refTrans["dead_troop_basic"].transform);

		m_troopDiedBriefList = (List<TroopDiedBrief>)result["list"];


		// Both parallel lists are emptied before the branch, so an empty result leaves
		// RefreshBasicTimeLeft nothing to update.
		m_deadtroopBriefItemList.Clear();
		m_deadtroopBriefItemTimeList.Clear();

		if(m_troopDiedBriefList.Count == 0)
		{
			m_refTrans["dead_troop_basic"]["empty_troop_list_desc"].active = true;
            m_refTrans["dead_troop_panel"].active = false;
        }
		else
		{
			m_refTrans["dead_troop_basic"]["empty_troop_list_desc"].active = false;
            m_refTrans["dead_troop_panel"].active = true;

			bool re_pos = true;
			if(result.ContainsKey("re_pos") )
			{
				re_pos = (bool)result["re_pos"];
			}


			m_deadtroopBriefItemList.Clear();
			m_deadtroopBriefItemTimeList.Clear();

			// GopInstantiate writes the row transforms into m_deadtroopBriefItemList; the loop
			// then records each row's deadTime at the same index.
			m_deadTroopListOrg.GopInstantiate(m_troopDiedBriefList.Count, ref m_deadtroopBriefItemList, re_pos);
			for(int i=0; i<m_troopDiedBriefList.Count; i++)
			{
				SetDeadTroopBriefListInfo(m_deadtroopBriefItemList[i], m_troopDiedBriefList[i]);

				m_deadtroopBriefItemTimeList.Add(m_troopDiedBriefList[i].deadTime);
			}


			// Cancelling first keeps a second repeating timer from stacking up when this tab is
			// reopened.
			CancelInvoke("RefreshBasicTimeLeft");
			InvokeRepeating("RefreshBasicTimeLeft", 1.0f, 1.0f);
        }
    }

    void view_troop_back_btn(Hashtable result)
    {
		Hashtable para = new Hashtable();
		// Sent as false so the list handler leaves re_pos false instead of its default of true.
		para.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_dead_troop_btn"), para);
    }

    void view_hero_back_btn(Hashtable result)
    {
		Hashtable para = new Hashtable();
		para.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_dead_hero_btn"), para);
    }


    /// <summary>
    /// Opens the detail page of one dead-troop entry and hides the tab bar while it is shown.
    /// </summary>
    void view__d_altar_dead_troop_list_item(Hashtable param)
    {
		m_tabGroup.SetTab(m_refTrans["dead_troop_detail"].transform);
		m_refTrans["tabbar_menu"].active = false;

        // Logs and stops without filling the page if no detail came with the message; the tab has
        // already been switched.
        if (param["a_detail"] == null)
        {
            Debuger.LogError("ResearchDetail is null");
            return;
        }         


		TroopDiedDetail d = (TroopDiedDetail)param["a_detail"];

		SetDeadTroopDetail(d);

		// Stored before SetLayerMaxIdx, which calls SetDeadTroopDetailListInfo and indexes this
		// list.
		m_troopBriefList = d.troopList;
		m_deadTroopListDetail.SetLayerMaxIdx(m_troopBriefList.Count);
		
    }

    void view__d_altar_dead_hero_list_item(Hashtable result)
    {
        m_tabGroup.SetTab(m_refTrans["dead_hero_detail"].transform);

		// hide_back is optional; when it is absent the back button keeps whatever state it last
		// had.
		if(result.ContainsKey("hide_back"))
		{
			m_refTrans["hero_back_btn"].active = !((bool)result["hide_back"]);
		}
		

		m_refTrans["tabbar_menu"].active = false;

        if (result["d_detail"] == null)
        {
            Debuger.LogError("ResearchDetail is null");
            return;
        }         


		DeadHeroDetail d = (DeadHeroDetail)result["d_detail"];

		SetDeadHeroDetail(d);
		
    }




	void SetDeadTroopBriefListInfo(Transform item, TroopDiedBrief d)
	{
		// Puts the entry id, formatted by Util.AddParam, in front of the row name.
		item.name = Util.AddParam(d.id) +  item.name;

		m_refTrans[item]["force"].text = DocmData.GetEscLabel(42001, d.totalForce.ToString());
		m_refTrans[item]["death_time"].text = DocmData.GetEscLabel(42002, Util.GetTimeString(d.deadTime));
		m_refTrans[item]["item_location"].text = "(" + d.pos.x +  ","  + d.pos.y + ")";
		m_refTrans[item]["type"].text = d.resurgenceType;
		m_refTrans[item]["gems_label"].text = d.rebuildCost.ToString();
		// cidx is shown one-based, so cidx 0 reads as 1.
		m_refTrans[item]["number"].text = (d.cidx + 1).ToString();
		// Remaining seconds are deadTime minus the game time; for example deadTime 1000 at game
		// time 940 shows 60 seconds.
		m_refTrans[item]["time_left"].text = Util.SecToHMS((int)(d.deadTime - TimerManager.GameTime()));
		m_refTrans[item]["icon"].icon = d.iconName;
	}
	/// <summary>
	/// Dynamic-list callback for dead-hero rows; idx indexes m_deadHeroList, which
	/// view_tab_dead_hero_btn set.
	/// </summary>
	void SetDeadHeroListInfo(Transform a, int idx)
	{
        DeadHeroDetail d = m_deadHeroList[idx];
		a.name = Util.AddParam(d.nId) +  a.name;

		m_refTrans[a]["icon"].icon = d.sIconName;

		m_refTrans[a]["name"].text = d.sHeroName;
		m_refTrans[a]["death_time"].text = DocmData.GetEscLabel(42002, Util.GetTimeString(d.end_time));
		m_refTrans[a]["lv"].text = DocmData.GetEscLabel(1, d.level.ToString());
		// The disabled overlay shows when the hero's resources are not enough.
		m_refTrans[a]["disable"].active = ! d.isResEnough;
	}

	void SetRevHeroListInfo(Transform a, RevivingHeroDetail d)
	{
		a.name = Util.AddParam(d.heroId) +  a.name;


		m_refTrans[a]["item_img"].icon = d.sIconName;
		m_refTrans[a]["item_name"].text = d.name;
		m_refTrans[a]["item_num"].text = DocmData.GetEscLabel(1, d.heroLevel.ToString());



		// If more than one hero has bStopAvailable set, the last such row filled becomes the live
		// row.
		if(d.bStopAvailable)
		{
			m_tagRevHeroList = a;

			m_refTrans[a]["wait_desc"].active = false;
			m_refTrans[a]["total_training_time_obj"].active = false;
			m_refTrans[a]["training_progress_bar"].active = true;
			m_refTrans[a]["speed_up_button"].active = true;

			m_tagRevHero = d;
			long count = d.endTime - TimerManager.GameTime();
                   

			m_refTrans[a]["progress_time"].text = Util.SecToString((int)count);
			// A total time of zero or less shows a full bar and avoids dividing by zero.
			if(m_tagRevHero.revTotalTime <= 0)
			{
				m_refTrans[a]["training_progress_bar"].sliderValue = 1;
			}
			else
			{		
				// Progress is the elapsed share of the total time: with revTotalTime 600 and 150
				// seconds left, (600 - 150) / 600 = 0.75.
				m_refTrans[a]["training_progress_bar"].sliderValue = (float)(m_tagRevHero.revTotalTime - count) / m_tagRevHero.revTotalTime;
			}

			CancelInvoke("RefreshRevivingTimeLeft");
			InvokeRepeating("RefreshRevivingTimeLeft", 1.0f, 1.0f);

		}
		else
		{
			m_refTrans[a]["wait_desc"].active = true;
			m_refTrans[a]["total_training_time_obj"].active = true;
			m_refTrans[a]["total_training_time"].text = Util.SecToString((int)d.revTotalTime);
			m_refTrans[a]["training_progress_bar"].active = false;
			m_refTrans[a]["speed_up_button"].active = false;
		}






	}

	void SetDeadTroopDetailListInfo(Transform a, int idx)
	{
		// Rows here are tagged with the list index rather than an entry id.
		a.name = Util.AddParam(idx) +  a.name;

        TroopBrief t = m_troopBriefList[idx]; 
        

		m_refTrans[a]["icon"].icon = t.icon;
		m_refTrans[a]["name"].text = t.troopName.ToString();
		m_refTrans[a]["num"].text = t.num.ToString();
    }



	void SetDeadTroopDetail(TroopDiedDetail d)
	{
		m_refTrans["dead_troop_detail"]["death_time_label"].text = DocmData.GetEscLabel(42002, Util.GetTimeString(d.diedTime));
		m_refTrans["dead_troop_detail"]["death_pos"].text = "(" + d.pos.x +  ","  + d.pos.y + ")";
		m_refTrans["dead_troop_detail"]["death_type"].text = d.typeDesc.ToString();
		m_refTrans["dead_troop_detail"]["force"].text = d.totalForce.ToString();
		m_refTrans["dead_troop_detail"]["troops"].text = d.troopNumber.ToString();
		m_refTrans["dead_troop_detail"]["gem_num"].text = d.recuitCostGems.ToString();
		m_refTrans["dead_troop_detail"]["time_left"].text = Util.SecToHMS((int)(d.diedTime - TimerManager.GameTime()));


		// Saved so RefreshDetailTimeLeft can recompute the remaining time each second.
		m_deadtroopDetailTime = d.diedTime;

		CancelInvoke("RefreshDetailTimeLeft");
		InvokeRepeating("RefreshDetailTimeLeft", 1.0f, 1.0f);
			

	}

	void SetDeadHeroDetail(DeadHeroDetail d)
	{
		m_refTrans["dead_hero_detail"]["train_troop_building_img"].icon = d.sIconName;
		m_refTrans["dead_hero_detail"]["train_troop_own_desc"].text = DocmData.GetEscLabel(1, d.level.ToString());
		m_refTrans["dead_hero_detail"]["train_troop_building_desc"].text = d.sHeroName;
		m_refTrans["dead_hero_detail"]["hero_kill_time"].text = Util.GetTimeString(d.end_time);
		m_refTrans["dead_hero_detail"]["train_troop_span_time_desc"].text = Util.SecToString((int)d.totalCountDown);



		// With enough resources the revive button and its duration are shown; otherwise only the
		// not-met notice is.
		if(d.isResEnough)
		{
			m_refTrans["dead_hero_detail"]["train_detail_not_meet"].active = false;
			m_refTrans["dead_hero_detail"]["hero_revive_button"].active = true;
			m_refTrans["dead_hero_detail"]["train_detail_span_time"].active = true;
		}
		else
		{
			m_refTrans["dead_hero_detail"]["train_detail_not_meet"].active = true;
			m_refTrans["dead_hero_detail"]["hero_revive_button"].active = false;
			m_refTrans["dead_hero_detail"]["train_detail_span_time"].active = false;
		}




		List<Requirement> reqList = d.requireList;
		List<Transform> selected = new List<Transform>();
		// Makes one row per requirement and passes them to DataUtil to fill in.
		m_requirePanel.GopInstantiate(reqList.Count, ref selected, true); 
		DataUtil.SetRequireListValues(selected, reqList);

	}


    void InitBuildingTitle(Hashtable data)
    {
        int lv = (int)data["building_level"];
        string name = (string)data["building_name"];
        // Levels above 0 are formatted through label 0 with name and level joined by '&', e.g.
        // "Altar" at level 3 gives "Altar&3"; otherwise the bare name is used.
        if (lv > 0)
        {
            m_refTrans["create_building_title"].text = DocmData.GetEscLabel(0, name + "&" + lv);
        }
        else
        {
            m_refTrans["create_building_title"].text = name;
        }
    }

	void RefreshRevivingTimeLeft()
	{
		// Stops when there is no reviving hero, the window is hidden, or the restore panel is off.
		if(m_revHeroList.Count == 0 || !m_refTrans[m_trans].active || !m_refTrans["restore_panel"].active)
		{
			CancelInvoke("RefreshRevivingTimeLeft");
			return;
		}
       
        long count = m_tagRevHero.endTime - TimerManager.GameTime();
        m_refTrans[m_tagRevHeroList]["progress_time"].text = Util.SecToString(count);
        

        if (m_tagRevHero.revTotalTime <= 0)
        {
            m_refTrans[m_tagRevHeroList]["training_progress_bar"].sliderValue = 1;
        }
        else
        { 
            m_refTrans[m_tagRevHeroList]["training_progress_bar"].sliderValue = (float)(m_tagRevHero.revTotalTime - count) / m_tagRevHero.revTotalTime;
        }
        

		// When the countdown ends, the timer stops and the restoring tab is requested again with
		// an empty table, so no re_pos is sent.
		if(count <= 0)
		{
			CancelInvoke("RefreshRevivingTimeLeft");
			

			Hashtable call_param = new Hashtable();
			string msg = MsgHelper.Action(m_cur_plugin, "action_tab_restoring_btn");
			MsgManager.Broadcast(msg, call_param);
		}
	}

	void RefreshBasicTimeLeft()
	{
		// Stops once the dead-troop panel or the window is hidden.
		if(!m_refTrans["dead_troop_panel"].active || !m_refTrans[m_trans].active || !m_refTrans["dead_troop_panel"].active)
		{
			CancelInvoke("RefreshBasicTimeLeft");
			return;
		}


		for(int i=0; i<m_deadtroopBriefItemList.Count; i++)
		{
			// Each row counts down to its own deadTime, taken from the parallel time list.
			long count = m_deadtroopBriefItemTimeList[i] - TimerManager.GameTime();
           

			m_refTrans[m_deadtroopBriefItemList[i]]["time_left"].text = Util.SecToHMS((int)count);

			// The first row to reach zero stops the timer and asks for the dead-troop tab again;
			// rows after it are not updated this tick.
			if(count <= 0)
			{
                CancelInvoke("RefreshBasicTimeLeft");
				

				Hashtable call_param = new Hashtable();
				string msg = MsgHelper.Action(m_cur_plugin, "action_tab_dead_troop_btn");
				MsgManager.Broadcast(msg, call_param);

				return;
			}
		}
	}

	void RefreshDetailTimeLeft()
	{
		// Stops once the detail page or the window is hidden.
		if(!m_refTrans["dead_troop_detail"].active || !m_refTrans[m_trans].active)
		{
			CancelInvoke("RefreshDetailTimeLeft");
			return;
		}

        long count = m_deadtroopDetailTime - TimerManager.GameTime();
        
		m_refTrans["dead_troop_detail"]["time_left"].text = Util.SecToHMS((int)count);

        // At zero the page asks to go back, which reloads the dead-troop list.
        if (count <= 0)
        {
            CancelInvoke("RefreshDetailTimeLeft");

            Hashtable call_param = new Hashtable();
			string msg = MsgHelper.Action(m_cur_plugin, "action_troop_back_btn");
			MsgManager.Broadcast(msg, call_param);
        }
	}


}
