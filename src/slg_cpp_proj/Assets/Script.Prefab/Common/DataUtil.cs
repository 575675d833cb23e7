/*
 * Turns server and config JSON arrays into the game's typed records (rewards, requirements,
 * troops, resources, buildings, research) and derives display data such as icon names, titles and
 * gem or experience costs. Parsers read fixed array positions, then fill in names and icons from
 * DocmData, GameData and the model classes. For requirement checks, ParseRequireList calls
 * ParseRequire on each entry and sets one bit per unmet requirement type, then
 * GetRequireCheckResult reduces that mask to a single code; SetRequireListValues later sorts the
 * same requirements and writes them into UI rows. The only shared state is the speed-up price
 * table, which is filled on the first TimeToGem call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DataUtil {


	/// <summary>
	/// Entries with a negative id are dropped, which includes every entry whose type ParseReward
	/// does not handle, so the result can be shorter than the input; invalid data gives an empty
	/// list.
	/// </summary>
	public static List<Reward> ParseRewardList(JSONObject data){
		List<Reward> list = new List<Reward> ();

		if (JSONObject.IsValid (data)) {
						for (int i = 0; i < data.list.Count; ++i) {
								Reward reward = ParseReward (data [i]);
				if(reward.id>=0){
									list.Add (reward);
								}

						}
				}

		return list;
	}

	/// <summary>
	/// Reads a positional array [type, id, count, optional num2, optional num3]. Invalid input
	/// returns a Reward whose fields are left at their defaults.
	/// </summary>
	public static Reward ParseReward(JSONObject rewardData){
		Reward rw = new Reward ();
		if (JSONObject.IsValid (rewardData)) {
			rw.type=(int)rewardData[0].number;
			rw.id=(int)rewardData[1].number;
			rw.count=(int)rewardData[2].number;
			if(rewardData.list.Count>3){
				rw.num2=(int)rewardData[3].number;
				
			}
			if(rewardData.list.Count>4){
				rw.num3=(int)rewardData[4].number;
				
			}
			JSONObject itemDesc=null;
			// The type decides where icon, title and description come from; type 2 keeps only the
			// raw numbers.
			switch(rw.type){
			case 0:
				rw.icon=ItemModel.GetItemIconName(rw.id);
				
				itemDesc=ItemModel.GetItemDesc(rw.id);
				rw.title=JSONObject.IsValid(itemDesc) ? itemDesc["name"].str : string.Empty;
				rw.desc=JSONObject.IsValid(itemDesc) ? itemDesc["desc"].str : string.Empty;
				
				break;
			case 1:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,0);
				rw.title=DocmData.GetLabel(57);
				break;
			case 3:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.RESOURCE,rw.id);
				// The resource description list is indexed directly by id, so the id must be a
				// valid position in that list.
				itemDesc=DocmData.GetResourceDescList()[rw.id];
				rw.title=itemDesc["name"].str;
				
				rw.desc=itemDesc["name"].str;
				
				break;
			case 2:
				break;
			case 4:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,2);
				rw.title=DocmData.GetLabel(28);
				break;
			case 5:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.TROOP,rw.id);
				
				itemDesc=DocmData.GetTroopDescList()[rw.id];
				rw.title=itemDesc["name"].str;
				rw.desc=itemDesc["desc"].str;
				break;
			case 6:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.EXP,rw.id);
				
				rw.title=DocmData.GetLabel(29);
				break;
			case 15:
				rw.icon=DataUtil.GetIconName(ICON_TYPE.ALLIANC_GIFT, GameData.GetAllianceGiftIconId(rw.id));
				rw.title=DocmData.GetAllianceGiftType(rw.id);
				rw.desc=DocmData.GetAllianceGiftDesc(rw.id);
				break;
			default:
				// Marks an unhandled type so ParseRewardList filters it out.
				rw.id=-1;
				break;
			}
		}
		return rw;
	}

	/// <summary>
	/// Result code 0 only means that no unmet type hits a bit tested by GetRequireCheckResult;
	/// unmet requirements of other types still pass.
	/// </summary>
	public static bool IsRequireMeeted(JSONObject requireData, int requireIndex = 0, int page = -1, float buildTimeFactor = 0){
		return ParseRequireList(requireData,requireIndex,page,buildTimeFactor).checkResult==0;
	}


	/// <summary>
	/// "r0" holds objects with a0 (time), a1 (requirement list) and optional a2 (build id);
	/// "r1"/"r2" hold plain requirement lists, and requireIndex picks the same position in both.
	/// Invalid data or a negative index yields no requirements and checkResult 0.
	/// </summary>
	public static CheckRequirement ParseRequireList(JSONObject requireData, int requireIndex = 0, int page = -1, float buildTimeFactor = 0){
		int requireCheckResultFlag=0;
		List<Requirement> lackReqList=new List<Requirement>();
		CheckRequirement cr = new CheckRequirement();
		Requirement req = new Requirement ();
		if (JSONObject.IsValid (requireData) && requireIndex >= 0) {
			JSONObject reqA = requireData ["r0"];
			if(JSONObject.IsValid(reqA) && reqA.list.Count>requireIndex){
				JSONObject reqA2 = reqA[requireIndex];
				cr.reqTime=reqA2.HasField("a0")?(int)reqA2["a0"].number:0;
				if(reqA2.HasField("a2")){
					cr.reqBuildId=(int)reqA2["a2"].number;
				}
				JSONObject require = reqA2 ["a1"];

				for(int i=0;i<require.list.Count;++i){
					req=ParseRequire(require.list[i],buildTimeFactor);
					if(!req.enough){
						// Each unmet entry sets bit 1<<type; for example, an unmet type 3 sets 8
						// and an unmet type 0 sets 1.
						requireCheckResultFlag|=1<<req.type;
					}
					// Met and unmet entries are both kept, so the UI can show every row.
					lackReqList.Add(req);
				}
			}

			reqA = requireData ["r1"];
			// On page 0 outside the main base, the "r2" list is used in place of "r1".
			if(page==0 && !CityModel.IsMainBase()){reqA = requireData ["r2"]; }
			if(JSONObject.IsValid(reqA) && reqA.list.Count>requireIndex){
				JSONObject require = reqA[requireIndex];
				for(int i=0;i<require.list.Count;++i){
					req=ParseRequire(require.list[i],buildTimeFactor);
					if(!req.enough){
						requireCheckResultFlag|=1<<req.type;
					}
					lackReqList.Add(req);

				}
			}
		}

		cr.Requirements = lackReqList;
		cr.checkFlag = requireCheckResultFlag;
		cr.checkResult = 0;
		cr.checkResult=GetRequireCheckResult(cr.checkFlag);
		return cr;
	}
	/// <summary>
	/// Checks run in sequence and each one overwrites the last, so cmp2 bits outrank bit 1, and bit
	/// 1 outranks bit 8. Example: flag 9 (types 0 and 3 unmet) returns 2.
	/// </summary>
	static int GetRequireCheckResult(int checkFlag){
		int result = 0;
		int cmp2=94336;
		if ((checkFlag & 8)>0) {
			result=1;
		}
		if ((checkFlag & 1)>0) {
			result=2;
		}
		if ((checkFlag & cmp2)>0) {
			result=3;
		}
		return result;
	}
	/// <summary>
	/// reqData is [type, id, needed]. current comes from the model that matches the type; type 16
	/// and unknown types leave it at 0, so they count as enough only when needed is 0 or less.
	/// </summary>
	static Requirement ParseRequire(JSONObject reqData, float buildTimeFactor){
		long current_num = 0;
		Requirement rw = new Requirement ();
		rw.type = (int)reqData [0].number;
		rw.id = (int)reqData [1].number;
		rw.num = (int)reqData [2].number;
		rw.waiting = false;
		switch (rw.type) {
		case 0:
			current_num=ItemModel.GetItemOwn(rw.id);
			rw.name=DocmData.GetItemName(rw.id);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 19);
			break;
		case 7:
			current_num=UserData.GetCurrentBaseBasic(-1).BaseId;
			rw.name=DocmData.GetLabel(30);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 20);
			break;
		case 3:
			// The needed resource amount shrinks by the factor and is rounded up: 1001 with factor
			// 0.25 gives 1001/1.25 = 800.8, which becomes 801.
			rw.num=Mathf.CeilToInt(rw.num/(1+buildTimeFactor));
			current_num=ResourceModel.GetTotalResourceById(rw.id);
			rw.name=DocmData.GetResourceName(rw.id);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, rw.id);
			
			break;
		case 12:
			// Main-base buildings read their max level at Const.ONLINE_BASE_INDEX; other buildings
			// use the default overload.
			if(BuildingModel.IsMainBaseBuilding(rw.id)) {
				current_num=(long)BuildingModel.GetMaxLevel(rw.id,Const.ONLINE_BASE_INDEX);
			}else{
				current_num=(long)BuildingModel.GetMaxLevel(rw.id);
			}
			rw.name=DocmData.GetBuildingName(rw.id);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 16);
			break;
		case 13:
			current_num=(long)ResearchModel.GetLevel(rw.id);
			rw.name=DocmData.GetResearchName(rw.id);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.RESEARCH_TYPE, ResearchModel.GetResearchType(rw.id));
			break;
		case 14:
			current_num=UserData.GetUserLevel();
			rw.name=DocmData.GetLabel(31);
			rw.icon=DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 4);
			break;
		case 16:
			break;
		default:
				break;
		}


		rw.current=current_num;
		rw.enough =(rw.current >= rw.num) && true;

		return rw;
	}

	/// <summary>
	/// Row and requirement counts must match, otherwise it logs an error and leaves the UI
	/// unchanged. Sorting happens in place, so the caller's list is reordered too.
	/// </summary>
	public static void SetRequireListValues(List<Transform> requireLabelList, List<Requirement> requireList, bool isWorldMap=true){
		if (requireLabelList.Count != requireList.Count) {
			Debug.LogError("SetRequireListValues Count Error");
				return;
				}
		requireList.Sort((Requirement a,Requirement b) => {
			return GetRequireDisplayOrder(a).CompareTo(GetRequireDisplayOrder(b));
		});

		for (int i=0,length=requireList.Count; i<length; i++) {
			UITransform tf = new UITransform(requireLabelList[i]);
			Requirement r=requireList[i];
			// Type, id and current value are prepended to the row object's name through
			// Util.AddParam.
			requireLabelList[i].name= Util.AddParam(r.type)+Util.AddParam(r.id)+Util.AddParam(r.current)+ requireLabelList[i].name;
			// Level-style types 12, 13 and 14 are formatted through escaped label 1; other types
			// show plain numbers.
			switch(r.type){
			case 12:
			case 13:
			case 14:

				tf["need_desc"].text=DocmData.GetEscLabel(1,r.num.ToString());
				tf["need_judge_desc"].text=DocmData.GetEscLabel(1,r.current.ToString());
				break;
			default:
				tf["need_desc"].text=r.num.ToString();
				tf["need_judge_desc"].text=r.current.ToString();
				break;
			}
			// Type 14 uses the second label slot, which has no icon; all other types show the
			// icon, limited to size 30.
			switch(r.type){
			case 14:
				tf["need_type2"].text=r.name;
				tf["need_type2"].active=true;
				tf["need_type1"].active=false;
				break;
			default :
				tf["need_type1"].text=r.name;
				tf["need_type1"].active=true;
				tf["need_type1"]["bg"].icon=r.icon;
				tf["need_type1"]["bg"].limit_tex_size=30;
				tf["need_type2"].active=false;
				break;
			}
			// Every state element is reset before one is chosen, so a reused row does not keep the
			// previous state.
			tf["requirement_guide"].active=false;
			tf["need_judge"]["lack_bg"].active=true;
			tf["need_judge"]["right_bg"].active=true;
			// Waiting takes precedence over enough. ParseRequire always sets waiting to false, so
			// only callers that change it get the yellow state.
			if(r.waiting){
				tf["need_judge"]["lack_bg"].active=false;
				tf["need_judge_desc"].color=UiUtil.GetEnumColor((int)EnumColor.Yellow);
			}else if(r.enough){
				tf["need_judge"]["lack_bg"].active=false;
				tf["need_judge_desc"].color=UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
			}else{
					tf["need_judge"]["right_bg"].active=false;
					tf["need_judge_desc"].color=UiUtil.GetEnumColor((int)EnumColor.Red);
					if(r.type==13 || r.type==12){
						tf["requirement_guide"].active=true;
					}
				}

			// Outside the world map, the guide button stays hidden even for unmet building or
			// research requirements.
			if(!isWorldMap){ tf["requirement_guide"].active=false;}
		}
	}

	/// <summary>
	/// Lower values sort first, and every unmet entry gets -10000, so all unmet rows come before
	/// met ones. Within each group the order is type 0, 14, 13, 12, 3, and then 7 and other types.
	/// Example: an unmet resource (-10001) sorts before a met item (-6).
	/// </summary>
	static int GetRequireDisplayOrder(Requirement require){
		int order = 0;
		if (!require.enough) {
			order-=10000;
		}
		switch (require.type) {
		case 7:
			break;
		case 3:
			order-=1;
			break;
		case 12:
			order-=2;
			break;
		case 13:
			order-=3;
			break;
		case 14:
			order-=5;
			break;
		case 0:
			order-=6;
			break;
		default:
			break;
		}
		return order;
	}
		public struct SpeedUpItem{
			public int min;
			public int gem;
			public SpeedUpItem(int _min,int _gem){
				min=_min;
				gem=_gem;
			}
		}
		/// <summary>
		/// Bundles are listed in ascending minutes; TimeOptimizeGem starts from the last (largest)
		/// entry and steps down by index, so it depends on this order.
		/// </summary>
		static List<SpeedUpItem> speedUpList = new List<SpeedUpItem>();
		public static int TimeToGem(int time){
			if (speedUpList.Count == 0) {
								speedUpList.Add (new SpeedUpItem (1, 10));
								speedUpList.Add (new SpeedUpItem (3, 20));
								speedUpList.Add (new SpeedUpItem (5, 30));
								speedUpList.Add (new SpeedUpItem (15, 50));
								speedUpList.Add (new SpeedUpItem (30, 80));
								speedUpList.Add (new SpeedUpItem (60, 100));
								speedUpList.Add (new SpeedUpItem (150, 200));
								speedUpList.Add (new SpeedUpItem (480, 500));
								speedUpList.Add (new SpeedUpItem (900, 800));
								speedUpList.Add (new SpeedUpItem (1440, 1200));
				}
			// Seconds are rounded up to whole minutes: 61 s becomes 2.
			time=Mathf.CeilToInt(time/60.0f);
			int gem=TimeOptimizeGem(time,speedUpList.Count-1);
			return gem;
		}
		/// <summary>
		/// Uses the bundle at index as many times as it fits, then pays for the remainder with
		/// whichever is cheaper: smaller bundles (recursively) or one more of this bundle. Trace
		/// for 7 min: the 5-min bundle costs 30 and leaves 2; two 1-min bundles (20) tie with one
		/// 3-min bundle (20); total 50, which no larger bundle beats. Zero or negative time costs
		/// 0.
		/// </summary>
		static int TimeOptimizeGem(int time, int index){
		int gem = 0; 
			if (time > 0 && index >= 0 && index < speedUpList.Count) {
				SpeedUpItem sp = speedUpList [index];
				while (time >= sp.min) {
						time -= sp.min;
						gem += sp.gem;
				}
				if (time > 0) {
					if(index>0){
						gem += Mathf.Min(TimeOptimizeGem (time, index - 1),sp.gem);
					}else{
						gem += sp.gem;
					}
				}
			}
			return gem;
		}

	/// <summary>
	/// Only type 3 requirements count; their total is divided by basic factor 18 and rounded up.
	/// Example: 2500 with a factor of 1000 gives 3.
	/// </summary>
	public static int ResourceToGem(List<Requirement> reqList){
		int gem=0;
		Requirement req;
		long resource = 0;
		for (int i=0; i<reqList.Count; i++) {
			req = reqList[i];
			if( req.type==3){
				resource += req.num;
			}
		}
		gem = Mathf.CeilToInt((float)resource / (float)GameData.GetBasicFactor(18));

		return gem;
	}


	/// <summary>
	/// Building time rounds up, while TrainTimeToExp rounds to nearest; both return 0 once UserData
	/// reports the experience cap.
	/// </summary>
	public static int BuildingTimeToExp(int time){
		int exp = Mathf.CeilToInt((float)time / (float)GameData.GetBasicFactor(16));
		if (UserData.IsUpperLimitExp()) {
			exp=0;
		}

		return exp;
	}
	public static int TrainTimeToExp(int time){
		int exp=Mathf.RoundToInt((float)time / (float)GameData.GetBasicFactor(17));
		if (UserData.IsUpperLimitExp()) {
			exp=0;
		}
		return exp;
	}

	/// <summary>
	/// The factor row's a0 names a building, and that building's highest level across all bases
	/// selects a1[level-1]; for example, level 3 reads a1[2]. Level 0 returns 0 without logging;
	/// missing data logs an error and returns 0.
	/// </summary>
	public static int GetBuildFactor(int factor_id){
		JSONObject buildFactors = GameData.GetBuildFactor ();
		if (JSONObject.IsValid(buildFactors) && buildFactors.list.Count > factor_id) {
			JSONObject factors  = buildFactors [factor_id];
			int eff_id= (int)factors["a0"].number;
			int maxLevel = BuildingModel.GetMaxLevelInAll (eff_id);
			if(maxLevel==0){return 0;}
			if(JSONObject.IsValid(factors["a1"]) && factors["a1"].list.Count>=maxLevel){
				return (int)factors["a1"][maxLevel-1].number;
			}
		}
		Debug.LogError ("not build factor: factor_id: "+factor_id);
			return 0;
	}

	/// <summary>
	/// Same lookup as the overload above, but with a level supplied by the caller.
	/// </summary>
	public static int GetBuildFactor(int factor_id,int level){
		JSONObject buildFactors = GameData.GetBuildFactor ();
		if (JSONObject.IsValid(buildFactors) && buildFactors.list.Count > factor_id) {
			JSONObject factors  = buildFactors [factor_id];
			if(level==0){return 0;}
			if(JSONObject.IsValid(factors["a1"]) && factors["a1"].list.Count>=level){
				return (int)factors["a1"][level-1].number;
			}
		}
		Debug.LogError ("not build factor: factor_id: "+factor_id);
		return 0;
	}



	public static string GetIconName(ICON_TYPE icon,int sub_id){
		return GetIconName ((int)icon, sub_id);
	}
	/// <summary>
	/// For icon types 37 and 38, sub_id is shifted down by 3, so 37 with 5 gives "37-2"; other
	/// types give "type-sub" unchanged.
	/// </summary>
	public static string GetIconName(int icon_type,int sub_id){
		if (icon_type == 37 || icon_type == 38 ) { 
				sub_id = sub_id - 4 + 1;
		}
		return string.Empty + icon_type + "-" + sub_id;
	}

	/// <summary>
	/// troops holds counts indexed by troop id. Only the first 14 positions are read and zero
	/// counts are skipped; score and rank come from the troop config's a.a4 and a.a1, and the
	/// result is sorted by rank ascending.
	/// </summary>
	public static List<TroopSize> ParseTroopList(JSONObject troops){
		List<TroopSize> teamDataList = new List<TroopSize>();
		JSONObject troopList = GameData.GetTroopList ();
		if (JSONObject.IsValid (troopList) && JSONObject.IsValid(troops) && troops.type == JSONObject.Type.ARRAY) {
						for (int i=0,length=troops.list.Count; i<length; i++) {
				if( i>=14 ){continue;}
								int teamSize = (int)troops [i].number;
								if (teamSize > 0) {
										TroopSize troopSizeItem = new TroopSize ();
										troopSizeItem.id = i;
										troopSizeItem.num = teamSize;
										troopSizeItem.score = (int)troopList [i] ["a"] ["a4"].number;
										troopSizeItem.icon = DataUtil.GetIconName(ICON_TYPE.TROOP, troopSizeItem.id);
										troopSizeItem.name = DocmData.GetTroopName (troopSizeItem.id);
						troopSizeItem.rank=(int)troopList [i] ["a"] ["a1"].number;
										teamDataList.Add (troopSizeItem);
								}
						}
				}
		teamDataList.Sort (new System.Comparison<TroopSize> ((TroopSize a, TroopSize b) => {
			return a.rank.CompareTo(b.rank);
				}));
		return teamDataList;
	}

	public static int GetTotalTroopNum(List<TroopSize> troops){
		int total=0;
		foreach(TroopSize ts in troops){
			total+=ts.num;
		}
		return total;
	}

	/// <summary>
	/// Every position is kept, including zero counts, and the array index is the resource id.
	/// ParseScoutResourceList differs only in using the larger RESOURCE icon.
	/// </summary>
	public static List<Resource> ParseResourceList(JSONObject resources){
		List<Resource> resourceDataList = new List<Resource>();
		JSONObject resourceDescList = DocmData.GetResourceDescList();
		if (JSONObject.IsValid (resourceDescList) && JSONObject.IsValid(resources) && resources.type == JSONObject.Type.ARRAY) {
						for (int k=0,length=resources.list.Count; k<length; k++) {
								Resource resource = new Resource ();
								resource.resourceId = k;
								resource.name = resourceDescList [k] ["name"].str;
								resource.count = (int)resources [k].number;
								resource.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESOURCE_MIN_ICON, resource.resourceId);
								resourceDataList.Add (resource);
						}
				}
		return resourceDataList;
	}
	public static List<Resource> ParseScoutResourceList(JSONObject resources){
		List<Resource> resourceDataList = new List<Resource>();
		JSONObject resourceDescList = DocmData.GetResourceDescList();
		if (JSONObject.IsValid (resourceDescList) && JSONObject.IsValid(resources) && resources.type == JSONObject.Type.ARRAY) {
			for (int k=0,length=resources.list.Count; k<length; k++) {
				Resource resource = new Resource ();
				resource.resourceId = k;
				resource.name = resourceDescList [k] ["name"].str;
				resource.count = (int)resources [k].number;
				resource.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resource.resourceId);
				resourceDataList.Add (resource);
			}
		}
		return resourceDataList;
	}
	


	/// <summary>
	/// Each value in the object is [building_id, count], and keys are used only to reach the
	/// values. Desc and config are looked up by the id as a string, and the result is sorted by
	/// building id.
	/// </summary>
	public static List<BuildingBasic> ParseBuildingBasicList(JSONObject buildBasicDataBox){
		List<BuildingBasic> buildBasicDataList = new List<BuildingBasic>();
		JSONObject buildingList = GameData.GetBuildingList ();
		JSONObject buildingDescList = DocmData.GetBuildingList ();
		if (JSONObject.IsValid (buildingDescList) && JSONObject.IsValid (buildingList) && JSONObject.IsValid(buildBasicDataBox) && buildBasicDataBox.type == JSONObject.Type.OBJECT) {
						for (int i=0,j=buildBasicDataBox.keys.Count; i<j; i++) {
								BuildingBasic buildBasicItem = new BuildingBasic ();
								JSONObject buildBasicData = buildBasicDataBox [buildBasicDataBox.keys [i]];
								buildBasicItem.building_id = (int)buildBasicData [0].number;
								buildBasicItem.building_num = (int)buildBasicData [1].number;
								buildBasicItem.name = buildingDescList [buildBasicItem.building_id.ToString ()] ["name"].str;
								buildBasicItem.icon_id = DataUtil.GetIconName(ICON_TYPE.BUILDING,(int)buildingList [buildBasicItem.building_id.ToString ()] ["a"] ["a6"].number);
								buildBasicDataList.Add (buildBasicItem);
						}
				}
		buildBasicDataList.Sort (new System.Comparison<BuildingBasic> ((BuildingBasic a, BuildingBasic b) => {
			return a.building_id.CompareTo(b.building_id);
		}));
		return buildBasicDataList;
	}

	/// <summary>
	/// researchListData holds levels indexed by research id; only researched entries (level &gt; 0)
	/// are returned.
	/// </summary>
	public static List<ResearchBasic> ParseResearchBasicList(JSONObject researchListData){
		List<ResearchBasic> researchBasicDataList = new List<ResearchBasic>();
		JSONObject researchList = GameData.GetResearchList ();
		JSONObject researchDescList = DocmData.GetResearchList ();
		if (JSONObject.IsValid (researchDescList) && JSONObject.IsValid (researchList) && JSONObject.IsValid(researchListData) && researchListData.type == JSONObject.Type.ARRAY) {
						for (int i=0,t=researchListData.list.Count; i<t; i++) {
								int level = (int)researchListData [i].number;
				if(level>0){
								ResearchBasic researchBasicItem = new ResearchBasic ();
								researchBasicItem.researchId = i;
								researchBasicItem.name = researchDescList [researchBasicItem.researchId] ["name"].str;
								researchBasicItem.level = level;
								researchBasicItem.castleLevel = (int)researchList [researchBasicItem.researchId] ["a"] ["a2"].number;
								researchBasicItem.iconUrl = GetIconName(ICON_TYPE.RESEARCH,researchBasicItem.researchId);
								researchBasicDataList.Add (researchBasicItem);
						}
				}
		}
		return researchBasicDataList;
	}

	/// <summary>
	/// Inverse of CoordToId: 123456 gives (123, 456). The round trip only holds while y stays
	/// within 0..999.
	/// </summary>
	public static Coord IdToCoord(int id){
		return new Coord {x=id/1000,y=id%1000};
	}
	public static int CoordToId(Coord coord){
		return coord.x*1000+coord.y;
	}
	public static int CoordToId(int x,int y){
		return x*1000+y;
	}
	/// <summary>
	/// Quotes and the platform newline become placeholder tokens; ReFormatString swaps them back.
	/// </summary>
	public static string FormatString(string str){
		str = str.Replace ("\"","$QUOTATION$");
		str = str.Replace (System.Environment.NewLine,"$RETURN$");
		return str;
	}
	public static string ReFormatString(string str){
		str = str.Replace ("$QUOTATION$","\"");
		str = str.Replace ("$RETURN$",System.Environment.NewLine);
		return str;
	}

}
