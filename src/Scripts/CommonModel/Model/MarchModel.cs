/*
 * Static helpers that prepare and check troop marches from the player's bases to map tiles.
 * GetBaseList and GetToopsByMarchType supply the base and troop choices. CalMarchTime and
 * GetMaxLoadNum work out travel time and carry capacity. The Get*Param methods pack a chosen march
 * into a request: GetMarchParamBase sets keys key0 to key3, then each caller adds its own keys
 * from key4 on. CheckMarchIsAvailable folds the protection, peace, march-slot and base-building
 * checks into one error code, and all state is read from other models rather than kept here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MarchModel : MonoBehaviour {
	/// <summary>
	/// March type codes. GetCommand maps 0 to 7 onto request command names, and IsRequireMeeted
	/// also accepts type 8 as a type with no grade filter.
	/// </summary>
	private const int MARCH_TYPE_RECLAIM = 0;
	private const int MARCH_TYPE_SCOUT = 1;
	private const int MARCH_TYPE_ROB = 2;
	private const int MARCH_TYPE_KICK_OFF = 3;
	private const int MARCH_TYPE_TRANSPORT = 4;
	private const int MARCH_TYPE_REINFORCE = 5;
	private const int MARCH_TYPE_ASSIGN = 6;
	private const int MARCH_TYPE_SLAUGHTER = 7;

	/// <summary>
	/// Bit positions used by CheckMarchIsAvailable. When several are set the highest number is
	/// reported, so new-player protection (6) comes before every other code.
	/// </summary>
	private const int BUILD_TROOP_PEASE_TIME = 1;
	private const int BUILD_TROOP_MARCH_SIZE_TOP = 2;
	private const int BUILD_TROOP_BASE_NUM_TOP = 3;
	private const int BUILD_TROOP_REQUIRE_TILE_LEVEL = 4;
	private const int BUILD_TROOP_REQUIRE_BUILD_LEVEL = 5;
	private const int BUILD_TROOP_NEWHAND_PROTECT = 6;

	/// <summary>
	/// Returns one brief per owned base, sorted by BaseId. Type 0 drops bases whose BaseId is 0,
	/// type 1 drops the base standing on targetCoord, and the default -1 keeps them all.
	/// </summary>
	public static List<MarchBaseBrief> GetBaseList(Coord targetCoord, int type = -1) {
		var list = UserData.GetBaseList();
		var marchedList = new List<MarchBaseBrief>();

		//sort by id
		for (var i = 0; i < list.Count; i++) {
			var briefTemp = new MarchBaseBrief();
			// filter base by type
			if (type == 0 && list[i].basic.BaseId == 0) {
				continue;
			}

			if (type == 1 && targetCoord.Equals(list[i].basic.Pos)) {
				continue;
			}

			briefTemp.leader = list[i].basic;
			briefTemp.icon = list[i].mainIcon;
			briefTemp.distance = CalDistance(briefTemp.leader.Pos, targetCoord);
			briefTemp.scoutTroopNum = TrainingModel.GetScoutTroopForce(briefTemp.leader.BaseId);
			briefTemp.allTroopNum = TrainingModel.GetTroopForceExceptScout(briefTemp.leader.BaseId);
			// The list index, not the BaseId, picks the level lookup: only the entry at
			// Const.ONLINE_BASE_INDEX queries GetMaxLevel with 0, and every other entry uses 1.
			var onlineBaseInfo = (i == Const.ONLINE_BASE_INDEX)
				? BuildingModel.GetMaxLevel(0, briefTemp.leader.BaseId) // online base 
				: BuildingModel.GetMaxLevel(1, briefTemp.leader.BaseId); // off line base

			briefTemp.maxBuildingLevel = onlineBaseInfo;
			marchedList.Add(briefTemp);
		}

		marchedList.Sort(delegate(MarchBaseBrief x, MarchBaseBrief y) { return x.leader.BaseId.CompareTo(y.leader.BaseId); });
		return marchedList;
	}

	// calculate the distance of two tiles
	private static float CalDistance(Coord src, Coord target) {
		// Straight-line distance in tile units; for example (0,0) to (3,4) gives sqrt(9 + 16) = 5.
		var distance = (src.x - target.x) * (src.x - target.x) +
		               (src.y - target.y) * (src.y - target.y);
		return Mathf.Sqrt(distance);
	}

	/// <summary>
	/// Builds a troop brief for every row of the troop table, counting the given base's troops. It
	/// keeps only the briefs IsRequireMeeted accepts and orders them by tier, lowest first.
	/// </summary>
	public static List<TroopBrief> GetToopsByMarchType(int marchType, int baseId) {
		var list = new List<TroopBrief>();
		var json = GameData.GetTroopList();
		for (var i = 0; i < json.list.Count; i++) {
			var jsonBrief = json[i];
			var brief = new TroopBrief();
			if (JSONObject.IsValid(jsonBrief)) {
				var jsonRow = jsonBrief["a"];
				brief.troopId = (int) jsonRow["a0"].number; //type
				brief.icon = DataUtil.GetIconName(ICON_TYPE.TROOP, brief.troopId);

				brief.grade = (int) jsonRow["a11"].number; //
				brief.troopType = (int) jsonRow["a12"].number; //
				brief.troopTier = (int) jsonRow["a1"].number; //

				brief.num = UserData.GetTroopNum(brief.troopId, baseId); //
				brief.isDefalut = false;
				var descJson = DocmData.GetTroopDesc(brief.troopId);
				if (JSONObject.IsValid(descJson)) {
					brief.troopName = descJson["name"].str;
					brief.troopDesc = descJson["desc"].str;
				}
			}


			if (IsRequireMeeted(brief, marchType)) {
				list.Add(brief);
			}
		}

		list.Sort(delegate(TroopBrief x, TroopBrief y) { return x.troopTier.CompareTo(y.troopTier); });
		return list;
	}

	/// <summary>
	/// Determines whether the require met the march type.
	/// </summary>
	/// <returns><c>true</c> if is require metted the specified a marchType; otherwise, <c>false</c>.</returns>
	/// <param name="brief">Troop brief.</param>
	/// <param name="marchType">March type.</param>
	private static bool IsRequireMeeted(TroopBrief brief, int marchType) {
		// Troops the base has none of are never offered. After that, scouting takes only grade 4
		// troops, type 8 takes any grade, and every other type excludes grade 4.
		if (brief.num <= 0)
		    return false;
    	bool flag = false;
		if (marchType == MARCH_TYPE_SCOUT) {
			flag = (brief.grade == 4) && true;
		} else if (marchType == 8) {
			flag = true;
		} else {
			flag = (brief.grade != 4) && true;
		}

		return flag;
	}

	/// <summary>
	/// Gets the max numriantion of troop in march.
	/// </summary>
	/// <returns>The max troop number.</returns>
	public static long GetMaxTroopNum() {
		// Build factor 5 is the troop cap for one march; 0 means it was not found, so basic factor
		// 24 is used instead.
		var troopNumMax = DataUtil.GetBuildFactor(5);
		if (troopNumMax == 0) { // not found 
			troopNumMax = GameData.GetBasicFactor(24);
		}

		return troopNumMax;
	}

	/// <summary>
	/// Sums load per troop type times count from tb (troop id to count, both int) and scales the
	/// total by (1 + buff 45). For example, a load of 1000 with a buff of 0.2 gives 1000 * 120 /
	/// 100 = 1200, then truncated to int.
	/// </summary>
	public static int GetMaxLoadNum(Hashtable tb) {
		var loadLimit = 0;
		foreach (DictionaryEntry de in tb) {
			loadLimit += TrainingModel.GetTroopLoad((int) de.Key) * (int) de.Value;
		}

		var buff = (BuffModel.GetTotalBuff(45) + 1) * 100;

		var tempLoadLimit = loadLimit * buff / 100.0F;
		loadLimit = (int) tempLoadLimit;
		return loadLimit;
	}

	/// <summary>
	/// Cals the march time.
	/// </summary>
	/// <returns>The march time.</returns>
	/// <param name="tb">Tb.</param>
	/// <param name="target">Target.</param>
	/// <param name="baseId">Base identifier.</param>
	public static int CalMarchTime(Hashtable tb, Coord target, int baseId, int marchType = -1) {
		// The march moves at the speed of its slowest troop, and types with a zero count are
		// ignored. If no type has a positive count, the speed stays at float.MaxValue, the
		// division below gives 0 and the 30 minimum applies.
		var speedSelected = float.MaxValue; // minimum
		foreach (DictionaryEntry de in tb) {
			if ((int) de.Value > 0) {
				var speedCurrentTroop = TrainingModel.GetTroopSpeed((int) de.Key);
				if (speedCurrentTroop < speedSelected) {
					speedSelected = speedCurrentTroop;
				}
			}
		}

		var speedBuff = BuffModel.GetTotalBuff(46); // buff base factor
		// rallyId is -1 when UserData finds no base at the target tile; any other value adds build
		// factor 62 to the speed buff.
		var rallyId = UserData.GetBaseIdByCoord(DataUtil.CoordToId(target));
		if (marchType == MARCH_TYPE_REINFORCE) {
			// Build factors are scaled by 0.0001, so a factor of 1000 adds 0.1 to the speed
			// multiplier.
			speedBuff += DataUtil.GetBuildFactor(7) * 0.0001F; // militia station
		}

		if (rallyId != -1) {
			speedBuff += DataUtil.GetBuildFactor(62) * 0.0001F; // cross fight
		}

		speedSelected = speedSelected * (1 + speedBuff);

		// Time is ceil(distance * 6000 / speed), measured from the sending base's position.
		// Distance 5 at speed 100 with no buff gives 300; a buff of 0.5 raises the speed to 150
		// and gives 200.
		var tempTime =
			Mathf.CeilToInt(CalDistance(target, UserData.GetCurrentBaseBasic(baseId).Pos) * 6000.0F / speedSelected);

		var time = (tempTime < 30) ? 30 : tempTime; // minimum march time is 30
		return time;
	}

	/// <summary>
	/// Items that speed up a march: percent speed-up items come first, then reinforce speed-up
	/// items.
	/// </summary>
	public static List<Item> GetMarchBuffItemList() {
		var itemList = ItemModel.GetItemsByFunction((int) ITEM_FUNCTION.SPEED_UP_MARCHSPEED_TIME_PERCENT);
		itemList.AddRange(ItemModel.GetItemsByFunction((int) ITEM_FUNCTION.SPEED_UP_REINFORCE));
		return itemList;
	}

	/// <summary>
	/// True when the user's level reaches the tile's player_level. requireLevel always receives
	/// that level, whether it is met or not.
	/// </summary>
	public static bool IsPlayerLevelMeetTileRequire(Coord target, out int requireLevel) {
		var flag = false;
		var tile = MapModel.GetTile(target);
		if (UserData.GetUserInfo().Level >= tile.player_level) {
			flag = true;
		}

		requireLevel = tile.player_level;
		return flag;
	}

	/// <summary>
	/// Reassign marches send no key4; every other type sends the hero id as key4.
	/// </summary>
	public static MdNetParam GetMarchParam(int baseId, int marchType, Coord target, Hashtable tbTroop, int heroId) {
		var p = GetMarchParamBase(baseId, marchType, target, tbTroop);
		if (marchType != MARCH_TYPE_ASSIGN) {
			p.AddParam("key4", heroId);
		}

		return p;
	}

	/// <summary>
	/// Always sent with the kick command. key4 is 1 when moveBaseId is zero or more and 0
	/// otherwise, and moveBaseId itself goes into key5 even when it is negative.
	/// </summary>
	public static MdNetParam GetKickParam(int baseId, int marchType, Coord target, Hashtable tbTroop, int moveBaseId,
		int heroId) {
		var p = GetMarchParamBase(baseId, MARCH_TYPE_KICK_OFF, target, tbTroop);
		if (moveBaseId >= 0) {
			p.AddParam("key4", 1);
		} else {
			p.AddParam("key4", 0);
		}

		p.AddParam("key5", moveBaseId);
		p.AddParam("key6", heroId);
		return p;
	}

	/// <summary>
	/// Resources go into key4 as the colon string from GetMarchResourceValue, and the hero id goes
	/// into key5.
	/// </summary>
	public static MdNetParam GetTransportParam(int baseId, Coord target, Hashtable tbTroop, Hashtable tbResource,
		int heroId) {
		var p = GetMarchParamBase(baseId, MARCH_TYPE_TRANSPORT, target, tbTroop);
		p.AddParam("key4", GetMarchResourceValue(tbResource));
		p.AddParam("key5", heroId);
		return p;
	}

	/// <summary>
	/// Shared request keys: key0 is the base, key1 the march time computed on the client by
	/// CalMarchTime, key2 the target tile id and key3 the troop string. Callers add key4 onward
	/// after this returns.
	/// </summary>
	private static MdNetParam GetMarchParamBase(int baseId, int marchType, Coord target, Hashtable tbTroop) {
		var url = GetCommand(marchType);
		var p = new MdNetParam(Const.s_x_request_url, url, 0, false);
		p.AddParam("key0", baseId);
		p.AddParam("key1", CalMarchTime(tbTroop, target, baseId, marchType));
		p.AddParam("key2", DataUtil.CoordToId(target));
		p.AddParam("key3", GetMarchTroopValue(tbTroop));
		return p;
	}

	/// <summary>
	/// Maps a march type to its request command; an unknown type gives an empty string.
	/// </summary>
	private static string GetCommand(int marchType) {
		var url = string.Empty;

		switch (marchType) {
			case MARCH_TYPE_RECLAIM:
				url = "expand";
				break;
			case MARCH_TYPE_SCOUT:
				url = "scout";
				break;
			case MARCH_TYPE_ROB:
				url = "rob";
				break;
			case MARCH_TYPE_KICK_OFF:
				url = "kick";
				break;
			case MARCH_TYPE_TRANSPORT:
				url = "transport";
				break;
			case MARCH_TYPE_REINFORCE:
				url = "reinforce";
				break;
			case MARCH_TYPE_ASSIGN:
				url = "reassign";
				break;
			case MARCH_TYPE_SLAUGHTER:
				url = "slaughter";
				break;
			default:
				url = string.Empty;
				break;
		}

		return url;
	}

	// tb for march troop
	private static string GetMarchTroopValue(Hashtable tb) {
		// Encodes troop counts as a colon list indexed by troop id, from 0 up to the highest key,
		// with 0 for missing ids: {1:50, 3:20} gives 0:50:0:20. Keys must be int, and an empty
		// table gives 0.
		var result = string.Empty;
		var maxKey = 0;

		foreach (DictionaryEntry de in tb) {
			if ((int) de.Key > maxKey) {
				maxKey = (int) de.Key;
			}
		}

		for (var i = 0; i <= maxKey; i++) {
			if (tb.ContainsKey(i)) {
				result += tb[i].ToString();
			} else {
				result += "0";
			}

			if (i != maxKey) {
				result = result + ":";
			}
		}

		return result;
	}

	//tb for resource
	private static string GetMarchResourceValue(Hashtable tb) {
		// Keys index an 8-slot array, so every resource key must lie between 0 and 7; resources
		// not in tb stay 0. The output runs from slot 0 up to, but not including,
		// Resource.ResourceType.SPIRIT.
		var arrTemp = new int[8]; //total 8

		foreach (DictionaryEntry de in tb) {
			arrTemp[(int) de.Key] = (int) de.Value;
		}


		var result = arrTemp[0].ToString();
		for (var i = 1; i < (int) Resource.ResourceType.SPIRIT; i++) {
			result = result + ":" + arrTemp[i];
		}

		return result;
	}

	#region infomation for build base

	/// <summary>
	/// Gets the build base item.
	/// </summary>
	/// <returns>The build base item.</returns>
	public static CheckRequirement GetBuildBaseItem() {
		// Starts as OK and switches to LACK_ITEM when any required item falls short. If the
		// requirement row is missing, it returns OK with an empty requirement list.
		var result = new CheckRequirement(0);
		result.checkResult = (int)REQUIREMENT_STATUS.OK;
		// The number of bases already owned picks the row in the city requirement list, so each
		// extra base reads the next row.
		var index = UserData.GetHasBaseNum();
		var list = GameData.GetCityRequireList();
		if (JSONObject.IsValid(list) && list.list.Count > index) {
			var requireList = list[index]["r"]["r0"];
			if (JSONObject.IsValid(requireList) && requireList.list.Count > 0) {
				// Only the first r0 entry is read. Its a1 holds [type, id, count] triples, and
				// only the item-type triples are collected.
				requireList = requireList[0]["a1"];
				for (var i = 0; i < requireList.list.Count; i++) {
					if ((int) requireList[i][0].number == (int)ReqirementType.Item) {
						var requireItem = new Requirement();
						requireItem.type = (int) requireList[i][0].number; // r0 type
						requireItem.id = (int) requireList[i][1].number; // r0  key
						requireItem.num = (int) requireList[i][2].number; // require num


						requireItem.current = ItemModel.GetItemOwn(requireItem.id); // owner num

						var descJson = ItemModel.GetItemDesc(requireItem.id);
						requireItem.name = JSONObject.IsValid(descJson) ? descJson["name"].str : string.Empty;
						requireItem.content = JSONObject.IsValid(descJson) ? descJson["desc"].str : string.Empty;
						requireItem.icon = ItemModel.GetItemIconName(requireItem.id);

						requireItem.enough = requireItem.current >= requireItem.num && true;

						if (!requireItem.enough) {
							result.checkResult = (int)REQUIREMENT_STATUS.LACK_ITEM;
						}


						result.Requirements.Add(requireItem);
					}
				}
			}
		}

		return result;
	}


	/// <summary>
	/// Reads the first building-type requirement from r1 of the same row that GetBuildBaseItem
	/// uses. With no row or no building entry, the result keeps enough = true.
	/// </summary>
	public static Requirement GetBuildBaseRequireLevel() {
		var result = new Requirement();
		result.enough = true; // set requirement to true in default
		
		var index = UserData.GetHasBaseNum();
		var list = GameData.GetCityRequireList();
		if (JSONObject.IsValid(list) && list.list.Count > index) {
			var requireList = list[index]["r"]["r1"];
			if (JSONObject.IsValid(requireList) && requireList.list.Count > 0) {
				requireList = requireList[0];
				for (var i = 0; i < requireList.list.Count; i++) {
					if ((int) requireList[i][0].number == (int)ReqirementType.Building) {
						result.type = (int) requireList[i][0].number;
						result.num = (int) requireList[i][2].number; // require num

						// The required level is compared against the highest level GetMaxLevel
						// reports for the triple's id.
						result.current = BuildingModel.GetMaxLevel((int) requireList[i][1].number, Const.ONLINE_BASE_INDEX);
						result.enough = result.current >= result.num && true;
						break;
					}
				}
			}
		}

		return result;
	}


	/// <summary>
	/// Checks whether another march can be sent
	/// </summary>
	/// <returns><c>true</c>, if march size available, <c>false</c> otherwise.</returns>
	public static bool IsMarchSizeAvailable() {
		var marchNum = DataUtil.GetBuildFactor(4);
		if (marchNum == 0) {// not find the value in server info
			marchNum = GameData.GetBasicFactor(23); // the deafult march num
		}
		// An item action with buff 58 adds its num to the slot count, but only while its
		// finishTime is still later than the game time.
		var actionDetail = ActionModel.GetItemActionByBuffId(58);
		if (actionDetail.category != ActionDetail.NONE && actionDetail.finishTime > TimerManager.GameTime()) {
			marchNum += ((ActionParamItem) actionDetail.actionParam).num;
		}

		var list = ActionModel.GetFullActionDetailListByCategory(3); // marching actions
		// Another march fits only while the marching actions number fewer than the slots; for
		// example, 3 marching with 3 slots gives false.
		return list.Count < marchNum;
	}

	public static bool IsNewhandProtected() {
		return UserData.GetNewProtectedTime() > TimerManager.GameTime();
	}

	/// <summary>
	/// True while the owned bases other than the first stay below build factor 3. A null base list
	/// counts as 0 bases, which gives -1.
	/// </summary>
	public static bool IsNewBaseLimit() {
		var baseNum = 0;
		var baseList = UserData.GetBaseList();
		if (baseList != null) {
			baseNum = baseList.Count;
		}

		return baseNum - 1 < DataUtil.GetBuildFactor(3);
	}


	public static List<Resource> GetTransportResource() {
		var list = new List<Resource>();
		// Returns only resources with a positive count, each given its icon name before it is
		// added.
		var resourceList = UserData.GetBaseResoure();
		for (var i = 0; i < resourceList.Count; i++) {
			var resource = resourceList[i];
			if (resource.count > 0) {
				resource.iconUrl = DataUtil.GetIconName(ICON_TYPE.RESOURCE, resource.resourceId);
				list.Add(resource);
			}
		}

		return list;
	}

	#endregion

	/// <summary>
	/// Determines whether this instance is peace time.
	/// </summary>
	/// <returns><c>true</c> if this instance is peace time; otherwise, <c>false</c>.</returns>
	public static bool IsInPeaceTime() {
		// Peace time holds while an item action with buff 59 exists and has not yet reached its
		// finishTime.
		var actionDetail = ActionModel.GetItemActionByBuffId(59);
		if (actionDetail.category != ActionDetail.NONE) {
			return actionDetail.finishTime > TimerManager.GameTime();
		}

		return false;
	}


	/// <summary>
	/// Returns 0 when the march may go. Otherwise it returns the highest-numbered failing check, so
	/// the order is protection (6), building level (5), tile level (4), base cap (3), march slots
	/// (2), then peace time (1).
	/// </summary>
	public static int CheckMarchIsAvailable(int marchType, Coord co) {
		// bit0: 0 for normal and 1 for exception, bit1~6: for error code
		var result = 1;
		if (IsNewhandProtected()) {
			result |= (1 << BUILD_TROOP_NEWHAND_PROTECT);
		}

		if (IsInPeaceTime()) {
			result |= (1 << BUILD_TROOP_PEASE_TIME);
		}

		if (!IsMarchSizeAvailable()) {
			result |= (1 << BUILD_TROOP_MARCH_SIZE_TOP);
		}

		// Tile level, building level and base cap are checked only for reclaim. The building level
		// check applies only while the player owns exactly one base.
		if (marchType == MARCH_TYPE_RECLAIM) {
			int requireTileLevel;
			if (!IsPlayerLevelMeetTileRequire(co, out requireTileLevel)) {
				result |= (1 << BUILD_TROOP_REQUIRE_TILE_LEVEL);
			}

			if (!GetBuildBaseRequireLevel().enough && UserData.GetHasBaseNum() == 1) {
				result |= (1 << BUILD_TROOP_REQUIRE_BUILD_LEVEL);
			}

			if (!IsNewBaseLimit()) {
				result |= (1 << BUILD_TROOP_BASE_NUM_TOP);
			}
		}

		var errorCode = 0;

		for (var i = 1; i <= BUILD_TROOP_NEWHAND_PROTECT; i++) {
			if ((result & (1 << i)) > 0) {
				errorCode = i;
			}
		}


		// Peace time is waived for transport and reassign only when it is the sole problem. With
		// peace time and full march slots together, the code is 2 and stays 2.
		if (errorCode == BUILD_TROOP_PEASE_TIME) {
			if (marchType == MARCH_TYPE_TRANSPORT || marchType == MARCH_TYPE_ASSIGN) {
				errorCode = 0;
			}
		}


		return errorCode;
	}


	/// <summary>
	/// True only when the owned base count minus one equals Const.MAX_BASE_NUM exactly.
	/// </summary>
	public static bool BaseReachedTheMax() {
		var index = UserData.GetHasBaseNum();
		if (index - 1 == Const.MAX_BASE_NUM) {
			return true;
		}

		return false;
	}
}
