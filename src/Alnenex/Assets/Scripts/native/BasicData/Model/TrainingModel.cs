/*
 * Builds troop data for the training screens from two sources: the static troop table in GameData
 * and the player's per-city troop counts in UserData. It turns these into brief and detail views,
 * force totals and training-time estimates, and packages train and dismiss requests as MdNetParam
 * objects. Most helpers take a position in the GameData troop list, while GetTroopBrief and
 * GetIndexInTroopBriefListByID match on the "a0" id field. GetTroopDetail parses an entry and, for
 * trainable troops, sizes the batch from the scarcest requirement. GetRealTrainTime then divides
 * CalBaseTrainTime by CalcTrainSpeed. Buff percentages come from BuffModel by numeric buff id.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingModel
{
    /// <summary>
    /// These values match the case labels that CalcTrainSpeed and GetReductionPercentage switch on
    /// when they read a troop entry's "a12" type field.
    /// </summary>
    public const int TROOP_INFANTRY = 0;    //步兵
    public const int TROOP_ARCHER = 1;      //远程
    public const int TROOP_CAVALRY = 2;     //骑兵

    /// <summary>
    /// Makes one brief per table entry and sorts the briefs by tier ("a1"), lowest first; an
    /// invalid table gives an empty list. List.Sort is not stable, so briefs with equal tiers may
    /// come out in any order, which also affects the positions that GetIndexInTroopBriefListByID
    /// reports.
    /// </summary>
    public static List<TroopBrief> GetTroopBriefList()
    {
        List<TroopBrief> troopBriefLst = new List<TroopBrief>();
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops))
        {
            for (int i = 0; i < jsonTroops.list.Count; ++i)
            {
                troopBriefLst.Add(ParseTroop(jsonTroops[i]));
            }
            troopBriefLst.Sort(delegate(TroopBrief p, TroopBrief n)
            {
                return p.troopTier.CompareTo(n.troopTier);
            });
        }
        return troopBriefLst;
    }

    /// <summary>
    /// Scans for the entry whose "a0" id equals troopId rather than indexing by position. On a miss
    /// or an invalid table it returns a freshly constructed TroopBrief instead of null.
    /// </summary>
    public static TroopBrief GetTroopBrief(int troopId)
    {
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops))
        {
            for (int i = 0; i < jsonTroops.list.Count; ++i)
            {
                if ((int)jsonTroops[i]["a"]["a0"].number == troopId)
                {
                    return ParseTroop(jsonTroops[i]);
                }
            }
        }
        return new TroopBrief();
    }

    /// <summary>
    /// Adds up per-unit force times unit count over the city's "troop" array, skipping entries
    /// whose category is 4. Position j in the city array is also used as the troop table index, so
    /// both arrays must share the same order. Example: counts 10 and 5 with forces 3 and 8, neither
    /// in category 4, give 10*3 + 5*8 = 70. An invalid city list or a cityIdx past its end gives 0.
    /// </summary>
    public static long GetTroopForceExceptScout(int cityIdx)
    {
        long force = 0;
        JSONObject jsonCity = UserData.GetSvrCityListJson();
        if (JSONObject.IsValid(jsonCity) && jsonCity.list.Count > cityIdx)
        {
            JSONObject jsonTroop = jsonCity[cityIdx]["troop"];
            for (int j = 0; j < jsonTroop.list.Count; j++)
            {
                if (GetTroopCategory(j) == 4) // scout
                {
                    continue;
                }
                // The count is cast to long, so the product is computed in long arithmetic and a
                // large army cannot overflow an int.
                force += GetTroopForce(j) * (long)jsonTroop[j].number;
            }
        }
        return force;
    }

    /// <summary>
    /// Uses the same index pairing as GetTroopForceExceptScout but counts only category-4 entries,
    /// so the two totals together cover the whole troop array.
    /// </summary>
    public static long GetScoutTroopForce(int cityIdx)
    {
        long force = 0;
        JSONObject jsonCity = UserData.GetSvrCityListJson();
        if (JSONObject.IsValid(jsonCity) && jsonCity.list.Count > cityIdx)
        {
            JSONObject jsonTroop = jsonCity[cityIdx]["troop"];
            for (int j = 0; j < jsonTroop.list.Count; j++)
            {
                if (GetTroopCategory(j) == 4) // scout
                {
                    force += GetTroopForce(j) * (long)jsonTroop[j].number;
                }
            }
        }
        return force;
    }

    /// <summary>
    /// Rebuilds and re-sorts the full brief list on every call, then returns the id's position in
    /// that tier-sorted list, or -1 if the id is absent. That position need not equal the entry's
    /// position in the GameData table that the index-based helpers expect.
    /// </summary>
    public static int GetIndexInTroopBriefListByID(int troopId)
    {
        List<TroopBrief> troopBriefLst = GetTroopBriefList();
        for (int i = 0; i < troopBriefLst.Count; i++)
        {
            if (troopBriefLst[i].troopId == troopId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// troopIndex is a table position; an invalid table or an index past the end returns an empty
    /// detail. When troopState is 0, each requirement of type 0, 3 or 7 gives floor(current / num),
    /// the number of units its stock can pay for. The smallest of these wins: stocks of 1000 at 50
    /// each (20) and 300 at 20 each (15) give 15.
    /// </summary>
    public static TroopDetail GetTroopDetail(int troopIndex)
    {
        TroopDetail detail = new TroopDetail();
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopIndex)
        {
            detail = ParseTroopDetail(jsonTroops[troopIndex]);

            //可点击训练的情况进行处理
            if (detail.troopState == 0)
            {
                int requireNum = int.MaxValue;
                int findReqIdx = -1;
                Requirement requirement;
                for (int i = 0; i < detail.requireList.Count; i++)
                {
                    requirement = detail.requireList[i];
                    switch (requirement.type)
                    {
                        case 0:
                        case 3:
                        case 7:
                            int requireTrainNum = Mathf.FloorToInt(requirement.current / (float)requirement.num);
                            // The comparison is strict, so on a tie the earlier requirement stays
                            // chosen.
                            if (requireTrainNum < requireNum)
                            {
                                requireNum = requireTrainNum;
                                findReqIdx = i;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Moves the limiting requirement to the end of the list and flags it as lacked,
                // then presets trainNum and trainTime to the largest affordable batch. If no
                // requirement has type 0, 3 or 7, both fields keep the values ParseTroopDetail
                // left.
                if (findReqIdx != -1)
                {
                    requirement = detail.requireList[findReqIdx];
                    detail.requireList.RemoveAt(findReqIdx);
                    requirement.isLacked = true;
                    detail.requireList.Add(requirement);
                    detail.trainNum = requireNum;
                    detail.trainTime = GetRealTrainTime(troopIndex, requireNum);
                }
            }
        }
        return detail;
    }

    public static List<TroopTraining> GetTrainList()
    {
        // Each action from this query becomes one TroopTraining row. actionParam is cast directly,
        // so any returned action whose param is not an ActionParamTroop throws
        // InvalidCastException.
        List<ActionDetail> detailLst = ActionModel.GetActionDetailList(2, 0, CityModel.CurrentBase());
        List<TroopTraining> troopTrainingLst = new List<TroopTraining>();
        for (int i = 0; i < detailLst.Count; i++)
        {
            TroopTraining troop = new TroopTraining();
            troop.endTime = detailLst[i].finishTime;
            troop.isAccelerating = detailLst[i].isAccelerating;
            troop.acceleratingEndTime = detailLst[i].acceleratingEndTime;
            troop.haveBoost = detailLst[i].haveBoost;
            ActionParamTroop param = (ActionParamTroop)detailLst[i].actionParam;
            troop.troopId = param.troopId;
            troop.icon = DataUtil.GetIconName(ICON_TYPE.TROOP, troop.troopId);
            troop.troopName = DocmData.GetTroopName(troop.troopId);
            troop.trainNum = param.num;
            troop.troopType = GetTroopCategory(troop.troopId);
            troop.actionId = detailLst[i].action_id;
            troop.total = detailLst[i].total;
            troopTrainingLst.Add(troop);
        }
        return troopTrainingLst;
    }

    public static MdNetParam TrainTroop(int troopIndex, int trainNum)
    {
        // key2 carries a training time worked out here from the buildings and buffs in effect at
        // call time; key3 is always 0.
        MdNetParam model = new MdNetParam(Const.s_x_request_url, "troop_train");
        int time = TrainingModel.GetRealTrainTime(troopIndex, trainNum);
        model.AddParam("key0", troopIndex);
        model.AddParam("key1", trainNum);
        model.AddParam("key2", time);
        model.AddParam("key3", 0);
        return model;
    }

    public static MdNetParam DismissTroop(int troopIndex, int num)
    {
        // Only the table position and count are packed; nothing here checks them against the
        // troops the player owns.
        MdNetParam model = new MdNetParam(Const.s_x_request_url, "troop_dismiss");
        model.AddParam("key0", troopIndex);
        model.AddParam("key1", num);
        return model;
    }

    public static bool IsTrainAvailable()
    {
        // Training counts as available only when the current base has no action from the same
        // query that GetTrainList uses, so a base runs one batch at a time.
        List<ActionDetail> detailLst = ActionModel.GetActionDetailList(2, 0, CityModel.CurrentBase());
        return detailLst.Count == 0;
    }

    /// <summary>
    /// 解析部队过滤信息
    /// </summary>
    /// <returns>
    /// 部队信息
    /// </returns>
    /// <param name="jsonTroop">json格式</param>
    private static TroopBrief ParseTroop(JSONObject jsonTroop)
    {
        // Reads "a0" as the id, "a11" as grade, "a12" as type and "a1" as tier. canSelect checks
        // the "r" requirements with the type-specific reduction; name and description stay unset
        // if the text entry is missing.
        TroopBrief troop = new TroopBrief();
        if (JSONObject.IsValid(jsonTroop))
        {
            JSONObject jsonA = jsonTroop["a"];
            troop.troopId = (int)jsonA["a0"].number;
            troop.icon = DataUtil.GetIconName(ICON_TYPE.TROOP, troop.troopId);
            troop.grade = (int)jsonA["a11"].number;
            troop.troopType = (int)jsonA["a12"].number;
            troop.troopTier = (int)jsonA["a1"].number;
            troop.num = UserData.GetTroopNum(troop.troopId);
            troop.canSelect = DataUtil.IsRequireMeeted(jsonTroop["r"], 0, 0, GetReductionPercentage(troop.troopType));
            JSONObject docmTroop = DocmData.GetTroopDesc(troop.troopId);
            if (JSONObject.IsValid(docmTroop))
            {
                troop.troopName = docmTroop["name"].str;
                troop.troopDesc = docmTroop["desc"].str;
            }
        }
        return troop;
    }

    /// <summary>
    /// 解析部队详细信息
    /// </summary>
    /// <returns>
    /// 部队详细信息
    /// </returns>
    /// <param name="jsonTroop">json格式</param>
    private static TroopDetail ParseTroopDetail(JSONObject jsonTroop)
    {
        // attribute and requireList are created before the validity check, so an invalid entry
        // still returns non-null members.
        TroopDetail detail = new TroopDetail();
        detail.attribute = new TroopAttribute();
        detail.requireList = new List<Requirement>();
        if (JSONObject.IsValid(jsonTroop))
        {
            JSONObject jsonA = jsonTroop["a"];
            detail.troopId = (int)jsonA["a0"].number;
            detail.troopIcon = DataUtil.GetIconName(ICON_TYPE.TROOP, detail.troopId);
            // "a2" and "a3" are read as long and then truncated to int.
            detail.attribute.attack = (int)jsonA["a2"].longNumber;
            detail.attribute.defend = (int)jsonA["a3"].longNumber;
            detail.attribute.force = (int)jsonA["a4"].number;
            detail.attribute.speed = (int)jsonA["a5"].number;
            detail.attribute.unitSpeed = (int)jsonA["a6"].number;
            detail.attribute.soldier = (int)jsonA["a7"].number;
            detail.attribute.load = (int)jsonA["a8"].number;
            detail.attribute.food = (int)jsonA["a9"].number;
            detail.attribute.wood = (int)jsonA["a10"].number;
            detail.attribute.silver = (int)jsonA["a11"].number;
            detail.attribute.excIron = (int)jsonA["a12"].number;
            // True only when the truncated "a13" value is exactly 1.
            detail.attribute.excGold = (int)jsonA["a13"].number == 1 && true;
            // checkResult becomes troopState, and GetTroopDetail treats 0 as trainable; the
            // requirement list is replaced by the parsed one.
            CheckRequirement check = DataUtil.ParseRequireList(jsonTroop["r"], 0, 0, GetReductionPercentage(detail.attribute.excIron));
            detail.requireList = check.Requirements;
            detail.troopState = check.checkResult;
            detail.troopTips = check.tipsMessage;
            detail.troopNum = UserData.GetTroopNum(detail.troopId);
            JSONObject docmTroop = DocmData.GetTroopDesc(detail.troopId);
            if (JSONObject.IsValid(docmTroop))
            {
                detail.troopName = docmTroop["name"].str;
                detail.troopDesc = docmTroop["desc"].str;
            }
        }
        return detail;
    }

    /// <summary>
    /// 计算训练基础时间
    /// </summary>
    /// <returns>The base train time.</returns>
    /// <param name="index">部队编号 (CSV index).</param>
    /// <param name="trainNum">训练数量 (CSV index).</param>
    /// <param name="reqIndex">需求种类编号 (CSV index).</param>
    public static int CalBaseTrainTime(int index, int trainNum, int reqIndex = 0)
    {
        // The per-unit time is read from "a0" of the first element under "r" then "r0" and
        // multiplied by trainNum. A per-unit time of 30 with trainNum 20 gives 600. Missing data
        // logs an error and returns 0.
        JSONObject troops = GameData.GetTroopList(); 
        if (JSONObject.IsValid(troops) && troops.list.Count > index)
        {
            JSONObject reqs = troops[index]["r"]["r0"];
            if (reqs.list.Count > reqIndex)
            {
                return (int)reqs[0]["a0"].number * trainNum;
            }
        }
        Debug.LogError("train troop time is null");
        return 0;
    }

    /// <summary>
    /// 计算训练真实时间
    /// </summary>
    /// <returns>The real train time(s).</returns>
    /// <param name="index">部队编号 (CSV index).</param>
    /// <param name="trainNum">训练数量 (CSV index).</param>
    public static int GetRealTrainTime(int index, int trainNum)
    {
        // A multiplier of zero or below is replaced by 1, so the division never uses zero or a
        // negative speed.
        float trainSpeedBonus = CalcTrainSpeed(index);
        trainSpeedBonus = trainSpeedBonus <= 0 ? 1 : trainSpeedBonus;
        // The result is rounded up: a base of 600 at speed 1.5 gives 400, while 601 / 1.5 = 400.67
        // gives 401.
        return Mathf.CeilToInt((CalBaseTrainTime(index, trainNum)) / trainSpeedBonus);
    }

    /// <summary>
    /// 计算当前总训练速度
    /// </summary>
    /// <returns>The train speed.</returns>
    public static float CalcTrainSpeed(int index)
    {
        int barrackSpeed = 0;
        int mainBuildingId = 0;
        int barrackId = 0;
        // The main base and an outer city use different building ids for the barracks list and for
        // the factor lookup.
        if (CityModel.IsMainBase())
        {
            barrackId = 2; // 兵营
            mainBuildingId = 15; // 王殿
        }
        else
        {
            barrackId = 117; // 城外兵营
            mainBuildingId = 30; // 城外王庭
        }

        List<int> capitalBarrackLst = BuildingModel.GetLevelList(barrackId, -1);
        for (int i = 0; i < capitalBarrackLst.Count; i++)
        {
            // The factors are added up and later scaled by 0.0001, so a total of 10000 doubles the
            // building part.
            barrackSpeed += DataUtil.GetBuildFactor(mainBuildingId, capitalBarrackLst[i]);
        }
        // Clamping a negative sum to 0 keeps the building multiplier at 1 or above.
        barrackSpeed = barrackSpeed <= 0 ? 0 : barrackSpeed;
        int troopType = GetTroopType(index);
        float addPercent = BuffModel.GetTotalBuff(53);
        float breedPercent = 0;
        switch (troopType)
        {
            case 0: //步兵属性{对步兵进行训练}
                breedPercent = BuffModel.GetTotalBuff(14);
                break;
            case 1: //远程属性{对弓兵进行训练}
                breedPercent = BuffModel.GetTotalBuff(15);
                break;
            case 2: //骑兵属性{对骑兵进行训练}
                breedPercent = BuffModel.GetTotalBuff(16);
                break;
            default:
                break;
        }
        
        // The building multiplier and the buff multiplier combine by multiplication. Example:
        // factors 1500 + 500 = 2000 give 1.2; buffs of 0.1 and 0.05 give 1.15; the speed is 1.2 *
        // 1.15 = 1.38.
        return (1 + barrackSpeed * 0.0001f) * (1 + addPercent + breedPercent);
    }

    public static int GetTroopType(int troopIndex)
    {
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopIndex)
        {
            // Reads the same "a12" field that ParseTroop stores as troopType.
            return (int)jsonTroops[troopIndex]["a"]["a12"].number;
        }
        Debug.LogError("get troop type wrong");
        // The fallback 0 is the same value as the infantry type, so a bad index silently counts as
        // infantry.
        return 0;
    }

    public static int GetTroopLoad(int troopId)
    {
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopId)
        {
            // troopId is used as a table position here; "a8" is the field ParseTroopDetail stores
            // as load.
            return (int)jsonTroops[troopId]["a"]["a8"].number;
        }
        return 0;
    }

    public static int GetTroopSpeed(int troopId)
    {
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopId)
        {
            // Reads "a6", the field ParseTroopDetail stores as unitSpeed, not "a5".
            return (int)jsonTroops[troopId]["a"]["a6"].number;
        }
        return 0;
    }

    //获取兵种种类
    public static int GetTroopCategory(int troopIndex)
    {
        // Returns "a11", the same field ParseTroop stores as grade; the force totals treat
        // category 4 as scout.
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopIndex)
        {
            return (int)jsonTroops[troopIndex]["a"]["a11"].number;
        }
        Debug.LogError("get troop type wrong");
        return 0;
    }

    public static int GetTroopForce(int troopIndex)
    {
        JSONObject jsonTroops = GameData.GetTroopList();
        if (JSONObject.IsValid(jsonTroops) && jsonTroops.list.Count > troopIndex)
        {
            // Per-unit force weight from "a4"; out-of-range entries give 0, so they add nothing to
            // the force totals.
            return (int)jsonTroops[troopIndex]["a"]["a4"].number;
        }
        return 0;
    }

    /// <summary>
    /// Adds the all-troop buff 54 to the buff for types 0, 1 or 2 (20, 21 or 22); any other type
    /// gets buff 54 alone. The sum is passed as the reduction argument of the requirement helpers.
    /// </summary>
    private static float GetReductionPercentage(int troopType)
    {
        // 对所有兵种进行训练
        float allPercentage = BuffModel.GetTotalBuff(54);
        switch (troopType)
        {
            case 0:
                allPercentage += BuffModel.GetTotalBuff(20); //步兵属性
                break;
            case 1:
                allPercentage += BuffModel.GetTotalBuff(21); //远程属性
                break;
            case 2:
                allPercentage += BuffModel.GetTotalBuff(22); //骑兵属性
                break;
        }
        return allPercentage; 
    }
}
