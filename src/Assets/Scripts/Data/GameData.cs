/*
 * Reads sections of the "op_game_data" table for buildings, research, items, troops, heroes,
 * player levels, quests, buffs, maps and alliance gifts. Most lookups fetch the table again from
 * DataManager.GetTable and index its JSON, so nothing is cached here and results follow whatever
 * table is loaded at the time. When the table or a section is missing, the JSON getters return
 * null, and some of them log an error. Level and experience limits fall back to int.MaxValue, and
 * numeric factors fall back to 0. Some helpers build on others, such as GetBuilding on
 * GetBuildingList, and GetHeroNextLevelExp on the hero experience list and the hero cap.
 */
using UnityEngine;
using System;

public static class GameData
{
	public const int TIME_HOUR_TO_SECOND = 3600;

	/// <summary>
	/// Reads "research" through the indexer, with no HasField check and no error log; a missing
	/// table gives null.
	/// </summary>
	public static JSONObject GetResearchList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table == null) {
			return null;
		}
		var researchList = table.json["research"];
		return researchList;
	}

	public static JSONObject GetResearchBuff()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table == null) {
			return null;
		}
		var researchBuff = table.json["research_factor"];
		return researchBuff;
	}

	public static JSONObject GetBuildingList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table == null)
		{
			return null;
		}
		var buildingList = table.json["building"];
		return buildingList;
	}

	/// <summary>
	/// Building entries are keyed by the type number as a string, so bType 5 reads key "5".
	/// </summary>
	public static JSONObject GetBuilding(int bType)
	{
		var wall = GetBuildingList();
		if (wall == null)
		{
			return null;
		}
		return wall[bType.ToString()];
	}

	public static JSONObject GetItemList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table == null)
		{
			Debug.LogError("data of item is null");
			return null;
		}
		var itemList = table.json["item"];
		return itemList;
	}

	/// <summary>
	/// Unlike the indexer-based getters above, this checks that "chest" exists, and it logs an
	/// error when the table or the section is missing.
	/// </summary>
	public static JSONObject GetChestList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("chest"))
		{
			return table.json.GetField("chest");
		}
		Debug.LogError("no chest data ");
		return null;
	}

	public static JSONObject GetTroopList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("troop"))
		{
			return table.json.GetField("troop");
		}
		Debug.LogError("no troop data ");
		return null;
	}
	
	public static JSONObject GetTroopHealList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("heal_troop"))
		{
			return table.json.GetField("heal_troop");
		}
		Debug.LogError("no heal_troop data ");
		return null;
	}

	/// <summary>
	/// Reads "a0" of the "hero_exp" block; GetHeroNextLevelExp treats its entries as running totals
	/// per level.
	/// </summary>
	public static JSONObject GetHeroExpList() 
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("hero_exp"))
		{
			return table.json.GetField("hero_exp")["a0"];
		}
		Debug.LogError("no hero_exp data ");
		return null;
	}

	/// <summary>
	/// Falls back to int.MaxValue when the table or "hero_exp" is missing; this cap comes from
	/// "a1", while GetHeroMaxLevel reads "a2".
	/// </summary>
	public static int GetHeroItemMaxLevel()
	{
		var result = int.MaxValue;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("hero_exp"))
		{
			var heroExpJson = table.json.GetField("hero_exp");
			result = (int)heroExpJson["a1"].longNumber;
		}
		return result;
	}

	public static int GetHeroMaxLevel()
	{
		var result = int.MaxValue;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("hero_exp"))
		{
			var heroExpJson = table.json.GetField("hero_exp");
			result = (int)heroExpJson["a2"].longNumber;
		}
		return result;
	}

	public static JSONObject GetSpecialExpList() 
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("hero_exp"))
		{
			return table.json.GetField("hero_exp")["a3"];
		}
		Debug.LogError("no hero_special_exp data ");
		return null;
	}

	/// <summary>
	/// The experience for the next level is the difference of adjacent entries: with [0, 100, 250]
	/// and curLevel 1, the result is 250 - 100 = 150. With an empty list, or at or above the hero
	/// max level, the result is int.MaxValue.
	/// </summary>
	public static int GetHeroNextLevelExp(int curLevel)
	{
		int result = int.MaxValue;
		var list = GetHeroExpList();
		if (JSONObject.IsValid(list)
			&& list.list.Count > 0
			&& curLevel < GetHeroMaxLevel())
		{
			result = (int)list[curLevel + 1].longNumber - (int)list[curLevel].longNumber;
		}
		return result;
	}

	public static JSONObject GetHeroJson()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("hero"))
		{
			return table.json.GetField("hero");
		}
		Debug.LogError("no hero data ");
		return null;
	}

	public static JSONObject GetBuildFactor()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("build_factor"))
		{
			return table.json.GetField("build_factor");
		}
		Debug.LogError("no factor data ");
		return null;
	}

	/// <summary>
	/// Reads "exp" directly at index level; a level at or past the list length yields int.MaxValue.
	/// </summary>
	public static int GetNextLevelExp(int level = 1)
	{
		int result = int.MaxValue;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("exp") && level < table.json.GetField("exp").list.Count)
		{
			result = (int)table.json.GetField("exp")[level].longNumber; 
		}
		return result;
	}

	public static int GetMaxLevelExp()
	{
		var result = int.MaxValue;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("exp"))
		{
			var list = table.json.GetField("exp");
			return (int)list [list.list.Count - 1].longNumber;
		}
		return result;
	}

	/// <summary>
	/// The highest index of "exp" is the max level, so 51 entries give 50.
	/// </summary>
	public static int GetMaxLevel()
	{
		var result = int.MaxValue;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("exp"))
		{
			var list = table.json.GetField("exp");
			return list.list.Count - 1;
		}
		return result;
	}

	/// <summary>
	/// An index past the end of "basic", or a missing table or section, gives 0.
	/// </summary>
	public static int GetBasicFactor(int index)
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("basic") && table.json.GetField("basic").list.Count > index)
		{
			return (int)table.json.GetField("basic")[index].longNumber;
		}
		return 0;
	}

	/// <summary>
	/// Returns -1 while the guide is at STEP_14_NATIONJUDGETECH; otherwise it returns the FREE_TIME
	/// build factor.
	/// </summary>
	public static int GetFreeInstantTime()
	{
		if (GuideModel.GetCurGuidStep() == (int)GUIDE_STEP.STEP_14_NATIONJUDGETECH)
		{
			return -1;
		}
		return DataUtil.GetBuildFactor((int)BUILD_FACTOR.FREE_TIME);
	}

	public static JSONObject GetMapJson()  
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("map"))
		{
			return table.json.GetField("map");
		}
		return null;
	}

	public static int GetDefendPercentage()
	{
		return 2000;
	}

	public static int GetTotalTroopKind()
	{
		var list = GetTroopList();
		return list.list.Count;
	}

	public static JSONObject GetCityRequireList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("city"))
		{
			return table.json.GetField("city");
		}
		return null;
	}

	public static JSONObject GetQuestList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("quest"))
		{
			return table.json.GetField("quest");
		}
		Debug.LogError("no quest data");
		return null;
	}

	public static JSONObject GetQuestById(int id)
	{
		var list = GetQuestList();
		if (JSONObject.IsValid(list) && list.HasField(id.ToString()))
		{
			return list[id.ToString()];
		}
		Debug.LogError("no data of this quest id  : " + id);
		return null;
	}

	public static JSONObject GetBuffInfoList()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("buff_info"))
		{
			return table.json.GetField("buff_info");
		}
		return null;
	}

	/// <summary>
	/// Types above FARMLAND give 0; other types read "basic" at 10 + type, so type 2 reads index
	/// 12.
	/// </summary>
	public static int GetDefaultResourceProduction(int type)
	{
		if (type > (int)BUILDING_TYPE.FARMLAND)
		{
			return 0;
		}
		DataTable table = DataManager.GetTable("op_game_data");
		if (table!= null && table.json.HasField("basic"))
		{
			return (int)table.json.GetField("basic")[10 + type].longNumber;
		}
		return 0;
	}

	/// <summary>
	/// Follows al_gift, pack, then the type key, then icon_id; the result is 0 when the table,
	/// "al_gift" or the type's pack entry is missing.
	/// </summary>
	public static int GetAllianceGiftIconId(int type) 
	{
		int id = 0;
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("al_gift")
			&& table.json.GetField("al_gift").GetField("pack").HasField(type.ToString()))
		{
			id = (int)table.json.GetField("al_gift").GetField("pack").GetField(type.ToString()).GetField("icon_id").longNumber;
		}
		return id;
	}

	public static JSONObject GetAllianceGiftPoint() 
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json.HasField("al_gift"))
		{
			return table.json.GetField("al_gift").GetField("a0");
		}
		return null;
	}

	/// <summary>
	/// Checks only that the table JSON exists, not that "space_open" does.
	/// </summary>
	public static JSONObject GetSpaceOpenJson()
	{
		DataTable table = DataManager.GetTable("op_game_data");
		if (table != null && table.json != null)
		{
			return table.json.GetField("space_open");
		}
		return null;
	}
}
