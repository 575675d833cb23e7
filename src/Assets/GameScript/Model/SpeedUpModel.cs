/*
 * Gathers what a speed-up dialog needs for one action: the action's timing, the gem price to
 * finish now, and the building and research speed-up items, ordered by item id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedUpModel : MonoBehaviour {
	
	
	/// <summary>
	/// The items order of usage
	/// </summary>
	
	public static SpeedUp GetSpeedUp (long actionId)
	{
		SpeedUp GetSpeedUp = new SpeedUp ();
		
		GetSpeedUp.speedUpBase = GetSpeedUpBase (actionId);
		
		
		List<int> listType = new List<int> ();		
		listType.Add ((int)ITEM_FUNCTION.SPEED_UP_BUILDING_TIME_PERCENT);
		listType.Add ((int)ITEM_FUNCTION.SPEED_UP_RESEARCH_TIME_PERCENT);
		
		//Filter the item, don't show zero value item
		List<Item> allItem = ItemModel.GetItemsByFunction (listType);
		GetSpeedUp.speedUpItemList = new List<Item> ();
		
		for (int i = 0, max = allItem.Count; i < max; i++) {			
			Item item = allItem [i];
			// Items the player has none of and cannot buy are dropped.
			if (item.canBuy||item.num>0) {				
				GetSpeedUp.speedUpItemList.Add (item);
			}
		}
		
		GetSpeedUp.speedUpItemList.Sort (
			delegate(Item x, Item y) {			
			return x.item_id.CompareTo (y.item_id); 
		});

		return GetSpeedUp;
	}
	
	
	public static SpeedUpBase GetSpeedUpBase (long actionId)
	{
		ActionDetail actionDetail = ActionModel.GetActionDetail (actionId);
		SpeedUpBase speedUpBase = new SpeedUpBase ();
		
		speedUpBase.actionType = actionDetail.status;
		speedUpBase.gems = UserData.GetGems ();
		
		speedUpBase.action_id = actionDetail.action_id;
		speedUpBase.finishTime = actionDetail.finishTime;		
		speedUpBase.total_time = actionDetail.total;
		
		speedUpBase.isBuilding = actionDetail.category == (int)ACTION_MAIN.BUILD;
        speedUpBase.specailResearchType = actionDetail.category;
				
		speedUpBase.freeInstantTime = GameData.GetFreeInstantTime ();
		
		// Categories 0 and 1 get the free instant time deducted, with a floor of 1 s; other
		// categories pay for the full remaining time. With 400 s left and 300 s free, that is
		// TimeToGem(100) in the first case and TimeToGem(400) otherwise.
		if(actionDetail.category == 0 || actionDetail.category == 1)
		{
			int acceleratedTime = (int)(speedUpBase.finishTime - TimerManager.GameTime ()) - GameData.GetFreeInstantTime ();

            if (acceleratedTime <= 0)
            {
                acceleratedTime = 1;    //research always should cost time, as rule
            }

            speedUpBase.instantCost = DataUtil.TimeToGem(acceleratedTime);
		}else{
			speedUpBase.instantCost = DataUtil.TimeToGem ((int)(speedUpBase.finishTime - TimerManager.GameTime ()));
		}
		
		return speedUpBase;
	}	
}
