/*
 * Sums the strength of one type of item buff. GetTotalBuff reads the item actions of every city
 * through ActionModel and keeps those whose BuffId matches and whose finishTime is still after the
 * game time. It adds each kept num at one ten-thousandth. The BUFF_ID constants give BUFF_TYPE
 * values under other names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具行为带来的buff（BUFF_TYPE），数值以万分之一计
/// </summary>
public class BuffModel
{
    // 资源产量的buff
    public const int BUFF_ID_WOOD = (int)BUFF_TYPE.FUEL_PRODUCTION;
    public const int BUFF_ID_STONE = (int)BUFF_TYPE.OIL_PRODUCTION;
    public const int BUFF_ID_IRON = (int)BUFF_TYPE.IRON_PRODUCTION;
    public const int BUFF_ID_SILVER = (int)BUFF_TYPE.CASH_PRODUCTION;
    public const int BUFF_ID_FOOD = (int)BUFF_TYPE.URANIUM_PRODUCTION;
    public const int BUFF_ID_POPULATION = (int)BUFF_TYPE.TITANIUM_PRODUCTION;

    /// <summary>
    /// 某类buff的总加成（比例）
    /// </summary>
    public static float GetTotalBuff(int buffType)
    {
        float total = 0;
        List<ActionDetail> list = ActionModel.GetActionDetailList(ACTION_MAIN.ITEM, (int)ACTION_RELATION.SELF_ACTIVE, Const.ALL_BASE);
        foreach (ActionDetail detail in list)
        {
            ActionParamItem param = (ActionParamItem)detail.actionParam;
            if (param.BuffId == buffType && detail.finishTime > TimerManager.GameTime())
            {
                // Example: two running actions with num 1500 and 500 give 0.15 + 0.05 = 0.2, a 20%
                // bonus.
                total += param.num * 0.0001f;
            }
        }
        return total;
    }
}
