/*
 * Builds research views for the UI and the upgrade request. It draws on three sources: the static
 * research table (GameData), the text table (DocmData) and the player's research levels
 * (UserData). GetResearchBrief is the basic unit: list building, index lookup and
 * GetResearchDetail all call it, and GetResearchDetail in turn feeds RequestResearchUpgrade. A
 * research id is used directly as the list position in both tables. Detail state combines the
 * result of DataUtil.ParseRequireList with any SCIENCE action running in the current base, and
 * build times are shortened by the research-speed buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
public class ResearchModel
{
	
	public ResearchModel ()
	{
	}
	//-----------------------------------
	public static int GetLevel(int id)
	{
		return UserData.GetResearchLevel (id);
	}
	
	/// <summary>
	/// Returns the category stored at a.a2 of the research entry, or 0 when the research table is
	/// not loaded; the same field fills ResearchBrief.categoryId and filters GetResearchBriefList.
	/// </summary>
	public static int GetResearchType(int id)
	{
		JSONObject domResearchList = GameData.GetResearchList ();
		if (!JSONObject.IsValid (domResearchList)) {
			return 0;
		}
		return (int)domResearchList [id] ["a"] ["a2"].number;
	}
	
	/// <summary>
	/// Returns a default brief, with researchId left unset, when either table is not loaded;
	/// otherwise fills it from both tables at the same index. canResearch is false only when the
	/// requirement check reports LACK_PRECONDITION, so a lack of items or resources still counts as
	/// researchable.
	/// </summary>
	public static ResearchBrief GetResearchBrief (int researchId)
	{
		ResearchBrief brief = new ResearchBrief ();
		
		JSONObject researchList = GameData.GetResearchList ();
		
		JSONObject researchDescList = DocmData.GetResearchList ();
		if (!JSONObject.IsValid (researchList) || !JSONObject.IsValid (researchDescList)) {
			return brief;
		}
		
		JSONObject research = researchList [researchId];
		
		JSONObject researchDesc = researchDescList [researchId];	
		
		brief.researchId = researchId;
		brief.name = researchDesc ["name"].str;
		// Outside release builds the name is prefixed with the id, so research 12 shows as
		// "12-Name".
		if (!Const.isRelease) {			
			brief.name = brief.researchId+"-"+brief.name;	
		}
		brief.level = UserData.GetResearchLevel (researchId);
		
		brief.desc = researchDesc ["short_desc"].str;
		brief.logicOrder = (int)research ["a"] ["a1"].number;
		brief.categoryId = (int)research ["a"] ["a2"].number;
		brief.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESEARCH, researchId);
		
		int status = DataUtil.ParseRequireList (research ["r"] , brief.level).checkResult;		
		brief.canResearch = (status != (int)REQUIREMENT_STATUS.LACK_PRECONDITION);				
				
		return brief;
	}
	
	/// <summary>
	/// Collects briefs for every research whose a.a2 equals the given type and whose a.a3 flag is
	/// 1, then sorts them by logicOrder ascending; an unloaded table yields an empty list.
	/// </summary>
	public static List<ResearchBrief> GetResearchBriefList (int researchType)
	{
		List<ResearchBrief> list = new List<ResearchBrief> ();
		
		JSONObject researchList = GameData.GetResearchList ();
		if (!JSONObject.IsValid (researchList)) {
			return list;
		}
		for (int researchId = 0; researchId < researchList.list.Count; researchId++) {
			if (researchType == researchList [researchId] ["a"] ["a2"].number &&
				researchList [researchId] ["a"] ["a3"].number == 1) {
				list.Add (GetResearchBrief (researchId));
			}
		}
		
		// List.Sort is not stable, so entries with equal logicOrder may come out in any order.
		list.Sort (
			delegate(ResearchBrief x, ResearchBrief y) {			
				return x.logicOrder.CompareTo (y.logicOrder); 
			});
		
		return list;
	}
	
	/// <summary>
	/// Walks positions from 0 up to the length of the player's level list, skips entries whose a.a3
	/// flag is 0, and returns true at the first one whose requirement check, run against that
	/// level, gives anything other than LACK_PRECONDITION.
	/// </summary>
	public static bool HasCanResearch ()
	{
		List<int> researchLevelList = UserData.GetUserInfo ().Research;
		JSONObject researchList = GameData.GetResearchList ();
		
		if (!JSONObject.IsValid (researchList)) {
			return false;
		}
		
		for (int id = 0; id < researchLevelList.Count; id++) {
			JSONObject research = researchList [id];
			if (research ["a"] ["a3"].number == 0) {
				continue;
			}
			int status = DataUtil.ParseRequireList (research ["r"], researchLevelList [id]).checkResult;					
			if (status != (int)REQUIREMENT_STATUS.LACK_PRECONDITION) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Gives the position of the id within the sorted brief list of its own category, or -1 when it
	/// is not listed, for example a research whose a.a3 flag is not 1.
	/// </summary>
	public static int GetIndexInResearchBriefListByID (int id)
	{
		List<ResearchBrief> list = GetResearchBriefList (GetResearchType (id));
		
		int k = 0;
		for (k = 0; k < list.Count; k++) {
			if (list [k].researchId == id) {
				break;
			}
		}		
		
		// k only equals list.Count when the loop ran to the end without a match.
		if (k == list.Count) {
			return -1;
		} else { 
			return k;		
		}			
	}
	
	/// <summary>
	/// Extends the brief with the full description, next-level text and time, the requirement list,
	/// and a status code in instantCost that the UI reads. A SCIENCE action running for this
	/// research in the current base takes priority over the requirement check.
	/// </summary>
	public static ResearchDetail GetResearchDetail (int researchId)
	{
		ResearchDetail researchDetail = new ResearchDetail ();
		
		JSONObject researchList = GameData.GetResearchList ();
		
		JSONObject researchDescList = DocmData.GetResearchList ();
		if (!JSONObject.IsValid (researchList) || !JSONObject.IsValid (researchDescList)) {
			return researchDetail;
		}
		
		JSONObject research = researchList [researchId];		
		JSONObject researchDesc = researchDescList [researchId];
		
						
		ResearchBrief brief = GetResearchBrief (researchId);
		
		researchDetail.researchId = brief.researchId;
		researchDetail.categoryId = brief.categoryId;
		researchDetail.name = brief.name;
		
		researchDetail.desc = researchDesc ["desc"].str;
		researchDetail.level = brief.level;
		researchDetail.maxLevel = GameData.GetBasicFactor (21);

		int nextLevel;
		
		// At max level the next level stays at max, so the lookups below read the last entry. For
		// example, level 3 of max 10 reads entry index 3, which is level 4.
		if (researchDetail.level == researchDetail.maxLevel) {
			nextLevel = researchDetail.maxLevel;
		} else {
			nextLevel = researchDetail.level + 1;
		}
		
		researchDetail.nextLevel = nextLevel;
		
		researchDetail.nextLevelDesc = researchDesc ["level_desc"] [researchDetail.nextLevel - 1].str;
		
		// The table time for the next level is divided by 1 plus the research speed buff; see
		// CalcBounsedTime.
		researchDetail.buildTime = CalcBounsedTime ((int)research ["r"] ["r0"] [researchDetail.nextLevel - 1] ["a0"].number);
		
		researchDetail.iconUrl = brief.iconUrl;		
		
		researchDetail.status = ActionDetail.STATUS_IDEL;
		
		CheckRequirement req = DataUtil.ParseRequireList (research ["r"], researchDetail.level);
		
		researchDetail.require = req.Requirements;
		
		//check if the researching action exists
		List<ActionDetail> actionDetailList = ActionModel.GetActionDetailList (ACTION_MAIN.SCIENCE, 0, Const.CURRENT_BASE);
		
		// Only the first SCIENCE action is examined. Its finish time and id are copied even when
		// it belongs to another research, and bFind is set only when it is this one.
		bool bFind = false;
		if (actionDetailList.Count > 0) {				
			
			ActionDetail action = actionDetailList [0];
			
			researchDetail.finishTime = action.finishTime;
			researchDetail.queue_id = action.action_id;
			
			if (((ActionParamResearch)action.actionParam).researchId == researchDetail.researchId) {
				researchDetail.instantCost = 1;				//instant button show finishing 
				researchDetail.status = action.status;						
				bFind = true;				
			}				
		}	
		
		//if not, set status according to the requriements		
		if (!bFind) {
			switch (req.checkResult) {
			case (int)REQUIREMENT_STATUS.LACK_PRECONDITION:
				researchDetail.instantCost = 7;			//instant buttion hide
				break;		
			case (int)REQUIREMENT_STATUS.LACK_ITEM:
				researchDetail.instantCost = 6;
				break;
			case (int)REQUIREMENT_STATUS.LACK_RESOURCE:
				// Gems are charged only for time above the free instant allowance, plus gems for
				// the missing resources. For example, a 600 s build with 300 s free charges
				// TimeToGem(300); with 700 s free the floor of 1 s applies.
				int acceleratedTime = researchDetail.buildTime - GameData.GetFreeInstantTime ();
			
				if (acceleratedTime <= 0) {
					acceleratedTime = 1;	//research always should cost time, as rule
				}

				researchDetail.instantGem = DataUtil.TimeToGem (acceleratedTime) + DataUtil.ResourceToGem (researchDetail.require);
				// Code 4 when a SCIENCE action exists in this base, with its finish time copied;
				// code 5 when none does.
				if (actionDetailList.Count > 0) {	//Can start research

					ActionDetail action = actionDetailList [0];
					researchDetail.finishTime = action.finishTime;					
					researchDetail.instantCost = 4;
				} else {	//Too many actions
					researchDetail.instantCost = 5;
				}
				break;
			case (int)REQUIREMENT_STATUS.OK:
				int acceleratedTime2 = researchDetail.buildTime - GameData.GetFreeInstantTime ();
			
				if (acceleratedTime2 <= 0) {
					acceleratedTime2 = 1;	//research always should cost time, as rule
				}			
			
				// Same time pricing as the resource case but without resource gems; code 3 when a
				// SCIENCE action exists, 0 when none does.
				researchDetail.instantGem = DataUtil.TimeToGem (acceleratedTime2);
				if (actionDetailList.Count > 0) {
					ActionDetail action = actionDetailList [0];
					researchDetail.finishTime = action.finishTime;
					researchDetail.instantCost = 3;
				} else {					
					researchDetail.instantCost = 0;
				}
				break;
			}
		}
		
		return researchDetail;
	}
	
	/// <summary>
	/// True when the current base has any SCIENCE action, whichever research it is for.
	/// </summary>
	public static bool HasResearching ()
	{		
		List<ActionDetail> actionDetailList = ActionModel
			.GetActionDetailList (ACTION_MAIN.SCIENCE, 0, Const.CURRENT_BASE);
		
		return actionDetailList.Count > 0;	
	}
		
	/// <summary>
	/// Builds, but does not send, a research_upgrade request; the researchType argument is used as
	/// the research id. key3 carries the bonused build time for time speed-ups and the gem price
	/// otherwise, and key4 carries the experience.
	/// </summary>
	public static MdNetParam RequestResearchUpgrade (int researchType, int speedUpType)
	{
		
		ResearchDetail researchDetail = GetResearchDetail (researchType);		
		JSONObject researchList = GameData.GetResearchList ();
		JSONObject research = researchList [researchType];
		
		//upgrading time, before applying any bonus
		int baseUpgradingTimeUsed = 0;
		if (JSONObject.IsValid (research)) {
			// Experience uses the raw table time for the next level, not the buffed buildTime, and
			// stays 0 when the entry is not valid.
			baseUpgradingTimeUsed = (int)research ["r"] ["r0"] [researchDetail.nextLevel - 1] ["a0"].number;
		}
		
		int exp = DataUtil.BuildingTimeToExp (baseUpgradingTimeUsed);
		
		//instant get 
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "research_upgrade", 0, false);
		param.AddParam ("key0", speedUpType);		
		param.AddParam ("key1", researchType);
		param.AddParam ("key2", researchDetail.nextLevel);
		
		param.AddParam ("key3", 
			speedUpType == Const.INSTANT_TYPE_TIME ? researchDetail.buildTime : researchDetail.instantGem);
        
		param.AddParam ("key4", exp);
		param.AddParam ("key5", SoundConst.SOUND_UI_NORMAL);	
		return param;
	}
		
	//----------------------------------
	
	private static int CalcBounsedTime (int originTime)
	{
		
		
		// Divides by 1 plus the total buff and rounds up. With a 0.25 buff, 100 s becomes 80 s and
		// 101 s becomes 81 s (from 80.8).
		float bonusValue = BuffModel.GetTotalBuff ((int)BUFF_TYPE.RESEARCH_SPEED);
				
		return Mathf.CeilToInt(originTime / (1 + bonusValue));
	}			
}
