using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The rank controller.
/// </summary>
public class RankCtl : WindowBaseCtl
{
	int rank_class = 0;//0：帝国，1：联盟
	/// <summary>
	/// Page count from the last successful detail response.
	/// </summary>
	int total_page = 0;
	int cur_rank_type = 1;//0：帝国，4：联盟
	int page = 1;//总页数和当前页
	string search_name = string.Empty;//搜索用户

	#region action
	/// <summary>
	/// Action the open.
	/// </summary>
	/// <returns>The open.</returns>
	/// <param name="param">Parameter.</param>
	public override IEnumerator action_open(Hashtable param)
	{
		// The base open runs to completion before the object is activated.
		yield return StartCoroutine(base.action_open(param));

		if (!transform.gameObject.activeInHierarchy) {
			transform.gameObject.SetActive(true);
		}

		yield break;
	}

	/// <summary>
	/// Action the close.
	/// </summary>
	/// <returns>The close.</returns>
	/// <param name="param">Parameter.</param>
	public override IEnumerator action_close(Hashtable param)
	{
		return base.action_close(param);
	}

	/// <summary>
	/// Action when click on alliance tab button
	/// </summary>
	/// <returns>The alliance tab btn.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_alliance_tab_btn(Hashtable param)
	{
		// rank_class and cur_rank_type change together. rank_class is later sent to the view by
		// the back button and the detail actions.
		rank_class = 1;
		cur_rank_type = 4;
		// The champion list is always requested for page 1 with no search filter.
		MdNetParam mnp = RankModel.Request(cur_rank_type, 1, string.Empty);

		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));

		int err = NetProtocol.GetErrCode(mnp, true);
		List<RankBrief> rank_list = new List<RankBrief>();
		if (err == 0) {
			rank_list = RankModel.GetChampionRankList(cur_rank_type);
		}
		else {
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new Hashtable());
			yield break;
		}

		ClearParam();
		AddParam("rank_list", rank_list);
		yield return false;

		yield break;
	}

	/// <summary>
	/// Action when click on empire tab btn
	/// </summary>
	/// <returns>The empire tab btn.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_empire_tab_btn(Hashtable param)
	{
		rank_class = 0;
		cur_rank_type = 0;
		MdNetParam mnp = RankModel.Request(cur_rank_type, 1, string.Empty);

		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));
		
		int err = NetProtocol.GetErrCode(mnp, true);
		List<RankBrief> rank_list = new List<RankBrief>();
		if (err == 0) {
			rank_list = RankModel.GetChampionRankList(cur_rank_type);
		}
		else {
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new Hashtable());
			yield break;
		}
		
		ClearParam();
		AddParam("rank_list", rank_list);
		yield return false;

		yield break;
	}

	/// <summary>
	/// Action when click on close button
	/// </summary>
	/// <returns>The close button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_close_btn(Hashtable p)
	{
		yield return false;
		yield break;
	}

	/// <summary>
	/// Action when click on back button.
	/// </summary>
	/// <returns>The back button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_back_btn(Hashtable p)
	{
		ClearParam();
		AddParam("rank_class", rank_class);
		yield return false;
		yield break;
	}

	/// <summary>
	/// Action when click on item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action__d_rank_item(Hashtable param)
	{
		Transform t = (Transform)param["button"];
		List<string> ur = Util.GetParamList(t.name);
		
		// The button's name encodes its parameters, and the first one is the rank type. Opening a
		// new rank always restarts at page 1 with no search filter.
		cur_rank_type = int.Parse(ur[0]);
		page = 1;
		search_name = string.Empty;

		MdNetParam mnp = RankModel.Request(cur_rank_type, page, search_name);
		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));

		int err = NetProtocol.GetErrCode(mnp, true);

		RankDetail rd = new RankDetail();
		rd.top100s = new List<Rank>();
		if (err == 0) {
			rd  = RankModel.GetRankDetail(cur_rank_type);
			total_page = rd.total_page;
		}
		else {
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new Hashtable());
			yield break;
		}

		ClearParam();
		AddParam("rank_class", rank_class);
		AddParam("total_page", total_page);
		AddParam("rank_detail", rd);
		AddParam("page", page);
		yield return false;

		yield break;
	}

	/// <summary>
	/// Action when click on search button
	/// </summary>
	/// <returns>The search button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_search_btn(Hashtable param)
	{
		search_name = (string)param["search_input_label"];
		page = 1;

		// Names are validated with 3 as the limit. A short name or special characters shows error
		// text 10008 instead of querying.
		EnumErrType err = Util.CheckInputName(search_name, 3);
		switch (err)
		{
		case EnumErrType.name_short_err:
		case EnumErrType.name_sp_char_err:
			string error_desc = DocmData.GetErrorDesc(10008);
			int status = 0;
			Hashtable ht = new Hashtable();
			ht.Add("status", status);
			ht.Add("content", error_desc);
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
			break;
		case EnumErrType.none:
			Hashtable rank_ht = new Hashtable();
			// The empty table makes action_get_detail use the search_name and page stored above.
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), rank_ht);
			break;
		}

		yield return false;
		yield break;
	}

	/// <summary>
	/// Action when click on clear button
	/// </summary>
	/// <returns>The clear button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_clear_btn(Hashtable param)
	{
		Hashtable ht = new Hashtable();
		page = 1;
		search_name = string.Empty;
		MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), ht);
		yield return false;
		yield break;
	}

	/// <summary>
	/// Action when click on first page button.
	/// </summary>
	/// <returns>The first page button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_first_page_btn(Hashtable p)
	{
		// Skipping when already on page 1 avoids resending the same request.
		if (page == 1) {
			yield break;
		}

		page = 1;
		Hashtable ht = new Hashtable();
		MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), ht);
		yield break;
	}

	/// <summary>
	/// Action when click on last page button.
	/// </summary>
	/// <returns>The last page button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_last_page_btn(Hashtable p)
	{
		// Skipping when already on the last page avoids resending the same request.
		if (page == total_page) {
			yield break;
		}
		
		page = total_page;
		Hashtable ht = new Hashtable();
		MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), ht);
		yield break;
	}

	/// <summary>
	/// Action when click on pre page button.
	/// </summary>
	/// <returns>The pre page button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_pre_page_btn(Hashtable p)
	{
		if (page == 1) {
			yield break;
		}
		
		// The guard above keeps page from dropping below 1.
		page = page - 1;
		Hashtable ht = new Hashtable();
		MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), ht);
		yield break;
	}

	/// <summary>
	/// Action when click on next page button.
	/// </summary>
	/// <returns>The next page button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_next_page_btn(Hashtable p)
	{
		if (page == total_page) {
			yield break;
		}
		
		// The guard above stops increments once page reaches total_page.
		page = page + 1;
		Hashtable ht = new Hashtable();
		MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), ht);
		yield break;
	}
	

	/// <summary>
	/// Action when click on go button.
	/// </summary>
	/// <returns>The go button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_go_btn(Hashtable param)
	{
		yield return false;
		yield break;
	}



	/// <summary>
	/// Action when click on item in alliance page
	/// </summary>
	/// <returns>The alliance.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action__d_alliance(Hashtable param)
	{
		Transform t = (Transform)param["button"];
		List<string> ur = Util.GetParamList(t.name);
		
		int alliance_id = int.Parse(ur[0]);
		
		MdNetParam mnp = AllianceModel.RequestAllianceInfo(alliance_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));
		int err = NetProtocol.GetErrCode(mnp, true);
		
		if (err != 0) {
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new Hashtable());
			yield break;
		}
		
		// The brief is read only after the info request succeeds, since it comes from that
		// response.
		AllianceBrief alli_brief = AllianceModel.GetAllianceBriefRank();
		
		Hashtable ht = new Hashtable();
		ht.Add("alliance_brief", alli_brief);
		MsgManager.Broadcast(MsgHelper.Action("AllianceInfo", "action_open"), ht);
		
		yield return false;
		
		yield break;
	}

	/// <summary>
	/// Action when click on item in empire page
	/// </summary>
	/// <returns>The player.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action__d_player(Hashtable param)
	{
		Transform t = (Transform)param["button"];
		List<string> ur = Util.GetParamList(t.name);
		
		int uid = int.Parse(ur[0]);

		Hashtable ht = new Hashtable();
		// The clicked player's uid and the rank type currently shown are passed to the member info
		// window.
		ht.Add("type", 1);
		ht.Add("uid", uid);
		ht.Add("rank_type", cur_rank_type);
		MsgManager.Broadcast(MsgHelper.Action("AllianceMemberInfo", "action_open"), ht);
		
		yield return false;
		
		yield break;
	}

	#endregion

	#region get

	/// <summary>
	/// Action when need to get detail
	/// </summary>
	/// <returns>The get detail.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_get_detail(Hashtable param)
	{
		// Explicit "name" and "page" entries override the stored search and page. Without them the
		// stored values are reused, so paging buttons only change page and broadcast an empty
		// table, and the current search filter carries over.
		string name = string.Empty;
		if (param.ContainsKey("name")) {
			name = (string)param["name"];
		}
		else {
			name = search_name;
		}
		
		int pa = 1;
		if (param.ContainsKey("page")) {
			pa = (int)param["page"];
		}
		else {
			pa = page;
		}
		
		// Writing both back makes later paging and first/last buttons work from this request's
		// page and filter.
		page = pa;
		search_name = name;

		MdNetParam mnp = RankModel.Request(cur_rank_type, page, search_name);
		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));
		
		int err = NetProtocol.GetErrCode(mnp, true);
		
		RankDetail rd = new RankDetail();
		rd.top100s = new List<Rank>();
		if (err == 0) {
			rd  = RankModel.GetRankDetail(cur_rank_type);
			// total_page is only refreshed by a successful detail response. The last and next page
			// buttons stop at this value.
			total_page = rd.total_page;
		}
		else {
			// Any request failure closes the whole Rank window, and the view receives no
			// parameters.
			MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new Hashtable());
			yield break;
		}

		ClearParam();
		AddParam("rank_class", rank_class);
		AddParam("page", page);
		AddParam("total_page", total_page);
		AddParam("rank_detail", rd);
		AddParam("search_match", search_name);
		yield return false;
		
		yield break;
	}
	#endregion
}
