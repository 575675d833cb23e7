using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城中的建筑：svr_city_list中每座城的"building"为 车位 -> [建筑类型, 等级]
/// </summary>
public class BuildingModel
{
    public BuildingModel()
    {
    }

    /// <summary>
    /// 城中某类建筑的等级，baseId小于0时为当前城
    /// </summary>
    public static List<int> GetLevelList(int buildingType, int baseId = -1)
    {
        List<int> list = new List<int>();
        JSONObject building = UserData.GetBuildingJson(baseId);
        if (JSONObject.IsValid(building))
        {
            for (int i = 0; i < building.keys.Count; i++)
            {
                JSONObject bui = building[building.keys[i]];
                if ((int)bui[0].number == buildingType)
                {
                    list.Add((int)bui[1].number);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 所有城中某类建筑的等级
    /// </summary>
    public static List<int> GetLevelListInAll(int buildingType)
    {
        List<int> list = new List<int>();
        JSONObject cities = UserData.GetBasiesJson();
        if (JSONObject.IsValid(cities))
        {
            for (int i = 0; i < cities.list.Count; i++)
            {
                list.AddRange(GetLevelList(buildingType, i));
            }
        }
        return list;
    }

    public static int GetMaxLevel(int buildingType, int baseId = -1)
    {
        return MaxOf(GetLevelList(buildingType, baseId));
    }

    public static int GetMaxLevelInAll(int buildingType)
    {
        return MaxOf(GetLevelListInAll(buildingType));
    }

    private static int MaxOf(List<int> levels)
    {
        int max = 0;
        foreach (int level in levels)
        {
            max = Mathf.Max(max, level);
        }
        return max;
    }

    public static int GetTotalCount(int buildingType, int baseId = -1)
    {
        return GetLevelList(buildingType, baseId).Count;
    }

    /// <summary>
    /// 当前城中等级最高且不在建造中的某类建筑的车位，没有时为-1
    /// </summary>
    public static int GetMaxLevelCommonStatusLocation(int buildingType)
    {
        int posId = -1;
        int maxLevel = -1;
        JSONObject building = UserData.GetBuildingJson();
        if (!JSONObject.IsValid(building))
        {
            return posId;
        }
        List<ActionDetail> actList = ActionModel.GetActionDetailList(ACTION_MAIN.BUILD);
        for (int i = 0; i < building.keys.Count; i++)
        {
            JSONObject bui = building[building.keys[i]];
            int pos = int.Parse(building.keys[i]);
            if ((int)bui[0].number != buildingType || (int)bui[1].number <= maxLevel)
            {
                continue;
            }
            bool isBuilding = false;
            foreach (ActionDetail act in actList)
            {
                if (((ActionParamBuild)act.actionParam).baseId == pos)
                {
                    isBuilding = true;
                }
            }
            if (!isBuilding)
            {
                posId = pos;
                maxLevel = (int)bui[1].number;
            }
        }
        return posId;
    }

    /// <summary>
    /// 当前城中是否有某类建筑在建造或升级
    /// </summary>
    public static bool HasBuildingUpgrading(int buildingType)
    {
        foreach (ActionDetail act in ActionModel.GetActionDetailList(ACTION_MAIN.BUILD))
        {
            if (((ActionParamBuild)act.actionParam).buildingType == buildingType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否为主城的建筑（次基地和次城的建筑除外）
    /// </summary>
    public static bool IsMainBaseBuilding(int buildingType)
    {
        return buildingType != (int)BUILDING_ID.SUB_BASE && buildingType < (int)BUILDING_ID.NUM;
    }

    /// <summary>
    /// 建筑升到下一级的前置条件是否满足
    /// </summary>
    public static bool IsMeetPrecondition(int buildingType, int level)
    {
        JSONObject building = GameData.GetBuilding(buildingType);
        if (!JSONObject.IsValid(building))
        {
            return false;
        }
        return DataUtil.IsRequireMeeted(building["r"], level);
    }

    public static BuildingBasic GetBuildingBasic(int buildingType, int baseId = -1)
    {
        BuildingBasic basic = new BuildingBasic();
        basic.building_id = buildingType;
        basic.building_num = GetTotalCount(buildingType, baseId);
        basic.name = DocmData.GetBuildingName(buildingType);
        JSONObject building = GameData.GetBuilding(buildingType);
        if (JSONObject.IsValid(building))
        {
            basic.icon_id = DataUtil.GetIconName(ICON_TYPE.BUILDING, (int)building["a"]["a6"].number);
        }
        return basic;
    }

    /// <summary>
    /// 建筑某一等级的详情和升级需求
    /// </summary>
    public static BuildingDetail GetBuildingDetail(int buildingType, int level, int baseId = -1)
    {
        BuildingDetail detail = new BuildingDetail();
        detail.index = buildingType;
        detail.name = DocmData.GetBuildingName(buildingType);
        detail.currLevel = level;
        detail.reqList = new List<Requirement>();
        JSONObject building = GameData.GetBuilding(buildingType);
        if (JSONObject.IsValid(building))
        {
            detail.reqList = DataUtil.ParseRequireList(building["r"], level).Requirements;
        }
        return detail;
    }

    /// <summary>
    /// 城中等级最低的某类建筑的车位，没有时为-1，baseId小于0时为当前城
    /// </summary>
    public static int GetMinLevelLocation(int buildingType, int baseId = -1)
    {
        int posId = -1;
        int minLevel = int.MaxValue;
        JSONObject building = UserData.GetBuildingJson(baseId);
        if (!JSONObject.IsValid(building))
        {
            return posId;
        }
        for (int i = 0; i < building.keys.Count; i++)
        {
            JSONObject bui = building[building.keys[i]];
            if ((int)bui[0].number == buildingType && (int)bui[1].number < minLevel)
            {
                posId = int.Parse(building.keys[i]);
                minLevel = (int)bui[1].number;
            }
        }
        return posId;
    }
}
