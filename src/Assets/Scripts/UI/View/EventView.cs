/*
 * Drives the event window: a top-level list of event briefs, a per-type history list, and a detail
 * page whose tabs show details, goals, rankings and alliance participants. Handlers named view_*
 * receive Hashtables carrying event data and route them to Handle* methods. Those methods choose
 * the visible content through three TabGroups and fill pooled item lists from EventBreif,
 * EventDetail and EventPlayer records. Each detail tab returns the previously held camera to
 * UICameraManeger, takes a new one for its scroll area, and keeps the scroll camera inactive while
 * rebuilding. Countdowns run through InvokeRepeating and broadcast Event refresh actions once a
 * shown time reaches zero, while lastPageIndex is shared by both paged boards and the page input
 * handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 活动主界面
/// </summary>
public class EventView : WindowBaseView
{
    /// <summary>
    /// Shorthand for the inherited uit container, indexed by registered name or by Transform to
    /// reach child UITransforms.
    /// </summary>
    TransContainer m_uiObjects { get { return uit; } }
    /// <summary>
    /// Tween on the window root, played forward in view_open and backward in view_close.
    /// </summary>
    private UIPlayTween play_tween;

    /// <summary>
    /// Switches between the three top-level contents: type list, history list and event detail. A
    /// SetTab call on this group is how each Handle* method chooses which of them is visible.
    /// </summary>
    private TabGroup m_overallTabGroup = new TabGroup();
    /// <summary>
    /// Switches among the four detail-page tabs: rank, participant, details and goal.
    /// </summary>
    private TabGroup m_periodTabGroup = new TabGroup();
    /// <summary>
    /// Holds the six tab-button bars. HandleEventWholeDetail shows the one whose name matches the
    /// event's reward mode and alliance flag.
    /// </summary>
    private TabGroup m_switchTabGroup = new TabGroup();
    /// <summary>
    /// Groups all 17 tab buttons across the six bars so ClickOnObject can mark one and gate the tab
    /// handlers.
    /// </summary>
    private ButtonGroup m_switchTabButtonGroup = new ButtonGroup();
    /// <summary>
    /// Pool of type-list rows. m_newTypeTrans receives its transforms and stays index-aligned with
    /// m_typeListRecord, so the per-second tick can update row i from brief i.
    /// </summary>
    private InstantianObjList m_typeListInstantianList = new InstantianObjList();
    private List<Transform> m_newTypeTrans = new List<Transform>();
    private List<EventBreif> m_typeListRecord = new List<EventBreif>();
    /// <summary>
    /// Goal headers and their reward items share one parent list. Both pools are cleared and
    /// positioned by hand in HandleEventGoalDetail.
    /// </summary>
    private ObjInstantian m_goalRewardInstantian = new ObjInstantian();
    private ObjInstantian m_goalRewardGoalInstantian = new ObjInstantian();
    private ObjInstantian m_rankRewardInstantian = new ObjInstantian();
    private ObjInstantian m_rankPlayerInstantian = new ObjInstantian();
    private ObjInstantian m_goingRewardInstantian = new ObjInstantian();
    private ObjInstantian m_endRewardInstantian = new ObjInstantian();
    private ObjInstantian m_ruleInstantian = new ObjInstantian();
    private InstantianObjList m_historyListInstantianList = new InstantianObjList();
    /// <summary>
    /// Camera lent by UICameraManeger for the active detail tab's scroll area. Each tab handler
    /// returns it before requesting a new one.
    /// </summary>
    private CameraQueueObj m_cameraCtrlObj = new CameraQueueObj();
    /// <summary>
    /// Initial local positions of the four scroll cameras. They are captured once in view_init and
    /// written back whenever an event or tab is opened, so each opening starts from the recorded
    /// offset.
    /// </summary>
    private Vector3 m_detailCameraPos = Vector3.zero;
    private Vector3 m_goalCameraPos = Vector3.zero;
    private Vector3 m_rankCameraPos = Vector3.zero;
    private Vector3 m_participantCameraPos = Vector3.zero;
    private ObjInstantian m_participantPlayerInstantian = new ObjInstantian();

    //排行详情
    private int lastPageIndex = 1;  //当前选择页
    /// <summary>
    /// Running layout cursor for the goal tab. CalculateNextPos reads and moves it, so it must be
    /// reset to zero before each goal list is laid out.
    /// </summary>
    private float goalSplitPosx = 0f;
    private float goalSplitPosy = 0f;
    /// <summary>
    /// Goal-tab layout distances. A later goal header drops by half of SPLIT_INTERVAL plus 5, and a
    /// new row of rewards drops by SPLIT_INTERVAL. The first reward under a header drops by
    /// GOAL_DIS_HEIGHT, and GOAL_DIS_WIDTH is the horizontal offset of the outer reward columns.
    /// </summary>
    private float SPLIT_INTERVAL = 170f;
    private float GOAL_DIS_HEIGHT = 90f;
    private float GOAL_DIS_WIDTH = 242f;

    /// <summary>
    /// Set from the show_history_button flag when a detail page is entered, and read by
    /// InitEventBaseInfo to show or hide the history button.
    /// </summary>
    private bool mCanCheckHistory;  //是否能查看历史活动

    /// <summary>
    /// Event whose countdown UpdateEventDetailTime refreshes. InitEventBaseInfo stores it before
    /// the repeating timer starts.
    /// </summary>
    private EventDetail mDetail;    // detail


    #region 接口函数

    /// <summary>
    /// Runs before the view opens. It registers the named UI children, fills the tab and button
    /// groups, configures every item pool with its parent and prefab, and records the scroll camera
    /// start positions. No event data is read here.
    /// </summary>
    public override void view_init(Hashtable data)
    {
        base.view_init(data);

        // The tween must be fetched here because view_open and view_close both play it.
        play_tween = m_trans.GetComponent<UIPlayTween>();

        // Registers the names that later lookups on m_uiObjects use as string keys.
        m_uiObjects.Prepare(new string[] { "event_window_title", "event_type_list_content", "event_detail_content", "event_history_list_content",
            "event_rank_tab", "event_participant_tab", "event_detail_tab", "event_goal_tab",
            "button_group_rank_participant", "button_group_goal_rank", "button_group_rank", "button_group_goal_participant",
            "button_group_goal_rank_participant", "button_group_goal", "detail_type_return_button", "detail_history_return_button",
            "event_detail_tab_scroll", "event_detail_tab_scroll_camera", "root_event_not_begin",

            "base_info", "root_event_status", "root_event_going", "root_event_end", "event_goal_tab_scroll_camera",
            "event_goal_tab_scroll", "event_rank_tab_scroll_camera", "event_rank_tab_scroll", "rank_page_insert_label",
            "rank_page_input", "history_detail_return_button", "history_type_return_button",

            "event_participant_tab_scroll_camera", "event_participant_tab_scroll",
            "participant_page_insert_label", "participant_page_input" });

        // Each group receives the transforms that later SetTab calls select by reference.
        m_overallTabGroup.AddTab(m_uiObjects["event_type_list_content"].transform);
        m_overallTabGroup.AddTab(m_uiObjects["event_history_list_content"].transform);
        m_overallTabGroup.AddTab(m_uiObjects["event_detail_content"].transform);

        m_periodTabGroup.AddTab(m_uiObjects["event_rank_tab"].transform);
        m_periodTabGroup.AddTab(m_uiObjects["event_participant_tab"].transform);
        m_periodTabGroup.AddTab(m_uiObjects["event_detail_tab"].transform);
        m_periodTabGroup.AddTab(m_uiObjects["event_goal_tab"].transform);

        // The three plain bars cover reward modes rank, goal and goal plus rank. The three
        // participant variants are the alliance versions. These names must match the ones built in
        // HandleEventWholeDetail.
        m_switchTabGroup.AddTab(m_uiObjects["button_group_rank"].transform);
        m_switchTabGroup.AddTab(m_uiObjects["button_group_goal"].transform);
        m_switchTabGroup.AddTab(m_uiObjects["button_group_goal_rank"].transform);
        m_switchTabGroup.AddTab(m_uiObjects["button_group_goal_participant"].transform);
        m_switchTabGroup.AddTab(m_uiObjects["button_group_rank_participant"].transform);
        m_switchTabGroup.AddTab(m_uiObjects["button_group_goal_rank_participant"].transform);

        // InitGroup runs before any button is added. The buttons of every bar then join this one
        // group, which ClickOnObject consults when a tab button is pressed.
        m_switchTabButtonGroup.InitGroup();
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_rank"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_rank"]["ranks_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal"]["goals_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank"]["ranks_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank"]["goals_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_participant"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_participant"]["goals_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_participant"]["participants_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_rank_participant"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_rank_participant"]["ranks_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_rank_participant"]["participants_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank_participant"]["details_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank_participant"]["ranks_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank_participant"]["goals_button"].transform);
        m_switchTabButtonGroup.AddButtonInGroup(m_uiObjects["button_group_goal_rank_participant"]["participants_button"].transform);

        // The type list and the history list use InstantianObjList with a scroll view and a
        // vertical direction. The other pools use ObjInstantian with only a parent. Every pool
        // gets a prefab loaded from prefabPath.
        m_typeListInstantianList.Init(m_uiObjects["event_type_list_content"]["event_type_list"].transform, m_uiObjects["event_type_list_content"]["event_type_item_list"].transform, ResourceManager.Load(prefabPath + "event_type_list_item") as GameObject, 220f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);

        // Both goal pools share goal_reward_item_list. Their items receive explicit positions from
        // CalculateNextPos as they are added.
        m_goalRewardInstantian.Init(m_uiObjects["event_goal_tab_scroll"]["goal_reward_item_list"].transform, ResourceManager.Load(prefabPath + "event_reward_goal_split_item") as GameObject, 0f, 0f, 1);
        m_goalRewardGoalInstantian.Init(m_uiObjects["event_goal_tab_scroll"]["goal_reward_item_list"].transform, ResourceManager.Load(prefabPath + "event_reward_brief_item") as GameObject, 0f, 0f, 1);

        // The rank, going and end reward pools share the same brief-item prefab and the same
        // layout arguments, and SetRewardItemValue fills all of them.
        m_rankRewardInstantian.Init(m_uiObjects["event_rank_tab_scroll"]["rank_reward_item_list"].transform, ResourceManager.Load(prefabPath + "event_reward_brief_item") as GameObject, 140f, 250f, 3);
        m_rankPlayerInstantian.Init(m_uiObjects["event_rank_tab_scroll"]["rank_player_item_list"].transform, ResourceManager.Load(prefabPath + "event_rank_player_item") as GameObject, 38f, 0f, 1);

        m_goingRewardInstantian.Init(m_uiObjects["root_event_going"]["reward_item_list"].transform, ResourceManager.Load(prefabPath + "event_reward_brief_item") as GameObject, 140f, 250f, 3);
        m_endRewardInstantian.Init(m_uiObjects["root_event_end"]["reward_item_list"].transform, ResourceManager.Load(prefabPath + "event_reward_brief_item") as GameObject, 140f, 250f, 3);

        m_ruleInstantian.Init(m_uiObjects["event_detail_tab_scroll"]["rule_item_list"].transform, ResourceManager.Load(prefabPath + "event_rule_item") as GameObject, 30f, 250f, 1);

        m_historyListInstantianList.Init(m_uiObjects["event_history_list_content"]["event_history_list"].transform, m_uiObjects["event_history_list_content"]["event_history_item_list"].transform, ResourceManager.Load(prefabPath + "event_history_item") as GameObject, 140f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);

        m_participantPlayerInstantian.Init(m_uiObjects["event_participant_tab_scroll"]["participant_player_item_list"].transform, ResourceManager.Load(prefabPath + "event_rank_player_item") as GameObject, 38f, 0f, 1);

        // Start positions are recorded here, before any tab has scrolled, so
        // HandleEventWholeDetail and the tab handlers can restore them later.
        m_detailCameraPos = m_uiObjects["event_detail_tab_scroll_camera"].transform.localPosition;
        m_goalCameraPos = m_uiObjects["event_goal_tab_scroll_camera"].transform.localPosition;
        m_rankCameraPos = m_uiObjects["event_rank_tab_scroll_camera"].transform.localPosition;
        m_participantCameraPos = m_uiObjects["event_participant_tab_scroll_camera"].transform.localPosition;

        // Both page inputs share one submit handler, which clamps the entered page against
        // lastPageIndex.
        m_uiObjects["participant_page_input"].inputCallBack = RankBoardPageSubmit;
        m_uiObjects["rank_page_input"].inputCallBack = RankBoardPageSubmit;
    }

    /// <summary>
    /// Opens only when the caller reports no network error. The data must carry a bool under
    /// "has_net_error" and, for HandleTypeListDetail, a List&lt;EventBreif&gt; under "type_list".
    /// </summary>
    public override IEnumerator view_open(Hashtable data)
    {
        bool has_net_error = (bool)data["has_net_error"];

        if (has_net_error)
            yield break;
        else
        {
            Util.SetActive(m_trans, true);
            play_tween.Play(true);
            HandleTypeListDetail(data);
        } 
    }


    /// <summary>
    /// 点击一级界面项
    /// </summary>
    private void view__d__d_event_type_list_item(Hashtable value)
    {
        // Entering a detail from the type list shows the return-to-list button, hides the
        // return-to-history button and allows the history button on the detail page.
        Hashtable param = new Hashtable();
        param.Add("event_detail", value["event_detail"]);
        param.Add("show_type_return", true);
        param.Add("show_history_return", false);
        param.Add("show_history_button", true);

        HandleEventWholeDetail(param);
    }

    /// <summary>
    /// 历史记录按钮 
    /// </summary>
    private void view_type_history_button(Hashtable param)
    {
        // History opened from the type list keeps a way back to the list but none back to a detail
        // page.
        Hashtable new_param = new Hashtable();
        new_param.Add("history_list", param["history_list"]);
        new_param.Add("show_type_return", true);
        new_param.Add("show_detail_return", false);

        HandleEventHistoryDetail(new_param);
    }


    /// <summary>
    /// 刷新界面 
    /// </summary>
    private void view_type_list_refresh(Hashtable data)
    {
        // A refresh reruns the full type-list build, which also starts the per-second countdown
        // again.
        HandleTypeListDetail(data);
    }

    /// <summary>
    /// 一级界面
    /// </summary>
    private void HandleTypeListDetail(Hashtable param)
    { 
        // Builds the type list in this order: title, content tab, rows, then the countdown. The
        // records and row transforms are kept in fields because UpdateEventTypeTime reuses them
        // every second.
        m_uiObjects["event_window_title"].text = DocmData.GetLabel(43000);

        m_overallTabGroup.SetTab(m_uiObjects["event_type_list_content"].transform); 

        m_typeListRecord = (List<EventBreif>)param["type_list"];

        // GopInstantiate fills m_newTypeTrans. The loop below indexes it up to the record count,
        // so the call must provide at least that many transforms.
        m_typeListInstantianList.GopInstantiate(m_typeListRecord.Count, ref m_newTypeTrans, true, false); 

        for (int i = 0, length = m_typeListRecord.Count; i < length; i++)
            SetMainEventItemValue(m_newTypeTrans[i], m_typeListRecord[i]);

        // The first update comes after one second and then every second. UpdateEventTypeTime stops
        // itself once the list content is hidden or a countdown runs out.
        InvokeRepeating("UpdateEventTypeTime", 1f, 1f);
    }

    /// <summary>
    /// Fills one type-list row from a brief: icon, texts, cross-server mark, background sprite and
    /// a highlight for status 1. For status -1 both the arrow and clickability are turned off. The
    /// time and reward markers start hidden and are switched on below.
    /// </summary>
    private void SetMainEventItemValue(Transform trans, EventBreif brief)
    {
        // The row name is built from the brief's type and uid, followed by the prefab name.
        trans.name = Util.AddParam(brief.type) + Util.AddParam(brief.uid) + "event_type_list_item";

        UITransform ui_trans = m_uiObjects[trans];

        ui_trans["detail_img"].icon = brief.iconName;
        ui_trans["event_type"].text = brief.typeString;
        ui_trans["event_title"].text = brief.name;
        ui_trans["cross_svr_img"].active = brief.isCrossSvr;
        ui_trans["type_bg"].sprite = GetEventTypeSpriteName(brief.type);
        ui_trans["light"].active = (brief.status == 1);

        ui_trans["event_time"].active = false;
        ui_trans["event_end"].active = false;
        ui_trans["event_reward_img"].active = false;
        ui_trans["button_arrow"].active = !(brief.status == -1);


        // With claimable history entries, the count is written to not_claim_num. With none, the
        // row's history button is hidden.
        if (brief.hisCanClaimCount > 0)
            ui_trans["not_claim_num"].text = brief.hisCanClaimCount.ToString();
        else
            ui_trans["type_history_button"].active = false;

        // For any status other than -1, the full EventDetail is fetched by uid. The reward marker
        // lights if any goal status is 0, which is the status SetGoalSplitItemValue shows with
        // label 43025. Example: goalStatus {1, 0, 2} lights the marker on reaching the second
        // entry.
        if (brief.status != -1)
        {
            EventDetail detail = EventModel.GetEventDetail(brief.uid);
            foreach (int r in detail.goalStatus)
            {
                if (r == 0)
                {
                    ui_trans["event_reward_img"].active = true;
                    break;
                }
            }
        }

        UiUtil.SetSelfClickable(trans, !(brief.status == -1));
        SetMainEventItemTimeValue(trans, brief);
    }

    /// <summary>
    /// Maps an event type to a background sprite name. Only type 1 gets a different sprite; every
    /// other type, including 0, gets the default.
    /// </summary>
    private string GetEventTypeSpriteName(int type)
    {
        switch (type)
        {
            case 0:
                return "2_0_6";
            case 1:
                return "2_0_7";
            default:
                return "2_0_6";
        } 
    }

    /// <summary>
    /// Writes the countdown or end text for one row and returns true when a running countdown has
    /// reached zero or less. Status 0 counts to starttime and status 1 to endtime, both measured
    /// against TimerManager.GameTime(). Statuses 2, 3 and -1 show a fixed label and never return
    /// true, and any other status leaves the widgets untouched. Example: endtime 1000 with game
    /// time 1003 gives -3 seconds, so the row reports out of time.
    /// </summary>
    private bool SetMainEventItemTimeValue(Transform trans, EventBreif brief)
    { 
        bool is_out_of_time = false;

        string time_value = string.Empty;
        int time_second = 0;

        UITransform ui_trans = m_uiObjects[trans];
        UITransform event_time = ui_trans["event_time"];
        UITransform event_end = ui_trans["event_end"];


        switch (brief.status)
        {
            case 0:
                // The cast to int drops fractions of a second before the value is formatted.
                time_second = (int)(brief.starttime - TimerManager.GameTime());
                time_value = Util.SecToString(time_second);
                event_time["label"].text = DocmData.GetLabel(43005);
                event_time["time"].text = time_value;
                event_time.active = true;
                event_end.active = false;
                if (time_second <= 0)
                    is_out_of_time = true;
                break;

            case 1:
                time_second = (int)(brief.endtime - TimerManager.GameTime());
                time_value = Util.SecToString(time_second);
                event_time["label"].text = DocmData.GetLabel(43006);
                event_time["time"].text = time_value;
                event_time.active = true;
                event_end.active = false;
                if (time_second <= 0)
                    is_out_of_time = true;
                break;
             
            case 2:
                event_end.text = DocmData.GetLabel(43007);
                event_time.active = false;
                event_end.active = true;
                break;

            case 3:
                event_end.text = DocmData.GetLabel(43008);
                event_time.active = false;
                event_end.active = true;
                break;

            case -1:
                event_end.text = DocmData.GetLabel(43003);
                event_time.active = false;
                event_end.active = true;
                break; 
        }

        return is_out_of_time;
    }

    /// <summary>
    /// Per-second tick for the type list. It stops as soon as the list content is inactive, so
    /// switching to history or a detail ends it. Otherwise it updates every row. If any row ran
    /// out, it stops and broadcasts Event/action_type_list_refresh with an empty table.
    /// </summary>
    private void UpdateEventTypeTime()
    {
        if (!m_uiObjects["event_type_list_content"].active)
        {
            this.CancelInvoke("UpdateEventTypeTime");
            return;
        }

        bool is_out_of_time = false;

        // Every row is updated before the method reacts, so all visible countdowns stay current
        // even when an early one has expired.
        for (int i = 0; i < m_typeListRecord.Count; i++)
        {
            if (SetMainEventItemTimeValue(m_newTypeTrans[i], m_typeListRecord[i]))
                is_out_of_time = true;
        }


        if (is_out_of_time)
        {
            this.CancelInvoke("UpdateEventTypeTime");
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_type_list_refresh"), new Hashtable());
        }
    }  

    /// <summary>
    /// 一情历史界面 ，
    /// </summary>
    private void HandleEventHistoryDetail(Hashtable param)
    {
        // Sets up the history list. The param must hold both return flags and a List<EventDetail>.
        // The title comes from the first entry's event type, so an empty list shows only the
        // no-event notice and the title keeps its previous text.
        bool show_type_return = (bool)param["show_type_return"];
        bool show_detail_return = (bool)param["show_detail_return"];
        List<EventDetail> history_list = (List<EventDetail>)param["history_list"];

        m_overallTabGroup.SetTab(m_uiObjects["event_history_list_content"].transform);

        m_uiObjects["history_type_return_button"].active = show_type_return;
        m_uiObjects["history_detail_return_button"].active = show_detail_return;

        if (history_list.Count == 0)
        {
            m_uiObjects["event_history_list_content"]["event_history_list"].active = false;
            m_uiObjects["event_history_list_content"]["no_event_notice"].active = true;
        }
        else
        {
            m_uiObjects["event_window_title"].text = DocmData.GetEventTypeTitle(history_list[0].eventType);

            m_uiObjects["event_history_list_content"]["event_history_list"].active = true;
            m_uiObjects["event_history_list_content"]["no_event_notice"].active = false;

            List<Transform> new_trans_list = new List<Transform>();
            // A fresh local list receives the pooled rows, which are then filled in step with
            // history_list.
            m_historyListInstantianList.GopInstantiate(history_list.Count, ref new_trans_list, true, false);

            for (int i = 0, length = history_list.Count; i < length; i++)
                SetHistoryItemValue(new_trans_list[i], history_list[i]);
        }
    }

    /// <summary>
    /// Fills one history row. The time text is label 43007 for status 2 and label 43008 for any
    /// other status. The claim button appears only for status 3 events whose EventModel reward
    /// status is 0.
    /// </summary>
    private void SetHistoryItemValue(Transform trans, EventDetail detail)
    {
        trans.name = Util.AddParam(detail.id) + "event_history_item";

        m_uiObjects[trans]["detail_img"].icon = detail.iconName;
        m_uiObjects[trans]["event_title"].text = detail.titleDes;
        m_uiObjects[trans]["event_desc"].text = detail.desc;

        int time_label_id;
        if (detail.status == 2)
            time_label_id = 43007;
        else
            time_label_id = 43008;
        m_uiObjects[trans]["event_time"].text = DocmData.GetLabel(time_label_id);

        m_uiObjects[trans]["cross_svr_img"].active = detail.isCrossServer;

        if (detail.status == 3 && EventModel.GetEventRewardStatus(detail) == 0)
            m_uiObjects[trans]["history_claim_button"].active = true;
        else
            m_uiObjects[trans]["history_claim_button"].active = false;
    }

    /// <summary>
    /// 继续查看历史活动详情
    /// </summary>
    private void view__d_event_history_item(Hashtable value)
    {
        // Entering a detail from history shows only the return-to-history button and hides the
        // history button on the detail page.
        Hashtable param = new Hashtable();
        param.Add("event_detail", value["event_detail"]);
        param.Add("show_type_return", false);
        param.Add("show_history_return", true);
        param.Add("show_history_button", false);

        HandleEventWholeDetail(param);
    }

    private void view_history_claim_button(Hashtable param)
    {
        // Re-renders the history list from the caller's data. It keeps whichever return buttons
        // are currently visible by reading their state back from the UI.
        Hashtable new_param = new Hashtable();
        new_param.Add("history_list", param["history_list"]);
        new_param.Add("show_type_return", m_uiObjects["history_type_return_button"].active);
        new_param.Add("show_detail_return", m_uiObjects["history_detail_return_button"].active);

        HandleEventHistoryDetail(new_param);
    }


    private void view_history_detail_return_button(Hashtable value)
    {
        // Going back from history to a detail uses the same flags as entering from the type list.
        Hashtable param = new Hashtable();
        param.Add("event_detail", value["event_detail"]);
        param.Add("show_type_return", true);
        param.Add("show_history_return", false);
        param.Add("show_history_button", true);

        HandleEventWholeDetail(param);
    }

    /// <summary>
    /// 历史记录
    /// </summary>
    private void view_history_type_return_button(Hashtable data)
    {
        // Returning to the type list rebuilds it from the passed data, which must contain
        // "type_list".
        HandleTypeListDetail(data);
    }


    // 进入活动的页面中
    private void HandleEventWholeDetail(Hashtable param)
    {
        //当前页可触发的所有属性
        bool show_type_return = (bool)param["show_type_return"];
        // The "show_history_return" key is read into show_detail_return and controls
        // detail_history_return_button.
        bool show_detail_return = (bool)param["show_history_return"];
        bool show_detail_history_button = (bool)param["show_history_button"];
        EventDetail detail = (EventDetail)param["event_detail"];

        // A detail carrying DEFAULT_EVENT_ID closes the window through an Event/action_close
        // broadcast instead of being shown. Every Handle* method that takes an event_detail
        // repeats this check.
        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        // The detail content becomes the visible top-level tab before its buttons and title are
        // set.
        m_overallTabGroup.SetTab(m_uiObjects["event_detail_content"].transform);

        m_uiObjects["detail_type_return_button"].active = show_type_return;
        m_uiObjects["detail_history_return_button"].active = show_detail_return;
        // 确定是否显示历史活动按钮
        mCanCheckHistory = show_detail_history_button;
        m_uiObjects["event_window_title"].text = DocmData.GetEventTypeTitle(detail.eventType);

        // Builds the bar name from the reward mode: 1 adds "_rank", 2 adds "_goal" and 3 adds
        // "_goal_rank". An alliance event then appends "_participant". Example: rewardMode 3 on an
        // alliance event selects button_group_goal_rank_participant, and rewardMode 2 on a
        // personal event selects button_group_goal.
        string button_group_tail = "button_group";
        switch (detail.rewardMode)
        {
            case 2:
                button_group_tail = button_group_tail + "_goal";
                break;
            case 1:
                button_group_tail = button_group_tail + "_rank";
                break;
            case 3:
                button_group_tail = button_group_tail + "_goal_rank";
                break;
        }

        if (detail.isAlliance)
            button_group_tail = button_group_tail + "_participant";

        Transform switch_tab = m_uiObjects[button_group_tail].transform;
        m_switchTabGroup.SetTab(switch_tab);

        // Marks the bar's details button and then fills the details tab directly, so a newly
        // entered event opens on its details page.
        m_switchTabButtonGroup.ClickOnObject(m_uiObjects[switch_tab]["details_button"].gameObject, true);

        // All four scroll cameras go back to the positions recorded in view_init, so tabs scrolled
        // for a previous event start from the recorded offset.
        m_uiObjects["event_participant_tab_scroll_camera"].transform.localPosition = m_participantCameraPos;
        m_uiObjects["event_rank_tab_scroll_camera"].transform.localPosition = m_rankCameraPos;
        m_uiObjects["event_goal_tab_scroll_camera"].transform.localPosition = m_goalCameraPos;
        m_uiObjects["event_detail_tab_scroll_camera"].transform.localPosition = m_detailCameraPos;


        // Only the detail object is forwarded, since the navigation flags have already been
        // applied above.
        Hashtable temp_param = new Hashtable();
        temp_param.Add("event_detail", detail);

        HandleEventDetailsDetail(temp_param);
    }

    /// <summary>
    /// Fills one reward item with icon, title and count. type_owner is shown only for reward type
    /// 15.
    /// </summary>
    private void SetRewardItemValue(Transform trans, Reward item)
    {
        m_uiObjects[trans]["icon"].icon = item.icon;
        m_uiObjects[trans]["type_name"].text = item.title;
        m_uiObjects[trans]["type_num"].text = item.count.ToString();
        m_uiObjects[trans]["type_owner"].active = (item.type == 15);
    }


    /// <summary>
    /// Going back from a detail to the type list rebuilds the list from the passed value.
    /// </summary>
    private void view_detail_type_return_button(Hashtable value)
    {
        HandleTypeListDetail(value);
    }

    private void view_detail_history_return_button(Hashtable param)
    {
        // History reached from a detail's return button shows the return-to-list button and hides
        // the return-to-detail button.
        Hashtable new_param = new Hashtable();
        new_param.Add("history_list", param["history_list"]);
        new_param.Add("show_type_return", true);
        new_param.Add("show_detail_return", false);

        HandleEventHistoryDetail(new_param);
    }

    private void view_detail_history_button(Hashtable param)
    {
        // History opened from a detail page shows only the return-to-detail button.
        Hashtable new_param = new Hashtable();
        new_param.Add("history_list", param["history_list"]);
        new_param.Add("show_type_return", false);
        new_param.Add("show_detail_return", true);

        HandleEventHistoryDetail(new_param);
    }

    /// <summary>
    /// The four tab-button handlers share one pattern. The clicked transform arrives under
    /// "button", and the tab is rebuilt only when ClickOnObject returns true for it. The same
    /// Hashtable is passed on, so it must also carry "event_detail".
    /// </summary>
    private void view_details_button(Hashtable value)
    {
        Transform button = (Transform)value["button"];

        if (m_switchTabButtonGroup.ClickOnObject(button.gameObject, false))
            HandleEventDetailsDetail(value);
    }

    private void view_goals_button(Hashtable value)
    {
        Transform button = (Transform)value["button"];

        if (m_switchTabButtonGroup.ClickOnObject(button.gameObject, false))
            HandleEventGoalDetail(value);
    }

    /// <summary>
    /// Entering the rank tab by button always reopens the board at page 1, because
    /// HandleEventRankDetail requests page 1.
    /// </summary>
    private void view_ranks_button(Hashtable value)
    {
        Transform button = (Transform)value["button"];

        if (m_switchTabButtonGroup.ClickOnObject(button.gameObject, false))
            HandleEventRankDetail(value);
    }

    private void view_participants_button(Hashtable value)
    {
        Transform button = (Transform)value["button"];

        if (m_switchTabButtonGroup.ClickOnObject(button.gameObject, false))
            HandleEventParticipantDetail(value);
    }

    /// <summary>
    /// 详情页
    /// </summary>
    private void HandleEventDetailsDetail(Hashtable param)
    {
        // Builds the details tab: swaps the lent camera, resets and layers the scroll camera, and
        // rebuilds base info, user state and rules while the camera is off. It then lays out the
        // three blocks and turns the camera back on.
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        m_periodTabGroup.SetTab(m_uiObjects["event_detail_tab"].transform);

        // The previous camera is returned to the manager before a new one is requested, so
        // m_cameraCtrlObj holds only the latest lent camera.
        UICameraManeger.GetInstance().ReturnCamera(m_cameraCtrlObj);
        m_cameraCtrlObj = UICameraManeger.GetInstance().GetCamera(m_trans, false, 0);


        m_uiObjects["event_detail_tab_scroll_camera"].transform.localPosition = m_detailCameraPos;

        // SetUILayerDepth ties the scroll content and its camera to the newly lent camera object,
        // so it must run after GetCamera.
        UICameraManeger.SetUILayerDepth(m_uiObjects["event_detail_tab_scroll"].transform, m_uiObjects["event_detail_tab_scroll_camera"].transform.gameObject, m_cameraCtrlObj);


        // The scroll camera takes the UI camera as its source and stays inactive until the content
        // below is built and positioned.
        m_uiObjects["event_detail_tab_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_uiObjects["event_detail_tab_scroll_camera"].active = false;


        // All three blocks are filled before the stacking calls. Those calls place
        // root_event_status 20 units under base_info and root_event_rule 10 units under the status
        // block.
        InitEventBaseInfo(detail);
        InitEventUserInfo(detail);
        InitEventRuleInfo(detail);

        UiUtil.SetWidgetUpDown(m_uiObjects["base_info"].transform, m_uiObjects["root_event_status"].transform, 20f, true);
        UiUtil.SetWidgetUpDown(m_uiObjects["root_event_status"].transform, m_uiObjects["root_event_rule"].transform, 10f, true);

        m_uiObjects["event_detail_tab_scroll_camera"].active = true;


    }

    /// <summary>
    /// 详情页——活动基本信息区域
    /// </summary>
    private void InitEventBaseInfo(EventDetail detail)
    {
        // Base info covers icon, title, description, cross-server mark, optional id, countdown and
        // history button, plus the player's score, rank and goal summaries.
        UITransform base_info = m_uiObjects["event_detail_tab_scroll"]["base_info"];

        base_info["detail_img"].icon = detail.iconName;
        base_info["event_title"].text = detail.titleDes;
        base_info["event_desc"].text = detail.desc;
        base_info["cross_svr_img"].active = detail.isCrossServer;

        // Const.isHideEventId hides the id label; otherwise the numeric id is shown.
        if (Const.isHideEventId)
            base_info["event_id"].active = false;
        else
            base_info["event_id"].text = detail.id.ToString();

        // mDetail must be set before the repeating timer starts, because UpdateEventDetailTime
        // reads it.
        mDetail = detail;
        SetDetailEventItemTimeValue(base_info.transform, detail);
        // Uses the same one-second cadence as the type list. The tick stops itself when the scroll
        // area is inactive or the countdown ends.
        InvokeRepeating("UpdateEventDetailTime", 1f, 1f);

        if (mCanCheckHistory)
        {
            m_uiObjects["event_detail_tab"]["detail_history_button"].active = true;
            // The badge counts claimable rewards across history events of the same event type and
            // is hidden when that count is zero.
            int claim_num = EventModel.GetTotalCanClaim(EventModel.GetHistoryEventsByType(detail.eventType));
            if (claim_num > 0)
                m_uiObjects["event_detail_tab"]["detail_history_button"]["claim_num_tip"].text = claim_num.ToString();
            else
                m_uiObjects["event_detail_tab"]["detail_history_button"]["claim_num_tip"].active = false;
        }
        else
        {
            m_uiObjects["event_detail_tab"]["detail_history_button"].active = false;
        }

        // score_desc joins label 43013 with the raw self score.
        m_uiObjects["event_detail_tab"]["score_desc"].text = DocmData.GetLabel(43013) + detail.selfPlayer.score;

        // Goal-only events (rewardMode 2) hide the rank line. Otherwise the rank shows "--" until
        // the player has a positive score; for example, score 0 with rank 5 still shows "--". The
        // line turns yellow when selfStatus is 0.
        if (detail.rewardMode == 2)
        {
            m_uiObjects["event_detail_tab"]["rank_desc"].active = false;
        }
        else
        {
            m_uiObjects["event_detail_tab"]["rank_desc"].active = true;
            string desc_rank = "--";
            if (detail.rewardMode != 2 && detail.selfPlayer.score > 0)
            {
                desc_rank = detail.selfPlayer.rank.ToString();
            }
            m_uiObjects["event_detail_tab"]["rank_desc"].text = DocmData.GetLabel(43015) + desc_rank;

            Color desc_color = Color.white;
            if (detail.selfStatus == 0)
                desc_color = Color.yellow;
            m_uiObjects["event_detail_tab"]["rank_desc"].color = desc_color;
        }

        // Rank-only events (rewardMode 1) hide the goal line. Otherwise the reached count is the
        // run of leading goals whose endIndex the score meets, stopping at the first unmet one.
        // Example: endIndex 100, 300, 600 with score 350 gives "2/3", and the line turns yellow if
        // goalStatus[1] is 0. The indexing assumes goalStatus has one entry per goal.
        if (detail.rewardMode == 1)
        {
            m_uiObjects["event_detail_tab"]["goal_desc"].active = false;
        }
        else
        {
            m_uiObjects["event_detail_tab"]["goal_desc"].active = true;
            int i = 0;
            foreach (EventReward goal in detail.goals)
            {
                if (detail.selfPlayer.score >= goal.endIndex)
                    i += 1;
                else
                    break;
            }
            m_uiObjects["event_detail_tab"]["goal_desc"].text = DocmData.GetLabel(43014) + i + "/" + detail.goals.Count;


            Color desc_color = Color.white;
            if (i > 0 && detail.goalStatus[i - 1] == 0)
                desc_color = Color.yellow;
            m_uiObjects["event_detail_tab"]["goal_desc"].color = desc_color;
        }
    }

    /// <summary>
    /// 详情页——活动用户状态区域
    /// </summary>
    private void InitEventUserInfo(EventDetail detail)
    {
        // All three status roots start hidden so that only the one matching the event status is
        // shown.
        m_uiObjects["root_event_not_begin"].active = false;
        m_uiObjects["root_event_going"].active = false;
        m_uiObjects["root_event_end"].active = false;

        if (detail.status == 0) //未开始
        {
            m_uiObjects["root_event_not_begin"].active = true;

        }
        else if (detail.status == 1 || detail.status == 2) //活动中
        {
            m_uiObjects["root_event_going"].active = true;
            // An alliance event the player has not joined shows the not-joined block instead of
            // any rewards.
            if (detail.isAlliance && !AllianceModel.HasJoin())
            {
                m_uiObjects["root_event_going"]["root_alliance_not_join"].active = true;
                m_uiObjects["root_event_going"]["root_event_has_reward"].active = false;
            }
            else
            {
                m_uiObjects["root_event_going"]["root_alliance_not_join"].active = false;

                int reward_status = EventModel.GetEventRewardStatus(detail); //获取当前的目标状态情况
                // Rank-only events, or a reward status other than 0, hide the reward block.
                // Otherwise the first goal with status 0 supplies the rewards and the tip with its
                // 1-based number; for example, goalStatus {1, 0} names goal 2. If no entry is 0,
                // reward_list stays empty and no items are created.
                if (detail.rewardMode == 1 || reward_status != 0)
                {
                    m_uiObjects["root_event_going"]["root_event_has_reward"].active = false;
                }
                else
                {
                    List<Reward> reward_list = new List<Reward>();

                    for (int i = 0, length = detail.goalStatus.Count; i < length; i++)
                    {
                        if (detail.goalStatus[i] == 0)
                        {
                            reward_list = EventModel.GetSelfReward(detail.goals[i].Reward);
                            m_uiObjects["root_event_going"]["root_event_has_reward"]["rewards_tip"].text = DocmData.GetEscLabel(43016, (i + 1).ToString());
                            break;
                        }

                    }

                    // One item is created per reward. The grey background is then sized around
                    // them with padding vector (20, 10), and the reward list is placed 10 below
                    // the claim button.
                    List<Transform> new_trans_list = new List<Transform>();
                    m_goingRewardInstantian.Instantiate(reward_list.Count, ref new_trans_list);

                    for (int i = 0, length = reward_list.Count; i < length; i++)
                        SetRewardItemValue(new_trans_list[i], reward_list[i]);

                    UiUtil.SetBackgroundHeight(m_uiObjects["root_event_going"]["reward_list"]["reward_item_list"].transform, m_uiObjects["root_event_going"]["reward_list"]["grey_bg"].transform, new Vector2(20f, 10f));
                    UiUtil.SetWidgetUpDown(m_uiObjects["root_event_going"]["root_event_has_reward"]["claim_reward_button"].transform, m_uiObjects["root_event_going"]["root_event_has_reward"]["reward_list"].transform, 10f, true);
                }
            }
        }
        else //结束了
        {
            m_uiObjects["root_event_end"].active = true;

            // Ended events branch on the reward status. Status 0 lists the unclaimed rewards with
            // a claim button, status 1 lists the player's own rewards without a button, and any
            // other value shows a no-reward message chosen below.
            int reward_status = EventModel.GetEventRewardStatus(detail); //获取活动领取奖励的状态

            if (reward_status == 0) //有可领取的奖励
            {
                m_uiObjects["root_event_end"]["root_event_has_reward"]["claim_reward_button"].active = true;
                m_uiObjects["root_event_end"]["root_event_no_reward"].active = false;
                m_uiObjects["root_event_end"]["root_event_has_reward"].active = true;

                if (detail.isAlliance) //如果是联盟活动，此处显示的内容不一样
                {
                    m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].text = DocmData.GetLabel(43038);
                }
                else
                {
                    m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].active = false;
                }


                // Items are stacked as tip, then the claim button 10 below it, then the reward
                // list 10 below the button. For personal events the tip is hidden but still serves
                // as the anchor.
                List<Reward> reward_list = EventModel.GetUnClaimReward(detail);

                List<Transform> new_trans_list = new List<Transform>();
                m_endRewardInstantian.Instantiate(reward_list.Count, ref new_trans_list);

                for (int i = 0, length = reward_list.Count; i < length; i++)
                    SetRewardItemValue(new_trans_list[i], reward_list[i]);

                UiUtil.SetBackgroundHeight(m_uiObjects["root_event_end"]["root_event_has_reward"]["reward_item_list"].transform, m_uiObjects["root_event_end"]["root_event_has_reward"]["grey_bg"].transform, new Vector2(20f, 10f));
                UiUtil.SetWidgetUpDown(m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].transform, m_uiObjects["root_event_end"]["root_event_has_reward"]["claim_reward_button"].transform, 10f, true);
                UiUtil.SetWidgetUpDown(m_uiObjects["root_event_end"]["root_event_has_reward"]["claim_reward_button"].transform, m_uiObjects["root_event_end"]["root_event_has_reward"]["reward_list"].transform, 10f, true);
            }
            else if (reward_status == 1) //没奖励
            {
                m_uiObjects["root_event_end"]["root_event_no_reward"].active = false;
                m_uiObjects["root_event_end"]["root_event_has_reward"].active = true;
                m_uiObjects["root_event_end"]["root_event_has_reward"]["claim_reward_button"].active = false;

                if (detail.isAlliance) //如果是联盟活动，此处显示的内容不一样
                {
                    m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].text = DocmData.GetLabel(43039);
                }
                else
                {
                    m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].text = DocmData.GetLabel(43019);
                }


                // For status 1 the list comes from the player's own reward record and sits 10
                // below the tip, since there is no claim button.
                List<Reward> reward_list = EventModel.GetSelfReward(detail.selfPlayer.reward);

                List<Transform> new_trans_list = new List<Transform>();
                m_endRewardInstantian.Instantiate(reward_list.Count, ref new_trans_list);

                for (int i = 0, length = reward_list.Count; i < length; i++)
                    SetRewardItemValue(new_trans_list[i], reward_list[i]);

                UiUtil.SetBackgroundHeight(m_uiObjects["root_event_end"]["root_event_has_reward"]["reward_item_list"].transform, m_uiObjects["root_event_end"]["root_event_has_reward"]["grey_bg"].transform, new Vector2(20f, 10f));
                UiUtil.SetWidgetUpDown(m_uiObjects["root_event_end"]["root_event_has_reward"]["rewards_tip"].transform, m_uiObjects["root_event_end"]["root_event_has_reward"]["reward_list"].transform, 10f, true);
            }
            else //没有可以领的了
            {
                // The no-reward message depends on the event kind. For alliance events, a positive
                // score with alliance rewards gives 43042 if EventModel says the player joined and
                // 43040 if not. A positive score without alliance rewards gives 43041, a
                // nonpositive score with uid above 0 gives 43059, and anything else gives 43060.
                // Personal events give 43060 for reward status 3 and 43020 for any other status.
                m_uiObjects["root_event_end"]["root_event_no_reward"].active = true;
                m_uiObjects["root_event_end"]["root_event_has_reward"].active = false;

                bool has_alliance_reward = false;

                if (EventModel.GetAllianceReward(detail.selfPlayer.reward).Count > 0)
                    has_alliance_reward = true;

                int reward_tip_label_id = 0;

                if (detail.isAlliance) //联盟活动
                {

                    if (detail.selfPlayer.score > 0)
                    {
                        if (has_alliance_reward)
                        {
                            if (EventModel.HasSelfJoinEvent(detail))
                            {
                                reward_tip_label_id = 43042;
                            }
                            else
                            {
                                reward_tip_label_id = 43040;
                            }
                        }
                        else
                        {
                            reward_tip_label_id = 43041;
                        }
                    }
                    else if (detail.selfPlayer.uid > 0)
                    {
                        reward_tip_label_id = 43059;
                    }
                    else
                    {
                        reward_tip_label_id = 43060;
                    }

                }
                else //个人活动
                {
                    if (reward_status == 3)
                    {
                        reward_tip_label_id = 43060;
                    }
                    else
                    {
                        reward_tip_label_id = 43020;
                    }

                }

                m_uiObjects["root_event_end"]["root_event_no_reward"]["rewards_tip"].text = DocmData.GetLabel(reward_tip_label_id);
            }
        }
    }


    /// <summary>
    /// Rules are hidden for status 3. Otherwise each score rule gets one row with its label and its
    /// score formatted through label 10134, and the grey background is sized to the rows with no
    /// padding.
    /// </summary>
    private void InitEventRuleInfo(EventDetail detail)
    {
        if (detail.status == 3)
        {
            m_uiObjects["event_detail_tab_scroll"]["root_event_rule"].active = false;
        }
        else
        {
            m_uiObjects["event_detail_tab_scroll"]["root_event_rule"].active = true;
            List<Transform> new_trans_list = new List<Transform>();
            m_ruleInstantian.Instantiate(detail.scoreRules.Count, ref new_trans_list);
            for (int i = 0, length = detail.scoreRules.Count; i < length; i++)
            {
                m_uiObjects[new_trans_list[i]]["item_brief"].text = detail.scoreRules[i].label;
                m_uiObjects[new_trans_list[i]]["item_score"].text = DocmData.GetEscLabel(10134, detail.scoreRules[i].score.ToString());
            }

            UiUtil.SetBackgroundHeight(m_uiObjects["event_detail_tab_scroll"]["root_event_rule"]["rule_item_list"].transform, m_uiObjects["event_detail_tab_scroll"]["root_event_rule"]["grey_bg"].transform, Vector2.zero);
        }
    }

    /// <summary>
    /// Per-second tick for the single event in mDetail. It mirrors UpdateEventTypeTime and
    /// broadcasts Event/action_detail_refresh when the countdown reaches zero.
    /// </summary>
    private void UpdateEventDetailTime()
    {
        // Switching to another tab or leaving the detail page deactivates this scroll area, which
        // ends the tick here.
        if (!m_uiObjects["event_detail_tab_scroll"].active)
        {
            this.CancelInvoke("UpdateEventDetailTime");
            return;
        }

        Transform detail_base_info = m_uiObjects["event_detail_tab_scroll"]["base_info"].transform;
        bool is_out_of_time = SetDetailEventItemTimeValue(detail_base_info, mDetail);

        if (is_out_of_time)
        {
            this.CancelInvoke("UpdateEventDetailTime");
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_detail_refresh"), new Hashtable());
        }
    }

    /// <summary>
    /// Applies the same status rules as SetMainEventItemTimeValue but reads campaignStartAt and
    /// campaignEndAt from the EventDetail. It returns true only for status 0 or 1 with zero or
    /// fewer seconds left.
    /// </summary>
    private bool SetDetailEventItemTimeValue(Transform detail, EventDetail item)
    {
        bool is_out_of_time = false;

        string time_value = string.Empty;
        int time_second = 0;

        UITransform detail_child = m_uiObjects[detail];
        UITransform event_time = detail_child["event_time"];
        UITransform event_end = detail_child["event_end"];

        switch (item.status)
        {
            case 0:
                time_second = (int)(item.campaignStartAt - TimerManager.GameTime());
                time_value = Util.SecToString(time_second);
                event_time["label"].text = DocmData.GetLabel(43005);
                event_time["time"].text = time_value;
                event_time.active = true;
                event_end.active = false;
                if (time_second <= 0)
                    is_out_of_time = true;
                break;

            case 1:
                time_second = (int)(item.campaignEndAt - TimerManager.GameTime());
                time_value = Util.SecToString(time_second);
                event_time["label"].text = DocmData.GetLabel(43006);
                event_time["time"].text = time_value;
                event_time.active = true;
                event_end.active = false;
                if (time_second <= 0)
                    is_out_of_time = true;
                break;
          
            case 2:
                event_end.text = DocmData.GetLabel(43007);
                event_time.active = false;
                event_end.active = true;
                break;

            case 3:
                event_end.text = DocmData.GetLabel(43008);
                event_time.active = false;
                event_end.active = true;
                break;

            case -1:
                event_end.text = DocmData.GetLabel(43003);
                event_time.active = false;
                event_end.active = true;
                break;
        }

        return is_out_of_time;
    }

    /// <summary>
    /// Rebuilds the details tab from a value that must carry "event_detail".
    /// </summary>
    private void view_detail_refresh(Hashtable value)
    {
        HandleEventDetailsDetail(value);
    }


    /// <summary>
    /// 目标信息界面
    /// </summary>
    private void HandleEventGoalDetail(Hashtable param)
    {
        // Builds the goal tab: the same camera swap as the details tab, a progress bar with one
        // point per goal threshold, and a points tip. It then places the goal headers and their
        // rewards by hand.
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        m_periodTabGroup.SetTab(m_uiObjects["event_goal_tab"].transform);

        UICameraManeger.GetInstance().ReturnCamera(m_cameraCtrlObj);
        m_cameraCtrlObj = UICameraManeger.GetInstance().GetCamera(m_trans, false, 0);

        m_uiObjects["event_goal_tab_scroll_camera"].transform.localPosition = m_goalCameraPos;

        UICameraManeger.SetUILayerDepth(m_uiObjects["event_goal_tab_scroll"].transform, m_uiObjects["event_goal_tab_scroll_camera"].transform.gameObject, m_cameraCtrlObj);


        m_uiObjects["event_goal_tab_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_uiObjects["event_goal_tab_scroll_camera"].active = false;

        // The thresholds are the goals' endIndex values in list order, and the bar receives the
        // current self score to place against them.
        List<int> progress_point = new List<int>();
        foreach (EventReward goal in detail.goals)
        {
            progress_point.Add(goal.endIndex);
        }
        MyProgress progress_bar = m_uiObjects["event_goal_tab_scroll"]["point_progress_bar"].transform.GetComponent<MyProgress>();
        progress_bar.InitProgress(progress_point, detail.selfPlayer.score);


        int label_id;
        // Alliance events use label 43044 for the points tip and personal events use 43021; both
        // insert the self score.
        if (detail.isAlliance)
        {
            label_id = 43044;
        }
        else
        {
            label_id = 43021;
        }

        string point_label = DocmData.GetEscLabel(label_id, detail.selfPlayer.score.ToString());

        m_uiObjects["event_goal_tab_scroll"]["point_tips"].text = point_label;

        // Both pools are cleared and the cursor is reset so CalculateNextPos starts from (0, 0).
        // Without the reset, positions would continue below the previous build.
        m_goalRewardInstantian.Clear();
        m_goalRewardGoalInstantian.Clear();
        goalSplitPosx = 0;
        goalSplitPosy = 0;

        List<EventReward> event_reward = detail.goals;

        for (int i = 0; i < event_reward.Count; i++)
        {
            EventReward des_goal = event_reward[i];
            List<Reward> rewardRecord = des_goal.Reward;

            Transform goal_trans = m_goalRewardInstantian.AddItem();
            // goalStatus is read at the same index as goals, so the two lists must be the same
            // length.
            SetGoalSplitItemValue(goal_trans, des_goal.endIndex, detail.selfPlayer.score, detail.goalStatus[i]);    // 等级，得分，是否领奖

            // CalculateNextPos moves the shared cursor, so each header must be placed before its
            // own rewards, in this interleaved order.
            goal_trans.localPosition = CalculateNextPos(true, i);

            for (int j = 0; j < rewardRecord.Count; j++)
            {
                Reward r = rewardRecord[j];
                Transform dis_trans = m_goalRewardGoalInstantian.AddItem();
                SetRewardItemValue(dis_trans, r);

                // The reward index j restarts at 0 for each goal, which starts a new three-column
                // block under each header.
                dis_trans.localPosition = CalculateNextPos(false, j);
            }

        }

        // The background is sized only after every header and reward has been placed.
        UiUtil.SetBackgroundHeight(m_uiObjects["event_goal_tab_scroll"]["goal_reward_item_list"].transform, m_uiObjects["event_goal_tab_scroll"]["grey_bg"].transform, new Vector2(20f, 10f));

        m_uiObjects["event_goal_tab_scroll_camera"].active = true;
    }

    /// <summary>
    /// Sets a goal header's point label and its state. Status 0 and status 1 both show the reached
    /// panel, with labels 43025 and 43027. Any other status shows the reaching panel with 43026.
    /// </summary>
    private void SetGoalSplitItemValue(Transform trans, int point, int cur_score, int item_status)
    {
        m_uiObjects[trans]["point"].text = DocmData.GetEscLabel(43024, point.ToString());

        if (item_status == 0) //可领取
        {
            m_uiObjects[trans]["reached"].active = true;
            m_uiObjects[trans]["reaching"].active = false;
            m_uiObjects[trans]["reached"]["label"].text = DocmData.GetLabel(43025);
        }
        else if (item_status == 1) //没机会了
        {
            m_uiObjects[trans]["reached"].active = true;
            m_uiObjects[trans]["reaching"].active = false;
            m_uiObjects[trans]["reached"]["label"].text = DocmData.GetLabel(43027);
        }
        else
        {
            m_uiObjects[trans]["reached"].active = false;
            m_uiObjects[trans]["reaching"].active = true;
            m_uiObjects[trans]["reaching"]["label"].text = DocmData.GetLabel(43026);
        }
    }

    /// <summary>
    /// Returns the next item position by moving the shared cursor. Headers sit at x 0 and drop 5
    /// for the first and 90 (half of 170 plus 5) for later ones. Rewards fill three columns at x
    /// -242, 0 and 242; the first reward drops 90 below its header, and every later multiple of
    /// three starts a row 170 lower. Example: header 0 at y -5, rewards 0 to 2 at y -95, reward 3
    /// at y -265, header 1 at y -355, all with z -10.
    /// </summary>
    private Vector3 CalculateNextPos(bool is_split_item, int itemIndex)
    {

        if (is_split_item)
        {
            goalSplitPosx = 0;

            goalSplitPosy = goalSplitPosy - ((itemIndex == 0 ? 0 : 1) * SPLIT_INTERVAL / 2f + 5);
        }
        else
        {
            switch (itemIndex % 3)
            {
                case 0:
                    goalSplitPosx = -GOAL_DIS_WIDTH;
                    break;
                case 1:
                    goalSplitPosx = 0;
                    break;
                case 2:
                    goalSplitPosx = GOAL_DIS_WIDTH;
                    break;
            }

            // Only two cases move y: index 0 adds GOAL_DIS_HEIGHT, and nonzero multiples of 3 add
            // SPLIT_INTERVAL. All other indices stay on the current row.
            goalSplitPosy = goalSplitPosy - ((itemIndex == 0 ? 1 : 0) * GOAL_DIS_HEIGHT + (itemIndex != 0 && itemIndex % 3 == 0 ? 1 : 0) * SPLIT_INTERVAL);
        }

        return new Vector3(goalSplitPosx, goalSplitPosy, -10);
    }

    /// <summary>
    /// 排行信息界面
    /// </summary> 
    private void HandleEventRankDetail(Hashtable param)
    {
        // Builds the rank tab with the same camera swap, then a reward block, the ranking list
        // placed under it, the update-time tip and page 1 of the board.
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        m_periodTabGroup.SetTab(m_uiObjects["event_rank_tab"].transform);

        UICameraManeger.GetInstance().ReturnCamera(m_cameraCtrlObj);
        m_cameraCtrlObj = UICameraManeger.GetInstance().GetCamera(m_trans, false, 0);

        m_uiObjects["event_rank_tab_scroll_camera"].transform.localPosition = m_rankCameraPos;

        UICameraManeger.SetUILayerDepth(m_uiObjects["event_rank_tab_scroll"].transform, m_uiObjects["event_rank_tab_scroll_camera"].transform.gameObject, m_cameraCtrlObj);

        m_uiObjects["event_rank_tab_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_uiObjects["event_rank_tab_scroll_camera"].active = false;

        // rank_reward_trans ends up as whichever of the no-reward tip or the reward root is
        // visible, and the ranking list is placed 10 below it.
        Transform rank_reward_trans = null;
        bool is_rewards_tip = false;


        //排行信息栏界面

        List<Reward> shown_reward = new List<Reward>();
        // Ended events (status 3) show EventModel.GetRankReward with a condition label: 43050 for
        // alliance events and 43049 otherwise. Other events show the rewards of rankRewards[0], so
        // that list must not be empty.
        if (detail.status == 3)
        {
            int reward_condition;
            if (detail.isAlliance)
                reward_condition = 43050;   //根据参加奖励发奖提示
            else
                reward_condition = 43049;   //根据上榜奖励发奖提示
            m_uiObjects["event_rank_tab_scroll"]["no_reward_tips"].text = DocmData.GetLabel(reward_condition);
            shown_reward.AddRange(EventModel.GetRankReward(detail));
            is_rewards_tip = true;
        }
        else
        {
            shown_reward.AddRange(detail.rankRewards[0].Reward);     //self_rewards
        }

        // An ended event with nothing to show replaces the reward root with a no-reward tip: 43047
        // for alliance events and 43035 for personal ones.
        if (detail.status == 3 && shown_reward.Count == 0)
        {
            rank_reward_trans = m_uiObjects["event_rank_tab_scroll"]["no_reward_tips"].transform;
            m_uiObjects["event_rank_tab_scroll"]["no_reward_tips"].active = true;

            int reward_tip;
            if (detail.isAlliance)
                reward_tip = 43047;    //没有参加结算奖励提示
            else
                reward_tip = 43035;       //当前个人活动无领取提示

            m_uiObjects["event_rank_tab_scroll"]["no_reward_tips"].text = DocmData.GetLabel(reward_tip);

            m_uiObjects["event_rank_tab_scroll"]["rank_reward_root"].active = false;
        }
        else
        {
            rank_reward_trans = m_uiObjects["event_rank_tab_scroll"]["rank_reward_root"].transform;
            m_uiObjects["event_rank_tab_scroll"]["rank_reward_root"].active = true;

            m_uiObjects["event_rank_tab_scroll"]["no_reward_tips"].active = false;


            // The heading above the rewards uses the ended-event condition label when
            // is_rewards_tip is set, and label 43028 otherwise.
            if (detail.isAlliance)
                m_uiObjects["event_rank_tab_scroll"]["self_or_top_tips"].text = DocmData.GetLabel(is_rewards_tip ? 43050 : 43028);
            else
                m_uiObjects["event_rank_tab_scroll"]["self_or_top_tips"].text = DocmData.GetLabel(is_rewards_tip ? 43049 : 43028);

            List<Transform> new_trans = new List<Transform>();
            m_rankRewardInstantian.Instantiate(shown_reward.Count, ref new_trans);

            for (int i = 0; i < shown_reward.Count; i++)
                SetRewardItemValue(new_trans[i], shown_reward[i]);

            UiUtil.SetBackgroundHeight(m_uiObjects["event_rank_tab_scroll"]["rank_reward_item_list"].transform, m_uiObjects["event_rank_tab_scroll"]["reward_bg"].transform, Vector2.zero);
            // After sizing, the background is moved 7 units down.
            m_uiObjects["event_rank_tab_scroll"]["reward_bg"].transform.localPosition += Vector3.down * 7;
        }

        // 调整排行榜位置
        UiUtil.SetWidgetUpDown(rank_reward_trans, m_uiObjects["event_rank_tab_scroll"]["all_rank_user_list"].transform, 10f, true);

        //排行倒计时
        m_uiObjects["event_rank_tab_scroll"]["rank_tips"].text = DocmData.GetLabel(43030) + Util.GetTimeString(detail.updateTime);


        //排行榜界面
        Hashtable temp_param = new Hashtable();
        temp_param.Add("event_detail", detail);
        // The board opens at page 1 whenever the rank tab is entered.
        temp_param.Add("cur_page", 1);

        HandleRefreshRankBoard(temp_param);

        m_uiObjects["event_rank_tab_scroll_camera"].active = true;
    }

    /// <summary>
    /// Shows one page of detail.rankResult plus the player's own row. Paging handlers pass a
    /// Hashtable with "cur_page" as an int and "event_detail". The method also sets lastPageIndex,
    /// which RankBoardPageSubmit uses as its upper bound.
    /// </summary>
    private void HandleRefreshRankBoard(Hashtable param)
    {
        int cur_page = (int)param["cur_page"];
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        List<EventPlayer> show_list = new List<EventPlayer>(0);
        List<EventPlayer> list_record = detail.rankResult;
        EventPlayer self_rank_data = detail.selfPlayer;

        int player_list_count = list_record.Count;

        int max_item_per_page = Const.LIST_MAX_COUNT;

        UITransform dynamic_board = m_uiObjects["event_rank_tab_scroll"]["all_rank_user_list"];

        // Ceiling division: with a page size of 20 and 45 entries, (45 + 19) / 20 gives 3 pages.
        // An empty list still counts as 1 page.
        lastPageIndex = (player_list_count + max_item_per_page - 1) / max_item_per_page;
        if (lastPageIndex == 0)
            lastPageIndex = 1;

        // The labels show cur_page as passed in, before the index clamping below.
        m_uiObjects["rank_page_insert_label"].text = cur_page.ToString();
        m_uiObjects["rank_page_input"].text = cur_page.ToString();

        //数据源
        int begin_index = Mathf.Min(player_list_count - 1, (cur_page - 1) * max_item_per_page);
        // Clamps the start index into the list. Example with page size 20 and 45 entries: page 3
        // starts at 40 and takes 5, and page 5 starts at 44 and takes 1. An empty list gives -1,
        // which Max turns into 0, so GetRange receives the valid empty range (0, 0).
        begin_index = Mathf.Max(0, begin_index);

        int get_count = Mathf.Min(max_item_per_page, player_list_count - begin_index);

        show_list.AddRange(list_record.GetRange(begin_index, get_count));

        List<Transform> new_trans = new List<Transform>();
        m_rankPlayerInstantian.Instantiate(show_list.Count, ref new_trans);

        // Column heading: cross-server boards use 43052 for alliances and 43051 for players, and
        // same-server boards use 43046 and 43032.
        if (detail.isCrossServer)
        {
            //判断是否是联盟排行 
            int new_lable;
            if (detail.isAlliance)
                new_lable = 43052;  //"联盟名&联盟简称",
            else
                new_lable = 43051;  //"玩家名&联盟简称",
            dynamic_board["title_bar"]["name_label"].text = DocmData.GetLabel(new_lable);
        }
        else
        {
            int new_label;
            if (detail.isAlliance)
                new_label = 43046;  //联盟
            else
                new_label = 43032;
            dynamic_board["title_bar"]["name_label"].text = DocmData.GetLabel(new_label);
        }

        // The self row shows name, score and rank only with a positive score. Otherwise rank and
        // score are hidden and the name slot carries label 43059 for alliance events or 43034
        // otherwise. Cross-server names join name and alliance tag with "&" inside label 43053.
        if (self_rank_data.score > 0)
        {
            string self_name = self_rank_data.name;
            if (detail.isCrossServer)
                self_name = DocmData.GetEscLabel(43053, self_rank_data.name + "&" + self_rank_data.allianceTag);

            dynamic_board["self"]["rank_label"].active = true;
            dynamic_board["self"]["might_label"].active = true;
            dynamic_board["self"]["name_label"].text = self_name;
            dynamic_board["self"]["might_label"].text = self_rank_data.score.ToString();
            dynamic_board["self"]["rank_label"].text = self_rank_data.rank.ToString();
        }
        else
        {
            dynamic_board["self"]["rank_label"].active = false;
            dynamic_board["self"]["might_label"].active = false;

            //userName
            int new_label;
            if (detail.isAlliance)
                new_label = 43059;
            else
                new_label = 43034;   //您的排名大于1000，即为无排名
            dynamic_board["self"]["name_label"].text = DocmData.GetLabel(new_label);
        }

        // new_trans is filled in step with show_list, one pooled row per shown player.
        for (int trans_id = 0; trans_id < show_list.Count; trans_id++)
        {
            EventPlayer value = show_list[trans_id];
            Transform trans = new_trans[trans_id];

            string show_name = value.name;
            if (detail.isCrossServer)
                show_name = DocmData.GetEscLabel(43053, value.name + "&" + value.allianceTag);

            m_uiObjects[trans]["rank_label"].text = value.rank.ToString();
            m_uiObjects[trans]["name_label"].text = show_name;
            m_uiObjects[trans]["might_label"].text = value.score.ToString();
        }
    }

    /// <summary>
    /// All five rank paging handlers forward their data unchanged, so each button must supply its
    /// own "cur_page" and "event_detail".
    /// </summary>
    private void view_rank_go_page_button(Hashtable param)
    {
        HandleRefreshRankBoard(param);
    }

    private void view_rank_forward_page_button(Hashtable param)
    {
        HandleRefreshRankBoard(param);
    }

    private void view_rank_first_page_button(Hashtable param)
    {
        HandleRefreshRankBoard(param);
    }

    private void view_rank_last_page_button(Hashtable param)
    {
        HandleRefreshRankBoard(param);
    }

    private void view_rank_next_page_button(Hashtable param)
    {
        HandleRefreshRankBoard(param);
    }

    /// <summary>
    /// 参与人界面
    /// </summary>
    /// <param name="param"></param>
    private void HandleEventParticipantDetail(Hashtable param)
    {
        // Builds the participant tab like the rank tab but without a reward block. It shows the
        // update-time tip and page 1 of detail.participants.
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        m_periodTabGroup.SetTab(m_uiObjects["event_participant_tab"].transform);

        UICameraManeger.GetInstance().ReturnCamera(m_cameraCtrlObj);
        m_cameraCtrlObj = UICameraManeger.GetInstance().GetCamera(m_trans, false, 0);

        m_uiObjects["event_participant_tab_scroll_camera"].transform.localPosition = m_participantCameraPos;

        UICameraManeger.SetUILayerDepth(m_uiObjects["event_participant_tab_scroll"].transform, m_uiObjects["event_participant_tab_scroll_camera"].transform.gameObject, m_cameraCtrlObj);

        m_uiObjects["event_participant_tab_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_uiObjects["event_participant_tab_scroll_camera"].active = false;


        m_uiObjects["event_participant_tab_scroll"]["rank_tips"].text = DocmData.GetLabel(43030) + Util.GetTimeString(detail.updateTime);


        //排行榜界面
        Hashtable temp_param = new Hashtable();
        temp_param.Add("event_detail", detail);
        temp_param.Add("cur_page", 1);

        HandleRefreshParticipantBoard(temp_param);

        m_uiObjects["event_participant_tab_scroll_camera"].active = true;
    }

    /// <summary>
    /// Pages through detail.participants the same way HandleRefreshRankBoard pages the rankings,
    /// and also writes lastPageIndex. The self row is found in the list by user id instead of being
    /// taken from selfPlayer.
    /// </summary>
    private void HandleRefreshParticipantBoard(Hashtable param)
    {
        int cur_page = (int)param["cur_page"];
        EventDetail detail = (EventDetail)param["event_detail"];

        if (detail.id == EventDetail.DEFAULT_EVENT_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            return;
        }

        List<EventPlayer> show_list = new List<EventPlayer>();
        List<EventPlayer> list_record = detail.participants;

        //玩家取自己的
        EventPlayer self_player_data = new EventPlayer();
        // A score of -1 marks "not found". If the user id appears more than once, the last match
        // wins, and a found entry with a score of 0 or less is shown the same as a missing one.
        self_player_data.score = -1;

        int my_user_id = UserData.GetUserId();

        for (int i = 0, length = list_record.Count; i < length; i++)
        {
            if (list_record[i].uid == my_user_id)
            {
                self_player_data = list_record[i];
            }
        }

        int player_list_count = list_record.Count;

        int max_item_per_page = Const.LIST_MAX_COUNT;



        lastPageIndex = (player_list_count + max_item_per_page - 1) / max_item_per_page;
        if (lastPageIndex == 0)
            lastPageIndex = 1;

        m_uiObjects["participant_page_insert_label"].text = cur_page.ToString();
        m_uiObjects["participant_page_input"].text = cur_page.ToString();

        //数据源
        int begin_index = Mathf.Min(player_list_count - 1, (cur_page - 1) * max_item_per_page);
        begin_index = Mathf.Max(0, begin_index);

        int get_count = Mathf.Min(max_item_per_page, player_list_count - begin_index);

        show_list.AddRange(list_record.GetRange(begin_index, get_count));

        List<Transform> new_trans = new List<Transform>();
        m_participantPlayerInstantian.Instantiate(show_list.Count, ref new_trans);

        UITransform dynamic_board = m_uiObjects["event_participant_tab_scroll"];
        if (self_player_data.score > 0)
        {
            string self_name = self_player_data.name;
            if (detail.isCrossServer)
                self_name = DocmData.GetEscLabel(43053, self_player_data.name + "&" + self_player_data.allianceTag);

            dynamic_board["self"]["rank_label"].active = true;
            dynamic_board["self"]["might_label"].active = true;
            dynamic_board["self"]["name_label"].text = self_name;
            dynamic_board["self"]["might_label"].text = self_player_data.score.ToString();
            dynamic_board["self"]["rank_label"].text = self_player_data.rank.ToString();
        }
        else
        {
            dynamic_board["self"]["rank_label"].active = false;
            dynamic_board["self"]["might_label"].active = false;
            // The missing self row uses label 43034 for both personal and alliance events.
            dynamic_board["self"]["name_label"].text = DocmData.GetLabel(43034);
        }

        for (int trans_id = 0; trans_id < show_list.Count; trans_id++)
        {
            EventPlayer value = show_list[trans_id];
            Transform trans = new_trans[trans_id];

            string show_name = value.name;
            if (detail.isCrossServer)
                show_name = DocmData.GetEscLabel(43053, value.name + "&" + value.allianceTag);

            m_uiObjects[trans]["rank_label"].text = value.rank.ToString();
            m_uiObjects[trans]["name_label"].text = show_name;
            m_uiObjects[trans]["might_label"].text = value.score.ToString();
        }
    }

    /// <summary>
    /// All five participant paging handlers forward their data unchanged, so each button must
    /// supply "cur_page" and "event_detail".
    /// </summary>
    private void view_participant_go_page_button(Hashtable param)
    {
        HandleRefreshParticipantBoard(param);
    }

    private void view_participant_forward_page_button(Hashtable param)
    {
        HandleRefreshParticipantBoard(param);
    }

    private void view_participant_first_page_button(Hashtable param)
    {
        HandleRefreshParticipantBoard(param);
    }

    private void view_participant_last_page_button(Hashtable param)
    {
        HandleRefreshParticipantBoard(param);
    }

    private void view_participant_next_page_button(Hashtable param)
    {
        HandleRefreshParticipantBoard(param);
    }

    /// <summary>
    /// Submit handler for both page inputs. Non-numeric text makes TryParse yield 0, which clamps
    /// to 1, and a value above lastPageIndex is cut down to it; with lastPageIndex 3, "abc" becomes
    /// 1 and "7" becomes 3. The corrected value is written back to the input and to both page
    /// labels, but no board is refreshed here.
    /// </summary>
    private void RankBoardPageSubmit()
    {
        string input_number = UIInput.current.value;
        int page_number = 1;
        int.TryParse(input_number, out page_number);
        page_number = Mathf.Clamp(page_number, 1, lastPageIndex);
        UIInput.current.value = page_number.ToString();
        m_uiObjects["rank_page_insert_label"].text = page_number.ToString();
        m_uiObjects["participant_page_insert_label"].text = page_number.ToString();
    }

    #endregion

    /// <summary>
    /// Plays the tween in reverse and finishes at once, without waiting for the tween to end.
    /// </summary>
    public override IEnumerator view_close(Hashtable param)
    {
        play_tween.Play(false);

        yield break;
    }

}
