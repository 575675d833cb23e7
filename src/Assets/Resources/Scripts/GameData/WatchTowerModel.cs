/*
 * Splits ActionModel's action details for relation 1 into two watch-tower lists by action type,
 * skipping any entry whose techLvUp is non-zero. The unfriendly list holds attack, defend and
 * return marches sorted by startTime; the friendly list holds assist and support actions in
 * ActionModel's order.
 */
using UnityEngine;
using System.Collections.Generic;


public class WatchTowerModel{

	public WatchTowerModel ()
	{
	}

    public static List<ActionDetail> GetUnfriendlyList(){
        List<ActionDetail> list = ActionModel.GetActionDetailListByRelation (1);
        List<ActionDetail> resultList = new List<ActionDetail>();
        foreach(ActionDetail dt in list){
            if(dt.techLvUp == 0){
                if((int)ACTION_TYPE.ATTACK_MARCH == dt.action_type || (int)ACTION_TYPE.DEFEND == dt.action_type
                   || (int)ACTION_TYPE.GO_BACK == dt.action_type  || (int)ACTION_TYPE.RALLY_BACK == dt.action_type){
                    ActionDetail dtx = dt;
                    resultList.Add(dtx);
                }
            }

        }

        // Ascending startTime, so the earliest action comes first.
        resultList.Sort((ActionDetail x, ActionDetail y) =>
                        {
                            return x.startTime.CompareTo(y.startTime);
                        });

        return resultList;
    }

    public static List<ActionDetail> GetFriendlyList(){
        // The same relation 1 query as GetUnfriendlyList; only the type filter differs, and this
        // list is not sorted.
        List<ActionDetail> list = ActionModel.GetActionDetailListByRelation (1);
        List<ActionDetail> resultList = new List<ActionDetail>();
        foreach(ActionDetail dt in list){
            if(dt.techLvUp == 0){
                if((int)ACTION_TYPE.ASSIST == dt.action_type || (int)ACTION_TYPE.SUPPORT == dt.action_type){
                        ActionDetail dtx = dt;
                        resultList.Add(dtx);
                }
            }
        }          
        return resultList;
    }
}
