/*
 * Builds view data for the castle screen and keeps client-side chat caches. CastleModel's static
 * helpers read the current base's JSON from UserData and DocmData and pack it into brief structs:
 * resource amounts with time-based accrual, production bonus breakdowns and defence numbers.
 * ChatModel holds two ChatDetail caches: global for type 0 and guild for any other type.
 * UpdateChats fills them from the svr_chat table, and SendMessage echoes local sends into them.
 * Their EndTime values go back out in RequestGetMessage. Initialize must run first, because it
 * creates the cache lists and registers the alliance-leave listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleModel : UnityEngine.MonoBehaviour {

	/// <summary>
	/// 获取兵营里的部队列表
	/// </summary>
	public static List<TroopBrief> GetToopList() {
		// Uses CityModel's current base, so the result follows whichever base SwitchBase last
		// selected.
		return MarchModel.GetToopsByMarchType(8, CityModel.CurrentBase());
	}

	/// <summary>
	/// 资源列表
	/// </summary>
	public static ResourceListBrief GetResourceBrief() {
		ResourceListBrief info = new ResourceListBrief();
		info.resourceInfos = new List<ResourceItemBrief>();
		JSONObject baseInfo = UserData.GetBaseJson(CityModel.CurrentBase());
		JSONObject descList	= DocmData.GetResourceDescList();			
		if (JSONObject.IsValid(baseInfo) && JSONObject.IsValid(descList)) {
			JSONObject centerArray	= baseInfo["center_resource"];
			JSONObject resourceArray= baseInfo["resource"];
			JSONObject destArray	= baseInfo["production"];
			// Loops over the resource array length. center_resource and descList are read at the
			// same position, and production is read by the index as a string key, so each must
			// have at least that many entries.
			for (int i = 0, count = resourceArray.list.Count; i < count; i++) {
				JSONObject num	= resourceArray[i];
				JSONObject ext	= centerArray[i];
				JSONObject speed= destArray[i.ToString()];
				ResourceItemBrief resbrief = new ResourceItemBrief();
				resbrief.type	= i;
				resbrief.resourceName	= descList[i]["name"].str;
				resbrief.iconUrl	= DataUtil.GetIconName(ICON_TYPE.RESOURCE, resbrief.type);
				resbrief.resourceProduction		= (int)speed[1].number;			//每小时生产速度
				resbrief.resourceUpkeep		= (int)speed[3].number;			//资源产量上限

				// Accrues the net hourly rate (index 1 minus index 3) over DeltaTime seconds,
				// divided by 3600 and truncated. Example: 7200 and 0 over 30 seconds adds 60. A
				// negative net rate lowers the total.
				float time = TimerManager.DeltaTime();
				int resourceDayTimer = (int)((resbrief.resourceProduction - resbrief.resourceUpkeep) * time / 3600f);
				// The accrued part is cast to int before it is added to the stored and center
				// amounts.
				resbrief.resourceTotalAmount		= (long)num.number + (long)ext.number + resourceDayTimer;

				// Only type 0 is flagged HasMax.
				resbrief.HasMax		= resbrief.type == 0;
				info.resourceInfos.Add(resbrief);
			}
		}
		return info;
	}
	/// <summary>
	/// 获取资源加成信息
	/// </summary>
	public static ResourceBonusDetail GetResourceBonusDetailById(int resourceType, int baseId = -1) {
		ResourceBonusDetail info = new ResourceBonusDetail();
		info.baseProject		= new Resource();
		JSONObject baseInfo	= UserData.GetProductionJson(baseId);
		JSONObject wildType	= UserData.GetWildBonus(); 
		if(JSONObject.IsValid(baseInfo) && baseInfo.HasField(resourceType.ToString())) {
			JSONObject bonusInfo= baseInfo[resourceType.ToString()];
			info.baseProject.resourceId = resourceType;
			info.baseProject.iconUrl = DataUtil.GetIconName(ICON_TYPE.RESOURCE, resourceType);
			info.baseProject.name = DocmData.GetResourceName(resourceType);
			info.BaseProduction	= (int)bonusInfo[0].number;		//基础产量
			info.RealProduction	= (int)bonusInfo[1].number;		//实际产量
			info.totalCapacity	= info.RealProduction;			//每小时产量
			// Integer percent, guarded against division by zero. Real 150 over base 100 gives 150;
			// base 0 gives 0.
			info.loadPercent	= info.BaseProduction > 0 ? info.RealProduction * 100 / info.BaseProduction : 0;	//实际产量占基础产量的百分比

			// Indices 4 to 7 and 9 are divided by 100, while index 8 is taken as is.
			info.ResBonus		= (float)bonusInfo[4].number / 100f;	//资源加成
			info.TotalBonus		= (float)bonusInfo[5].number / 100f;	//总计加成
			// The result is dereferenced through Tag and resourceTypeInfo, so the lookup has to
			// return a filled detail for this type.
			ResourceTypeDetail resTypeInfo = ResourceModel.GetResourceTypeDetail(resourceType);
			info.TypeUID		= resTypeInfo.Tag.ID;		//地块ID
			info.chamberLeftTime	= resTypeInfo.resourceTypeInfo.finishTime;	//道具加成结束时间
			info.TypeBonus		= (float)bonusInfo[6].number / 100f;	//地块加成
			info.BuildBonus		= (float)bonusInfo[7].number / 100f;	//建筑加成
			info.HeroLevelBonus	= (float)bonusInfo[8].number;	//军师天赋加成
			info.KnightBonus	= (float)bonusInfo[9].number / 100f;	//骑士天赋加成
			// Example: index 4 = 2500 gives ResBonus 25, and with base 400, BaseAdd = floor(25 *
			// 400 / 100) = 100.
			info.BaseAdd		= Mathf.FloorToInt(info.ResBonus * info.BaseProduction / 100f);	//基础产量增加

			info.ActiveWild = false;
			// WildType is stored whenever the wild JSON is valid. The other wild fields and
			// ActiveWild are set only when it equals GetWildType(resourceType).
			if(JSONObject.IsValid(wildType)){
				info.WildType = (int)wildType[0].number;
				if(info.WildType == GetWildType(resourceType)){
					info.ActiveWild		= true;
					info.WildBonus		= (float)wildType[1].number;
					info.WildTime		= (float)wildType[2].number;
					info.WildPoint		= (float)wildType[3].number;
					info.WildSpeed		= (float)wildType[4].number;
					info.WildRes		= (int)wildType[5].number;
				}
			}
		}
		return info;
	}

	/// <summary>
	/// Returns the input for 0 to 5 and -1 for any other value.
	/// </summary>
	public static int GetWildType(int resourceType) {
		int wildType = -1;
		switch(resourceType){
		case 0: 	wildType = 0; break;
		case 1: 	wildType = 1; break;
		case 2: 	wildType = 2; break;
		case 3: 	wildType = 3; break;
		case 4: 	wildType = 4; break;
		case 5: 	wildType = 5; break;
		}
		return wildType;
	}

	/// <summary>
	/// Scans actions of kind 4 and casts each param to ActionParamItem. Returns the LeftTime of the
	/// first action whose ItemId matches, or 0 when none does.
	/// </summary>
	private static long GetItemFunctionLeftTime(int itemId) {
		List<ActionDetail> actionList = ActionModel.GetActionDetailList(4);
		for(int i = 0; i < actionList.Count; i++) {
			ActionParamItem par = (ActionParamItem)actionList[i].actionParam;
			if (par.ItemId == itemId) {
				return par.LeftTime;
			}
		}	
		return 0;
	}

	/// <summary>
	/// 城内的防御士兵
	/// </summary>
	public static long GetDefendNum() {
		long defendNum = 0;
		long totalNum = UserData.GetTotalTroopNum();
		int lev = 0;
		if (CityModel.IsMainBase()) {
			lev = BuildingModel.GetMaxLevel(0, 0);
			defendNum = DataUtil.GetBuildFactor(48, lev);
		}else{
			lev = BuildingModel.GetMaxLevel(1, CityModel.CurrentBase());
			defendNum = DataUtil.GetBuildFactor(49, lev);
		}
		if (defendNum > totalNum) {
			defendNum = totalNum;
		}
		return defendNum;
	}

	/// <summary>
	/// 城内的防御战力
	/// </summary>
	public static int GetDefendForce() {
		// Integer math: the int-cast SumProduction is multiplied by the factor, then divided by
		// 10000. Example: 20000 with factor 2500 gives 5000.
		return (int)UserData.GetCurrentBaseBasic().SumProduction * GameData.GetBasicFactor(22) / 10000;
	}

	/// <summary>
	/// 城堡界面打开时的页面 (status)
	/// </summary>
	public enum EnumStatus {
		Normal = 0,				//建筑详情
		Defend = 1,				//城防总览
		ProductionDetail = 2	//资源产量详情
	}
}

/// <summary>
/// Cache for one chat channel. As a struct stored in ChatModel's mutable static fields, its methods
/// change those fields in place. Its lists are null until Clear runs.
/// </summary>
public struct ChatDetail {
	public List<Chat> Chats;
	public List<long> SelfChatIDs;
	public long EndTime;

	public void Clear() {
		Chats = new List<Chat>();
		SelfChatIDs = new List<long>();
		EndTime = 0;
	}

	/// <summary>
	/// Local echo: the chat shows at once, and its id is remembered so Parse can skip the server's
	/// copy.
	/// </summary>
	public void SendSelf(Chat chat) {
		Chats.Add(chat);
		SelfChatIDs.Add(chat.chat_id);
	}

	/// <summary>
	/// Walks back from the newest entry and inserts at the front, so it returns up to the last two
	/// chats in their original order. An empty cache gives an empty list.
	/// </summary>
	public List<Chat> GetPeekChatList() {
		List<Chat> list = new List<Chat>();
		for(int i = Chats.Count - 1; i >= 0; i--) {
			Chat chat = Chats[i];
			list.Insert(0, chat);
			if(list.Count == 2) break;
		}
		return list;
	}

	/// <summary>
	/// Keeps only chats strictly newer than time; one stamped exactly at time is left out.
	/// </summary>
	public List<Chat> GetChatList(long time) {
		List<Chat> list = new List<Chat>();
		for(int i = 0, max = Chats.Count; i < max; i++) {
			Chat chat = Chats[i];
			if(chat.timestamp > time) list.Add(chat);
		}
		return list;
	}

	/// <summary>
	/// Entry fields are positional: 0 timestamp, 1 player id, 2 name, 3 message, 4 alliance tag, 5
	/// chat id, 7 whisper flag, 8 whisper name. An invalid entry still goes through the steps below
	/// as a default Chat.
	/// </summary>
	public void Parse(JSONObject json, int chatType) {
		if (JSONObject.IsValid(json))  {
			int userId = UserData.GetUserId();
			for (int i = 0, max = json.list.Count; i < max; i++) {
				Chat chat = new Chat();
				JSONObject chat_obj = json[i];
				if (JSONObject.IsValid(chat_obj)) {
					chat.category = chatType;
					chat.timestamp = (long)chat_obj[0].number;
					chat.palyer_game_id = (int)chat_obj[1].number;
					chat.IsSelf = chat.palyer_game_id == userId;
					chat.player_name = chat_obj[2].str;
					chat.message = chat_obj[3].str;
					chat.alliance_tag = chat_obj[4].str;
					chat.chat_id = (long)chat_obj[5].number;
					chat.IsWishper = chat_obj[7].number == 1;
					chat.WispherUserName = chat_obj[8].str;
				}
				// EndTime becomes the largest timestamp seen and is later sent as gtime or atime.
				if (EndTime < chat.timestamp) EndTime = chat.timestamp;
				// A self-sent chat whose id is still pending was already added by SendSelf. In
				// that case one pending id is consumed instead of adding a duplicate, and every
				// other chat is appended.
				if (chat.IsSelf && SelfChatIDs.Contains(chat.chat_id)) {
					int idx = SelfChatIDs.IndexOf(chat.chat_id);
					SelfChatIDs.RemoveAt(idx);
				}else{
					Chats.Add(chat);
					// Keeps at most Const.CachedChatMax entries by dropping the oldest.
					if (Chats.Count > Const.CachedChatMax){
						Chats.RemoveAt(0);
					}
				}
			}
		}
	}
}

public static class ChatModel {
	/// <summary>
	/// Largest push_list timestamp seen, sent as ttime. Initialize seeds it with game time
	/// multiplied by 1000000.
	/// </summary>
	private static long ChatEndTime = 0;
	private static ChatDetail ChatGlobal = new ChatDetail();
	private static ChatDetail ChatGuild = new ChatDetail();
	/// <summary>
	/// Switches between Const.ChatIntervalTime and Const.ChatPushIntervalTime. Only the min setter
	/// broadcasts data:svr_chat_change.
	/// </summary>
	private static int IntervalTime = 0;

	public static int GetIntervalTime() {
		return IntervalTime;
	}

	public static void SetMaxIntervalTime() {
		IntervalTime = Const.ChatIntervalTime;
	}

	public static void SetMinIntervalTime() {
		IntervalTime = Const.ChatPushIntervalTime;
		MsgManager.Broadcast("data:svr_chat_change", new System.Collections.Hashtable());
	}

	public static void Initialize() {
		// Clear creates the lists both caches need, so this must precede any Parse or SendSelf.
		ChatGlobal.Clear(); ChatGuild.Clear();
		ChatEndTime = TimerManager.GameTime() * 1000000L;
		IntervalTime = Const.ChatIntervalTime;
		MsgManager.AddListener(MsgHelper.Action("system", "action_alliance_leave"), action_alliance_leave);
	}

	//离开联盟，清理联盟聊天
	private static void action_alliance_leave(System.Collections.Hashtable data) {
		ChatGuild.Clear();
		MsgManager.Broadcast(MsgHelper.Action("data", "action_alliance_leave_update"), new System.Collections.Hashtable());
	}

	//获取聊天数据
	public static List<Chat> GetPeekChatList(int chatType) {
		// Type 0 selects the global cache; every other value selects the guild cache.
		if(chatType == 0) {
			return ChatGlobal.GetPeekChatList();
		}
		else {
			return ChatGuild.GetPeekChatList();
		}
	}

	//获取聊天数据
	public static List<Chat> GetChatList(int chatType, long time) {
		if(chatType == 0) {
			return ChatGlobal.GetChatList(time);
		}
		else {
			return ChatGuild.GetChatList(time);
		}
	}

	// 发送聊天消息
	// error => 0:成功,  -1:发送过快,  -2:文字过长  -3: 屏蔽字,  -4: 普通聊天禁言等
	public static int SendMessage(Chat chat) {
		// The local echo and update broadcast happen before the request is built, so the message
		// is listed even if the send returns an error code.
		if (chat.category == 0) {
			ChatGlobal.SendSelf(chat);
		} else {
			ChatGuild.SendSelf(chat);
		}
		MsgManager.Broadcast(MsgHelper.Action("data", "action_chat_update"), new System.Collections.Hashtable());
		MdNetParam param = RequestSendMessage(chat);
		return NetProtocol.AsyncRequest(param);
	}

	//获取推送的数据
	public static JSONObject GetPushListJson() {
		JSONObject pushList = null;
		DataTable info = DataManager.GetTable("svr_chat");
		if (info != null) {
			JSONObject json = info.json;
			pushList = json["push_list"];
		}
		return pushList;
	}

	//更新聊天数据
	public static void UpdateChats() {
		DataTable info = DataManager.GetTable("svr_chat");
		if (info == null) {
			return;
		}
		JSONObject json = info.json;
		//获取世界聊天
		JSONObject global = json["global_list"];
		JSONObject guild  = json["group_list"];
		ChatGlobal.Parse(global, 0);
		ChatGuild.Parse(guild, 1);
		//获取推送信息 
		JSONObject pushList = json["push_list"];
		if(JSONObject.IsValid(pushList)) {
			for (int i = 0, max = pushList.list.Count; i < max; i++) {
				// The first element of each push entry is its timestamp, and only a larger one
				// moves ChatEndTime forward.
				long time = (long)pushList[i][0].number;
				if(time > ChatEndTime) ChatEndTime = time;
			}
		}
		MsgManager.Broadcast(MsgHelper.Action("data", "action_chat_update"), new System.Collections.Hashtable());
	}

	//请求聊天信息 error => 0:成功，-1:不能刷这么快
	public static MdNetParam RequestGetMessage() {
		MdNetParam param = new MdNetParam(Const.s_chat_x_request_url, "chat", 8, true, false);
		param.AddParam("cmd", 2);
		// The three end times tell the request how far each channel has been read.
		param.AddParam("gtime", ChatGlobal.EndTime);
		param.AddParam("atime", ChatGuild.EndTime);
		param.AddParam("ttime", ChatEndTime);
		param.AddParam("uin", UserData.GetUserName());
		param.AddParam("op_en_flag", Const.DebugSocket ? 1 : 0);
		return param;
	}

	//发送聊天消息 error => 0: 成功，-1: 发送过快， -2: 文字过长, -3: 屏蔽字， -4: 普通聊天禁言等
	private static MdNetParam RequestSendMessage(Chat chat) {
		MdNetParam param = new MdNetParam(Const.s_chat_x_request_url, "chat", 9, false, false);
		param.AddParam("cmd", 1);
		param.AddParam("type", chat.category);
		param.AddParam("txt", chat.message);
		// The uin field carries the chat's player_name.
		param.AddParam("uin", chat.player_name);
		param.AddParam("aln", chat.alliance_tag);
		param.AddParam("wishper", chat.IsWishper ? 1 : 0);
		param.AddParam("wishper_name", chat.WispherUserName);
		param.AddParam("op_en_flag", Const.DebugSocket ? 1 : 0);
		return param;
	}
}
