/*
 * Runs the event window. On open it fetches event data from the server and hands the latest events
 * to the view. After that, each action_* coroutine reads from EventModel and passes the result to
 * the view through AddParam. Handlers share m_event_detail, the event the player has selected, and
 * two page cursors for the rank and participant lists. Any handler that dereferences
 * m_event_detail needs an event or history item to have been picked first. Claim handlers wait for
 * the request to finish before they rebuild the view's data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventCtl : WindowBaseCtl
{
	/// <summary>
	/// Set by the item-selection handlers and reloaded by id in the tab and refresh handlers; stays
	/// null until an event is picked, so handlers reached before that would throw.
	/// </summary>
	private EventDetail m_event_detail;

    /// <summary>
    /// Both page cursors are 1-based and kept inside 1..page_count by the paging handlers;
    /// selecting a different event does not reset them.
    /// </summary>
    private int m_cur_rank_page = 1;
    private int m_cur_participant_page = 1;
	public EventCtl()
	{
	}

	public override IEnumerator action_open(Hashtable param)
	{
		// The base open runs before the request is built. has_net_error is true for any nonzero
		// error code, but type_list is still added from whatever EventModel holds.
		yield return StartCoroutine(base.action_open(param));
		MdNetParam md = EventModel.RequestGetEvent();
		yield return StartCoroutine(NetProtocol.SyncRequest(md));
		bool has_net_err = NetProtocol.GetErrCode(md) != 0;
		AddParam("has_net_error", has_net_err);
		AddParam("type_list", EventModel.GetLatestEvent());
	}

    IEnumerator action_type_list_refresh(Hashtable param)
    {
        AddParam("type_list", EventModel.GetLatestEvent());
        yield break;
    }

	IEnumerator action__d__d_event_type_list_item(Hashtable param)
	{
		Transform btn = (Transform)param["button"];
		// The button name is split by Util.GetParamList and the event id is read from index 1;
		// long.Parse throws if that element is missing or not numeric.
		List<string> list = Util.GetParamList(btn.name);
        long eid = long.Parse(list[1]);

        m_event_detail = EventModel.GetEventDetail(eid);
        AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_type_history_button(Hashtable param)
	{
		Transform btn = (Transform)param["button"];
		// The type comes from the parent object's name rather than the button's own name, taken
		// from its first element.
		List<string> list = Util.GetParamList(btn.parent.name);
		int type = int.Parse(list[0]);
		List<EventDetail> history_list = EventModel.GetHistoryEventsByType(type);
		AddParam("history_list", history_list);
		yield break;
	}

	IEnumerator action_history_detail_return_button(Hashtable param)
	{
        // Re-reads the current event by id, so the detail view shows the model's latest copy
        // instead of the cached object.
        m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
        AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_history_type_return_button(Hashtable param)
	{
		AddParam("type_list", EventModel.GetLatestEvent());
		yield break;
	}

	IEnumerator action__d_event_history_item(Hashtable param)
	{
		Transform btn = (Transform)param["button"];
		// History item names carry the event id at index 0, unlike type-list items, which carry it
		// at index 1.
		List<string> list = Util.GetParamList(btn.name);
        long eid = long.Parse(list[0]);

        m_event_detail = EventModel.GetEventDetail(eid);
        AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_history_claim_button(Hashtable param)
	{
		Transform btn = (Transform)param["button"];
		List<string> list = Util.GetParamList(btn.parent.name);
        long event_id = long.Parse(list[0]);
		// The request waits to finish, then the history list is rebuilt from the claimed event's
		// type. The error code is not checked before the rebuild.
		MdNetParam md = EventModel.RequestClaimEvent(event_id, 4);
		yield return StartCoroutine(NetProtocol.SyncRequest(md));
		List<EventDetail> history_list = EventModel.GetHistoryEventsByType(EventModel.GetEventDetail(event_id).type);
		AddParam("history_list", history_list);
	}

	IEnumerator action_details_button(Hashtable param)
	{
		// The four tab handlers do the same thing: they echo the pressed button so the view can
		// tell which tab to show, then reload the detail by id.
		AddParam("button", param["button"]);
		m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
		AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_goals_button(Hashtable param)
	{
		AddParam("button", param["button"]);
		m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
		AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_ranks_button(Hashtable param)
	{
		AddParam("button", param["button"]);
		m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
		AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_participants_button(Hashtable param)
	{
		AddParam("button", param["button"]);
		m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
		AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_detail_type_return_button(Hashtable param)
	{
		AddParam("type_list", EventModel.GetLatestEvent());
		yield break;
	}

	IEnumerator action_detail_history_return_button(Hashtable param)
	{
		// Shows the history of events that share the current event's type.
		List<EventDetail> history_list = EventModel.GetHistoryEventsByType(m_event_detail.type);
		AddParam("history_list", history_list);
		yield break;
	}

    IEnumerator action_detail_history_button(Hashtable param)
    {
		List<EventDetail> history_list = EventModel.GetHistoryEventsByType(m_event_detail.type);
		AddParam("history_list", history_list);
		yield break;
    }

    IEnumerator action_event_help_button(Hashtable param)
    {
        // The help window is opened with status 2, using the event's title and description as its
        // text.
        Hashtable p = new Hashtable();
        p.Add("status", 2);
        p.Add("title", m_event_detail.titleDes);
        p.Add("content", m_event_detail.desc);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), p);
        yield break;
    }

    IEnumerator action_claim_reward_button(Hashtable param)
    {
        // Picks the claim kind. If status is not 3, it becomes the index of the first goal whose
        // goalStatus is 0; otherwise, or when no goal is at 0, it stays 4. For example, with
        // status 1 and goalStatus [1,0,0] the type is 1. goalStatus must have at least goals.Count
        // entries.
        int type = 4;
        if (m_event_detail.status != 3)
        {
            for (int i = 0; i < m_event_detail.goals.Count; ++i)
            {
                if (m_event_detail.goalStatus[i] == 0)
                {
                    type = i;
                    break;
                }
            }
        }
        MdNetParam md = EventModel.RequestClaimEvent(m_event_detail.event_id, type);
        yield return StartCoroutine(NetProtocol.SyncRequest(md));
        // The reload goes out as a message to the Event window's action_detail_refresh and does
        // not run inline.
        MsgManager.Broadcast(MsgHelper.Action("Event", "action_detail_refresh"), new Hashtable());
    }

	IEnumerator action_detail_refresh(Hashtable param)
	{
		m_event_detail = EventModel.GetEventDetail(m_event_detail.event_id);
		AddParam("event_detail", m_event_detail);
		yield break;
	}

	IEnumerator action_join_alliance_button(Hashtable param)
	{
		// Opens the Alliance window first, then closes this one through the current plugin name.
		MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

    IEnumerator action_all_goal_prize_button(Hashtable param)
    {
		Hashtable open_param = new Hashtable();
        // The same reward window serves two views: status 0 lists goal prizes and status 1 lists
        // rank prizes.
        open_param.Add("status", 0);
        open_param.Add("event_detail", m_event_detail);
		MsgManager.Broadcast(MsgHelper.Action("EventAllReward", "action_open"), open_param);
		yield break;
    }

    IEnumerator action_all_rank_prize_button(Hashtable param)
    {
		Hashtable open_param = new Hashtable();
        open_param.Add("status", 1);
        open_param.Add("event_detail", m_event_detail);
		MsgManager.Broadcast(MsgHelper.Action("EventAllReward", "action_open"), open_param);
		yield break;
    }

    IEnumerator action_rank_go_page_button(Hashtable param)
    {
        int tmp;
        // A failed parse leaves tmp at 0, which the clamp below raises to page 1. A value that is
        // not a string throws on the cast.
        int.TryParse((string)param["rank_page_insert_label"], out tmp);
        // Ceiling division: with a page size of 10 and 25 ranks, (25+9)/10 gives 3 pages. An empty
        // list gives 0, which is forced to 1 so Clamp always has a valid range.
        int page_count = (m_event_detail.ranks.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_rank_page = Mathf.Clamp(tmp, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_rank_page);
        yield break;
    }

    IEnumerator action_rank_forward_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.ranks.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        // Forward steps back one page and stops at 1; next steps ahead and stops at page_count.
        m_cur_rank_page = Mathf.Clamp(m_cur_rank_page - 1, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_rank_page);
        yield break;
    }

    IEnumerator action_rank_first_page_button(Hashtable param)
    {
        m_cur_rank_page = 1;
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_rank_page);
        yield break;
    }

    IEnumerator action_rank_last_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.ranks.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        // Jumps straight to the last page; on an empty list this is page 1.
        m_cur_rank_page = page_count;
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_rank_page);
        yield break;
    }

    IEnumerator action_rank_next_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.ranks.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_rank_page = Mathf.Clamp(m_cur_rank_page + 1, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_rank_page);
        yield break;
    }

    IEnumerator action_participant_go_page_button(Hashtable param)
    {
        int tmp;
        // Works the same way as the rank page input but reads its own label and counts
        // participants.
        int.TryParse((string)param["participant_page_insert_label"], out tmp);
        int page_count = (m_event_detail.participants.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_participant_page = Mathf.Clamp(tmp, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_participant_page);
        yield break;
    }

    IEnumerator action_participant_forward_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.participants.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_participant_page = Mathf.Clamp(m_cur_participant_page - 1, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_participant_page);
        yield break;
    }

    IEnumerator action_participant_first_page_button(Hashtable param)
    {
        m_cur_participant_page = 1;
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_participant_page);
        yield break;
    }

    IEnumerator action_participant_last_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.participants.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_participant_page = page_count;
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_participant_page);
        yield break;
    }

    IEnumerator action_participant_next_page_button(Hashtable param)
    {
        int page_count = (m_event_detail.participants.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
        if (page_count == 0)
        {
            page_count = 1;
        }
        m_cur_participant_page = Mathf.Clamp(m_cur_participant_page + 1, 1, page_count);
        AddParam("event_detail", m_event_detail);
        AddParam("cur_page", m_cur_participant_page);
        yield break;
    }

    public override IEnumerator action_close(Hashtable param)
    {
        // Sends event_action_close to the system handler; base.action_close is not called here.
        MsgManager.Broadcast(MsgHelper.Action("system", "event_action_close"), null);
        yield break;
    }

    IEnumerator action_items_close_button(Hashtable param)
    {
        // Closes whatever plugin this controller is currently bound to.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
