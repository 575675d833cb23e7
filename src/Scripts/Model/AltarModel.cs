using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Altar model.
/// </summary>
public class AltarModel
{
    /// <summary>
    /// Whether died troop is not empty
    /// </summary>
    public static bool HasDied()
    {
        JSONObject diedList = UserData.GetTroopDiedList();
        if (JSONObject.IsValid(diedList))
        {
            return diedList.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Return died detail list
    /// </summary>
    public static List<TroopDiedBrief> GetDiedBriefList()
    {
        var result = new List<TroopDiedBrief>();
        JSONObject troopConfigJson = GameData.GetTroopList();
        JSONObject diedListJson = UserData.GetTroopDiedList();
        if (JSONObject.IsValid(diedListJson) && JSONObject.IsValid(troopConfigJson))
        {
            for (int i = 0, imax = diedListJson.Count; i < imax; ++i)
            {
                JSONObject diedJson = diedListJson[i];
                var item = new TroopDiedBrief();
                item.id = diedJson["id"].n; //died id
                item.cidx = (int)diedJson["cidx"].n;    //city idx
                item.joinTime = diedJson["jointime"].n; //join time
                item.deadTime = diedJson["deadtime"].n; //died time
                int pos = (int)diedJson["pos"].n;   //died pos
                item.pos = DataUtil.IdToCoord(pos);
                item.resurgenceType = DocmData.GetTroopDiedTypeDesc((int)diedJson["type"].n);
                if (item.cidx == Const.BASE_CAMP)
                {
                    item.iconName = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, (int)BUILDING_ID.ALTAR);
                }
                else
                {
                    item.iconName = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, (int)BUILDING_ID.ARSENAL);
                }
                item.totalForce = 0;
                int rebuildTime = 0;
                JSONObject troopJson = diedJson["troop"];
                for (int j = 0, jmax = troopJson.Count; j < jmax; ++j)
                {
                    JSONObject troopIsJson = troopJson[j];
                    int troopLender = (int)troopIsJson.n;
                    if (troopLender > 0)
                    {
                        item.totalForce += troopLender * (int)troopConfigJson[j]["a"]["a4"].n;
                        rebuildTime += GetRealTrainTime(j, troopLender);
                    }
                }
                item.rebuildCost = Mathf.CeilToInt(DataUtil.TimeToGem(rebuildTime) * (1 - (float)DataUtil.GetBuildFactor((int)TALENT_ID.SOLDIERS_REINCARNATION) * 0.0001f));
                result.Add(item);
            }
        }
        result.Sort(
            (TroopDiedBrief x, TroopDiedBrief y) =>
            {
                return x.deadTime.CompareTo(y.deadTime);
            }
        );
        return result;
    }

    /// <summary>
    /// Return died brief by died id
    /// </summary>
    public static TroopDiedBrief GetDiedBrief(long id)
    {
        var result = new TroopDiedBrief();
        List<TroopDiedBrief> diedList = GetDiedBriefList();
        foreach (TroopDiedBrief died in diedList)
        {
            if (id == died.id)
            {
                result = died;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Return died detail
    /// </summary>
    public static TroopDiedDetail GetDiedDetail(long id)
    {
        var result = new TroopDiedDetail();
        result.troopList = new List<TroopBrief>();
        JSONObject troopConfigJson = GameData.GetTroopList();
        JSONObject diedListJson = UserData.GetTroopDiedList();
        if (JSONObject.IsValid(diedListJson) && JSONObject.IsValid(troopConfigJson))
        {
            JSONObject died = null;
            for (int i = 0, imax = diedListJson.Count; i < imax; ++i)
            {
                if (diedListJson[i]["id"].n == id)
                {
                    died = diedListJson[i];
                    break;
                }
            }
            if (died == null)
            {
                Debuger.LogError("died id not exist! :" + id);
                return result;
            }
            result.diedId = died["id"].n;
            result.castleIdx = (int)died["cidx"].n;
            result.joinTime = died["jointime"].n;
            result.diedTime = died["deadtime"].n;
            int pos = (int)died["pos"].n;
            result.pos = DataUtil.IdToCoord(pos);
            result.typeDesc = DocmData.GetTroopDiedTypeDesc((int)died["type"].n);
            result.totalForce = 0;
            result.troopNumber = 0;
            int rebuildTime = 0;
            JSONObject troopJson = died["troop"];
            for (int j = 0, jmax = troopJson.Count; j < jmax; ++j)
            {
                JSONObject troopIsJson = troopJson[j];
                int troopLender = (int)troopIsJson.n;
                if (troopLender > 0)
                {
                    result.totalForce += troopLender * (int)troopConfigJson[j]["a"]["a4"].n;
                    result.troopNumber += troopLender;
                    rebuildTime += GetRealTrainTime(j, troopLender);
                    var troopIs = new TroopBrief();
                    JSONObject troopConfig = troopConfigJson[j]["a"];
                    troopIs.id = (int)troopConfig["a0"].n;
                    troopIs.iconName = DataUtil.GetIconName(ICON_TYPE.TROOP, troopIs.id);
                    troopIs.skillType = (int)troopConfig["a11"].n;
                    troopIs.troopType = (int)troopConfig["a12"].n;
                    troopIs.troopTier = (int)troopConfig["a1"].n;
                    troopIs.troopNumber = troopLender;
                    JSONObject docm = DocmData.GetTroopDesc(troopIs.id);
                    if (JSONObject.IsValid(docm))
                    {
                        troopIs.troopName = docm["name"].str;
                        troopIs.troopDesc = docm["desc"].str;
                    }
                    result.troopList.Add(troopIs);
                }
            }
            result.recuitCostGems = Mathf.CeilToInt(DataUtil.TimeToGem(rebuildTime) * (1 - (float)DataUtil.GetBuildFactor((int)TALENT_ID.SOLDIERS_REINCARNATION) * 0.0001f));
        }
        return result;
    }

    public static int GetRealTrainTime(int troopType, int troopNumber)
    {
        return Mathf.CeilToInt(TrainingModel.CalBaseTrainTime(troopType, troopNumber, 0));
    }

    #region request
    /// <summary>
    /// troop revive
    /// </summary>
    public static MdNetParam TroopRevive(long id)
    {
        var param = new MdNetParam(Const.s_x_request_url, "altar_troop_revive", 0);
        TroopDiedBrief item = GetDiedBrief(id);
        param.AddParam("key0", item.id);
        param.AddParam("key1", item.rebuildCost);
        return param;
    }

    /// <summary>
    /// troop discard
    /// </summary>
    public static MdNetParam TroopAbandon(long diedID)
    {
        var param = new MdNetParam(Const.s_x_request_url, "altar_troop_abandon", 0);
        param.AddParam("key0", diedID);
        return param;
    }
    #endregion
}
