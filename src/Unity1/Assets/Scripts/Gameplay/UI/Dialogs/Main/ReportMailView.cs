/*
 * Fills the mail-and-report window from the Hashtables handed to its view_ methods, switching
 * between four root panels that ShowRoot keeps mutually exclusive. Opening either forwards a given
 * alliance report to the report detail or broadcasts ReportMail's action_mail_button. List methods
 * draw reused rows through Items, and the back, delete and mark-read methods ask again for the
 * mail or report list. m_selected holds the uids last handed in as selected and marks rows when
 * lists are drawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The mail and report window: the inbox, sent and report lists with their pages, a mail's or a report's detail.
/// </summary>
public class ReportMailView : WindowBaseView
{
    private UIPlayTween m_tween;
    private string m_last_tab = string.Empty;
    private List<long> m_selected = new List<long>();
    private InstantianObjList m_detail_list = new InstantianObjList();
    private static readonly string[] s_roots = { "mail_root", "mail_detail_root", "report_root", "report_detail_root" };

    public override void view_init(Hashtable param)
    {
        // The tween on the root plays forward on open and backward on close; view_close doesn't
        // deactivate the root itself.
        m_tween = m_trans.GetComponent<UIPlayTween>();
        m_detail_list.Init(uit["report_detail_panel"].transform, uit["report_detail_list"].transform, null, 40);
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        m_tween.Play(true);
        if ((int)param["status"] == (int)REPORT_MAIL_VIEW.E_REPORT_MAIL_ALLIANCE)
        {
            // one report of the alliance, shown as the controller shows a report it is handed
            Hashtable ht = new Hashtable();
            ht.Add("status", param["status"]);
            ht.Add("report_detail", param["report_detail"]);
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action__d__d_report_item"), ht);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), new Hashtable());
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        m_tween.Play(false);
        yield break;
    }

    private void ShowRoot(string root)
    {
        foreach (string name in s_roots)
        {
            // Each root is active only when its name matches, so a name outside s_roots hides all
            // four.
            uit[name].active = name == root;
        }
    }

    // The tab's list again, as the controller last left it.
    private void ShowList(Hashtable param, string tab, List<long> selected)
    {
        // last_select_tab, when given, overrides the default tab; the choice is kept in m_last_tab
        // and broadcast with reset false and the in_edit flag, which counts as false when absent.
        m_last_tab = param.ContainsKey("last_select_tab") ? (string)param["last_select_tab"] : tab;
        // The list object itself is kept, not copied, so later changes to it by its owner show in
        // the row marks the next time rows are drawn.
        m_selected = selected;
        Hashtable ht = new Hashtable();
        ht.Add("reset", false);
        ht.Add("in_edit", param.ContainsKey("in_edit") && (bool)param["in_edit"]);
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", m_last_tab), ht);
    }

    void view_mail_button(Hashtable param)
    {
        ShowRoot("mail_root");
        ShowList(param, "action_mail_inbox_button", (List<long>)param["has_select_mail_list"]);
    }

    void view_report_button(Hashtable param)
    {
        ShowRoot("report_root");
        ShowList(param, "action_reports_all_button", (List<long>)param["has_select_report_list"]);
    }

    void view_mail_inbox_button(Hashtable param)
    {
        ShowMails((List<MailBrief>)param["inbox_mail_brief_list"], (int)param["cur_page"], (int)MAIL_TYPE.RECEIVE);
    }

    void view_mail_sent_button(Hashtable param)
    {
        ShowMails((List<MailBrief>)param["sent_mail_brief_list"], (int)param["cur_page"], (int)MAIL_TYPE.SEND);
    }

    private void ShowMails(List<MailBrief> list, int page, int type)
    {
        // Page 2 of 5 shows "2/5"; the total comes from MailModel for the mail type.
        uit["mail_page_label"].text = page + "/" + MailModel.GetTotalPageNum(type);
        List<Transform> items = Items("mail_item_list", "report_mail_mail_item", list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            items[i].name = Util.AddParam(i) + Util.AddParam(list[i].uid) + "mail_item";
            uit[items[i]]["mail_title"].text = list[i].titleShow;
            // Received mail shows the brief's title in the sender column and sent mail shows the
            // sender name, as the detail view does.
            uit[items[i]]["mail_sender"].text = type == (int)MAIL_TYPE.RECEIVE ? list[i].title : list[i].senderName;
            uit[items[i]]["mail_time"].text = Util.GetTimeString(list[i].timestamp);
            uit[items[i]]["mail_unread"].active = !list[i].hasRead;
            // Marks rest on m_selected from the last ShowList, which is an empty list before any
            // call.
            uit[items[i]]["item_selected"].active = m_selected.Contains(list[i].uid);
        }
    }

    void view_reports_all_button(Hashtable param) { ShowReports(param, (int)REPORT_CATEGORY.ALL); }
    void view_in_comming_button(Hashtable param) { ShowReports(param, (int)REPORT_CATEGORY.INCOMING); }
    void view_out_going_button(Hashtable param) { ShowReports(param, (int)REPORT_CATEGORY.OUTGOING); }
    void view_resource_report_button(Hashtable param) { ShowReports(param, (int)REPORT_CATEGORY.RESOURCE); }

    private void ShowReports(Hashtable param, int category)
    {
        List<ReportDetail> list = (List<ReportDetail>)param["report_brief_list"];
        uit["report_page_label"].text = (int)param["cur_page"] + "/" + ReportModel.GetTotalPageNum(category);
        List<Transform> items = Items("report_item_list", "report_mail_report_item", list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            items[i].name = Util.AddParam(i) + Util.AddParam(list[i].uid) + "report_item";
            uit[items[i]]["report_title"].text = list[i].des;
            uit[items[i]]["report_time"].text = Util.GetTimeString(list[i].date);
            uit[items[i]]["report_unread"].active = !list[i].isRead;
            uit[items[i]]["item_selected"].active = m_selected.Contains(list[i].uid);
        }
    }

    // The list's rows, one a line, made from the item prefab as needed; rows beyond num are hidden.
    private List<Transform> Items(string root, string prefab, int num)
    {
        Transform parent = uit[root].transform;
        List<Transform> items = new List<Transform>();
        // Runs to the larger of num and the child count, so existing rows are reused, new ones are
        // made only past the last child, and extras are hidden: with 3 children and num 5, two
        // rows are added; with num 1, rows 1 and 2 are hidden.
        for (int i = 0; i < Mathf.Max(num, parent.childCount); i++)
        {
            Transform item = i < parent.childCount ? parent.GetChild(i) : NGUITools.AddChild(parent.gameObject, ResourceManager.Load(prefabPath + prefab) as GameObject).transform;
            // Rows stack downwards 100 units apart: row 2 sits at y = -200.
            item.localPosition = new Vector3(0, -100 * i, 0);
            Util.SetActive(item, i < num);
            items.Add(item);
        }
        // The list may be longer than num because it holds hidden rows; callers only touch the
        // first num.
        return items;
    }

    void view__d__d_mail_item(Hashtable param)
    {
        MailDetail mail = (MailDetail)param["mail_detail"];
        ShowRoot("mail_detail_root");
        uit["mail_detail_title"].text = mail.titleShow;
        uit["mail_detail_sender"].text = mail.type == (int)MAIL_TYPE.RECEIVE ? mail.title : mail.senderName;
        uit["mail_detail_body"].text = mail.body;
        // The previous and next buttons hide when the flags say that direction is disabled; reply
        // shows only for received mail.
        uit["mail_detail_pre_button"].active = !(bool)param["disable_pre_btn"];
        uit["mail_detail_next_button"].active = !(bool)param["disable_next_btn"];
        uit["mail_detail_reply_button"].active = mail.type == (int)MAIL_TYPE.RECEIVE;
    }

    void view__d__d_report_item(Hashtable param)
    {
        // A call without report_detail returns before any root changes.
        if (!param.ContainsKey("report_detail"))
        {
            return;
        }
        ReportDetail report = (ReportDetail)param["report_detail"];
        ShowRoot("report_detail_root");
        uit["report_detail_desc"].text = report.des;
        uit["report_detail_battle_pos"].text = DocmData.GetEscLabel(17, report.toCoord.x + "&" + report.toCoord.y);
        uit["report_detail_previous_button"].active = !(bool)param["disable_pre_btn"];
        uit["report_detail_next_button"].active = !(bool)param["disable_next_btn"];
        // Shown only for war types below 4 and type 7, and only when the result is 0 or 1; types 4
        // to 6 never get it.
        uit["report_detail_troop_button"].active = (report.warType < 4 || report.warType == 7) && (report.result == 0 || report.result == 1);
        ShowReportRows(report);
    }

    // What the report holds, a row each: a scout's findings, an attack's gains, a transport's load (parsed for a
    // result of 0 or 1 only, as ReportModel parses them).
    private void ShowReportRows(ReportDetail report)
    {
        List<string> names = new List<string>();
        List<string> values = new List<string>();
        if (report.result == 0 || report.result == 1)
        {
            // The war type decides which parameter type report.target is cast to: 0 is a scout, 1
            // to 3 and 7 give gains, and 4 to 6 give a carried load. Any other type or result
            // leaves the lists empty.
            switch (report.warType)
            {
                case 0:
                    ReportScoutParam scout = (ReportScoutParam)report.target;
                    AddResourceRows(scout.resInWarehouse, names, values);
                    foreach (BuildingBasic building in scout.building)
                    {
                        names.Add(building.name);
                        // Label 1 is Enum_Docm's DOCM_TitleLabel, so the building count is shown
                        // in the level format.
                        values.Add(DocmData.GetEscLabel(1, building.building_num.ToString()));
                    }
                    foreach (ResearchBasic research in scout.tech)
                    {
                        names.Add(research.name);
                        values.Add(DocmData.GetEscLabel(1, research.level.ToString()));
                    }
                    foreach (TroopSize troop in scout.camp)
                    {
                        names.Add(troop.name);
                        values.Add(troop.num.ToString());
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 7:
                    AddResourceRows(((ReportAggressionParam)report.target).gainRes, names, values);
                    break;
                case 4:
                case 5:
                case 6:
                    AddResourceRows(((ReportDispatchParam)report.target).resource, names, values);
                    break;
            }
        }
        List<Transform> items = new List<Transform>();
        // names and values grow in step, so names.Count sets how many detail rows m_detail_list
        // provides, zero when nothing was parsed.
        m_detail_list.GopInstantiate(names.Count, ref items);
        for (int i = 0; i < items.Count; i++)
        {
            uit[items[i]]["report_detail_item_name"].text = names[i];
            uit[items[i]]["report_detail_item_num"].text = values[i];
        }
    }

    private void AddResourceRows(List<Resource> resources, List<string> names, List<string> values)
    {
        foreach (Resource resource in resources)
        {
            names.Add(resource.name);
            values.Add(resource.count.ToString());
        }
    }

    // Back from a detail, and after the selection was deleted or marked read: the list again.
    void view_mail_detail_back_button(Hashtable param) { MailList(); }
    void view_mail_detail_delete_button(Hashtable param) { MailList(); }
    void view_mails_delete_button(Hashtable param) { MailList(); }
    void view_mails_markread_button(Hashtable param) { MailList(); }
    void view_report_detail_back_button(Hashtable param) { ReportList(); }
    void view_report_detail_delete_button(Hashtable param) { ReportList(); }
    void view_reports_delete_button(Hashtable param) { ReportList(); }
    void view_reports_markread_button(Hashtable param) { ReportList(); }

    /// <summary>
    /// Uses the same action and empty Hashtable as view_open's mail branch.
    /// </summary>
    private void MailList()
    {
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_mail_button"), new Hashtable());
    }

    private void ReportList()
    {
        // The report list's counterpart, through action_report_button.
        MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_report_button"), new Hashtable());
    }
}
