/*
 * Drives a window with two top tabs, battle reports and mail, through named action_* coroutines
 * that each handle one UI event. Each handler reads MailModel or ReportModel, updates shared
 * paging, selection and detail-navigation state, and hands results on with AddParam, usually after
 * ClearParam. Many handlers then broadcast action_mail_button or action_report_button to
 * "ReportMail" with a few keys so the current tab's list is rebuilt from the updated state.
 * lastOpenRpMlTab holds either a REPORT_CATEGORY or a MAIL_TYPE value and is passed as the
 * category or type argument to model calls. Detail pages rely on currentPageNumber and
 * currentItemIndex set by an earlier list tap. Map-position buttons close windows, switch to the
 * world map and open a map tip later by polling.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State is kept in fields because each action runs separately. m_LastSelectTab holds the last
/// sub-tab action name. lastOpenRpMlTab holds the category or mail type mapped from that name, and
/// is -1 until one is set. currentRpMlTab holds a REPORT_MAIL_TAB value, or -1 before any tab and
/// after closing from the report tab.
/// </summary>
public class ReportMailCtl : WindowBaseCtl
{    
    /// <summary>
    /// 本地存储子Tab
    /// </summary>
    private string m_LastSelectTab = string.Empty;

    /// <summary>
    /// 上次打开的战报还是邮箱
    /// </summary>
    private int lastOpenRpMlTab = -1;
    /// <summary>
    /// 当前打开的战报还是邮箱
    /// </summary>
    private int currentRpMlTab = -1;

    /// <summary>
    /// One-based page shared by mail and report lists and detail paging. Tab and sub-tab switches
    /// reset it to 1, and deletes lower it to the new page count when the current page no longer
    /// exists.
    /// </summary>
    private int currentPageNumber = 1;

    /// <summary>
    /// Position of the opened item within the current page's brief list. List taps parse it from
    /// the button name. Detail next/previous moves it across pages. A report opened by passing its
    /// detail directly sets it to -1.
    /// </summary>
    private int currentItemIndex;

    /// <summary>
    /// Uids of mails ticked in edit mode. Delete and mark-read act on this list, and it is handed
    /// on as "has_select_mail_list".
    /// </summary>
    private List<long> m_SelectMailList = new List<long>();
    /// <summary>
    /// Uids of ticked reports, used by report delete and mark-read and handed on as
    /// "has_select_report_list".
    /// </summary>
    private List<long> m_SelectReportList = new List<long>();
    
    /// <summary>
    /// True after a select-all tap on the mail list. It is cleared by unticking any single mail, by
    /// entering edit mode or by a tab change.
    /// </summary>
    private bool isAllSelect = false;
    /// <summary>
    /// Report counterpart of isAllSelect, with the same rules.
    /// </summary>
    private bool isRpAllSelect = false;

    /// <summary>
    /// Report passed in through the "status" path of action__d__d_report_item. Delete, troop and
    /// mail buttons use it whenever currentItemIndex is below zero.
    /// </summary>
    private ReportDetail m_selReptDetail = new ReportDetail();

    /// <summary>
    /// Set when detail next/previous crosses into another page. The detail back buttons hand it on
    /// and then clear it.
    /// </summary>
    private bool isPageChanged = false;

    /// <summary>
    /// Target coordinate kept for the delayed map-tip callbacks, which take no arguments.
    /// </summary>
    private Coord m_Coord = new Coord();

    /// <summary>
    /// Top-level tab values stored in currentRpMlTab. They are separate from the category and
    /// mail-type values kept in lastOpenRpMlTab.
    /// </summary>
    private enum REPORT_MAIL_TAB {
        REPORT = 0,
        MAIL = 1
    }

    /// <summary>
    /// Stores the sub-tab action name and maps it to the value later passed to the models. A name
    /// outside the six listed still replaces m_LastSelectTab but leaves lastOpenRpMlTab unchanged.
    /// </summary>
    private void SetLastSelectType(string theTabName) {
        m_LastSelectTab = theTabName;
        if (m_LastSelectTab.Equals("action_reports_all_button")) {
            lastOpenRpMlTab = (int)REPORT_CATEGORY.ALL;
        }
        else if (m_LastSelectTab.Equals("action_in_comming_button")) {
            lastOpenRpMlTab = (int)REPORT_CATEGORY.INCOMING;
        }
        else if (m_LastSelectTab.Equals("action_out_going_button")) {
            lastOpenRpMlTab = (int)REPORT_CATEGORY.OUTGOING;
        }
        else if (m_LastSelectTab.Equals("action_resource_report_button")) {
            lastOpenRpMlTab = (int)REPORT_CATEGORY.RESOURCE;
        }
        else if (m_LastSelectTab.Equals("action_mail_inbox_button")) {
            lastOpenRpMlTab = (int)MAIL_TYPE.RECEIVE;
        }
        else if (m_LastSelectTab.Equals("action_mail_sent_button")) {
            lastOpenRpMlTab = (int)MAIL_TYPE.SEND;
        }
    }

    /**
     * 创建并打开Report战报界面层级
     * @param param_list
     * @return
     */
    public override IEnumerator action_open(Hashtable param_list) {
        // The base open runs to completion first, and the GameObject is activated afterwards if
        // hidden. Missing keys default to status 0 and an empty ReportDetail, which are handed on
        // unchanged.
        yield return StartCoroutine(base.action_open(param_list));
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        int status = 0;
        if (param_list.ContainsKey("status")) {
            status = (int)param_list["status"];
        }

        ReportDetail report_detail = new ReportDetail();
        if (param_list.ContainsKey("report_detail")) {
            report_detail = (ReportDetail)param_list["report_detail"];
        }

        AddParam("status", status);
        AddParam("report_detail", report_detail);
    }

    /// <summary>
    /// Only closing from the report tab forgets the current tab and resets paging and select-all
    /// flags. The next action_report_button then counts as a tab change. Closing from the mail tab
    /// keeps its state.
    /// </summary>
    public override IEnumerator action_close(Hashtable param_list) {
        if (currentRpMlTab == (int)REPORT_MAIL_TAB.REPORT) {
            currentRpMlTab = -1;
            ResetAfterChangedReportMailTab();
        }
        yield break;
    }

    /**
     * Inbox\Sent Button ：点击Inbox\Sent
     * @param param_list
     * @return
     */
    public IEnumerator action_mail_button(Hashtable param_list) {        
        // Rebuilds the mail tab. Missing keys default to re_pos true, in_edit false and no
        // tween-back. Handlers that broadcast here usually send only the keys they need to change.
        int old_typeof_mail = lastOpenRpMlTab;
        
        bool re_pos = true;
        if (param_list.ContainsKey("re_pos")) {
            re_pos = (bool)param_list["re_pos"];
        }        
        bool in_edit = false;
        if (param_list.ContainsKey("in_edit")) {
            in_edit = (bool)param_list["in_edit"];
        }

        bool tween_back_switch = false;
        if (param_list.ContainsKey("tween_back_switch")) {
            tween_back_switch = (bool)param_list["tween_back_switch"];
        }
        int tween_back_type = 0;
        if (param_list.ContainsKey("tween_back_type")) {
            tween_back_type = (int)param_list["tween_back_type"];
        }

        // 1. Reset All LocalData
        ClearParam();

        //Change Label
        bool mail_tab_changed = false;
        // Arriving from the report tab, or with no tab yet, selects the inbox and resets page and
        // select-all flags. The ticked mail list is kept. For example, moving from report page 3
        // gives mail page 1 of the inbox.
        if (currentRpMlTab != (int)REPORT_MAIL_TAB.MAIL) {
            SetLastSelectType("action_mail_inbox_button");
            mail_tab_changed = true;
            ResetAfterChangedReportMailTab();
        }

        int unUnreadMailNum = MailModel.GetUnreadMailNum();
        int totalMailNum = MailModel.GetTotalMailNum((int)MAIL_TYPE.RECEIVE);

        currentRpMlTab = (int)REPORT_MAIL_TAB.MAIL;

        //Save Local Data for Scene's Destroy
        AddParam("last_select_tab", m_LastSelectTab);
        // These values are handed on after ClearParam so the rebuilt mail list can restore scroll
        // position, edit mode, ticks and the current page.
        AddParam("re_pos", re_pos);
        AddParam("in_edit", in_edit);
        AddParam("is_all_select", isAllSelect);
        AddParam("has_select_mail_list", m_SelectMailList);
        AddParam("report_mail_tab_changed", mail_tab_changed);
        AddParam("cur_page_no", currentPageNumber);
        AddParam("tween_back_switch", tween_back_switch);
        AddParam("tween_back_type", tween_back_type);
        yield break;
    }

    /**
     * action_report_button ：本土Tab按钮
     * @param param_list
     * @return
     */
    public IEnumerator action_report_button(Hashtable param_list) {
        // Rebuilds the report tab. Its tween keys carry a "report_" prefix so they stay distinct
        // from the mail tab's keys. re_pos defaults to true and in_edit to false.
        bool tween_back_switch = false;
        if (param_list.ContainsKey("report_tween_back_switch")) {
            tween_back_switch = (bool)param_list["report_tween_back_switch"];
        }
        int tween_back_type = 0;
        if (param_list.ContainsKey("report_tween_back_type")) {
            tween_back_type = (int)param_list["report_tween_back_type"];
        }

        bool re_pos = true;
        if (param_list.ContainsKey("re_pos")) {
            re_pos = (bool)param_list["re_pos"];
        }

        bool mail_tab_changed = false;
        // A change from mail or from no tab selects the "all reports" sub-tab and resets page and
        // select-all flags, while keeping ticked reports.
        if (currentRpMlTab != (int)REPORT_MAIL_TAB.REPORT) {
            SetLastSelectType("action_reports_all_button");
            mail_tab_changed = true;
            ResetAfterChangedReportMailTab();
        }

        bool in_edit = false;
        if (param_list.ContainsKey("in_edit")) {
            in_edit = (bool)param_list["in_edit"];
        }

        int unReadReportNum = ReportModel.GetUnReadeReportNum();
        int totalReportNum = ReportModel.GetTotalReportNum((int)REPORT_CATEGORY.ALL);

        currentRpMlTab = (int)REPORT_MAIL_TAB.REPORT;
        // ClearParam runs after the tab-change check here, so everything handed on below comes
        // from this call.
        ClearParam();

        //Save Local Data for Scene's Destroy
        //存储页签
        AddParam("last_select_tab", m_LastSelectTab);
        AddParam("report_mail_tab_changed", mail_tab_changed);
        AddParam("report_tween_back_switch", tween_back_switch);
        AddParam("report_tween_back_type", tween_back_type);
        AddParam("report_mail_tab_changed", mail_tab_changed);
        AddParam("in_edit", in_edit);
        AddParam("is_report_all_select", isRpAllSelect);
        AddParam("has_select_report_list", m_SelectReportList);
        AddParam("re_pos", re_pos);
        AddParam("cur_page_no", currentPageNumber);
        yield break;
    }

    /**
     * 邮件 返回按钮
     * @param param_list
     * @return
     */
    public IEnumerator action_items_close_button(Hashtable param_list) {
        // Broadcasts a mail-close action to "system", then closes the plugin named by
        // m_cur_plugin.
        MsgManager.Broadcast(MsgHelper.Action("system", "action_close_mail"), new Hashtable());

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /**
     * 进入编辑状态
     * @param param_list
     * @return
     */
    public IEnumerator action_mails_edit_button(Hashtable param_list) {
        // Entering edit mode starts with nothing ticked and hands on the cleared flag.
        m_SelectMailList.Clear();
        isAllSelect = false;
        AddParam("is_all_select", isAllSelect);

        yield break;
    }

    /// <summary>
    /// Leaving mail edit mode changes no state in this controller.
    /// </summary>
    public IEnumerator action_mails_done_button(Hashtable param_list) {
        yield break;
    }

    /**
     * 删除选中的邮件
     * @param param_list
     * @return
     */
    public IEnumerator action_mails_delete_button(Hashtable param_list) {
        // Deletes the ticked mails of the current mail type. It then clamps the page, so deleting
        // every mail on page 3 of 3 leaves 2 pages and moves to page 2.
        int status = lastOpenRpMlTab;
        MailModel.DeleteMail(status, m_SelectMailList);
        int total_page_num = MailModel.GetTotalPageNum(status);
        if (total_page_num < currentPageNumber) {
            currentPageNumber = total_page_num;
        }
        yield break;
    }

    /// <summary>
    /// Deletes every mail of the current type. It then rebuilds the mail tab out of edit mode,
    /// scrolled back to the top, with tween-back type 1.
    /// </summary>
    public IEnumerator action_mails_empty_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        MailModel.DeleteAllMail(status);

        Hashtable reset_param = new Hashtable();
        reset_param.Add("in_edit", false);
        reset_param.Add("re_pos", true);
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Marks each ticked mail as read one call at a time, under the current mail type.
    /// </summary>
    public IEnumerator action_mails_markread_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        foreach (long one_mail_id in m_SelectMailList) {
            MailModel.MarkMailAsRead(status, one_mail_id);//status 0:Inbox, 1:Sent)
        }
        yield break;
    }

    /**
     * 邮件里状态栏中的删除按钮
     * @param param_list
     * @return
     */
    public IEnumerator action_mail_detail_delete_button(Hashtable param_list) {
        // Deletes the mail shown in the detail page, found by currentItemIndex in the current
        // page's brief list. That index must still be in range for this page. The page is then
        // clamped the same way as a bulk delete.
        int status = lastOpenRpMlTab;
        List<long> temp_list = new List<long>();
        List<MailBrief> mailBriefList = MailModel.GetMailBriefList(status, currentPageNumber);
        long one_mial_id = mailBriefList[currentItemIndex].uid;
        temp_list.Add(one_mial_id);
        MailModel.DeleteMail(status, temp_list);

        int total_page_num = MailModel.GetTotalPageNum(status);
        if (total_page_num < currentPageNumber) {
            currentPageNumber = total_page_num;
        }
        yield break;
    }

    /**
     * Report-页面 编辑按钮 :进入编辑状态
     * @param param_list
     * @return
     */
    public IEnumerator action_reports_edit_button(Hashtable param_list) {
        // Clears report ticks for edit mode and hands on the flag under the same "is_all_select"
        // key that mail edit uses.
        m_SelectReportList.Clear();
        isRpAllSelect = false;
        AddParam("is_all_select", isRpAllSelect);

        yield break;
    }

    /**
     * Report-页面 编辑按钮 ：退出编辑状态
     * @param param_list
     * @return
     */
    public IEnumerator action_reports_done_button(Hashtable param_list) {
        // Leaving report edit mode changes no state in this controller.
        yield break;
    }

    /// <summary>
    /// Deletes the ticked reports by uid alone. The current category is used only to recount pages,
    /// and the page is clamped down if it no longer exists.
    /// </summary>
    public IEnumerator action_reports_delete_button(Hashtable param_list) {
        int status = lastOpenRpMlTab; 
        ReportModel.DeleteReport(m_SelectReportList);
        int total_page_num = ReportModel.GetTotalPageNum(status);
        if (total_page_num < currentPageNumber) {
            currentPageNumber = total_page_num;
        }
        yield break;
    }

    /// <summary>
    /// Removes every report, then rebuilds the report tab out of edit mode with report tween-back
    /// type 1.
    /// </summary>
    public IEnumerator action_reports_empty_button(Hashtable param_list) {
        ReportModel.DeleteAllReport();

        Hashtable resetParam = new Hashtable();
        resetParam.Add("in_edit", false);
        resetParam.Add("re_pos", true);
        resetParam.Add("report_tween_back_switch", true);
        resetParam.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), resetParam);
        yield break;
    }

    /**
     * 标记Check中的为已读
     * @param param_list
     * @return
     */
    public IEnumerator action_reports_markread_button(Hashtable param_list) {

        // Marks every ticked report as read in one model call.
        ReportModel.MarkReportAsRead(m_SelectReportList);

        yield break;
    }
    #region FOR Items
    /// <summary>
    /// Toggles select-all over the current page only. For example, on inbox page 2 with 10 briefs
    /// the list ends with those 10 uids. Any tab name other than the inbox is treated as the sent
    /// box.
    /// </summary>
    public IEnumerator action_mail_select_click_under(Hashtable param_list) {
        if (isAllSelect) {
            isAllSelect = false;
            m_SelectMailList.Clear();
        }
        else {
            isAllSelect = true;
            m_SelectMailList.Clear();
            if (m_LastSelectTab.Equals("action_mail_inbox_button")) {
                List<MailBrief> inbox_mail_brief_list = MailModel.GetMailBriefList((int)MAIL_TYPE.RECEIVE, currentPageNumber);
                foreach (MailBrief one_mail_brief in inbox_mail_brief_list) {
                    m_SelectMailList.Add(one_mail_brief.uid);
                }
            }
            else {
                List<MailBrief> sent_mail_brief_list = MailModel.GetMailBriefList((int)MAIL_TYPE.SEND, currentPageNumber);
                foreach (MailBrief one_mail_brief in sent_mail_brief_list) {
                    m_SelectMailList.Add(one_mail_brief.uid);
                }
            }
        }

        // Rebuilds the list in edit mode with re_pos false, so the scroll position stays while
        // ticks change.
        Hashtable reset_param = new Hashtable();
        reset_param.Add("re_pos", false);
        reset_param.Add("in_edit", true);
        reset_param.Add("tween_back_switch", false);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Report counterpart of the select-all toggle, limited to the current page of the current
    /// sub-tab.
    /// </summary>
    public IEnumerator action_reports_select_click_under(Hashtable param_list) {
        if (isRpAllSelect) {
            isRpAllSelect = false;
            m_SelectReportList.Clear();
        }
        else {
            isRpAllSelect = true;
            m_SelectReportList.Clear();
            // Maps the sub-tab name back to its category. If m_LastSelectTab matches none of the
            // four report names, -1 is passed to the model.
            int status = -1;
            if (m_LastSelectTab.Equals("action_reports_all_button")) {
                status = (int)REPORT_CATEGORY.ALL;
            }
            else if (m_LastSelectTab.Equals("action_in_comming_button")) {
                status = (int)REPORT_CATEGORY.INCOMING;
            }
            else if (m_LastSelectTab.Equals("action_out_going_button")) {
                status = (int)REPORT_CATEGORY.OUTGOING;
            }
            else if (m_LastSelectTab.Equals("action_resource_report_button")) {
                status = (int)REPORT_CATEGORY.RESOURCE;
            }

            List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
            foreach (ReportDetail one_report_brief in reportBriefList) {
                m_SelectReportList.Add(one_report_brief.uid);
            }
        }

        Hashtable reset_param = new Hashtable();
        reset_param.Add("re_pos", false);
        reset_param.Add("in_edit", true);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Toggles one report's tick and rebuilds the list in edit mode without repositioning.
    /// </summary>
    public IEnumerator action_report_item_click_under(Hashtable prama_list) {
        Transform button_trans = (Transform)prama_list["button"];

        // The report uid is element 1 of the parameters Util.GetParamList parses from the button's
        // grandparent object name.
        long report_id = long.Parse(Util.GetParamList(button_trans.parent.parent.name)[1]);

        // Unticking any report clears the select-all flag. Ticking does not set it, even when the
        // whole page ends up ticked.
        if (m_SelectReportList.Contains(report_id)) {
            m_SelectReportList.Remove(report_id);
            isRpAllSelect = false;
        }
        else {
            m_SelectReportList.Add(report_id);
        }

        Hashtable reset_param = new Hashtable();
        reset_param.Add("re_pos", false);
        reset_param.Add("in_edit", true);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Shows one page of inbox briefs. reset and re_pos default to true and in_edit to false.
    /// </summary>
    public IEnumerator action_mail_inbox_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }
        bool in_edit = false;
        if (prama_list.ContainsKey("in_edit")) {
            in_edit = (bool)prama_list["in_edit"];
        }

        // The page is reset only when coming from another sub-tab, so choosing the inbox again
        // keeps the current page. This must run before SetLastSelectType overwrites the previous
        // name.
        if (!m_LastSelectTab.Equals("action_mail_inbox_button")) {
            currentPageNumber = 1;
        }

        //洗入数据库对象，对象内容在详情时再调取
        List<MailBrief> inbox_mail_brief_list = MailModel.GetMailBriefList((int)MAIL_TYPE.RECEIVE, currentPageNumber);
        
        //Save Last Type & TabID
        SetLastSelectType("action_mail_inbox_button");

        ClearParam();

        AddParam("inbox_mail_brief_list", inbox_mail_brief_list);

        //Save Local Data for Scene's Destroy
        AddParam("re_pos", re_pos);
        AddParam("in_edit", in_edit);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);
        yield break;
    }

    /// <summary>
    /// Sent-box counterpart of action_mail_inbox_button with the same defaults and page rule.
    /// </summary>
    public IEnumerator action_mail_sent_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }
        bool in_edit = false;
        if (prama_list.ContainsKey("in_edit")) {
            in_edit = (bool)prama_list["in_edit"];
        }

        if (!m_LastSelectTab.Equals("action_mail_sent_button")) {
            currentPageNumber = 1;
        }

        List<MailBrief> sent_mail_brief_list = MailModel.GetMailBriefList((int)MAIL_TYPE.SEND, currentPageNumber);
        
        SetLastSelectType("action_mail_sent_button");

        ClearParam();

        AddParam("sent_mail_brief_list", sent_mail_brief_list);

        AddParam("re_pos", re_pos);
        AddParam("in_edit", in_edit);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);
        yield break;
    }

    /// <summary>
    /// From the sent tab, opens SendMail with status 0. From any other mail type it opens SendMail
    /// with empty parameters.
    /// </summary>
    public IEnumerator action_mails_compost_button(Hashtable prama_list) {
        Hashtable send_mail_prama = new Hashtable();
        if (lastOpenRpMlTab == (int)MAIL_TYPE.SEND) {
            send_mail_prama.Add("status", 0);
        }

        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), send_mail_prama);
        yield break;
    }

    /// <summary>
    /// Reads the inbox page whatever the current mail type is, and passes the title of the brief at
    /// currentItemIndex under "address".
    /// </summary>
    public IEnumerator action_mail_detail_reply_button(Hashtable prama_list) {
        List<MailBrief> mailBriefList = new List<MailBrief>();
        mailBriefList = MailModel.GetMailBriefList((int)MAIL_TYPE.RECEIVE, currentPageNumber);

        Hashtable send_mail_prama = new Hashtable();
        send_mail_prama.Add("address", mailBriefList[currentItemIndex].title);
        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), send_mail_prama);
        yield break;
    }

    /// <summary>
    /// Marks every mail read, then rebuilds the mail tab out of edit mode.
    /// </summary>
    public IEnumerator action_mails_all_markread_button(Hashtable prama_list) {
        MailModel.MarkAllAsRead();
        Hashtable resetParam = new Hashtable();
        resetParam.Add("in_edit", false);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), resetParam);
        yield break;
    }

    /// <summary>
    /// Shows one page of all reports. The page resets to 1 only when arriving from another sub-tab,
    /// checked before SetLastSelectType records this one.
    /// </summary>
    public IEnumerator action_reports_all_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }

        if (!m_LastSelectTab.Equals("action_reports_all_button")) {
            currentPageNumber = 1;
        }
        SetLastSelectType("action_reports_all_button");

        //洗入数据库对象，对象内容在详情时再调取
        List<ReportDetail> report_brief_list = new List<ReportDetail>();
        report_brief_list = ReportModel.GetReportDetailList((int)REPORT_CATEGORY.ALL, currentPageNumber);

        AddParam("report_brief_list", report_brief_list);
        AddParam("re_pos", re_pos);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);
        yield break;
    }

    /// <summary>
    /// Incoming-report sub-tab, with the same defaults and page-reset rule as the other report
    /// sub-tabs.
    /// </summary>
    public IEnumerator action_in_comming_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }

        if (!m_LastSelectTab.Equals("action_in_comming_button")) {
            currentPageNumber = 1;
        }

        List<ReportDetail> report_brief_list = ReportModel.GetReportDetailList((int)REPORT_CATEGORY.INCOMING, currentPageNumber);

        SetLastSelectType("action_in_comming_button");

        ClearParam();

        AddParam("report_brief_list", report_brief_list);
        AddParam("re_pos", re_pos);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);

        yield break;
    }

    /// <summary>
    /// Outgoing-report sub-tab, with the same defaults and page-reset rule.
    /// </summary>
    public IEnumerator action_out_going_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }

        if (!m_LastSelectTab.Equals("action_out_going_button")) {
            currentPageNumber = 1;
        }

        List<ReportDetail> report_brief_list = ReportModel.GetReportDetailList((int)REPORT_CATEGORY.OUTGOING, currentPageNumber);

        SetLastSelectType("action_out_going_button");

        ClearParam();

        AddParam("report_brief_list", report_brief_list);
        AddParam("re_pos", re_pos);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);

        yield break;
    }

    /// <summary>
    /// Resource-report sub-tab, with the same defaults and page-reset rule.
    /// </summary>
    public IEnumerator action_resource_report_button(Hashtable prama_list) {

        bool reset = true;
        if (prama_list.ContainsKey("reset")) {
            reset = (bool)prama_list["reset"];
        }

        bool re_pos = true;
        if (prama_list.ContainsKey("re_pos")) {
            re_pos = (bool)prama_list["re_pos"];
        }

        if (!m_LastSelectTab.Equals("action_resource_report_button")) {
            currentPageNumber = 1;
        }

        List<ReportDetail> report_brief_list = ReportModel.GetReportDetailList((int)REPORT_CATEGORY.RESOURCE, currentPageNumber);

        SetLastSelectType("action_resource_report_button");

        ClearParam();

        AddParam("report_brief_list", report_brief_list);
        AddParam("re_pos", re_pos);
        AddParam("cur_page", currentPageNumber);
        AddParam("reset", reset);
        yield break;
    }
    #endregion

    /**
     * 点击邮件列表项的选择框
     * @param param_list
     * @return
     */
    public IEnumerator action_item_click_under(Hashtable prama_list) {
        // The mail uid is element 1 of the parameters parsed from the button's grandparent name.
        // Unticking clears isAllSelect, and ticking never sets it.
        Transform button_trans = (Transform)prama_list["button"];
        long mail_id = long.Parse(Util.GetParamList(button_trans.parent.parent.name)[1]);

        if (m_SelectMailList.Contains(mail_id)) {
            m_SelectMailList.Remove(mail_id);
            isAllSelect = false;
        }
        else {
            m_SelectMailList.Add(mail_id);
        }

        Hashtable reset_param = new Hashtable();
        reset_param.Add("re_pos", false);
        reset_param.Add("in_edit", true);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }
    
    /**
     * 进入邮件详细页面
     * @param param_list
     * @return
     */
    public IEnumerator action__d__d_mail_item(Hashtable param_list) {
        // Opens one mail in detail. A list tap supplies a button whose name yields the index
        // (element 0) and uid (element 1). Detail navigation supplies only "mail_id" and has
        // already moved currentItemIndex. An unread mail is marked read.
        long mail_id = 0L;
        if (param_list.ContainsKey("button")) {
            Transform button = (Transform)param_list["button"];
            currentItemIndex = int.Parse(Util.GetParamList(button.name)[0]);
            mail_id = long.Parse(Util.GetParamList(button.name)[1]);
        }
        else {
            mail_id = (long)param_list["mail_id"];
        }
        MailDetail mailDetail = new MailDetail();
        int type = lastOpenRpMlTab;
        mailDetail = MailModel.GetMailDetail(type, mail_id);
        if (mailDetail.hasRead != true) {
            MailModel.MarkMailAsRead(type, mail_id);
        }
        // 1. Reset All LocalData
        ClearParam();
        //Process
        bool disble_pre_btn = false;
        bool disble_next_btn = false;
        // Previous is disabled on the first item of page 1. Next is disabled on the last item of
        // the last page; for example, with 3 pages and 4 mails on page 3, index 3 disables next.
        if (currentPageNumber == 1 && currentItemIndex == 0) {
            disble_pre_btn = true;
        }
        if (currentPageNumber == MailModel.GetTotalPageNum(lastOpenRpMlTab)
            && currentItemIndex == MailModel.GetMailBriefList(lastOpenRpMlTab, currentPageNumber).Count - 1) {
            disble_next_btn = true;
        }
        
        AddParam("disable_pre_btn", disble_pre_btn);
        AddParam("disable_next_btn", disble_next_btn);

        //Save Local Data for Scene's Destroy
        AddParam("mail_detail", mailDetail);
        AddParam("last_select_tab", m_LastSelectTab);
        yield break;
    }

    /// <summary>
    /// Hands on whether detail paging changed the page, then clears the flag once the coroutine
    /// resumes after yield return null.
    /// </summary>
    public IEnumerator action_mail_detail_back_button(Hashtable param_list) {
        AddParam("is_page_changed", isPageChanged);
        yield return null;
        isPageChanged = false;
    }

    /**
     * 邮件详细页面中 : 翻到下一封
     * @param param_list
     * @return
     */
    public IEnumerator action_mail_detail_next_button(Hashtable param_list) {
        // Moves within the page while a later brief exists. Otherwise it moves to index 0 of the
        // next page and sets isPageChanged. On the last item of the last page nothing is
        // broadcast. The detail reload goes through action__d__d_mail_item with "mail_id" only, so
        // the index set here is kept.
        int status = lastOpenRpMlTab;
        List<MailBrief> mailBriefList = MailModel.GetMailBriefList(status, currentPageNumber);
        Hashtable getMailDetailParam = new Hashtable();
        long mail_id = 0L;
        if (currentItemIndex + 1 < mailBriefList.Count) {
            mail_id = mailBriefList[++currentItemIndex].uid;
            getMailDetailParam.Add("mail_id", mail_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_mail_item"), getMailDetailParam);
        }
        else if (currentPageNumber < MailModel.GetTotalPageNum(status)) {
            isPageChanged = true;
            currentPageNumber++;
            mailBriefList = MailModel.GetMailBriefList(status, currentPageNumber);
            currentItemIndex = 0;
            mail_id = mailBriefList[currentItemIndex].uid;
            getMailDetailParam.Add("mail_id", mail_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_mail_item"), getMailDetailParam);
        }

        yield break;
    }

    /**
     * 邮件详细页面中 : 翻到上一封
     * @param param_list
     * @return
     */
    public IEnumerator action_mail_detail_pre_button(Hashtable param_list) {
        // Symmetric to the next button. Stepping back from index 0 loads the last brief of the
        // previous page. On index 0 of page 1 it reloads the same mail.
        int status = lastOpenRpMlTab;
        List<MailBrief> mailBriefList = MailModel.GetMailBriefList(status, currentPageNumber);
        long mail_id = 0l;
        Hashtable getMailDetailParam;
        if (currentItemIndex - 1 >= 0) {
            mail_id = mailBriefList[--currentItemIndex].uid;
            getMailDetailParam = new Hashtable();
            getMailDetailParam.Add("mail_id", mail_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_mail_item"), getMailDetailParam);
        }
        else {
            if (currentPageNumber > 1) {
                isPageChanged = true;
                currentPageNumber--;
                mailBriefList = MailModel.GetMailBriefList(status, currentPageNumber);
                currentItemIndex = mailBriefList.Count - 1;
                mail_id = mailBriefList[currentItemIndex].uid;
                getMailDetailParam = new Hashtable();
                getMailDetailParam.Add("mail_id", mail_id);
                MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_mail_item"), getMailDetailParam);
            }
            else {
                mail_id = mailBriefList[currentItemIndex].uid;
                getMailDetailParam = new Hashtable();
                getMailDetailParam.Add("mail_id", mail_id);
                MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_mail_item"), getMailDetailParam);
            }
        }
        yield break;
    }

    /**
     * 编辑状态的下一页按钮
     * @param param_list
     * @return
     */
    public IEnumerator action_mail_next_page_button(Hashtable param_list) {
        // Advances the mail list page only while below the page count, then rebuilds the list with
        // tween-back type 1 either way.
        int status = lastOpenRpMlTab;
        if (currentPageNumber < MailModel.GetTotalPageNum(status)) {
            currentPageNumber++;
        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Goes back one mail page, never below 1, and rebuilds the list.
    /// </summary>
    public IEnumerator action_mail_forward_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        if (currentPageNumber > 1) {
            currentPageNumber--;
        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Clamps the typed page into range; with 5 pages, "9" gives 5, "0" gives 1 and "3" gives 3.
    /// Text that is not an integer makes int.Parse throw before any state changes.
    /// </summary>
    public IEnumerator action_mail_go_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        int page_num = int.Parse((string)param_list["mail_page_input_label"]);
        if (page_num > MailModel.GetTotalPageNum(status)) {
            currentPageNumber = MailModel.GetTotalPageNum(status);
        }
        else if (page_num < 1) {
            currentPageNumber = 1;
        }
        else {
            currentPageNumber = page_num;
        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Jumps to the last mail page as counted by the model for the current type.
    /// </summary>
    public IEnumerator action_mail_last_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        currentPageNumber = MailModel.GetTotalPageNum(status);
        Hashtable reset_param = new Hashtable();
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Jumps to mail page 1 and rebuilds the list with tween-back type 1.
    /// </summary>
    public IEnumerator action_mail_first_page_button(Hashtable param_list) {
        currentPageNumber = 1;
        Hashtable reset_param = new Hashtable();
        reset_param.Add("tween_back_switch", true);
        reset_param.Add("tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Marks every report read, then rebuilds the report tab out of edit mode.
    /// </summary>
    public IEnumerator action_reports_all_markread_button(Hashtable param_list) {
        ReportModel.MarkAllAsRead();
        Hashtable resetParam = new Hashtable();
        resetParam.Add("in_edit", false);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), resetParam);
        yield break;
    }

    /**
     * 战报 ： 进入战报详细页面
     * @param param_list
     * @return
     */
    public IEnumerator action__d__d_report_item(Hashtable param_list) {
        
        // Opens one report in detail in one of three ways. A list button gives index and uid.
        // "report_id" comes from detail navigation and keeps the current index. "status" with a
        // ReportDetail shows a report given directly, sets the index to -1 and keeps the report
        // for later buttons. Unread reports from the first two ways are marked read.
        int status = 0;
        ReportDetail report_detail = new ReportDetail();
        if (param_list.ContainsKey("button")) {
            Transform button_trans = (Transform)param_list["button"];
            currentItemIndex = int.Parse(Util.GetParamList(button_trans.name)[0]);
            long report_id = long.Parse(Util.GetParamList(button_trans.name)[1]);
            report_detail = ReportModel.GetReportDetail(report_id);
            if (report_detail.isRead != true) {
                ReportModel.MarkReportAsRead(report_id);
            }

        } else if (param_list.ContainsKey("report_id")) {            
            long report_id = (long)param_list["report_id"];
            report_detail = ReportModel.GetReportDetail(report_id);
            if (report_detail.isRead != true) {
                ReportModel.MarkReportAsRead(report_id);
            }
        } else if (param_list.ContainsKey("status")) {
            status = (int)param_list["status"];
            report_detail = (ReportDetail)param_list["report_detail"];
            currentItemIndex = -1;
            m_selReptDetail = report_detail;
        }

        // 1. Reset All LocalData
        ClearParam();
        //Process
        bool disble_pre_btn = false;
        bool disble_next_btn = false;
        // Edge rules match the mail detail page. An index of -1 also disables both arrows, because
        // a report given directly has no place in a list.
        if (currentPageNumber == 1 && currentItemIndex == 0) {
            disble_pre_btn = true;
        }
        if (currentPageNumber == ReportModel.GetTotalPageNum(lastOpenRpMlTab)
            && currentItemIndex == ReportModel.GetReportDetailList(lastOpenRpMlTab, currentPageNumber).Count - 1) {
            disble_next_btn = true;
        }
        if (currentItemIndex < 0) {
            disble_pre_btn = disble_next_btn = true;
        }
        AddParam("disable_pre_btn", disble_pre_btn);
        AddParam("disable_next_btn", disble_next_btn);

        //Save Local Data for Scene's Destroy
        if (report_detail.uid != ReportDetail.INVALID_UID) {    
                AddParam("report_detail", report_detail);
                AddParam("status", status);
        }
        else {
            Debug.LogError("[invalid report id]: " + report_detail.uid);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_close"), new Hashtable());
            yield break;
        }
    }

    /// <summary>
    /// Hands on isPageChanged for the report list and clears it once the coroutine resumes.
    /// </summary>
    public IEnumerator action_report_detail_back_button(Hashtable param_list) {
        AddParam("is_page_changed", isPageChanged);
        yield return null;
        isPageChanged = false;
    }

    /// <summary>
    /// Advances the report page only while below the page count of the current category, then
    /// rebuilds the report list.
    /// </summary>
    public IEnumerator action_report_next_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        if (currentPageNumber < ReportModel.GetTotalPageNum(status)) {
            currentPageNumber++;

        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("report_tween_back_switch", true);
        reset_param.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Goes back one report page, never below 1, and rebuilds the list.
    /// </summary>
    public IEnumerator action_report_forward_page_button(Hashtable param_list) {
        if (currentPageNumber > 1) {
            currentPageNumber--;
        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("report_tween_back_switch", true);
        reset_param.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Jumps to the last report page counted for the current category.
    /// </summary>
    public IEnumerator action_report_last_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        currentPageNumber = ReportModel.GetTotalPageNum(status);
        Hashtable reset_param = new Hashtable();
        reset_param.Add("report_tween_back_switch", true);
        reset_param.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Jumps to report page 1 and rebuilds the list with report tween-back type 1.
    /// </summary>
    public IEnumerator action_report_first_page_button(Hashtable param_list) {
        currentPageNumber = 1;
        Hashtable reset_param = new Hashtable();
        reset_param.Add("report_tween_back_switch", true);
        reset_param.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }

    /// <summary>
    /// Clamps the typed report page between 1 and the page count, in the same way as the mail
    /// go-to-page button.
    /// </summary>
    public IEnumerator action_report_go_page_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        int report_page_num = int.Parse((string)param_list["report_page_insert_label"]);
        if (report_page_num > ReportModel.GetTotalPageNum(status)) {
            currentPageNumber = ReportModel.GetTotalPageNum(status);
        }
        else if (report_page_num < 1) {
            currentPageNumber = 1;
        }
        else {
            currentPageNumber = report_page_num;
        }
        Hashtable reset_param = new Hashtable();
        reset_param.Add("report_tween_back_switch", true);
        reset_param.Add("report_tween_back_type", 1);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), reset_param);
        yield break;
    }


    /// <summary>
    /// Deletes the report shown in detail. An index of 0 or more selects it from the current page;
    /// -1 uses the report kept from the "status" path. The page is clamped afterwards.
    /// </summary>
    public IEnumerator action_report_detail_delete_button(Hashtable param_list) {
        int status = lastOpenRpMlTab;
        List<long> temp_list = new List<long>();
        List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
        long report_brief = currentItemIndex >= 0 ? reportBriefList[currentItemIndex].uid : m_selReptDetail.uid;
        temp_list.Add(report_brief);
        ReportModel.DeleteReport(temp_list);
        
        int total_page_num = ReportModel.GetTotalPageNum(status);
        if (total_page_num < currentPageNumber) {
            currentPageNumber = total_page_num;
        }  
        yield break;
    }

    //获取上一条战报的信息
    public IEnumerator action_report_detail_previous_button(Hashtable param_list) {
        // Steps back through reports like the mail previous button. It reloads the same report on
        // index 0 of page 1, and broadcasts nothing when the index is -1 on page 1.
        int status = lastOpenRpMlTab;
        List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
        long report_id;
        if (currentItemIndex - 1 >= 0) {
            report_id = reportBriefList[--currentItemIndex].uid;
            Hashtable get_repot_detail_prama = new Hashtable();
            get_repot_detail_prama.Add("report_id", report_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), get_repot_detail_prama);
        }
        else {
            if (currentPageNumber > 1) {
                isPageChanged = true;
                currentPageNumber--;
                reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
                currentItemIndex = reportBriefList.Count - 1;
                report_id = reportBriefList[currentItemIndex].uid;
                Hashtable get_repot_detail_prama = new Hashtable();
                get_repot_detail_prama.Add("report_id", report_id);
                MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), get_repot_detail_prama);
            }
            else if (currentItemIndex >= 0) {
                report_id = reportBriefList[currentItemIndex].uid;
                Hashtable get_repot_detail_prama = new Hashtable();
                get_repot_detail_prama.Add("report_id", report_id);
                MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), get_repot_detail_prama);
            }
        }

        yield break;
    }

    //获取下一条战报的信息
    public IEnumerator action_report_detail_next_button(Hashtable param_list) {
        // Steps forward through reports like the mail next button. At the end of the last page it
        // reloads the current report instead of doing nothing.
        int status = lastOpenRpMlTab;
        List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
        long report_id = 0;
        Hashtable getReportDetailPrama;
        if (currentItemIndex + 1 < reportBriefList.Count) {
            report_id = reportBriefList[++currentItemIndex].uid;
            getReportDetailPrama = new Hashtable();
            getReportDetailPrama.Add("report_id", report_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), getReportDetailPrama);
        } else if (currentPageNumber < ReportModel.GetTotalPageNum(status)) {
            isPageChanged = true;
            currentPageNumber++;
            reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
            currentItemIndex = 0;
            report_id = reportBriefList[currentItemIndex].uid;
            getReportDetailPrama = new Hashtable();
            getReportDetailPrama.Add("report_id", report_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), getReportDetailPrama);
        }
        else {
            report_id = reportBriefList[currentItemIndex].uid;
            getReportDetailPrama = new Hashtable();
            getReportDetailPrama.Add("report_id", report_id);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), getReportDetailPrama);
        }
        yield break;
    }

    /// <summary>
    /// Opens ReportViewDetail with the listed report or the kept one. When the index is -1 and no
    /// valid report was kept, an empty ReportDetail is sent.
    /// </summary>
    public IEnumerator action_report_detail_troop_button(Hashtable param_list) {
        ReportDetail report_detail = new ReportDetail();
        if (currentItemIndex >= 0) {
            int status = lastOpenRpMlTab;
            List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
            report_detail = reportBriefList[currentItemIndex];
        }
        else {
            if (m_selReptDetail.uid != ReportDetail.INVALID_UID) {
                report_detail = m_selReptDetail;
            }
        }
        Hashtable report_view_detail_prama = new Hashtable();
        report_view_detail_prama.Add("report_detail", report_detail);
        MsgManager.Broadcast(MsgHelper.Action("ReportViewDetail", "action_open"), report_view_detail_prama);
        yield break;
    }

    //进入发件
    public IEnumerator action_report_detail_mail_button(Hashtable param_list) {
        // Prefills a new mail to the other party of the report, taken from the list entry or, at
        // index -1, from the kept report.
        int status = lastOpenRpMlTab;
        List<long> mail_ids = new List<long>();
        List<ReportDetail> reportBriefList = ReportModel.GetReportDetailList(status, currentPageNumber);
        ReportDetail report_brief = currentItemIndex >= 0 ? reportBriefList[currentItemIndex] : m_selReptDetail;

        string user = string.Empty;
        // The user's side counts as the sender when the user sent the report or shares its nonzero
        // alliance id. Sender 7 viewed by user 7 gives toName; an ally's report gives fromName;
        // otherwise toName, or fromName if the user is the receiver.
        if (UserData.GetUserId() == report_brief.fromUid
            || (UserData.GetAllianceId() == report_brief.fromAGid && UserData.GetAllianceId() != 0)) {
            user = report_brief.fromName;
            if (UserData.GetUserId() == report_brief.fromUid) {
                user = report_brief.toName;
            }
        }
        else {
            user = report_brief.toName;
            if (UserData.GetUserId() == report_brief.toUid) {
                user = report_brief.fromName;
            }
        }

        Hashtable send_mail_prama = new Hashtable();

        send_mail_prama.Add("address", user);
        MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), send_mail_prama);
        yield break;
    }

    /// <summary>
    /// Parses the position string with Util.StringToCrood and jumps to it on the world map. The
    /// four methods below do the same with their own keys.
    /// </summary>
    private IEnumerator action_report_detail_battle_pos(Hashtable param_list) {
        string battle_pos_str = (string)param_list["report_detail_battle_pos"];
        Coord coord = new Coord();
        coord = Util.StringToCrood(battle_pos_str);
        SwitchToWorldMap(coord);
        yield break;
    }

    private IEnumerator action_report_detail_reassign_to_pos(Hashtable param_list) {
        string position = (string)param_list["report_detail_reassign_to_pos"];
        Coord coord = new Coord();
        coord = Util.StringToCrood(position);
        SwitchToWorldMap(coord);
        yield break;
    }

    private IEnumerator action_report_detail_reassign_from_pos(Hashtable param_list) {
        string position = (string)param_list["report_detail_reassign_from_pos"];
        Coord coord = new Coord();
        coord = Util.StringToCrood(position);
        SwitchToWorldMap(coord);
        yield break;
    }

    private IEnumerator action_report_detail_attacks_pos(Hashtable param_list) {
        string attacksCoordStr = (string)param_list["report_detail_attacks_pos"];
        Coord coord = new Coord();
        coord = Util.StringToCrood(attacksCoordStr);
        SwitchToWorldMap(coord);
        yield break;
    }

    private IEnumerator action_report_detail_defenders_pos(Hashtable param_list) {
        string defendersCoordStr = (string)param_list["report_detail_defenders_pos"];
        Coord coord = new Coord();
        coord = Util.StringToCrood(defendersCoordStr);
        SwitchToWorldMap(coord);
        yield break;
    }

    /// <summary>
    /// Resets paging and both select-all flags on a tab change. The ticked uid lists are left as
    /// they are.
    /// </summary>
    private void ResetAfterChangedReportMailTab() {
        currentPageNumber = 1;
        isAllSelect = false;
        isRpAllSelect = false;
    }

    /// <summary>
    /// Closes all windows except the three named ones and switches to the world map at the
    /// position. It then polls once a second, first after 0.01 s, to open a map tip. The scene
    /// checked right after the switch decides which polling callback runs.
    /// </summary>
    private void SwitchToWorldMap(Coord pos) {
        WindowManager.CloseAllWindow(new List<string> { "Main_uiwindow", "Login_uiwindow", "NewHandGuide_uiwindow" });
        MdUtil.SwitchToWorldMap(pos.x, pos.y, false);

        if (SceneManager.GetCurScene() == "MainScene") {
            m_Coord = pos;
            InvokeRepeating("DelayOpenMapTip", 0.01f, 1);
        }
        else if (SceneManager.GetCurScene() == "WorldMap") {
            m_Coord = pos;
            InvokeRepeating("DelayOpenMapTipOnWorldMap", 0.01f, 1);
        }
    }

    /// <summary>
    /// Waits until the scene is no longer MainScene, then stops polling and opens MapTip at the
    /// stored coordinate's position id.
    /// </summary>
    private void DelayOpenMapTip() {
        if (SceneManager.GetCurScene() != "MainScene") {
            CancelInvoke("DelayOpenMapTip");
            Hashtable send_prama = new Hashtable();
            send_prama.Add("position_id", CityModel.CoordToId(m_Coord));
            MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), send_prama);
        }
    }

    /// <summary>
    /// Already on the world map, it waits until this window's object is inactive, then stops
    /// polling and opens the map tip.
    /// </summary>
    private void DelayOpenMapTipOnWorldMap() {
        if (Util.GetActive(m_trans.gameObject) == false) {
            CancelInvoke("DelayOpenMapTipOnWorldMap");
            Hashtable send_prama = new Hashtable();
            send_prama.Add("position_id", CityModel.CoordToId(m_Coord));
            MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), send_prama);
        }
    }
}
