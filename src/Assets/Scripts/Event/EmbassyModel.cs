using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmbassyModel
{
    public static List<EnCampBrief> GetCampList()
    {
        List<EnCampBrief> list = new List<EnCampBrief>();

        List<ActionDetail> detailList = ActionModel.GetActionDetailListByRelation(
            ACTION_RELATION.OTHER_BASE);
        for (int i = 0; i < detailList.Count; i++)
        {
            ActionDetail actionDetail = detailList[i];
            if (actionDetail.action == 10
                && (int)actionDetail.progress == 2)
            {
                EnCampBrief item = ParseCampBrief(actionDetail);
                list.Add(item);

                if (idToNameTable.ContainsKey(item.fromBaseId.ToString()))
                {
                    idToNameTable.Remove(item.fromBaseId.ToString());
                    idToNameTable.Add(item.fromBaseId.ToString(), item.basename);
                }
                else
                {
                    idToNameTable.Add(item.fromBaseId.ToString(), item.basename);
                }
            }
        }
        list.Sort(delegate (EnCampBrief a, EnCampBrief b) {
            return a.targetId.CompareTo(b.targetId);
        });
        return list;
    }

    public static List<EnCampBrief> GetCampListByBase(int cityId = -1)
    {
        cityId = (cityId == -1) ? CityModel.CurrentBase() : cityId;

        List<EnCampBrief> list = new List<EnCampBrief>();

        List<ActionDetail> detailList = ActionModel.GetActionDetailListByRelation(
            ACTION_RELATION.OTHER_BASE);
        for (int i = 0; i < detailList.Count; i++)
        {
            ActionDetail actionDetail = detailList[i];
            if (actionDetail.action == 10
                && (int)actionDetail.progress == 2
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

    public static EnCampDetail GetCampDetailById(long actionId)
    {
        ActionDetail actionDetail = ActionModel.GetActionDetail(actionId);

        EnCampDetail item = new EnCampDetail();
        item.name = string.Empty;

        item.typeName = DocmData.GetMarchTypeLabel(10);
        item.stateName = DocmData.GetMarchStatusLabel(2);

        item.baseName = actionDetail.sourceName;
        item.baseId = actionDetail.fromBase;
        item.remainSecond = actionDetail.remainSecond;
        item.totalSecond = actionDetail.totalSecond;
        item.targetId = (int)actionDetail.targetSceneId;

        ActionParamMarch param = (ActionParamMarch)actionDetail.action_param;
        HeroBrief heroInfo = HeroModel.GetHeroBrief(param.fromPlayerId, param.fromHeroPos);
        item.heroName = heroInfo.name;
        item.heroIconId = heroInfo.iconId;
        item.heroLv = heroInfo.level;

        item.score = param.marchForce;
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
        item.fromBaseId = detail.target;
        item.targetId = (int)detail.targetSceneId;

        item.basename = detail.sourceName;
        item.baseId = detail.fromBase;
        item.troopSize = ((ActionParamMarch)detail.action_param).troopList.Count;

        ActionParamMarch param = (ActionParamMarch)detail.action_param;
        HeroBrief heroInfo = HeroModel.GetHeroBrief(param.fromPlayerId, param.fromHeroPos);
        item.heroIconId = heroInfo.iconId;
        item.score = param.marchForce;
        return item;

    }

    private static Hashtable idToNameTable = new Hashtable();
}
