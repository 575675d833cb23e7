/*
 * Drives the alliance window, where eleven tab roots share one window. Each public view_ handler
 * takes a Hashtable of results, switches the TabGroup to one root, sets the title label and
 * redraws that root from the data. Most handlers pass into one private Handle method per tab. That
 * method stores the incoming list in an mLast field, then fills rows either all at once through
 * GopInstantiate or on demand through a dynamic list whose callback reads the stored list by
 * index. view_init must run first, because InitUI sets up the tabs, button groups, row lists and
 * input callbacks that later handlers rely on. Two named timers, one for the report clock and one
 * for gift countdowns, each cancel themselves once their root is no longer active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every widget is found by its string name through theUITransform, so the names used here have to
/// match the node names in the window's hierarchy.
/// </summary>
public class AllianceView : WindowBaseView
{
	/// <summary>
	/// Shorthand for the inherited uit container. Indexing it by a name or by a row Transform
	/// returns the UITransform wrapper whose text, icon, active and input members the handlers set.
	/// </summary>
	TransContainer theUITransform { get { return uit; } }
	/// <summary>
	/// Fetched from the window's own transform in view_init. preview_open plays it forward and
	/// view_close plays it in reverse.
	/// </summary>
	private UIPlayTween playTween;

	/// <summary>
	/// Holds the eleven tab roots added in InitUI. Every SetTab call in this class passes one of
	/// those root transforms to show it.
	/// </summary>
	private TabGroup tabRoot = new TabGroup();

	/// <summary>
	/// The three filter buttons on the search tab: need verify, no verify, and all. Handlers mark
	/// the pressed one through ClickOnObject.
	/// </summary>
	private ButtonGroup mRecommendButtonGroup = new ButtonGroup();

	/// <summary>
	/// The four member-tab sort buttons: position, contribution, base number and force.
	/// </summary>
	private ButtonGroup mMemberButtonGroup = new ButtonGroup();

	/// <summary>
	/// The all, incoming and outgoing report filters.
	/// </summary>
	private ButtonGroup mReportButtonGroup = new ButtonGroup();

	/// <summary>
	/// Filled at once by view_alliance_recommend_detail. It has no dynamic callback, unlike the
	/// search list below.
	/// </summary>
	private InstantianObjList mRecommendAllianceList = new InstantianObjList();

	/// <summary>
	/// A dynamic list whose rows are drawn on demand by SetAllianceSearchItemValue, reading
	/// mLastSearchAllianceBriefList by index.
	/// </summary>
	private InstantianObjList mSearchAllianceList = new InstantianObjList();

	/// <summary>
	/// The search page that the search callback reads. HandleRefreshSearchDetail replaces it before
	/// calling SetLayerMaxIdx, so rows drawn after that call show the new page.
	/// </summary>
	private List<AllianceBrief> mLastSearchAllianceBriefList = new List<AllianceBrief>();

	/// <summary>
	/// A dynamic help list with taller rows (134), drawn by SetAllianceActionHelpItemValue.
	/// </summary>
	private InstantianObjList mActionHelpList = new InstantianObjList();

	/// <summary>
	/// The help actions that the help callback reads by index. It is only replaced when a new
	/// action_list arrives.
	/// </summary>
	private List<ActionDetail> mLastActionDetailList = new List<ActionDetail>();

	/// <summary>
	/// The wall-message list. It is filled at once and each row is then stacked under the previous
	/// one by hand.
	/// </summary>
	private InstantianObjList mAllianceWallMsgList = new InstantianObjList();

	/// <summary>
	/// The wall messages that SetAllianceWallMsgItemValue reads by the row index it is given.
	/// </summary>
	private List<AllianceWallMsg> mLastAllianceWallMsgList = new List<AllianceWallMsg>();

	/// <summary>
	/// Reused row transforms, refilled by GopInstantiate on each notice refresh. Entry i belongs to
	/// message i.
	/// </summary>
	private List<Transform> allianceWallMsgItemTrans = new List<Transform>();

	// ==========Alliance Member==========
	private InstantianObjList allianceMemberList = new InstantianObjList();

	/// <summary>
	/// The member page that SetAllianceMemberItemValue reads by index. It is set before
	/// SetLayerMaxIdx in HandleAllianceMemberDetail.
	/// </summary>
	private List<AllianceMemberDetail> mLastAllianceMemberDetailList = new List<AllianceMemberDetail>();

	// ==========Alliance Member==========
	// ==========Alliance Report==========
	private InstantianObjList allianceReportList = new InstantianObjList();

	/// <summary>
	/// The report page that SetAllianceReportItemValue reads by index.
	/// </summary>
	private List<ReportDetail> mLastReportDetailList = new List<ReportDetail>();

	// ==========Alliance Report==========
	// ==========Alliance Apply==========
	private InstantianObjList allianceApplyList = new InstantianObjList();

	/// <summary>
	/// The applicants on the current page. The select-one and select-all handlers rewrite rows from
	/// this list by index.
	/// </summary>
	private List<AllianceMemberDetail> mLastApplyMemberDetailList = new List<AllianceMemberDetail>();

	/// <summary>
	/// Applicant row transforms from the last GopInstantiate. view__d__d_alliance_apply_item
	/// indexes into this list with the idx it receives.
	/// </summary>
	private List<Transform> allianceApplyTrans = new List<Transform>();

	// ==========Alliance Apply==========
	// ==========Alliance Gift==========
	private InstantianObjList allianceGiftList = new InstantianObjList();

	/// <summary>
	/// The gifts from the last refresh. UpdateAllianceGiftTime walks this list alongside
	/// transAllianceGiftMat, pairing entries by index.
	/// </summary>
	private List<AllianceGift> mLastAllianceGiftList = new List<AllianceGift>();

	/// <summary>
	/// Gift row transforms. Entry i shows gift i of mLastAllianceGiftList.
	/// </summary>
	private List<Transform> transAllianceGiftMat = new List<Transform>();

	/// <summary>
	/// Shared by the search, member, report and apply tabs. Each refresh of those tabs overwrites
	/// it, and the four page-input callbacks clamp typed pages to the range 1 through this value.
	/// </summary>
	private int totalPage = 1;

	public AllianceView()
	{
	}

	// ==========Alliance Gift==========
	public override void view_init(Hashtable p)
	{
		base.view_init(p);
		// playTween is taken from the window's root transform before InitUI runs, so preview_open
		// and view_close can use it.
		playTween = m_trans.GetComponent<UIPlayTween>();
        InitUI();
    }

    private void InitUI()
    {
        // Prepare receives the names that are looked up directly on theUITransform below. Nested
        // widgets such as row lists and page inputs are reached through their parent root instead.
        theUITransform.Prepare(new string[] {  
            "window_title", 
            "alliance_default_root", 
            "alliance_recommend_root", 
            "alliance_search_root", 
            "alliance_notice_root", 
            "alliance_report_root", 
            "alliance_member_root", 
            "alliance_help_root", 
            "alliance_apply_root", 
            "alliance_function_root", 
            "alliance_management_root", 
            "alliance_gift_root", 
            "alliance_member_position_button", 
            "alliance_member_contribute_button", 
            "alliance_member_force_button", 
            "alliance_member_base_num_button", 
            "alliance_need_verify_button", 
            "alliance_not_need_verify_button", 
            "alliance_search_all_button", 
            "alliance_report_all_button", 
            "alliance_report_incomming_button", 
            "alliance_report_outgoing_button"
        });
        // Registers the eleven roots that the handlers later switch between with SetTab.
        tabRoot.AddTab(theUITransform["alliance_default_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_recommend_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_search_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_notice_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_help_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_report_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_management_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_function_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_member_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_apply_root"].transform);
        tabRoot.AddTab(theUITransform["alliance_gift_root"].transform);
        // Each button group is initialised before its buttons are added. The buttons are then
        // marked by the view_ handlers through ClickOnObject.
        mRecommendButtonGroup.InitGroup();
        mRecommendButtonGroup.AddButtonInGroup(theUITransform["alliance_need_verify_button"].transform);
        mRecommendButtonGroup.AddButtonInGroup(theUITransform["alliance_not_need_verify_button"].transform);
        mRecommendButtonGroup.AddButtonInGroup(theUITransform["alliance_search_all_button"].transform);
        mMemberButtonGroup.InitGroup();
        mMemberButtonGroup.AddButtonInGroup(theUITransform["alliance_member_position_button"].transform);
        mMemberButtonGroup.AddButtonInGroup(theUITransform["alliance_member_contribute_button"].transform);
        mMemberButtonGroup.AddButtonInGroup(theUITransform["alliance_member_base_num_button"].transform);
        mMemberButtonGroup.AddButtonInGroup(theUITransform["alliance_member_force_button"].transform);
        mReportButtonGroup.InitGroup();
        mReportButtonGroup.AddButtonInGroup(theUITransform["alliance_report_all_button"].transform);
        mReportButtonGroup.AddButtonInGroup(theUITransform["alliance_report_incomming_button"].transform);
        mReportButtonGroup.AddButtonInGroup(theUITransform["alliance_report_outgoing_button"].transform);
        // Each row list gets its scroll root, the parent for its rows, and a row prefab loaded
        // from prefabPath. The first number differs by list: 80 for most lists, 134 for help rows
        // and 122 for gift rows.
        mRecommendAllianceList.Init(theUITransform["alliance_recommend_root"]["alliance_recommend_list"].transform, theUITransform["alliance_recommend_root"]["alliance_recommend_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_recommend_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        mSearchAllianceList.Init(theUITransform["alliance_search_root"]["alliance_search_list"].transform, theUITransform["alliance_search_root"]["alliance_search_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_search_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        // SetDynamic attaches the row-drawing callback. From then on the list draws its rows
        // through that callback once SetLayerMaxIdx gives it a count.
        mSearchAllianceList.SetDynamic(SetAllianceSearchItemValue);
        mActionHelpList.Init(theUITransform["alliance_help_root"]["alliance_help_list"].transform, theUITransform["alliance_help_root"]["alliance_help_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_help_item") as GameObject, 134f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        mActionHelpList.SetDynamic(SetAllianceActionHelpItemValue);
        mAllianceWallMsgList.Init(theUITransform["alliance_notice_root"]["alliance_wall_msg_list"].transform, theUITransform["alliance_notice_root"]["alliance_wall_msg_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_wall_msg_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        allianceApplyList.Init(theUITransform["alliance_apply_root"]["alliance_apply_list"].transform, theUITransform["alliance_apply_root"]["alliance_apply_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_apply_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        allianceMemberList.Init(theUITransform["alliance_member_root"]["alliance_member_list"].transform, theUITransform["alliance_member_root"]["alliance_member_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_member_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        allianceMemberList.SetDynamic(SetAllianceMemberItemValue);
        allianceReportList.Init(theUITransform["alliance_report_root"]["alliance_report_list"].transform, theUITransform["alliance_report_root"]["alliance_report_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_report_item") as GameObject, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        allianceReportList.SetDynamic(SetAllianceReportItemValue);
        allianceGiftList.Init(theUITransform["alliance_gift_root"]["alliance_gift_list"].transform, theUITransform["alliance_gift_root"]["alliance_gift_item_list"].transform, ResourceManager.Load(prefabPath + "alliance_gift_item") as GameObject, 122f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        // Submitting the notice edit field posts the notice, and submitting any of the four page
        // inputs clamps the typed page number.
        theUITransform["alliance_notice_root"]["alliance_main_wall_msg_edit_button"].inputCallBack = new EventDelegate.Callback(AllianceMainWallMessageEditSubmit);
        theUITransform["alliance_member_root"]["page_input"].inputCallBack = new EventDelegate.Callback(AllianceMemberPageSubmit);
        theUITransform["alliance_report_root"]["page_input"].inputCallBack = new EventDelegate.Callback(AllianceReportPageSubmit);
        theUITransform["alliance_search_root"]["page_input"].inputCallBack = new EventDelegate.Callback(AllianceSearchPageSubmit);
        theUITransform["alliance_apply_root"]["page_input"].inputCallBack = new EventDelegate.Callback(AllianceApplyPageSubmit);
    }

    public void preview_open(Hashtable p)
	{
		// Runs before any data arrives: the window is shown and animated in, the title stays
		// hidden, and the default root is selected.
		Util.SetActive(m_trans, true);
		playTween.Play(true);
		theUITransform["window_title"].active = false;
		tabRoot.SetTab(theUITransform["alliance_default_root"].transform);
	}

	public override IEnumerator view_open(Hashtable p)
	{
        // p must contain net_error. A missing key gives null, and unboxing null to bool throws
        // NullReferenceException. On error the window is simply hidden.
        if ((bool)p["net_error"])
        {
            Util.SetActive(m_trans, false);
        }
        else
        {
            // The title is shown again here, having been hidden in preview_open. If the user has
            // not joined an alliance, the default tab chosen in preview_open stays in place.
            theUITransform["window_title"].active = true;
            if (AllianceModel.HasJoin())
            {
                // When joined, p must also carry status. A status of 0 or 2 opens the function
                // page, 1 opens the help list, and any other value leaves the default tab.
                int status = (int)p["status"];
                if (status == 0 || status == 2)
                {
                    HandleRefreshFunctionDetail();
                }
                else if (status == 1)
                {
                    theUITransform["window_title"].text = DocmData.GetLabel(10005);
                    tabRoot.SetTab(theUITransform["alliance_help_root"].transform);
                    // The help tab's back button is hidden here because the tab was opened
                    // directly rather than from the function page.
                    theUITransform["alliance_help_root"]["alliance_function_back_button"].active = false;
                    HandleRefreshActionHelpDetail(p);
                }
            }
        }
        // The method does all its work in the first step, so the coroutine ends right away.
        yield break;
    }

    public override IEnumerator view_close(Hashtable p)
	{
		// Reverses the open animation. Hiding the window itself is left to other code.
		playTween.Play(false);
		yield break;
	}

	private void SetAllianceRecommendItemValue(Transform item, AllianceBrief brief)
	{
		// The language label is filled and then hidden, and the selection marker starts off. The
		// caller turns on the first row's marker.
		theUITransform[item]["item_owner"].text = UiUtil.ConstrainStringSafe(brief.presidentName, 10);
		theUITransform[item]["item_gift_level"].text = brief.giftLevel.ToString();
		theUITransform[item]["items_language"].text = DocmData.GetLanguageShortDesc(brief.lang);
		theUITransform[item]["items_language"].active = false;
		theUITransform[item]["item_force"].text = brief.totalForce.ToString();
		theUITransform[item]["item_name"].text = UiUtil.ConstrainStringSafe(brief.allianceName, 10);
		theUITransform[item]["item_members"].text = brief.memberNum.ToString();
		theUITransform[item]["items_select"].active = false;
	}

	public void view_alliance_recommend_detail(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10012);
		tabRoot.SetTab(theUITransform["alliance_recommend_root"].transform);
		// alliance_list must be present. Its count decides how many rows GopInstantiate provides
		// in items.
		List<AllianceBrief> briefList = (List<AllianceBrief>)p["alliance_list"];
		List<Transform> items = new List<Transform>();
		mRecommendAllianceList.GopInstantiate(briefList.Count, ref items);
		int i = 0;
		for (int count = briefList.Count; i < count; i++)
		{
			SetAllianceRecommendItemValue(items[i], briefList[i]);
			// Each row is renamed from its index and alliance id followed by a fixed suffix, so
			// rows built from the same prefab get distinct names.
			theUITransform[items[i]].transform.name = Util.AddParam(i) + Util.AddParam(briefList[i].allianceId) + "alliance_recommend_item";
		}
		// The first row is selected by default. An empty list leaves no marker on.
		if (items.Count > 0)
		{
			theUITransform[items[0]]["items_select"].active = true;
		}
	}

	public void view__d__d_alliance_recommend_item(Hashtable p)
	{
		// Only the row whose position equals idx keeps its marker. With five rows and idx 2, only
		// the third row is marked; an idx outside the range clears every marker.
		int idx = (int)p["idx"];
		List<Transform> items = mRecommendAllianceList.GetTransfromList();
		int i = 0;
		for (int count = items.Count; i < count; i++)
		{
			theUITransform[items[i]]["items_select"].active = idx == i;
		}
	}

	public void view_alliance_more_button(Hashtable p)
	{
		tabRoot.SetTab(theUITransform["alliance_search_root"].transform);
		// Opening search resets the filter group to the all button.
		mRecommendButtonGroup.ClickOnObject(theUITransform["alliance_search_all_button"].transform, true);
		// Users without an alliance see the join controls, while members see only the back button
		// to the function page.
		bool joined = AllianceModel.HasJoin();
		theUITransform["alliance_search_root"]["not_join_button_list"].active = !joined;
		theUITransform["alliance_search_root"]["not_join_back_button"].active = !joined;
		theUITransform["alliance_search_root"]["not_join_search_alliance"].active = !joined;
		theUITransform["alliance_search_root"]["alliance_function_back_button"].active = joined;
		// The search text and its placeholder label are cleared, so the tab opens unfiltered.
		theUITransform["alliance_search_root"]["alliance_search_input"].input.value = string.Empty;
		theUITransform["alliance_search_root"]["alliance_search_insert_label"].text = string.Empty;
		HandleRefreshSearchDetail(p);
	}

	private void HandleRefreshSearchDetail(Hashtable p)
	{
		// brief_list is stored before SetLayerMaxIdx, because the dynamic callback reads this
		// field as soon as it draws rows.
		mLastSearchAllianceBriefList = (List<AllianceBrief>)p["brief_list"];
		mSearchAllianceList.SetLayerMaxIdx(mLastSearchAllianceBriefList.Count);
		int page = (int)p["page"];
		// p must carry page and total_page. total_page becomes the upper bound that
		// AllianceSearchPageSubmit clamps against.
		totalPage = (int)p["total_page"];
		theUITransform["alliance_search_root"]["page_input"].input.value = page.ToString();
	}

	private void SetAllianceSearchItemValue(Transform item, int idx)
	{
		// idx comes from the dynamic list and must lie within the count passed to SetLayerMaxIdx.
		AllianceBrief brief = mLastSearchAllianceBriefList[idx];
		// The row name carries the alliance id followed by a fixed suffix.
		theUITransform[item].transform.name = Util.AddParam(brief.allianceId) + "alliance_search_item";
		theUITransform[item]["item_owner"].text = UiUtil.ConstrainStringSafe(brief.presidentName, 10);
		theUITransform[item]["item_name"].text = UiUtil.ConstrainStringSafe(brief.allianceName, 10);
		theUITransform[item]["item_members"].text = brief.memberNum.ToString();
		theUITransform[item]["item_no"].text = brief.rank.ToString();
		theUITransform[item]["item_language"].text = DocmData.GetLanguageShortDesc(brief.lang);
		theUITransform[item]["item_language"].active = false;
		theUITransform[item]["item_force"].text = brief.totalForce.ToString();
	}

	/// <summary>
	/// The filter and paging handlers below all redraw from p, which already holds the matching
	/// page of results. Apart from marking a filter button, they differ only in which button they
	/// mark.
	/// </summary>
	public void view_alliance_need_verify_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
		mRecommendButtonGroup.ClickOnObject(theUITransform["alliance_need_verify_button"].transform, false);
	}

	public void view_alliance_not_need_verify_button(Hashtable p)
	{
		mRecommendButtonGroup.ClickOnObject(theUITransform["alliance_not_need_verify_button"].transform, false);
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_search_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_all_button(Hashtable p)
	{
		mRecommendButtonGroup.ClickOnObject(theUITransform["alliance_search_all_button"].transform, false);
		HandleRefreshSearchDetail(p);
	}

	/// <summary>
	/// Clearing the search also resets the filter to all and empties the input and its placeholder
	/// label before redrawing.
	/// </summary>
	public void view_alliance_search_input_clear_button(Hashtable p)
	{
		mRecommendButtonGroup.ClickOnObject(theUITransform["alliance_search_all_button"].transform, false);
		theUITransform["alliance_search_root"]["alliance_search_input"].input.value = string.Empty;
		theUITransform["alliance_search_root"]["alliance_search_insert_label"].text = string.Empty;
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_go_page_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_first_page_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_forward_page_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_next_page_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_search_last_page_button(Hashtable p)
	{
		HandleRefreshSearchDetail(p);
	}

	private void HandleRefreshFunctionDetail()
	{
		// Rebuilds the function page from the locally held alliance and user data. It does not
		// read the Hashtable, which is why back navigation can call it with no arguments.
		theUITransform["window_title"].text = DocmData.GetLabel(10083);
		tabRoot.SetTab(theUITransform["alliance_function_root"].transform);
		AllianceDetail detail = AllianceModel.GetSelfAlliance();
		UITransform uit = theUITransform["alliance_function_root"];
		User userInfo = UserData.GetUserInfo();
		uit["alliance_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 3);
		uit["alliance_info_1_name_desc"].text = detail.allianceName;
		uit["alliance_info_2_chancellor_desc"].text = UiUtil.ConstrainStringSafe(detail.chancellor, 10);
		uit["alliance_info_3_members_desc"].text = detail.member.ToString();
		uit["alliance_info_4_force_desc"].text = detail.force.ToString();
		uit["gift_level"].text = DocmData.GetEscLabel(1, detail.giftLevel.ToString());
		int post = userInfo.AlliancePosition;
		uit["alliance_info_5_position_desc"].text = DocmData.GetAlliancePostDesc(post);
		// Each counter badge shows only when its count is above zero. For example, three helpable
		// actions show a badge reading 3, and zero hides it.
		if (detail.canHelpActionNumber > 0)
		{
			uit["help_num_root"].active = true;
			uit["help_num_root"].text = detail.canHelpActionNumber.ToString();
		}
		else
		{
			uit["help_num_root"].active = false;
		}
		if (detail.messageNumber > 0)
		{
			uit["notice_num_root"].active = true;
			uit["notice_num_root"].text = detail.messageNumber.ToString();
		}
		else
		{
			uit["notice_num_root"].active = false;
		}
		if (detail.apply_count > 0)
		{
			uit["request_num_root"].active = true;
			uit["request_num_root"].text = detail.apply_count.ToString();
		}
		else
		{
			uit["request_num_root"].active = false;
		}
		// If any gift can be opened, has_gift shows the count; otherwise the no_gift node is shown
		// in its place.
		if (detail.giftCanOpenNumber > 0)
		{
			uit["no_gift"].active = false;
			uit["has_gift"].active = true;
			uit["has_gift"]["gift_num"].text = detail.giftCanOpenNumber.ToString();
		}
		else
		{
			uit["has_gift"].active = false;
			uit["no_gift"].active = true;
		}
	}

	public void view_alliance_function_report_button(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10043);
		tabRoot.SetTab(theUITransform["alliance_report_root"].transform);
		mReportButtonGroup.ClickOnObject(theUITransform["alliance_report_all_button"].transform, true);
		// Any earlier UpdateGameTime schedule is cancelled first, so reopening the tab keeps a
		// single timer. The first tick comes after 0.01 s and later ticks every 5 s.
		CancelInvoke("UpdateGameTime");
		InvokeRepeating("UpdateGameTime", 0.01f, 5f);
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_function_member_button(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10060);
		tabRoot.SetTab(theUITransform["alliance_member_root"].transform);
		// Opening the member tab resets the sort to position and clears the member search text
		// before drawing the page.
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_position_button"].gameObject, true);
		theUITransform["alliance_member_root"]["member_search_input"].input.value = string.Empty;
		theUITransform["alliance_member_root"]["member_search_insert_label"].text = string.Empty;
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_function_notice_button(Hashtable p)
	{
		// Only the presence of net_error is checked here; its value is not read, unlike in
		// view_open.
		if (!p.ContainsKey("net_error"))
		{
			theUITransform["window_title"].text = DocmData.GetLabel(10039);
			tabRoot.SetTab(theUITransform["alliance_notice_root"].transform);
			HandleAllianceNoticeDetail(p);
		}		
	}

	public void view_alliance_function_search_button(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10012);
		tabRoot.SetTab(theUITransform["alliance_search_root"].transform);
		// Same join-dependent visibility as view_alliance_more_button, but the filter group is not
		// reset here.
		bool join = AllianceModel.HasJoin();
		theUITransform["alliance_search_root"]["not_join_button_list"].active = !join;
		theUITransform["alliance_search_root"]["not_join_back_button"].active = !join;
		theUITransform["alliance_search_root"]["not_join_search_alliance"].active = !join;
		theUITransform["alliance_search_root"]["alliance_function_back_button"].active = join;
		theUITransform["alliance_search_root"]["alliance_search_input"].input.value = string.Empty;
		theUITransform["alliance_search_root"]["alliance_search_insert_label"].text = string.Empty;
		HandleRefreshSearchDetail(p);
	}

	public void view_alliance_function_help_button(Hashtable p)
	{
		if (!p.ContainsKey("net_error"))
		{
			theUITransform["window_title"].text = DocmData.GetLabel(10005);
			tabRoot.SetTab(theUITransform["alliance_help_root"].transform);
			HandleRefreshActionHelpDetail(p);
		}		
	}

	public void view_alliance_function_management_button(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10029);
		tabRoot.SetTab(theUITransform["alliance_management_root"].transform);
		HandleRefreshManagementDetail(p);
	}

	public void view_alliance_gift_button(Hashtable p)
	{
		theUITransform["window_title"].text = DocmData.GetLabel(10122);
		tabRoot.SetTab(theUITransform["alliance_gift_root"].transform);
		HandleRefreshGiftDetail(p);
	}

	public void view_alliance_function_back_button(Hashtable p)
	{
		tabRoot.SetTab(theUITransform["alliance_function_root"].transform);
		// Returning to the function page rebuilds it, so badge counts reflect the current alliance
		// data.
		HandleRefreshFunctionDetail();
	}

	private void HandleRefreshActionHelpDetail(Hashtable p)
	{
		// action_list must be present. The dynamic callback reads this field, so it is replaced
		// before SetLayerMaxIdx is called.
		mLastActionDetailList = (List<ActionDetail>)p["action_list"];
		bool hasOtherGuyAction = false;
		int userId = UserData.GetUserId();
		// The scan stops at the first action owned by another user. Help-all is enabled only when
		// such an action exists, and the gray button is shown otherwise.
		foreach (ActionDetail item in mLastActionDetailList)
		{
			if (item.userId != userId)
			{
				hasOtherGuyAction = true;
				break;
			}
		}
		theUITransform["alliance_help_root"]["alliance_action_help_all_btn"].active = hasOtherGuyAction;
		theUITransform["alliance_help_root"]["alliance_gray_help_all_btn"].active = !hasOtherGuyAction;
		// For an empty list, the empty-state root is shown and SetLayerMaxIdx is not called.
		if (mLastActionDetailList.Count > 0)
		{
			theUITransform["alliance_help_root"]["alliance_help_empty_root"].active = false;
			theUITransform["alliance_help_root"]["alliance_help_detail_root"].active = true;
			mActionHelpList.SetLayerMaxIdx(mLastActionDetailList.Count);
		}
		else
		{
			theUITransform["alliance_help_root"]["alliance_help_empty_root"].active = true;
			theUITransform["alliance_help_root"]["alliance_help_detail_root"].active = false;
		}
	}

	private void SetAllianceActionHelpItemValue(Transform item, int idx)
	{
		int i = idx;
		ActionDetail detail = mLastActionDetailList[i];
		item.name = Util.AddParam(detail.action_id) + "alliance_help_item";
		UITransform uit = theUITransform[item];
		uit["item_title"].text = detail.sourceName;
		// Category 0 is read as a building action and category 1 as research. Any other category
		// hides the icon and description.
		if (detail.category == 0)
		{
			ActionParamBuild paramBuild = (ActionParamBuild)detail.actionParam;
			uit["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUILDING, paramBuild.building_type);
			// For building actions, action_type 0 uses label 10011 with the level and building
			// name joined by '&' (level 5 gives "5&" plus the name). Any other type uses label
			// 10121 with only the name.
			if (detail.action_type == 0)
			{
				uit["item_desc"].text = DocmData.GetEscLabel(10011, paramBuild.level + "&" + DocmData.GetBuildingName(paramBuild.building_type));
			}
			else
			{
				uit["item_desc"].text = DocmData.GetEscLabel(10121, DocmData.GetBuildingName(paramBuild.building_type));
			}
		}
		else if (detail.category == 1)
		{
			ActionParamResearch paramResearch = (ActionParamResearch)detail.actionParam;
			uit["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESEARCH, paramResearch.researchId);
			uit["item_desc"].text = DocmData.GetEscLabel(10010, paramResearch.m_ToLevel + "&" + DocmData.GetResearchName(paramResearch.researchId));
		}
		else
		{
			uit["item_icon"].active = false;
			uit["item_desc"].active = false;
		}
		// The per-row help button appears only on other users' actions.
		uit["alliance_action_help_btn"].active = detail.userId != UserData.GetUserId();
		uit["process_text"].text = DocmData.GetEscLabel(22, detail.progress + "&" + detail.total);
		// Multiplying by 1f forces float division: progress 3 of total 4 gives 0.75, whereas
		// integer 3 / 4 would give 0.
		uit["progress_bar"].sliderValue = 1f * detail.progress / detail.total;
	}

	public void view_alliance_action_help_btn(Hashtable p)
	{
		HandleRefreshActionHelpDetail(p);
	}

	public void view_alliance_action_help_all_btn(Hashtable p)
	{
		HandleRefreshActionHelpDetail(p);
	}

	/// <summary>
	/// Stores member_list before SetLayerMaxIdx so the member callback reads the new page. page and
	/// total_page must be present; total_page bounds AllianceMemberPageSubmit.
	/// </summary>
	private void HandleAllianceMemberDetail(Hashtable p)
	{
		mLastAllianceMemberDetailList = (List<AllianceMemberDetail>)p["member_list"];
		allianceMemberList.SetLayerMaxIdx(mLastAllianceMemberDetailList.Count);
		int page = (int)p["page"];
		totalPage = (int)p["total_page"];
		theUITransform["alliance_member_root"]["page_input"].input.text = page.ToString();
	}

	private void SetAllianceMemberItemValue(Transform item, int idx)
	{
		AllianceMemberDetail detail = mLastAllianceMemberDetailList[idx];
		// The row name carries its index and member id followed by a fixed suffix.
		item.name = Util.AddParam(idx) + Util.AddParam(detail.memberId) + "alliance_member_item";
		theUITransform[item]["item_name"].text = UiUtil.ConstrainStringSafe(detail.name, 10);
		theUITransform[item]["item_position"].text = DocmData.GetAlliancePostDesc(detail.position);
		theUITransform[item]["item_force"].text = detail.force.ToString();
		theUITransform[item]["item_base_num"].text = detail.cityNumber.ToString();
		// A star icon is shown only for contribution levels 1 through 5. For example, level 3
		// picks star icon 3, while 0 or 6 hides the star.
		if (detail.contribute_level <= 0 || detail.contribute_level > 5)
		{
			theUITransform[item]["item_star"].active = false;
		}
		else
		{
			theUITransform[item]["item_star"].active = true;
			theUITransform[item]["item_star"].icon = DataUtil.GetIconName(ICON_TYPE.CONTRIBUTE_STAR, detail.contribute_level);
			// MakePixelPerfect resizes the widget to its new icon, because the five star icons are
			// chosen by level.
			theUITransform[item]["item_star"].MakePixelPerfect();
		}
	}

	public void view_alliance_member_input_clear_button(Hashtable p)
	{
		// Clearing the member search resets the sort to position, matching the default set when
		// the tab opens.
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_position_button"].gameObject, false);
		theUITransform["alliance_member_root"]["member_search_input"].input.value = string.Empty;
		theUITransform["alliance_member_root"]["member_search_insert_label"].text = string.Empty;
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_search_button(Hashtable p)
	{
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_position_button"].gameObject, false);
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_go_page_button(Hashtable p)
	{
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_first_page_button(Hashtable p)
	{
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_forward_page_button(Hashtable p)
	{
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_next_page_button(Hashtable p)
	{
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_last_page_button(Hashtable p)
	{
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_position_button(Hashtable p)
	{
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_position_button"].gameObject, false);
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_base_num_button(Hashtable p)
	{
		mMemberButtonGroup.ClickOnObject(this.theUITransform["alliance_member_base_num_button"].gameObject, false);
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_contribute_button(Hashtable p)
	{
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_contribute_button"].gameObject, false);
		HandleAllianceMemberDetail(p);
	}

	public void view_alliance_member_force_button(Hashtable p)
	{
		mMemberButtonGroup.ClickOnObject(theUITransform["alliance_member_force_button"].gameObject, false);
		HandleAllianceMemberDetail(p);
	}

	private void HandleAllianceNoticeDetail(Hashtable p)
	{
		// Both the notice text and the edit field are filled from the locally held alliance. The
		// edit button is shown only to users who can manage the alliance.
		UITransform uit = theUITransform["alliance_notice_root"];
		uit["top_wall_content"].text = AllianceModel.GetSelfAlliance().notice;
		uit["alliance_main_wall_msg_edit_button"].input.value = AllianceModel.GetSelfAlliance().notice;
		uit["alliance_main_wall_msg_edit_button"].active = AllianceModel.CanManageAlliance();
		// The message input and its placeholder are cleared on every refresh, including after
		// sending or deleting a message.
		uit["Input"].input.value = string.Empty;
		uit["wall_msg_insert_label"].text = string.Empty;
		mLastAllianceWallMsgList = (List<AllianceWallMsg>)p["wall_msg_list"];
		// wall_msg_list must be present. Rows are filled one by one, and each row after the first
		// is then placed under the previous one with a gap of 10.
		mAllianceWallMsgList.GopInstantiate(mLastAllianceWallMsgList.Count, ref allianceWallMsgItemTrans);
		int i = 0;
		for (int count = mLastAllianceWallMsgList.Count; i < count; i++)
		{
			SetAllianceWallMsgItemValue(allianceWallMsgItemTrans[i], i);
			if (i > 0)
			{
				UiUtil.SetWidgetUpDown(allianceWallMsgItemTrans[i - 1], allianceWallMsgItemTrans[i], 10f);
			}
		}
	}

	private void SetAllianceWallMsgItemValue(Transform item, int idx)
	{
		AllianceWallMsg mMsg = mLastAllianceWallMsgList[idx];
		item.name = Util.AddParam(mMsg.id) + "alliance_wall_msg_item";
		theUITransform[item]["time"].text = Util.GetTimeString(mMsg.sent_time);
		theUITransform[item]["content"].text = mMsg.message;
		// The delete button is offered to managers, and also to the author of that message.
		bool canDelete = AllianceModel.CanManageAlliance() || mMsg.authorId == UserData.GetUserId();
		theUITransform[item]["alliance_wall_msg_delete_btn"].active = canDelete;
		// Type 6 messages use the champions sub-node for the name; every other type uses members.
		if (mMsg.type == 6)
		{
			theUITransform[item]["champions"].active = true;
			theUITransform[item]["members"].active = false;
			theUITransform[item]["champions"]["name"].text = UiUtil.ConstrainStringSafe(mMsg.name, 10);
		}
		else
		{
			theUITransform[item]["champions"].active = false;
			theUITransform[item]["members"].active = true;
			theUITransform[item]["members"]["name"].text = UiUtil.ConstrainStringSafe(mMsg.name, 10);
		}
		// The fengge node is reset to the item origin before SetWidgetUpDown places it 5 below the
		// item, so repeated fills do not build up its offset.
		theUITransform[item]["fengge"].transform.localPosition = Vector3.zero;
		UiUtil.SetWidgetUpDown(item, theUITransform[item]["fengge"].transform, 5f);
	}

	public void view_alliance_wall_msg_edit_submit(Hashtable p)
	{
		// Echoes the accepted notice into both the displayed text and the edit field.
		string notice = (string)p["notice"];
		theUITransform["alliance_notice_root"]["top_wall_content"].text = notice;
		theUITransform["alliance_notice_root"]["alliance_main_wall_msg_edit_button"].input.value = notice;
	}

	public void view_alliance_wall_msg_send_button(Hashtable p)
	{
		HandleAllianceNoticeDetail(p);
	}

	public void view_alliance_main_wall_msg_edit_button(Hashtable p)
	{
	}

	public void view_alliance_wall_msg_delete_btn(Hashtable p)
	{
		HandleAllianceNoticeDetail(p);
	}

	private void HandleRefreshReportDetail(Hashtable p)
	{
		// report_list is stored before SetLayerMaxIdx so the report callback draws the new page.
		// total_page bounds AllianceReportPageSubmit.
		mLastReportDetailList = (List<ReportDetail>)p["report_list"];
		allianceReportList.SetLayerMaxIdx(mLastReportDetailList.Count);
		int page = (int)p["page"];
		totalPage = (int)p["total_page"];
		theUITransform["alliance_report_root"]["page_input"].input.text = page.ToString();
	}

	private void SetAllianceReportItemValue(Transform item, int idx)
	{
		ReportDetail detail = mLastReportDetailList[idx];
		item.name = Util.AddParam(detail.uid) + "alliacne_report_item";
		// A result of 0 shows the win marker, and any other value shows the lose marker.
		theUITransform[item]["item_result_lose"].active = detail.result != 0;
		theUITransform[item]["item_result_win"].active = detail.result == 0;
		theUITransform[item]["item_type"].icon = detail.iconType;
		theUITransform[item]["item_from"].text = UiUtil.ConstrainStringSafe(detail.fromName, 10);
		// When toTileType is 102 or 1500, the target's own name is shown. When it is 100, the tile
		// type is looked up from the target coordinates. Otherwise toTileType itself is passed to
		// TileName.
		if (detail.toTileType == 102 || detail.toTileType == 1500)
		{
			theUITransform[item]["item_to"].text = UiUtil.ConstrainStringSafe(detail.toName, 10);
		}
		else
		{
			string to = string.Empty;
			if (detail.toTileType == 100)
			{
				int tileType = MapModel.GetTileTypeByPos(detail.toCoord.x, detail.toCoord.y);
				to = DocmData.TileName(tileType);
			}
			else
			{
				to = DocmData.TileName(detail.toTileType);
			}
			theUITransform[item]["item_to"].text = UiUtil.ConstrainStringSafe(to, 10);
		}
		theUITransform[item]["item_date"].text = Util.GetTimeString(detail.date);
	}

	private void UpdateGameTime()
	{
		// The timer stops itself once the report root is inactive, so leaving the tab ends the
		// updates without any other call.
		if (!theUITransform["alliance_report_root"].active)
		{
			CancelInvoke("UpdateGameTime");
		}
		else
		{
			// Writes label 53 with the current game time formatted by GetHourTime, every 5 seconds
			// while the tab is shown.
			theUITransform["alliance_report_root"]["time_count_down"].text = DocmData.GetEscLabel(53, Util.GetHourTime(TimerManager.GameTime()));
		}
	}

	public void view_alliance_report_last_page_button(Hashtable p)
	{
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_forward_page_button(Hashtable p)
	{
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_next_page_button(Hashtable p)
	{
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_first_page_button(Hashtable p)
	{
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_go_page_button(Hashtable p)
	{
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_outgoing_button(Hashtable p)
	{
		mReportButtonGroup.ClickOnObject(theUITransform["alliance_report_outgoing_button"].transform, false);
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_incomming_button(Hashtable p)
	{
		mReportButtonGroup.ClickOnObject(theUITransform["alliance_report_incomming_button"].transform, false);
		HandleRefreshReportDetail(p);
	}

	public void view_alliance_report_all_button(Hashtable p)
	{
		mReportButtonGroup.ClickOnObject(theUITransform["alliance_report_all_button"].transform, false);
		HandleRefreshReportDetail(p);
	}

	private void HandleRefreshManagementDetail(Hashtable p)
	{
		UITransform uit = theUITransform["alliance_management_root"];
		AllianceDetail detail = AllianceModel.GetSelfAlliance();
		// Non-managers get no apply, settings or language-change controls. Managers get the apply
		// badge, which is shown only when the count is above zero.
		if (!AllianceModel.CanManageAlliance())
		{
			uit["apply_container"].active = false;
			theUITransform["alliance_management_root"]["setting_container"].active = false;
			theUITransform["alliance_management_root"]["alliance_language_change_button"].active = false;
		}
		else
		{
			uit["apply_container"].active = true;
			int count = detail.apply_count;
			uit["apply_container"]["apply_num_root"].active = count > 0;
			uit["apply_container"]["apply_num_root"].text = count.ToString();
			theUITransform["alliance_management_root"]["setting_container"].active = true;
			theUITransform["alliance_management_root"]["alliance_language_change_button"].active = true;
			UITransform alliance_setting_verify_button = uit["alliance_setting_verify_button"];
			alliance_setting_verify_button["icon_yes"].active = detail.need_for_verification;
			alliance_setting_verify_button["label_yes"].active = detail.need_for_verification;
			alliance_setting_verify_button["label_no"].active = !detail.need_for_verification;
			// The verify switch sits at x = 50 with a Y rotation of 180 when verification is
			// required, and at x = -50 with rotation 0 when it is not.
			Vector3 pos = ((!detail.need_for_verification) ? Vector3.left : Vector3.right);
			alliance_setting_verify_button["switch_point"].transform.localPosition = pos * 50f;
			alliance_setting_verify_button["switch_point"].transform.localEulerAngles = new Vector3(0f, ((!detail.need_for_verification) ? 0 : 180));
		}
		// isChancellor is true when the position equals 6. A chancellor of an alliance with more
		// than one member has the active leave button hidden; everyone else has the gray leave
		// button hidden.
		bool isChancellor = UserData.GetUserInfo().AlliancePosition == 6;
		if (isChancellor && detail.member > 1)
		{
			theUITransform["alliance_management_root"]["leave_container"]["alliance_leave_button"].active = false;
		}
		else
		{
			theUITransform["alliance_management_root"]["leave_container"]["gray_alliance_leave_button"].active = false;
		}
		theUITransform["alliance_management_root"]["language_icon"].icon = DataUtil.GetIconName(ICON_TYPE.LANGUAGE, detail.language);
		theUITransform["alliance_management_root"]["language_desc"].text = DocmData.GetLanguageDesc(detail.language);
		theUITransform["alliance_management_root"]["language_container"].active = false;
	}

	public void view_alliance_setting_verify_button(Hashtable p)
	{
		// Calls without need_verify are ignored. Otherwise the labels switch at once, the point
		// slides to ±50 over 0.5 s, and its rotation flips only when the tween finishes.
		if (p.ContainsKey("need_verify"))
		{
			bool needVerify = (bool)p["need_verify"];
			Vector3 pos = ((!needVerify) ? Vector3.left : Vector3.right);
			UITransform alliance_setting_verify_button = theUITransform["alliance_management_root"]["alliance_setting_verify_button"];
			alliance_setting_verify_button["icon_yes"].active = needVerify;
			alliance_setting_verify_button["label_yes"].active = needVerify;
			alliance_setting_verify_button["label_no"].active = !needVerify;
			GameObject go = alliance_setting_verify_button["switch_point"].transform.gameObject;
			TweenPosition.Begin(go, 0.5f, pos * 50f).SetOnFinished(delegate
			{
				go.transform.localEulerAngles = new Vector3(0f, (!needVerify) ? 0 : 180);
			});
		}
	}

	public void view_alliance_apply_list_button(Hashtable p)
	{
		tabRoot.SetTab(theUITransform["alliance_apply_root"].transform);
		theUITransform["window_title"].text = DocmData.GetLabel(10136);
		HandleRefreshApplyDetail(p);
	}

	private void HandleRefreshApplyDetail(Hashtable p)
	{
		// apply_list must be present. Every row is redrawn unselected and the all-selected marker
		// is turned off, so a new page never keeps old selections.
		mLastApplyMemberDetailList = (List<AllianceMemberDetail>)p["apply_list"];
		allianceApplyList.GopInstantiate(mLastApplyMemberDetailList.Count, ref allianceApplyTrans);
		for (int i = 0; i < mLastApplyMemberDetailList.Count; i++)
		{
			SetAllianceApplyItemValue(allianceApplyTrans[i], i, select: false);
		}
		theUITransform["alliance_apply_root"]["alliance_apply_all_selected"].active = false;
		// total_page bounds AllianceApplyPageSubmit for the apply tab.
		int page = (int)p["page"];
		totalPage = (int)p["total_page"];
		theUITransform["alliance_apply_root"]["page_input"].input.text = page.ToString();
	}

	private void SetAllianceApplyItemValue(Transform item, int idx, bool select)
	{
		AllianceMemberDetail detail = mLastApplyMemberDetailList[idx];
		item.name = Util.AddParam(idx) + Util.AddParam(detail.memberId) + "alliance_apply_item";
		theUITransform[item]["item_name"].text = detail.name;
		theUITransform[item]["item_level"].text = detail.level.ToString();
		theUITransform[item]["item_force"].text = detail.force.ToString();
		theUITransform[item]["item_selected"].active = select;
	}

	public void view__d__d_alliance_apply_item(Hashtable p)
	{
		// idx indexes allianceApplyTrans and the applicant list from the last refresh.
		// all_selected, sent with p, decides the header marker.
		int idx = (int)p["idx"];
		bool select = (bool)p["select"];
		SetAllianceApplyItemValue(allianceApplyTrans[idx], idx, select);
		theUITransform["alliance_apply_root"]["alliance_apply_all_selected"].active = (bool)p["all_selected"];
	}

	public void view_alliance_apply_go_page_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_apply_first_page_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_apply_forward_page_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_apply_next_page_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_apply_last_page_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_management_back_button(Hashtable p)
	{
		tabRoot.SetTab(theUITransform["alliance_management_root"].transform);
		theUITransform["window_title"].text = DocmData.GetLabel(10029);
		HandleRefreshManagementDetail(p);
	}

	public void view_alliance_apply_select_all_button(Hashtable p)
	{
		// The same selected state is applied to every applicant row on the current page.
		bool allSelect = (bool)p["all_selected"];
		theUITransform["alliance_apply_root"]["alliance_apply_all_selected"].active = allSelect;
		for (int i = 0; i < mLastApplyMemberDetailList.Count; i++)
		{
			SetAllianceApplyItemValue(allianceApplyTrans[i], i, allSelect);
		}
	}

	public void view_alliance_apply_accept_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	public void view_alliance_apply_reject_button(Hashtable p)
	{
		HandleRefreshApplyDetail(p);
	}

	private void HandleRefreshGiftDetail(Hashtable p)
	{
		// alliance_detail must be present. When levelUpInfo.isUp is set, the bar shows full with
		// label 10135.
		AllianceDetail alliance_detail = (AllianceDetail)p["alliance_detail"];
		if (alliance_detail.levelUpInfo.isUp)
		{
			theUITransform["alliance_gift_root"]["progress_bar"].sliderValue = 1f;
			theUITransform["alliance_gift_root"]["progress_text"].text = DocmData.GetLabel(10135);
		}
		else
		{
			// Current 30 of a needed 120 gives 0.25 on the bar, with label 10129 showing the gift
			// level, current and needed values joined by '&'.
			float progressValue = 1f * (float)alliance_detail.levelUpInfo.levelUpCurrentContribution / (float)alliance_detail.levelUpInfo.levelUpNeedContribution;
			theUITransform["alliance_gift_root"]["progress_bar"].sliderValue = progressValue;
			string progress = DocmData.GetEscLabel(10129, alliance_detail.giftLevel + "&" + alliance_detail.levelUpInfo.levelUpCurrentContribution + "&" + alliance_detail.levelUpInfo.levelUpNeedContribution);
			theUITransform["alliance_gift_root"]["progress_text"].text = progress;
		}
		// re_position is passed through to GopInstantiate. The gift clock is cancelled before
		// either branch, so an empty list leaves no timer running.
		bool re_position = (bool)p["re_position"];
		CancelInvoke("UpdateAllianceGiftTime");
		if (alliance_detail.giftlist.Count == 0)
		{
			theUITransform["alliance_gift_root"]["alliance_gift_empty"].active = true;
			theUITransform["alliance_gift_root"]["alliance_gift_view"].active = false;
			theUITransform["alliance_gift_root"]["alliance_gift_clear_all_btn"].active = false;
			theUITransform["alliance_gift_root"]["gray_alliance_gift_clear_all_btn"].active = true;
		}
		else
		{
			theUITransform["alliance_gift_root"]["alliance_gift_empty"].active = false;
			theUITransform["alliance_gift_root"]["alliance_gift_view"].active = true;
			mLastAllianceGiftList = alliance_detail.giftlist;
			allianceGiftList.GopInstantiate(mLastAllianceGiftList.Count, ref transAllianceGiftMat, re_position);
			// Set when any row reports true, which happens for rows showing a clear button. When
			// no row does, only the gray clear-all button is shown.
			bool totalCannotCleared = false;
			int i = 0;
			for (int count = mLastAllianceGiftList.Count; i < count; i++)
			{
				bool cannotCleared = SetAllianceGiftItemValue(transAllianceGiftMat[i], mLastAllianceGiftList[i]);
				if (cannotCleared)
				{
					totalCannotCleared = true;
				}
			}
			if (totalCannotCleared)
			{
				theUITransform["alliance_gift_root"]["alliance_gift_clear_all_btn"].active = true;
				theUITransform["alliance_gift_root"]["gray_alliance_gift_clear_all_btn"].active = false;
			}
			else
			{
				theUITransform["alliance_gift_root"]["alliance_gift_clear_all_btn"].active = false;
				theUITransform["alliance_gift_root"]["gray_alliance_gift_clear_all_btn"].active = true;
			}
			// Restarts the countdown after the rows are drawn: the first tick comes after 1 s and
			// later ticks every second.
			InvokeRepeating("UpdateAllianceGiftTime", 1f, 1f);
		}
	}

	private bool SetAllianceGiftItemValue(Transform item, AllianceGift gift)
	{
		// Returns true unless the gift can be opened and is still unexpired, which is the one
		// state that shows a collect button instead of a clear button.
		bool hasProp = true;
		item.name = Util.AddParam(gift.id) + "alliance_gift_item";
		theUITransform[item]["gift_type"].text = gift.giftName;
		theUITransform[item]["gift_desc"].text = gift.desc;
		if (!gift.isCanOpen)
		{
			// A gift that cannot be opened shows its reward as the title, " * ", and the count,
			// along with its effect value through label 10134.
			theUITransform[item]["gift_name"].text = gift.reward.title + " * " + gift.reward.count;
			theUITransform[item]["gift_point"].text = DocmData.GetEscLabel(10134, gift.effect.ToString());
			theUITransform[item]["gift_img"].icon = gift.reward.icon;
			theUITransform[item]["alliance_gift_collect_btn"].active = false;
			theUITransform[item]["gift_detail"].active = true;
			theUITransform[item]["alliance_gift_clear_btn"].active = true;
			theUITransform[item]["gift_time"].text = string.Empty;
			theUITransform[item]["gift_status"].text = DocmData.GetLabel(10128);
		}
		else
		{
			theUITransform[item]["gift_detail"].active = false;
			theUITransform[item]["gift_img"].icon = gift.iconName;
			if (gift.isExpired)
			{
				theUITransform[item]["alliance_gift_collect_btn"].active = false;
				theUITransform[item]["alliance_gift_clear_btn"].active = true;
				theUITransform[item]["gift_time"].text = string.Empty;
				theUITransform[item]["gift_status"].text = DocmData.GetLabel(10125);
			}
			else
			{
				hasProp = false;
				theUITransform[item]["alliance_gift_clear_btn"].active = false;
				theUITransform[item]["alliance_gift_collect_btn"].active = true;
				theUITransform[item]["gift_status"].text = string.Empty;
				// The remaining time is expiredTime minus the game time. For example, 1000 minus
				// 940 gives 60 seconds for SecToHMS.
				theUITransform[item]["gift_time"].text = Util.SecToHMS((int)(gift.expiredTime - TimerManager.GameTime()));
			}
		}
		return hasProp;
	}

	private void UpdateAllianceGiftTime()
	{
		// The timer stops itself once the gift root is inactive.
		if (!theUITransform["alliance_gift_root"].active)
		{
			CancelInvoke("UpdateAllianceGiftTime");
			return;
		}
		bool hasTime = false;
		int i = 0;
		for (int count = mLastAllianceGiftList.Count; i < count; i++)
		{
			// Only gifts that can be opened and are unexpired count down. Rows at the same index
			// in transAllianceGiftMat get the new time.
			if (mLastAllianceGiftList[i].isCanOpen && !mLastAllianceGiftList[i].isExpired)
			{
				hasTime = true;
				long timeRemain = (long)mLastAllianceGiftList[i].expiredTime - TimerManager.GameTime();
				theUITransform[transAllianceGiftMat[i]]["gift_time"].text = Util.SecToHMS((int)timeRemain);
				// When any countdown reaches zero, the timer is cancelled and a gift refresh is
				// broadcast. The loop still finishes updating the remaining rows for this tick.
				if (timeRemain <= 0)
				{
					CancelInvoke("UpdateAllianceGiftTime");
					MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_alliance_gift_refresh"), new Hashtable());
				}
			}
		}
		// If no gift is counting down, the timer is stopped.
		if (!hasTime)
		{
			CancelInvoke("UpdateAllianceGiftTime");
		}
	}

	/// <summary>
	/// The gift refresh, clear, clear-all and collect results all redraw through
	/// HandleRefreshGiftDetail with the new alliance_detail.
	/// </summary>
	public void view_alliance_gift_refresh(Hashtable p)
	{
		HandleRefreshGiftDetail(p);
	}

	private void view_alliance_gift_clear_btn(Hashtable p)
	{
		HandleRefreshGiftDetail(p);
	}

	private void view_alliance_gift_clear_all_btn(Hashtable p)
	{
		HandleRefreshGiftDetail(p);
	}

	private void view_alliance_gift_collect_btn(Hashtable p)
	{
		HandleRefreshGiftDetail(p);
	}

	private void AllianceMainWallMessageEditSubmit()
	{
		Hashtable ht = new Hashtable();
		// Sends the text of top_wall_content, not the edit field's value, as the notice for the
		// Alliance action to handle.
		ht.Add("notice", theUITransform["alliance_notice_root"]["top_wall_content"].text);
		MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_alliance_wall_msg_edit_submit"), ht);
	}

	private void AllianceMemberPageSubmit()
	{
		// UIInput.current is the input that fired the callback. TryParse leaves 0 on failure, so
		// "abc" clamps to 1, and with totalPage 5 an input of "9" becomes 5.
		string val = UIInput.current.value;
		int page = 1;
		int.TryParse(val, out page);
		page = Mathf.Clamp(page, 1, totalPage);
		// The clamped page is written back to the field and to the member root's page label.
		UIInput.current.value = page.ToString();
		theUITransform["alliance_member_root"]["page_insert_label"].text = page.ToString();
	}

	private void AllianceSearchPageSubmit()
	{
		// Uses the same clamp as the member callback, against the totalPage last set by any paged
		// tab, and writes the result to the search root's label.
		string val = UIInput.current.value;
		int page = 1;
		int.TryParse(val, out page);
		page = Mathf.Clamp(page, 1, totalPage);
		UIInput.current.value = page.ToString();
		theUITransform["alliance_search_root"]["page_insert_label"].text = page.ToString();
	}

	private void AllianceReportPageSubmit()
	{
		// Uses the same clamp for the report tab's page input, writing the result to the report
		// root's label.
		string val = UIInput.current.value;
		int page = 1;
		int.TryParse(val, out page);
		page = Mathf.Clamp(page, 1, totalPage);
		UIInput.current.value = page.ToString();
		theUITransform["alliance_report_root"]["page_insert_label"].text = page.ToString();
	}

	private void AllianceApplyPageSubmit()
	{
		// Uses the same clamp for the apply tab's page input, writing the result to the apply
		// root's label.
		string val = UIInput.current.value;
		int page = 1;
		int.TryParse(val, out page);
		page = Mathf.Clamp(page, 1, totalPage);
		UIInput.current.value = page.ToString();
		theUITransform["alliance_apply_root"]["page_insert_label"].text = page.ToString();
	}
}
