/*
 * Draws the watch tower screen, which has three tabs switched through a TabGroup: building detail,
 * the incoming-attack list and a single attack's detail. view_open shows the screen and sets the
 * count badge, then broadcasts the action for the chosen tab. That controller action returns its
 * data to the view_ method of the same name. The tower level m_level decides how much of each
 * attack is revealed, and hidden fields show a fixed label. Arrival countdowns tick once a second
 * through InvokeRepeating and cancel themselves when their panel is hidden or the time reaches
 * zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 監視塔オブジェｋトのビュー画面に関するスクリプト
/// 
/// </summary>
public class WatchTowerView : BuildingDetailBaseView
{
    /// <summary>
    /// Shorthand for the base class's uit container.
    /// </summary>
    TransContainer m_ui_item_holder { get { return uit; } }
    UIPlayTween m_tween_nya;

    /// <summary>
    /// Instanced lists: the attack list, then the research rows and troop rows of the attack
    /// detail.
    /// </summary>
    InstantianObjList m_coming_attack_basic_list = new InstantianObjList();
    InstantianObjList m_comming_attack_research_list = new InstantianObjList();
    InstantianObjList m_comming_attack_troop_list = new InstantianObjList();

    //今の監視塔レベル
    int m_level;

    //今敵襲リスト行動が来ているデータ
    List<ActionDetail> m_a_detail_list = new List<ActionDetail>();
    //今の敵襲リストを描画したゲームオブジェクトのList
    List<Transform> m_coming_t_list = new List<Transform>();
    //敵襲リストでの着くまでの時間 大数のList
    List<long> m_arrive_remain_list = new List<long>();
    //進入詳細の研究データ
    List<ResearchBasic> m_research_detail = new List<ResearchBasic>();
    //進入詳細の兵隊データ
    List<TroopSize> m_troop_detail = new List<TroopSize>();

    //進入詳細の着くまでの時間 大数
    long m_arrive_remain;

    /// <summary>
    /// Tabs are added in this order: building detail, attack list, attack detail.
    /// </summary>
    TabGroup m_tab_group = new TabGroup();  //!< 進入詳細とtab切りかえためのグループ
    /// <summary>
    /// Holds only the two tab bar buttons, so the pressed state can be switched between them.
    /// </summary>
    ButtonGroup m_button_group = new ButtonGroup(); //!< 描画切りかえよう button キー切りかえるだけ

    //************************************************
    //画面　初期化
    //************************************************
    public override void view_init(Hashtable owner_info)
    {
        base.view_init(owner_info);

        m_ui_item_holder.Prepare(
            "create_building_title", "tabbar_menu", 
            "coming_attack_basic", "comming_attack_detail", //タブA・B
            "building_detail_content", //タブC
            "coming_attack_basic_panel",
            "coming_attack_basic_list",
            "comming_attack_research_detail_panel",
            "comming_attack_research_detail_list",
            "comming_attack_troop_detail_panel",
            "comming_attack_troop_detail_list");

        //Tween　はじめに
        m_tween_nya = m_trans.GetComponent<UIPlayTween>();
        //ListApeareanceのため
        float height = 140.0f;
        // The attack list uses 140-high rows on layer 1 with a 0 offset and is filled directly in
        // view_tab_incoming_attack_btn, not through a callback.
        int layer = 1;
        string prefab_name = "coming_attack_troop_list_item";
        GameObject prefab_obj = (GameObject)ResourceManager.Load(prefabPath + prefab_name);
        m_coming_attack_basic_list.Init(m_ui_item_holder["coming_attack_basic_panel"].transform, m_ui_item_holder["coming_attack_basic_list"].transform,
            prefab_obj, height, 0, layer, InstantianObjList.ScrollDirection.Vertical);

        // The research and troop lists share the detail item prefab, 90-high rows, offset 105 and
        // layer 4.
        height = 90;
        layer = 4;
        prefab_name = "coming_attack_detail_list_item";
        prefab_obj = (GameObject)ResourceManager.Load(prefabPath + prefab_name);
        m_comming_attack_research_list.Init(m_ui_item_holder["comming_attack_research_detail_panel"].transform, m_ui_item_holder["comming_attack_research_detail_list"].transform,
            prefab_obj, height, 105, layer, InstantianObjList.ScrollDirection.Vertical);
        // The callback receives each row and its index and reads m_research_detail, so that list
        // must be assigned before the row count is set.
        m_comming_attack_research_list.SetDynamic(SetComingAttackResearchListInfo);

        m_comming_attack_troop_list.Init(m_ui_item_holder["comming_attack_troop_detail_panel"].transform, m_ui_item_holder["comming_attack_troop_detail_list"].transform,
            prefab_obj, height, 105, layer, InstantianObjList.ScrollDirection.Vertical);
        m_comming_attack_troop_list.SetDynamic(SetComingAttackTroopListInfo);

        //タブ切りかえ
        m_tab_group.AddTab(m_ui_item_holder["building_detail_content"].transform);
        m_tab_group.AddTab(m_ui_item_holder["coming_attack_basic"].transform);
        m_tab_group.AddTab(m_ui_item_holder["comming_attack_detail"].transform);

        m_button_group.InitGroup();
        m_button_group.AddButtonInGroup(m_ui_item_holder["tabbar_menu"]["tab_detail_btn"].transform);
        m_button_group.AddButtonInGroup(m_ui_item_holder["tabbar_menu"]["tab_incoming_attack_btn"].transform);

    }
    //*************************
    //VIEW Open
    public override IEnumerator view_open(Hashtable owner_info)
    {
        m_ui_item_holder[m_trans].active = true;
        // The back button is shown only while the attack detail tab is open.
        m_ui_item_holder["back_btn"].active = false;

        if(m_tween_nya != null)
        {
            m_tween_nya.Play(true);
        }
        //ボタングループを初期化する
        m_button_group.ResetButton();

        InitBuildingTitle(owner_info);
        //どのタブ状態にいるか
        int status = (int)owner_info["status"];
        // Both status and count come from action_open.
        int unfriendly_count = (int)owner_info["count"];

        if(unfriendly_count > 0)
        {
            m_ui_item_holder["tabbar_menu"]["incomming_attack_count"].active = true;
            m_ui_item_holder["tabbar_menu"]["count"].text = unfriendly_count.ToString();
        }
        else
        {
            m_ui_item_holder["tabbar_menu"]["incomming_attack_count"].active = false;
        }
        

        // The broadcast goes to the controller, whose parameters then arrive in the matching view_
        // tab method.
        if (status == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_detail_btn"), null);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_incoming_attack_btn"), null);
        }
        
        yield break;
    }
    //*************************
    //VIEW CLOSE
    public override IEnumerator view_close(Hashtable owner_info)
    {
        if(m_tween_nya != null)
        {
            m_tween_nya.Play(false);
        }
       
        ClearParam();

        yield break;
    }
    //************************************************
    //ビュー関数
    //************************************************
    //*************************
    //viewのcloseボタンを押した
    void view_close_btn(Hashtable owner_info)
    {
        //Action側に送る
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
    }
    
    void view_tab_detail_btn(Hashtable owner_info)
    {
        Transform tab_detail_btn = m_ui_item_holder["tabbar_menu"]["tab_detail_btn"].transform;
        //ボタンを押したことにする
        m_button_group.ClickOnObject(tab_detail_btn, false);

        m_tab_group.SetTab(m_ui_item_holder["building_detail_content"].transform);
        SetBuildingDetail((BuildingDetail)owner_info["building_detail"], false);
    }

    void view_tab_incoming_attack_btn(Hashtable owner_info)
    {
        // The tab bar is shown again because the detail view hides it.
        m_ui_item_holder["tabbar_menu"].active = true;
        Transform tab_incoming_attack_btn = m_ui_item_holder["tabbar_menu"]["tab_incoming_attack_btn"].transform;
        //ボタンを押したことにする
        m_button_group.ClickOnObject(tab_incoming_attack_btn, false);

        m_tab_group.SetTab(m_ui_item_holder["coming_attack_basic"].transform);

        m_a_detail_list = (List<ActionDetail>)owner_info["list"];
        m_level = (int)owner_info["level"];
        //描画したの消す
        m_coming_t_list.Clear();
        m_arrive_remain_list.Clear();

        //ListApeareanceを表示に反映
        if (m_a_detail_list.Count == 0)
        {
            // With no attacks, the description gets "0" and the list panel and badge are hidden.
            // No countdown starts in this case.
            m_ui_item_holder["coming_attack_basic"]["commimg_attack_list_desc"].text = DocmData.GetEscLabel(39002, "0");
            m_ui_item_holder["coming_attack_basic_panel"].active = false;
            m_ui_item_holder["tabbar_menu"]["incomming_attack_count"].active = false;
        }
        else
        {
            m_ui_item_holder["coming_attack_basic"]["commimg_attack_list_desc"].text = DocmData.GetEscLabel(39002, m_a_detail_list.Count.ToString());
            m_ui_item_holder["coming_attack_basic_panel"].active = true;
            m_ui_item_holder["tabbar_menu"]["incomming_attack_count"].active = true;
            m_ui_item_holder["tabbar_menu"]["count"].text = m_a_detail_list.Count.ToString();

            m_coming_t_list.Clear();
            m_arrive_remain_list.Clear();
            // Fills m_coming_t_list with one transform per attack. Index i then pairs a row with
            // m_a_detail_list[i] and m_arrive_remain_list[i], which the refresh timer depends on.
            m_coming_attack_basic_list.GopInstantiate(m_a_detail_list.Count, ref m_coming_t_list, true, false);

            for (int i = 0; i < m_a_detail_list.Count;i++)
            {
                SetComingAttackBriefListInfo(m_coming_t_list[i], m_a_detail_list[i]);
                // The absolute finishTime is stored; each tick subtracts the current game time
                // from it.
                m_arrive_remain_list.Add(m_a_detail_list[i].finishTime);
            }

            // Times are shown only above level 4, the same threshold SetComingAttackBriefListInfo
            // uses. CancelInvoke first keeps a reopened list from running two repeating timers.
            if(m_level > 4)
            {
                //アップデート画面を繰り返し更新する　着くまでの時間、着く時間
                CancelInvoke("RefreshAttackBasicTimeLeft");
                InvokeRepeating("RefreshAttackBasicTimeLeft", 1.0f, 1.0f);
            }
        }
    }
    //*************************
    //ビュー画面２の戻るボタン
    void view_back_btn(Hashtable owner_info)
    {
        //戻るボタンを隠す
        m_ui_item_holder["back_btn"].active = false;
        //ビューはタブ１になる
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_incoming_attack_btn"), null);
    }
    //*************************
    //リストの敵襲行動をクリックした　進入詳細
    void view__d_coming_attack_troop_list_item(Hashtable owner_info)
    {
        m_tab_group.SetTab(m_ui_item_holder["comming_attack_detail"].transform);
        m_ui_item_holder["back_btn"].active = true;

        //tabbarメニュー要らない
        m_ui_item_holder["tabbar_menu"].active = false;

        // Without detail data the tab stays switched but its fields are left unchanged.
        if (owner_info["a_detail"] == null)
        {
            Debuger.LogError("ResearchDetail is null");
            return;
        }

        ActionDetail a_detail = (ActionDetail)owner_info["a_detail"];
        SetActionDetail(a_detail);
    }


    //**********************


    /// <summary>
    /// 進入アイコンの表示情報をセットする
    /// </summary>
    void SetComingAttackBriefListInfo(Transform t, ActionDetail data)
    {
        // Puts the action_id in front of the name, and the controller reads it back as the first
        // parameter when the row is clicked.
        t.name = Util.AddParam(data.action_id) + t.name;

        if(data.r_id == Const.ONLINE_BASE_INDEX)
        {
            // Icon variant 1 is used when r_id equals ONLINE_BASE_INDEX, and variant 0 otherwise.
            m_ui_item_holder[t]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, 1);
        }
        else
        {
            m_ui_item_holder[t]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, 0);
        }

        //監視塔2レベル以下
        if(m_level <= 2)
        {
            m_ui_item_holder[t]["target"].text = DocmData.GetLabel(39005);
            m_ui_item_holder[t]["number"].active = false;
            m_ui_item_holder[t]["small_icon"].active = false;
        }
        else
        {
            m_ui_item_holder[t]["number"].active = true;
            m_ui_item_holder[t]["small_icon"].active = true;
            m_ui_item_holder[t]["number"].text = (data.r_id + 1L).ToString();
            m_ui_item_holder[t]["target"].text = data.t_city_name + "(" + data.m_Coord.x + "," + data.m_Coord.y + ")";
        }

        //着くまでの時間
        if (m_level <= 4)
        {
            m_ui_item_holder[t]["arrive"].text = DocmData.GetLabel(39005);
        }
        else
        {
            // Remaining seconds are finishTime minus game time, for example 1000 − 900 = 100, then
            // formatted by SecToHMS.
            m_ui_item_holder[t]["arrive"].text = Util.SecToHMS((int)(data.finishTime - TimerManager.GameTime()));
        }
    }
    /// <summary>
    /// 進入詳細の研究リストデータを設定する
    /// </summary>
    void SetComingAttackResearchListInfo(Transform t, int layer)
    {
        // The row index is prefixed onto the name the same way action ids are.
        t.name = Util.AddParam(layer) + t.name;

        // layer indexes m_research_detail directly, and SetActionDetail sets the row count to that
        // list's size.
        ResearchBasic data = m_research_detail[layer];
        m_ui_item_holder[t]["icon"].icon = data.iconUrl;
        m_ui_item_holder[t]["lv"].text = DocmData.GetEscLabel(1, data.level.ToString());
    }
    //***************************
    //進入詳細の兵隊リストデータを設定する
    void SetComingAttackTroopListInfo(Transform t, int layer)
    {
        t.name = Util.AddParam(layer) + t.name;

        TroopSize data = m_troop_detail[layer];
        m_ui_item_holder[t]["icon"].icon = data.icon;

        //監視塔13レベル未満は
        if (m_level < 13)
        {
            m_ui_item_holder[t]["lv"].text = DocmData.GetLabel(39017);
        }
        else if (m_level < 15)
        {
            //監視塔13レベルになったら、概算が出来る
            m_ui_item_holder[t]["lv"].text = Util.NumberToEstimateDesc(data.num);
        }
        else
        {
            m_ui_item_holder[t]["lv"].text = data.num.ToString();
        }
    }

    /// <summary>
    /// 進入詳細の情報を設定する
    /// </summary>
    void SetActionDetail(ActionDetail actionDetail)
    {
        //監視塔2レベル以下
        if (m_level <= 2)
        {
            m_ui_item_holder["comming_attack_detail"]["target"].text = DocmData.GetLabel(39005);
        }
        else
        {
            m_ui_item_holder["comming_attack_detail"]["target"].text = actionDetail.t_city_name + "\n(" + actionDetail.m_Coord.x + "," + actionDetail.m_Coord.y + ")";
        }
        /***到着時間までの残り時間***/
        if(m_level <= 4)
        {
            m_ui_item_holder["comming_attack_detail"]["arrival"].text = DocmData.GetLabel(39005);
        }
        else
        {
            m_ui_item_holder["comming_attack_detail"]["arrival"].text = Util.SecToHMS((int)(actionDetail.finishTime - TimerManager.GameTime()));
            // Kept for RefreshDetailTimeLeft, which recomputes the remaining time each second.
            m_arrive_remain = actionDetail.finishTime;

            // Cancelled first so that opening another attack leaves only one detail timer running.
            CancelInvoke("RefreshDetailTimeLeft");
            InvokeRepeating("RefreshDetailTimeLeft", 1.0f, 1.0f);
        }
        /***侵入者と同盟の名前***/
        if (m_level <= 6)
        {
            m_ui_item_holder["comming_attack_detail"]["attacker"].text = DocmData.GetLabel(39005);
            m_ui_item_holder["comming_attack_detail"]["alliance"].text = DocmData.GetLabel(39005);
        }
        else
        {
            // Alliance takes action_user_a_name and attacker takes action_user_c_name.
            m_ui_item_holder["comming_attack_detail"]["alliance"].text = actionDetail.action_user_a_name;
            m_ui_item_holder["comming_attack_detail"]["attacker"].text = actionDetail.action_user_c_name;
        }
        /***進入あるという情報***/
        if (m_level <= 8)
        {
            // Army size is hidden at level 8 or below, estimated at levels 9 to 14, and exact from
            // level 15.
            m_ui_item_holder["comming_attack_detail"]["army_size"].text = DocmData.GetLabel(39005);
        }
        else if (m_level <= 14)
        {
            // actionParam is cast to ActionParamMarch here and in the later sections.
            m_ui_item_holder["comming_attack_detail"]["army_size"].text = Util.NumberToEstimateDesc(((ActionParamMarch)actionDetail.actionParam).army_size);
        }
        else
        {
            m_ui_item_holder["comming_attack_detail"]["army_size"].text = ((ActionParamMarch)actionDetail.actionParam).army_size.ToString();
        }
        //英雄情報は監視塔17レベル以上で見える
        ActionParamMarch param = (ActionParamMarch)actionDetail.actionParam;
        UiUtil.SetWidgetLeftRight(m_ui_item_holder["comming_attack_detail"]["hero_label"].transform, m_ui_item_holder["comming_attack_detail"]["hero"].transform, 10.0f, true);

        if (m_level < 17)
        {
            m_ui_item_holder["comming_attack_detail"]["hero"].text = DocmData.GetLabel(39005);
        }
        else
        {
            // The hero's level is derived from hero_exp and put into escape label 1.
            m_ui_item_holder["comming_attack_detail"]["hero"].text = DocmData.GetEscLabel(1, HeroModel.HeroExpToLevel(param.hero_exp).ToString());
        }
        //研究
        if (m_level > 18)
        {
            m_ui_item_holder["comming_attack_research_detail_panel"].active = true;
            m_research_detail = ((ActionParamMarch)actionDetail.actionParam).research_list;
            // The row count is set after m_research_detail is assigned, so the row callback reads
            // the new list.
            m_comming_attack_research_list.SetLayerMaxIdx(m_research_detail.Count, true, true);
        }
        else
        {
            m_ui_item_holder["comming_attack_research_detail_panel"].active = false;
        }
        //兵隊
        if (m_level > 10)
        {
            m_ui_item_holder["comming_attack_troop_detail_panel"].active = true;
            m_troop_detail = ((ActionParamMarch)actionDetail.actionParam).troop_size;
            // Same order for troops: the list first, then the row count.
            m_comming_attack_troop_list.SetLayerMaxIdx(m_troop_detail.Count, true, true);
        }
        else
        {
            m_ui_item_holder["comming_attack_troop_detail_panel"].active = false;
        }
    }

    void InitBuildingTitle(Hashtable owner_info)
    {
        // Both values come from the controller's InitBuildingTitle.
        int level = (int)owner_info["building_level"];
        string building_name = (string)owner_info["building_name"];

        // Above level 0 the name and level are joined with "&" into escape label 0; at level 0
        // only the bare name is shown.
        if (level > 0)
        {
            m_ui_item_holder["create_building_title"].text = DocmData.GetEscLabel(0, building_name + "&" + level);
        }
        else
        {
            m_ui_item_holder["create_building_title"].text = building_name;
        }
    }

    #region 更新

    /// <summary>
    /// 進入詳細リストの着くまで時間を更新する
    /// </summary>
    void RefreshAttackBasicTimeLeft()
    {
        // Stops ticking once the attack list tab or the whole screen is inactive, so the timer
        // does not keep running behind a hidden view.
        if (!m_ui_item_holder["coming_attack_basic"].active || !m_ui_item_holder[m_trans].active)
        {
            CancelInvoke("RefreshAttackBasicTimeLeft");
            return;
        }

        long remain_arrive;
        for (int i = 0; i < m_coming_t_list.Count;i++)
        {
            //現在の時間はeta時刻に見たので、まだ着くか？
            remain_arrive = m_arrive_remain_list[i] - TimerManager.GameTime();
            m_ui_item_holder[m_coming_t_list[i]]["arrive"].text = Util.SecToHMS((int)remain_arrive);
            //時間コレ以下になったら、もう画面を更新する　
            if(remain_arrive <= 0)
            {
                CancelInvoke("RefreshAttackBasicTimeLeft");
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_incoming_attack_btn"), new Hashtable());
                return;
            }
        }
    }
    //***********************
    //進入詳細の時間を更新する
    void RefreshDetailTimeLeft()
    {
        // Same stop rule for the detail countdown, keyed to the detail tab.
        if (!m_ui_item_holder["comming_attack_detail"].active || !m_ui_item_holder[m_trans].active)
        {
            CancelInvoke("RefreshDetailTimeLeft");
            return;
        }

        long remain_arrive = m_arrive_remain - TimerManager.GameTime();
        m_ui_item_holder["comming_attack_detail"]["arrival"].text = Util.SecToHMS((int)remain_arrive);
        // At zero the screen goes back through the same path as the back button.
        if(remain_arrive <= 0)
        {
            CancelInvoke("RefreshDetailTimeLeft");
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_back_btn"), new Hashtable());
            return;
        }
    }

    #endregion
}
