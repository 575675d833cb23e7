/*
 * Builds lists and detail views of incoming camps from the action records that ActionModel keeps
 * for the SELF_PASSIVITY relation. Only actions with action_type 10 and status 2 qualify;
 * ParseCampBrief turns each into an EnCampBrief, and the lists are sorted by target scene id.
 * GetCampList also records each action id against its source player name in a static table that
 * IdToName reads. IdToName therefore only knows ids seen by an earlier GetCampList call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmbassyModel
{
    public static List<EnCampBrief> GetCampList()
    {
        List<EnCampBrief> list = new List<EnCampBrief>();

        List<ActionDetail> detailList = ActionModel.GetActionDetailListByRelation(
            (int)ACTION_RELATION.SELF_PASSIVITY);
        for (int i = 0; i < detailList.Count; i++)
        {
            ActionDetail actionDetail = detailList[i];
            if (actionDetail.action_type == 10
                && (int)actionDetail.status == 2)
            {
                EnCampBrief item = ParseCampBrief(actionDetail);
                list.Add(item);

                // An existing key is removed and re-added so the latest name wins. Entries for
                // actions no longer listed are not removed here.
                if (idToNameTable.ContainsKey(item.key.ToString()))
                {
                    idToNameTable.Remove(item.key.ToString());
                    idToNameTable.Add(item.key.ToString(), item.player_name);
                }
                else
                {
                    idToNameTable.Add(item.key.ToString(), item.player_name);
                }
            }
        }
        // Sorts ascending by targetId, so camps at the same scene end up next to each other.
        list.Sort(delegate (EnCampBrief a, EnCampBrief b) {
            return a.targetId.CompareTo(b.targetId);
        });
        return list;
    }

    /// <summary>
    /// A cityId of -1 means the current base from CityModel. Unlike GetCampList, this does not
    /// update the id-to-name table.
    /// </summary>
    public static List<EnCampBrief> GetCampListByBase(int cityId = -1)
    {
        cityId = (cityId == -1) ? CityModel.CurrentBase() : cityId;

        List<EnCampBrief> list = new List<EnCampBrief>();

        List<ActionDetail> detailList = ActionModel.GetActionDetailListByRelation(
            (int)ACTION_RELATION.SELF_PASSIVITY);
        for (int i = 0; i < detailList.Count; i++)
        {
            ActionDetail actionDetail = detailList[i];
            if (actionDetail.action_type == 10
                && (int)actionDetail.status == 2
                && actionDetail.targetSceneId == cityId)
            {
                EnCampBrief item = ParseCampBrief(actionDetail);
                list.Add(item);
            }
        }

        list.Sort(delegate (EnCampBrief a, EnCampBrief b) {
            return a.targetId.CompareTo(b.targetId);
        });
        return list;
    }

    /// <summary>
    /// The type and status labels use the same 10 and 2 that the list filters apply. The action
    /// parameter is cast to ActionParamMarch, which throws InvalidCastException for any other
    /// parameter type.
    /// </summary>
    public static EnCampDetail GetCampDetailById(long actionId)
    {
        ActionDetail actionDetail = ActionModel.GetActionDetail(actionId);

        EnCampDetail item = new EnCampDetail();
        item.name = string.Empty;

        item.typeName = DocmData.GetMarchTypeLabel(10);
        item.stateName = DocmData.GetMarchStatusLabel(2);

        item.player_name = actionDetail.sourceName;
        item.coord = actionDetail.source_coord;
        item.remainSecond = actionDetail.remainSecond;
        item.totalSecond = actionDetail.total;
        item.to_coord = actionDetail.m_Coord;
        item.target_player_name = UserData.GetUserName();

        ActionParamMarch param = (ActionParamMarch)actionDetail.actionParam;
        HeroBrief heroInfo = HeroModel.GetHeroBrief(param.fromPlayerId, param.fromHeroPos);
        item.heroName = heroInfo.name;
        item.heroIconId = heroInfo.icon;
        item.heroLv = heroInfo.heroLevel;

        item.score = param.marchForce;
        // The troops are copied into a new list, so later changes to it leave the action's own
        // list untouched.
        item.troopList = new List<TroopSize>();
        item.troopList.AddRange(param.troopList);
        return item;
    }

    public static string IdToName(string baseId)
    {
        if (idToNameTable.ContainsKey(baseId))
        {
            return (string)idToNameTable[baseId];
        }
        return string.Empty;
    }

    public static EnCampBrief ParseCampBrief(ActionDetail detail)
    {
        EnCampBrief item = new EnCampBrief();
        item.key = detail.action_id;
        item.targetId = (int)detail.targetSceneId;

        item.player_name = detail.sourceName;
        item.coord = detail.source_coord;
        // troopSize is the number of entries in the march's troop list, not a sum of their sizes.
        item.troopSize = ((ActionParamMarch)detail.actionParam).troopList.Count;

        ActionParamMarch param = (ActionParamMarch)detail.actionParam;
        HeroBrief heroInfo = HeroModel.GetHeroBrief(param.fromPlayerId, param.fromHeroPos);
        item.heroIconId = heroInfo.icon;
        item.score = param.marchForce;
        return item;

    }

    /// <summary>
    /// Shared across all calls and keyed by the action id as text; only GetCampList writes to it.
    /// </summary>
    private static Hashtable idToNameTable = new Hashtable();
}
