/*
 * Builds views of dead troops from the died list in UserData and the troop config in GameData. The
 * views include total force and a gem cost to revive. Each dead entry's "troop" array is indexed
 * by position in the troop config. The force comes from each config's "a4" value, and the revive
 * cost from training time converted to gems and reduced by a build factor. GetDiedBrief rebuilds
 * the full brief list on every call, and TroopRevive takes its id and cost from that lookup.
 */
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
        // Returns false when the cached died list is invalid.
        JSONObject diedList = UserData.GetTroopDiedList();
        if (JSONObject.IsValid(diedList))
        {
            return diedList.list.Count > 0;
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
            for (int i = 0, imax = diedListJson.list.Count; i < imax; ++i)
            {
                JSONObject diedJson = diedListJson[i];
                var item = new TroopDiedBrief();
                item.id = (long)diedJson["id"].number; //died id
                item.cidx = (int)diedJson["cidx"].number;    //city idx
                item.joinTime = (long)diedJson["jointime"].number; //join time
                item.deadTime = (long)diedJson["deadtime"].number; //died time
                int pos = (int)diedJson["pos"].number;   //died pos
                item.pos = DataUtil.IdToCoord(pos);
                item.resurgenceType = DocmData.GetTroopDiedTypeDesc((int)diedJson["type"].number);
                item.deadType = (int)diedJson["type"].number; //died action type
                // A BASE_CAMP city index gets the altar icon. Any other index gets the factory
                // icon.
                if (item.cidx == Const.BASE_CAMP)
                {
                    item.iconName = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, (int)BUILDING_ID.ALTAR);
                }
                else
                {
                    item.iconName = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, (int)BUILDING_ID.FACTORY);
                }
                item.totalForce = 0;
                int rebuildTime = 0;
                JSONObject troopJson = diedJson["troop"];
                // Position j in "troop" is the count for troopConfigJson[j]. Zero or negative
                // counts add nothing.
                for (int j = 0, jmax = troopJson.list.Count; j < jmax; ++j)
                {
                    JSONObject troopIsJson = troopJson[j];
                    int troopLender = (int)troopIsJson.number;
                    if (troopLender > 0)
                    {
                        item.totalForce += troopLender * (int)troopConfigJson[j]["a"]["a4"].number;
                        rebuildTime += GetRealTrainTime(j, troopLender);
                    }
                }
                // The reduction factor is in units of 0.0001. For example, a factor of 2500
                // multiplies by 0.75, so a TimeToGem result of 101 becomes 75.75 and rounds up to
                // 76.
                item.rebuildCost = Mathf.CeilToInt(DataUtil.TimeToGem(rebuildTime) * (1 - (float)DataUtil.GetBuildFactor((int)BUILD_FACTOR.DECREASE_REVIVE_GEM) * 0.0001f));
                result.Add(item);
            }
        }
        // Earliest deaths come first.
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
        // Rebuilds and sorts the whole list for each lookup. An unmatched id returns a fresh
        // TroopDiedBrief.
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
            for (int i = 0, imax = diedListJson.list.Count; i < imax; ++i)
            {
                if (diedListJson[i]["id"].number == id)
                {
                    died = diedListJson[i];
                    break;
                }
            }
            // For a missing id, the error is logged and result is returned with an empty troopList
            // and default fields.
            if (died == null)
            {
                Debuger.LogError("died id not exist! :" + id);
                return result;
            }
            result.diedId = (long)died["id"].number;
            result.castleIdx = (int)died["cidx"].number;
            result.joinTime = (long)died["jointime"].number;
            result.diedTime = (long)died["deadtime"].number;
            int pos = (int)died["pos"].number;
            result.pos = DataUtil.IdToCoord(pos);
            result.typeDesc = DocmData.GetTroopDiedTypeDesc((int)died["type"].number);
            result.totalForce = 0;
            result.troopNumber = 0;
            int rebuildTime = 0;
            JSONObject troopJson = died["troop"];
            // The totals and cost use the same per-index rules as GetDiedBriefList, and this loop
            // also sums the unit count and builds one TroopBrief for each troop type present.
            for (int j = 0, jmax = troopJson.list.Count; j < jmax; ++j)
            {
                JSONObject troopIsJson = troopJson[j];
                int troopLender = (int)troopIsJson.number;
                if (troopLender > 0)
                {
                    result.totalForce += troopLender * (int)troopConfigJson[j]["a"]["a4"].number;
                    result.troopNumber += troopLender;
                    rebuildTime += GetRealTrainTime(j, troopLender);
                    var troopIs = new TroopBrief();
                    JSONObject troopConfig = troopConfigJson[j]["a"];
                    troopIs.troopId = (int)troopConfig["a0"].number;
                    troopIs.icon = DataUtil.GetIconName(ICON_TYPE.TROOP, troopIs.troopId);
                    troopIs.grade = (int)troopConfig["a11"].number;
                    troopIs.troopType = (int)troopConfig["a12"].number;
                    troopIs.troopTier = (int)troopConfig["a1"].number;
                    troopIs.num = troopLender;
                    // Name and description are set only when DocmData has a valid entry. Otherwise
                    // they keep their defaults.
                    JSONObject docm = DocmData.GetTroopDesc(troopIs.troopId);
                    if (JSONObject.IsValid(docm))
                    {
                        troopIs.troopName = docm["name"].str;
                        troopIs.troopDesc = docm["desc"].str;
                    }
                    result.troopList.Add(troopIs);
                }
            }
            // Same formula as rebuildCost in GetDiedBriefList, so the detail view and the revive
            // request agree.
            result.recuitCostGems = Mathf.CeilToInt(DataUtil.TimeToGem(rebuildTime) * (1 - (float)DataUtil.GetBuildFactor((int)BUILD_FACTOR.DECREASE_REVIVE_GEM) * 0.0001f));
        }
        return result;
    }

    /// <summary>
    /// The base train time is rounded up for each troop type, before the types are summed.
    /// </summary>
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
        // The id and cost sent come from the looked-up brief. An id missing from the list sends
        // the fields of a fresh TroopDiedBrief instead.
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
        // Only the id is sent. Unlike TroopRevive, there is no lookup.
        var param = new MdNetParam(Const.s_x_request_url, "altar_troop_abandon", 0);
        param.AddParam("key0", diedID);
        return param;
    }
    #endregion
}
