/*
 * Drives a multi-step march dialog. It is opened with a march type and a target coordinate, then
 * records the player's picks (source base, hero, troops, relocation base) in fields as list-item
 * actions arrive. It answers each select action by adding lists and computed values with AddParam,
 * and finally sends a march, kick, transport or build request. Every handler calls ClearParam
 * first, so a response carries only the values that handler adds. After a successful request it
 * plays a sound, broadcasts action_close to its own plugin and asks "system" to refresh march
 * progress; action_open must run before any other handler, since it sets type and coordinate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;


public class MarchSelectCtl : WindowBaseCtl {
	private int m_march_type;	//行军类型
	private Coord m_target_coord;	//行军目标坐标
	/// <summary>
	/// Set to CityModel.CurrentBase() on open, or -1 for type 6, and overwritten when a base list
	/// item is clicked; used as the source in every request and calculation.
	/// </summary>
	private int m_src_base_id;		//选择的城堡根据坐标得到
	/// <summary>
	/// Base whose troop list was last sent; action_open resets it to 0 so the next troop selection
	/// can detect a changed source.
	/// </summary>
	private int m_cur_base_id;		//当前选择的城堡，默认主城
	private int m_hero_id;		//选择的武将id
	/// <summary>
	/// -1 means no base chosen; the move-base list item toggles it.
	/// </summary>
	private int m_move_base_id;	//迁城时目标城堡id
	/// <summary>
	/// Set by action_select_troop when the source base differs from the last one shown, and
	/// consumed once by action_select_resource.
	/// </summary>
	private bool m_change_cur_plugin;

	/// <summary>
	/// Replaced whenever a handler receives a "troop_hash" key, then passed to the time and load
	/// calculations and to every request.
	/// </summary>
	private Hashtable m_troop_hash = new Hashtable();
	
	public MarchSelectCtl() : base() {}
	
	//-------------------event response-------------------
	
	public override IEnumerator action_open(Hashtable param) {
		// The base open runs to completion before any field is reset.
		yield return StartCoroutine(base.action_open(param));
		
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		
		
		// Without type or coord the method stops after logging, so the fields keep the values of
		// the previous opening.
		ClearParam();
		if ((!param.ContainsKey("type")) || (!param.ContainsKey("coord"))) {
			Debuger.Log(" lack type or coord !!!");
			yield break;
		}
		
		m_march_type = (int)param["type"];
		m_target_coord = (Coord)param["coord"];
		
		AddParam("type", m_march_type);
		
		// Resetting to 0 makes the first troop selection report clear_hash, unless the source base
		// id is itself 0.
		m_cur_base_id = 0;
		m_src_base_id = CityModel.CurrentBase();
		// For type 6 no source base is preselected; action_select_base also asks GetBaseList for
		// filter 1 in this case instead of -1.
		if (m_march_type == 6) {
			m_src_base_id = -1;
		}
		
		m_move_base_id = -1;
		m_hero_id = 0;
	}
	
	
	public override IEnumerator action_close(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//关闭按钮
	private IEnumerator action_close_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//主界面-下一步按钮
	private IEnumerator action_base_next_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//武将选择-下一步按钮
	private IEnumerator action_hero_next_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//武将选择-返回按钮
	private IEnumerator action_hero_back_btn(Hashtable param) {
		ClearParam();
		
		yield break;
	}
	
	//部队选择-下一步按钮
	private IEnumerator action_troop_next_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//部队选择-返回按钮
	private IEnumerator action_troop_back_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//资源选择-下一步按钮
	private IEnumerator action_resource_next_btn(Hashtable param) {
		ClearParam();
		// The availability code is passed through as march_available without being interpreted
		// here.
		int check_code = MarchModel.CheckMarchIsAvailable(m_march_type, m_target_coord);
		AddParam("march_available", check_code);
		
		yield break;
	}

	//资源选择-返回按钮
	private IEnumerator action_resource_back_btn(Hashtable param) {
		ClearParam();
		
		yield break;
	}
	
	private IEnumerator action_transport(Hashtable param) {
		ClearParam();
		// A missing "resource_hash" key yields null, which is passed to GetTransportParam as is.
		Hashtable resource_hash = (Hashtable)param["resource_hash"];
		
		MdNetParam req_param = MarchModel.GetTransportParam(m_src_base_id, m_target_coord, m_troop_hash, resource_hash, m_hero_id);
		
		// Waits for the server reply before reading the error code.
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		// On a nonzero error the dialog is not closed and no refresh is broadcast.
		if (err_code != 0) {
			yield break;
		}
		
		MusicManager.Play(Enum_Music.g_scout.ToString(), false);
		// 发送成功消息
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		// 通知更新页面
		MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_march_progress"), new Hashtable());
	}
	
	//迁城-下一步按钮
	private IEnumerator action_move_base_next_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//迁城-返回按钮
	private IEnumerator action_move_base_back_btn(Hashtable param) {
		ClearParam();
		yield break;
	}
	
	//道具选择-下一步按钮
	private IEnumerator action_item_next_btn(Hashtable param) {
		ClearParam();
		// Same availability check as the resource and build steps, so each final step reports
		// march_available before sending.
		int check_code = MarchModel.CheckMarchIsAvailable(m_march_type, m_target_coord);
		AddParam("march_available", check_code);
		
		yield break;
	}
	
	//道具选择-返回按钮
	private IEnumerator action_item_back_btn(Hashtable param) {
		ClearParam();

		yield break;
	}
	
	//建造-返回按钮
	private IEnumerator action_build_base_back_btn(Hashtable param) {
		ClearParam();

		yield break;
	}
	
	//建造-建造按钮
	private IEnumerator action_build_btn(Hashtable param) {
		ClearParam();
		// Same availability check as the resource and item steps.
		int check_code = MarchModel.CheckMarchIsAvailable(m_march_type, m_target_coord);
		AddParam("march_available", check_code);
		
		yield break;
	}
	//伐木/踢人/采矿/攻打/迁城/重置/建造
	private IEnumerator action_build(Hashtable param) {
		ClearParam();
		
		// Unlike action_march this never uses the kick parameters, even when the type is 3.
		MdNetParam req_param = MarchModel.GetMarchParam(m_src_base_id, m_march_type, m_target_coord, m_troop_hash, m_hero_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		if (err_code != 0) {
			yield break;
		}
		MusicManager.Play(Enum_Music.g_scout.ToString(), false);
		// 发送成功消息
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		// 通知更新页面
		MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_march_progress"), new Hashtable());
	}
	
	private IEnumerator action_march(Hashtable param) {
		ClearParam();
		MdNetParam req_param;
		// Type 3 also sends m_move_base_id, which is still -1 if no relocation base was picked.
		if (m_march_type == 3) {
			//踢人，增加一个backup = m_move_base_id参数
			req_param = MarchModel.GetKickParam(m_src_base_id, m_march_type, m_target_coord, m_troop_hash, m_move_base_id, m_hero_id);
		} else {
			req_param = MarchModel.GetMarchParam(m_src_base_id, m_march_type, m_target_coord, m_troop_hash, m_hero_id);
		}
		
		
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		if (err_code != 0) {
			yield break;
		}
		
		MusicManager.Play(Enum_Music.g_scout.ToString(), false);
		// 发送成功消息
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		// 通知更新页面
		MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_march_progress"), new Hashtable());
	}
	
	//选择主城堡
	private IEnumerator action_select_base(Hashtable param) {
		ClearParam();
		
		// Filter -1 is the default; type 6 replaces the list with a filter of 1.
		List<MarchBaseBrief> list = MarchModel.GetBaseList(m_target_coord, -1);
		if (m_march_type == 6) {
			list = MarchModel.GetBaseList(m_target_coord, 1);
		}
		AddParam("list", list);
			
		// re_pos is forwarded only when the caller supplied it.
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		AddParam("selected_base", m_src_base_id);
		yield break;
	}
	
	//选择武将
	private IEnumerator action_select_hero(Hashtable param) {
		ClearParam();
		
		// Only heroes not already assigned are offered; selected_hero is 0 when none is picked
		// yet.
		List<HeroDetail> list = HeroModel.GetUnAssignHeroList();
		AddParam("list", list);
		
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		AddParam("selected_hero", m_hero_id);
		yield break;
	}
	
	//选择部队
	private IEnumerator action_select_troop(Hashtable param) {
		ClearParam();
		
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		
		// Example: opened from base 5, m_cur_base_id is 0, so clear_hash is true; showing base 5
		// again gives false; switching to base 7 gives true.
		if (m_cur_base_id != m_src_base_id) {
			m_change_cur_plugin = true;
		} else {
			m_change_cur_plugin = false;
		}
		
		AddParam("clear_hash", m_change_cur_plugin);
		
		List<TroopBrief> list = MarchModel.GetToopsByMarchType(m_march_type, m_src_base_id);
		
		long max_num = MarchModel.GetMaxTroopNum();
		
		AddParam("troop_max_num", max_num);
		AddParam("list", list);
		
		// Records the base just shown so the next call compares against it.
		m_cur_base_id = m_src_base_id;
		yield break;
	}
	
	//选择资源
	private IEnumerator action_select_resource(Hashtable param) {
		ClearParam();
		// The troop hash is replaced only when the view sends one; otherwise the previous
		// selection is used.
		if (param.ContainsKey("troop_hash")) {
			m_troop_hash = (Hashtable)param["troop_hash"];
		}
		// The flag is reported once and then cleared, so a later resource refresh keeps the
		// entered amounts.
		if (m_change_cur_plugin) {
			AddParam("clear_hash", true);
			m_change_cur_plugin = false;
		}
		
		
		int march_time = MarchModel.CalMarchTime(m_troop_hash, m_target_coord, m_src_base_id, m_march_type);
		List<Resource> resource_list = MarchModel.GetTransportResource();
		
		// Load capacity depends on the troops chosen, so it is recomputed each time the troop hash
		// may have changed.
		int max_load_num = MarchModel.GetMaxLoadNum(m_troop_hash);
		AddParam("load_max_num", max_load_num);
		
		AddParam("march_time", march_time);
		AddParam("list", resource_list);
		yield break;
	}
	
	//选择道具
	private IEnumerator action_select_item(Hashtable param) {
		ClearParam();
		if (param.ContainsKey("troop_hash")) {
			m_troop_hash = (Hashtable)param["troop_hash"];
		}
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		
		// Travel time is recalculated here because the troop hash may have just been replaced.
		int march_time = MarchModel.CalMarchTime(m_troop_hash, m_target_coord, m_src_base_id, m_march_type);
		List<Item> item_list = MarchModel.GetMarchBuffItemList();
		AddParam("march_time", march_time);
		AddParam("item_list", item_list);
		yield break;
	}
	//迁城-选择-主城堡
	private IEnumerator action_select_move_base(Hashtable param) {
		ClearParam();

		if (param.ContainsKey("troop_hash")) {
			m_troop_hash = (Hashtable)param["troop_hash"];
		}
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		
		int needed_level;
		// needed_level is filled by the check and is only sent when the player falls short.
		bool is_ok = MarchModel.IsPlayerLevelMeetTileRequire(m_target_coord, out needed_level);
		if (is_ok) {
			// The base list is sent only when the level requirement is met; otherwise the player
			// and needed levels are sent instead.
			List<MarchBaseBrief> list = MarchModel.GetBaseList(m_target_coord, 0);
			AddParam("list", list);
		} else {
			int player_level = UserData.GetUserLevel();
			AddParam("player_level", player_level);
			AddParam("needed_level", needed_level);
		}
		AddParam("can_move", is_ok);
		AddParam("selected_move_base", m_move_base_id);
		yield break;
	}
	
	//选择建造城堡
	private IEnumerator action_select_build_base_item(Hashtable param) {
		ClearParam();

		if (param.ContainsKey("troop_hash")) {
			m_troop_hash = (Hashtable)param["troop_hash"];
		}
		if (param.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)param["re_pos"]);
		}
		int march_time = MarchModel.CalMarchTime(m_troop_hash, m_target_coord, m_src_base_id, m_march_type);
		
		
		// The required materials for building come from MarchModel, and their current prices are
		// looked up one by one.
		CheckRequirement requirement = MarchModel.GetBuildBaseItem();
		
		List<int> price_list = new List<int>();
		// price_list is parallel to requirement.Requirements: entry i is the price of requirement
		// i.
		for (int i = 0; i < requirement.Requirements.Count; ++i) {
			int price = ItemModel.GetItemNowPrice(requirement.Requirements[i].id);
			price_list.Add(price);
		}
		
		AddParam("march_time", march_time);
		AddParam("requirement", requirement);
		AddParam("price_list", price_list);
		yield break;
	}
	//经验道具使用
	private IEnumerator action_add_exp_button(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		// The id is read from the name of the button's parent, taking the first value
		// Util.GetParamList returns.
		item = item.parent;
		
		List<string> vstrs = Util.GetParamList(item.name);
		int id;
		// On a parse failure only an error is logged; id stays 0 and the method continues with it.
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		
		int select_hero_id = id;
		
		Hashtable select_param = new Hashtable();
		select_param.Add("hero_id", select_hero_id);
		// The ExpUse popup is given this window's hero-select action, so closing it rebuilds the
		// hero list.
		select_param.Add("close_callback", MsgHelper.Action(m_cur_plugin, "action_select_hero"));
		
		// 召唤弹出框
		MsgManager.Broadcast(MsgHelper.Action("ExpUse", "action_open"), select_param);
		yield break;
	}
	//部队选择-基地目录选项
	private IEnumerator action__d_select_base_list_item(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		// Here the id comes from the button's own name, not from its parent's.
		List<string> vstrs = Util.GetParamList(item.name);
		
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		m_src_base_id = id;
		
		AddParam("id", m_src_base_id);
		AddParam("button", item);
		yield break;
	}
	//选择迁城目标-城堡
	private IEnumerator action__d_select_move_base_list_item(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		List<string> vstrs = Util.GetParamList(item.name);
		
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		// Clicking the already chosen base deselects it by setting -1; any other id becomes the
		// selection.
		if (m_move_base_id == id) {
			m_move_base_id = -1;
		} else {
			m_move_base_id = id;
		}
		
		AddParam("id", m_move_base_id);
		AddParam("button", item);
		yield break;
	}
	//武将选择-武将目录选项
	private IEnumerator action__d_select_hero_list_item(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		List<string> vstrs = Util.GetParamList(item.name);
		
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		// Overwritten on every click, with no toggle, unlike the relocation base.
		m_hero_id = id;
		
		AddParam("id", m_hero_id);
		AddParam("button", item);
		yield break;
	}
	//道具选择-道具使用按钮
	private IEnumerator action_use_btn(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		item = item.parent;
		
		List<string> vstrs = Util.GetParamList(item.name);
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		// The item is used with -1 as the second argument, and the item list is rebuilt only on
		// success.
		MdNetParam req_param = ItemModel.ItemUse(id, -1);
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		if (err_code != 0) {
			yield break;
		}
		// 通知更新页面
		Hashtable item_param = new Hashtable();
		item_param.Add("re_pos", false);
		// Re-runs action_select_item with re_pos false so the item list reflects the change.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_select_item"), item_param);
	}
	//自动购买并使用按钮
	private IEnumerator action_buy_use_btn(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		item = item.parent;
		
		List<string> vstrs = Util.GetParamList(item.name);
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		
		// The current price is fetched right before the combined buy-and-use request.
		int price = ItemModel.GetItemNowPrice(id);
		MdNetParam req_param = ItemModel.ItemBuyUse(id, price, -1);
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		if (err_code != 0) {
			yield break;
		}
		// 通知更新页面
		Hashtable item_param = new Hashtable();
		item_param.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_select_item"), item_param);
	}
	//购买按钮
	private IEnumerator action_buy_btn(Hashtable param) {
		ClearParam();
		
		Transform item = (Transform)param["button"];
		item = item.parent;
		
		List<string> vstrs = Util.GetParamList(item.name);
		int id;
		if (!int.TryParse(vstrs[0], out id)) {
			Debuger.LogError("Parse error");
		}
		// A plain buy; on success the build-base material view is refreshed rather than the item
		// list.
		MdNetParam req_param = ItemModel.ItemBuy(id);
		yield return StartCoroutine(NetProtocol.SyncRequest(req_param, true));
		
		int err_code = NetProtocol.GetErrCode(req_param, true);
		
		if (err_code != 0) {
			yield break;
		}
		// 通知更新页面
		Hashtable item_param = new Hashtable();
		item_param.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_select_build_base_item"), item_param);
	}
	//材料应需 按钮
	private IEnumerator action_item_max_btn(Hashtable param) {
		ClearParam();
		
		// Returns the parent of the pressed button under "button", without reading an id.
		Transform item = (Transform)param["button"];
		item = item.parent;
		
		AddParam("button", item);
		yield break;
	}
}
