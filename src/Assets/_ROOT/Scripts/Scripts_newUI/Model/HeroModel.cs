/*
 * Builds hero view data for the UI from the player's hero list JSON, the hero config tables and
 * the running hero actions, and builds request parameters for assigning, unassigning and reviving
 * heroes. Each hero row is an array read by position: id, state, experience, an assigned position
 * or army, and a fifth field read as the end time for dead heroes. Lookups by id expect hero n at
 * row n-1 and check the id in that row before using it. The private Parse helpers turn one row or
 * action into a detail object, while HeroExpToLevel, the salary base and the revive base turn
 * config values into levels, costs and times.
 */
using System.Collections.Generic;

public class HeroModel
{
    /// <summary>
    /// Name and icon come from config by id; the level is derived from the given experience through
    /// the shared experience table, not from the stored hero row.
    /// </summary>
    public static HeroBrief GetHeroBrief(int nId, int nExp)
    {
        HeroBrief hb = new HeroBrief();

        hb.nId = nId;
        hb.name = DocmData.GetHeroName(nId);
        hb.heroLevel = HeroExpToLevel(nExp);
        hb.icon = DataUtil.GetIconName(ICON_TYPE.HERO, hb.nId);
        return hb;
    }

    #region Revived Hero
    /// <summary>
    /// Keeps only rows in the reviving state and orders them highest level first; an invalid hero
    /// list JSON gives an empty list.
    /// </summary>
    public static List<DeadHeroDetail> GetDeadHeroList()
    {
        List<DeadHeroDetail> list = new List<DeadHeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.list.Count; i++)
            {
                // Column 1 is the hero state, column 0 the id and column 2 the experience.
                if ((int)heroListJson[i][1].number == HeroWay.STATE_REVIVING)
                {
                    list.Add(ParseDeadHero(heroListJson[i]));
                }
            }
        }

        // Comparing d2 against d1 gives descending order, so levels 3, 7, 5 come out as 7, 5, 3.
        list.Sort(delegate(DeadHeroDetail d1, DeadHeroDetail d2)
        {
            return d2.level.CompareTo(d1.level);
        });

        return list;
    }

    /// <summary>
    /// Returns a default DeadHeroDetail when the row at nHeroId-1 is missing, holds a different id,
    /// or that hero is not reviving.
    /// </summary>
    public static DeadHeroDetail GetDeadHero(int nHeroId)
    {
        DeadHeroDetail drhd = new DeadHeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        // Rows are positioned by id, so hero 5 must sit at row 4; the count check keeps that index
        // inside the list.
        if (JSONObject.IsValid(heroListJson) && heroListJson.list.Count >= nHeroId
            && (int)heroListJson[nHeroId - 1][0].number == nHeroId
            && (int)heroListJson[nHeroId - 1][1].number == HeroWay.STATE_REVIVING
            )
        {
            drhd = ParseDeadHero(heroListJson[nHeroId - 1]);
        }

        return drhd;
    }
    #endregion

    #region Reviving Hero

    /// <summary>
    /// One entry per hero action listed by the action model for ACT_TYPE_HERO with second argument
    /// 0, in that list's order.
    /// </summary>
    public static List<RevivingHeroDetail> GetRevivingHeroList()
    {
        List<RevivingHeroDetail> list = new List<RevivingHeroDetail>();

        List<ActionDetail> actionList = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HERO, 0);
        foreach (ActionDetail acd in actionList)
        {
            RevivingHeroDetail rhd = ParseRevHero(acd);
            list.Add(rhd);
        }

        return list;
    }

    /// <summary>
    /// Scans every hero action without stopping, so if several match the id the last one wins; a
    /// default RevivingHeroDetail comes back when none match.
    /// </summary>
    public static RevivingHeroDetail GetRevivingHero(int nHeroId)
    {
        RevivingHeroDetail rhd = new RevivingHeroDetail();

        List<ActionDetail> actionList = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HERO, 0);
        foreach (ActionDetail acd in actionList)
        {
            // The cast expects each hero action to carry an ActionParamHeroRevive and throws
            // InvalidCastException otherwise.
            if (((ActionParamHeroRevive)acd.actionParam).heroId == nHeroId)
            {
                rhd = ParseRevHero(acd);
            }
        }

        return rhd;
    }
    #endregion

    #region 武将信息
    /// <summary>
    /// 可直接委任的
    /// </summary>
    /// <returns></returns>
    public static List<HeroDetail> GetUnAssignHeroList()
    {
        // Only STATE_UNASSIGN_NORMAL rows are kept, sorted by experience highest first.
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.list.Count; i++)
            {
                if ((int)heroListJson[i][1].number == HeroWay.STATE_UNASSIGN_NORMAL)
                {
                    list.Add(ParseHero(heroListJson[i]));
                }
            }
        }

        list.Sort(delegate(HeroDetail d1, HeroDetail d2)
        {
            return d2.heroExp.CompareTo(d1.heroExp);
        });

        return list;
    }

    /// <summary>
    /// Same positional lookup as GetDeadHero, but requires the unassigned state and otherwise
    /// returns a default HeroDetail.
    /// </summary>
    public static HeroDetail GetUnAssignHero(int nHeroId)
    {
        HeroDetail hero = new HeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson) && heroListJson.list.Count >= nHeroId
            && (int)heroListJson[nHeroId - 1][0].number == nHeroId
            && (int)heroListJson[nHeroId - 1][1].number == HeroWay.STATE_UNASSIGN_NORMAL
            )
        {
            hero = ParseHero(heroListJson[nHeroId - 1]);
        }

        return hero;
    }

    /// <summary>
    /// nType -1 returns every hero in any of the four assigned states; any other value keeps only
    /// rows whose column 3 equals it, the column GetHeroByPositon compares with the army id.
    /// Results keep the JSON row order.
    /// </summary>
    public static List<HeroDetail> GetAssignHeroList(int nType = -1)
    {
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.list.Count; i++)
            {
                if ((int)heroListJson[i][1].number == HeroWay.STATE_ASSIGN_CITY
                    || (int)heroListJson[i][1].number == HeroWay.STATE_ASSIGN_CITY_BATTLE
                    || (int)heroListJson[i][1].number == HeroWay.STATE_ASSIGN_SIEGE
                    || (int)heroListJson[i][1].number == HeroWay.STATE_ASSIGN_SIEGE_BATTLE
                    )
                {
                    if (nType == -1)
                    {
                        list.Add(ParseHero(heroListJson[i]));
                    }
                    else if ((int)heroListJson[i][3].number == nType)
                    {
                        list.Add(ParseHero(heroListJson[i]));
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Every row regardless of state, highest experience first.
    /// </summary>
    public static List<HeroDetail> GetHeroList()
    {
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.list.Count; i++)
            {
                list.Add(ParseHero(heroListJson[i]));
            }
        }

        list.Sort(delegate(HeroDetail d1, HeroDetail d2)
        {
            return d2.heroExp.CompareTo(d1.heroExp);
        });

        return list;
    }

    /// <summary>
    /// Positional lookup by id with no state check; a missing or mismatched row gives a default
    /// HeroDetail.
    /// </summary>
    public static HeroDetail GetHeroDetail(int nId)
    {
        HeroDetail hero = new HeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson) && heroListJson.list.Count >= nId
            && (int)heroListJson[nId - 1][0].number == nId
            )
        {
            hero = ParseHero(heroListJson[nId - 1]);
        }

        return hero;
    }

    #endregion

    #region Other Function

    /// <summary>
    /// When the action's finish time equals ActionDetail.EndTimeStop nothing is copied, so callers
    /// such as GetRevivingHero and ParseHero see whatever a new RevivingHeroDetail holds.
    /// </summary>
    private static RevivingHeroDetail ParseRevHero(ActionDetail a)
    {
        RevivingHeroDetail r = new RevivingHeroDetail();

        if (a.finishTime != ActionDetail.EndTimeStop)
        {
            r.total = a.total;
            r.per = a.per;
            r.fbTaskId = a.fbTaskId;
            r.endTime = a.finishTime;
            r.action_id = a.action_id;

            ActionParamHeroRevive param = (ActionParamHeroRevive)a.actionParam;
            r.heroId = param.heroId;
            r.name = DocmData.GetHeroName(r.heroId);
            // The level comes from the experience stored on the action parameter, not from the
            // hero row.
            r.heroLevel = HeroModel.HeroExpToLevel(param.exp);
            // True only while the action is not paused; ParseHero copies this into isFree.
            r.bStopAvailable = a.isPause == 0;
            r.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, r.heroId);
        }

        return r;
    }

    /// <summary>
    /// Invalid or non-array input yields a default object.
    /// </summary>
    private static DeadHeroDetail ParseDeadHero(JSONObject jsonObj)
    {
        DeadHeroDetail dhd = new DeadHeroDetail();

        if (JSONObject.IsValid(jsonObj) && jsonObj.type == JSONObject.Type.ARRAY)
        {
            dhd.nId = (int)jsonObj[0].number;
            dhd.level = HeroExpToLevel((int)jsonObj[2].number);
            // Revive time scales linearly with level: a base of 600 at level 4 gives 2400, the
            // value ReviveHero later sends.
            dhd.totalCountDown = dhd.level * GetReviveHeroTimeBase();
            dhd.sHeroName = DocmData.GetHeroName(dhd.nId);
            dhd.end_time = (long)jsonObj[4].number;
            dhd.requireList = GetReviveHeroRequire(dhd.level);
            dhd.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, dhd.nId);
            // Starts true and turns false at the first requirement not met; an empty or null list
            // leaves it true.
            dhd.isResEnough = true;
            for (int i = 0; dhd.requireList != null && i < dhd.requireList.Count; i++)
            {
                if (!dhd.requireList[i].enough)
                {
                    dhd.isResEnough = false;
                    break;
                }
            }
        }

        return dhd;
    }

    /// <summary>
    /// Expects the array layout id, state, experience, position, last field; invalid input gives a
    /// default HeroDetail.
    /// </summary>
    private static HeroDetail ParseHero(JSONObject jsonObjHero)
    {
        HeroDetail hd = new HeroDetail();

        if (JSONObject.IsValid(jsonObjHero) && jsonObjHero.type == JSONObject.Type.ARRAY)
        {
            hd.heroId = (int)jsonObjHero[0].number;
            hd.nState = (int)jsonObjHero[1].number;
            hd.heroExp = (int)jsonObjHero[2].number;
            // Column 3 is read only for states greater than STATE_FREE; all others get nAssignPos
            // -1.
            hd.nAssignPos = hd.nState > HeroWay.STATE_FREE ? (int)jsonObjHero[3].number : -1;
            hd.sCustomName = jsonObjHero[4].number;
            // Sets both the level and nProgress, the experience earned beyond the threshold of the
            // current level.
            hd.heroLevel = HeroExpToLevel(hd.heroExp, out hd.nProgress);
            hd.nNextLevelExp = GameData.GetHeroNextLevelExp(hd.heroLevel);
            // Upkeep is level times GetHeroSalaryBase, the same formula GetHeroPosition and
            // GetAssignHeroTotalCost use.
            hd.nCost = hd.heroLevel * GetHeroSalaryBase();
            hd.name = DocmData.GetHeroName(hd.heroId);
            hd.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, hd.heroId);
            hd.isFree = false;

            // Only heroes in STATE_FREE look up their hero action; isFree then mirrors whether
            // that action is unpaused.
            if (hd.nState == HeroWay.STATE_FREE)
            {
                hd.isFree = GetRevivingHero(hd.heroId).bStopAvailable;
            }
        }

        return hd;
    }

    /// <summary>
    /// nArmyId -1 means the current base from CityModel. The king army gets every category from
    /// CITY_GUARD through LEGION_FRONT_BATTLE inclusive, so its list length follows the spacing of
    /// those constants; other armies get guard, disaster relief and front battle only.
    /// </summary>
    public static List<HeroPosition> GetHeroPositionList(int nArmyId = -1)
    {
        List<HeroPosition> list = new List<HeroPosition>();

        int nType = nArmyId == -1 ? CityModel.CurrentBase() : nArmyId;

        if (nType == Const.ARMY_FOR_KING)
        {
            for (int i = HeroWay.CATEGORY_CITY_GUARD; i <= HeroWay.CATEGORY_LEGION_FRONT_BATTLE; ++i)
            {
                list.Add(GetHeroPosition(i, nType));
            }
        }
        else
        {
            list.Add(GetHeroPosition(HeroWay.CATEGORY_CITY_GUARD, nType));
            list.Add(GetHeroPosition(HeroWay.CATEGORY_DISASTER_RELIEF, nType));
            list.Add(GetHeroPosition(HeroWay.CATEGORY_LEGION_FRONT_BATTLE, nType));
        }

        return list;
    }

    /// <summary>
    /// Combines the position config entry for the category with whichever hero occupies that
    /// category in the given army.
    /// </summary>
    public static HeroPosition GetHeroPosition(int nCatId, int nArmyId = -1)
    {
        HeroPosition hp = new HeroPosition();
        HeroDetail hd = new HeroDetail();

        JSONObject heroPosListJson = DocmData.GetHeroPosList();

        int nType = nArmyId == -1 ? CityModel.CurrentBase() : nArmyId;

        // hd is replaced by the out value, so the HeroDetail created above is discarded.
        bool hasHero = GetHeroByPositon(nCatId, nType, out hd);

        hp.posId = nCatId;
        // The position config list is indexed by the category's offset from CATEGORY_CITY_GUARD.
        int nCurId = hp.posId - HeroWay.CATEGORY_CITY_GUARD;

        // 只有王城的后方城防有职称上的区分
        if (nType != Const.ARMY_FOR_KING
            && nCatId == HeroWay.CATEGORY_DISASTER_RELIEF)
        {
            // Outside the king army the disaster relief slot shows the name and description of the
            // CATEGORY_SUPPLY entry instead of its own.
            hp.posName = heroPosListJson[HeroWay.CATEGORY_SUPPLY - HeroWay.CATEGORY_CITY_GUARD]["name"].str;
            hp.sNote = heroPosListJson[HeroWay.CATEGORY_SUPPLY - HeroWay.CATEGORY_CITY_GUARD]["desc"].str;
        }
        else
        {
            hp.posName = heroPosListJson[nCurId]["name"].str;
            hp.sNote = heroPosListJson[nCurId]["desc"].str;
        }

        hp.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO_POS, hp.posId);
        hp.sMinIconName = DataUtil.GetIconName(ICON_TYPE.HERO_MIN_POS, hp.posId);
        // Taken from hd even when the slot is empty, so it then holds the id of a default
        // HeroDetail.
        hp.nId = hd.heroId;
        if (hasHero)
        {
            hp.hasHero = true;
            hp.sHeroName = DocmData.GetHeroName(hp.nId);
            hp.nSalary = hd.heroLevel * GetHeroSalaryBase();
        }
        else
        {
            hp.hasHero = false;
            hp.sHeroName = string.Empty;
            hp.nSalary = 0;
        }

        return hp;
    }

    /// <summary>
    /// The position category is compared with the hero state column, so an assigned hero's state is
    /// its position id, and column 3 must equal the army id. The first matching row wins.
    /// </summary>
    private static bool GetHeroByPositon(int nState, int nArmyId, out HeroDetail hero)
    {
        bool ret = false;

        hero = new HeroDetail();

        JSONObject jsonHeroList = UserData.GetHeroListJson();
        if (JSONObject.IsValid(jsonHeroList))
        {
            for (int i = 0; i < jsonHeroList.list.Count; i++)
            {
                if ((int)jsonHeroList[i][1].number == nState
                    && (int)jsonHeroList[i][3].number == nArmyId)
                {
                    hero = ParseHero(jsonHeroList[i]);
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Equals the sum of each assigned hero's nCost across all armies: levels 3 and 5 with a salary
    /// base of 10 give 80.
    /// </summary>
    public static int GetAssignHeroTotalCost()
    {
        List<HeroDetail> list = GetAssignHeroList();
        int lv = 0;
        foreach (HeroDetail hd in list)
        {
            lv += hd.heroLevel;
        }
        lv *= GetHeroSalaryBase();

        return lv;
    }

    /// <summary>
    /// Entry i of the experience table is the threshold for level i; index 0 is skipped and the
    /// level is the number of thresholds from index 1 onward that nExp reaches before the first it
    /// does not. With thresholds 0, 100, 300, 600 and 350 experience, 100 and 300 are reached and
    /// 600 is not, so the level is 2. An invalid or empty table gives 0.
    /// </summary>
    public static int HeroExpToLevel(int nExp)
    {
        int nCurLevel = 0;

        JSONObject jsonExpList = GameData.GetHeroExpList();
        if (JSONObject.IsValid(jsonExpList) && jsonExpList.list.Count > 0)
        {
            for (int i = 1; i < jsonExpList.list.Count; i++)
            {
                if (nExp < (int)jsonExpList[i].number)
                {
                    break;
                }
                else
                {
                    nCurLevel++;
                }
            }
        }

        //经验满等，为最后一级
        if (nCurLevel > GameData.GetHeroMaxLevel())
        {
            nCurLevel = GameData.GetHeroMaxLevel();
        }

        return nCurLevel;
    }

    /// <summary>
    /// With the table above and 350 experience this returns level 2 and progress 350 minus 300,
    /// i.e. 50; progress stays 0 when the table is invalid or empty.
    /// </summary>
    private static int HeroExpToLevel(int nExp, out int nProgress)
    {

        int nCurLevel = 0;
        nProgress = 0;

        JSONObject jsonExpList = GameData.GetHeroExpList();
        if (JSONObject.IsValid(jsonExpList) && jsonExpList.list.Count > 0)
        {
            nCurLevel = HeroExpToLevel(nExp);

            nProgress = nExp - (int)jsonExpList[nCurLevel].number;
        }

        return nCurLevel;
    }

    /// <summary>
    /// Reads config p.a0.a0 and divides it by GameData.TIME_HOUR_TO_SECOND, then integer-divides
    /// the third element of the first p.a0.a1 entry by that quotient, e.g. a quotient of 4 and an
    /// element of 200 give 50. A quotient of 0 leaves the element undivided; an invalid hero config
    /// gives 0.
    /// </summary>
    public static int GetHeroSalaryBase()
    {
        int nSalaryBase = 0;

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject Param = jsonHero["p"];
            int nDaySalary = (int)Param["a0"]["a0"].number;
            int nHourSalary = nDaySalary / GameData.TIME_HOUR_TO_SECOND;
            JSONObject sal = Param["a0"]["a1"];
            sal = sal[0];
            nSalaryBase = (int)sal[2].number;
            if (nHourSalary != 0)
            {
                nSalaryBase = nSalaryBase / nHourSalary;
            }
        }

        return nSalaryBase;
    }

    /// <summary>
    /// Config r.a0 is the revive time per level; an invalid hero config gives 0, which makes every
    /// revive countdown 0.
    /// </summary>
    private static long GetReviveHeroTimeBase()
    {
        long nReviveTimeBase = 0;

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject revive = jsonHero["r"];
            JSONObject sal = revive["a0"];
            nReviveTimeBase = (long)sal.number;
        }

        return nReviveTimeBase;
    }

    /// <summary>
    /// Each r.a1 entry is [type, resource id, amount]; the amount is multiplied by nFactor, the
    /// hero level when called from ParseDeadHero, and enough compares it with the player's total of
    /// that resource, so 50 per level at level 4 needs 200.
    /// </summary>
    private static List<Requirement> GetReviveHeroRequire(int nFactor)
    {
        List<Requirement> list = new List<Requirement>();

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject reqList = jsonHero["r"]["a1"];
            for (int i = 0; i < reqList.list.Count; i++)
            {
                Requirement req = new Requirement();
                req.type = (int)reqList[i][0].number;
                req.id = (int)reqList[i][1].number;
                req.name = DocmData.GetResourceName(req.id);
                req.icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, req.id);
                req.num = (int)reqList[i][2].number * nFactor;
                req.current = ResourceModel.GetTotalResourceById(req.id);
                req.enough = req.current >= req.num;
                list.Add(req);
            }
        }

        return list;
    }
    #endregion

    #region action
    /// <summary>
    /// Below the item max level, every special experience item from ItemModel is offered.
    /// </summary>
    public static List<Item> GetExpItemList(int nId)
    {
        List<Item> list = new List<Item>();
        HeroDetail hd = GetHeroDetail(nId);
        if (hd.heroLevel < GameData.GetHeroItemMaxLevel())
        {
            list = ItemModel.GetItemsByFunction((int)ITEM_FUNCTION.SPECIAL_EXP, false);
        }
        else
        {
            //经验满等，只返回最终还是满等情况下，将要用掉的物品列表
            JSONObject jsonList = GameData.GetSpecialExpList();
            // Keys of the special exp list are item ids as strings; an item is offered when the
            // hero's experience lies in its [down_exp, up_exp) band and the item is usable. A key
            // that fails to parse leaves itemId at 0.
            if (JSONObject.IsValid(jsonList) && jsonList.keys.Count > 0)
            {
                for (int i = 0; i < jsonList.keys.Count; i++)
                {
                    if (hd.heroExp >= (int)jsonList[i]["down_exp"].number && hd.heroExp < (int)jsonList[i]["up_exp"].number)
                    {
                        int itemId = 0;
                        int.TryParse(jsonList.keys[i].ToString(), out itemId);
                        Item item = ItemModel.GetItemById(itemId);
                        if (item.useable)
                        {
                            list.Add(item);
                        }
					}
                }
            }
        }

        return list;
    }

    /// <summary>
    /// hero_assign request: key0 is the hero id, key1 the position id.
    /// </summary>
    public static MdNetParam AssignHero(int heroId, int posId)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_assign", 0, false, false);
        param.AddParam("key0", heroId);
        param.AddParam("key1", posId);
        return param;
    }

    /// <summary>
    /// Unassigning reuses hero_assign with STATE_UNASSIGN_NORMAL as the target, the state
    /// GetUnAssignHeroList filters on.
    /// </summary>
    public static MdNetParam UnAssignHero(int id)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_assign", 0, false, false);
        param.AddParam("key0", id);
        param.AddParam("key1", HeroWay.STATE_UNASSIGN_NORMAL);
        return param;
    }

    /// <summary>
    /// key1 carries the countdown computed locally by GetDeadHero, level times the revive base, or
    /// the value of a default DeadHeroDetail when that lookup fails.
    /// </summary>
    public static MdNetParam ReviveHero(int nHeroId)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_revive", 0, false, false);
        param.AddParam("key0", nHeroId);
        DeadHeroDetail drhd = GetDeadHero(nHeroId);
        long overTime = drhd.totalCountDown;
        param.AddParam("key1", overTime);
        return param;
    }
    #endregion


}
