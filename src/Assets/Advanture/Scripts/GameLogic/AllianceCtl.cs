/*
 * Coroutine handlers for an alliance window. Each public action_ method answers one UI event: it
 * often sends a request through NetProtocol.SyncRequest and waits for it, then reads refreshed
 * data from AllianceModel and hands it to the view with AddParam. The search, member and report
 * lists share one page counter. The apply list has its own page counter and a per-row selection
 * array that is rebuilt on every refresh and read by accept and reject. Other windows are opened
 * by broadcasting "Plugin:action" messages through MsgManager with a Hashtable payload, and
 * clicked rows carry their ids in their Transform names, split by Util.GetParamList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceCtl : WindowBaseCtl
{
    public AllianceCtl()
    {

    }

    /// <summary>
    /// Filled from the first recommended alliance or from the second name token of a clicked
    /// recommend row, and sent by the auto-join request.
    /// </summary>
    private int m_cur_bonId = 0;//当前选择的id
    /// <summary>
    /// Shared by the alliance search, member and report lists; every tab button resets it to 1, so
    /// the lists never keep separate positions.
    /// </summary>
    private int m_cur_page;
    /// <summary>
    /// An Enum_Alliance_Filter_Statue value sent with RequestSearch; the verify buttons change it
    /// without clearing the search text.
    /// </summary>
    private int m_cur_search_filter;
    /// <summary>
    /// A MEMBER_SORT_TYPE value passed to GetAllianceMemberList; the member tab sets it to 0 and
    /// the sort, clear and search buttons set it explicitly.
    /// </summary>
    private int m_cur_Filter;
    /// <summary>
    /// Report category sent with RequestReport: the buttons set 0 for all, 1 for outgoing and 2 for
    /// incoming.
    /// </summary>
    private int m_cur_state;
    /// <summary>
    /// Count of checked apply rows, kept in step with m_choosen_selection so it can be compared
    /// with the array length to decide all_selected.
    /// </summary>
    private int m_cur_num;
    private bool m_all_seleted_btn;
    /// <summary>
    /// Search text shared by the alliance search and the member search; it is only replaced when
    /// Util.CheckInputName accepts the input.
    /// </summary>
    private string m_cur_searchLabel = string.Empty;
    /// <summary>
    /// One flag per row of the current apply page; HandleRefreshApplyList replaces it with a new
    /// array sized to that page, so index i always matches row i of the list it posted.
    /// </summary>
    private bool[] m_choosen_selection = new bool[1];
    /// <summary>
    /// Page of the apply list, kept apart from m_cur_page so that browsing other lists does not
    /// move it.
    /// </summary>
    private int m_cur_apply_page = 1;

    public override IEnumerator action_open(Hashtable param)
    {
        PreRenderView();
        yield return StartCoroutine(base.action_open(param));

        int status = 0;
        bool isError = false;

        if (param.ContainsKey("status"))
        {
            // The unboxing cast needs an int stored under "status"; any other boxed type throws
            // InvalidCastException.
            status = (int)param["status"];
        }

        // A player who has joined and passes status 0 still enters this branch, but the inner
        // check sends nothing, so only status and net_error are posted.
        if (!AllianceModel.HasJoin() || status == 0)
        {
            if (!AllianceModel.HasJoin())
            {
                MdNetParam request = AllianceModel.RequestRecommend();
                yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
                // Any nonzero error code counts as a failure; it reaches the view as net_error at
                // the end of the method.
                isError = NetProtocol.GetErrCode(request, true) != 0;
                if (!isError)
                {
                    // The recommend list is posted through this class's own recommend handler,
                    // which also picks the first alliance as the current selection.
                    MsgManager.Broadcast(
                        MsgHelper.Action("Alliance", "action_alliance_recommend_detail"), param
                    );
                    // New users get the recommend list without the advantage window opening on
                    // top.
                    if (status != (int)Enum_Alliance_Window_Status.E_NEW_USER)
                    {
                        MsgManager.Broadcast(
                            MsgHelper.Action("AllianceAdvantage", "action_open"),
                            new Hashtable()
                        );
                    }
                }
            }
        }
        else
        {
            // For a joined player, only status 1 loads the help list; any other status sends no
            // request.
            if (status == 1)
            {
                MdNetParam request = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
                yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
                isError = NetProtocol.GetErrCode(request, true) != 0;

                // The help list is read and posted even when login_get failed; net_error tells the
                // view which case it is.
                List<ActionDetail> action_details = AllianceModel.GetAcitonDetailHelpList();
                AddParam("action_open", "action_list", action_details);

            }
        }
        // Posted on every path, so a path that sent no request reports its status with net_error
        // false.
        AddParam("action_open", "status", status);
        AddParam("action_open", "net_error", isError);
    }

    public override IEnumerator action_close(Hashtable param)
    {
        ClearParam();
        yield return null;
    }

	public IEnumerator action_window_close_button(Hashtable param)
	{
        ClearParam();
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield return null;
	}



    public IEnumerator action_alliance_recommend_detail(Hashtable param)
    {
		List<AllianceBrief> alliance_list = AllianceModel.GetAllianceBriefRecommendedList();
        // An empty recommend list leaves m_cur_bonId at whatever an earlier pick set.
        if (alliance_list.Count > 0)
        {
            m_cur_bonId = alliance_list[0].allianceId;
        }
		AddParam("alliance_list", alliance_list);
        
		yield return null;
    }



    public IEnumerator action__d__d_alliance_recommend_item(Hashtable param)
    {
        //开始解析
        Transform obj = (Transform)param["button"];
        // The row name carries the row index first and the alliance id second, e.g. tokens "2" and
        // "1045" give idx 2 and m_cur_bonId 1045.
        List<string> param_list = Util.GetParamList(obj.name);
        int idx;
        // On failure TryParse leaves idx at 0, so after the log the view is still told to
        // highlight row 0.
        if (!int.TryParse(param_list[0], out idx))
        {
            Debuger.LogError("Parse error");
        }

        // A second token that is not a number sets m_cur_bonId to 0.
        int.TryParse(param_list[1], out m_cur_bonId);

        AddParam("idx", idx);
        yield return null;
    }
	
    public IEnumerator action_recommend_forward_button(Hashtable param)
    {
        //开始解析
        Transform obj = (Transform)param["button"];
        // The forward button sits inside the row, so the alliance id is read from the parent's
        // name, not the button's.
        List<string> param_list = Util.GetParamList(obj.parent.name);
        int.TryParse(param_list[1], out m_cur_bonId);

        Hashtable ret = new Hashtable();

        // Recommended alliances are looked up by alliance id, unlike search results, which are
        // looked up by position.
        ret.Add("alliance_brief", AllianceModel.GetAllianceBriefRecommended(m_cur_bonId));
        MsgManager.Broadcast(MsgHelper.Action("AllianceInfo", "action_open"), ret);
        yield break;
    }

    public IEnumerator action_alliance_more_button(Hashtable p_params)
    {
        //重设查询条件
        {
            // Resets page, text and filter so the search list always opens unfiltered on page 1.
            m_cur_page = 1;
            m_cur_searchLabel = string.Empty;
            m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_ALL;
        }

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

	public IEnumerator action_alliance_recommend_help_info_button(Hashtable param)
	{
		Hashtable ret = new Hashtable();
		ret.Add("help_id", 101);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ret);
		yield break;
	}

    public IEnumerator action_alliance_create_button(Hashtable p_params)
    {
        // Creating an alliance needs the highest building level to reach the configured castle
        // level; otherwise error text 20105 is shown and no create window opens.
        int join_alliance_level = GameData.GetBasicFactor(
            (int)GAME_BASIC_FACTOR.ALLIANCE_CREATE_CASTLE_LEVEL
        );

        if (BuildingModel.GetMaxLevel(
            0,
            Const.ONLINE_BASE_INDEX
        ) >= join_alliance_level)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceCreate", "action_open"), new Hashtable());
        }
        else
        {
            Hashtable ret = new Hashtable();
            ret.Add("content", DocmData.GetErrorDesc(20105));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ret);
        }

        yield break;
    }

    public IEnumerator action_alliance_auto_join_button(Hashtable p_params)
    {
        // Joins the alliance in m_cur_bonId, i.e. the last recommended one that was picked.
        MdNetParam request = AllianceModel.RequestJoin(m_cur_bonId, true);


        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        // Success is judged by HasJoin after the request rather than by the error code.
        if (AllianceModel.HasJoin())
        {
            MsgManager.Broadcast(
                MsgHelper.Action("Alliance", "action_alliance_function_back_button"), null
            );
        }
    }

    public IEnumerator action__d_alliance_search_item(Hashtable param)
    {
        //开始解析
        Transform obj = (Transform)param["button"];
        List<string> param_list = Util.GetParamList(obj.name);
        int i = -1;
        // TryParse overwrites the -1 with 0 when it fails, so a bad name looks up search entry 0
        // after the log.
        if (!int.TryParse(param_list[0], out i))
        {
            Debug.LogError("param eroor!");
        }

        Hashtable ret = new Hashtable();

        // Search results are looked up by their index in the list, not by alliance id.
        ret.Add("alliance_brief", AllianceModel.GetAllianceBriefSearch(i));
        MsgManager.Broadcast(MsgHelper.Action("AllianceInfo", "action_open"), ret);
        yield break;
    }

    public IEnumerator action_alliance_need_verify_button(Hashtable p_params)
    {

        // Only page and filter change; any search text already entered still applies.
        m_cur_page = 1;
        m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_VERIFY;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_not_need_verify_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_NOT_VERIFY;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_input_clear_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_ALL;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_search_button(Hashtable p_params)
    {
        string content = (string)p_params[
            (object)"alliance_search_insert_label"
        ];

        // An invalid name shows error text 10008 and keeps the previous search text, yet the
        // search still runs from page 1; e.g. a rejected "ab" after a search for "Wolves" shows
        // page 1 for "Wolves".
        EnumErrType status = Util.CheckInputName(content, 3);
        if (status != EnumErrType.none)
        {
            Hashtable ret = new Hashtable();
            ret.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ret);

        }
        else
        {
            m_cur_searchLabel = content;
        }
        m_cur_page = 1;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_all_button(Hashtable p_params)
    {
        m_cur_page = 1;

        m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_ALL;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_go_page_button(Hashtable param)
    {
        string content = (string)param[
            (object)"page_insert_label"
        ];

        // A non-numeric entry leaves 0, which the clamp raises to 1; "9" with 5 pages gives 5.
        int.TryParse(content, out m_cur_page);
        // The upper bound is the total from the last search response, not a fresh count.
        m_cur_page = Mathf.Clamp(m_cur_page, 1, AllianceModel.GetSearchListTotalPage());

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_first_page_button(Hashtable p_params)
    {
        m_cur_page = 1;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_forward_page_button(Hashtable p_params)
    {
        // Keeps the page at 1 or above; the list is re-requested even when the page does not
        // change.
        if (m_cur_page > 1)
        {
            m_cur_page--;
        }

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_next_page_button(Hashtable p_params)
    {
        // Bounded by the page total cached from the previous search.
        if (m_cur_page < AllianceModel.GetSearchListTotalPage())
        {
            m_cur_page++;
        }

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

    public IEnumerator action_alliance_search_last_page_button(Hashtable p_params)
    {
        m_cur_page = AllianceModel.GetSearchListTotalPage();

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }


    /// <summary>
    /// Every search button ends here: it sends filter, page and text, waits, then posts that page's
    /// briefs with the page number and the total. The total is read after the request, so it
    /// reflects the query just sent.
    /// </summary>
    private IEnumerator HandleRefreshAllianceSearchList()
    {
        //得到符合条件的页，刷新整个List
        MdNetParam request = AllianceModel.RequestSearch(
            m_cur_search_filter,
            m_cur_page,
            m_cur_searchLabel
        );

        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        List<AllianceBrief> brief_list =
            AllianceModel.GetAllianceBrieSearchfList(m_cur_page);
        AddParam((object)"brief_list", (object)brief_list);

        AddParam("page", m_cur_page);
        AddParam("total_page", AllianceModel.GetSearchListTotalPage());

    }
	
	public IEnumerator action_not_join_back_button(Hashtable param)
	{
        // Rebuilds the recommend view by re-running the recommend handler with the same params.
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_alliance_recommend_detail"), param);
        yield break;
	}


    public IEnumerator action_alliance_function_report_button(Hashtable p_params)
    {
        // The report tab always starts on the all category, page 1.
        m_cur_page = 1;
        m_cur_state = 0;
        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_function_member_button(Hashtable param)
    {
        // HandleRefreshAllianceMemberList sends no request of its own; this is the only handler
        // here that requests the member list.
        MdNetParam request = AllianceModel.RequestMembers();
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        // Filter 0 and an empty label show the full member list before any sort or search button
        // is used.
        m_cur_Filter = 0;
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_function_notice_button(Hashtable param)
    {
        MdNetParam request = AllianceModel.RequestMessageWallGet();

        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        // On success login_get is fired without waiting, and the wall messages are posted at once;
        // on failure only net_error is posted.
        int code = NetProtocol.GetErrCode(request, true);
        if (code == 0)
        {
            request = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
            NetProtocol.AsyncRequest(request);

            List<AllianceWallMsg> wall_msg_list = AllianceModel.GetWallMsgList();
            AddParam("wall_msg_list", wall_msg_list);
        }
        else
        {
            AddParam("net_error", true);
        }
    }

    public IEnumerator action_alliance_function_search_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_search_filter = (int)Enum_Alliance_Filter_Statue.E_ALLIANCE_SEARCH_ALL;

        yield return StartCoroutine(HandleRefreshAllianceSearchList());
    }

	public IEnumerator action_alliance_function_help_button(Hashtable p_params)
	{
        // The help tab waits for login_get before reading the help list, so the list reflects that
        // response.
        MdNetParam request = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
        if (NetProtocol.GetErrCode(request, true) == 0)
        {
            List<ActionDetail> action_details = AllianceModel.GetAcitonDetailHelpList();
            AddParam("action_list", action_details);
        }
        else
        {
            AddParam("net_error", true);
        }
	}

    public IEnumerator action_alliance_function_management_button(Hashtable p_params)
    {
        yield break;
    }

    public IEnumerator action_alliance_message_all_button(Hashtable p_params)
    {
        Hashtable ret_data = new Hashtable();

        // The alliance's own name is the mail address for a message sent to every member.
        ret_data.Add("type",(int)MAIL_SEND_TYPE.PLAYER_TO_ALLIANCE);
        ret_data.Add("address",UserData.GetAllianceName());
        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), ret_data);

        yield break;
    }

    public IEnumerator action_alliance_gift_button(Hashtable param)
    {
        // The view is asked to reposition here and after clearing gifts, but not after refreshing
        // or collecting.
        AddParam("alliance_detail", AllianceModel.GetSelfAlliance());

        AddParam("re_position", true);

        yield return null;
    }

	public IEnumerator action_alliance_info_6_description_desc(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action("AllianceDescription", "action_open"), new Hashtable());
		yield break;
	}

	public IEnumerator action_alliance_help_info_button(Hashtable param)
	{
		Hashtable ret = new Hashtable();
		// Same help entry as the recommend help button.
		ret.Add("help_id", 101);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ret);
		yield break;
	}

    public IEnumerator action_alliance_function_back_button(Hashtable param)
    {
        yield break;
    }

    public IEnumerator action_alliance_action_help_btn(Hashtable param)
    {
        // The help button is a child of the row, whose name carries the action id as its first
        // token.
        Transform obj = (Transform)param["button"];

        List<string> pic_name_list = Util.GetParamList(obj.parent.name);
        long i = 0;
        // On a parse failure the error is logged and the request still goes out with id 0.
        if (!long.TryParse(pic_name_list[0], out i))
        {
            Debuger.LogError("parse error: id" + pic_name_list[0]);
        }

        MdNetParam request = AllianceModel.RequestHelpFriend(i);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        // The help list is re-read after the request whether it succeeded or not.
        List<ActionDetail> action_details = AllianceModel.GetAcitonDetailHelpList();
        AddParam("action_list", action_details);
    }

	public IEnumerator action_alliance_action_help_help_info_button(Hashtable param)
	{
		Hashtable ret = new Hashtable();
		ret.Add("help_id", 102);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ret);
		yield break;
	}

    public IEnumerator action_alliance_action_help_all_btn(Hashtable param)
    {
        // Helps every entry at once; the list is then re-read the same way as after a single help.
        MdNetParam request = AllianceModel.RequestHelpAllFriend();
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        List<ActionDetail> action_details = AllianceModel.GetAcitonDetailHelpList();
        AddParam("action_list", action_details);
    }

    //刷新其他部分
    private IEnumerator HandleRefreshAllianceMemberList()
    {
        //得到符合条件的页，刷新整个List
        List<AllianceMemberDetail> member_list =
            AllianceModel.GetAllianceMemberList(m_cur_Filter, m_cur_page, m_cur_searchLabel);
        // The page comes from the model by sort type, page and search text, and the page total
        // uses the same text, so a search narrows both the rows and the page count.
        AddParam((object)"member_list", (object)member_list);

        AddParam("page", m_cur_page);
        AddParam("total_page", (int)AllianceModel.GetMemberListTotalPage(m_cur_searchLabel));
        yield return null;
    }


    /// <summary>
    /// Opens member details and hands over this class's member-tab action as callback. When that
    /// action runs, it re-requests members and resets sort, page and search text.
    /// </summary>
    public IEnumerator action__d__d_alliance_member_item(Hashtable p_params)
    {
        //填写初始数据
        Transform obj = (Transform)p_params[(object)"button"];
        List<string> list = Util.GetParamList(obj.name);
        // int.Parse, unlike the TryParse used elsewhere, throws when the second name token is not
        // a number.
        int uid = int.Parse(list[1]);

        Hashtable ret = new Hashtable();

        ret.Add("uid", uid);
        ret.Add("type", (int)Enum_Alliance_Personal_Info_Type.E_MEMBER);
        ret.Add("callback", MsgHelper.Action("Alliance", "action_alliance_function_member_button"));

        MsgManager.Broadcast(
            MsgHelper.Action("AllianceMemberInfo", "action_open"),
            ret
        );

        yield break;
    }

    public IEnumerator action_alliance_member_input_clear_button(Hashtable p_params)
    {

        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        // Clearing returns to position order, not to the filter 0 that the member tab starts with.
        m_cur_Filter = (int)MEMBER_SORT_TYPE.POSITION;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_search_button(Hashtable p_params)
    {
        // Page, sort and text are reset before the input is checked, so a rejected input clears
        // any earlier member search and shows the full list sorted by position.
        m_cur_page = 1;
        m_cur_Filter = (int)MEMBER_SORT_TYPE.POSITION;
        m_cur_searchLabel = string.Empty;

        string content = (string)p_params[
            (object)"member_search_insert_label"
        ];

        EnumErrType status = Util.CheckInputName(content, 3);
        if (status != EnumErrType.none)
        {
            Hashtable ret = new Hashtable();
            ret.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ret);
        }
        else
        {
            m_cur_searchLabel = content;
        }

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_go_page_button(Hashtable p_params)
    {
        string content = (string)p_params[
            (object)"page_insert_label"
        ];

        // Same parsing rule as the search page box: bad input becomes 0 and is raised to 1, and
        // larger numbers are capped at the page total for the current search text.
        int.TryParse(content, out m_cur_page);
        m_cur_page = Mathf.Clamp(
            m_cur_page,
            1,
            (int)AllianceModel.GetMemberListTotalPage(m_cur_searchLabel)
        );

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_first_page_button(Hashtable p_params)
    {
        m_cur_page = 1;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_forward_page_button(Hashtable p_params)
    {
        if (m_cur_page > 1)
        {
            m_cur_page--;
        }

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_next_page_button(Hashtable param)
    {
        // The page total is recomputed for the current search text on each press.
        if (m_cur_page < AllianceModel.GetMemberListTotalPage(m_cur_searchLabel))
        {
            m_cur_page++;
        }

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_last_page_button(Hashtable param)
    {
        m_cur_page = (int)AllianceModel.GetMemberListTotalPage(m_cur_searchLabel);

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_position_button(Hashtable p_params)
    {
        // Each sort button drops the search text and returns to page 1, so sorting always covers
        // the whole member list.
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_Filter = (int)MEMBER_SORT_TYPE.POSITION;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_base_num_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_Filter = (int)MEMBER_SORT_TYPE.CITY_NUMBER;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_contribute_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_Filter = (int)MEMBER_SORT_TYPE.CONTRIBUTION;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }

    public IEnumerator action_alliance_member_force_button(Hashtable p_params)
    {
        m_cur_page = 1;
        m_cur_searchLabel = string.Empty;
        m_cur_Filter = (int)MEMBER_SORT_TYPE.FORCE;

        yield return StartCoroutine(HandleRefreshAllianceMemberList());
    }


    public IEnumerator action_alliance_wall_msg_send_button(Hashtable param)
    {
        string content = (string)param[
            (object)"wall_msg_insert_label"
        ];

        // Blank or whitespace-only messages send no request, but the wall list is still posted
        // back.
        if (!string.IsNullOrEmpty(content.Trim()))
        {
            MdNetParam request = AllianceModel.RequestMessageWallAdd(content);
            yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
        }

        List<AllianceWallMsg> wall_msg_list = AllianceModel.GetWallMsgList();
        AddParam("wall_msg_list", wall_msg_list);
    }

    public IEnumerator action_alliance_wall_msg_edit_submit(Hashtable param)
    {
        string content = (string)param[
            (object)"notice"
        ];
        // The notice posted back is read from the model after the request, not copied from the
        // input.
        MdNetParam request = AllianceModel.RequestChangeNotice(content);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
        AddParam(
            "notice",
            AllianceModel.GetSelfAlliance().notice
        );
    }

    public IEnumerator action_alliance_wall_msg_delete_btn(Hashtable param)
    {
        Transform obj = (Transform)param["button"];
        Transform parent = obj.parent;

        List<string> pic_name_list = Util.GetParamList(parent.name);
        long i = 0;
        // A name that does not parse gives id 0, and the delete request is sent with it.
        long.TryParse(pic_name_list[0], out i);

        MdNetParam request = AllianceModel.RequestMessageWallDelete(i);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        List<AllianceWallMsg> wall_msg_list = AllianceModel.GetWallMsgList();
        AddParam("wall_msg_list", wall_msg_list);

    }

    /// <summary>
    /// Sends category and page and waits; unlike the search list, the report list is read without a
    /// page argument, and the total is read after the response.
    /// </summary>
    private IEnumerator HandleRefreshAllianceReportList()
    {
        //START HANDLING
        MdNetParam request = AllianceModel.RequestReport(
            (int)m_cur_state,
            m_cur_page
        );
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        List<ReportDetail> report_list =
            AllianceModel.GetReportBriefList();

        AddParam("report_list", report_list);
        AddParam("page", m_cur_page);
        AddParam("total_page", (int)AllianceModel.GetReportBriefListTotalPage());
    }

    public IEnumerator action__d_alliacne_report_item(Hashtable param)
    {
        Transform obj = (Transform)param["button"];

        List<string> list = Util.GetParamList(obj.name);
        long id = 0;
        // On a bad name only the error is logged and no window opens.
        if (!long.TryParse(list[0], out id))
        {
            Debug.LogError("param error");
        }
        else
        {
            //START HANDLING
            ReportDetail detail = AllianceModel.GetReportDetail(id);

            Hashtable ret_data = new Hashtable();
            // Marks the report window as showing an alliance report.
            ret_data.Add("status", (int)REPORT_MAIL_VIEW.E_REPORT_MAIL_ALLIANCE);
            ret_data.Add("report_detail", detail);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_open"), ret_data);
        }

        yield break;
    }

    public IEnumerator action_alliance_report_last_page_button(Hashtable param)
    {
        // Uses the page total cached from the last report response.
        m_cur_page = (int)(AllianceModel.GetReportBriefListTotalPage());

        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_forward_page_button(Hashtable param)
    {
        if (m_cur_page > 1)
        {
            m_cur_page--;
        }

        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_next_page_button(Hashtable param)
    {
        if (m_cur_page < AllianceModel.GetReportBriefListTotalPage())
        {
            m_cur_page++;
        }

        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_first_page_button(Hashtable param)
    {
        m_cur_page = 1;

        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_go_page_button(Hashtable param)
    {
        string content = (string)param[
            (object)"page_insert_label"
        ];

        // Bad input becomes 0 and is raised to 1, and larger numbers are capped at the cached
        // report page total.
        int.TryParse(content, out m_cur_page);
        m_cur_page = Mathf.Clamp(m_cur_page, 1, AllianceModel.GetReportBriefListTotalPage());

        yield return StartCoroutine(HandleRefreshAllianceReportList());

    }

    public IEnumerator action_alliance_report_outgoing_button(Hashtable param)
    {
        m_cur_page = 1;
        m_cur_state = 1;
        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_incomming_button(Hashtable param)
    {
        m_cur_page = 1;
        m_cur_state = 2;
        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_report_all_button(Hashtable param)
    {
        m_cur_page = 1;
        m_cur_state = 0;
        yield return StartCoroutine(HandleRefreshAllianceReportList());
    }

    public IEnumerator action_alliance_apply_list_button(Hashtable param)
    {
        // The apply list is requested from the server only here; the apply paging buttons reuse
        // what the model already holds.
        MdNetParam request = AllianceModel.RequestGetApply();
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        m_cur_apply_page = 1;
        yield return StartCoroutine(HandleRefreshApplyList());
    }

    public IEnumerator action_alliance_leave_button(Hashtable param)
    {
        //弹框
        Hashtable ret_data = new Hashtable();
        // Opens a confirm dialog whose confirm action is the leave commit, so the leave request
        // runs only after the player confirms.
        ret_data.Add("content", DocmData.GetErrorDesc(10026));
        ret_data.Add("status", 1);
        ret_data.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_alliance_leave_commit"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ret_data);
        yield break;
    }

    public IEnumerator action_alliance_leave_commit(Hashtable param)
    {
        MdNetParam request = AllianceModel.RequestLeave();
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
        int code = NetProtocol.GetErrCode(request, true);

        // Only on success is the rest of the game told about the leave and the map reloaded;
        // ClearCache runs before the map request so stale map data is not reused.
        if (code == 0)
        {
            MsgManager.Broadcast(
                MsgHelper.Action("system", "action_alliance_leave"),
                new Hashtable()
                );
            MapModel.ClearCache();
            MsgManager.Broadcast(
                "system:action_logic_get_map", 
                new Hashtable()
            );
        }
        // The window closes whether or not the leave succeeded.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
    }

    public IEnumerator action_alliance_setting_verify_button(Hashtable param)
    {
        // policy is read as the current need-verify flag and the request asks for the opposite.
        bool need_verify = AllianceModel.GetSelfAlliance().policy;
        MdNetParam request = AllianceModel.RequestChangeApplyMethod(!need_verify);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));
        int code = NetProtocol.GetErrCode(request, true);
        // The view is updated only when the change succeeded; otherwise it keeps showing the old
        // setting.
        if (code == 0)
        {
            AddParam(
                "need_verify",
                !need_verify
            );
        }
    }

	public IEnumerator action_alliance_language_change_button(Hashtable param)
	{
		yield break;
	}

    public IEnumerator action_alliance_apply_go_page_button(Hashtable param)
    {
        string content = (string)param[
            (object)"page_insert_label"
        ];

        int.TryParse(content, out m_cur_apply_page);
        // Same parsing rule as the other page boxes, capped at the apply page count.
        m_cur_apply_page = Mathf.Clamp(m_cur_apply_page, 1, AllianceModel.GetAllianceApplyPageNum());

        yield return StartCoroutine(HandleRefreshApplyList());


    }

    public IEnumerator action_alliance_apply_first_page_button(Hashtable p_params)
    {
        m_cur_apply_page = 1;

        yield return StartCoroutine(HandleRefreshApplyList());
    }

    public IEnumerator action_alliance_apply_forward_page_button(Hashtable param)
    {
        if (m_cur_apply_page > 1)
        {
            m_cur_apply_page--;
        }

        yield return StartCoroutine(HandleRefreshApplyList());
    }

    public IEnumerator action_alliance_apply_next_page_button(Hashtable param)
    {
        // Bounded by the apply page count held by the model.
        if (m_cur_apply_page < AllianceModel.GetAllianceApplyPageNum())
        {
            m_cur_apply_page++;
        }

        yield return StartCoroutine(HandleRefreshApplyList());
    }

    public IEnumerator action_alliance_apply_last_page_button(Hashtable p_params)
    {
        m_cur_apply_page = AllianceModel.GetAllianceApplyPageNum();

        yield return StartCoroutine(HandleRefreshApplyList());
    }


    public IEnumerator action__d__d_alliance_apply_item(Hashtable param)
    {
        Transform obj = (Transform)param["button"];

        string str = obj.name;
        List<string> param_list = Util.GetParamList(str);
        // The first token of the row name is the row index on the current page; int.Parse throws
        // if it is not a number.
        int i = int.Parse(param_list[0]);

        AddParam((object)"idx", (object)i);
        // Flips that row and moves the count with it; e.g. with 3 rows, checking two gives 2 of 3
        // and all_selected false, and checking the third gives 3 of 3 and true.
        m_choosen_selection[i] = !m_choosen_selection[i];
        AddParam("select", m_choosen_selection[i]);

        if (m_choosen_selection[i])
        {
            ++m_cur_num;
        }
        else
        {
            --m_cur_num;
        }
        m_all_seleted_btn = m_cur_num == m_choosen_selection.Length;
        AddParam("all_selected", m_all_seleted_btn);
        yield break;
    }

    public IEnumerator action_alliance_apply_mail_button(Hashtable param)
    {
        string item_name = (string)param[
            (object)"item_name"
        ];
        Hashtable ret_data = new Hashtable();

        ret_data.Add("type",(int)MAIL_SEND_TYPE.PLAYER_TO_PLAYERS);
        ret_data.Add("address",item_name);
        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), ret_data);

        yield break;
    }

    public IEnumerator action_alliance_management_back_button(Hashtable p_params)
    {
        yield break;
    }
  
    public IEnumerator action_alliance_apply_select_all_button(Hashtable p_params)
    {
        // Flips the select-all state and sets the count to all rows or none, then writes that
        // state into every row flag.
        m_all_seleted_btn = !m_all_seleted_btn;
        if (m_all_seleted_btn)
        {
            m_cur_num = m_choosen_selection.Length;
        }
        else
        {
            m_cur_num = 0;
        }

        // With no rows select-all is forced off, so an empty page never reports all selected.
        if (m_choosen_selection.Length == 0)
        {
            m_all_seleted_btn = false;
        }

        AddParam("all_selected", m_all_seleted_btn);
        for (int i = 0; i < m_choosen_selection.Length; i++)
        {
            m_choosen_selection[i] = m_all_seleted_btn;
        }

        yield return null;
    }

    public IEnumerator action_alliance_apply_accept_button(Hashtable p_params)
    {
        //START HANDLING
        yield return StartCoroutine(HandleApplyReject(true));
    }

    public IEnumerator action_alliance_apply_reject_button(Hashtable p_params)
    {
        //START HANDLING
        yield return StartCoroutine(HandleApplyReject(false));
    }

    /// <summary>
    /// Collects member ids for the checked rows of the current apply page. The indices line up
    /// because the selection array was built from the same page in HandleRefreshApplyList. With
    /// nothing checked, no request is sent and the list is only refreshed.
    /// </summary>
    private IEnumerator HandleApplyReject(bool accept)
    {
        List<AllianceMemberDetail> detail_list =
                AllianceModel.GetAllianceApplyList(m_cur_apply_page);
        List<int> selected_uid = new List<int>();
        for (int i = 0; i < m_choosen_selection.Length; i++)
        {
            if (m_choosen_selection[i])
            {
                selected_uid.Add(detail_list[i].memberId);
            }
        }

        if (selected_uid.Count > 0)
        {
            int code;
            MdNetParam request = null;
            if (accept)
            {
                request = AllianceModel.RequestAcceptJoin(selected_uid);
            }
            else
            {
                request = AllianceModel.RequestRejectJoin(selected_uid);
            }
            yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

            code = NetProtocol.GetErrCode(request, true);
            // On success login_get is fired without waiting for it; the list below is refreshed
            // right away.
            if (code == 0)
            {
                request = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
                NetProtocol.AsyncRequest(request);
            }
        }
        // Pulls the page back when handling shrank the list, e.g. page 3 of 3 becomes page 2 once
        // only two pages remain.
        m_cur_apply_page = Mathf.Min(m_cur_apply_page, AllianceModel.GetAllianceApplyPageNum());
        //START HANDLING
        yield return StartCoroutine(HandleRefreshApplyList());
    }

    private IEnumerator HandleRefreshApplyList()
    {
        //得到符合条件的页，刷新整个List
        List<AllianceMemberDetail> apply_list =
            AllianceModel.GetAllianceApplyList(m_cur_apply_page);
        AddParam("apply_list", apply_list);
        // A fresh array sized to the new page clears every selection, and the count and
        // all_selected are reset with it.
        m_choosen_selection = new bool[apply_list.Count];
        m_cur_num = 0;
        for (int i = 0; i < m_choosen_selection.Length; i++)
        {
            m_choosen_selection[i] = false;
        }
        AddParam("all_selected", false);
        AddParam("page", m_cur_apply_page);
        AddParam("total_page", (int)AllianceModel.GetAllianceApplyPageNum());
        yield return null;
    }

    private IEnumerator action_alliance_gift_refresh(Hashtable param)
    {
        AddParam("alliance_detail", AllianceModel.GetSelfAlliance());
        // Refreshes the gift view without asking it to reposition.
        AddParam("re_position", false);

        yield return null;
    }

    private IEnumerator action_alliance_gift_clear_btn(Hashtable param)
    {
        Transform obj = (Transform)param["button"];
        Transform parent = obj.parent;
        string name = parent.name;

        List<string> param_str = Util.GetParamList(name);
        long id;
        // A name that does not parse gives id 0, and the clear request is sent with it.
        long.TryParse(param_str[0], out id);

        MdNetParam request = AllianceModel.RequestClearGift(id);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        AddParam("alliance_detail", AllianceModel.GetSelfAlliance());
        AddParam("re_position", true);
    }

    private IEnumerator action_alliance_gift_clear_all_btn(Hashtable param)
    {
        // Clears all gifts in one request, then posts the alliance details and asks the view to
        // reposition.
        MdNetParam request = AllianceModel.RequestClearAllGift();
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        AddParam("alliance_detail", AllianceModel.GetSelfAlliance());
        AddParam("re_position", true);
    }

    private IEnumerator action_alliance_gift_collect_btn(Hashtable param)
    {
        Transform obj = (Transform)param["button"];
        Transform parent = obj.parent;
        string name = parent.name;

        List<string> param_str = Util.GetParamList(name);
        long id;
        // A name that does not parse gives id 0; after collecting, the view is refreshed without
        // repositioning.
        long.TryParse(param_str[0], out id);

        MdNetParam request = AllianceModel.RequestCollectGift(id);
        yield return StartCoroutine(NetProtocol.SyncRequest(request, true));

        AddParam("alliance_detail", AllianceModel.GetSelfAlliance());
        AddParam("re_position", false);
    }

	private IEnumerator action_gift_help_info_button(Hashtable param)
	{
		Hashtable ret = new Hashtable();
		// Opens help entry 200, separate from the alliance help entries 101 and 102.
		ret.Add("help_id", 200);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ret);
		yield break;
	}
}
