/*
 * Drives the quest window, which has three tabs: empire quests, daily time quests and alliance
 * time quests. Each action_ coroutine reads data from QuestModel and puts it into the window's
 * outgoing parameters with ClearParam/AddParam, or sends a request through NetProtocol. After
 * every successful request it broadcasts the Quest action_open message with status set to
 * _cur_view, so the window rebuilds on the same tab. The fields hold the current selection between
 * actions. The tab actions set _cur_view. Item clicks set quest_time, _cur_top_quest_id and
 * quest_detail. The detail claim, start and guide buttons then act on that stored selection, so
 * the matching item click has to come first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestCtl : WindowBaseCtl
{
	//对应view标签
	const int _D_EMPIRE_QUEST_VIEW = 0;
	const int _D_DAILY_QUEST_VIEW = 1;
	/// <summary>
	/// Several QuestModel calls receive these view indices as the time-quest type, so 1 and 2 must
	/// match the arguments of GetTimeQuest(1) for daily and GetTimeQuest(2) for alliance.
	/// </summary>
	const int _d_alliance_quest_view = 2;

	/// <summary>
	/// Only the three tab actions set this value. Every reopen broadcast sends it back as status,
	/// which keeps the window on the same tab.
	/// </summary>
	int _cur_view;
	/// <summary>
	/// Index parsed from the name of the last clicked time-quest item. The detail claim and start
	/// buttons reuse it.
	/// </summary>
	int quest_time;
	/// <summary>
	/// Only action__d_top_quest_to_claim_item sets this. Claiming from the detail panel in the
	/// empire view uses it.
	/// </summary>
	int _cur_top_quest_id;
	
	//活动详情
	QuestDetail quest_detail = default(QuestDetail);

	#region params

	#endregion	

	#region common
	
	/// <summary>
	/// Fetches all three quest lists, chooses the starting tab and publishes the tab together with
	/// the force and re_pos flags and the lists.
	/// </summary>
	public override IEnumerator action_open(Hashtable p)
	{
		// Waits for the base open to finish before the parameters are rebuilt.
		yield return StartCoroutine(base.action_open(p));

		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive (true);		
		}
        //获取数据
		QuestList quest_list = QuestModel.GetQuestList();
		TimeQuestList daily_list = QuestModel.GetTimeQuest(1).list;
		TimeQuestList alliance_list = QuestModel.GetTimeQuest(2).list;
        //确定当前页签
		int quest_time_status = 1;
		// Tab precedence is: an explicit status; then empire if any quest is claimable; then daily
		// if nothing is in progress but some are waiting; then alliance under the same test;
		// otherwise 1. Example: with no status, no claimable quests, one daily quest in progress,
		// and alliance with 0 in progress and 3 waiting, the result is 2.
		if (p.ContainsKey("status"))
		{
			quest_time_status = (int)p["status"];
		}
		else if (quest_list.claimableList.Count > 0)
		{
			quest_time_status = 0;
		}
		else if (daily_list.doingList.Count <= 0 && daily_list.waitingList.Count > 0)
		{
			quest_time_status = 1;
		}
		else if (alliance_list.doingList.Count <= 0 && alliance_list.waitingList.Count > 0)
		{
			quest_time_status = 2;
		}
		bool force = false;
		if (p.ContainsKey("force"))
		{
			force = (bool)p["force"];
		}

		//是否跳转到当前anchor
		bool re_pos = true;
		if (p.ContainsKey("re_pos"))
		{
			re_pos = (bool)p["re_pos"];
		}

		//clear param
		ClearParam();
		//need param outside
		AddParam("status", quest_time_status);
		AddParam ("force", force);
		AddParam ("re_pos", re_pos);
		// All three lists are published whichever tab is chosen.
		AddParam("empire_list", quest_list);
		AddParam("daily_list", daily_list);
		AddParam("alliance_list", alliance_list);
	}


	/// <summary>
	/// Sets the empire tab and publishes a fresh quest list. When force is true, it publishes the
	/// recommended quest's id instead.
	/// </summary>
	IEnumerator action_empire_btn(Hashtable p)
	{
		bool re_pos = true;
		_cur_view = _D_EMPIRE_QUEST_VIEW;
		// The forced branch does not call ClearParam and returns early, so existing parameters
		// stay and no quest_list or re_pos is added.
		if (p.ContainsKey("force") && (bool)p["force"])
        {//强制刷新
			QuestList quest_list = QuestModel.GetQuestList();
			int top_quest_id = quest_list.recommendedQuest.id;
			AddParam ("top_quest_id", top_quest_id);
			AddParam("force", (bool)p["force"]);
			yield break;
		}

		if (p.ContainsKey("re_pos"))
		{
			re_pos = (bool)p["re_pos"];
		}
		QuestList new_quest_list = QuestModel.GetQuestList();
		ClearParam();
		AddParam("quest_list", new_quest_list);
		AddParam("re_pos", re_pos);
	}

	/// <summary>
	/// Publishes the daily list and its remaining time, read from GetTimeQuest(1).
	/// </summary>
	IEnumerator action_daily_btn(Hashtable p)
	{
		_cur_view = _D_DAILY_QUEST_VIEW;
		TimeQuest daily_quest = QuestModel.GetTimeQuest(1);
		long refresh_time = 0;
		TimeQuestList time_quest_list = default(TimeQuestList);
		refresh_time = daily_quest.remainTime;
		time_quest_list = daily_quest.list;

		bool re_pos = true;
		if (p.ContainsKey("re_pos"))
		{
			re_pos = (bool)p["re_pos"];
		}
		ClearParam();
		AddParam("refresh_time", refresh_time);
		AddParam("time_quest_list", time_quest_list);
		AddParam("re_pos", re_pos);
		yield break;
	}
	
	IEnumerator action_alliance_btn(Hashtable p)
	{
		_cur_view = _d_alliance_quest_view;
		TimeQuest alliance_quest = default(TimeQuest);
		TimeQuestList time_quest_list = default(TimeQuestList);
		// If the player has not joined an alliance, refresh_time stays 0 and the list keeps its
		// default value, because the data is only read after HasJoin.
		long refresh_time = 0;
		//没加入工會時仍用join模板的資料,故取得json時需判斷是否有加入
		if (AllianceModel.HasJoin ()) 
		{
			alliance_quest = QuestModel.GetTimeQuest(2);
			refresh_time = alliance_quest.remainTime;
			time_quest_list = alliance_quest.list;
		}
		bool re_pos = true;
		if (p.ContainsKey("re_pos"))
		{//判斷是否需要跳轉到頁首
			re_pos = (bool)p["re_pos"];
		}
		ClearParam();
		AddParam("refresh_time", refresh_time);
		AddParam("time_quest_list", time_quest_list);
		AddParam("re_pos", re_pos);
		yield break;
	}
	#endregion

	#region close
	public override IEnumerator action_close(Hashtable p)
	{
		yield break;
	}

	IEnumerator action_quest_close_btn(Hashtable p)
	{
		yield break;
	}
	#endregion

	#region window actions
	/// <summary>
	/// The first parameter in the clicked button's name is the quest id. int.Parse throws if it is
	/// not numeric.
	/// </summary>
	IEnumerator action__d_normal_quest(Hashtable p)
	{
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.name);
		//点到的是主线任务的时候 是从主线任务描述协议中获取数据
		int id = int.Parse(param_list [0]);
		quest_detail = QuestModel.GetQuestDetailById (id);
		ClearParam ();
		AddParam ("quest_detail", quest_detail);
		yield break;
	}

	/// <summary>
	/// An explicit top_quest_id parameter takes priority over the id in the clicked button's name.
	/// </summary>
	IEnumerator action__d_quest_recommended_item(Hashtable p)
	{
		int id = -1;
		if (p.ContainsKey ("top_quest_id")) {
			id = (int)p ["top_quest_id"];
		} else {
			Transform button = (Transform)p ["button"];
			List<string> param_list = Util.GetParamList (button.name);
			id = int.Parse (param_list [0]);
		}
		quest_detail = QuestModel.GetQuestDetailById (id);
		ClearParam ();
		AddParam ("quest_detail", quest_detail);
		yield break;
	}

	IEnumerator action_quest_guide_btn(Hashtable p)
	{
		yield break;
	}

	IEnumerator action_back_btn(Hashtable p)
	{
		yield break;
	}
	
	/// <summary>
	/// Stores the index in quest_time so the detail panel's buttons can act on it later. It is
	/// looked up within the current tab's list.
	/// </summary>
	IEnumerator action__d_time_quest_ongoing_item(Hashtable p)
	{//地步item点击，返回参数
		quest_time = -1;
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.name);
		quest_time = int.Parse (param_list [0]);
		TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx (_cur_view, quest_time);
		ClearParam ();
		AddParam ("time_quest_detail", time_quest_detail);
		yield break;
	}
	
	/// <summary>
	/// Same as the ongoing item: it records quest_time and publishes that entry's detail for the
	/// current tab.
	/// </summary>
	IEnumerator action__d_time_quest_normal_item(Hashtable p)
	{//需求初接item点击，返回参数
		quest_time = -1;
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.name);
		quest_time = int.Parse (param_list [0]);
		TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx (_cur_view, quest_time);
		ClearParam ();
		AddParam ("time_quest_detail", time_quest_detail);
		yield break;
	}

	/// <summary>
	/// Claims the selected quest. In the empire view it uses _cur_top_quest_id; in the daily or
	/// alliance view it uses quest_time.
	/// </summary>
	IEnumerator action_quest_detail_claim_btn(Hashtable p)
	{
		MdNetParam api_param = default(MdNetParam);
		//only 需求&活动
		if (_cur_view == _D_EMPIRE_QUEST_VIEW)
        {
			api_param = QuestModel.TopQuestToClaim (_cur_top_quest_id);
		}
        else if ((_cur_view == _D_DAILY_QUEST_VIEW) || (_cur_view == _d_alliance_quest_view))
        {
			api_param = QuestModel.CollectTimeQuest(_cur_view, quest_time);
		}
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		// A non-zero error code stops here, so the window is not reopened after a failed request.
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}

		//领取成功
		if (_cur_view == _D_EMPIRE_QUEST_VIEW) {
			// Only an empire claim adds a tip, built from the claimed quest's id.
			TipModel.AddTips (TipModel.ParseKingdomQuestTip (_cur_top_quest_id));
		}
		Hashtable tmp_p = new Hashtable ();
		tmp_p.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), tmp_p);
	}

	/// <summary>
	/// Collects the reward of a time quest straight from the list.
	/// </summary>
	IEnumerator action_collect_btn(Hashtable p){
		Transform button = (Transform)p["button"];
		// The index comes from the parent's name, not the button's, because the button sits under
		// the item object.
		List<string> param_list = Util.GetParamList (button.parent.name);
		int param_time = int.Parse(param_list [0]);
		MdNetParam api_param = QuestModel.CollectTimeQuest(_cur_view, param_time);

		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}
		Hashtable tmp_p = new Hashtable ();
		tmp_p.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), tmp_p);
	}

	/// <summary>
	/// Starts the time quest whose index is in the parent's name.
	/// </summary>
	IEnumerator action_start_btn(Hashtable p)
	{
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.parent.name);
		int param_time = int.Parse (param_list [0]);
		MdNetParam api_param = QuestModel.StartTimeQuest (_cur_view, param_time);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}

		Hashtable tmp_p = new Hashtable ();
		tmp_p.Add ("status", _cur_view);
		// After a start, the reopen also asks the view to jump back to the anchor.
		tmp_p.Add ("re_pos", true);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), tmp_p);
	}

	/// <summary>
	/// Starts the quest last selected by an item click. It uses quest_time, not the button's name.
	/// </summary>
	IEnumerator action_quest_detail_start_btn(Hashtable p){
		Transform button = (Transform)p ["button"];
		MdNetParam api_param = QuestModel.StartTimeQuest (_cur_view, quest_time);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}

		Hashtable tmp_p = new Hashtable ();
		tmp_p.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), tmp_p);
	}
	/// <summary>
	/// Opens the alliance window first, then closes this one.
	/// </summary>
	IEnumerator action_join_alliance_btn(Hashtable p){
		MsgManager.Broadcast (MsgHelper.Action("Alliance","action_open"), null);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_close"), null);
		yield break;
	}

	/// <summary>
	/// Hands the refresh off to FastItemShop. Its action_callback points back to
	/// action_refresh_window, so the list reloads afterwards.
	/// </summary>
	IEnumerator action_daily_refresh_buton(Hashtable p){
		Hashtable pp = new Hashtable ();
		pp.Add ("id", 172);//该物品在道具表中的id
		pp.Add ("time_quest_type", 1);//1表示日常任务,2表示活动任务
		pp.Add ("type", 1);//1表示刷新
		pp.Add ("require_num", 1);//需要道具的数量
		pp.Add ("action_callback",MsgHelper.Action("Quest","action_refresh_window"));
		MsgManager.Broadcast (MsgHelper.Action("FastItemShop", "action_open"), pp);
		yield break;
	}

	IEnumerator action_alliance_refresh_buton(Hashtable p){
		Hashtable pp = new Hashtable ();
		pp.Add ("id", 173);//该物品在道具表中的id
		pp.Add ("time_quest_type", 2);//1表示日常任务,2表示活动任务
		pp.Add ("type", 1);//1表示刷新
		pp.Add ("require_num", 1);//需要道具的数量
		pp.Add ("action_callback",MsgHelper.Action("Quest","action_refresh_window"));
		MsgManager.Broadcast (MsgHelper.Action("FastItemShop", "action_open"), pp);
		yield break;
	}
	/// <summary>
	/// Refreshes the current time-quest list with an item the player already owns, so the gem
	/// amount sent is 0. On the empire tab it logs an error and does nothing.
	/// </summary>
	IEnumerator action_use_item_btn(Hashtable p){
		int item_id = 0;
		if (_cur_view == _D_DAILY_QUEST_VIEW) {
			item_id = 172;
		} else if (_cur_view == _d_alliance_quest_view) {
			item_id = 173;
		} else {
			Debug.LogError ("[invalid]");
			yield break;
		}
		MdNetParam api_param = QuestModel.RefreshTimeQuest (_cur_view,0,item_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}
		
		Hashtable pp = new Hashtable ();
		pp.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), pp);
	}
	
	/// <summary>
	/// Same as action_use_item_btn, but it sends the item's gem_count so the item is bought and
	/// used in one request.
	/// </summary>
	IEnumerator action_buy_and_use_item_btn(Hashtable p){
		int item_id = 0;
		if (_cur_view == _D_DAILY_QUEST_VIEW) {
			item_id = 172;
		} else if (_cur_view == _d_alliance_quest_view) {
			item_id = 173;
		} else {
			Debug.LogError ("[invalid]");
			yield break;
		}
		Item item = ItemModel.GetItemById (item_id);
		MdNetParam api_param = QuestModel.RefreshTimeQuest (_cur_view,item.gem_count,item_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}
		
		Hashtable tmp_p = new Hashtable ();
		tmp_p.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), tmp_p);
	}

	/// <summary>
	/// Builds the guide from quest_detail, the detail opened most recently by an item click.
	/// </summary>
	IEnumerator action_quest_detail_guide_btn(Hashtable p){
		BaseQuestGuide bqg = QuestGuideModel.GetBaseQuestGuide (quest_detail);
		Hashtable _p = new Hashtable ();
		_p.Add ("quest_guide_type", bqg.step);
		_p.Add ("id", bqg.quest_id);
		MsgManager.Broadcast (MsgHelper.Action("QuestGuide", "action_open"), _p);
		yield break;
	}

	/// <summary>
	/// Claims an empire quest straight from the list. The quest id comes from the parent's name,
	/// and a tip is added once the claim succeeds.
	/// </summary>
	IEnumerator action_top_quest_collect_btn(Hashtable p)
	{
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.parent.name);
		int param_id = int.Parse (param_list [0]);
		MdNetParam api_param = QuestModel.TopQuestToClaim (param_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}
		TipModel.AddTips (TipModel.ParseKingdomQuestTip (param_id));				
		Hashtable _p = new Hashtable ();
		_p.Add ("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), _p);
	}

	/// <summary>
	/// Records the clicked quest id in _cur_top_quest_id as well as showing its detail, so the
	/// detail panel's claim button knows which quest to claim.
	/// </summary>
	IEnumerator action__d_top_quest_to_claim_item(Hashtable p)
	{
		Transform button = (Transform)p ["button"];
		List<string> param_list = Util.GetParamList (button.name);
		_cur_top_quest_id = int.Parse(param_list [0]);
		quest_detail = QuestModel.GetQuestDetailById (_cur_top_quest_id);
		ClearParam ();
		AddParam ("quest_detail", quest_detail);
		yield break;
	}

	/// <summary>
	/// Sends a login_get request, then reopens the current tab if the request succeeds.
	/// </summary>
	IEnumerator action_login_get(Hashtable p){
		MdNetParam api_param = new MdNetParam (Const.s_x_request_url, "login_get", 0, false, false);
		yield return StartCoroutine(NetProtocol.SyncRequest(api_param));
		int err_code = NetProtocol.GetErrCode(api_param);
		if (err_code != 0) {
			yield break;
		}

		Hashtable _p = new Hashtable ();
		_p.Add("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), _p);
	}

	/// <summary>
	/// Target of the FastItemShop callback. It reopens the window on the current tab.
	/// </summary>
	IEnumerator action_refresh_window(Hashtable p){
		Hashtable _p = new Hashtable ();
		_p.Add("status", _cur_view);
		MsgManager.Broadcast (MsgHelper.Action("Quest","action_open"), _p);
		yield break;
	}

	/// <summary>
	/// Opens the help window with the daily tab's help id. The alliance button below passes 202
	/// instead.
	/// </summary>
	IEnumerator action_daily_help_btn(Hashtable p){
		Hashtable _p = new Hashtable ();
		_p.Add("help_id", 201);
		MsgManager.Broadcast (MsgHelper.Action ("HelpInfo", "action_open"), _p);
		yield break;
	}

	IEnumerator action_alliance_help_btn(Hashtable p){
		Hashtable _p = new Hashtable ();
		_p.Add("help_id", 202);
		MsgManager.Broadcast (MsgHelper.Action ("HelpInfo", "action_open"), _p);
		yield break;
	}
	#endregion
}
