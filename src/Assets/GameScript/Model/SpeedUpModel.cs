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
		listType.Add ((int)ITEM_FUNCTION.BUILDING_SPEEDUP);
		listType.Add ((int)ITEM_FUNCTION.RESEARCH_SPEEDUP);
		
		//Filter the item, don't show zero value item
		List<Item> allItem = ItemModel.GetItemsByFunction (listType);
		GetSpeedUp.speedUpItemList = new List<Item> ();
		
		for (int i = 0, max = allItem.Count; i < max; i++) {			
			Item item = allItem [i];
			if (item.isUsed||item.remainNumber>0) {				
				GetSpeedUp.speedUpItemList.Add (item);
			}
		}
		
		GetSpeedUp.speedUpItemList.Sort (
			delegate(Item x, Item y) {			
			return x.itemID.CompareTo (y.itemID); 
		});

		return GetSpeedUp;
	}
	
	
	public static SpeedUpBase GetSpeedUpBase (long actionId)
	{
		ActionDetail actionDetail = ActionModel.GetActionDetail (actionId);
		SpeedUpBase speedUpBase = new SpeedUpBase ();
		
		speedUpBase.actionType = actionDetail.status;
		speedUpBase.gems = UserData.GetGems ();
		
		speedUpBase.buildingId = actionDetail.actionID;
		speedUpBase.finishTime = actionDetail.finishTime;		
		
		speedUpBase.isBuilding = actionDetail.isBuilding;
        speedUpBase.specailResearchType = actionDetail.specailResearchType;
				
		speedUpBase.freeInstantTime = GameData.GetFreeInstantTime ();
		
		if(actionDetail.specailResearchType == 0 || actionDetail.specailResearchType == 1)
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
