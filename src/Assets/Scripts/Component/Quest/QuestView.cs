/*
 * Builds and drives a quest window with three tabs: a sectioned quest list, and two timed quest
 * lists that share one layout. The tab and detail views read quest data from a Hashtable, switch
 * the UI nodes held by binder, and lay rows out top to bottom through the shared cur_Y offset.
 * Rows come from the use_row pool through ReuseObject, or are instantiated from prefabs loaded in
 * view_init. The UI camera is swapped on each tab change. Once-a-second InvokeRepeating callbacks
 * count down timers and broadcast a refresh request when time runs out, as long as the window and
 * tab have not changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class QuestView : WindowBaseView
{
    /// <summary>
    /// Shorthand for the inherited uit container; every node lookup in this class goes through it
    /// by name or by Transform.
    /// </summary>
    TransContainer binder { get { return uit; } }
    #region [UI Prefab]

    /// <summary>
    /// May be null when the root has no UIPlayTween, in which case open and close just toggle the
    /// root's active flag.
    /// </summary>
    private UIPlayTween tween;
    /// <summary>
    /// Running vertical offset while rows are laid out; each builder subtracts from it, and each
    /// tab handler resets it to 0 after building so the next build starts at the top.
    /// </summary>
    private float cur_Y;

    //empire
    private GameObject empire_quest_item_prefab;
    private GameObject empire_quest_bar_item_prefab;
    private GameObject empire_quest_recommended_item_prefab;
    private GameObject empire_quest_recommended_bar_item_prefab;
    private GameObject empire_quest_reward_item_prefab;

    //time quest
    private GameObject t_quest_item_prefab;
    private GameObject t_quest_ongoing_item_prefab;
    private GameObject top_quest_item_prefab;

    #endregion

    /// <summary>
    /// Holds the QUEST_CATEGORY value of the tab shown last; the detail views, timers and back
    /// button all branch on it.
    /// </summary>
    private int window_tap_status;
    /// <summary>
    /// Game-time moment when the timed lists refresh; the daily and alliance handlers copy it from
    /// Params["refresh_time"] and the countdowns compare TimerManager.GameTime() against it.
    /// </summary>
    private long refresh_time;
    /// <summary>
    /// Snapshot of window_tap_status when the empty-list countdown started; if the tab changes, the
    /// snapshot no longer matches and the timer cancels itself.
    /// </summary>
    private int check_refresh_id;
    /// <summary>
    /// Index of the running timed quest whose detail is open; CheckRunningQuestDetailStatus passes
    /// it to QuestModel.GetTimeQuestDetailByIdx on each tick.
    /// </summary>
    private int task_idx;
    /// <summary>
    /// Set by SetTimeQuestItem: it is true only when the list has no finished and no running
    /// quests, and it then also decides whether the detail view shows the start button.
    /// </summary>
    private bool switch_quest_btn;
    private int check_auto_refresh_id;
    private int check_task_id;

    /// <summary>
    /// These three values are used as row heights, not X positions: normal quest rows, recommended
    /// rows and section bars, in that order.
    /// </summary>
    private float OPEN_POS_X = 88f;
    private float OPEN_CLOSE_POS_X = 138f;
    private float BAR_POS = 56f;

    /// <summary>
    /// Pool of the current list's child Transforms; SetTimeQuestItem and SetQuestItem deactivate
    /// and collect them all, and ReuseObject takes them back out by name.
    /// </summary>
    private ArrayList use_row = new ArrayList();

    private string empire_quest_item_prefab_url = "normal_quest";
    private string empire_quest_bar_item_prefab_url = "quest_normal_split_item";
    private string empire_quest_recommended_item_prefab_url = "quest_recommended_item";
    private string empire_quest_recommended_bar_item_prefab_url = "quest_recommended_split_item";
    private string empire_quest_reward_item_prefab_url = "quest_reward_item";
    private string t_quest_item_prefab_url = "time_quest_normal_item";
    private string t_quest_ongoing_item_prefab_url = "time_quest_ongoing_item";
    private string top_quest_to_claim_item_prefab_url = "top_quest_to_claim_item";

    //camera queue
    private CameraQueueObj camera_queue_obj = new CameraQueueObj();
    /// <summary>
    /// ORIGIN_LIST_POS is the main list's camera position captured at init;
    /// REFRESH_TIMER_QUEST_DETAIL_LIST_POS is the scroll position saved when a detail opens, so
    /// re_pos false can restore it.
    /// </summary>
    private Vector3 ORIGIN_LIST_POS = new Vector3();
    private Vector3 REFRESH_TIMER_QUEST_DETAIL_LIST_POS = new Vector3();

    #region[reward list]

    /// <summary>
    /// Vertical reward list whose rows are filled on demand by SetRewardItemValue; the item count
    /// comes from SetLayerMaxIdx in each detail view.
    /// </summary>
    private InstantianObjList reward_list_obj = new InstantianObjList();
    private float REWARD_ITEM_WIDTH = 110;
    /// <summary>
    /// The reward source for SetRewardItemValue; it must be assigned before SetLayerMaxIdx so the
    /// callback indexes the new rewards.
    /// </summary>
    private List<Reward> reward_list = new List<Reward>();

    private ButtonGroup entry_btn_grp = new ButtonGroup();

    private TabGroup tab_grp = new TabGroup();
    #endregion

    /// <summary>
    /// Scroll camera position used by the daily and alliance tabs when re_pos is true; it is set in
    /// view_init.
    /// </summary>
    private Vector3 RESET_LIST_POS = new Vector3();
    /// <summary>
    /// Row heights for timed quests: 118 for running and finished rows, 88 for waiting and to-claim
    /// rows. Halving them is integer division (118/2 = 59, 88/2 = 44).
    /// </summary>
    private int TIMER_QUEST_ITEM_HEIGHT = 118;
    private int REFRESH_TIMER_QUEST_ITEM_HEIGHT = 88;
    /// <summary>
    /// Name of the running timed quest row that CheckTaskStatus updates; it is cleared on every
    /// call of SetRunningOrFinishTimeQuestItem.
    /// </summary>
    private string refresh_name = string.Empty;

    /// <summary>
    /// Runs once before any open: it binds the named nodes, loads every row prefab, records the
    /// main list's starting scroll position, and registers the tab buttons and tab roots.
    /// </summary>
    public override void view_init(Hashtable Params)
    {
        tween = this.m_trans.GetComponent<UIPlayTween>();

        string[] view_ui_name_vec = {
         "window_title_lable", "empire_quest", "empire_quest_list",
          "back_btn", "quest_close_btn", "quest_detail",
          "title_label", "icon_img", "quest_guide_btn", "reward_list","desc_label","progress_label"
         };
        // Only these names are passed to Prepare; other nodes used later, such as "daily_btn" or
        // "quest_collect_root", are looked up through the same binder.
        binder.Prepare(view_ui_name_vec);

        empire_quest_item_prefab = (GameObject)ResourceManager.Load(prefabPath + empire_quest_item_prefab_url);
        empire_quest_bar_item_prefab = (GameObject)ResourceManager.Load(prefabPath + empire_quest_bar_item_prefab_url);
        empire_quest_recommended_item_prefab = (GameObject)ResourceManager.Load(prefabPath + empire_quest_recommended_item_prefab_url);
        empire_quest_recommended_bar_item_prefab = (GameObject)ResourceManager.Load(prefabPath + empire_quest_recommended_bar_item_prefab_url);
        empire_quest_reward_item_prefab = (GameObject)ResourceManager.Load(prefabPath + empire_quest_reward_item_prefab_url);

        //time quest
        t_quest_item_prefab = (GameObject)ResourceManager.Load(prefabPath + t_quest_item_prefab_url);
        t_quest_ongoing_item_prefab = (GameObject)ResourceManager.Load(prefabPath + t_quest_ongoing_item_prefab_url);
        top_quest_item_prefab = (GameObject)ResourceManager.Load(prefabPath + top_quest_to_claim_item_prefab_url);

        // Must run before any scrolling so that re_pos true on the main tab can go back to the
        // list's first position.
        ORIGIN_LIST_POS = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition;
        RESET_LIST_POS = new Vector3(0, 5.3f, 0);
        //reward
        reward_list_obj.Init(binder["reward_list"].transform,
                             binder["reward_list"]["item_list"].transform,
                             empire_quest_reward_item_prefab,
                             REWARD_ITEM_WIDTH,
                             0,
                             1,
                             InstantianObjList.ScrollDirection.Vertical
                            );
        // From here on the reward list calls SetRewardItemValue(row, index) for each visible
        // reward, with index running from 0 to the count given to SetLayerMaxIdx.
        reward_list_obj.SetDynamic(SetRewardItemValue);

        // The three entry buttons act as one group, and ClickOnObject in each tab handler marks
        // which tab is selected.
        entry_btn_grp.InitGroup();
        entry_btn_grp.AddButtonInGroup(binder["empire_btn"].transform);
        entry_btn_grp.AddButtonInGroup(binder["daily_btn"].transform);
        entry_btn_grp.AddButtonInGroup(binder["alliance_btn"].transform);

        // The four tab roots are registered with tab_grp so that SetTab can switch between them;
        // the empty-list root counts as a tab.
        tab_grp.AddTab(binder["empire_quest"].transform);
        tab_grp.AddTab(binder["daily_quest"].transform);
        tab_grp.AddTab(binder["alliance_quest"].transform);
        tab_grp.AddTab(binder["time_quest_empty_root"].transform);
    }

    #region[empire]

    /// <summary>
    /// Params must contain "status", "force", "re_pos" and the three lists; a missing value-type
    /// key makes the unboxing cast throw. The window opens with every tab and the detail hidden,
    /// then broadcasts the action for the chosen tab.
    /// </summary>
    public override IEnumerator view_open(Hashtable Params)
    {
        binder[m_trans].active = true;
        if(tween != null)
            tween.Play(true);
        // Each tab root and the detail start hidden, so only what the tab action turns on
        // afterward is visible.
        binder["quest_detail"].active = false;
        binder["back_btn"].active = false;
		binder["empire_quest"].active = false;
		binder["daily_quest"].active = false;
		binder["alliance_quest"].active = false;
		binder["time_quest_empty_root"].active = false;
        //params
        int status = (int)Params["status"];
        // force hides the tab buttons and badges and shows the plain background; on that path the
        // three lists are never read.
        bool force = (bool)Params["force"];
        bool re_pos = (bool)Params["re_pos"];

        QuestList empire_list = (QuestList)Params["empire_list"];
        TimeQuestList daily_list = (TimeQuestList)Params["daily_list"];
        TimeQuestList alliance_list = (TimeQuestList)Params["alliance_list"];

        entry_btn_grp.ResetButton();

        // Both branches set all four nodes, so neither mode keeps anything left over from the last
        // open.
        if (force)
        {
            binder["quest_collect_root"].active = false;
            binder["quest_btn_grp"].active = false;
            binder["window_bg_tab_root"].active = false;
            binder["window_bg_root"].active = true;
        }
        else
        {
            binder["quest_collect_root"].active = true;
            binder["quest_btn_grp"].active = true;
            binder["window_bg_tab_root"].active = true;
            binder["window_bg_root"].active = false;
            // Badge counts are only worked out in the tabbed mode, because the forced mode hides
            // quest_collect_root.
            SetCanCollectNum(empire_list, daily_list, alliance_list);
        }

        binder["window_title_lable"].text = DocmData.GetLabel(18000);

        Hashtable prop = new Hashtable();
        prop.Add("re_pos", re_pos);
        // Only ECONOMY forwards "force"; DAILY and ALLIANCE get only re_pos, and any other status
        // broadcasts nothing.
        switch (status)
        {
            case (int)QUEST_CATEGORY.ECONOMY:
                prop.Add("force", force);
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_empire_btn"), prop);
                break;
            case (int)QUEST_CATEGORY.DAILY:
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_daily_btn"), prop);
                break;
            case (int)QUEST_CATEGORY.ALLIANCE:
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_alliance_btn"), prop);
                break;
            default:
                break;
        }
		yield break;
    }

    /// <summary>
    /// With force it skips the list and asks for the recommended quest detail for
    /// Params["top_quest_id"]. Otherwise it builds the sectioned list, takes a fresh UI camera, and
    /// places the scroll view.
    /// </summary>
    IEnumerator view_empire_btn(Hashtable Params)
    {
        window_tap_status = (int)QUEST_CATEGORY.ECONOMY;
        // ContainsKey guards the cast, so callers that send no "force" key take the list path.
        if (Params.ContainsKey("force") && (bool)Params["force"])
        {
            Hashtable params_forceCallTask = new Hashtable();
            params_forceCallTask.Add("top_quest_id", (int)Params["top_quest_id"]);
            MsgManager.Broadcast(MsgHelper.Action("Quest", "action__d_quest_recommended_item"), params_forceCallTask);
        }
        else
        {
            bool re_pos = (bool)Params["re_pos"];
            binder["quest_btn_grp"].active = true;
            binder["window_bg_root"].active = false;
            binder["window_bg_tab_root"].active = true;
            // SetTab shows the empire root and hides the other three, after view_open had hidden
            // them all.
            tab_grp.SetTab(binder["empire_quest"].transform);
            entry_btn_grp.ClickOnObject(binder["empire_btn"].transform, false);
            QuestList quest_list = (QuestList)Params["quest_list"];
            // Runs while cur_Y still holds its value from the last build; the tab handlers reset
            // it to 0 after every build, so this starts at the top.
            SetQuestItem(quest_list);

            // The old camera slot is given back before a new one is taken, so switching tabs
            // repeatedly does not leave earlier cameras queued.
            UICameraManeger.GetInstance().ReturnCamera(camera_queue_obj);
            camera_queue_obj = UICameraManeger.GetInstance().GetCamera(m_trans, false);
            UICameraManeger.SetUILayerDepth(binder["empire_quest_list"].transform, binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.gameObject, camera_queue_obj);

            // The scroll camera renders relative to the current UI camera, which it gets from
            // UICameraManeger.
            binder["empire_quest_list"]["empire_quest_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();

            // re_pos true goes back to the top position saved in view_init; false restores the
            // position saved when a detail view opened, so the back button returns the list where
            // it was.
            if (re_pos)
                binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition = ORIGIN_LIST_POS;
            else
                binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition = REFRESH_TIMER_QUEST_DETAIL_LIST_POS;

            cur_Y = 0;
        }
        yield break;
    }

    #endregion

    #region[time quest]

    /// <summary>
    /// Requires "refresh_time", "re_pos" and "time_quest_list" in Params. With no quests in any of
    /// the three lists it shows the empty tab with a countdown; otherwise it lays out the timed
    /// rows and places the scroll camera.
    /// </summary>
    IEnumerator view_daily_btn(Hashtable Params)
    {
        binder["quest_btn_grp"].active = true;
        binder["window_bg_root"].active = false;
        binder["window_bg_tab_root"].active = true;
        entry_btn_grp.ClickOnObject(binder["daily_btn"].transform, false);
        window_tap_status = (int)QUEST_CATEGORY.DAILY;
        refresh_time = (long)Params["refresh_time"];
        bool re_pos = (bool)Params["re_pos"];
        TimeQuestList time_quest_list = (TimeQuestList)Params["time_quest_list"];

        // The empty tab is chosen only when all three lists are empty at once; a single finished
        // quest is enough to show the list.
        if (time_quest_list.have_list.Count == 0 && time_quest_list.use_list.Count == 0 && time_quest_list.finish_list.Count == 0)
        {
            tab_grp.SetTab(binder["time_quest_empty_root"].transform);
            SetTimeQuestEmpty();
        }
        else
        {
            binder["daily_quest_list"].active = true;
            tab_grp.SetTab(binder["daily_quest"].transform);
            SetTimeQuestItem((int)QUEST_CATEGORY.DAILY, time_quest_list);

            // The camera is swapped only on the list path, because the empty tab has no scroll
            // view.
            UICameraManeger.GetInstance().ReturnCamera(camera_queue_obj);
            camera_queue_obj = UICameraManeger.GetInstance().GetCamera(m_trans, false);
            UICameraManeger.SetUILayerDepth(binder["daily_quest_list"].transform, binder["daily_quest_list"]["daily_quest_scroll_camera"].transform.gameObject, camera_queue_obj);

            binder["daily_quest_list"]["daily_quest_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
            // When re_pos is true the timed tabs use RESET_LIST_POS, not a position captured at
            // init.
            if (re_pos)
                binder["daily_quest_list"]["daily_quest_scroll_camera"].transform.localPosition = RESET_LIST_POS;
            else
                binder["daily_quest_list"]["daily_quest_scroll_camera"].transform.localPosition = REFRESH_TIMER_QUEST_DETAIL_LIST_POS;
        }
        // Reset on both paths so the next layout starts at the top.
        cur_Y = 0;
        yield break;
    }

    /// <summary>
    /// Shows the no-alliance panel when the player has not joined; only then are refresh_time and
    /// the list read from Params, so those keys may be missing in that case.
    /// </summary>
    IEnumerator view_alliance_btn(Hashtable Params)
    {
        binder["quest_btn_grp"].active = true;
        binder["window_bg_root"].active = false;
        binder["window_bg_tab_root"].active = true;
        entry_btn_grp.ClickOnObject(binder["alliance_btn"].transform, false);
        window_tap_status = (int)QUEST_CATEGORY.ALLIANCE;

        // In the not-joined case the alliance tab is shown with its member panel hidden, and no
        // list is built and no timer is started.
        if (!AllianceModel.HasJoin())
        {
            tab_grp.SetTab(binder["alliance_quest"].transform);
            binder["has_alliance_root"].active = false;
            binder["not_has_alliance_root"].active = true;
        }
        else
        {
            // From here on it follows the same path as the daily tab, with the alliance list nodes
            // and the alliance camera.
            refresh_time = (long)Params["refresh_time"];
            bool re_pos = (bool)Params["re_pos"];
            TimeQuestList time_quest_list = (TimeQuestList)Params["time_quest_list"];

            if (time_quest_list.have_list.Count == 0 && time_quest_list.use_list.Count == 0 && time_quest_list.finish_list.Count == 0)
            {
                tab_grp.SetTab(binder["time_quest_empty_root"].transform);
                SetTimeQuestEmpty();
            }
            else
            {
                tab_grp.SetTab(binder["alliance_quest"].transform);
                binder["has_alliance_root"].active = true;
                binder["not_has_alliance_root"].active = false;
                SetTimeQuestItem((int)QUEST_CATEGORY.ALLIANCE, time_quest_list);

                UICameraManeger.GetInstance().ReturnCamera(camera_queue_obj);
                camera_queue_obj = UICameraManeger.GetInstance().GetCamera(m_trans, false);
                UICameraManeger.SetUILayerDepth(binder["alliance_quest_list"].transform, binder["alliance_quest_list"]["alliance_quest_scroll_camera"].transform.gameObject, camera_queue_obj);

                binder["alliance_quest_list"]["alliance_quest_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
                if (re_pos)
                    binder["alliance_quest_list"]["alliance_quest_scroll_camera"].transform.localPosition = RESET_LIST_POS;
                else
                    binder["alliance_quest_list"]["alliance_quest_scroll_camera"].transform.localPosition = REFRESH_TIMER_QUEST_DETAIL_LIST_POS;
            }
        }
        cur_Y = 0;
        yield break;
    }

    #endregion

    /// <summary>
    /// With a tween the deactivation is left to the tween playing in reverse; without one the root
    /// is hidden at once.
    /// </summary>
    public override IEnumerator view_close(Hashtable Params)
    {
        if (tween != null)
            tween.Play(false);
        else
            binder[m_trans].active = false;
        yield return false;
    }

    /// <summary>
    /// Same close behaviour as view_close, for the window's own close button.
    /// </summary>
    IEnumerator view_quest_close_btn(Hashtable Params)
    {
        if (tween != null)
            tween.Play(false);
        else
            binder[m_trans].active = false;

        yield return false;
    }

    #region [detail_view]

    /// <summary>
    /// Params["quest_detail"] must hold a QuestDetail. The list scroll position is saved first,
    /// then the detail panel replaces the tabs, with no progress, claim, start or clock nodes.
    /// </summary>
    IEnumerator view__d_quest_recommended_item(Hashtable Params)
    {
        UITransform quest_detail = binder["quest_detail"];
        QuestDetail detail = (QuestDetail)Params["quest_detail"];
        binder["back_btn"].active = true;
        binder["quest_detail"].active = true;
        binder["empire_quest"].active = false;
        binder["quest_btn_grp"].active = false;
        binder["quest_collect_root"].active = false;
        binder["window_bg_root"].active = true;
        binder["window_bg_tab_root"].active = false;
        binder["quest_detail"]["top_quest_icon"].active = true;
        binder["quest_detail"]["time_quest_icon"].active = false;
        // Saved before the detail covers the list, so that re_pos false can bring back this
        // position later.
        REFRESH_TIMER_QUEST_DETAIL_LIST_POS = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition;
        binder["quest_detail"]["top_quest_icon"]["icon_img"].icon = detail.icon;
        binder["window_title_lable"].text = DocmData.GetLabel(18001);
        quest_detail["quest_detail_progress_scroll"].active = false;
        quest_detail["quest_detail_claim_btn"].active = false;
        quest_detail["quest_detail_start_btn"].active = false;
        quest_detail["quest_detail_clock_root"].active = false;
        quest_detail["quest_detail_progress_label"].active = false;
        // The guide button is first shown if QuestGuideModel has a guide for this reward type and
        // target, and the check below can hide it again.
        quest_detail["quest_detail_guide_btn"].active = QuestGuideModel.HasQuestGuide(detail.rewardType, detail.targetId);
        /*额外处理：解决引导按钮容易让人迷糊。外部的引导还有缺陷-->起始建筑升级离开时不再显示之后依然可以显示之前挖的坑
         主任务进入城内从世界转场又有问题，异常终止会导致从推荐任务进入时对应字段无法清除，直接隐藏即可*/
        if(SceneManager.GetCurScene() == "WorldMap" || !QuestModel.ShowGuideBtn())
            quest_detail["quest_detail_guide_btn"].active = false;

        binder["quest_detail"]["title_label"].text = detail.title;
        binder["quest_detail"]["desc_label"].text = detail.content;

        // reward_list is set before SetLayerMaxIdx so the row callback indexes the new rewards;
        // the count comes from the same list.
        reward_list = detail.reward_list;
        reward_list_obj.SetLayerMaxIdx(detail.reward_list.Count, true, false);
		yield break;
    }

    /// <summary>
    /// Same panel setup as the recommended detail, but the guide button is always hidden and the
    /// icon image child is switched instead of its parent.
    /// </summary>
    IEnumerator view__d_normal_quest(Hashtable Params)
    {
        UITransform quest_detail = binder["quest_detail"];
        QuestDetail detail = (QuestDetail)Params["quest_detail"];
        binder["back_btn"].active = true;
        binder["quest_detail"].active = true;
        binder["empire_quest"].active = false;
        binder["quest_btn_grp"].active = false;
        binder["quest_collect_root"].active = false;
        binder["window_bg_root"].active = true;
        binder["window_bg_tab_root"].active = false;
        REFRESH_TIMER_QUEST_DETAIL_LIST_POS = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition;
        binder["window_title_lable"].text = DocmData.GetLabel(18001);
        quest_detail["quest_detail_progress_scroll"].active = false;
        quest_detail["quest_detail_claim_btn"].active = false;
        quest_detail["quest_detail_start_btn"].active = false;
        quest_detail["quest_detail_clock_root"].active = false;
        quest_detail["quest_detail_progress_label"].active = false;
        // Normal quests never show the guide button, even when a guide exists for them.
        quest_detail["quest_detail_guide_btn"].active = false;

        binder["quest_detail"]["top_quest_icon"]["icon_img"].active = true;
        binder["quest_detail"]["time_quest_icon"]["icon_img"].active = false;
        binder["quest_detail"]["top_quest_icon"]["icon_img"].icon = detail.icon;

        binder["quest_detail"]["title_label"].text = detail.title;
        binder["quest_detail"]["desc_label"].text = detail.content;

        reward_list = detail.reward_list;
        reward_list_obj.SetLayerMaxIdx(detail.reward_list.Count, true, false);
        yield break;
    }

    /// <summary>
    /// Has no body: the guide button broadcast ends here and does nothing in this view.
    /// </summary>
    IEnumerator view_quest_guide_btn(Hashtable Params)
    {
        yield break;
    }

    /// <summary>
    /// Asks to open the window again on the tab saved in window_tap_status, not forced. re_pos
    /// false matches the tab handlers' branch that restores the scroll position saved when the
    /// detail opened.
    /// </summary>
    IEnumerator view_back_btn(Hashtable Params)
    {
        bool re_pos = false;
        Hashtable param = new Hashtable();
        param.Add("status", window_tap_status);
        param.Add("force", false);
        param.Add("re_pos", re_pos);

        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), param);
		yield break;
    }

    #endregion

    #region[time_quest detail]

    /// <summary>
    /// Running and finished timed rows open the same detail; the shared setup reads
    /// window_tap_status to choose the list and title.
    /// </summary>
    IEnumerator view__d_time_quest_ongoing_item(Hashtable Params)
    {
        TimeQuestDetail native_data = (TimeQuestDetail)Params["time_quest_detail"];
        SetTimeQuestDetail(native_data);
		yield break;
    }

    IEnumerator view__d_time_quest_normal_item(Hashtable Params)
    {
        TimeQuestDetail native_data = (TimeQuestDetail)Params["time_quest_detail"];
        SetTimeQuestDetail(native_data);
		yield break;
    }

    /// <summary>
    /// Like the normal quest detail, but the claim button is turned on and every other action node
    /// is hidden.
    /// </summary>
    IEnumerator view__d_top_quest_to_claim_item(Hashtable Params)
    {
        UITransform quest_detail = binder["quest_detail"];
        QuestDetail detail = (QuestDetail)Params["quest_detail"];
        binder["back_btn"].active = true;
        binder["quest_detail"].active = true;
        binder["empire_quest"].active = false;
        binder["quest_btn_grp"].active = false;
        binder["quest_collect_root"].active = false;
        binder["window_bg_root"].active = true;
        binder["window_bg_tab_root"].active = false;
        binder["quest_detail"]["top_quest_icon"]["icon_img"].active = true;
        binder["quest_detail"]["time_quest_icon"]["icon_img"].active = false;
        REFRESH_TIMER_QUEST_DETAIL_LIST_POS = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.localPosition;
        binder["quest_detail"]["top_quest_icon"]["icon_img"].icon = detail.icon;
        binder["window_title_lable"].text = DocmData.GetLabel(18001);
        quest_detail["quest_detail_claim_btn"].active = true;
        quest_detail["quest_detail_progress_scroll"].active = false;
        quest_detail["quest_detail_start_btn"].active = false;
        quest_detail["quest_detail_clock_root"].active = false;
        quest_detail["quest_detail_progress_label"].active = false;
        quest_detail["quest_detail_guide_btn"].active = false;
        binder["quest_detail"]["top_quest_icon"]["icon_img"].icon = detail.icon;

        binder["quest_detail"]["title_label"].text = detail.title;
        binder["quest_detail"]["desc_label"].text = detail.content;

        reward_list = detail.reward_list;
        reward_list_obj.SetLayerMaxIdx(detail.reward_list.Count, true, false);
        yield break;
    }

    /// <summary>
    /// Fills the empty-tab panel for the current tab with one item card: its icon, name,
    /// description and gem price. It shows either a use row with the owned count or a buy-and-use
    /// row, then starts a once-a-second countdown to refresh_time.
    /// </summary>
    private void SetTimeQuestEmpty()
    {
        UITransform time_quest_empty_root = binder["time_quest_empty_root"];
        binder["time_quest_empty_root"].active = true;
        time_quest_empty_root["use_root"].active = false;
        time_quest_empty_root["buy_and_use_root"].active = false;

        // Stays 0 unless the tab is DAILY (172) or ALLIANCE (173), so ItemModel is then asked for
        // item 0.
        int item_id = 0;
        //title
        if (window_tap_status == (int)QUEST_CATEGORY.DAILY)
        {
            time_quest_empty_root["title_label"].text = DocmData.GetLabel(18028);
            item_id = 172;
        }
        else if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            time_quest_empty_root["title_label"].text = DocmData.GetLabel(18029);
            item_id = 173;
        }

        //item
        Item item = ItemModel.GetItemById(item_id);

        time_quest_empty_root["item_icon"].icon = item.itemNameIcon;
        time_quest_empty_root["item_name_label"].text = item.itemName;
        time_quest_empty_root["item_desc_label"].text = item.desc;

        binder["time_quest_empty_root"]["gems_label"].text = item.gem_count.ToString();
        // Owning at least one item shows the use panel with the count; zero shows the buy-and-use
        // panel instead.
        if (item.num > 0)
        {
            time_quest_empty_root["use_root"].active = true;
            time_quest_empty_root["buy_and_use_root"].active = false;
            //own
            time_quest_empty_root["own_num_label"].text = DocmData.GetEscLabel(18017, item.num.ToString());
        }
        else
        {
            time_quest_empty_root["use_root"].active = false;
            time_quest_empty_root["buy_and_use_root"].active = true;
        }

        // Cancelling first keeps only one countdown running when the empty tab is shown again; the
        // tab snapshot lets the callback notice a later tab change.
        CancelInvoke("CheckEmptyRefreshStatus");
        check_refresh_id = window_tap_status;
        InvokeRepeating("CheckEmptyRefreshStatus", 0.01f, 1);
    }

    /// <summary>
    /// Runs every second through InvokeRepeating. Example: refresh_time 5000 and game time 4940
    /// shows 60 seconds formatted by Util.SecToString. At 5000 it stops and broadcasts
    /// action_login_get.
    /// </summary>
    public void CheckEmptyRefreshStatus()
    {
        long left_time = refresh_time - TimerManager.GameTime();
        // Three reasons end the countdown: a different tab, time reached, or the window hidden.
        // Only time running out on the same visible tab asks for new data.
        if (check_refresh_id != window_tap_status || left_time <= 0 || !Util.GetActive(m_trans.gameObject))
        {
            CancelInvoke("CheckEmptyRefreshStatus");
            if (left_time <= 0 && Util.GetActive(m_trans.gameObject) && check_refresh_id == window_tap_status)
            {
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_login_get"), null);
            }
            return;
        }
        binder["time_quest_empty_root"]["time_cost"].text = Util.SecToString(left_time);
    }

    /// <summary>
    /// Saves the open tab's scroll position and title, shows the detail with the timed icon and
    /// rewards, then picks the action nodes by status. Status 2 with time left starts the progress
    /// timer; status 2 with time up, or status 3, shows the clock and the claim button; status 1
    /// shows the clock and may show start.
    /// </summary>
    private void SetTimeQuestDetail(TimeQuestDetail native_data)
    {
        // Any tab other than DAILY or ALLIANCE leaves both the saved position and the title
        // unchanged.
        if (window_tap_status == (int)QUEST_CATEGORY.DAILY)
        {
            REFRESH_TIMER_QUEST_DETAIL_LIST_POS = binder["daily_quest_list"]["daily_quest_scroll_camera"].transform.localPosition;
            binder["window_title_lable"].text = DocmData.GetLabel(18018);
        }
        else if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            REFRESH_TIMER_QUEST_DETAIL_LIST_POS = binder["alliance_quest_list"]["alliance_quest_scroll_camera"].transform.localPosition;
            binder["window_title_lable"].text = DocmData.GetLabel(18019);
        }

        // Every action node is hidden here first, so only the ones the status branch turns on
        // below stay visible.
        binder["back_btn"].active = true;
        binder["quest_detail"].active = true;
        binder["empire_quest"].active = false;
        binder["daily_quest"].active = false;
        binder["alliance_quest"].active = false;
        binder["quest_detail_guide_btn"].active = false;
        binder["quest_detail_start_btn"].active = false;
        binder["quest_detail_claim_btn"].active = false;
        binder["quest_detail_progress_label"].active = false;
        binder["quest_detail_clock_root"].active = false;
        binder["quest_detail_progress_scroll"].active = false;
        binder["quest_btn_grp"].active = false;
        binder["quest_collect_root"].active = false;
        binder["window_bg_root"].active = true;
        binder["window_bg_tab_root"].active = false;

        binder["quest_detail"]["top_quest_icon"].active = false;
        binder["quest_detail"]["time_quest_icon"].active = true;

        binder["quest_detail"]["title_label"].text = native_data.name;
        binder["quest_detail"]["desc_label"].text = native_data.desc;
        binder["quest_detail"]["time_quest_icon"]["icon_img"].icon = native_data.iconName;

        // Same order rule as the other details: set the reward source, then tell the list its
        // count.
        reward_list = native_data.rewardList;
        reward_list_obj.SetLayerMaxIdx(native_data.rewardList.Count, true, false);

        if (native_data.status == 2)
        {
            // Remaining seconds = duration + start - now. Example: time 300, start_time 1000, now
            // 1200 gives 100, so the progress bar runs; at now 1300 or later the claim branch is
            // taken.
            long time_cost = native_data.time + native_data.start_time - TimerManager.GameTime();
            if (time_cost > 0)
            {
                task_idx = native_data.index;
                binder["quest_detail_progress_scroll"].active = true;
                CancelInvoke("CheckRunningQuestDetailStatus");
                InvokeRepeating("CheckRunningQuestDetailStatus", 0.01f, 1);
            }
            else
            {
                binder["quest_detail_clock_root"].active = true;
                binder["quest_detail_claim_btn"].active = true;
                binder["quest_detail_clock_root"].text = Util.SecToString(native_data.time);
            }
        }
        else if (native_data.status == 3)
        {
            binder["quest_detail_clock_root"].active = true;
            binder["quest_detail_claim_btn"].active = true;
            binder["quest_detail_clock_root"].text = Util.SecToString(native_data.time);
        }
        else if (native_data.status == 1)
        {
            binder["quest_detail_clock_root"].active = true;
            // The start button appears only when the last list build found no finished or running
            // quest, because it reads switch_quest_btn from SetTimeQuestItem.
            binder["quest_detail_start_btn"].active = switch_quest_btn;
            binder["quest_detail_clock_root"].text = Util.SecToString(native_data.time);
        }
    }

    /// <summary>
    /// Once-a-second tick for an open running detail. It reads the quest again by tab and task_idx,
    /// updates the bar, and stops when the time runs out or when the window or detail is hidden.
    /// </summary>
    public void CheckRunningQuestDetailStatus()
    {
        int index = 0;
        if (window_tap_status == (int)QUEST_CATEGORY.DAILY)
        {
            index = (int)QUEST_CATEGORY.DAILY;
        }
        else if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            index = (int)QUEST_CATEGORY.ALLIANCE;
        }
        else
        {
            CancelInvoke("CheckRunningQuestDetailStatus");
        }

        // If the model has no running quests, the new TimeQuestDetail's default fields are used
        // for the time check.
        TimeQuestDetail native_data = new TimeQuestDetail();
        TimeQuest native_time_quest = QuestModel.GetTimeQuest(index);
        if (native_time_quest.timeQuestData.have_list.Count > 0)
        {
            native_data = QuestModel.GetTimeQuestDetailByIdx(window_tap_status, task_idx);
        }

        long time_cost = native_data.time + native_data.start_time - TimerManager.GameTime();
        // Unlike the list timers, this one stops once the detail panel is hidden, because it only
        // draws into the detail.
        if (time_cost <= 0 || !Util.GetActive(m_trans.gameObject) || !Util.GetActive(binder["quest_detail"].gameObject))
        {
            CancelInvoke("CheckRunningQuestDetailStatus");
            // The refresh request also needs check_task_id to match the tab; that field is set
            // only when a running row starts CheckTaskStatus.
            if (time_cost <= 0 && Util.GetActive(m_trans.gameObject) && check_task_id == window_tap_status)
            {
                Hashtable param = new Hashtable();
                param.Add("status", window_tap_status);

                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_login_get"), param);
            }
            return;
        }
        UpdateRunningQuestDetailProgress(native_data);
    }

    /// <summary>
    /// Label shows the remaining seconds; the slider shows elapsed / duration.
    /// </summary>
    public void UpdateRunningQuestDetailProgress(TimeQuestDetail native_data)
    {
        long time_cost = native_data.time + native_data.start_time - TimerManager.GameTime();
        binder["quest_detail_progress_scroll"].text = DocmData.GetEscLabel(18027, Util.SecToString(time_cost));
        // Example: start_time 1000, time 400, now 1100 gives 100/400 = 0.25. Casting to float
        // means a zero duration yields Infinity or NaN rather than throwing.
        binder["quest_detail_progress_scroll"].sliderValue = (float)(TimerManager.GameTime() - native_data.start_time) / (float)native_data.time;
    }

    #endregion

    /// <summary>
    /// Rebuilds a timed list in a fixed order: finished, then running, then waiting, each under its
    /// own bar. Then it starts the refresh countdown.
    /// </summary>
    private void SetTimeQuestItem(int status, TimeQuestList native_data)
    {
        switch_quest_btn = true;

        // All current rows are hidden and put into the pool; rows the builders do not reuse stay
        // hidden.
        use_row.Clear();

        UITransform time_quest_item_list = binder["daily_quest_list"]["item_list"];
        if (status == (int)QUEST_CATEGORY.ALLIANCE)
            time_quest_item_list = binder["alliance_quest_list"]["item_list"];

        if (time_quest_item_list == null)
        {
            Debug.LogError("Get Null Node");
            return;
        }

        // Every child goes into the pool, section bars included, so any row type can be reused by
        // name.
        for (int i = 0; i < time_quest_item_list.transform.childCount; i++)
        {
            Util.SetActive(time_quest_item_list.transform.GetChild(i), false);
            use_row.Add(time_quest_item_list.transform.GetChild(i));
        }

        // A finished or running quest turns switch_quest_btn off, so the waiting rows then show
        // the disabled start button.
        if (native_data.finish_list.Count > 0)
        {
            SetTimeFinishQuest(status, native_data.finish_list);
            switch_quest_btn = false;
        }

        if (native_data.have_list.Count > 0)
        {
            SetTimeRunningQuest(status, native_data.have_list);
            switch_quest_btn = false;
        }

        // Waiting rows come last, and can_start_flag decides which start button they show.
        if (native_data.use_list.Count > 0)
        {
            SetTimeWaitQuest(status, native_data.use_list, switch_quest_btn);
        }

        // The tab snapshot lets CheckAutoRefresh stop if the user changes tab before the refresh
        // time.
        CancelInvoke("CheckAutoRefresh");
        check_auto_refresh_id = window_tap_status;
        InvokeRepeating("CheckAutoRefresh", 0.01f, 1);
    }

    /// <summary>
    /// Once-a-second countdown to refresh_time on the timed list clock of the current tab; the
    /// alliance clock is used only on the alliance tab.
    /// </summary>
    private void CheckAutoRefresh()
    {
        int index = 0;
        UITransform clock = binder["daily_refresh_clock"];
        if (window_tap_status == (int)QUEST_CATEGORY.DAILY)
        {
            index = (int)QUEST_CATEGORY.DAILY;
        }
        else if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            index = (int)QUEST_CATEGORY.ALLIANCE;
            clock = binder["alliance_refresh_clock"];
        }
        else
        {
            CancelInvoke("CheckAutoRefresh");
        }

        // Also stops while a detail is open; the list's countdown does not restart on its own when
        // the detail closes.
        if (check_auto_refresh_id != window_tap_status || TimerManager.GameTime() >= refresh_time || !Util.GetActive(m_trans.gameObject) || Util.GetActive(binder["quest_detail"].gameObject))
        {
            CancelInvoke("CheckAutoRefresh");
            // Asks for new data only when the refresh time has come while the same tab is visible,
            // not when the timer stopped for other reasons.
            if (TimerManager.GameTime() >= refresh_time && Util.GetActive(m_trans.gameObject) && check_auto_refresh_id == window_tap_status)
            {
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_login_get"), null);
                Debug.Log("[time quest refresh]");
            }
            return;
        }
        clock.text = Util.SecToString(refresh_time - TimerManager.GameTime());
    }

    #region [time quest]

    /// <summary>
    /// Adds one bar titled with label 18021, then one waiting row per entry, to the daily or
    /// alliance list chosen by status. Each row is reused by name or instantiated, and its drag
    /// components are bound to that tab's scroll camera.
    /// </summary>
    private void SetTimeWaitQuest(int status, List<TimeQuestBrief> use_list, bool can_start_flag)
    {
        UITransform time_quest_item_list = binder["daily_quest_list"]["item_list"];
        UITransform drag_camera = binder["daily_quest_list"]["daily_quest_scroll_camera"];
        if (status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            time_quest_item_list = binder["alliance_quest_list"]["item_list"];
            drag_camera = binder["alliance_quest_list"]["alliance_quest_scroll_camera"];
        }

        if (time_quest_item_list == null)
        {
            Debug.LogError("Get Null Node");
            return;
        }

        Transform go;

        // Each row is centred: half its height is taken before placing it and half after. Example:
        // from cur_Y 0 the bar sits at -28 and cur_Y ends at -56.
        cur_Y -= BAR_POS / 2.0f;
        go = ReuseObject(ref use_row, empire_quest_recommended_bar_item_prefab_url);
        if (go == null)
        {
            go = ((GameObject)GameObject.Instantiate(empire_quest_recommended_bar_item_prefab)).transform;
            go.name = empire_quest_recommended_bar_item_prefab_url;
        }
        go.parent = time_quest_item_list.transform;
        go.localScale = Vector3.one;
        go.localPosition = new Vector3(0, cur_Y, 0);
        go.localEulerAngles = Vector3.zero;
        binder[go]["bar_title"].text = DocmData.GetLabel(18021);
        cur_Y -= BAR_POS / 2.0f;

        TimeQuestBrief native_data = new TimeQuestBrief();
        for (int i = 0; i < use_list.Count; i++)
        {
            native_data = use_list[i];
            // With height 88, the first waiting row after a bar at 0 is placed at -100 and leaves
            // cur_Y at -144.
            cur_Y -= REFRESH_TIMER_QUEST_ITEM_HEIGHT / 2;
            // The row name combines the quest id with the prefab name, so the next rebuild can
            // find the same quest's row in the pool.
            string go_name = Util.AddParam(native_data.id) + t_quest_item_prefab_url;
            go = ReuseObject(ref use_row, go_name);
            if (go == null)
            {
                go = ((GameObject)GameObject.Instantiate(t_quest_item_prefab)).transform;
                go.name = go_name;
            }
            go.parent = time_quest_item_list.transform;
            go.localScale = Vector3.one;
            go.localPosition = new Vector3(0, cur_Y, 0);
            go.localEulerAngles = Vector3.zero;
            // The root and every child UIDragCamera, inactive ones included, are pointed at the
            // tab's scroll camera so that dragging any part of a row scrolls the list.
            UIDraggableCamera draggableCamera = drag_camera.transform.GetComponent<UIDraggableCamera>();
            binder[go].transform.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
            UIDragCamera[] childDrag = go.transform.GetComponentsInChildren<UIDragCamera>(true);
            foreach (UIDragCamera drag in childDrag)
            {
                drag.draggableCamera = draggableCamera;
            }
            cur_Y -= REFRESH_TIMER_QUEST_ITEM_HEIGHT / 2;

            SetTimeWaitQuestItem(ref go, native_data, can_start_flag);
        }
    }

    /// <summary>
    /// Same layout as the waiting section, but it uses the taller running/finished prefab and a bar
    /// titled with label 18022, and each row is filled by SetRunningOrFinishTimeQuestItem.
    /// </summary>
    private void SetTimeFinishQuest(int status, List<TimeQuestBrief> finish_list)
    {
        UITransform time_quest_item_list = binder["daily_quest_list"]["item_list"];
        UITransform drag_camera = binder["daily_quest_list"]["daily_quest_scroll_camera"];
        if (status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            time_quest_item_list = binder["alliance_quest_list"]["item_list"];
            drag_camera = binder["alliance_quest_list"]["alliance_quest_scroll_camera"];
        }

        if (time_quest_item_list == null)
        {
            Debug.LogError("Get Null Node");
            return;
        }

        Transform go;

        cur_Y -= BAR_POS / 2.0f;
        go = ReuseObject(ref use_row, empire_quest_recommended_bar_item_prefab_url);
        if (go == null)
        {
            go = ((GameObject)GameObject.Instantiate(empire_quest_recommended_bar_item_prefab)).transform;
            go.name = empire_quest_recommended_bar_item_prefab_url;
        }
        go.parent = time_quest_item_list.transform;
        go.localScale = Vector3.one;
        go.localPosition = new Vector3(0, cur_Y, 0);
        go.localEulerAngles = Vector3.zero;
        binder[go]["bar_title"].text = DocmData.GetLabel(18022);
        cur_Y -= BAR_POS / 2.0f;

        TimeQuestBrief native_data = new TimeQuestBrief();
        for (int i = 0; i < finish_list.Count; i++)
        {
            native_data = finish_list[i];

            // Finished rows use the 118 height, so each takes 59 above and 59 below its centre.
            cur_Y -= TIMER_QUEST_ITEM_HEIGHT / 2;
            string go_name = Util.AddParam(native_data.id) + t_quest_ongoing_item_prefab_url;
            go = ReuseObject(ref use_row, go_name);

            if (go == null)
            {
                go = ((GameObject)GameObject.Instantiate(t_quest_ongoing_item_prefab)).transform;
                go.name = go_name;
            }
            go.parent = time_quest_item_list.transform;
            go.localScale = Vector3.one;
            go.localPosition = new Vector3(0, cur_Y, 0);
            go.localEulerAngles = Vector3.zero;
            UIDraggableCamera draggableCamera = drag_camera.transform.GetComponent<UIDraggableCamera>();
            binder[go].transform.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
            UIDragCamera[] childDrag = go.transform.GetComponentsInChildren<UIDragCamera>(true);
            foreach (UIDragCamera drag in childDrag)
            {
                drag.draggableCamera = draggableCamera;
            }
            cur_Y -= TIMER_QUEST_ITEM_HEIGHT / 2;

            SetRunningOrFinishTimeQuestItem(ref go, native_data);
        }
    }

    /// <summary>
    /// Lays out only the first running quest under one bar. The bar title is label 18020 while time
    /// remains and label 18022 once it has run out.
    /// </summary>
    private void SetTimeRunningQuest(int status, List<TimeQuestBrief> have_list)
    {
        UITransform time_quest_item_list = binder["daily_quest_list"]["item_list"];
        UITransform drag_camera = binder["daily_quest_list"]["daily_quest_scroll_camera"];
        if (status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            time_quest_item_list = binder["alliance_quest_list"]["item_list"];
            drag_camera = binder["alliance_quest_list"]["alliance_quest_scroll_camera"];
        }

        if (time_quest_item_list == null)
        {
            Debug.LogError("Get Null Node");
            return;
        }

        Transform go;

        cur_Y -= BAR_POS / 2.0f;
        go = ReuseObject(ref use_row, empire_quest_recommended_bar_item_prefab_url);
        if (go == null)
        {
            go = ((GameObject)GameObject.Instantiate(empire_quest_recommended_bar_item_prefab)).transform;
            go.name = empire_quest_recommended_bar_item_prefab_url;
        }
        go.parent = time_quest_item_list.transform;
        go.localScale = Vector3.one;
        go.localPosition = new Vector3(0, cur_Y, 0);
        go.localEulerAngles = Vector3.zero;
        cur_Y -= BAR_POS / 2.0f;

        // Only have_list[0] is shown; the caller checks that the list is not empty before this
        // index is read.
        TimeQuestBrief native_data = have_list[0];
        long time_cost = native_data.costTime + native_data.begTime - TimerManager.GameTime();

        // Remaining time = costTime + begTime - now; a value of zero or below counts as finished
        // for the bar title.
        if (time_cost > 0)
        {
            binder[go]["bar_title"].text = DocmData.GetLabel(18020);
        }
        else
        {
            binder[go]["bar_title"].text = DocmData.GetLabel(18022);
        }

        cur_Y -= TIMER_QUEST_ITEM_HEIGHT / 2;
        string go_name = Util.AddParam(native_data.id) + t_quest_ongoing_item_prefab_url;
        go = ReuseObject(ref use_row, go_name);
        if (go == null)
        {
            go = ((GameObject)GameObject.Instantiate(t_quest_ongoing_item_prefab)).transform;
            go.name = go_name;
        }
        go.parent = time_quest_item_list.transform;
        go.localScale = Vector3.one;
        go.localPosition = new Vector3(0, cur_Y, 0);
        go.localEulerAngles = Vector3.zero;
        UIDraggableCamera draggableCamera = drag_camera.transform.GetComponent<UIDraggableCamera>();
        binder[go].transform.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
        UIDragCamera[] childDrag = go.transform.GetComponentsInChildren<UIDragCamera>(true);
        foreach (UIDragCamera drag in childDrag)
        {
            drag.draggableCamera = draggableCamera;
        }
        cur_Y -= TIMER_QUEST_ITEM_HEIGHT / 2;

        SetRunningOrFinishTimeQuestItem(ref go, native_data);
    }

    /// <summary>
    /// 任务列表里面完成和进行中比较接近，放一起
    /// </summary>
    /// <param name="go"></param>
    /// <param name="native_data"></param>
    private void SetRunningOrFinishTimeQuestItem(ref Transform go, TimeQuestBrief native_data)
    {
        // Fills the name, icon and duration, then picks the controls by status. For status 2 with
        // time left it shows the progress bar and starts CheckTaskStatus on this row's name;
        // status 2 with time up, or status 3, shows the collect button and clock.
        binder[go]["time_quest_name"].text = native_data.name;
        binder[go]["time_quest_icon"].icon = native_data.iconName;

        binder[go]["time_cost"].text = Util.SecToString(native_data.costTime);
        refresh_name = string.Empty;

        // refresh_name is set only when the progress branch runs, so rows filled later without it
        // leave it empty.
        if (native_data.status == 2)
        {
            long time_cost = native_data.costTime + native_data.begTime - TimerManager.GameTime();
            if (time_cost > 0)
            {
                binder[go]["collect_btn"].active = false;
                binder[go]["clock_root"].active = false;
                binder[go]["progress_scroll"].active = true;
                // Only one row drives CheckTaskStatus at a time: starting it again cancels the
                // previous one.
                CancelInvoke("CheckTaskStatus");
                refresh_name = go.name;
                check_task_id = window_tap_status;
                InvokeRepeating("CheckTaskStatus", 0.01f, 1);
            }
            else
            {
                binder[go]["collect_btn"].active = true;
                binder[go]["clock_root"].active = true;
                binder[go]["progress_scroll"].active = false;
            }
        }
        else if (native_data.status == 3)
        {
            binder[go]["collect_btn"].active = true;
            binder[go]["clock_root"].active = true;
            binder[go]["progress_scroll"].active = false;
        }
    }

    /// <summary>
    /// Fills the icon, name and duration, and shows either the active or the disabled start button.
    /// </summary>
    private void SetTimeWaitQuestItem(ref Transform go, TimeQuestBrief native_data, bool can_start_flag)
    {
        binder[go]["quest_icon"].icon = native_data.iconName;
        binder[go]["quest_name"].text = native_data.name;
        binder[go]["time_cost"].text = Util.SecToString(native_data.costTime);

        if (can_start_flag)
        {
            binder[go]["start_btn"].active = true;
            binder[go]["unstart_btn"].active = false;
        }
        else
        {
            binder[go]["start_btn"].active = false;
            binder[go]["unstart_btn"].active = true;
        }
    }

    /// <summary>
    /// Once-a-second tick for the running row in the list. It reads the first running quest from
    /// QuestModel, updates that row's bar, and stops when time runs out, the window is hidden, a
    /// detail opens, or the tab changes.
    /// </summary>
    public void CheckTaskStatus()
    {
        int index = 0;
        if (window_tap_status == (int)QUEST_CATEGORY.DAILY)
        {
            index = (int)QUEST_CATEGORY.DAILY;
        }
        else if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
        {
            index = (int)QUEST_CATEGORY.ALLIANCE;
        }
        else
        {
            CancelInvoke("CheckTaskStatus");
        }

        // A tab change ends the timer before the model is read.
        if (check_task_id != window_tap_status)
        {
            CancelInvoke("CheckTaskStatus");
            return;
        }

        // With no running quest in the model, the default brief's fields decide the time check
        // below.
        TimeQuestBrief native_data = new TimeQuestBrief();
        TimeQuest native_time_quest = QuestModel.GetTimeQuest(index);
        if (native_time_quest.timeQuestData.have_list.Count > 0)
        {
            TimeQuest Native_data = QuestModel.GetTimeQuest(index);
            native_data = Native_data.timeQuestData.have_list[0];
        }

        // Example: begTime 1000, costTime 600. At game time 1601 the timer stops and, if the
        // window is visible on the same tab, asks for new data.
        if (TimerManager.GameTime() > (native_data.costTime + native_data.begTime) || !Util.GetActive(m_trans.gameObject) || Util.GetActive(binder["quest_detail"].gameObject))
        {
            CancelInvoke("CheckTaskStatus");
            if (TimerManager.GameTime() >= (native_data.costTime + native_data.begTime) && Util.GetActive(m_trans.gameObject) && check_task_id == window_tap_status)
            {
                MsgManager.Broadcast(MsgHelper.Action("Quest", "action_login_get"), null);
            }
            return;
        }
        UpdateTimeQuestProgress(native_data);
    }

    /// <summary>
    /// Finds the row by refresh_name under the current tab's root and sets its remaining-time label
    /// and elapsed / costTime slider.
    /// </summary>
    public void UpdateTimeQuestProgress(TimeQuestBrief native_data)
    {
        long time_cost = native_data.costTime + native_data.begTime - TimerManager.GameTime();

        UITransform quest = binder["daily_quest"];
        if (window_tap_status == (int)QUEST_CATEGORY.ALLIANCE)
            quest = binder["alliance_quest"];

        // The row is reached by the name stored when the timer started, so renaming pooled rows
        // would break this lookup.
        quest[refresh_name]["progress_scroll"]["rest_time_label"].text = DocmData.GetEscLabel(18027, Util.SecToString(time_cost));
        // Example: begTime 1000, costTime 600, now 1150 gives slider 0.25 and 450 seconds left.
        quest[refresh_name]["progress_scroll"].sliderValue = (float)(TimerManager.GameTime() - native_data.begTime) / (float)native_data.costTime;
    }

    #endregion

    /// <summary>
    /// Rebuilds the main list top to bottom: recommended quest, to-claim quests, then the five
    /// category sections, each skipped when null or empty. Rows are reused from the pool or
    /// instantiated.
    /// </summary>
    private void SetQuestItem(QuestList native_data)
    {
        use_row.Clear();
        if (binder["empire_quest_list"]["item_list"].transform == null)
        {
            Debug.LogError("Get Null Node");
            return;
        }
        // As in the timed lists, all rows are hidden and pooled, so only those reused below are
        // visible again.
        for (int i = 0; i < binder["empire_quest_list"]["item_list"].transform.childCount; i++)
        {
            Util.SetActive(binder["empire_quest_list"]["item_list"].transform.GetChild(i), false);
            use_row.Add(binder["empire_quest_list"]["item_list"].transform.GetChild(i));
        }

        // The bar is placed before the quest status is known; last_height allows the layout to
        // roll back if the quest is not shown.
        if (native_data.hasRecommended)
        {
            float last_height = cur_Y;

            bool show_flag = false;

            cur_Y -= BAR_POS / 2.0f;
            Transform top_quest_item = ReuseObject(ref use_row, empire_quest_recommended_bar_item_prefab_url);
            if (top_quest_item == null)
            {
                top_quest_item = ((GameObject)GameObject.Instantiate(empire_quest_recommended_bar_item_prefab)).transform;
                top_quest_item.name = empire_quest_recommended_bar_item_prefab_url;
            }
            top_quest_item.parent = binder["empire_quest_list"]["item_list"].transform;
            top_quest_item.localScale = Vector3.one;
            top_quest_item.localPosition = new Vector3(0, cur_Y, 0);
            top_quest_item.localEulerAngles = Vector3.zero;
            binder[top_quest_item]["bar_title"].text = DocmData.GetLabel(18033);
            cur_Y -= BAR_POS / 2.0f;

            Quest quest = native_data.recommendedQuest;
            // Status 0 and status 3 are not shown; any other status gets a row 138 high, e.g. from
            // cur_Y -56 it sits at -125 and leaves -194.
            if (quest.status == 0 || quest.status == 3)
            {
            }
            else
            {
                cur_Y -= OPEN_CLOSE_POS_X / 2.0f;
                string go_name = Util.AddParam(quest.id) + empire_quest_recommended_item_prefab_url;
                top_quest_item = ReuseObject(ref use_row, go_name);
                if (top_quest_item == null)
                {
                    top_quest_item = ((GameObject)GameObject.Instantiate(empire_quest_recommended_item_prefab)).transform;
                    top_quest_item.name = go_name;
                }
                top_quest_item.parent = binder["empire_quest_list"]["item_list"].transform;
                top_quest_item.localScale = Vector3.one;
                top_quest_item.localPosition = new Vector3(0, cur_Y, 0);
                top_quest_item.localEulerAngles = Vector3.zero;
                cur_Y -= OPEN_CLOSE_POS_X / 2.0f;
                SetTopQuestValue(ref top_quest_item, quest);
                show_flag = true;
            }

            // When nothing was shown, top_quest_item still points at the bar, so the bar is hidden
            // and cur_Y goes back to where this section began.
            if (!show_flag)
            {
                cur_Y = last_height;
                binder[top_quest_item].active = false;
            }
        }

        // The sections run in a fixed order and each one continues from the cur_Y the one before
        // it left.
        if (native_data.top_quest_list != null && native_data.top_quest_list.Count > 0)
        {
            SetTopQuestToClaimItem(ref use_row, native_data.top_quest_list);
        }

        //经济类
        if (native_data.economicList != null && native_data.economicList.Count > 0)
        {
            SetNormalItem(ref use_row, native_data.economicList, QUEST_CATEGORY.ECONOMY);
        }

        //研究类
        if (native_data.researchList != null && native_data.researchList.Count > 0)
        {
            SetNormalItem(ref use_row, native_data.researchList, QUEST_CATEGORY.RESEARCH);
        }

        //军事类
        if (native_data.militaryList != null && native_data.militaryList.Count > 0)
        {
            SetNormalItem(ref use_row, native_data.militaryList, QUEST_CATEGORY.ARMY);
        }

        //战争类
        if (native_data.war_list != null && native_data.war_list.Count > 0)
        {
            SetNormalItem(ref use_row, native_data.war_list, QUEST_CATEGORY.WAR);
        }

        //其他类
        if (native_data.other_list != null && native_data.other_list.Count > 0)
        {
            SetNormalItem(ref use_row, native_data.other_list, QUEST_CATEGORY.OTHER);
        }
    }

    /// <summary>
    /// Adds a bar titled with label 18022 and one 88-high row for each quest whose status is
    /// neither 0 nor 3. If none qualifies, the bar is hidden and cur_Y is put back.
    /// </summary>
    private void SetTopQuestToClaimItem(ref ArrayList use_row, List<Quest> top_quest_list)
    {
        float last_height = cur_Y;

        cur_Y -= BAR_POS / 2.0f;
        Transform top_quest_to_claim_item = ReuseObject(ref use_row, empire_quest_bar_item_prefab_url);
        if (top_quest_to_claim_item == null)
        {
            top_quest_to_claim_item = ((GameObject)GameObject.Instantiate(empire_quest_bar_item_prefab)).transform;
            top_quest_to_claim_item.name = empire_quest_bar_item_prefab_url;
        }
        top_quest_to_claim_item.parent = binder["empire_quest_list"]["item_list"].transform;
        top_quest_to_claim_item.localScale = Vector3.one;
        top_quest_to_claim_item.localPosition = new Vector3(0, cur_Y, 0);
        top_quest_to_claim_item.localEulerAngles = Vector3.zero;
        binder[top_quest_to_claim_item]["bar_title"].text = DocmData.GetLabel(18022);
        cur_Y -= BAR_POS / 2.0f;

        bool show_flag = false;

        foreach (Quest native_data in top_quest_list)
        {
            // Skipped quests take no space and get no row, but they still leave the bar in place
            // until the check below.
            if (native_data.status == 0 || native_data.status == 3)
            {
            }
            else
            {
                cur_Y -= REFRESH_TIMER_QUEST_ITEM_HEIGHT / 2;
                string go_name = Util.AddParam(native_data.id) + top_quest_to_claim_item_prefab_url;
                top_quest_to_claim_item = ReuseObject(ref use_row, go_name);
                if (top_quest_to_claim_item == null)
                {
                    top_quest_to_claim_item = ((GameObject)GameObject.Instantiate(top_quest_item_prefab)).transform;
                    top_quest_to_claim_item.name = go_name;
                }
                top_quest_to_claim_item.parent = binder["empire_quest_list"]["item_list"].transform;
                top_quest_to_claim_item.localScale = Vector3.one;
                top_quest_to_claim_item.localPosition = new Vector3(0, cur_Y, 0);
                top_quest_to_claim_item.localEulerAngles = Vector3.zero;
                cur_Y -= REFRESH_TIMER_QUEST_ITEM_HEIGHT / 2;
                SetTopQuestToClaimItemValue(ref top_quest_to_claim_item, native_data);
                show_flag = true;
            }
        }

        // The local variable still points at the bar only when the loop placed no row, so only the
        // bar is hidden.
        if (!show_flag)
        {
            cur_Y = last_height;
            binder[top_quest_to_claim_item].active = false;
        }
    }

    /// <summary>
    /// Binds the row's root and child drag handlers to the main scroll camera, then sets its icon
    /// and name.
    /// </summary>
    private void SetTopQuestToClaimItemValue(ref Transform top_quest_to_claim_item, Quest native_data)
    {
        //bind dragCamera
        UIDraggableCamera draggableCamera = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.GetComponent<UIDraggableCamera>();
        binder[top_quest_to_claim_item].transform.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
        UIDragCamera[] childDrag = top_quest_to_claim_item.transform.GetComponentsInChildren<UIDragCamera>(true);
        foreach (UIDragCamera drag in childDrag)
        {
            drag.draggableCamera = draggableCamera;
        }

        UITransform top_quest = binder[top_quest_to_claim_item];
        top_quest["time_quest_icon"].icon = native_data.iconName;
        top_quest["time_quest_name"].text = native_data.name;
    }

    /// <summary>
    /// Adds a bar whose title is chosen by type, then one 88-high row for each quest whose status
    /// is neither 0 nor 3. Example: from cur_Y 0 the bar ends at -56 and one row ends at -144; with
    /// no row shown the bar is hidden and cur_Y goes back to 0.
    /// </summary>
    private void SetNormalItem(ref ArrayList use_row, List<Quest> list, QUEST_CATEGORY type)
    {
        float last_height = cur_Y;

        cur_Y -= BAR_POS / 2.0f;
        Transform recommend_quest_item = ReuseObject(ref use_row, empire_quest_bar_item_prefab_url);
        if (recommend_quest_item == null)
        {
            recommend_quest_item = ((GameObject)GameObject.Instantiate(empire_quest_bar_item_prefab)).transform;
            recommend_quest_item.name = empire_quest_bar_item_prefab_url;
        }
        recommend_quest_item.parent = binder["empire_quest_list"]["item_list"].transform;
        recommend_quest_item.localScale = Vector3.one;
        recommend_quest_item.localPosition = new Vector3(0, cur_Y, 0);
        recommend_quest_item.localEulerAngles = Vector3.zero;
        switch (type)
        {
            case QUEST_CATEGORY.ECONOMY:
                binder[recommend_quest_item]["bar_title"].text = DocmData.GetLabel(18002);
                break;
            case QUEST_CATEGORY.RESEARCH:
                binder[recommend_quest_item]["bar_title"].text = DocmData.GetLabel(18003);
                break;
            case QUEST_CATEGORY.ARMY:
                binder[recommend_quest_item]["bar_title"].text = DocmData.GetLabel(18004);
                break;
            case QUEST_CATEGORY.WAR:
                binder[recommend_quest_item]["bar_title"].text = DocmData.GetLabel(18005);
                break;
            case QUEST_CATEGORY.OTHER:
                binder[recommend_quest_item]["bar_title"].text = DocmData.GetLabel(18006);
                break;
        }
        cur_Y -= BAR_POS / 2.0f;

        bool show_flag = false;

        foreach (Quest native_data in list)
        {
            // The same status filter as the other empire sections, so one rule decides which
            // quests get rows.
            if (native_data.status == 0 || native_data.status == 3)
            {
            }
            else
            {
                cur_Y -= OPEN_POS_X / 2.0f;
                string go_name = Util.AddParam(native_data.id) + "normal_quest";
                recommend_quest_item = ReuseObject(ref use_row, go_name);
                if (recommend_quest_item == null)
                {
                    recommend_quest_item = ((GameObject)GameObject.Instantiate(empire_quest_item_prefab)).transform;
                    recommend_quest_item.name = go_name;
                }
                recommend_quest_item.parent = binder["empire_quest_list"]["item_list"].transform;
                recommend_quest_item.localScale = Vector3.one;
                recommend_quest_item.localPosition = new Vector3(0, cur_Y, 0);
                recommend_quest_item.localEulerAngles = Vector3.zero;
                cur_Y -= OPEN_POS_X / 2.0f;
                SetNormalItemValue(ref recommend_quest_item, native_data);
                show_flag = true;
            }
        }

        // recommend_quest_item still points at the bar here only when no row was placed.
        if (!show_flag)
        {
            cur_Y = last_height;
            binder[recommend_quest_item].active = false;
        }
    }

    /// <summary>
    /// Only the row's root UIDragCamera is bound, not its children, and the progress label is
    /// always hidden.
    /// </summary>
    private void SetTopQuestValue(ref Transform go, Quest native_data)
    {
        binder[go].transform.GetComponent<UIDragCamera>().draggableCamera = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.GetComponent<UIDraggableCamera>();
        binder[go]["icon"].icon = native_data.iconName;
        binder[go]["recommended_quest_name"].text = native_data.name;
        binder[go]["progress_label"].active = false;
    }

    /// <summary>
    /// Binds the root drag handler to the main scroll camera and puts the name under detail_btn.
    /// </summary>
    private void SetNormalItemValue(ref Transform go, Quest native_data)
    {
        binder[go].transform.GetComponent<UIDragCamera>().draggableCamera = binder["empire_quest_list"]["empire_quest_scroll_camera"].transform.GetComponent<UIDraggableCamera>();
        binder[go]["icon"].icon = native_data.iconName;
        binder[go]["detail_btn"]["quest_name"].text = native_data.name;
    }

    /// <summary>
    /// Row callback for reward_list_obj: layer_depth is the index into reward_list, so the list
    /// must hold at least SetLayerMaxIdx's count.
    /// </summary>
    private void SetRewardItemValue(Transform tran, int layer_depth)
    {
        Reward reward = reward_list[layer_depth];

        binder[tran]["item_item_img"].icon = reward.icon;
        binder[tran]["item_name"].text = reward.title;
        // Reward type 6 formats its count with label 61, and every other type uses label 59.
        if (reward.type == 6)
        {
            binder[tran]["item_num"].text = DocmData.GetEscLabel(61, reward.count.ToString());
        }
        else
        {
            binder[tran]["item_num"].text = DocmData.GetEscLabel(59, reward.count.ToString());
        }

        // Type 3 hides the description; other types only set its text and do not change whether it
        // is active.
        if (reward.type == 3)
        {
            binder[tran]["item_desc"].active = false;
        }
        else
        {
            binder[tran]["item_desc"].text = reward.desc;
        }
    }

    #region[help_method]

    /// <summary>
    /// Returns the first pooled Transform whose name contains go_type, activates it and removes it
    /// from the pool; it returns null when none matches, and the caller then instantiates a new
    /// one.
    /// </summary>
    private Transform ReuseObject(ref ArrayList use_row, string go_type)
    {
        Transform go = null;
        foreach (Transform temp in use_row)
        {
            // This is a substring match, so any pooled name that contains go_type matches, and
            // earlier entries in the pool win.
            if (temp.name.Contains(go_type))
            {
                go = temp;
                binder[go].active = true;
                // The break right after Remove stops the foreach before the changed ArrayList's
                // enumerator is advanced again.
                use_row.Remove(temp);
                break;
            }
        }
        return go;
    }

    /// <summary>
    /// Sets the tab badges: empire shows whenever to-claim quests exist, and daily and alliance
    /// show their waiting count only while no quest of theirs is running.
    /// </summary>
    private void SetCanCollectNum(QuestList native_data, TimeQuestList daily_list, TimeQuestList alliance_list)
    {
        binder["quest_collect_root"].active = true;
        int empire_num = 0;
        int daily_num = 0;
        int alliance_num = 0;

        empire_num = native_data.top_quest_list.Count;
        daily_num = daily_list.use_list.Count;
        alliance_num = alliance_list.use_list.Count;

        if (empire_num > 0)
        {
            binder["empire_collect_root"].active = true;
        }
        else
        {
            binder["empire_collect_root"].active = false;
        }

        // Example: three waiting daily quests and none running show "3"; once one is running the
        // badge is hidden, whatever the waiting count.
        if (daily_num > 0 && daily_list.have_list.Count == 0)
        {
            binder["daily_collect_root"].active = true;
            binder["daily_collect_root"].text = daily_num.ToString();
        }
        else
        {
            binder["daily_collect_root"].active = false;
        }

        if (alliance_num > 0 && alliance_list.have_list.Count == 0)
        {
            binder["alliance_collect_root"].active = true;
            binder["alliance_collect_root"].text = alliance_num.ToString();
        }
        else
        {
            binder["alliance_collect_root"].active = false;
        }
    }

    #endregion
}
