/*
 * Drives the altar building's detail panel through coroutine message handlers. Most handlers clear
 * the outgoing parameters, then either fill them with model data for the view or send a network
 * request and broadcast a follow-up action on success. Picking a dead troop or dead hero list item
 * stores its detail in a field. The revive, abandon and death-position handlers then read that
 * field, so a pick must come before them. Jumping to a map position closes the panel and polls
 * until the scene changes before it opens a map tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AltarCtl : BuildingDetailBaseCtl
{
	/// <summary>
	/// Set by action__d_altar_dead_troop_list_item and read later by action_revive_dying_btn,
	/// action_abandon_dying and action_death_pos, so it stays null until a troop item has been
	/// picked.
	/// </summary>
	private TroopDiedDetail m_troop_died_detail;
	private DeadHeroDetail m_dead_hero_detail;
	/// <summary>
	/// Broadcast key given by the opener together with a status. While it is non-empty, a
	/// successful hero revive closes the panel instead of refreshing the restoring tab.
	/// </summary>
	private string m_close_callback;
	/// <summary>
	/// Holds the map target between SwitchToWorldMap and the repeating DelayOpenMapTip callback,
	/// which has no parameters.
	/// </summary>
	private Coord m_cur_map_pos = new Coord();
	private BuildingDetail m_cur_detail { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }

	public AltarCtl() : base()
	{
	}

	public override IEnumerator action_open(Hashtable p)
	{
		yield return StartCoroutine(base.action_open(p));
		
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		ClearParam();
		int status = 0;
		// hero_id and close_callback are read only when status is present, and the casts expect
		// the opener to supply both. Without a status key the view gets status 0 and no hero_id.
		if (p.ContainsKey("status")) {
			status = (int)p["status"];
			int hero_id = (int)p["hero_id"];
			m_close_callback = (string)p["close_callback"];
			AddParam("hero_id", hero_id);
		}
		AddParam("status", status);

		// With no position given, the panel shows the altar with the highest level.
		if (!p.ContainsKey("building_pos")) {
			m_building_pos = BuildingModel.GetMaxLevelLocation((int)BUILDING_ID.ALTAR);
		} else {
			m_building_pos = (int)p["building_pos"];
		}

		InitBuildingTitle();

		yield break;
	}

	public override IEnumerator action_close(Hashtable p)
	{
		ClearParam();
		if (!string.IsNullOrEmpty(m_close_callback)) {
			Hashtable a = new Hashtable();
			a.Add("re_pos", false);
			MsgManager.Broadcast(m_close_callback, a);
		}
		// Cleared after broadcasting so the callback fires once per opening that carried a status.
		m_close_callback = string.Empty;

		yield break;
	}

	IEnumerator action_close_btn(Hashtable p)
	{
		ClearParam();
		yield break;
	}

	IEnumerator action_tab_detail_btn(Hashtable p)
	{
		ClearParam();
		m_cur_detail = BuildingModel.GetBuildingDetailByPos(m_building_pos);
		AddParam("building_detail", m_cur_detail);
		yield break;
	}

	IEnumerator action_tab_dead_hero_btn(Hashtable p)
	{
		ClearParam();

		List<DeadHeroDetail> list = HeroModel.GetDeadHeroList();

		// re_pos is passed on only when the sender includes it. action_close sends it as false.
		if (p.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)p["re_pos"]);
		}
		
		AddParam("list", list);
		yield break;
	}

	IEnumerator action_tab_restoring_btn(Hashtable p)
	{
		ClearParam();
		
		List<RevivingHeroDetail> list = HeroModel.GetRevivingHeroList();

		if (p.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)p["re_pos"]);
		}
		
		AddParam("list", list);
		yield break;
	}

	IEnumerator action_tab_dead_troop_btn(Hashtable p)
	{
		ClearParam();

		List<TroopDiedBrief> list = AltarModel.GetDiedBriefList();

		if (p.ContainsKey("re_pos")) {
			AddParam("re_pos", (bool)p["re_pos"]);
		}

		AddParam("list", list);
		yield break;
	}

	IEnumerator action_troop_back_btn(Hashtable p)
	{
		ClearParam();
		yield break;
	}

	IEnumerator action_hero_back_btn(Hashtable p)
	{
		ClearParam();
		yield break;
	}

	IEnumerator action_revive_dying_btn(Hashtable p)
	{
		ClearParam();
		// A highest level of 0 means no altar is built. The error dialog is shown and no request
		// is sent.
		if (BuildingModel.GetMaxLevelInAll((int)BUILDING_ID.ALTAR) == 0) {
			Hashtable data = new Hashtable();
			data.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.HAVE_NO_SUCH_BUILDING));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
			yield break;
		}

		MdNetParam np = AltarModel.TroopRevive(m_troop_died_detail.diedId);
		yield return StartCoroutine(NetProtocol.SyncRequest(np, true));
		// Any non-zero error code ends here, leaving the view as it is. On success the troop list
		// view is restored.
		int err = NetProtocol.GetErrCode(np);
		if (err != 0) {
			yield break;
		}

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_troop_back_btn"), null);
		yield break;
	}

	IEnumerator action_abandon_dying_btn(Hashtable p)
	{
		ClearParam();
		Hashtable data = new Hashtable();
		data.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.SURE_ABANDON_REVING));
		data.Add("status", 1);
		// Status 1 makes the error dialog ask for confirmation. Its confirm action runs
		// action_abandon_dying, which sends the actual request.
		data.Add("confirm", MsgHelper.Action("Altar", "action_abandon_dying"));
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
		yield break;
	}

	IEnumerator action_abandon_dying(Hashtable p)
	{
		MdNetParam np = AltarModel.TroopAbandon(m_troop_died_detail.diedId);
		yield return StartCoroutine(NetProtocol.SyncRequest(np, true));
		int err = NetProtocol.GetErrCode(np);
		if (err != 0) {
			yield break;
		}
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_troop_back_btn"), null);
		yield break;
	}

	IEnumerator action_revive_btn(Hashtable p)
	{
		ClearParam();

		// The died id is the first parameter taken from the name of the button's parent object.
		Transform tr = (Transform)p["button"];
		tr = tr.parent;
		List<string> param_list = Util.GetParamList(tr.name);
		long died_id;
		if (!long.TryParse(param_list[0], out died_id)) {
			Debuger.LogError("Parse error");
		}

		if (BuildingModel.GetMaxLevelInAll((int)BUILDING_ID.ALTAR) == 0) {
			Hashtable data = new Hashtable();
			data.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.HAVE_NO_SUCH_BUILDING));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
			yield break;
		}

		MdNetParam np = AltarModel.TroopRevive(died_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(np, true));
		int err = NetProtocol.GetErrCode(np);
		if (err != 0) {
			yield break;
		}

		// On success the dead troop tab is rebuilt so the revived entry drops out of the list.
		MsgManager.Broadcast(MsgHelper.Action("Altar", "action_tab_dead_troop_btn"), null);
		yield break;
	}

	IEnumerator action_speed_up_button(Hashtable p)
	{
		ClearParam();

		Transform tr = (Transform)p["button"];
		tr = tr.parent;
		List<string> param_list = Util.GetParamList(tr.name);
		int hero_id;
		if (!int.TryParse(param_list[0], out hero_id)) {
			Debuger.LogError("Parse error");
		}
		// The speed-up panel gets the reviving hero's action id and a callback that refreshes the
		// restoring tab when it finishes.
		RevivingHeroDetail detail = HeroModel.GetRevivingHero(hero_id);
		Hashtable data = new Hashtable();
		data.Add("action_id", detail.action_id);
		data.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_tab_restoring_btn"));
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp","action_open"), data); 
		yield break;
	}
	
	IEnumerator action_cancle_button(Hashtable p)
	{
		ClearParam();

		Transform tr = (Transform)p["button"];
		tr = tr.parent;
		List<string> param_list = Util.GetParamList(tr.name);
		int hero_id;
		if (!int.TryParse(param_list[0], out hero_id)) {
			Debuger.LogError("Parse error");
		}
		RevivingHeroDetail detail = HeroModel.GetRevivingHero(hero_id);

		// Cancellation goes through the hero's revive action id, not the hero id.
		MdNetParam np = ActionModel.RequestCancel(detail.action_id);
		
		yield return StartCoroutine(NetProtocol.SyncRequest(np, true));
		int err = NetProtocol.GetErrCode(np);
		if (err != 0) {
			yield break;
		}
		
		MsgManager.Broadcast(MsgHelper.Action("Altar", "action_tab_restoring_btn"), null);

		yield break;
	}

	IEnumerator action_hero_revive_button(Hashtable p)
	{
		ClearParam();
		MdNetParam np = HeroModel.ReviveHero(m_dead_hero_detail.nId);
		yield return StartCoroutine(NetProtocol.SyncRequest(np, true));
		int err = NetProtocol.GetErrCode(np);
		if (err != 0) {
			yield break;
		}

		// When the panel was opened with a callback, closing it makes action_close broadcast that
		// callback.
		if (!string.IsNullOrEmpty(m_close_callback)) {
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		} else {
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_tab_restoring_btn"), null);
		}
		yield break;
	}

	IEnumerator action__d_altar_dead_troop_list_item(Hashtable p)
	{
		ClearParam();
		
		Transform tr = (Transform)p["button"];
		// Here the id comes from the button's own name, while the revive buttons read it from
		// their parent.
		List<string> param_list = Util.GetParamList(tr.name);
		long died_id;
		if (!long.TryParse(param_list[0], out died_id)) {
			Debuger.LogError("Parse error");
		}
		
		m_troop_died_detail = AltarModel.GetDiedDetail(died_id);
		AddParam("a_detail", m_troop_died_detail);
		yield break;
	}

	IEnumerator action__d_altar_dead_hero_list_item(Hashtable p)
	{
		ClearParam();
		
		int hero_id;
		// A hero_id sent in directly, rather than taken from a clicked item, also hides the back
		// button.
		if (p.ContainsKey("hero_id")) {
			hero_id = (int)p["hero_id"];
			AddParam("hide_back", true);
		} else {
			Transform tr = (Transform)p["button"];
			List<string> param_list = Util.GetParamList(tr.name);
			if (!int.TryParse(param_list[0], out hero_id)) {
				Debuger.LogError("Parse error");
			}
		}
		m_dead_hero_detail = HeroModel.GetDeadHero(hero_id);
		AddParam("d_detail", m_dead_hero_detail);
		yield break;
	}

	IEnumerator action_item_location(Hashtable p)
	{
		Transform tr = (Transform)p["button"];
		// For this button the id is carried by its grandparent's name.
		List<string> param_list = Util.GetParamList(tr.parent.parent.name);
		long died_id;
		if (!long.TryParse(param_list[0], out died_id)) {
			Debuger.LogError("Parse error");
		}

		TroopDiedBrief brief = AltarModel.GetDiedBrief(died_id);

		// Deaths of the ACTION_CITY_DEF type do not move to the map; every other type jumps to the
		// recorded position.
		if (brief.deadType != ActionDetail.ACTION_CITY_DEF) {
			SwitchToWorldMap(brief.pos);
		}

		yield return false;
	}

	IEnumerator action_death_pos(Hashtable p)
	{
		SwitchToWorldMap(m_troop_died_detail.pos);

		yield return false;
	}

	void SwitchToWorldMap(Coord c)
	{
		MdUtil.SwitchToWorldMap((int)c.x, (int)c.y, false);

		m_cur_map_pos = c;
		// The first check runs after 0.01 s and then every second. The check only starts after the
		// scene switch request, so the tip waits until the map scene is active.
		InvokeRepeating("DelayOpenMapTip", 0.01f, 1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}

	private void DelayOpenMapTip()
	{
		// While MainScene is still current, nothing happens and the next repeat tries again. Once
		// the scene has changed, the repeat is cancelled and the tip opens for the stored
		// coordinate.
		if (SceneManager.GetCurScene() != "MainScene") {
			CancelInvoke("DelayOpenMapTip");
			Hashtable ht = new Hashtable();
			ht.Add("position_id", CityModel.CoordToId(m_cur_map_pos));
			MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), ht);
		}
	}

	void InitBuildingTitle()
	{
		m_cur_detail = BuildingModel.GetBuildingDetailByPos(m_building_pos);
		// The detail for the current position gives the level and name used for the panel title.
		int level      = m_cur_detail.currLevel;
		
		AddParam("building_level", level);
		AddParam("building_name" , m_cur_detail.name);
	}
}
