/*
 * Drives the research building panel, which has three pages: building detail, a research list
 * split by four type buttons, and the detail page of one research item. view_init looks up the
 * named nodes and builds the lists, tab groups and button groups. view_open then shows either the
 * detail tab or the research tab. To do so it broadcasts Research actions whose names match the
 * view_ handlers here, or calls a handler directly. A type button stores the given brief list and
 * sizes the dynamic list, whose rows SetItemInfo fills by index. Picking an item opens
 * SetResearchDetail; for an item in progress, that method starts a one-second countdown in
 * RefreshTimeLeft, which reads m_nextLevTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//研究中心
public class ResearchView : BuildingDetailBaseView
{
    /// <summary>
    /// Every m_comp lookup resolves through uit, so the top-level names used here must be among
    /// those passed to Prepare in view_init.
    /// </summary>
    TransContainer m_comp { get { return uit; } }
    private UIPlayTween m_playTween;
    /// <summary>
    /// Finish time of the item being researched, compared against TimerManager.GameTime().
    /// SetResearchDetail sets it, each RefreshTimeLeft tick reads it, and it is zeroed when the
    /// countdown runs out.
    /// </summary>
    private long m_nextLevTime;

    /// <summary>
    /// Research rows are not filled up front; SetItemInfo fills each one on demand by index.
    /// </summary>
    public InstantianObjList m_list_item_list = new InstantianObjList();

    /// <summary>
    /// One requirement row per entry in the shown item's require list, rebuilt on every
    /// SetResearchDetail call that gets past the max-level check.
    /// </summary>
    InstantianObjList m_req_list = new InstantianObjList();
    /// <summary>
    /// Row data for m_list_item_list: the index given to SetItemInfo indexes this list, so
    /// SetResearchList replaces it before resizing the list.
    /// </summary>
    private List<ResearchBrief> m_scb_info_list = new List<ResearchBrief>();

    /// <summary>
    /// Holds the building detail, research list and item detail pages; SetTab shows one of them.
    /// </summary>
    TabGroup m_tabGroup = new TabGroup();

    /// <summary>
    /// Group 1 holds the detail/research tab buttons; group 2 (below) holds the four research type
    /// buttons.
    /// </summary>
    ButtonGroup m_typeGroup1 = new ButtonGroup();
    ButtonGroup m_typeGroup2 = new ButtonGroup();

    public ResearchView() { }

    public override void view_init(Hashtable data)
    {
        base.view_init(data);

        // Registers the named nodes that later lookups such as m_comp["back_btn"] depend on;
        // deeper parts like top_lev_info are reached through detail_info.
        m_comp.Prepare(new string[]
		{
			"detail_info",
			"back_btn",
			"research_item_list",

			"research_list",
			"tab_detail_btn",
			"tab_research_btn",
			"detail_btn",
		    "require_not_met",
            "research_detail",
            "research_info",
            "building_detail_content",
            "create_building_title",
            "research_detail_next_level_desc",
            "require_item_list",
            "require_panel",
            "normal_frame",
            "tabbar_menu",
                "tab_0_btn",
                "tab_1_btn",
                "tab_2_btn",
                "tab_3_btn",
		});

        // 144 is passed in the same argument slot for research rows that 40 is passed in below for
        // requirement rows.
        float item_left_gap = 144;
        string gamePath = "research_list_item";

        GameObject basic = ResourceManager.Load(prefabPath + gamePath) as GameObject;

        m_list_item_list.Init(m_comp["research_list"].transform, m_comp["research_item_list"].transform, basic, item_left_gap, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        // SetItemInfo is registered as the callback that fills a row from its transform and index.
        m_list_item_list.SetDynamic(SetItemInfo);

        item_left_gap = 40;
        gamePath = "requirement_list_item";
        basic = ResourceManager.Load(prefabPath + gamePath) as GameObject;
        m_req_list.Init(m_comp["require_panel"].transform, m_comp["require_item_list"].transform, basic, item_left_gap, 0f, 1, InstantianObjList.ScrollDirection.Vertical);

        // Tab order: building detail, research list, then item detail.
        m_tabGroup.AddTab(m_comp["building_detail_content"].transform);
        m_tabGroup.AddTab(m_comp["research_info"].transform);
        m_tabGroup.AddTab(m_comp["detail_info"].transform);

        m_typeGroup1.InitGroup();
        m_typeGroup1.AddButtonInGroup(m_comp["tab_detail_btn"].transform);
        m_typeGroup1.AddButtonInGroup(m_comp["tab_research_btn"].transform);

        // Both colours passed here are the same enum colour 25.
        m_typeGroup2.InitGroup(UiUtil.GetEnumColor(25), UiUtil.GetEnumColor(25));
        m_typeGroup2.AddButtonInGroup(m_comp["tab_0_btn"].transform);
        m_typeGroup2.AddButtonInGroup(m_comp["tab_1_btn"].transform);
        m_typeGroup2.AddButtonInGroup(m_comp["tab_2_btn"].transform);
        m_typeGroup2.AddButtonInGroup(m_comp["tab_3_btn"].transform);

        // Can be null when the root has no UIPlayTween; view_open and view_close check for that
        // before playing.
        m_playTween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable param)
    {
        // The back button belongs only to the item detail page, so it starts hidden;
        // view__d_research_list_item shows it.
        m_comp[m_trans].active = true;
        m_comp["back_btn"].active = false;
        if (null != m_playTween)
            m_playTween.Play(true);

        m_typeGroup1.ResetButton();
        m_typeGroup2.ResetButton();

        InitBuildingTitle(param);

        // param must hold "status" as a boxed int. The building entrance broadcasts the detail-tab
        // action; any other value goes straight to the research tab, which also needs
        // "last_click_type".
        int entrance = (int)param["status"];

        if (entrance == (int)Enum_Research_Entrance.Building)
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_tab_detail_btn"), null);
        }
        else
        {
            view_tab_research_btn(param);
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        if (null != m_playTween)
            m_playTween.Play(false);

        // Runs after the closing tween starts, so the tween does not wait for it.
        ClearParam();
        yield break;
    }

    void view_tab_detail_btn(Hashtable param)
    {
        m_typeGroup1.ClickOnObject(m_comp["tab_detail_btn"].transform, false);
        m_tabGroup.SetTab(m_comp["building_detail_content"].transform);
        // param must hold "building_detail", which is cast to BuildingDetail.
        SetBuildingDetail((BuildingDetail)param["building_detail"], false);
    }

    void view_tab_research_btn(Hashtable param)
    {
        m_typeGroup1.ClickOnObject(m_comp["tab_research_btn"].transform, false);
        m_comp["tab_0_btn"]["0_button_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESEARCH_TYPE, (int)Enum_Research_Type.Com1);
        m_comp["tab_1_btn"]["1_button_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESEARCH_TYPE, (int)Enum_Research_Type.Skill);
        m_comp["tab_2_btn"]["2_button_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESEARCH_TYPE, (int)Enum_Research_Type.Act);
        m_comp["tab_3_btn"]["3_button_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESEARCH_TYPE, (int)Enum_Research_Type.Mag);
        // Re-presses the type button chosen last. For example, 2 broadcasts "action_tab_2_btn",
        // which matches view_tab_2_btn.
        int last_click_type = (int)param["last_click_type"];
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_tab_" + last_click_type.ToString() + "_btn"), null);
    }

    void view_close_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);
    }

    void view_back_btn(Hashtable param)
    {
        // Leaves the item detail page and rebuilds the title and research tab from the same keys
        // view_open uses: building_level, building_name and last_click_type.
        m_comp["back_btn"].active = false;
        InitBuildingTitle(param);
        view_tab_research_btn(param);

    }

    void view_tab_0_btn(Hashtable param)
    {
        // Each type button only highlights itself; param already holds the list for that type, and
        // SetResearchList shows it as given.
        Transform trans = m_comp["tab_0_btn"].transform;
        m_typeGroup2.ClickOnObject(trans, false);
        SetResearchList(param);
    }
    void view_tab_1_btn(Hashtable param)
    {
        Transform trans = m_comp["tab_1_btn"].transform;
        m_typeGroup2.ClickOnObject(trans, false);
        SetResearchList(param);
    }
    void view_tab_2_btn(Hashtable param)
    {
        Transform trans = m_comp["tab_2_btn"].transform;
        m_typeGroup2.ClickOnObject(trans, false);
        SetResearchList(param);
    }
    void view_tab_3_btn(Hashtable param)
    {
        Transform trans = m_comp["tab_3_btn"].transform;
        m_typeGroup2.ClickOnObject(trans, false);
        SetResearchList(param);
    }

    void view_speed_up_btn(Hashtable param)
    {
        // action_id must be a boxed long. The callback action passed on names the research tab
        // handler, so the speed-up window can return here.
        long action_id = (long)param["action_id"];
        Hashtable ht = new Hashtable();
        ht.Add("action_id", action_id);
        ht.Add("action_callback", MsgHelper.Action("Research", "action_tab_research_btn"));
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), ht);
    }


    void view__d_research_list_item(Hashtable param)
    {
        // The page switch and tab bar hiding happen before the null check, so a missing r_detail
        // still leaves the detail page shown and only logs the error.
        m_tabGroup.SetTab(m_comp["detail_info"].transform);
        m_comp["back_btn"].active = true;
        m_comp["tabbar_menu"].active = false;

        if (null == param["r_detail"])
        {
            Debuger.LogError("ResearchDetail is null");
            return;
        }

        ResearchDetail rd = (ResearchDetail)param["r_detail"];

        SetResearchDetail(rd);
    }

    void InitBuildingTitle(Hashtable param)
    {
        int building_level = (int)param["building_level"];
        string title = (string)param["building_name"];
        // A positive level is joined into the label argument. For example, name "Lab" at level 3
        // passes "Lab&3" to GetEscLabel. Level 0 or below shows the bare name.
        if (building_level > 0)
        {
            m_comp["create_building_title"].text = DocmData.GetEscLabel(Enum_Docm.DOCM_DefaultLabel, title + "&" + building_level);
        }
        else
        {
            m_comp["create_building_title"].text = title;
        }
    }

    // datasource data
    private void SetItemInfo(Transform item, int idx)
    {
        // idx comes from the list's dynamic callback and must be below m_scb_info_list.Count,
        // which SetLayerMaxIdx was given.
        ResearchBrief rb = m_scb_info_list[idx];

        item.name = Util.AddParam(rb.researchId) + item.name;

        m_comp[item]["name"].text = rb.name;
        m_comp[item]["desc"].text = rb.desc;


        // Level 0 hides the level label instead of showing a zero level.
        if (rb.level == 0)
        {
            m_comp[item]["level"].active = false;
        }
        else
        {
            m_comp[item]["level"].active = true;
            m_comp[item]["level"].text = DocmData.GetEscLabel(Enum_Docm.DOCM_TitleLabel, rb.level.ToString());
        }


        m_comp[item]["icon"].icon = rb.iconUrl;
        // The disable overlay is shown exactly when canResearch is false.
        if (rb.canResearch)
        {
            m_comp[item]["disable"].active = false;
        }
        else
        {
            m_comp[item]["disable"].active = true;
        }
    }

    void SetResearchDetail(ResearchDetail rd)
    {
        // The heading uses the same "name&level" argument format as InitBuildingTitle.
        m_comp["normal_frame"]["create_building_title"].text = DocmData.GetEscLabel(Enum_Docm.DOCM_DefaultLabel, rd.name + "&" + rd.level);
        //每个状态只隐藏不用的部分：先把它们都显示回来
        foreach (string part in new string[] { "top_lev_info", "detail_btn", "research_detail", "notice_panel", "notice", "buy_upgrade", "speed_up" })
            m_comp["detail_info"][part].active = true;

        //顶级的情况
        if (rd.level == rd.maxLevel)
        {
            // At max level, only the top-level info is kept. The return skips the requirement rows
            // and the state switch, so none of their labels are written.
            m_comp["detail_info"]["top_lev_info"].active = true;
            m_comp["detail_info"]["detail_btn"].active = false;
            m_comp["detail_info"]["research_detail"].active = false;
            m_comp["detail_info"]["notice_panel"].active = false;
            m_comp["detail_info"]["buy_upgrade"].active = false;
            m_comp["detail_info"]["speed_up"].active = false;

            m_comp["detail_info"]["top_lev_info"]["top_lev_title_desc_label"].text = rd.desc;
            m_comp["detail_info"]["top_lev_info"]["research_icon"].icon = rd.iconUrl;
            return;
        }

        List<Requirement> req_list = rd.require;
        List<Transform> labs_req_list = new List<Transform>();
        // Builds req_list.Count requirement rows into labs_req_list, which SetRequireListValues
        // then fills pairwise with req_list.
        m_req_list.GopInstantiate(req_list.Count, ref labs_req_list, true);
        // The last argument is true only when the current scene is "MainScene".
        if (SceneManager.GetCurScene() != "MainScene")
        {
            DataUtil.SetRequireListValues(labs_req_list, req_list, false);
        }
        else
        {
            DataUtil.SetRequireListValues(labs_req_list, req_list, true);
        }
        m_comp["detail_info"]["research_detail_next_level_desc"].text = DocmData.GetLabel(37006);
        m_comp["detail_info"]["about_research_icon"].icon = rd.iconUrl;
        m_comp["detail_info"]["detail_title_desc_label"].text = rd.desc;
        m_comp["detail_info"]["lev_up_desc_label"].text = rd.nextLevelDesc;

        // The state comes from casting instantCost to Research_Item_State. Each case hides the
        // parts that state does not use; a value with no case leaves every part from the reset
        // visible.
        switch ((Research_Item_State)rd.instantCost)
        {
            //可研究
            case Research_Item_State.Can_Be_Researched:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["notice_panel"].active = false;
                m_comp["detail_info"]["buy_upgrade"].active = false;
                m_comp["detail_info"]["speed_up"].active = false;

                // buildTime is shown as a formatted duration through label 37017.
                m_comp["detail_info"]["normal_time_label"].text = DocmData.GetEscLabel(37017, Util.SecToString(rd.buildTime));
                m_comp["detail_info"]["detail_btn"]["gems_label"].text = rd.gems_to_research.ToString();
                break;

            //正在研究中
            case Research_Item_State.In_Upgrading:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["notice_panel"].active = false;
                m_comp["detail_info"]["buy_upgrade"].active = false;
                m_comp["detail_info"]["detail_btn"].active = false;

                m_nextLevTime = rd.finishTime;
                // The label is written once here so it is correct before the first tick a second
                // later. For example, finishTime 1000 and GameTime 940 show 60.
                long curr_left_time = m_nextLevTime - TimerManager.GameTime();
                m_comp["detail_info"]["speed_up_time_label"].text = DocmData.GetEscLabel(37018, Util.SecToString((int)curr_left_time));
                // Cancelling first keeps a second repeat from stacking when another in-progress
                // item is opened while one is already counting.
                CancelInvoke("RefreshTimeLeft");
                InvokeRepeating("RefreshTimeLeft", 1.0f, 1.0f);
                break;

            case Research_Item_State.Gems_Research_To_Next_lev:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["notice_panel"].active = false;
                m_comp["detail_info"]["speed_up"].active = false;
                m_comp["detail_info"]["detail_btn"].active = false;
                m_comp["detail_info"]["notice"].active = false;
                m_comp["detail_info"]["buy_upgrade_label"].text = DocmData.GetLabel(37012);
                m_comp["detail_info"]["buy_upgrade"]["gems_label"].text = rd.gems_to_research.ToString();
                break;

            case Research_Item_State.Gems_Upgrading:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["notice_panel"].active = false;
                m_comp["detail_info"]["speed_up"].active = false;
                m_comp["detail_info"]["detail_btn"].active = false;
                m_comp["detail_info"]["notice"].active = false;
                m_comp["detail_info"]["buy_upgrade_label"].text = DocmData.GetLabel(37013);
                m_comp["detail_info"]["buy_upgrade"]["gems_label"].text = rd.gems_to_research.ToString();
                break;

            case Research_Item_State.Not_Researchable:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["speed_up"].active = false;
                m_comp["detail_info"]["buy_upgrade"].active = false;
                m_comp["detail_info"]["detail_btn"].active = false;

                break;


            case Research_Item_State.Cancle_Upgrade:
                m_comp["detail_info"]["top_lev_info"].active = false;
                m_comp["detail_info"]["speed_up"].active = false;
                m_comp["detail_info"]["notice_panel"].active = false;
                m_comp["detail_info"]["detail_btn"].active = false;
                m_comp["detail_info"]["buy_upgrade_label"].text = DocmData.GetLabel(37015);
                m_comp["detail_info"]["buy_upgrade"]["gems_label"].text = rd.gems_to_research.ToString();
                break;

        }

    }

    void RefreshTimeLeft()
    {
        // Stops itself once speed_up is hidden, as it is in every state except In_Upgrading and
        // the fallback case, or once the view root is inactive.
        if (m_comp["detail_info"]["speed_up"].active == false || m_comp[m_trans].active == false)
        {
            CancelInvoke("RefreshTimeLeft");
            return;
        }

        long curr_left_time = m_nextLevTime - TimerManager.GameTime();
        // The label is updated before the zero check, so the last tick shows a zero or negative
        // remainder.
        m_comp["detail_info"]["speed_up_time_label"].text = DocmData.GetEscLabel(37018, Util.SecToString((int)curr_left_time));

        if (curr_left_time <= 0)
        {
            m_nextLevTime = 0;
            CancelInvoke("RefreshTimeLeft");
            // When the time runs out, the countdown ends and the back action is broadcast with an
            // empty Hashtable.
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_back_btn"), new Hashtable());
            return;
        }
    }

    void SetResearchList(Hashtable param)
    {
        m_comp["tabbar_menu"].active = true;

        m_tabGroup.SetTab(m_comp["research_info"].transform);

        // param must hold "list" and "re_pos". The list is swapped in before SetLayerMaxIdx so
        // that SetItemInfo reads the new rows; re_pos is passed through unchanged.
        m_scb_info_list = (List<ResearchBrief>)param["list"];
        bool re_pos = (bool)param["re_pos"];
        m_list_item_list.SetLayerMaxIdx(m_scb_info_list.Count, re_pos, false);
    }

}
