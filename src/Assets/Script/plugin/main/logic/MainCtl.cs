/*
 * Drives the main HUD window: Init wires system and data messages to this controller's own "Main"
 * actions, and each action is a coroutine that reads model classes and hands results to the view
 * through AddParam. Button actions mostly clear the params and broadcast "action_open" to another
 * plugin, sometimes with a status value that picks a tab. The static scene_type is shared by every
 * instance; only Init and action_force_change_scene set it, and many handlers read it to choose
 * what to show. On a login update, action_update_sceneinfo fans out broadcasts that re-run most
 * refresh handlers on the current plugin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Window controller whose coroutine actions are reached by name through MsgManager broadcasts; the
/// base class supplies AddParam, ClearParam and m_cur_plugin.
/// </summary>
public class MainCtl : WindowBaseCtl {
    /// <summary>
    /// Static so the value outlives any one window instance; 0 is reported to the view as
    /// main_scene, and the map button treats 1 as the world map and switches back to the main scene
    /// from it.
    /// </summary>
    static int            scene_type          = 0;
    /// <summary>
    /// Cutoff passed to ChatModel.GetChatList(1, ...) when counting alliance messages; it is set by
    /// action_chat_time_update and reset to 0 when the alliance is left.
    /// </summary>
    private long alliance_time = 0;                                         
    /// <summary>
    /// Newest world chat timestamp already reported, so world_update is true only when a strictly
    /// newer message shows up.
    /// </summary>
    private long world_time = 0;                                       

    /// <summary>
    /// Stays false until the first action_event_update, which makes that first call pass first_load
    /// = true to EventModel.HasNewEvent.
    /// </summary>
    private bool game_init_status;

    #region 处理消息

    /// <summary>
    /// Must run before the listeners can fire; it also resets scene_type to 0. Every registration
    /// passes true as the last argument except the login update, whose meaning is defined by
    /// MsgManager.
    /// </summary>
    public static void Init() {
        scene_type = 0;
        // The three progress refresh messages map to open actions that only clear the view params.
        MsgManager.AddListener("system:action_refresh_train_progress",     MsgHelper.Action("Main", "action_open_train_progress"), true);
        MsgManager.AddListener("system:action_refresh_build_progress",     MsgHelper.Action("Main", "action_open_build_progress"), true);
        MsgManager.AddListener("system:action_refresh_march_progress",     MsgHelper.Action("Main", "action_open_march_progress"), true);

        MsgManager.AddListener("data:action_svr_login_update",             MsgHelper.Action("Main", "action_update_sceneinfo"), false);

        MsgManager.AddListener("system:action_switch_base",                MsgHelper.Action("Main", "action_switch_base"), true);
        MsgManager.AddListener("system:action_change_to_scene",            MsgHelper.Action("Main", "action_force_change_scene"), true);
        MsgManager.AddListener("system:action_camera_drag",                MsgHelper.Action("Main", "action_refresh_cur_pos"), true);
        MsgManager.AddListener("system:action_close_mail",                 MsgHelper.Action("Main", "action_refresh_mail_count"), true);

        MsgManager.AddListener("data:action_op_iap_sale_update",           MsgHelper.Action("Main", "action_iap_promote_update"), true);                              
        MsgManager.AddListener("data:action_svr_time_quest_update",        MsgHelper.Action("Main", "action_mystery_gift_update"), true);                       
        
        MsgManager.AddListener("data:action_chat_main_update",             MsgHelper.Action("Main", "action_chat_update"), true);
        MsgManager.AddListener("data:action_chat_time_update",             MsgHelper.Action("Main", "action_chat_time_update"), true);                                

        MsgManager.AddListener("data:action_event_main_update",            MsgHelper.Action("Main", "action_event_update"), true);                             
        MsgManager.AddListener("system:event_action_close",                MsgHelper.Action("Main", "action_event_close"), true);                             
        MsgManager.AddListener("data:action_svr_action_list_update",       MsgHelper.Action("Main", "action_march_update"), true);                             

        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_leave_update"),         MsgHelper.Action("Main", "action_alliance_leave_update"), true);
        // Daily quest and alliance quest updates both re-run the same icon status refresh.
        MsgManager.AddListener("data:action_daily_quest_update",            MsgHelper.Action("Main", "action_update_icon_status"), true);
        MsgManager.AddListener(MsgHelper.Action("data", "action_al_quest_update"),               MsgHelper.Action("Main", "action_update_icon_status"), true);
    }

    /// <summary>
    /// A promotion is shown only when one exists and no guide is running; iap_detail is added only
    /// in that case, so the view should check iap_promote before using it.
    /// </summary>
    IEnumerator action_iap_promote_update(Hashtable param) {
        var has_promote = (IapPromoteModel.HasIapPromote() && !GuideModel.IsGuideing());
        IapPromoteDetail detail = default(IapPromoteDetail);
        if (has_promote) {                                                 
            detail = IapPromoteModel.GetIapProme();
            AddParam("iap_detail", detail);
        }
        AddParam("main_scene", scene_type == 0);
        AddParam("iap_promote", has_promote);
        yield break;
    }

    
    IEnumerator action_mystery_gift_update(Hashtable param) {
        // main_scene is true only while scene_type is 0.
        AddParam("main_scene", scene_type == 0);
        AddParam("gift", UserData.GetMysteryGift());
        yield break;
    }
    
    /// <summary>
    /// Works out whether world chat has news, pads the peek list for display, and counts alliance
    /// messages after alliance_time.
    /// </summary>
    IEnumerator action_chat_update(Hashtable param) {
        List<Chat> chats = ChatModel.GetPeekChatList(0);
        // Starting at 0 means an empty list gives 0, which never exceeds world_time (it starts at
        // 0 and only grows), so world_update is false.
        long world_last_time = 0;
        foreach (Chat chat in chats) {
            if (chat.timestamp > world_last_time)
                world_last_time = chat.timestamp;
        }
        
        // Example: timestamps 100 and 250 with world_time 200 give world_update true and
        // world_time 250; the same list a second time gives false.
        if (world_last_time > this.world_time) {
            AddParam("world_update", true);
            this.world_time = world_last_time;
        } else {
            AddParam("world_update", false);
        }
        
        // Padding comes after the timestamp scan, so the -1 placeholders never affect world_time;
        // a list of one chat becomes [placeholder, chat], and an empty list becomes two
        // placeholders.
        while(chats.Count < 2) {
            var chat = new Chat();
            chat.timestamp = -1;
            chats.Insert(0, chat);
        }
        
        AddParam("world_list", chats);
        
        // Without an alliance the count is forced to 0 instead of querying channel 1.
        if (AllianceModel.HasJoin()) {
            List<Chat> chats_alliance = ChatModel.GetChatList(1, this.alliance_time);
            AddParam("alliance_msg_num", chats_alliance.Count);
        } else {
            AddParam("alliance_msg_num", 0);
        }
        yield break;
    }

    IEnumerator action_chat_time_update(Hashtable ht) {
        // Unboxing needs a boxed long under "alliance_time"; a boxed int or a missing key throws.
        this.alliance_time = (long) ht["alliance_time"];
        // Re-runs the chat update on the current plugin so the alliance count uses the new cutoff.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_chat_update"), new Hashtable());                
        yield break;
    }
    
    IEnumerator action_alliance_leave_update(Hashtable ht) {
        // Clears the cutoff, then recomputes chat params the same way as a time update.
        this.alliance_time = 0;
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_chat_update"), new Hashtable());                
        yield break;
    }
    
    IEnumerator action_event_update(Hashtable param) {
        // Only the first call after construction reports first_load as true.
        bool first_load = !this.game_init_status;
        this.game_init_status = true;
        bool has_new_event = EventModel.HasNewEvent(first_load);
        AddParam("has_new_event", has_new_event);
        AddParam("latest_end_time", EventModel.GetLastestEndTime());
        AddParam("reward_num", EventModel.GetEndedTotalCanClaim());
        yield break;
    }
    
    /// <summary>
    /// Calls HasNewEvent(true) twice with results discarded, then has the inner update recompute
    /// the event params with false.
    /// </summary>
    IEnumerator action_event_close(Hashtable h) {
        EventModel.HasNewEvent(true);
        EventModel.HasNewEvent(true);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_event_inner_update"), null);
        yield break;
    }
    
    /// <summary>
    /// Same params as action_event_update but always passes false and leaves game_init_status
    /// untouched.
    /// </summary>
    IEnumerator action_event_inner_update(Hashtable param) {
        bool has_new_event = EventModel.HasNewEvent(false);
        AddParam("has_new_event", has_new_event);
        AddParam("latest_end_time", EventModel.GetLastestEndTime());
        AddParam("reward_num", EventModel.GetEndedTotalCanClaim());
        yield break;
    }

    IEnumerator action_main_event_btn(Hashtable param) {
        MsgManager.Broadcast(MsgHelper.Action("Event", "action_open"), new Hashtable());                
        yield break;
    }

    IEnumerator action_march_update(Hashtable param) {
        // The march icon shows only when scene_type is 1 and GetMarchList(-1) has at least one
        // entry.
        bool has_landmark_feature = scene_type == 1;
        bool need_show = ActionModel.GetMarchList(-1).Count > 0;
        AddParam("show_icon", has_landmark_feature && need_show);
        yield break;
    }

    IEnumerator action_main_movement_btn(Hashtable param) {
        MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_open"), new Hashtable());                
        yield break;
    }

    IEnumerator action_update_user_info(Hashtable param) {
        User user = UserData.GetUserInfo();
        AddParam("user", user);
        yield break;
    }

    IEnumerator action_update_gems(Hashtable param) {
        int gems = UserData.GetGems();
        AddParam("gems", gems);
        yield break;
    }

    IEnumerator action_update_resouce_guide(Hashtable param) {
        var list = UserData.GetBaseResoure();
        AddParam("resource_list", list);
        var recommend_quest = QuestModel.GetRecommendDesc();
        AddParam("recommend_quest", recommend_quest);
        // Example: a highest building level of 6 from GetMaxLevelInAll(0) shows the arrow when no
        // guide is running; 7 or more hides it.
        var has_guide_arrow = BuildingModel.GetMaxLevelInAll(0) < 7 && !GuideModel.IsGuideing();
        AddParam("has_guide_arrow", has_guide_arrow);
        yield break;
    }

    /// <summary>
    /// Gathers badge data for the HUD icons; the alliance keys are added only while the player is
    /// in an alliance.
    /// </summary>
    IEnumerator action_update_icon_status(Hashtable param) {
        var has_join_al = AllianceModel.HasJoin();
        AddParam("has_join_al", has_join_al);
        if (has_join_al) {
            var al_info = AllianceModel.GetSelfAlliance();
            // Badge total is the sum of four alliance counters, e.g. 2 help + 1 request + 0
            // messages + 3 gifts = 6.
            var al_event_count = al_info.canHelpActionNumber + al_info.joinRequestNumber + al_info.messageNumber + al_info.giftCanOpenNumber;
            AddParam("al_count", al_event_count);
            AddParam("al_help_count", al_info.canHelpActionNumber);
            AddParam("has_gift", al_info.giftCanOpenNumber > 0);                 
        }
        var incoming_attack = WatchTowerModel.GetUnfriendlyList();
        // Any entry in the watch tower's unfriendly list turns on the incoming attack flag.
        AddParam("has_incoming_attack", incoming_attack.Count > 0);
        var item_count = ItemModel.GetChestNum();
        AddParam("item_count", item_count);
        var has_buff = BuffInfoModel.IsAnyBuffTakeEffect();
        AddParam("has_buff", has_buff);
        var has_quest_pending = QuestModel.HasClaimQuest();
        AddParam("has_claimd_quest", has_quest_pending);
        var can_start_quest_count = QuestModel.GetCanStartQuestCount();
        AddParam("can_start_quest", can_start_quest_count);
        var idfa_detail = OpData.GetIdfaAd();
        AddParam("idfa_ad", idfa_detail);
        yield break;
    }

    /// <summary>
    /// Status 1 and 2 each open the Error plugin with their own label; 0 and any other value do
    /// nothing.
    /// </summary>
    void UpdateBeginnerStatus()
    {
        int beginner_status = UserData.BeginnerProtectFlag();
        if (beginner_status != 0)
        {
            var error = new Hashtable();
            if (beginner_status == 1)
            {
                error.Add("content", DocmData.GetLabel(43));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error);
            }
            else if (beginner_status == 2)
            {

                error.Add("content", DocmData.GetLabel(44));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error);
            }
        }
    }

    /// <summary>
    /// Sends close = false to action_refresh_progress_status, which would otherwise default close
    /// to true.
    /// </summary>
    void UpdateProgressStatus()
    {
        Hashtable param = new Hashtable();
        param.Add("close", false);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_progress_status"), param);
    }

    /// <summary>
    /// Runs on each login data update: clears the params, then re-triggers the refresh actions of
    /// the current plugin in turn.
    /// </summary>
    IEnumerator action_update_sceneinfo(Hashtable param) {
        ClearParam();
        // The resource guide is refreshed only in scene 0.
        if (scene_type == 0) {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_resouce_guide"), null);                        
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_user_info"), null);                
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_gems"), null);                
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_icon_status"), null);                                                

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_mail_count"), null);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_switch_base"), null);

        // Beginner protection and progress status are handled directly after the broadcasts.
        UpdateBeginnerStatus();
        UpdateProgressStatus();
        yield break;
    }

    #endregion

    #region 可重载函数
    public override IEnumerator action_init(Hashtable param) {                   
        yield return StartCoroutine(base.action_init(param));
    }

    /// <summary>
    /// param must be non-null and must not already hold "close_sound", since Hashtable.Add throws
    /// in either case.
    /// </summary>
    public override IEnumerator action_open(Hashtable param) {
        param.Add("close_sound", true);
        yield return StartCoroutine(base.action_open(param));
        ClearParam();
        // The scene type is sent after the base open so the view gets it after the params are
        // cleared.
        AddParam("scene_type", scene_type);
        yield return false;                                                 
    }

    public override IEnumerator action_close(Hashtable param) {
        // Closing leaves no params behind for the view.
        ClearParam();
        yield return false;                                          
    }
    #endregion

    #region button处理
    IEnumerator action_switch_base(Hashtable param) {
        var cur_coord = CityModel.CurrentBase();
        // -1 is passed to GetCurrentBaseBasic alongside the current base coordinate.
        var base_basic = UserData.GetCurrentBaseBasic(-1);
        AddParam("cur_base", cur_coord);
        AddParam("basic", base_basic);
        yield return false;
    }

    IEnumerator action_refresh_cur_pos(Hashtable param) {
        ClearParam();
        // Requires a "cur_pos" entry holding a Coord; a missing key or wrong type fails at the
        // cast.
        var cur_pos = (Coord) param["cur_pos"];
        AddParam("cur_pos", cur_pos);
        yield return false;
    }

    IEnumerator action_refresh_mail_count(Hashtable param) {
        ClearParam();
        // The badge counts unread mail and unread reports together, e.g. 3 mails + 2 reports = 5.
        var mail_count = MailModel.GetUnreadMailNum() + ReportModel.GetUnReadeReportNum();
        AddParam("mail_count", mail_count);
        yield return false;
    }

    IEnumerator action_main_info_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_main_gem_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_main_items_btn(Hashtable param)
    {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Shop", "action_open"), new Hashtable());                
        yield return false;
    }

    IEnumerator action_main_buf_btn(Hashtable param)
    {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_open"), null);
        yield return false;
    }

    IEnumerator action_main_income_btn(Hashtable param) {
        ClearParam();
        var ht = new Hashtable();
        ht.Add("status", 1);
        // Status 1 is sent when opening the watch tower.
        MsgManager.Broadcast(MsgHelper.Action("WatchTower", "action_open"), ht);
        yield return false;
    }

    IEnumerator action_main_chat_world_btn(Hashtable param) {
        ClearParam();
        var ht = new Hashtable();
        ht.Add("status", 0);
        // Status 0 opens chat on one tab; the alliance chat button sends 1 for the other.
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), ht);
        yield return false;
    }

    IEnumerator action_main_chat_alliance_btn(Hashtable param) {
        ClearParam();
        var ht = new Hashtable();
        ht.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), ht);
        yield return false;
    }

    IEnumerator action_main_base_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("MyBases", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_main_quests_btn(Hashtable param)
    {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), new Hashtable());
        yield return false;
    }

    /// <summary>
    /// Exits without clearing params while a guide runs or when QuestModel says not to show the
    /// quest guide.
    /// </summary>
    IEnumerator action_quest_notification_btn(Hashtable param) {
        if (GuideModel.IsGuideing())
            yield break;
        if (!QuestModel.ShowQuestGuide()) 
            yield break;

        ClearParam();

        var quest_list = QuestModel.GetQuestList();
        // With a recommended quest, its detail decides between the quest list and the step guide;
        // without one the quest list opens.
        if (quest_list.hasRecommended) {
            var quest_detail = QuestModel.GetQuestDetailById(quest_list.recommendedQuest.id);
            // No guide for this reward type and id, so the quest list opens forced on status 0.
            if (!QuestGuideModel.HasQuestGuide(quest_detail.rewardType, quest_detail.id)) {
                var ht = new Hashtable();
                ht.Add("force", true);
                ht.Add("status", 0);
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), ht);
            } else {
                // A guide exists, so the QuestGuide plugin opens at the guide's step for its quest
                // id.
                var quest_guide = QuestGuideModel.GetBaseQuestGuide(quest_detail);
                var ht = new Hashtable();
                ht.Add("quest_guide_type", quest_guide.step);
                ht.Add("id", quest_guide.quest_id);
                MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), ht);
            }
        } else {
            var ht = new Hashtable();
            ht.Add("force", true);
            ht.Add("status", 0);
            MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), ht);

        }

        yield return false;
    }

    IEnumerator action_main_seach_pos_btn(Hashtable param)
    {
        // Only clears the params; no search is started here.
        ClearParam();
        yield return false;
    }

    IEnumerator action_main_alliance_btn(Hashtable param) {
        ClearParam();
        var ht = new Hashtable();
        ht.Add("status", 0);
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), ht);
        yield return false;
    }

    IEnumerator action_main_mail_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_main_rank_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_start_btn(Hashtable param)
    {
        yield return false;
    }

    /// <summary>
    /// Opens Alliance with status 1, whereas the alliance button sends 0.
    /// </summary>
    IEnumerator action_main_help_btn(Hashtable param) {
        ClearParam();

        var ht = new Hashtable();
        ht.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), ht);
        yield return false;
    }

    /// <summary>
    /// Sets the scene, optionally waits, optionally moves the position, then reopens the Main
    /// window.
    /// </summary>
    IEnumerator action_force_change_scene(Hashtable param) {
        var cur_scene = (int)param["cur_scene"];
        // scene_type changes before any delay, so other handlers running during the wait already
        // see the new scene.
        scene_type = cur_scene;
        if(param.ContainsKey("delay")) {
            // "delay" must hold a boxed float in seconds, or the cast throws.
            yield return new WaitForSeconds((float)param["delay"]);
        }
        if (param.ContainsKey("cur_coord")) {
            var ht = new Hashtable();
            var cur_coord = (Coord)param["cur_coord"];
            // A coordinate of (0, 0) is skipped, so no position refresh is sent for it.
            if (cur_coord.x != 0 || cur_coord.y != 0) {
                ht.Add("cur_pos", (Coord)param["cur_coord"]);
                MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_cur_pos"), ht);
            }
        }
        // Reopens Main with a null param table.
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), null);
        yield break;
    }

    IEnumerator action_main_map_btn(Hashtable param) {
        // Toggles between scenes; a scene_type other than 0 or 1 only closes the map tip.
        if (scene_type == 1) {
            MdUtil.SwitchToMainScene();
        } else if (scene_type == 0){
            MdUtil.SwitchToWorldMap(0, 0, false);
        }
        MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
        yield return false;
    }

    IEnumerator action_mystery_box_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("MysteryGift", "action_open"), new Hashtable());                
        yield return false;
    }

    /// <summary>
    /// The single, new hand and limit promotion buttons all open IapPromote the same way with a
    /// null param.
    /// </summary>
    IEnumerator action_IapSingleBox(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), null);          
        yield return false;
    }

    IEnumerator action_IapNewHandBox(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), null);          
        yield return false;
    }

    IEnumerator action_IapLimitBox(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), null);          
        yield return false;
    }

    #endregion progress
    /// <summary>
    /// The progress open and button actions below only clear the view params.
    /// </summary>
    IEnumerator action_open_build_progress(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_open_march_progress(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_open_train_progress(Hashtable param)
    {
        ClearParam();

        yield return false;
    }


    IEnumerator action_main_build_progress_btn(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_main_march_progress_btn(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_main_train_progress_btn(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_see_all(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    IEnumerator action_main_show_progress_btn(Hashtable param)
    {
        ClearParam();

        yield return false;
    }

    #region MiniProgress
    /// <summary>
    /// The training entry counts as open when the relevant building has level above 0.
    /// </summary>
    IEnumerator action_main_train_btn(Hashtable param) {
        ClearParam();

        var max_level = 0;
        // In the online base building type 2 is checked with -1; in any other base type 117 is
        // checked in that base.
        if (CityModel.CurrentBase() == Const.ONLINE_BASE_INDEX) {
            max_level = BuildingModel.GetMaxLevel(2, -1);
        }
        else {
            max_level = BuildingModel.GetMaxLevel(117, CityModel.CurrentBase());
        }
        // Status defaults to 1 and takes an int from the "status" param when present.
        var status = 1;
        if (param.ContainsKey("status")) {
            status = (int)param["status"];
        }
        AddParam("open", max_level > 0);
        AddParam("status", status);

        yield return false;
    }

    IEnumerator action_main_research_btn(Hashtable param) {
        ClearParam();
        // Research always checks building type 4 in the online base, whichever base is current.
        var max_level = BuildingModel.GetMaxLevel(4, Const.ONLINE_BASE_INDEX);
        var status = 1;
        if (param.ContainsKey("status")) {
            status = (int)param["status"];
        }
        AddParam("open", max_level > 0);
        AddParam("status", status);

        yield return false;
    }

    /// <summary>
    /// Defaults are close = true, force_close = false, force_repos = false; each is replaced only
    /// when its key is present.
    /// </summary>
    private IEnumerator action_refresh_progress_status(Hashtable param) {
        var close = true;
        if (param.ContainsKey("close")) {
            // The values must be boxed bools or the casts throw.
            close = (bool)param["close"];
        }
        var force_close = false;
        if (param.ContainsKey("force_close")) {
            force_close = (bool)param["force_close"];
        }
        var force_repos = false;
        if (param.ContainsKey("force_repos")) {
            force_repos = (bool)param["force_repos"];
        }
        AddParam("close", close);
        AddParam("force_close", force_close);
        AddParam("force_repos", force_repos);

        yield return false;
    }
    #endregion

    #region buildProgress注册
    //加速
    IEnumerator action_free_type(Hashtable param) {
        // Sends a free speed-up request for the action of the clicked row and plays the speed-up
        // sound only on success.
        ClearParam();

        // The "button" param is the clicked Transform; its parent's name carries the row params,
        // the first of which is the action id.
        var btn = (Transform)param["button"];
        btn = btn.parent;
        var temp = Util.GetParamList(btn.name);
        long action_id;
        // The TryParse result is ignored, so an unparsable name leaves action_id at 0 for the
        // lookup.
        long.TryParse(temp[0], out action_id);
        var action = ActionModel.GetActionDetail(action_id);
        var param_method = ActionModel.RequestFreeSpeedUp(action.action_id);
        // Waits for the request to finish before reading its error code.
        yield return StartCoroutine(NetProtocol.SyncRequest(param_method, true));
        var err_code = NetProtocol.GetErrCode(param_method, true);
        // Any nonzero code ends the coroutine without the sound.
        if (err_code != 0) {
            yield break;
        }
        MusicManager.Play(Enum_Music.j_speed_up.ToString(), false, 1f);
    }

    //加速
    IEnumerator action_speed_up_type(Hashtable param) {
        // Reads the action id the same way as action_free_type, then opens the SpeedUp plugin for
        // that action.
        ClearParam();

        var btn = (Transform) param["button"];
        btn = btn.parent;
        var temp = Util.GetParamList(btn.name);
        long action_id;
        long.TryParse(temp[0], out action_id);
        var action = ActionModel.GetActionDetail(action_id);
        var ht = new Hashtable();
        ht.Add("action_id", action.action_id);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), ht);
        yield return false;
    }

    /// <summary>
    /// Asks the alliance for help on the clicked action, reading its id from the parent name like
    /// the other row buttons.
    /// </summary>
    IEnumerator action_help_type(Hashtable param) {
        ClearParam();

        var btn = (Transform)param["button"];
        btn = btn.parent;
        var temp = Util.GetParamList(btn.name);
        long action_id;
        long.TryParse(temp[0], out action_id);
        var action = ActionModel.GetActionDetail(action_id);
        var param_method = AllianceModel.RequestHelpSelf(action.action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param_method, true));
        var err_code = NetProtocol.GetErrCode(param_method, true);
        // A nonzero code yields false once before ending; success ends without yielding again.
        if (err_code != 0) {
            yield return false;
        };
        
    }

    /// <summary>
    /// Sends no request; it only passes the parsed action id to the view, and the recall itself is
    /// sent by action_comfirm_type.
    /// </summary>
    IEnumerator action_recall_type(Hashtable param) {
        ClearParam();

        var btn = (Transform)param["button"];
        btn = btn.parent;
        var temp = Util.GetParamList(btn.name);
        long action_id;
        long.TryParse(temp[0], out action_id);
        AddParam("action_id", action_id);
        yield return false;
    }

    /// <summary>
    /// Sends the recall request for the clicked row's action and waits for it to finish.
    /// </summary>
    IEnumerator action_comfirm_type(Hashtable param) {
        ClearParam();

        var btn = (Transform)param["button"];
        btn = btn.parent;
        var temp = Util.GetParamList(btn.name);
        long action_id;
        long.TryParse(temp[0], out action_id);
        var action = ActionModel.GetActionDetail(action_id);
        var param_method = ActionModel.RequestReCall(action.action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param_method, true));
        var err_code = NetProtocol.GetErrCode(param_method, true);
        if (err_code != 0) {
            yield return false;
        };
        
    }
    #endregion

    #region 底部button

    /// <summary>
    /// Both resource buttons open the Resource plugin the same way.
    /// </summary>
    IEnumerator action_main_resources_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), new Hashtable());
        yield return false;
    }
	
	IEnumerator action_main_resource_btn(Hashtable param) {
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_main_cur_city_btn(Hashtable param) {
        ClearParam();
        // Hands the current city coordinate to the view.
        AddParam("cur_coord", CityModel.GetCurrCoord());
        yield return false;
    }

    IEnumerator action_main_ad_btn(Hashtable param) {
        ClearParam();
        var detail = OpData.GetIdfaAd();
        // The link opens only when non-empty and is passed through Uri.EscapeUriString before
        // Application.OpenURL.
        if (!string.IsNullOrEmpty(detail.promoteLink)) {
            Application.OpenURL(Uri.EscapeUriString(detail.promoteLink));
        }
        yield return false;
    }

    #endregion

    #region sim_progress
    /// <summary>
    /// Builds one list per action category 1 to 3 in that order, so count_list[0] holds category 1
    /// and count_list[2] holds category 3.
    /// </summary>
    IEnumerator action_update_progress_count(Hashtable param) {
        var action_detail_list = new List<List<ActionDetail>>();
        var action_list = new List<ActionDetail>();
        var temp = 1;
        while (temp < 4) {
            action_list = ActionModel.GetFullActionDetailListByCategory(temp);
            action_detail_list.Add(action_list);
            temp++;
        }
        AddParam("count_list", action_detail_list);
        yield return false;
    }
    #endregion
}
