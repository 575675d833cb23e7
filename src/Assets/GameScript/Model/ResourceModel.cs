using System.Collections.Generic;
using UnityEngine;

public class ResourceModel
{


	public ResourceModel ()
	{	
	}
	//-----------------------------------	
	public static ResourceListBrief GetResourceListBrief ()
	{		
		ResourceListBrief resourceListBrief = new ResourceListBrief ();
		resourceListBrief.resourceItemList = new List<ResourceItemBrief> ();
				
		JSONObject baseJson = UserData.GetBaseJson (CityModel.CurrentBase ());
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
		
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {
						
			List<ActionDetail> actionDetailList = ActionModel
				.GetActionDetailList (ACTION_MAIN.ITEM, 
					0, Const.ALL_BASE);
			
			resourceListBrief.totalCitizens = (int)baseJson ["basic"] [5].n;
			resourceListBrief.currentCitizens = (int)baseJson ["basic"][7].n;
			resourceListBrief.totalPopLimit = (int)baseJson ["basic"] [8].n;		
			
			//遍历“城堡”列表中的所有资源项			
			JSONObject centerResources = baseJson ["center_resource"];
			JSONObject resources = baseJson ["resource"];
			JSONObject producitonAll = baseJson ["production"];
			for (int i = 0; i < resources.Count; ++i) {	
				JSONObject productionCur = producitonAll [i.ToString ()];
				
				//数据填充
				ResourceItemBrief resourceItemBrief = new ResourceItemBrief ();
				resourceItemBrief.resourceID = i;
				resourceItemBrief.resourceName = resourceDescList [i] ["name"].str;
				resourceItemBrief.resourceIconName = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceItemBrief.resourceID);
				resourceItemBrief.resourceProduction = (int)productionCur [1].n;					
				float deltaTime = TimerManager.DeltaTime ();
				float workTime = 3600.0f;
				int deltaResource = (int)(resourceItemBrief.resourceProduction * deltaTime / workTime);
				resourceItemBrief.resourceTotalAmount = resources [i].n + centerResources [i].n +
										 deltaResource;
				resourceItemBrief.resourceUpkeep = (int)productionCur [3].n;
				resourceItemBrief.isMain = (resourceItemBrief.resourceID == Const.ShowResourceListPopularityTotal);
				resourceItemBrief.resourceCapacity = (int)productionCur [2].n;	
				
				ActionDetail actionDetail = GetResourceAction (resourceItemBrief.resourceID);
				
				if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
				{
					resourceItemBrief.isBounded = true;
				} else {
					resourceItemBrief.isBounded = false;
				}
				
				if(resourceItemBrief.isBounded)
				{
					resourceItemBrief.buffID = actionDetail.actionID;
					resourceItemBrief.finishTime = actionDetail.finishTime;
					
				}
				resourceItemBrief.normalAmount = (int)resources [i].n;	
				resourceListBrief.resourceItemList.Add (resourceItemBrief);
			}
		}
        
		return resourceListBrief;	
	}
	
	private static ActionDetail GetResourceAction (int resourceType)
	{
		ActionDetail actionDetail = new ActionDetail();
		actionDetail.status = ActionDetail.STATUS_IDEL;
		
		switch (resourceType) {
		case Const.WOOD:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_WOOD);
			break;
		case Const.STONE:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_STONE);
			break;
		case Const.SILVER:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_SILVER);
			break;	
		case Const.IRON:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_IRON);
			break;
		case Const.POPULATION:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_POPULATION);
			break;	
		case Const.FOOD:
			actionDetail = ActionModel.GetItemActionByBuffId (BuffModel.BUFF_ID_FOOD);
			break;
		}
		
		return actionDetail;
	}
	
	public static int GetTotalPopulationLimit ()
	{
		int totalPopulationLimit = 0;
		JSONObject basiesJson = UserData.GetBasiesJson ();
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.Count; i++) {
				totalPopulationLimit += (int)basiesJson [i] ["basic"] [8].n;
			}
		}
		
		return totalPopulationLimit;
	}
	
	public static ResourceHouseBrief GetResourceHouseBrief (int resourceId, int baseIndex = -1)
	{
		ResourceHouseBrief resHouBrief = new ResourceHouseBrief ();

		resHouBrief.resType = resourceId;

		ResourceTypeDetail resTypeDetail = GetResourceTypeDetail (resourceId);
		resHouBrief.resName = resTypeDetail.resItem.resourceName;
		
		ResourceTypeDetail resItemDetail = GetResourceTypeDetail (resourceId);
		resHouBrief.resIcon = resItemDetail.resItem.resourceIconName;

		resHouBrief.currentStorage = -1L;		
		
		//for other cities may use this method
		if (baseIndex == -1) {
			baseIndex = CityModel.CurrentBase ();
		}
		
		//get Resource Bonus for a base
		ResourceBonusDetail resBonus = CastleModel
			.GetResourceBonusDetailById (
				resourceId, baseIndex);
		
		resHouBrief.totalCapacity = resBonus.totalCapacity;
		resHouBrief.currentLoad = resBonus.loadPercent;
        
		JSONObject baseJson = UserData.GetBaseJson (baseIndex);
		if (JSONObject.IsValid (baseJson)) {
			resHouBrief.currentStorage = baseJson ["resource"] [resourceId].n;
			
			resHouBrief.currentCapacity = baseJson["production"] [resourceId.ToString()] [2].n;
				
		}
		
		if (resHouBrief.currentStorage != -1) {
			resHouBrief.warningType = Const.NORMAL;		
			
			if (resHouBrief.currentLoad < Const.FULL_CARBIN) {    //full load					
				resHouBrief.warningType = Const.WARN_FULL;
			}
			if (resHouBrief.currentStorage >= resHouBrief.currentCapacity) {					
				resHouBrief.warningType = Const.WARN_BURST;	
			}
			if (resHouBrief.totalCapacity == 0) {				
				resHouBrief.warningType = Const.WARN_FINE;
			}
			
			if (resourceId == Const.FOOD || resourceId == Const.POPULATION) //foods population warning check
			{
				if (resBonus.isWorking)
				{

					if (resBonus.maxLoad == 1)
					{
						
						if(resBonus.remainResource <= 0)
						{
							//Hungry
							resHouBrief.warningType = Const.WARN_HUNGRY;
						}
					}else if(resBonus.maxLoad == 0)
					{
						if(resBonus.currentStorage == 0)
						{
							//hungry
							resHouBrief.warningType = Const.WARN_HUNGRY;
						}
					}
			} else {
					//not working
					resHouBrief.warningType = Const.WARN_NOT_WORKING;
				}
			}
			
		}
		
		return resHouBrief;
	}
	
	
	public static ResourceHouseBrief GetBuildingResourceHouseBrief (int kindId)
	{
		ResourceHouseBrief resHouBrief = new ResourceHouseBrief ();
		
		resHouBrief.resType = kindId;
		
		ResourceTypeDetail resTypeDetail = GetResourceTypeDetail (kindId);
		resHouBrief.resName = resTypeDetail.resItem.resourceName;
		
		ResourceTypeDetail resItemDetail = GetResourceTypeDetail (kindId);
		resHouBrief.resIcon = resItemDetail.resItem.resourceIconName;
		
		resHouBrief.currentStorage = 0L;
            
		resHouBrief.currentCapacity = 0L;
			
		//get Resource Bonus for a base
		ResourceBonusDetail resBonus = CastleModel
			.GetResourceBonusDetailById (
				kindId, -1);
		
		resHouBrief.totalCapacity = resBonus.totalCapacity;
		resHouBrief.currentLoad = resBonus.loadPercent;
				
		resHouBrief.warningType = Const.NORMAL;		
						
		return resHouBrief;
	}
	
	public static long GetTotalResourceById (int resourceId)
	{		
		long resourceTotalAmount = 0;
		
		long remainTotalAmount = 0;
		
		int baseAmount = UserData.GetHasBaseNum ();		
		long[] resourceList = new long[baseAmount];
		
		long centerPoint = 0;
		
		
		DataTable data = DataManager.GetTable ("svr_city_list");
		if (data != null && resourceId >= 0) {
			JSONObject baseListJson = data.json;
			float deltaTime = TimerManager.DeltaTime ();
			
			centerPoint = baseListJson [0] ["center_resource"] [resourceId].n;
			//calculate all basic resource on all cities, exclude the explict autputs, include only base resouce(including nature)
            
			for (int i = 0; i < baseListJson.Count; ++i) {
				if (baseListJson [i].HasField ("resource") &&  baseListJson[i]["resource"].Count > resourceId) {
					resourceList [i] = baseListJson [i] ["resource"] [resourceId].n;
					
					resourceTotalAmount += resourceList [i];
					
				}					
			}			
			
            
			for (int i = 0; i < baseListJson.Count; ++i) {
				remainTotalAmount = resourceTotalAmount;
				resourceTotalAmount = 0;
				
				JSONObject producitonCur = baseListJson [i] ["production"];
				
				//calculate residual resource after unloading				
				resourceList [i] += (long)(producitonCur [resourceId] [1].n * deltaTime / 3600d);
				
				//check bounds out
				long resouceCapacity = producitonCur [resourceId] [2].n;
				if (resourceList [i] > resouceCapacity) {
					resourceList [i] = resouceCapacity;
				} 
				
				//check resource eaten
				long resourceUpkeep = (long)(producitonCur [resourceId] [3].n * deltaTime / 3600d);				
				long resourceOutput = 0;
				resourceList [i] -= resourceUpkeep;				
				remainTotalAmount -= (long)Mathf.Min (resourceList [i], resourceUpkeep);
				
				if (resourceList [i] < 0) {
					resourceOutput = -resourceList [i];
					resourceList [i] = 0;
				}					
				
				if (resourceOutput > 0) {	
					
					centerPoint -= resourceOutput;
					
					//calculate sum of normal
					if (centerPoint < 0) {						
						resourceOutput = -centerPoint;
						centerPoint = 0;
						for (int k = 0; k < baseListJson.Count; k++) {
							if (k != i && remainTotalAmount != 0) {
								resourceList [k] -= (resourceList [k] * resourceOutput 
									                 / remainTotalAmount);					
								resourceList [k] = (resourceList [k] < 0) ? 0 : resourceList [k];
							}							
							resourceTotalAmount += resourceList [k];
						}							
					} 
				} else {					
					resourceTotalAmount = remainTotalAmount;				
				}
			}
			resourceTotalAmount += centerPoint;			
		}

		if (resourceTotalAmount < 0) {
			resourceTotalAmount = 0;
		}
		return resourceTotalAmount;
	}
	
	public static ResourceTypeDetail GetResourceTypeDetail (int resourceType)
	{
		ResourceTypeDetail resourceTypeDetail = new ResourceTypeDetail ();
		resourceTypeDetail.resItemList = new List<Item> ();
				
		JSONObject baseJson = UserData.GetBaseJson (0);
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
				
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {
			resourceTypeDetail.resItem.resourceID = resourceType;
			resourceTypeDetail.resItem.resourceName = resourceDescList [resourceTypeDetail.resItem.resourceID] ["name"].str;
			resourceTypeDetail.resItem.resourceIconName = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceTypeDetail.resItem.resourceID);
			resourceTypeDetail.resItem.resourceProduction = GetTotalProduction (resourceTypeDetail.resItem.resourceID);
			resourceTypeDetail.resItem.resourceTotalAmount = GetTotalResourceById (resourceTypeDetail.resItem.resourceID);
			resourceTypeDetail.resItem.resourceUpkeep = GetTotalUpkeep (resourceTypeDetail.resItem.resourceID);
			resourceTypeDetail.resItem.isMain = (resourceTypeDetail.resItem.resourceID == Const.ShowResourceListPopularityTotal);
			resourceTypeDetail.resItem.resourceCapacity =GetTotalCapacity(resourceTypeDetail.resItem.resourceID);	
			
			ActionDetail actionDetail = GetResourceAction (resourceType);
			
			if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
			{
				resourceTypeDetail.resItem.isBounded = true;
			} else {
				resourceTypeDetail.resItem.isBounded = false;
			}
			
			if (resourceTypeDetail.resItem.isBounded) {
				resourceTypeDetail.resItem.buffID = actionDetail.actionID;
				resourceTypeDetail.resItem.finishTime = actionDetail.finishTime;
			}
			
			//for resource and special resource
			int resType = -1;
			int resTypeSpecial = -1;			
			
			switch (resourceType) {
			case Const.WOOD:
				resType = ITEM_FUNCTION.SHEAR_RESOURCE;
				resTypeSpecial = ITEM_FUNCTION.SHEAR_SPECIAL_RESOURCE;
				break;
			case Const.SILVER:
				resType = ITEM_FUNCTION.GATHERING_RESOURCE;
				resTypeSpecial = ITEM_FUNCTION.GATHERING_SPECIAL_RESOURCE;
				break;
			case Const.IRON:
				resType = ITEM_FUNCTION.CULTURE_RESOURCE;
				resTypeSpecial = ITEM_FUNCTION.CULTURE_SPECIAL_RESOURCE;
				break;
			case Const.STONE:
				resType = ITEM_FUNCTION.MINING_RESOURCE;
				resTypeSpecial = ITEM_FUNCTION.MINING_SPECIAL_RESOURCE;
				break;
			case Const.POPULATION:
				resType = ITEM_FUNCTION.POPULATION_RESOURCE;				
				resTypeSpecial = 204;
				break;
			case Const.FOOD:
				resType = ITEM_FUNCTION.FOOD_RESOURCE;				
				resTypeSpecial = 205;
				break;
			}
			
			if (resType >= 0) {
				resourceTypeDetail.resItemList = ItemModel.GetItemsByFunction (resType, true);
			}
			if (resTypeSpecial != -1) {
				resourceTypeDetail.resItemList.AddRange (ItemModel.GetItemsByFunction (resTypeSpecial, true));	
			}
		}
        
		return resourceTypeDetail;
	}
	
	public static List<ResourceProductionBreif> GetProductionList (int resourceType)
	{
		List<ResourceProductionBreif> productionList = new List<ResourceProductionBreif> ();
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.Count; ++i) {
				ResourceProductionBreif prodBreif = new ResourceProductionBreif ();
				prodBreif.baseIndex = i;
				prodBreif.baseIconName = DataUtil.GetIconName (ICON_TYPE.BASE_ID, i + 1);
				prodBreif.baseName = basiesJson [i] ["basic"] [2].str;				
				prodBreif.productionPerHour = (int)basiesJson [i] ["production"] [resourceType.ToString ()] [1].n;
				productionList.Add (prodBreif);
			}
		}

		return productionList;
	}
	
	/// <summary>
	/// Gets the total production.
	/// </summary>
	/// <returns>The total production.</returns>
	/// <param name="resourceType">Resource type.</param>
	public static int GetTotalProduction (int resourceType)
	{
		int totalProduction = 0;
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.Count; ++i) {				
				totalProduction += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [1].n;
			}
		}
		
		return totalProduction;
	}
	
	public static int GetTotalCapacity (int resourceType)
	{
		int totalCapacity = 0;
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.Count; ++i) {				
				totalCapacity += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [2].n;
			}
		}
		
		return totalCapacity;
	}
	
	public static int GetTotalUpkeep (int resourceType)
	{	
		int totalUpkeep = 0;			
		JSONObject basiesJson = UserData.GetBasiesJson ();		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.Count; ++i) {				
				totalUpkeep += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [3].n;
			}
		}		
		return totalUpkeep;
	}
	
	public static ResourceListBrief GetTotalResourceListBrief ()
	{
		ResourceListBrief resourceListBrief = new ResourceListBrief ();
		
		resourceListBrief.resourceItemList = new List<ResourceItemBrief> ();
				
		JSONObject baseJson = UserData.GetBaseJson (CityModel.CurrentBase ());
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
		
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {						
			
			resourceListBrief.totalCitizens = (int)baseJson ["basic"] [5].n;
			resourceListBrief.currentCitizens = (int)baseJson ["basic"][7].n;
			resourceListBrief.totalPopLimit = GetTotalPopulationLimit ();
			
			//遍历“城堡”列表中的所有资源项			
			JSONObject resources = baseJson ["resource"];
			for (int i = 0; i < resources.Count; ++i) {				
				//数据填充
				ResourceItemBrief resourceItemBrief = new ResourceItemBrief ();
				resourceItemBrief.resourceID = i;
				resourceItemBrief.resourceName = resourceDescList [i] ["name"].str;
				resourceItemBrief.resourceIconName = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceItemBrief.resourceID);
				resourceItemBrief.resourceProduction = GetTotalProduction (resourceItemBrief.resourceID);
				resourceItemBrief.resourceTotalAmount = GetTotalResourceById (resourceItemBrief.resourceID);
				resourceItemBrief.resourceUpkeep = GetTotalUpkeep (resourceItemBrief.resourceID);
				resourceItemBrief.isMain = (resourceItemBrief.resourceID == Const.ShowResourceListPopularityTotal);
				resourceItemBrief.resourceCapacity =GetTotalCapacity(resourceItemBrief.resourceID);	
				
				ActionDetail actionDetail = GetResourceAction (resourceItemBrief.resourceID);
				
				if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
				{
					resourceItemBrief.isBounded = true;
				} else {
					resourceItemBrief.isBounded = false;
				}
				
				if(resourceItemBrief.isBounded)
				{
					resourceItemBrief.buffID = actionDetail.actionID;
					resourceItemBrief.finishTime = actionDetail.finishTime;
					
				}				
				resourceListBrief.resourceItemList.Add (resourceItemBrief);
			}
		}
        
		return resourceListBrief;
	}
}
