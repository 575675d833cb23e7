/*
 * Answers building questions from two sources. One is each city's building JSON from UserData,
 * which maps slot number to [building type, level]. The other is the static config from GameData
 * (requirements "r", attributes "a"), with texts from DocmData. Build actions from ActionModel
 * show which slots are under construction. GetBuildingDetail uses them to choose an upgrade state
 * code. The level helpers scan one city, or every city by its list position. The Request methods
 * only assemble building_upgrade or building_remove requests.
 */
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
                // bui[0] is the building type and bui[1] its level, so duplicates of one type give
                // one entry per slot.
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
                // The city's position i in the cities list is passed as baseId.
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

    /// <summary>
    /// Starts from 0, so an empty list gives 0 and a negative level is never returned.
    /// </summary>
    private static int MaxOf(List<int> levels)
    {
        int max = 0;
        foreach (int level in levels)
        {
            max = Mathf.Max(max, level);
        }
        return max;
    }

    /// <summary>
    /// The count is the number of slots holding that type in the city.
    /// </summary>
    public static int GetTotalCount(int buildingType, int baseId = -1)
    {
        return GetLevelList(buildingType, baseId).Count;
    }

    /// <summary>
    /// 当前城中等级最高且不在建造中的某类建筑的车位，没有时为-1
    /// </summary>
    public static int GetMaxLevelCommonStatusLocation(int buildingType)
    {
        // Scans every slot of the current city. A slot is a candidate only if its level is above
        // the best free one so far. A busy slot is skipped without raising maxLevel. Example: slot
        // 5 at level 8 free, then slot 3 at level 10 under construction, gives 5. On equal levels
        // the first slot scanned is kept.
        int posId = -1;
        int maxLevel = -1;
        JSONObject building = UserData.GetBuildingJson();
        if (!JSONObject.IsValid(building))
        {
            return posId;
        }
        // Build actions of the current city only, matching the building JSON read above.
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
        // Sub-bases and every type at or above BUILDING_ID.NUM count as non-main buildings.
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
        // Checks the config's requirement list "r" at the given level.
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
            // The icon is chosen by the a6 attribute of the building config.
            basic.icon_id = DataUtil.GetIconName(ICON_TYPE.BUILDING, (int)building["a"]["a6"].number);
        }
        return basic;
    }

    /// <summary>
    /// 建筑某一等级的详情、升级需求和升级状态，pos为建筑所在车位（小于0时不看车位上的建造行为）
    /// </summary>
    public static BuildingDetail GetBuildingDetail(int buildingType, int level, int pos = -1)
    {
        BuildingDetail detail = new BuildingDetail();
        detail.index = buildingType;
        detail.name = DocmData.GetBuildingName(buildingType);
        detail.currLevel = level;
        // Level 0 means a new building rather than an upgrade.
        detail.isUpgrade = level > 0;
        detail.action_id = ActionDetail.ECK_INVALID;
        detail.buildDes = string.Empty;
        detail.upLevel = string.Empty;
        detail.reqList = new List<Requirement>();
        JSONObject docs = DocmData.GetBuildingList();
        if (JSONObject.IsValid(docs) && docs.HasField(buildingType.ToString()))
        {
            JSONObject doc = docs[buildingType.ToString()];
            if (doc.HasField("desc"))
            {
                detail.buildDes = doc["desc"].str;
            }
            // level_desc is read only when it has an entry for this level; otherwise upLevel stays
            // empty.
            if (doc.HasField("level_desc") && doc["level_desc"].list.Count > level)
            {
                detail.upLevel = doc["level_desc"][level].str;
            }
        }
        JSONObject building = GameData.GetBuilding(buildingType);
        if (!JSONObject.IsValid(building))
        {
            // Without config the detail carries only texts and defaults, including upType 0.
            return detail;
        }
        detail.otherIconID = DataUtil.GetIconName(ICON_TYPE.BUILDING, (int)building["a"]["a6"].number);
        if (JSONObject.IsValid(building["r"]) && building["r"].HasField("r0"))
        {
            // The max level is the number of entries in the r0 requirement list.
            detail.maxLevel = building["r"]["r0"].list.Count;
        }
        CheckRequirement req = DataUtil.ParseRequireList(building["r"], level);
        detail.reqList = req.Requirements;
        detail.upgradeTime = req.reqTime;

        //车位上正在升级或拆除的建筑
        List<ActionDetail> actList = ActionModel.GetActionDetailList(ACTION_MAIN.BUILD);
        foreach (ActionDetail act in actList)
        {
            ActionParamBuild build = (ActionParamBuild)act.actionParam;
            // A negative pos skips this check. A null param is passed over rather than cast.
            if (pos >= 0 && build != null && build.baseId == pos)
            {
                // 1 when the action targets a higher level (upgrade), 2 otherwise (removal).
                // Example: level 4 with build.level 5 gives 1, and build.level 3 gives 2.
                detail.upType = build.level > level ? 1 : 2;
                detail.action_id = act.action_id;
                detail.endTime = act.finishTime;
                // Gems for the time still left on the running action; the method returns here
                // without checking requirements.
                detail.buildGems = DataUtil.TimeToGem((int)(act.finishTime - TimerManager.GameTime()));
                return detail;
            }
        }

        //立即完成：超出免费时间的部分折算钻石，缺资源时加上资源的钻石
        int acceleratedTime = (int)detail.upgradeTime - GameData.GetFreeInstantTime();
        // Clamped to at least 1. Example: upgradeTime 250 and free time 300 give -50, so 1 is
        // used.
        if (acceleratedTime <= 0)
        {
            acceleratedTime = 1;
        }
        detail.buildGems = DataUtil.TimeToGem(acceleratedTime);
        // Any built level can be removed except the main base.
        detail.canDestroy = level > 0 && buildingType != (int)BUILDING_ID.MAIN_BASE;
        // upType codes: 7 lacks a precondition, 6 lacks an item, 5 and 4 lack resources with the
        // queue free or busy, 0 and 3 are ready with the queue free or busy.
        switch (req.checkResult)
        {
            case (int)REQUIREMENT_STATUS.LACK_PRECONDITION:
                detail.upType = 7;
                break;
            case (int)REQUIREMENT_STATUS.LACK_ITEM:
                detail.upType = 6;
                break;
            case (int)REQUIREMENT_STATUS.LACK_RESOURCE:
                // Buying the missing resources is added to the time cost in gems.
                detail.buildGems += DataUtil.ResourceToGem(detail.reqList);
                detail.upType = actList.Count > 0 ? 4 : 5;
                break;
            default:
                detail.upType = actList.Count > 0 ? 3 : 0;
                break;
        }
        if (actList.Count > 0)
        {
            //建造队列被占用，到它结束
            detail.endTime = actList[0].finishTime;
        }
        return detail;
    }

    /// <summary>
    /// 城中等级最低的某类建筑的车位，没有时为-1，baseId小于0时为当前城
    /// </summary>
    public static int GetMinLevelLocation(int buildingType, int baseId = -1)
    {
        int posId = -1;
        // Starting at int.MaxValue makes the first matching slot a candidate; on equal levels the
        // first slot scanned is kept.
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

    /// <summary>
    /// 车位上建筑的详情，车位上正在新建时为新建的建筑，baseId小于0时为当前城
    /// </summary>
    public static BuildingDetail GetBuildingDetailByPos(int pos, int baseId = -1)
    {
        int buildingType = -1;
        int level = 0;
        JSONObject building = UserData.GetBuildingJson(baseId);
        // A slot with a building takes its type and level. An empty slot falls back to a build
        // action on it, which is a new construction, so level stays 0.
        if (JSONObject.IsValid(building) && building.HasField(pos.ToString()))
        {
            JSONObject bui = building[pos.ToString()];
            buildingType = (int)bui[0].number;
            level = (int)bui[1].number;
        }
        else
        {
            foreach (ActionDetail act in ActionModel.GetActionDetailList(ACTION_MAIN.BUILD, (int)ACTION_RELATION.SELF_ACTIVE, baseId))
            {
                if (((ActionParamBuild)act.actionParam).baseId == pos)
                {
                    buildingType = ((ActionParamBuild)act.actionParam).buildingType;
                }
            }
        }
        // With no building and no action the type stays -1, and GetBuildingDetail returns only
        // defaults for it. Passing pos lets a running action on the slot set the state.
        return GetBuildingDetail(buildingType, level, pos);
    }

    /// <summary>
    /// 城中等级最高的某类建筑的车位，没有时为-1，baseId小于0时为当前城
    /// </summary>
    public static int GetMaxLevelLocation(int buildingType, int baseId = -1)
    {
        int posId = -1;
        int maxLevel = -1;
        JSONObject building = UserData.GetBuildingJson(baseId);
        if (!JSONObject.IsValid(building))
        {
            return posId;
        }
        for (int i = 0; i < building.keys.Count; i++)
        {
            JSONObject bui = building[building.keys[i]];
            if ((int)bui[0].number == buildingType && (int)bui[1].number > maxLevel)
            {
                posId = int.Parse(building.keys[i]);
                maxLevel = (int)bui[1].number;
            }
        }
        return posId;
    }

    /// <summary>
    /// 所有城中某类建筑的数量
    /// </summary>
    public static int GetTotalCountInAll(int buildingType)
    {
        return GetLevelListInAll(buildingType).Count;
    }

    /// <summary>
    /// 工厂（含海上工厂）数量的上限
    /// </summary>
    public static int GetLimitFactoryCount()
    {
        return DataUtil.GetBuildFactor((int)BUILD_FACTOR.ARMY_SIZE_LIMIT);
    }

    /// <summary>
    /// 某类车位（SpacePosition.AreaType）上可以新建的建筑
    /// </summary>
    public static List<BuildingBrief> GetBuildingBriefList(int areaType)
    {
        List<BuildingBrief> list = new List<BuildingBrief>();
        JSONObject buildings = GameData.GetBuildingList();
        if (!JSONObject.IsValid(buildings))
        {
            return list;
        }
        //推荐任务要求的建筑
        int recommendType = -1;
        QuestList questList = QuestModel.GetQuestList();
        // A recommended quest with rewardType 0 names a building type in rewardSubType, which
        // marks that brief as recommended.
        if (questList.hasRecommended)
        {
            QuestDetail questDetail = QuestModel.GetQuestDetailById(questList.recommendedQuest.id);
            if (questDetail.rewardType == 0)
            {
                recommendType = questDetail.rewardSubType;
            }
        }
        for (int i = 0; i < buildings.keys.Count; i++)
        {
            int buildingType = int.Parse(buildings.keys[i]);
            JSONObject building = buildings[buildings.keys[i]];
            // The a4 attribute is the slot type a building needs; area 2 fits every slot type.
            int area = (int)building["a"]["a4"].number;
            //车位类型不合，或主城与次城的建筑不合，或主基地（只有一座）
            if ((area != areaType && area != 2) || IsMainBaseBuilding(buildingType) != CityModel.IsMainBase()
                || buildingType == (int)BUILDING_ID.MAIN_BASE)
            {
                continue;
            }
            BuildingBrief brief = new BuildingBrief();
            brief.id = buildingType;
            brief.name = DocmData.GetBuildingName(buildingType);
            brief.icon_id = DataUtil.GetIconName(ICON_TYPE.BUILDING, (int)building["a"]["a6"].number);
            // A full level-0 detail is built just to read its description.
            brief.buildBrief = GetBuildingDetail(buildingType, 0).buildDes;
            brief.level = 0;
            brief.enough_condi = IsMeetPrecondition(buildingType, 0);
            brief.is_recommend = buildingType == recommendType;
            list.Add(brief);
        }
        return list;
    }

    /// <summary>
    /// 升级或新建车位上的建筑，costType为0时花时间，1时花钻石立即完成，2时连缺的资源一起用钻石买
    /// </summary>
    public static MdNetParam RequestBuild(BuildingDetail detail, int costType, int pos)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "building_upgrade", 0);
        param.AddParam("key0", costType);
        param.AddParam("key1", pos);
        param.AddParam("key2", detail.index);
        param.AddParam("key3", detail.nextLevel);
        param.AddParam("key4", (int)detail.upgradeTime);
        // The gem cost is sent only when paying with gems (costType 1 or 2); a timed build sends
        // 0.
        param.AddParam("key5", costType == 0 ? 0 : detail.buildGems);
        // The experience granted is derived from the upgrade time.
        param.AddParam("key6", DataUtil.BuildingTimeToExp((int)detail.upgradeTime));
        return param;
    }

    /// <summary>
    /// 拆除车位上的建筑，costType为0时花时间
    /// </summary>
    public static MdNetParam RequestRemove(int buildingType, int pos, int costType, int configId)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "building_remove", 0);
        param.AddParam("key0", costType);
        param.AddParam("key1", pos);
        param.AddParam("key2", buildingType);
        param.AddParam("key3", configId);
        return param;
    }

    public static int GetMinLevel(int buildingType, int baseId = -1)
    {
        List<int> levels = GetLevelList(buildingType, baseId);
        // Sorted ascending, so the first entry is the lowest level; a city without the type gives
        // 0.
        levels.Sort();
        return levels.Count == 0 ? 0 : levels[0];
    }

    /// <summary>
    /// 建筑在其车位类型的新建列表中的位置，没有时为-1
    /// </summary>
    public static int GetIndexInBuildingBriefListByID(int id)
    {
        // A type missing from the config gives -1. So does a type that the current city's main or
        // sub status filters out of its area's list, through FindIndex.
        JSONObject building = GameData.GetBuildingList()[id.ToString()];
        if (!JSONObject.IsValid(building))
        {
            return -1;
        }
        return GetBuildingBriefList((int)building["a"]["a4"].number).FindIndex(b => b.id == id);
    }
}
