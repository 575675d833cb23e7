/*
 * Drives a window that shows one player's details in one of four modes: alliance member looked up
 * by uid (0 and 3), ranking player (1), or a member detail handed in by the caller (2).
 * action_open publishes the record, the mode and, for modes 0 and 3, the viewer's alliance
 * position through AddParam. Promote, demote and kick send a server request, reload the member
 * list, refresh those parameters and set m_changed on success. action_close then broadcasts the
 * caller's callback message once. The other buttons open mail, help or alliance-info windows by
 * broadcast.
 */
using UnityEngine;
using System.Collections;

public class AllianceMemberInfoCtl : WindowBaseCtl
{
	private AllianceMemberDetail m_member_detail;

	/// <summary>
	/// Set only after a successful promote, demote or kick; cleared when the callback fires on
	/// close.
	/// </summary>
	private bool m_changed;

	private RankPlayerInfo m_rank_player;

	/// <summary>
	/// Message name sent back to the opener. It is reset on every open, so mode 1, which never sets
	/// it, cannot reuse a callback from an earlier open.
	/// </summary>
	private string m_callback;

	public override IEnumerator action_open(Hashtable param)
	{
		yield return StartCoroutine(base.action_open(param));
		// The "type" key is required: unboxing a missing entry throws. A missing "uid" leaves uid
		// at 0.
		int type = (int)param["type"];
		int uid = 0;
		if (param.ContainsKey((object)"uid"))
		{
			uid = (int)param["uid"];
		}
		m_callback = string.Empty;
		switch (type)
		{
		case 0:
		{
			ClearParam();
			m_member_detail = AllianceModel.GetAllianceMemberById(uid);
			AddParam((object)"member_detail", (object)m_member_detail);
			AddParam((object)"position", (object)UserData.GetUserInfo().AlliancePosition);
			AddParam((object)"type", (object)type);
			// A missing "callback" key yields null, which the IsNullOrEmpty checks treat as no
			// callback.
			m_callback = (string)param["callback"];
			m_changed = false;
			break;
		}
		case 1:
		{
			ClearParam();
			int rankType = (int)param["rank_type"];
			m_rank_player = RankModel.GetRankPlayerInfo(rankType, uid);
			// The ranking record is stored under the same "member_detail" key as alliance members,
			// so the view must tell them apart by "type". No position is published in this mode.
			AddParam((object)"member_detail", (object)m_rank_player);
			AddParam((object)"type", (object)type);
			break;
		}
		case 3:
		{
			ClearParam();
			m_member_detail = AllianceModel.GetAllianceMemberById(uid);
			AddParam((object)"member_detail", (object)m_member_detail);
			AddParam((object)"position", (object)UserData.GetUserInfo().AlliancePosition);
			AddParam((object)"type", (object)type);
			m_callback = (string)param["callback"];
			m_changed = false;
			break;
		}
		case 2:
		{
			ClearParam();
			// No lookup here: the caller's object is shown as given.
			m_member_detail = (AllianceMemberDetail)param["member_detail"];
			m_callback = (string)param["callback"];
			AddParam((object)"member_detail", (object)m_member_detail);
			AddParam((object)"type", (object)type);
			break;
		}
		}
	}

	public override IEnumerator action_close(Hashtable a)
	{
		// Without a change, or without a callback name, closing sends nothing.
		if (m_changed && !string.IsNullOrEmpty(m_callback))
		{
			Hashtable args = new Hashtable();
			MsgManager.Broadcast(m_callback, args);
			m_changed = false;
		}
		yield return false;
	}

	public IEnumerator action_items_close_button(Hashtable a)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield return false;
	}

	/// <summary>
	/// This and the chat mail button both need m_member_detail, which is set only in modes 0, 2 and
	/// 3.
	/// </summary>
	public IEnumerator action_alliance_mail_button()
	{
		Hashtable args = new Hashtable();
		args.Add((object)"address", (object)m_member_detail.name);
		MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), args);
		yield return false;
	}

	public IEnumerator action_chat_mail_button()
	{
		Hashtable args = new Hashtable();
		args.Add((object)"address", (object)m_member_detail.name);
		MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), args);
		yield return false;
	}

	public IEnumerator action_alliance_demote_button()
	{
		// Requests the member's current position minus one, e.g. 3 becomes 2.
		MdNetParam netParam = AllianceModel.RequestMemberPosition(m_member_detail.Uid, m_member_detail.Position, m_member_detail.Position - 1);
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		netParam = AllianceModel.RequestMembers();
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		// netParam now holds the member-list request, so errCode reflects that reload.
		int errCode = NetProtocol.GetErrCode(netParam, true);
		m_member_detail = AllianceModel.GetAllianceMemberById(m_member_detail.Uid);
		AddParam((object)"member_detail", (object)m_member_detail);
		AddParam((object)"position", (object)UserData.GetUserInfo().AlliancePosition);
		// On error the window closes and m_changed stays unchanged.
		if (errCode != 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		}
		else
		{
			m_changed = true;
		}
		yield return false;
	}

	public IEnumerator action_alliance_promote_button()
	{
		// Same flow as demote, but with the position plus one, e.g. 2 becomes 3.
		MdNetParam netParam = AllianceModel.RequestMemberPosition(m_member_detail.Uid, m_member_detail.Position, m_member_detail.Position + 1);
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		netParam = AllianceModel.RequestMembers();
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		int errCode = NetProtocol.GetErrCode(netParam, true);
		m_member_detail = AllianceModel.GetAllianceMemberById(m_member_detail.Uid);
		AddParam((object)"member_detail", (object)m_member_detail);
		AddParam((object)"position", (object)UserData.GetUserInfo().AlliancePosition);
		if (errCode != 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		}
		else
		{
			m_changed = true;
		}
		yield return false;
	}

	public IEnumerator action_alliance_remove_button()
	{
		MdNetParam netParam = AllianceModel.RequestKick(m_member_detail.Uid);
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		netParam = AllianceModel.RequestMembers();
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		int errCode = NetProtocol.GetErrCode(netParam, true);
		if (errCode == 0)
		{
			m_changed = true;
		}
		// The window closes whether or not the kick succeeded. A success still reaches the opener,
		// because action_close sees m_changed.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield return false;
	}

	private IEnumerator action_rank_mail_button(Hashtable param)
	{
		Hashtable args = new Hashtable();
		// Needs m_rank_player, which is set only in mode 1.
		args.Add((object)"address", (object)m_rank_player.name);
		MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), args);
		yield return false;
	}

	private IEnumerator action_alliance_point_help_info_button(Hashtable a)
	{
		Hashtable args = new Hashtable();
		args.Add((object)"help_id", (object)105);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), args);
		yield return false;
	}

	private IEnumerator action_rank_alliance_button(Hashtable param)
	{
		// The brief is read back from AllianceModel only after the request succeeds. On error
		// nothing opens.
		MdNetParam netParam = AllianceModel.RequestAllianceInfo(m_rank_player.aid);
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		int errCode = NetProtocol.GetErrCode(netParam, true);
		if (errCode == 0)
		{
			AllianceBrief brief = AllianceModel.GetAllianceBriefRank();
			Hashtable args = new Hashtable();
			args.Add((object)"alliance_brief", (object)brief);
			MsgManager.Broadcast(MsgHelper.Action("AllianceInfo", "action_open"), args);
		}
	}

	private IEnumerator action_chat_view_alliance_button(Hashtable a)
	{
		// Same as the rank button, but it uses the shown member's allianceId.
		MdNetParam netParam = AllianceModel.RequestAllianceInfo(m_member_detail.allianceId);
		yield return StartCoroutine(NetProtocol.SyncRequest(netParam, true));
		int errCode = NetProtocol.GetErrCode(netParam, true);
		if (errCode == 0)
		{
			AllianceBrief brief = AllianceModel.GetAllianceBriefRank();
			Hashtable args = new Hashtable();
			args.Add((object)"alliance_brief", (object)brief);
			MsgManager.Broadcast(MsgHelper.Action("AllianceInfo", "action_open"), args);
		}
	}

	private IEnumerator action_chat_wispher_button(Hashtable param)
	{
		// Sends the callback regardless of m_changed. The close that follows may send it a second
		// time if a change is pending.
		if (!string.IsNullOrEmpty(m_callback))
		{
			Hashtable args = new Hashtable();
			MsgManager.Broadcast(m_callback, args);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}
}
