using System.Collections.Generic;

public class HeroModel
{
    public static HeroBrief GetHeroBrief(int nId, int nExp)
    {
        HeroBrief hb = new HeroBrief();

        hb.nId = nId;
        hb.sName = DocmData.GetHeroName(nId);
        hb.nLevel = HeroExpToLevel(nExp);
        hb.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, hb.nId);
        return hb;
    }

    #region Revived Hero
    public static List<DeadHeroDetail> GetDeadHeroList()
    {
        List<DeadHeroDetail> list = new List<DeadHeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.count; i++)
            {
                if ((int)heroListJson[i][1].n == HeroWay.STATE_REVIVING)
                {
                    list.Add(ParseDeadHero(heroListJson[i]));
                }
            }
        }

        list.Sort(delegate(DeadHeroDetail d1, DeadHeroDetail d2)
        {
            return d2.nLevel.CompareTo(d1.nLevel);
        });

        return list;
    }

    public static DeadHeroDetail GetDeadHero(int nHeroId)
    {
        DeadHeroDetail drhd = new DeadHeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson) && heroListJson.count >= nHeroId
            && (int)heroListJson[nHeroId - 1][0].n == nHeroId
            && (int)heroListJson[nHeroId - 1][1].n == HeroWay.STATE_REVIVING
            )
        {
            drhd = ParseDeadHero(heroListJson[nHeroId - 1]);
        }

        return drhd;
    }
    #endregion

    #region Reviving Hero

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

    public static RevivingHeroDetail GetRevivingHero(int nHeroId)
    {
        RevivingHeroDetail rhd = new RevivingHeroDetail();

        List<ActionDetail> actionList = ActionModel.GetActionDetailList(ActionAction.ACT_TYPE_HERO, 0);
        foreach (ActionDetail acd in actionList)
        {
            if (((ActionParamHeroRevive)acd.param).heroId == nHeroId)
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
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.count; i++)
            {
                if ((int)heroListJson[i][1].n == HeroWay.STATE_UNASSIGN_NORMAL)
                {
                    list.Add(ParseHero(heroListJson[i]));
                }
            }
        }

        list.Sort(delegate(HeroDetail d1, HeroDetail d2)
        {
            return d2.nExp.CompareTo(d1.nExp);
        });

        return list;
    }

    public static HeroDetail GetUnAssignHero(int nHeroId)
    {
        HeroDetail hero = new HeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson) && heroListJson.count >= nHeroId
            && (int)heroListJson[nHeroId - 1][0].n == nHeroId
            && (int)heroListJson[nHeroId - 1][1].n == HeroWay.STATE_UNASSIGN_NORMAL
            )
        {
            hero = ParseHero(heroListJson[nHeroId - 1]);
        }

        return hero;
    }

    public static List<HeroDetail> GetAssignHeroList(int nType = -1)
    {
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.count; i++)
            {
                if ((int)heroListJson[i][1].n == HeroWay.STATE_ASSIGN_CITY
                    || (int)heroListJson[i][1].n == HeroWay.STATE_ASSIGN_CITY_BATTLE
                    || (int)heroListJson[i][1].n == HeroWay.STATE_ASSIGN_SIEGE
                    || (int)heroListJson[i][1].n == HeroWay.STATE_ASSIGN_SIEGE_BATTLE
                    )
                {
                    if (nType == -1)
                    {
                        list.Add(ParseHero(heroListJson[i]));
                    }
                    else if ((int)heroListJson[i][3].n == nType)
                    {
                        list.Add(ParseHero(heroListJson[i]));
                    }
                }
            }
        }

        return list;
    }

    public static List<HeroDetail> GetHeroList()
    {
        List<HeroDetail> list = new List<HeroDetail>();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson))
        {
            for (int i = 0; i < heroListJson.count; i++)
            {
                list.Add(ParseHero(heroListJson[i]));
            }
        }

        list.Sort(delegate(HeroDetail d1, HeroDetail d2)
        {
            return d2.nExp.CompareTo(d1.nExp);
        });

        return list;
    }

    public static HeroDetail GetHeroDetail(int nId)
    {
        HeroDetail hero = new HeroDetail();

        JSONObject heroListJson = UserData.GetHeroListJson();
        if (JSONObject.IsValid(heroListJson) && heroListJson.count >= nId
            && (int)heroListJson[nId - 1][0].n == nId
            )
        {
            hero = ParseHero(heroListJson[nId - 1]);
        }

        return hero;
    }

    #endregion

    #region Other Function

    private static RevivingHeroDetail ParseRevHero(ActionDetail a)
    {
        RevivingHeroDetail r = new RevivingHeroDetail();

        if (a.endTime != ActionDetail.EndTimeStop)
        {
            r.total = a.total;
            r.per = a.per;
            r.fbTaskId = a.fbTaskId;
            r.overTime = a.endTime;

            ActionParamHeroRevive param = (ActionParamHeroRevive)a.param;
            r.nHeroId = param.heroId;
            r.sHeroName = DocmData.GetHeroName(r.nHeroId);
            r.nLevel = HeroModel.HeroExpToLevel(param.exp);
            r.bStopAvailable = a.isPause == 0;
            r.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, r.nHeroId);
        }

        return r;
    }

    private static DeadHeroDetail ParseDeadHero(JSONObject jsonObj)
    {
        DeadHeroDetail dhd = new DeadHeroDetail();

        if (JSONObject.IsValid(jsonObj) && jsonObj.type == JSONObject.Type.ARRAY)
        {
            dhd.nId = (int)jsonObj[0].n;
            dhd.nLevel = HeroExpToLevel((int)jsonObj[2].n);
            dhd.nReviveTime = dhd.nLevel * GetReviveHeroTimeBase();
            dhd.sHeroName = DocmData.GetHeroName(dhd.nId);
            dhd.nReviveEndTime = jsonObj[4].n;
            dhd.lReqList = GetReviveHeroRequire(dhd.nLevel);
            dhd.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, dhd.nId);
            dhd.isResEnough = true;
            for (int i = 0; dhd.lReqList != null && i < dhd.lReqList.Count; i++)
            {
                if (!dhd.lReqList[i].isMeeted)
                {
                    dhd.isResEnough = false;
                    break;
                }
            }
        }

        return dhd;
    }

    private static HeroDetail ParseHero(JSONObject jsonObjHero)
    {
        HeroDetail hd = new HeroDetail();

        if (JSONObject.IsValid(jsonObjHero) && jsonObjHero.type == JSONObject.Type.ARRAY)
        {
            hd.nId = (int)jsonObjHero[0].n;
            hd.nState = (int)jsonObjHero[1].n;
            hd.nExp = (int)jsonObjHero[2].n;
            hd.nAssignPos = hd.nState > HeroWay.STATE_FREE ? (int)jsonObjHero[3].n : -1;
            hd.sCustomName = jsonObjHero[4].n;
            hd.nLevel = HeroExpToLevel(hd.nExp, out hd.nProgress);
            hd.nNextLevelExp = GameData.GetHeroNextLevelExp(hd.nLevel);
            hd.nCost = hd.nLevel * GetHeroSalaryBase();
            hd.sName = DocmData.GetHeroName(hd.nId);
            hd.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO, hd.nId);
            hd.isFree = false;

            if (hd.nState == HeroWay.STATE_FREE)
            {
                hd.isFree = GetRevivingHero(hd.nId).bStopAvailable;
            }
        }

        return hd;
    }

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

    public static HeroPosition GetHeroPosition(int nCatId, int nArmyId = -1)
    {
        HeroPosition hp = new HeroPosition();
        HeroDetail hd = new HeroDetail();

        JSONObject heroPosListJson = DocmData.GetHeroPosList();

        int nType = nArmyId == -1 ? CityModel.CurrentBase() : nArmyId;

        bool hasHero = GetHeroByPositon(nCatId, nType, out hd);

        hp.nCategory = nCatId;
        int nCurId = hp.nCategory - HeroWay.CATEGORY_CITY_GUARD;

        // 只有王城的后方城防有职称上的区分
        if (nType != Const.ARMY_FOR_KING
            && nCatId == HeroWay.CATEGORY_DISASTER_RELIEF)
        {
            hp.sName = heroPosListJson[HeroWay.CATEGORY_SUPPLY - HeroWay.CATEGORY_CITY_GUARD]["name"].str;
            hp.sNote = heroPosListJson[HeroWay.CATEGORY_SUPPLY - HeroWay.CATEGORY_CITY_GUARD]["desc"].str;
        }
        else
        {
            hp.sName = heroPosListJson[nCurId]["name"].str;
            hp.sNote = heroPosListJson[nCurId]["desc"].str;
        }

        hp.sIconName = DataUtil.GetIconName(ICON_TYPE.HERO_POS, hp.nCategory);
        hp.sMinIconName = DataUtil.GetIconName(ICON_TYPE.HERO_MIN_POS, hp.nCategory);
        hp.nId = hd.nId;
        if (hasHero)
        {
            hp.hasHero = true;
            hp.sHeroName = DocmData.GetHeroName(hp.nId);
            hp.nSalary = hd.nLevel * GetHeroSalaryBase();
        }
        else
        {
            hp.hasHero = false;
            hp.sHeroName = string.Empty;
            hp.nSalary = 0;
        }

        return hp;
    }

    private static bool GetHeroByPositon(int nState, int nArmyId, out HeroDetail hero)
    {
        bool ret = false;

        hero = new HeroDetail();

        JSONObject jsonHeroList = UserData.GetHeroListJson();
        if (JSONObject.IsValid(jsonHeroList))
        {
            for (int i = 0; i < jsonHeroList.count; i++)
            {
                if ((int)jsonHeroList[i][1].n == nState
                    && (int)jsonHeroList[i][3].n == nArmyId)
                {
                    hero = ParseHero(jsonHeroList[i]);
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    public static int GetAssignHeroTotalCost()
    {
        List<HeroDetail> list = GetAssignHeroList();
        int lv = 0;
        foreach (HeroDetail hd in list)
        {
            lv += hd.nLevel;
        }
        lv *= GetHeroSalaryBase();

        return lv;
    }

    public static int HeroExpToLevel(int nExp)
    {
        int nCurLevel = 0;

        JSONObject jsonExpList = GameData.GetHeroExpList();
        if (JSONObject.IsValid(jsonExpList) && jsonExpList.count > 0)
        {
            for (int i = 1; i < jsonExpList.count; i++)
            {
                if (nExp < (int)jsonExpList[i].n)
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

    private static int HeroExpToLevel(int nExp, out int nProgress)
    {

        int nCurLevel = 0;
        nProgress = 0;

        JSONObject jsonExpList = GameData.GetHeroExpList();
        if (JSONObject.IsValid(jsonExpList) && jsonExpList.count > 0)
        {
            nCurLevel = HeroExpToLevel(nExp);

            nProgress = nExp - (int)jsonExpList[nCurLevel].n;
        }

        return nCurLevel;
    }

    public static int GetHeroSalaryBase()
    {
        int nSalaryBase = 0;

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject Param = jsonHero["p"];
            int nDaySalary = (int)Param["a0"]["a0"].n;
            int nHourSalary = nDaySalary / GameData.TIME_HOUR_TO_SECOND;
            JSONObject sal = Param["a0"]["a1"];
            sal = sal[0];
            nSalaryBase = (int)sal[2].n;
            if (nHourSalary != 0)
            {
                nSalaryBase = nSalaryBase / nHourSalary;
            }
        }

        return nSalaryBase;
    }

    private static long GetReviveHeroTimeBase()
    {
        long nReviveTimeBase = 0;

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject revive = jsonHero["r"];
            JSONObject sal = revive["a0"];
            nReviveTimeBase = sal.n;
        }

        return nReviveTimeBase;
    }

    private static List<Requirement> GetReviveHeroRequire(int nFactor)
    {
        List<Requirement> list = new List<Requirement>();

        JSONObject jsonHero = GameData.GetHeroJson();
        if (JSONObject.IsValid(jsonHero))
        {
            JSONObject reqList = jsonHero["r"]["a1"];
            for (int i = 0; i < reqList.count; i++)
            {
                Requirement req = new Requirement();
                req.type = (int)reqList[i][0].n;
                req.id = (int)reqList[i][1].n;
                req.name = DocmData.GetResourceName(req.id);
                req.icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, req.id);
                req.need = (int)reqList[i][2].n * nFactor;
                req.possess = ResourceModel.GetTotalResourceById(req.id);
                req.isMeeted = req.possess >= req.need;
                list.Add(req);
            }
        }

        return list;
    }
    #endregion

    #region action
    public static List<Item> GetExpItemList(int nId)
    {
        List<Item> list = new List<Item>();
        HeroDetail hd = GetHeroDetail(nId);
        if (hd.nLevel < GameData.GetHeroItemMaxLevel())
        {
            list = ItemModel.GetItemsByFunction(ItemFunction.SPECIAL_EXP, false);
        }
        else
        {
            //经验满等，只返回最终还是满等情况下，将要用掉的物品列表
            JSONObject jsonList = GameData.GetSpecialExpList();
            if (JSONObject.IsValid(jsonList) && jsonList.keys.Count > 0)
            {
                for (int i = 0; i < jsonList.keys.Count; i++)
                {
                    if (hd.nExp >= (int)jsonList[i]["down_exp"].n && hd.nExp < (int)jsonList[i]["up_exp"].n)
                    {
                        int itemId = 0;
                        int.TryParse(jsonList.keys[i].ToString(), out itemId);
                        Item item = ItemModel.GetItemById(itemId);
                        if (item.isUnlock)
                        {
                            list.Add(item);
                        }
					}
                }
            }
        }

        return list;
    }

    public static MdNetParam AssignHero(int cat, int id)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_assign", 0, false, false);
        param.AddParam("key0", cat);
        param.AddParam("key1", id);
        return param;
    }

    public static MdNetParam UnAssignHero(int id)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_assign", 0, false, false);
        param.AddParam("key0", id);
        param.AddParam("key1", (int)HeroWay.STATE_UNASSIGN_NORMAL);
        return param;
    }

    public static MdNetParam ReviveHero(int nHeroId)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "hero_revive", 0, false, false);
        param.AddParam("key0", nHeroId);
        DeadHeroDetail drhd = GetDeadHero(nHeroId);
        long overTime = drhd.nReviveTime;
        param.AddParam("key1", overTime);
        return param;
    }
    #endregion


}
