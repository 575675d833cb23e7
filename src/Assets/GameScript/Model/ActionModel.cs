/*
 * Reads the four server action tables held by DataManager and turns each entry into an
 * ActionDetail. The tables follow RELATION_TABLES order: own, passive, alliance and alliance
 * passive. Each detail gets a typed param object chosen by its category. Every query re-reads and
 * re-parses its table on each call. The only state kept between calls is lastActions, which
 * CheckActionChanged compares against and then replaces, to tell the progress bars which lists to
 * refresh. Lookups that find nothing return a placeholder whose category is ActionDetail.NONE. The
 * Request methods only build MdNetParam requests for the caller to send.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 行为列表：自己的、针对自己的、盟友的和针对盟友的行为
/// </summary>
public class ActionModel
{
	// 按ACTION_RELATION排列的行为列表
	private static readonly string[] RELATION_TABLES = {
		"svr_action_list",			//SELF_ACTIVE
		"svr_p_action_list",		//SELF_PASSIVITY
		"svr_al_action_list",		//ALLIANCE_ACTIVE
		"svr_al_p_action_list",		//ALLIANCE_PASSIVITY
	};

	public ActionModel ()
	{
	}

	/// <summary>
	/// 解析一个行为
	/// </summary>
	public static ActionDetail ParseActionDetail (JSONObject item, int relation = (int)ACTION_RELATION.SELF_ACTIVE)
	{
		// An invalid entry gives the NoAction placeholder rather than null, so callers can always
		// read fields and test category against ActionDetail.NONE.
		if (!JSONObject.IsValid (item) || !JSONObject.IsValid (item ["basic"])) {
			return NoAction ();
		}
		JSONObject basic = item ["basic"];
		ActionDetail detail = new ActionDetail ();
		detail.relation = relation;
		// Each field comes from a fixed position of the server's basic array, named by
		// Action_basic; the array must be at least as long as the highest index read.
		detail.action_id = basic [(int)Action_basic.Action_id].longNumber;
		detail.userId = (int)basic [(int)Action_basic.User_id].number;
		detail.base_id = (int)basic [(int)Action_basic.Base_id].number;
		// The source arrives as one tile id and is turned into coordinates by DataUtil.IdToCoord.
		detail.source_coord = DataUtil.IdToCoord ((int)basic [(int)Action_basic.Source_coord].number);
		detail.target_id = (int)basic [(int)Action_basic.Target_id].number;
		detail.forlog_action_coord = (int)basic [(int)Action_basic.Forlog_action_coord].number;
		detail.startTime = basic [(int)Action_basic.Create_time].longNumber;
		detail.total = basic [(int)Action_basic.Interval_time].longNumber;
		detail.finishTime = basic [(int)Action_basic.Finish_time].longNumber;
		detail.category = (int)basic [(int)Action_basic.Category].number;
		detail.action_type = (int)basic [(int)Action_basic.Type].number;
		detail.isPause = (int)basic [(int)Action_basic.Is_pause].number;
		detail.per = (int)basic [(int)Action_basic.Per].number;
		detail.fbTaskId = (int)basic [(int)Action_basic.Fb_task_id].number;
		detail.acceleratingEndTime = basic [(int)Action_basic.Accelerating_end_time].longNumber;
		detail.techLvUp = (int)basic [(int)Action_basic.Tech_lv_up].number;
		// Both flags are computed against the game time at parse; because every query re-parses,
		// each call sees fresh values.
		detail.isAccelerating = detail.acceleratingEndTime > TimerManager.GameTime ();
		detail.haveBoost = detail.per > 0;
		// The status from time is a fallback: a positive basic[3] replaces it. Example: finishTime
		// already past and basic[3] = 0 gives ACTION_STATE_END; basic[3] = 5 gives 5 whatever the
		// time.
		detail.status = detail.finishTime > TimerManager.GameTime () ? ActionDetail.STATUS_RUNNING : ActionDetail.ACTION_STATE_END;
		detail.status = basic [3].number > 0 ? (int)basic [3].number : detail.status;	//服务器给的行军状态（如驻扎）
		// Must run after category and finishTime are set: ParseActionParam switches on category,
		// and the item case derives LeftTime from finishTime.
		detail.actionParam = ParseActionParam (detail, item ["param"]);
		//行军的名字: 出发的玩家, 其联盟, 目标城
		JSONObject names = item ["name_info"];
		// name_info is optional; without it the three name fields keep their defaults.
		if (JSONObject.IsValid (names)) {
			detail.sourceName = names [0].str;
			detail.action_user_a_name = names [1].str;
			detail.t_city_name = names [2].str;
		}
		return detail;
	}

	private static object ParseActionParam (ActionDetail detail, JSONObject param)
	{
		// A missing param gives a null actionParam, which callers that cast it receive as null.
		if (!JSONObject.IsValid (param)) {
			return null;
		}
		// The array layout depends on the category. Training and hospital share [troop id, count],
		// and hero revive is [hero id, exp]. Any other category gives null.
		switch (detail.category) {
		case (int)ACTION_MAIN.BUILD:
			ActionParamBuild build = new ActionParamBuild ();
			build.baseId = (int)param [0].number;
			build.buildingType = (int)param [1].number;
			build.level = (int)param [2].number;
			return build;
		case (int)ACTION_MAIN.SCIENCE:
			ActionParamResearch research = new ActionParamResearch ();
			research.researchId = (int)param [0].number;
			return research;
		case (int)ACTION_MAIN.TRAIN:
		case ActionAction.ACT_TYPE_HOSPITAL:
			ActionParamTroop troop = new ActionParamTroop ();
			troop.troopId = (int)param [0].number;
			troop.num = (int)param [1].number;
			return troop;
		case (int)ACTION_MAIN.ITEM:
			ActionParamItem itemParam = new ActionParamItem ();
			itemParam.ItemId = (int)param [0].number;
			itemParam.BuffId = (int)param [1].number;
			itemParam.num = (int)param [2].number;
			// Example: finishTime 1000 and game time 940 give LeftTime 60; an expired buff gives a
			// negative value.
			itemParam.LeftTime = detail.finishTime - TimerManager.GameTime ();
			return itemParam;
		case (int)ACTION_MAIN.MARCH:
			//英雄ID, 英雄经验, 战力, 各兵种数量, 各科技等级
			ActionParamMarch march = new ActionParamMarch ();
			march.fromPlayerId = (int)param [0].number;
			march.fromHeroPos = (int)param [1].number;
			march.marchForce = (int)param [2].number;
			// param[3] holds the troop list, and army_size is the total count of its entries.
			march.troopList = DataUtil.ParseTroopList (param [3]);
			march.army_size = DataUtil.GetTotalTroopNum (march.troopList);
			march.research_list = DataUtil.ParseResearchBasicList (param [4]);
			// param[5] may be absent in older entries of the list; 0 is used then.
			march.m_toTileType = JSONObject.IsValid (param [5]) ? (int)param [5].number : 0;	//目标地块的类型
			return march;
		case ActionAction.ACT_TYPE_HERO:
			ActionParamHeroRevive hero = new ActionParamHeroRevive ();
			hero.heroId = (int)param [0].number;
			hero.exp = (int)param [1].number;
			return hero;
		}
		return null;
	}

	/// <summary>
	/// relation indexes RELATION_TABLES directly, so it must lie between 0 and 3. A missing or
	/// invalid table yields an empty list, not null.
	/// </summary>
	private static List<ActionDetail> GetRelationList (int relation)
	{
		List<ActionDetail> list = new List<ActionDetail> ();
		DataTable table = DataManager.GetTable (RELATION_TABLES [relation]);
		if (table == null || !JSONObject.IsValid (table.json)) {
			return list;
		}
		for (int i = 0; i < table.json.list.Count; i++) {
			// The relation is stored on each detail so callers can tell which table it came from.
			list.Add (ParseActionDetail (table.json [i], relation));
		}
		return list;
	}

	/// <summary>
	/// 某类别的行为，baseId为Const.ALL_BASE时为所有城，小于0时为当前城
	/// </summary>
	public static List<ActionDetail> GetActionDetailList (int category, int relation = (int)ACTION_RELATION.SELF_ACTIVE, int baseId = -1)
	{
		// ALL_BASE is tested before the negative check, so it is never replaced by the current
		// base even if its value is negative.
		bool allBase = baseId == Const.ALL_BASE;
		if (!allBase && baseId < 0) {
			baseId = CityModel.CurrentBase ();
		}
		List<ActionDetail> list = new List<ActionDetail> ();
		foreach (ActionDetail detail in GetRelationList (relation)) {
			if (detail.category == category && (allBase || detail.base_id == baseId)) {
				list.Add (detail);
			}
		}
		return list;
	}

	/// <summary>
	/// Overload for the enum; it forwards the category as its int value.
	/// </summary>
	public static List<ActionDetail> GetActionDetailList (ACTION_MAIN category, int relation = (int)ACTION_RELATION.SELF_ACTIVE, int baseId = -1)
	{
		return GetActionDetailList ((int)category, relation, baseId);
	}

	/// <summary>
	/// 所有城中主界面进度条某列表（ActionCategory）的行为
	/// </summary>
	public static List<ActionDetail> GetFullActionDetailListByCategory (int category)
	{
		return GetCategoryList (category, Const.ALL_BASE);
	}

	/// <summary>
	/// 某种关系的全部行为
	/// </summary>
	public static List<ActionDetail> GetActionDetailListByRelation (int relation)
	{
		return GetRelationList (relation);
	}

	/// <summary>
	/// 城中的行军
	/// </summary>
	public static List<ActionDetail> GetMarchList (int baseId)
	{
		return GetActionDetailList (ACTION_MAIN.MARCH, (int)ACTION_RELATION.SELF_ACTIVE, baseId);
	}

	/// <summary>
	/// 按ID在所有列表中查找行为，找不到时类别为ActionDetail.NONE
	/// </summary>
	public static ActionDetail GetActionDetail (long actionId)
	{
		// Relations are searched in BEGIN..END order, and the first match wins if one id appears
		// in more than one table.
		foreach (ActionDetail detail in GetAllActionDetail ()) {
			if (detail.action_id == actionId) {
				return detail;
			}
		}
		return NoAction ();
	}

	/// <summary>
	/// 带来某个buff的道具行为，找不到时类别为ActionDetail.NONE
	/// </summary>
	public static ActionDetail GetItemActionByBuffId (int buffId)
	{
		// Returns the first item action with that buff whether or not it has expired.
		foreach (ActionDetail detail in GetActionDetailList (ACTION_MAIN.ITEM, (int)ACTION_RELATION.SELF_ACTIVE, Const.ALL_BASE)) {
			if (((ActionParamItem)detail.actionParam).BuffId == buffId) {
				return detail;
			}
		}
		return NoAction ();
	}

	/// <summary>
	/// Placeholder for "no action": an invalid id, category NONE and the idle status.
	/// </summary>
	private static ActionDetail NoAction ()
	{
		ActionDetail none = new ActionDetail ();
		none.action_id = ActionDetail.ECK_INVALID;
		none.category = ActionDetail.NONE;
		none.status = ActionDetail.STATUS_IDEL;
		return none;
	}

	/// <summary>
	/// 城中是否有某类别的行为
	/// </summary>
	public static bool HasAction (int category, int baseId)
	{
		// Counts only the player's own actions, not passive or alliance ones.
		return GetActionDetailList (category, (int)ACTION_RELATION.SELF_ACTIVE, baseId).Count > 0;
	}

	/// <summary>
	/// 所有列表中的全部行为
	/// </summary>
	public static List<ActionDetail> GetAllActionDetail ()
	{
		List<ActionDetail> list = new List<ActionDetail> ();
		// Concatenates every relation's list in enum order, so the result size is the sum of all
		// tables.
		for (int relation = (int)ACTION_RELATION.BEGIN; relation < (int)ACTION_RELATION.END; relation++) {
			list.AddRange (GetRelationList (relation));
		}
		return list;
	}

	// 上次检查时的行为，按行为ID
	private static Dictionary<long, ActionDetail> lastActions = new Dictionary<long, ActionDetail> ();

	/// <summary>
	/// 与上次的行为比较，有行为开始、结束或结束时间改变时刷新对应的进度条
	/// </summary>
	public static void CheckActionChanged (List<ActionDetail> actionList)
	{
		// changed collects the categories of actions that are new, whose finishTime moved, or that
		// disappeared. Duplicates are harmless because only Contains is used later.
		Dictionary<long, ActionDetail> current = new Dictionary<long, ActionDetail> ();
		List<int> changed = new List<int> ();
		foreach (ActionDetail detail in actionList) {
			// If actionList repeats an id, the later entry overwrites the earlier one in current.
			current [detail.action_id] = detail;
			ActionDetail last;
			if (!lastActions.TryGetValue (detail.action_id, out last) || last.finishTime != detail.finishTime) {
				changed.Add (detail.category);
			}
		}
		// Ids present last time but missing now have ended or been cancelled; their category also
		// counts as changed.
		foreach (KeyValuePair<long, ActionDetail> pair in lastActions) {
			if (!current.ContainsKey (pair.Key)) {
				changed.Add (pair.Value.category);
			}
		}
		// The next call compares against this list. On the very first call lastActions is empty,
		// so every action counts as new. Example: last {7: BUILD, finish 100}, now {7: finish 120,
		// 9: MARCH} gives changes for BUILD and MARCH.
		lastActions = current;

		// Grouping matches GetCategoryList: build with science, training with hospital and hero
		// revive, march alone. Item action changes broadcast nothing.
		if (changed.Contains ((int)ACTION_MAIN.BUILD) || changed.Contains ((int)ACTION_MAIN.SCIENCE)) {
			MsgManager.Broadcast (MsgHelper.Action ("system", "action_refresh_build_progress"), new System.Collections.Hashtable ());
		}
		if (changed.Contains ((int)ACTION_MAIN.TRAIN) || changed.Contains (ActionAction.ACT_TYPE_HOSPITAL) || changed.Contains (ActionAction.ACT_TYPE_HERO)) {
			MsgManager.Broadcast (MsgHelper.Action ("system", "action_refresh_train_progress"), new System.Collections.Hashtable ());
		}
		if (changed.Contains ((int)ACTION_MAIN.MARCH)) {
			MsgManager.Broadcast (MsgHelper.Action ("system", "action_refresh_march_progress"), new System.Collections.Hashtable ());
		}
	}

	/// <summary>
	/// 当前城中主界面进度条某列表（ActionCategory）的行为
	/// </summary>
	public static List<ActionDetail> GetPeekActionDetailListByCategory (int category)
	{
		return GetCategoryList (category, CityModel.CurrentBase ());
	}

	// ActionCategory的列表包含的行为类别：建造含研究，训练含治疗和英雄复活
	private static List<ActionDetail> GetCategoryList (int category, int baseId)
	{
		// An unknown ActionCategory leaves mains empty and returns an empty list.
		List<int> mains = new List<int> ();
		switch (category) {
		case (int)ActionCategory.BUILD:
			mains.Add ((int)ACTION_MAIN.BUILD);
			mains.Add ((int)ACTION_MAIN.SCIENCE);
			break;
		case (int)ActionCategory.TRAIN:
			mains.Add ((int)ACTION_MAIN.TRAIN);
			mains.Add (ActionAction.ACT_TYPE_HOSPITAL);
			mains.Add (ActionAction.ACT_TYPE_HERO);
			break;
		case (int)ActionCategory.MARCH:
			mains.Add ((int)ACTION_MAIN.MARCH);
			break;
		}
		List<ActionDetail> list = new List<ActionDetail> ();
		// Results are grouped by category in mains order, e.g. all builds before all research, not
		// sorted by time.
		foreach (int main in mains) {
			list.AddRange (GetActionDetailList (main, (int)ACTION_RELATION.SELF_ACTIVE, baseId));
		}
		return list;
	}

	/// <summary>
	/// 免费加速一个行为
	/// </summary>
	public static MdNetParam RequestFreeSpeedUp (long actionId)
	{
		// The action id goes as key0. Sending is up to the caller, e.g. through
		// NetProtocol.SyncRequest.
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "free_speed_up", 0);
		param.AddParam ("key0", actionId);
		return param;
	}

	/// <summary>
	/// 召回一个行军
	/// </summary>
	public static MdNetParam RequestReCall (long actionId)
	{
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "march_recall", 0);
		param.AddParam ("key0", actionId);
		return param;
	}

	/// <summary>
	/// 取消一个行为（建造、研究、训练、治疗、复活）
	/// </summary>
	public static MdNetParam RequestCancel (long actionId)
	{
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "action_cancel", 0);
		param.AddParam ("key0", actionId);
		return param;
	}

	/// <summary>
	/// 花钻石立即完成一个行为
	/// </summary>
	public static MdNetParam RequestGemSpeedUp (long actionId, int gems)
	{
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "gem_speed_up", 0);
		param.AddParam ("key0", actionId);
		// key1 carries the gem cost the client computed, e.g. from DataUtil.TimeToGem.
		param.AddParam ("key1", gems);
		return param;
	}
}
