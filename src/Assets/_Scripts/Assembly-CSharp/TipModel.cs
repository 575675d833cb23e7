/*
 * Keeps a static first-in, first-out queue of tip records for the TipHelper component to drain and
 * show. Init registers the message listeners and attaches TipHelper, so without it no message
 * queues a tip and nothing is shown. Each listener turns a message or a server push into zero or
 * more TipDetail entries. Successful requests map by action name to a default or alliance tip,
 * server tip and chat help pushes are read row by row from JSON, and quest updates add fixed tips.
 * The Parse methods split parameter strings, look up game data and fill the icon, background
 * indices and localized text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TipModel
{
	//UI数据
	static List<TipDetail> s_tip_detail_list = new List<TipDetail>();
	
	public static void Init()
	{
		MsgManager.AddListener (MsgHelper.Action ("system", "action_request_suc"), action_handle_suc_tip);
		MsgManager.AddListener (MsgHelper.Action ("data", "action_svr_tips_update"), action_handle_svr_tip);
		MsgManager.AddListener (MsgHelper.Action ("data", "action_svr_chat_update"), action_handle_al_help_tip);
		MsgManager.AddListener (MsgHelper.Action ("data", "action_al_quest_update"), action_handle_al_quest_tip);
		MsgManager.AddListener (MsgHelper.Action ("data", "action_daily_quest_update"), action_handle_daily_quest_tip);
		
		// Attaches the component whose Update polls GetTopTips and RemoveTopTips.
		Manager.GetManagerObj().AddComponent<TipHelper>();
	}

	/// <summary>
	/// A null argument builds the generic tip from label 32 and fixed icon and background indices;
	/// success actions and server tip type 1 queue it this way.
	/// </summary>
	public static void AddTips(TipDetail _td = null)
	{
		if(_td == null)
		{
			_td = new TipDetail();
			_td.tipContent = DocmData.GetLabel(32);
			_td.type_icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
			_td.type_bgicon_index = 16;
			_td.msg_bgicon_index = 1;
		}
		s_tip_detail_list.Add(_td);
	}

	/// <summary>
	/// Peeks without removing; an empty queue gives null, which makes TipHelper skip showing.
	/// </summary>
	public static TipDetail GetTopTips()
	{
		TipDetail ret = null;

		if (s_tip_detail_list.Count > 0)
		{
			ret = s_tip_detail_list[0];
		}

		return ret;
	}
	
	/// <summary>
	/// Returns false and changes nothing on an empty queue, true after removing the front entry.
	/// </summary>
	public static bool RemoveTopTips()
	{
		bool ret = false;
		
		if (s_tip_detail_list.Count > 0)
		{
			s_tip_detail_list.RemoveAt(0);
			ret = true;
		}
		
		return ret;
	}

	static void action_handle_suc_tip(Hashtable _ht)
	{
		MdNetParam net_param = (MdNetParam)_ht["net_param"];

		// Empties the passed table once net_param has been read; only net_param is used below.
		_ht.Clear();

		// The long group of actions gets the generic tip, while leaving, joining and requesting
		// help get alliance tips 14, 15 and 12. Any other action adds nothing.
		switch (net_param.param_data)
		{
		case "action_cancel":
		case "hero_assign":
		case "troop_dismiss":
		case "hospital_troop_abandon":
		case "altar_troop_abandon":
		case "item_use":
		case "item_buy_and_use":
		case "item_buy":
		case "al_desc_change":
		case "al_help":
		case "al_help_all":
		case "al_pos_change":
		case "al_kick":
		case "al_wall_msg_del":
		case "al_wall_msg_add":
		case "al_policy_change":
		case "al_allow_join":
		case "al_reject_join":
		case "al_create":
		case "al_lang_change":
		case "player_name_change":
		case "base_name_change":
		case "mail_send":
		case "al_gift_clear":
		case "al_gift_clear_all":
		case "al_gift_open":
		case "mistery_gift_collect":
		case "gem_recharge":
		case "operate_gem_recharge":
		case "event_claim":
		case "refresh_time_quest":
		case "al_notice_change":
		case "move_city":
			AddTips();
			break;
		case "al_leave":
			AddTips(ParseAllianceTip(14));
			break;
		case "al_join":
			// The unboxing cast needs key1 stored as a boxed int; only a value of 0 queues the
			// join tip.
			if ((int)net_param.path_param["key1"] == 0)
				AddTips(ParseAllianceTip(15));
			break;
		case "al_request_help":
			AddTips(ParseAllianceTip(12));
			break;
		}
	}
	
	//action_al_quest_update
	static void action_handle_al_quest_tip(Hashtable _ht)
	{
		// Fixed tip of type 7 with tips label 5; the message table is not read.
		AddTips(new TipDetail(){
			tipType = 7,
			msg_bgicon_index = 1,
			type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 9),
			type_bgicon_index = 19,
			tipContent = DocmData.GetTipsLabel(5),
		});
	}
	
	//action_daily_quest_update
	static void action_handle_daily_quest_tip(Hashtable _ht)
	{
		// Fixed tip of type 6 with tips label 4; the message table is not read.
		AddTips(new TipDetail(){
			tipType = 6,
			msg_bgicon_index = 1,
			type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 9),
			type_bgicon_index = 19,
			tipContent = DocmData.GetTipsLabel(4),
		});
	}
	
	//聊天求助事件推送
	static void action_handle_al_help_tip(Hashtable _ht)
	{
		// Each push row becomes one tip: field 2 is the helper name and field 3 a space-separated
		// parameter string whose first token picks the kind.
		JSONObject push_list_json = ChatModel.GetPushListJson();
		if(JSONObject.IsValid(push_list_json) && push_list_json.list.Count > 0)
		{
			for(int i=0; i<push_list_json.list.Count; i++)
			{
				TipDetail s_td = new TipDetail();
				string hp_name = push_list_json[i][2].str;
				string param = push_list_json[i][3].str;
				int chat_type = -1;
				int building_type = -1;
				int building_idx = -1;
				
				string[] ss = param.Split(new char[]{' '});
				if(ss.Length > 0)
				{
					// int.TryParse writes 0 when parsing fails, so an unreadable first token gives
					// kind 0, not -1.
					int.TryParse(ss[0], out chat_type);
				}
				
				// For a parameter "2 x 5 3", kind 2 reads tokens 2 and 3, giving building_type 5
				// and building_idx 3. Kind 3 reads tokens 1 and 2 instead.
				switch(chat_type)
				{
				case 2 :
					int.TryParse(ss[2], out building_type);
					int.TryParse(ss[3], out building_idx);
					BuildingBasic s_bd = BuildingModel.GetBuildingBasic(building_type, building_idx);
					s_td.msg_bgicon_index = 1;
					s_td.type_icon = s_bd.icon_id;
					s_td.type_bgicon_index = 8;
					// The label values are joined with '&' in the order helper name, building
					// index, building name.
					s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(0), hp_name + "&" + building_idx + "&" + s_bd.name);
					break;
				case 3 :
					int.TryParse(ss[1], out building_type);
					int.TryParse(ss[2], out building_idx);
					ResearchBrief s_rb = ResearchModel.GetResearchBrief(building_type);
					s_td.msg_bgicon_index = 1;
					s_td.type_icon = s_rb.iconUrl;
					s_td.type_bgicon_index = 8;
					s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(1), hp_name + "&" + building_idx + "&" + s_rb.name);
					break;
				}
				AddTips(s_td);
			}
		}
	}
	
	static void action_handle_svr_tip(Hashtable _ht)
	{
		// Each row holds its type at field 1 and an '&'-separated parameter string at field 2. The
		// type picks the parser, and types not listed add nothing.
		JSONObject tips_json = UserData.GetSvrTipsJson();
		if(JSONObject.IsValid(tips_json) && tips_json.list.Count > 0)
		{
			for(int i=0; i<tips_json.list.Count; i++)
			{
				// The cast truncates longNumber to int.
				int tip_type = (int)tips_json[i][1].longNumber;
				string p_str = tips_json[i][2].str;
				switch(tip_type)
				{
				case 1 :
					AddTips();
					break;
				case 4:
					AddTips(ParseBuildingTip(p_str, tip_type));
					break;
				case 5:
					AddTips(ParseResearchTip(p_str, tip_type));
					break;
				case 8:
				case 9:
				case 10:
					AddTips(ParseTroopTip(p_str, tip_type));
					break;
				case 11:
					AddTips(ParseHealHeroTip(p_str, tip_type));
					break;
				case 13:
					AddTips(ParseAllianceTip(tip_type, p_str));
					break;
				case 16:
				case 17:
				case 18:
					AddTips(ParseWarTip(p_str, tip_type));
					break;
				case 20:
				case 21:
					AddTips(ParseWarResultTip(tip_type));
					break;
				case 22:
					AddTips(ParseQuestRewardTip(p_str, tip_type));
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a reward tip from tips label 23 followed by "title * count," for each award of the
	/// quest.
	/// </summary>
	public static TipDetail ParseKingdomQuestTip(int _idx)
	{
		TipDetail s_td = new TipDetail();
		QuestDetail s_qd = QuestModel.GetQuestDetailById(_idx);
		s_td.tipType = 1;
		s_td.msg_bgicon_index = 1;
		s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 9);
		s_td.type_bgicon_index = 8;
		StringBuilder sb = new StringBuilder(DocmData.GetTipsLabel(23));
		foreach(Reward r in s_qd.awards)
		{
			sb.Append(r.title+" * "+r.count+",");
		}
		// Removing the last character drops the final comma, so awards Gold 100 and Wood 50 end
		// the text with "Gold * 100,Wood * 50".
		s_td.tipContent = sb.Remove(sb.Length-1,1).ToString();
		return s_td;
	}
	
	// 建筑升级提示
	static TipDetail ParseBuildingTip(string _str, int _tp)
	{
		TipDetail s_td = new TipDetail();
		int idx = -1;
		int tid = -1;
		int i_cur_lv = -1;
		// Fields are read as level, idx, tid. For "4&2&7" the lookup uses idx 2 and tid 7, and the
		// text gets 7, the building name and level 5.
		string[] ss = _str.Split(new char[]{'&'});
		if(ss.Length > 0)
		{
			int.TryParse(ss[0], out i_cur_lv);
			int.TryParse(ss[1], out idx);
			int.TryParse(ss[2], out tid);
		}
		BuildingBasic s_bd = BuildingModel.GetBuildingBasic(idx, tid);
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 1;
        s_td.type_icon = s_bd.icon_id;
        s_td.type_bgicon_index = 8;
        s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(2), tid + "&" + s_bd.name + "&" + (i_cur_lv+1));
		return s_td;
	}
	
	// 科技升级提示
	static TipDetail ParseResearchTip(string _str, int _tp)
	{
		TipDetail s_td = new TipDetail();
		int idx = -1;
		int tid = -1;
		// Field 0 picks the research entry for its icon and name, and field 1 is the first label
		// value. For "12&3" the lookup is research 12 and the text gets 3 and its name.
		string[] ss = _str.Split(new char[]{'&'});
		if(ss.Length > 0)
		{
			int.TryParse(ss[0], out idx);
			int.TryParse(ss[1], out tid);
		}
		ResearchBrief s_rd = ResearchModel.GetResearchBrief(idx);
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 1;
        s_td.type_icon = s_rd.iconUrl;
        s_td.type_bgicon_index = 8;
        s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(3), tid + "&" + s_rd.name);
		return s_td;
	}
	
	// 士兵操作提示
	static TipDetail ParseTroopTip(string _str, int _tp)
	{
		TipDetail s_td = new TipDetail();
		int tid = -1;
		string[] ss = _str.Split(new char[]{'&'});
		if(ss.Length > 0)
		{
			int.TryParse(ss[0], out tid);
		}
		// The troop is looked up for every type, type 10 included.
		TroopDetail s_td2 = TrainingModel.GetTroopDetail(tid);
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 1;
        s_td.type_icon = s_td2.troopIcon;
        s_td.type_bgicon_index = 8;
		// Types 8 and 9 put the troop name into labels 6 and 7. Type 10 swaps in tip icon 8 and
		// uses label 8 with no values.
		switch(_tp)
		{
		case 8:
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(6), s_td2.troopName);
			break;
		case 9:
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(7), s_td2.troopName);
			break;
		case 10:
			s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 8);
			s_td.tipContent = DocmData.GetTipsLabel(8);
			break;
		}
		return s_td;
	}
	
	// 英雄治疗提示
	static TipDetail ParseHealHeroTip(string _str, int _tp)
	{
		TipDetail s_td = new TipDetail();
		int tid = -1;
		string[] ss = _str.Split(new char[]{'&'});
		if(ss.Length > 0)
		{
			int.TryParse(ss[0], out tid);
		}
		// Only field 0 is used; it selects the hero whose icon and name fill the tip.
		HeroBrief s_hb = HeroModel.GetHeroBrief(tid, 0);
		s_td.tipType = _tp;
		s_td.msg_bgicon_index = 1;
		s_td.type_icon = s_hb.icon;
		s_td.type_bgicon_index = 8;
		s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(9), s_hb.name);
		return s_td;
	}
	
	// 所有联盟操作提示
	static TipDetail ParseAllianceTip(int _tp, string _str = "")
	{
		TipDetail s_td = new TipDetail();
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 1;
        s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 6);
        s_td.type_bgicon_index = 16;
		// Every alliance tip starts with tip icon 6 and background 16. Type 12 swaps in icon 7 and
		// label 10, and types 14 and 15 use fixed labels 12 and 13.
		switch(_tp)
		{
		case 12:
			s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 7);
			s_td.tipContent = DocmData.GetTipsLabel(10);
			break;
		case 13:
			string p_id = string.Empty;
			if(!string.IsNullOrEmpty(_str))
			{
				string[] ss = _str.Split(new char[]{'&'});
				if(ss.Length > 0)
				{
					// Type 13 fills label 11 with the fourth '&' field; with no parameter string
					// p_id stays empty.
					p_id = ss[3];
				}
			}
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(11), p_id);
			break;
		case 14:
			s_td.tipContent = DocmData.GetTipsLabel(12);
			break;
		case 15:
			s_td.tipContent = DocmData.GetTipsLabel(13);
			break;
		}
		return s_td;
	}
	
	// 攻击被攻击提示
	static TipDetail ParseWarTip(string _str, int _tp)
	{
		TipDetail s_td = new TipDetail();
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 1;
        s_td.type_bgicon_index = 8;
		int idx = -1;
		int tid = -1;
		int magic_id = -1;
		string name = string.Empty;
		string[] ss = _str.Split(new char[]{'&'});
		// Types 16 and 17 read fields 0, 1 and 3 and pass name&idx&tid to labels 14 and 15 with
		// tip icons 5 and 3.
		switch(_tp)
		{
		case 16:
			if(ss.Length > 0)
			{
				name = ss[3];
				int.TryParse(ss[0], out idx);
				int.TryParse(ss[1], out tid);
			}
			s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 5);
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(14), (name + "&" + idx + "&" + tid));
			break;
		case 17:
			if(ss.Length > 0)
			{
				name = ss[3];
				int.TryParse(ss[0], out idx);
				int.TryParse(ss[1], out tid);
			}
			s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 3);
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(15), (name + "&" + idx + "&" + tid));
			break;
		case 18:
			if(ss.Length > 0)
			{
				int.TryParse(ss[0], out magic_id);
			}
			s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 4);
			// Field 0 is shown plus one, so "0" displays as "1".
			s_td.tipContent = DocmData.GetEscLabel(DocmData.GetTipsLabel(16), (magic_id+1).ToString());
			break;
		}
		return s_td;
	}
	
	// 攻击胜利，攻击失败
	static TipDetail ParseWarResultTip(int _tp)
	{
		TipDetail s_td = new TipDetail();
		s_td.tipType = _tp;
        s_td.msg_bgicon_index = 3;
		// Types 20 and 21 differ only in label (19 or 20), background (23 or 24) and icon (1 or
		// 2). Both use message background 3 instead of 1.
		switch(_tp)
		{
		case 20:
			s_td.tipContent = DocmData.GetTipsLabel(19);
			s_td.type_bgicon_index = 23;
	        s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 1);
			break;
		case 21:
			s_td.tipContent = DocmData.GetTipsLabel(20);
			s_td.type_bgicon_index = 24;
	        s_td.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 2);
			break;
		}
		return s_td;
	}
	
	// 任务升级提示
	static TipDetail ParseQuestRewardTip(string _str, int _tp)
	{
		TipDetail ret = new TipDetail();
		int i_idx = -1;
		int i_lv = -1;
		// Fields 0 and 1 select the timed quest by index and level. The text is built as in
		// ParseKingdomQuestTip, with label 23 plus each reward and the final comma cut.
		string[] ss = _str.Split(new char[]{'&'});
		if(ss.Length > 0)
		{
			int.TryParse(ss[0], out i_idx);
			int.TryParse(ss[1], out i_lv);
		}
		TimeQuestDetail s_tqd = QuestModel.GetTimeQuestDetailByIdx(i_idx,i_lv);
		ret.tipType = _tp;
        ret.msg_bgicon_index = 1;
        ret.type_icon = DataUtil.GetIconName(ICON_TYPE.TIP, 9);
        ret.type_bgicon_index = 8;
		StringBuilder sb = new StringBuilder(DocmData.GetTipsLabel(23));
		foreach(Reward r in s_tqd.rewardList)
		{
			sb.Append(r.title+" * "+r.count+",");
		}
		ret.tipContent = sb.Remove(sb.Length-1,1).ToString();
		return ret;
	}
}
