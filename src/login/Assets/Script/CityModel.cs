/*
 * Tracks which base the player is viewing and turns that base's building data into per-slot view
 * records. SwitchBase sets the current base and loads its slot layout JSON. GetOneSpaceInfoByTask
 * merges that layout with the svr_city_list table and the action list, giving each slot a status,
 * building, ribbon length, animation and bubble. GetSpaceInfo rebuilds all slots and refreshes the
 * mSpaceInfos cache, which GetChangeSpaceInfo diffs against, so it must run after each switch
 * before any diff. Coordinate helpers pack map positions into ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityModel {

	public CityModel() {}

	/// <summary>
	/// Index of the base being shown; Init resets it to 0.
	/// </summary>
	private static int mCurrentBaseId = 0;
	/// <summary>
	/// Stays -1 until SetSceneBaseId copies the current base.
	/// </summary>
	private static int mSceneBaseId   = -1;
	private static string FileDir     = "prefab/scene/MainScene/";
	/// <summary>
	/// Slot layout for the current base, replaced on each switch. BUILDING_BUBBLE_POS is loaded
	/// once and shared by all bases.
	/// </summary>
	private static JSONObject SCENE_SPACE_POS = null;
	private static JSONObject BUILDING_BUBBLE_POS = null;
	/// <summary>
	/// Slot records from the last GetSpaceInfo, indexed by slot id. GetChangeSpaceInfo uses them as
	/// its baseline.
	/// </summary>
	private static BetterList<SpaceInfo> mSpaceInfos = new BetterList<SpaceInfo>();

	//通过基础城，目前切换成功的城的信息
	private static BetterList<BaseBasic> mBaseBasics = new BetterList<BaseBasic>();

	//初始化
	public static int Init() {
		// Emptying the snapshot makes the next CheckCityChange refill it instead of diffing.
		mBaseBasics.Clear();
		SwitchBase(0);
		mSceneBaseId = -1;
		return 0;
	}

	public static void SwitchBase(int id) {
		mCurrentBaseId = id;
		ReadSceneSpacePos(mCurrentBaseId);
		// Clears the cache, so GetSpaceInfo must run for the new base before GetChangeSpaceInfo.
		mSpaceInfos.Clear();
	}

	public static int CurrentBase() {
		return mCurrentBaseId;
	}

	public static void SetSceneBaseId() {
		mSceneBaseId = CityModel.CurrentBase();
	}

	public static int GetSceneBaseId() {
		return mSceneBaseId;
	}

	public static bool IsMainBase() {
		return mCurrentBaseId == Const.ONLINE_BASE_INDEX;
	}

	public static bool IsMainBase(Coord coord) {
		// Uses DataUtil.CoordToId, not this class's CoordToId, to find the base at the coordinate.
		int baseId = UserData.GetBaseIdByCoord(DataUtil.CoordToId(coord));
		return baseId == Const.ONLINE_BASE_INDEX;
	}

	//监测是否已经切换成功
	public static void CheckCityChange() {
		//重新切换前请求前一座城土地表数据
		List<BaseBasic> baseBasicList = UserData.GetBaseBasicList();
		// The first call after Init only records the list, with no map refresh and no broadcast.
		if (mBaseBasics.size == 0) {
			for(int i = 0; i < baseBasicList.Count; i++){
				mBaseBasics.Add(baseBasicList[i]);
			}
		}else{
			bool hasChange = false;
			for(int i = 0; i < baseBasicList.Count; i++){
				if(i < mBaseBasics.size){
					// A changed entry refreshes both its old and new positions and replaces the
					// snapshot entry. An added entry refreshes its own position. A single
					// broadcast covers all changes.
					if(mBaseBasics[i] != baseBasicList[i]){
						MapModel.Fresh(mBaseBasics[i].Pos);
						MapModel.Fresh(baseBasicList[i].Pos);
						mBaseBasics[i] = baseBasicList[i];
						hasChange = true;
					}
				}else{
					mBaseBasics.Add(baseBasicList[i]);
					MapModel.Fresh(mBaseBasics[i].Pos);
					hasChange = true;
				}
			}
			if(hasChange){
				MsgManager.Broadcast("system:action_logic_get_map", new System.Collections.Hashtable());
			}
		}
	}

	private static void ReadSceneSpacePos(int baseId) {
		TextAsset asset = ResourceManager.Load(FileDir + "SpacePos" + baseId) as TextAsset;
		// Falls back to SpacePos1 when this base's file is missing. If both are missing, the
		// previous layout stays loaded.
		if (asset == null) {
			baseId = 1;
			asset = ResourceManager.Load(FileDir + "SpacePos" + baseId) as TextAsset;
		}
		if (asset != null) {
			SCENE_SPACE_POS = new JSONObject(asset.text);
		}
		// Bubble offsets do not depend on the base, so they load on the first call that finds the
		// file.
		if (BUILDING_BUBBLE_POS == null) {
			asset = ResourceManager.Load(FileDir + "BuildingBubblePos") as TextAsset;
			if(asset != null) {
				BUILDING_BUBBLE_POS = new JSONObject(asset.text);
			}
		}
	}

	//根据ID获取 2D坐标点
	private static SpacePosition GetSpacePosById(int spaceId) {
		// An id missing from the layout gives a default SpacePosition. Coordinates are stored as
		// strings and parsed with float.Parse.
		JSONObject datas = SCENE_SPACE_POS["value"];
		SpacePosition pos = new SpacePosition();
		if (datas != null && datas.HasField(spaceId.ToString())) {
			pos.SpaceId = (int)datas[spaceId.ToString()]["id"].number;
			pos.AreaType = (int)datas[spaceId.ToString()]["area_type"].number;
			pos.lockState = (int)datas[spaceId.ToString()]["lock_state"].number;
			float x = float.Parse(datas[spaceId.ToString()]["pos"]["x"].str);
			float y = float.Parse(datas[spaceId.ToString()]["pos"]["y"].str);
			float z = float.Parse(datas[spaceId.ToString()]["pos"]["z"].str);
			pos.position = new Vector3(x, y, z);
		}
		return pos;
	}

	public static int GetSpaceCount() {
		// Returns 0 when no layout is loaded or it has no count, so the slot loops do not run.
		if (JSONObject.IsValid(SCENE_SPACE_POS)&& SCENE_SPACE_POS.HasField("count")) {
			return (int)(SCENE_SPACE_POS["count"].number);
		}
		return 0;
	}

	//获取车位信息，用于显示建筑
	public static List<SpaceInfo> GetSpaceInfo() {
		List<SpaceInfo> list = new List<SpaceInfo>();
		// These actions are matched to slots below to mark work in progress.
		List<ActionDetail> actList = ActionModel.GetActionDetailList(0, 0, mCurrentBaseId);
		//获取推荐的车位
		int recommendPosId = QuestModel.GetRecommendedBuildingPos();
		// The cache is rebuilt in slot order, so mSpaceInfos[i] lines up with slot i.
		mSpaceInfos.Clear();

		for (int i = 0; i < GetSpaceCount(); i++) {
			SpaceInfo spaceInfo = GetOneSpaceInfoByTask(i, actList, recommendPosId);
			list.Add(spaceInfo);
			mSpaceInfos.Add(spaceInfo);
		}
		return list;
	}

	//获取车位的最新信息
	public static SpaceInfo GetOneSpaceInfo(int posId) {
		List<ActionDetail> actList = ActionModel.GetActionDetailList(0, 0, mCurrentBaseId);
		return GetOneSpaceInfoByTask(posId, actList, QuestModel.GetRecommendedBuildingPos());
	}

	//获取车位已经变化的数据
	public static BetterList<SpaceInfo> GetChangeSpaceInfo(){
		List<ActionDetail> actList = ActionModel.GetActionDetailList(0, 0, mCurrentBaseId);
		BetterList<SpaceInfo> list = new BetterList<SpaceInfo>();

		//获取推荐的车位
		int recommendPosId = QuestModel.GetRecommendedBuildingPos();
		for (int i = 0; i < GetSpaceCount(); i++) {
			SpaceInfo spaceInfo = GetOneSpaceInfoByTask(i, actList, recommendPosId);
			// Reads mSpaceInfos by slot index, relying on GetSpaceInfo having filled it for the
			// same layout. Only differing slots are stored back and returned.
			if(CheckTwoSpaceInfo(spaceInfo, mSpaceInfos[i])){
				mSpaceInfos[i] = spaceInfo;
				list.Add(spaceInfo);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true when any of the seven listed fields differ. LeftTime, position and BubblePos
	/// are not compared.
	/// </summary>
	public static bool CheckTwoSpaceInfo(SpaceInfo t1, SpaceInfo t2){
		if (t1.type != t2.type || t1.level != t2.level || t1.status != t2.status 
		    || t1.ExtraAnimation != t2.ExtraAnimation || t1.HasConditionBuilding != t2.HasConditionBuilding
		    || t1.ExtraBubbleId != t2.ExtraBubbleId || t1.IsRecommended != t2.IsRecommended){
			return true;
		}
		return false;
	}

	//获取车位的建筑信息
	private static SpaceInfo GetOneSpaceInfoByTask(int posId, List<ActionDetail> actList, int recommendPosId) {
		SpacePosition pos = GetSpacePosById(posId);
		SpaceInfo spaceInfo = new SpaceInfo();
		spaceInfo.conId = posId;
		spaceInfo.position = pos;
		spaceInfo.HasConditionBuilding = false;

		bool lockState = IsSpaceLock(pos);
		if (lockState) {
			// 未开启
			spaceInfo.status = 0;
		}else{
			DataTable info = DataManager.GetTable("svr_city_list");
			if(info == null){
				spaceInfo.status = 0;
				return spaceInfo;
			}
			JSONObject json = info.json;
			JSONObject city = json;
			for(int j = 0; j < city.list.Count; j++) {
				JSONObject city_base = city[j];
				// Only the entry at the current base index is read, and the loop stops there.
				if(j == mCurrentBaseId) {
					JSONObject building = city_base["building"];
					spaceInfo.level = 0;
					//如果已经有建筑
					if (building.HasField(spaceInfo.conId.ToString())) {
						JSONObject bui = building[spaceInfo.conId.ToString()];
						spaceInfo.type = (int)bui[0].number;
						// BuildType comes from field a6 of the building config and later forms
						// part of the bubble position key.
						spaceInfo.BuildType = (int)GameData.GetBuilding(spaceInfo.type)["a"]["a6"].number;
						spaceInfo.level = (int)bui[1].number;
						spaceInfo.status = 3;
					}else{
						//如果没有建筑   可建状态
						spaceInfo.status = 1;
					}
					break;
				}
			}
			//车位上正在拆除的建筑或者建造中的建筑
			for (int j = 0; j < actList.Count; j++) {
				ActionDetail adBui = actList[j];
				ActionParamBuild buildPar = (ActionParamBuild)adBui.actionParam;
				if (buildPar.baseId == posId) {
					spaceInfo.status = 2;
					spaceInfo.LeftTime = adBui.finishTime - TimerManager.GameTime();
					spaceInfo.type = buildPar.buildingType;
					spaceInfo.BuildType = (int)GameData.GetBuilding(spaceInfo.type)["a"]["a6"].number;
					break;
				}
			}
			//设置表情的类型。
			if (spaceInfo.type == 13 || spaceInfo.type == 10 ||
				spaceInfo.type == 12 || spaceInfo.type == 11 ||
				spaceInfo.type == 15 || spaceInfo.type == 14 ||
				spaceInfo.type == 122 || spaceInfo.type == 119 ||
				spaceInfo.type == 121 || spaceInfo.type == 120 ||
				spaceInfo.type == 124 || spaceInfo.type == 123) {
				spaceInfo.RibbonLength = Mathf.CeilToInt(spaceInfo.level / 5f);
				spaceInfo.RibbonLength = Mathf.Clamp(spaceInfo.RibbonLength, 1, 2);
			} else {
				spaceInfo.RibbonLength = Mathf.CeilToInt(spaceInfo.level / 2.5f);
				spaceInfo.RibbonLength = Mathf.Clamp(spaceInfo.RibbonLength, 1, 4);
			}
			//建筑有动画加载
			if (spaceInfo.status == 3) {
				spaceInfo.ExtraAnimation = CheckExtraAnimation(spaceInfo.type, ref spaceInfo.IsLoop);
				spaceInfo.ExtraBubbleId = CheckExtraBubble(ref spaceInfo);
				//如果满足建造条件，标记为可建并判断是否推荐
				if(BuildingModel.IsMeetPrecondition(spaceInfo.type, spaceInfo.level)){
					spaceInfo.HasConditionBuilding = true;
					spaceInfo.IsRecommended = recommendPosId == spaceInfo.position.SpaceId;
				}
			}
		}
		return spaceInfo;
	}

	//判断这个位置是不是装锁的
	private static bool IsSpaceLock(SpacePosition pos) {
		// Only main-base slots listed in the space-open JSON can lock. A slot stays locked while
		// the max level of building index 0 is below level index 1. Example: entry [3, 5] with max
		// level 4 is locked.
		bool state = false;
		if (!IsMainBase()) {
			return state;
		}
		JSONObject SpaceLockJson = GameData.GetSpaceOpenJson();
		if (!JSONObject.IsValid(SpaceLockJson)) {
			return state;
		}
		if (!SpaceLockJson.HasField(pos.SpaceId.ToString())) {
			return state;
		}
		JSONObject data = SpaceLockJson[pos.SpaceId.ToString()];
		int open_build = (int)data[0].number;
		int open_level = (int)data[1].number;
		if (open_level > BuildingModel.GetMaxLevel(open_build)) {
			state = true;
		}
		return state;
	}

	//加入气泡动画，每一次刷新都会重新计算气泡
	private static int CheckExtraBubble(ref SpaceInfo spaceInfo) {
		// Returns -1 for no bubble, or 1 or 2. Each resource building pair reads the activeStatus
		// of house 0 to 5, and houses 4 and 5 also give bubble 1 for statuses 1 and 4.
		int bubbleId = -1;
		int resNum = 0;
		switch (spaceInfo.type) {
		case 4:
			//在科技馆研究完成时显示气泡
			if (!ResearchModel.HasResearching() && ResearchModel.HasCanResearch()) {
				bubbleId = 1;
			}
			break;
		case 7:
			//有伤兵需要治疗时
			if (HospitalModel.HasWoundedTroop()) {
				bubbleId = 1;
			}
			break;
		case 16:
			//有牺牲或者有受伤的英雄时显示气泡提示
			if (AltarModel.HasDied() || HeroModel.GetDeadHeroList().Count > 0) {
				bubbleId = 1;
			}
			break;
		case 13:
		case 122:
			resNum = ResourceModel.GetResourceHouseBrief(3).activeStatus;
			if (resNum == 3) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		case 12:
		case 121:
			resNum = ResourceModel.GetResourceHouseBrief(2).activeStatus;
			if (resNum == 3) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		case 10:
		case 119:
			resNum = ResourceModel.GetResourceHouseBrief(0).activeStatus;
			if (resNum == 3) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		case 11:
		case 120:
			resNum = ResourceModel.GetResourceHouseBrief(1).activeStatus;
			if (resNum == 3) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		case 14:
		case 123:
			resNum = ResourceModel.GetResourceHouseBrief(4).activeStatus;
			if (resNum == 3 || resNum == 4 || resNum == 1) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		case 15:
		case 124:
			resNum = ResourceModel.GetResourceHouseBrief(5).activeStatus;
			if (resNum == 3 || resNum == 4 || resNum == 1) {
				bubbleId = 1;
			} else if (resNum == 2) {
				bubbleId = 2;
			}
			break;
		}

		spaceInfo.BubblePos = new Vector2(0,0);
		// The key joins BuildType and RibbonLength, so BuildType 3 with ribbon 2 gives "3-2".
		// BubblePos stays (0, 0) when there is no bubble or no entry.
		string key = spaceInfo.BuildType + "-" + spaceInfo.RibbonLength;
		if(bubbleId > 0 && JSONObject.IsValid(BUILDING_BUBBLE_POS) && BUILDING_BUBBLE_POS.HasField(key)){
			spaceInfo.BubblePos.x = (float)BUILDING_BUBBLE_POS[key]["x"].number;
			spaceInfo.BubblePos.y = (float)BUILDING_BUBBLE_POS[key]["y"].number;
		}
		return bubbleId;
	}

	//加入建筑动画
	private static int CheckExtraAnimation(int buildId, ref bool isLoop) {
		int animId = -1;
		List<ActionDetail> actList = new List<ActionDetail>();
		isLoop = false;
		switch (buildId) {
		case 4:
			//有科技馆，则建筑循环加动画
			if (ResearchModel.HasResearching()) {
				animId = 1;
			}
			break;
		case 2:
		case 117:
			//兵营和马厩招募士兵循环
			actList = ActionModel.GetActionDetailList(2, 0, mCurrentBaseId);
			if (actList.Count > 0) {
				animId = 1;
			}
			break;
		case 5:
			//敌方接近视野时，循环警戒引导
			actList = WatchTowerModel.GetUnfriendlyList();
			if (actList.Count > 0) {
				animId = 1;
			}
			break;
		case 7:
			//有伤兵需要治疗时，为建筑加动画
			if (HospitalModel.HasWoundedTroop()) {
				animId = 1;
			}
			break;
		case 16:
			//祭坛死亡到24时间内，为建筑循环加动画
			if (AltarModel.HasDied() || HeroModel.GetDeadHeroList().Count > 0) {
				animId = 1;
			}
			break;
		case 13:
		case 122:
			animId = GetResourceExtraAnimation(3);
			break;
		case 12:
		case 121:
			animId = GetResourceExtraAnimation(2);
			break;
		case 10:
		case 119:
			animId = GetResourceExtraAnimation(0);
			break;
		case 11:
		case 120:
			animId = GetResourceExtraAnimation(1);
			break;
		case 123:
			animId = GetResourceExtraAnimation(4);
			break;
		case 124:
			animId = GetResourceExtraAnimation(5);
			break;
		}
		return animId;
	}

	//计算资源建筑是否会发生动画
	private static int GetResourceExtraAnimation(int resType){
		int aniId = -1;
		ResourceListBrief resources = ResourceModel.GetResourceListBrief();
		int maxTime = resources.StorageTime;
		int num = 0;
		long max = 0;
		ResourceBonusDetail rInfo = new ResourceBonusDetail();
		foreach (ResourceItemBrief item in resources.resourceInfos) {
			if(item.type == resType){
				num = (int)item.resourceTotalAmount;
				max = item.resourceUpkeep;
				break;
			}
		}

		if(maxTime > 0 && num > max){
			if(resType == 4){
				rInfo = CastleModel.GetResourceBonusDetailById(resType);
				if(rInfo.WildType == 4){
					// && binds before ||, so both alternatives need WildRes 0, plus either
					// WildPoint at or before game time or WildTime not above 0.
					if(rInfo.WildRes == 0 && rInfo.WildPoint <= TimerManager.GameTime() || rInfo.WildRes == 0 && rInfo.WildTime <= 0){
						aniId = 1;
					}
				}else{
					aniId = 1;
				}
			}else if(resType == 5){
				rInfo = CastleModel.GetResourceBonusDetailById(resType);
				if(rInfo.WildType == 5){
					if(rInfo.WildRes == 0 && rInfo.WildPoint <= TimerManager.GameTime() || rInfo.WildRes == 0 && rInfo.WildTime <= 0){
						aniId = 1;
					}
				}else{
					aniId = 1;
				}
			}
		}else{
			aniId = 1;
		}
		return aniId;
	}

	//获取建筑的ID所在的领地号
	public static int GetBuildSpaceId(int buildingId) {
		int SpaceId = -1;
		// Each lookup rebuilds every slot through GetSpaceInfo, which also resets the mSpaceInfos
		// baseline. Returns the first matching slot id, or -1.
		List<SpaceInfo> SpaceInfos = GetSpaceInfo();
		for (int i = 0; i < SpaceInfos.Count; i++) {
			if (SpaceInfos[i].type == buildingId) {
				SpaceId = SpaceInfos[i].conId;
				break;
			}
		}
		return SpaceId;
	}

	//获取建筑等级最高的
	public static int GetTopLevelBuildingSpaceId(int buildingId) {
		int SpaceId = -1;
		int CurrentLevel = -1;
		List<SpaceInfo> SpaceInfos = GetSpaceInfo();
		for (int i = 0; i < SpaceInfos.Count; i++) {
			if (SpaceInfos[i].type == buildingId) {
				//获取等级最高的车位
				if (SpaceInfos[i].level > CurrentLevel) {
					SpaceId = SpaceInfos[i].conId;
					CurrentLevel = SpaceInfos[i].level;;
				}
			}
		}
		return SpaceId;
	}

	// 获取一个空的车位
	public static int GetEmptySpaceForBuilding(int buildingType) {
		int posId = -1;
		List<SpaceInfo> spaceList = GetSpaceInfo();
		for (int i = 0; i < spaceList.Count; i++) {
			SpaceInfo spaceInfo = spaceList[i];
			// Only empty buildable slots qualify. The building's a4 must equal the slot's
			// AreaType, unless a4 is 2, which skips the area check.
			if (spaceInfo.status != 1) {
				continue;
			}
			JSONObject building = GameData.GetBuildingList()[buildingType.ToString()];
			if ((int)building["a"]["a4"].number != spaceInfo.position.AreaType 
			    && (int)building["a"]["a4"].number != 2) {
				continue;
			}
			posId = spaceInfo.conId;
			break;
		}
		return posId;
	}

	//获取建筑等级最低的
	public static int GetBottomLevelBuildingSpaceId(int buildingId) {
		int SpaceId = -1;
		// Starting at 50 means only levels below 50 can be picked; ties keep the first slot.
		int CurrentLevel = 50;
		List<SpaceInfo> SpaceInfos = GetSpaceInfo();
		for (int i = 0; i < SpaceInfos.Count; i++) {
			if (SpaceInfos[i].type == buildingId) {
				//获取等级最低的车位
				if (SpaceInfos[i].level < CurrentLevel) {
					SpaceId = SpaceInfos[i].conId;
					CurrentLevel = SpaceInfos[i].level;;
				}
			}
		}
		return SpaceId;
	}

	//获取建筑的车位
	public static SpaceInfo GetBuildingSpaceInfo(int buildingId) {
		SpaceInfo spaceInfo = new SpaceInfo();
		// conId -1 marks that no slot holds this building.
		spaceInfo.conId = -1;
		List<SpaceInfo> SpaceInfos = GetSpaceInfo();
		for (int i = 0; i < SpaceInfos.Count; i++) {
			if (SpaceInfos[i].type == buildingId) {
				spaceInfo = SpaceInfos[i];
				break;
			}
		}
		return spaceInfo;
	}

	public static int GetCurrId() {
		// Map id of the current base from UserData; GetCurrCoord unpacks the same id.
		return UserData.CityId(mCurrentBaseId);
	}

	public static Coord GetCurrCoord() {
		return IdToCoord(UserData.CityId(mCurrentBaseId));
	}

	/// <summary>
	///  通过id获得坐标
	/// </summary>
	public static Coord IdToCoord(long id) {
		// Inverse of CoordToId: 123456 gives x 123, y 456. The round trip holds while y stays
		// within 0 to 999.
		return new Coord { x = (int)(id / 1000), y = (int)(id % 1000) };
	}
	
	/// <summary>
	/// 获得这个坐标的ID
	/// </summary>
	public static int CoordToId(Coord coord) {
		return coord.x * 1000 + coord.y;
	}

	public static int CoordToProvince(Coord coord) {
		// Clamps both axes to 1 to 800, then numbers a 4 by 4 grid of 200-wide cells row by row,
		// from 0 to 15. Example: (450, 250) gives 2 + 1 * 4 = 6.
		coord.x = Mathf.Clamp(coord.x, 1, 800);
		coord.y = Mathf.Clamp(coord.y, 1, 800);
		return ((coord.x - 1) / 200) + ((coord.y - 1) / 200) * 4;
	}
}
