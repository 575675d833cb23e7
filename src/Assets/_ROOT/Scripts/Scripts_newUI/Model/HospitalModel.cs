/*
 * Builds hospital view data and the request parameters for healing and abandoning wounded troops.
 * Wounded counts come from the player's wounded list, whose index i lines up with entry i of the
 * troop heal config table, and running heals come from hospital actions. GetTroopWoundedPeek adds
 * capacity from every hospital building level and subtracts both waiting and healing troops. Heal
 * time is a per-troop base time times the count, divided by CalcHealSpeed and rounded up, and
 * GetWoundedDetail also caps the healable count by the scarcest resource.
 */
using System.Collections.Generic;
using UnityEngine;

public class HospitalModel
{
    public HospitalModel()
    {

    }

    #region 详细数据
    /// <summary>
    /// 伤病列表
    /// </summary>
    /// <returns></returns>
    public static TroopWoundedPeek GetTroopWoundedPeek()
    {
        TroopWoundedPeek woundPeek = new TroopWoundedPeek();

        /*
         * 伤病营总上限
         */
        List<int> buildLevelList = BuildingModel.GetLevelList((int)BUILDING_ID.HOSPITAL);

        // Capacity is the hospital contain factor summed over each hospital building's level, so
        // two hospitals with factors 500 and 800 hold 1300.
        woundPeek.injuryCountMax = 0;
        foreach (int buildLevel in buildLevelList)
        {
            woundPeek.injuryCountMax += (long)DataUtil.GetBuildFactor((int)BUILD_FACTOR.INCREASE_HOSPITAL_CONTAIN, buildLevel);
        }

        woundPeek.list = GetWoundedBriefList();
        foreach (TroopWoundedBrief item in woundPeek.list)
        {
            woundPeek.injuryCount += item.nInjury;
        }

        List<TroopHealingBrief> list = GetHealingBreifList();
        foreach (TroopHealingBrief t in list)
        {
            woundPeek.injuryCount += t.injuryCount;
        }

        // Occupancy counts waiting and healing troops together: with 1300 capacity, 400 wounded
        // and 300 healing, 600 remain; the result is not clamped at zero.
        woundPeek.nTrueSpare = woundPeek.injuryCountMax - woundPeek.injuryCount;

        return woundPeek;
    }

    /// <summary>
    /// 伤兵列表
    /// </summary>
    /// <returns></returns>
    private static List<TroopWoundedBrief> GetWoundedBriefList()
    {
        // Troop types with a zero or negative wounded count are skipped.
        List<TroopWoundedBrief> list = new List<TroopWoundedBrief>();
        JSONObject jsonTList = GameData.GetTroopHealList();
        JSONObject troops = UserData.GetTroopWoundedList();

        if (JSONObject.IsValid(jsonTList) && JSONObject.IsValid(troops))
        {
            for (int i = 0, len = troops.list.Count; i < len; i++)
            {
                int curCount = (int)troops[i].number;
                if (curCount > 0)
                {
                    TroopWoundedBrief troop = new TroopWoundedBrief();
                    // Wounded index i reads heal config entry i; its a11 and a12 become the power
                    // and time bases.
                    JSONObject attribute = jsonTList[i]["a"];
                    troop.nId = (int)attribute["a0"].number;
                    troop.sIconName = DataUtil.GetIconName(ICON_TYPE.TROOP, troop.nId);
                    troop.nPowerBase = (int)attribute["a11"].number;
                    troop.nTimeBase = (int)attribute["a12"].number;
                    troop.nInjury = curCount;
                    // Result of checking the entry's requirement block with
                    // DataUtil.IsRequireMeeted.
                    troop.isQuenchedHardware = DataUtil.IsRequireMeeted(attribute["r"], 0, -1, 0f);

                    JSONObject jb = DocmData.GetTroopDesc(troop.nId);

                    // Name and description stay unset when the description lookup fails.
                    if (JSONObject.IsValid(jb))
                    {
                        troop.sName = jb["name"].str;
                        troop.sNote = jb["desc"].str;
                    }

                    list.Add(troop);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// True as soon as any troop type has a positive wounded count.
    /// </summary>
    public static bool HasWoundedTroop()
    {
        JSONObject jsonTroops = UserData.GetTroopWoundedList();
        if (JSONObject.IsValid(jsonTroops))
        {
            for (int i = 0, len = jsonTroops.list.Count; i < len; i++)
            {
                if ((int)jsonTroops[i].number > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// index is the position in the wounded list and heal config, not a troop id.
    /// </summary>
    public static TroopDetail GetWoundedDetail(int index)
    {
        TroopDetail tb = new TroopDetail();

        JSONObject jsonTList = GameData.GetTroopHealList();
        JSONObject troops = UserData.GetTroopWoundedList();

        if (JSONObject.IsValid(jsonTList) && troops.list.Count > index)
        {
            tb = ParseTroopDetail(jsonTList[index]);

            tb.troopNum = (int)troops[index].number;
            // The healable amount is worked out only when the requirement check result is 0;
            // otherwise trainNum and trainTime keep their defaults.
            if (tb.troopState == 0)
            {
                int count = tb.troopNum;
                int pos = -1;

                Requirement req;
                // Each resource, material or part requirement caps the count at floor(current /
                // num) and the lowest cap wins: with 100 wounded, food 500 of 10 per troop gives
                // 50 and wood 300 of 20 gives 15, so 15 can be healed and wood is the limit.
                for (int i = 0; i < tb.requireList.Count; i++)
                {
                    req = tb.requireList[i];
                    switch (req.type)
                    {
                        case ActionAction.ACT_REQ_RESOURCE:
                        case ActionAction.ACT_REQ_MATERIAL:
                        case ActionAction.ACT_REQ_PART:
                            int tmpCount = Mathf.FloorToInt((float)req.current / (float)req.num);
                            if (tmpCount < count)
                            {
                                count = tmpCount;
                                pos = i;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // The requirement that cut the count below the wounded number, if any, is flagged
                // isLacked and moved to the end of the list.
                if (pos != -1)
                {
                    req = tb.requireList[pos];
                    tb.requireList.RemoveAt(pos);
                    req.isLacked = true;
                    tb.requireList.Add(req);
                }

                tb.trainNum = count;
                // Heal time is for the capped count, not the full wounded number.
                tb.trainTime = GetRealTrainTime(index, count);
            }
        }

        return tb;
    }

    /// <summary>
    /// 治疗列表
    /// </summary>
    /// <returns></returns>
    public static List<TroopHealingBrief> GetHealingBreifList()
    {
        // One brief per running hospital action of type ACT_TYPE_HOSPITAL; the cast expects each
        // to carry an ActionParamTroop.
        List<TroopHealingBrief> list = new List<TroopHealingBrief>();
        // 0, 治疗营功能
        List<ActionDetail> tempList = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HOSPITAL, 0);
        for (int i = 0, len = tempList.Count; i < len; i++)
        {
            TroopHealingBrief th = new TroopHealingBrief();
            ActionDetail action = tempList[i];
            th.endTime = action.finishTime;
            th.total = action.total;
            th.per = action.per;
            th.fbTaskId = action.fbTaskId;
            ActionParamTroop p = (ActionParamTroop)action.actionParam;
            th.nId = p.troopId;
            th.injuryCount = p.num;
            // True while the heal action is not paused.
            th.isUpping = action.isPause == 0;
            th.sIconName = DataUtil.GetIconName(ICON_TYPE.TROOP, th.nId);
            th.sTroopName = DocmData.GetTroopName(th.nId);
            th.nType = TrainingModel.GetTroopCategory(th.nId);
            th.actionId = action.action_id;
            list.Add(th);
        }

        return list;
    }

    #endregion

    #region action

    /// <summary>
    /// key2 is the heal time computed locally by GetRealTrainTime for nNum troops; key3 is always
    /// 0.
    /// </summary>
    public static MdNetParam TroopHeal(int nTroopId, int nNum)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "troop_heal", 0, false, false);
        int overTime = GetRealTrainTime(nTroopId, nNum);
        param.AddParam("key0", nTroopId);
        param.AddParam("key1", nNum);
        param.AddParam("key2", overTime);
        param.AddParam("key3", 0);
        return param;
    }

    /// <summary>
    /// hospital_troop_abandon request: key0 is the id, key1 the count.
    /// </summary>
    public static MdNetParam TroopAbandon(int nId, int nNum)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hospital_troop_abandon", 0, false, false);
        param.AddParam("key0", nId);
        param.AddParam("key1", nNum);
        return param;
    }

    /// <summary>
    /// Another heal can start only while running hospital actions number fewer than hospital
    /// buildings, e.g. two buildings and one running heal allow one more.
    /// </summary>
    public static bool IsHealAvailable()
    {
        List<ActionDetail> list = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HOSPITAL, 0);
        return list.Count < BuildingModel.GetTotalCount((int)BUILDING_ID.HOSPITAL, -1);
    }

    #endregion

    #region Others
    /// <summary>
    /// a0 is the troop id, a2 through a13 fill the attribute fields in order and the r block gives
    /// the requirements. The attribute and requirement list are created first, so an invalid entry
    /// still returns them non-null.
    /// </summary>
    private static TroopDetail ParseTroopDetail(JSONObject jsonObj)
    {
        TroopDetail detail = new TroopDetail();
        detail.attribute = new TroopAttribute();
        detail.requireList = new List<Requirement>();
        if (JSONObject.IsValid(jsonObj))
        {
            JSONObject attr = jsonObj["a"];
            detail.troopId = (int)attr["a0"].number;
            detail.troopIcon = DataUtil.GetIconName(ICON_TYPE.TROOP, detail.troopId);

            detail.attribute.attack = (int)attr["a2"].number;
            detail.attribute.minAttack = (int)attr["a3"].number;
            detail.attribute.defense = (int)attr["a4"].number;
            detail.attribute.health = (int)attr["a5"].number;
            detail.attribute.speed = (int)attr["a6"].number;
            detail.attribute.loadWeight = (int)attr["a7"].number;
            detail.attribute.sight = (int)attr["a8"].number;
            detail.attribute.moraleCost = (int)attr["a9"].number;
            detail.attribute.foodCost = (int)attr["a10"].number;
            detail.attribute.buildTime = (int)attr["a11"].number;
            detail.attribute.magCostPower = (int)attr["a12"].number;
            detail.attribute.isUnlocked = (int)attr["a13"].number == 1 ? true : false;

            CheckRequirement chkDaT = DataUtil.ParseRequireList(jsonObj["r"]);
            detail.requireList = chkDaT.Requirements;
            detail.troopState = chkDaT.checkResult;
            // checkFlag is a bit set; resources count as enough when the bit at position
            // ReqirementType.Resource is clear.
            detail.isResEnough = (chkDaT.checkFlag & (1 << (int)ReqirementType.Resource)) == 0;

            JSONObject descJson = DocmData.GetTroopDesc(detail.troopId);
            if (JSONObject.IsValid(descJson))
            {
                detail.troopName = descJson["name"].str;
                detail.troopDesc = descJson["desc"].str;
            }
        }
        return detail;
    }

    /// <summary>
    /// 训练兵种的基本时间
    /// </summary>
    public static int CalBaseTrainTime(int troopId, int count, int index = 0)
    {
        // Multiplies a0 of the first r0 requirement of the config entry at troopId by count; logs
        // an error and returns 0 when the table is invalid or the entry or requirement is missing.
        JSONObject jsonTList = GameData.GetTroopHealList();
        if (JSONObject.IsValid(jsonTList) && jsonTList.list.Count > troopId)
        {
            JSONObject r0 = jsonTList[troopId]["r"]["r0"];
            if (r0.list.Count > index)
            {
                return (int)r0[0]["a0"].number * count;
            }
        }
        Debug.LogError("train troop time is null");
        return 0;
    }

    /// <summary>
    /// 训练时间，需要加速计算
    /// </summary>
    public static int GetRealTrainTime(int troopId, int overCount)
    {
        float healSpeed = 0;
        healSpeed = CalcHealSpeed(troopId);
        // A non-positive speed is treated as 1, so the division below never divides by zero or
        // flips sign.
        healSpeed = healSpeed <= 0 ? 1 : healSpeed;

        // Rounded up: a base of 1000 at speed 1.3 gives 769.2, returned as 770.
        return Mathf.CeilToInt(CalBaseTrainTime(troopId, overCount, 0) / healSpeed);
    }

    public static float CalcHealSpeed(int troopId)
    {
        // Fixed at 0 here, so the first factor of the result is 1.
        int personalHealSpeed = 0;
        int category = TrainingModel.GetTroopType(troopId);
        float buffT = BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_TROOP_TRAIN_HEAL_SPEED);
        float buffSpeed = 0f;
        // Only infantry, cavalry and archer types add a category buff; any other type gets the
        // all-troop buff alone. An all-troop buff of 0.1 plus a category buff of 0.15 gives a
        // speed of 1.25.
        switch (category)
        {
            case TrainingModel.TROOP_INFANTRY:
                buffSpeed = BuffModel.GetTotalBuff((int)BUFF_TYPE.TROOP_GROUND_HEAL_SPEED);
                break;
            case TrainingModel.TROOP_CAVALRY:
                buffSpeed = BuffModel.GetTotalBuff((int)BUFF_TYPE.TROOP_MECHA_HEAL_SPEED);
                break;
            case TrainingModel.TROOP_ARCHER:
                buffSpeed = BuffModel.GetTotalBuff((int)BUFF_TYPE.TROOP_AIR_HEAL_SPEED);
                break;
        }

        return ((1 + personalHealSpeed * 0.01f) * (1 + buffT + buffSpeed));
    }
    #endregion
}
