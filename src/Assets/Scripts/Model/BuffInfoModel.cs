/*
 * Builds the buff list from the item actions of all cities, one BuffInfoBrief per action, taking
 * item data from ItemModel. IsAnyBuffTakeEffect and GetBuffDetail read the same actions.
 * GetBuffDetail picks the first brief with the buff id and adds the items that share its item's
 * Function.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具带来的buff的列表
/// </summary>
public class BuffInfoModel
{
    public static List<BuffInfoBrief> GetBuffBriefList()
    {
        List<BuffInfoBrief> list = new List<BuffInfoBrief>();
        List<ActionDetail> actList = ActionModel.GetActionDetailList(ACTION_MAIN.ITEM, (int)ACTION_RELATION.SELF_ACTIVE, Const.ALL_BASE);
        foreach (ActionDetail detail in actList)
        {
            ActionParamItem param = (ActionParamItem)detail.actionParam;
            // Each action's param must be an ActionParamItem and its item must exist, since desc,
            // ModuleId and Function are read from it.
            Item item = ItemModel.GetItemById(param.ItemId);
            BuffInfoBrief brief = new BuffInfoBrief();
            brief.type = param.BuffId;
            brief.buffID = param.BuffId;
            // num is in ten-thousandths, and the integer division turns it into whole percent:
            // 2550 gives 25, dropping the fraction.
            brief.buff_value = param.num / 100;
            brief.icon_id = ItemModel.GetItemIconName(param.ItemId);
            brief.content = item.desc;
            brief.isPermanent = false;
            brief.startTime = detail.startTime;
            brief.expireTime = detail.finishTime;
            brief.maxTime = (int)detail.total;
            // Expired actions still in the table remain in the list, marked with a false state.
            brief.isPostiveState = detail.finishTime > TimerManager.GameTime();
            brief.param = item.ModuleId;
            brief.buffEffectIDList = new List<int>();
            brief.buffEffectIDList.Add(item.Function);
            list.Add(brief);
        }
        return list;
    }

    /// <summary>
    /// 是否有正在生效的buff
    /// </summary>
    public static bool IsAnyBuffTakeEffect()
    {
        foreach (ActionDetail detail in ActionModel.GetActionDetailList(ACTION_MAIN.ITEM, (int)ACTION_RELATION.SELF_ACTIVE, Const.ALL_BASE))
        {
            if (detail.finishTime > TimerManager.GameTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 某个buff的详情：buff本身和能带来这个buff的道具
    /// </summary>
    public static BuffinfoDetail GetBuffDetail(int buffId)
    {
        BuffinfoDetail detail = new BuffinfoDetail();
        // Pre-set so that an unknown buff id returns an empty item list with a default buffInfo.
        detail.questList = new List<Item>();
        foreach (BuffInfoBrief brief in GetBuffBriefList())
        {
            // The first matching action wins if several items give the same buff.
            if (brief.buffID == buffId)
            {
                detail.buffInfo = brief;
                detail.questList = ItemModel.GetItemsByFunction(brief.buffEffectIDList);
                break;
            }
        }
        return detail;
    }
}
