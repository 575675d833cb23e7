/*
 * Builds resource summaries for the UI from per-base JSON held by UserData, with resource names
 * from DocmData. Per-base views read one base's resource, center_resource and production arrays.
 * Total views sum production, capacity and upkeep over every base and project stock forward with
 * GetTotalResourceById. Production entries are keyed by the resource id as a string; as the
 * assigned fields show, index 1 is hourly production, 2 is capacity and 3 is upkeep. Each row also
 * reports whether a boosting item action found through GetResourceAction is still running, and
 * GetResourceHouseBrief adds a warning status from the castle's bonus detail.
 */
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
		// Covers the current base only: one row per entry of its resource array, with index i used
		// both as the resource type and as the index into the description list. The list stays
		// empty when the base or the descriptions are not loaded.
		ResourceListBrief resourceListBrief = new ResourceListBrief ();
		resourceListBrief.resourceInfos = new List<ResourceItemBrief> ();
				
		JSONObject baseJson = UserData.GetBaseJson (CityModel.CurrentBase ());
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
		
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {
						
			List<ActionDetail> actionDetailList = ActionModel
				.GetActionDetailList (ACTION_MAIN.ITEM, 
					0, Const.ALL_BASE);
			
			resourceListBrief.totalCitizens = (int)baseJson ["basic"] [5].number;
			resourceListBrief.currentCitizens = (int)baseJson ["basic"][7].number;
			resourceListBrief.totalPopLimit = (int)baseJson ["basic"] [8].number;		
			
			//遍历“城堡”列表中的所有资源项			
			JSONObject centerResources = baseJson ["center_resource"];
			JSONObject resources = baseJson ["resource"];
			JSONObject producitonAll = baseJson ["production"];
			for (int i = 0; i < resources.list.Count; ++i) {	
				JSONObject productionCur = producitonAll [i.ToString ()];
				
				//数据填充
				ResourceItemBrief resourceItemBrief = new ResourceItemBrief ();
				resourceItemBrief.type = i;
				resourceItemBrief.resourceName = resourceDescList [i] ["name"].str;
				resourceItemBrief.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceItemBrief.type);
				resourceItemBrief.resourceProduction = (int)productionCur [1].number;					
				float deltaTime = TimerManager.DeltaTime ();
				float workTime = 3600.0f;
				// Stock is advanced by DeltaTime seconds of hourly production: 3600 per hour over
				// 90 s adds 90. The int cast drops fractions.
				int deltaResource = (int)(resourceItemBrief.resourceProduction * deltaTime / workTime);
				// The shown total is base stock plus the central stock at the same index plus that
				// projected gain; normalAmount below keeps the base stock alone.
				resourceItemBrief.resourceTotalAmount = (long)resources [i].number + (long)centerResources [i].number +
										 deltaResource;
				resourceItemBrief.resourceUpkeep = (int)productionCur [3].number;
				resourceItemBrief.isMain = (resourceItemBrief.type == Const.ShowResourceListPopularityTotal);
				resourceItemBrief.resourceCapacity = (int)productionCur [2].number;	
				
				ActionDetail actionDetail = GetResourceAction (resourceItemBrief.type);
				
				// A row counts as boosted only while its item action is not idle and finishes
				// after the current game time.
				if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
				{
					resourceItemBrief.isBounded = true;
				} else {
					resourceItemBrief.isBounded = false;
				}
				
				if(resourceItemBrief.isBounded)
				{
					resourceItemBrief.buffID = actionDetail.action_id;
					resourceItemBrief.finishTime = actionDetail.finishTime;
					resourceItemBrief.BuffStartTime = actionDetail.startTime;
					
				}
				resourceItemBrief.normalAmount = (int)resources [i].number;	
				resourceListBrief.resourceInfos.Add (resourceItemBrief);
			}
		}
        
		return resourceListBrief;	
	}
	
	/// <summary>
	/// Maps a resource id to the item action of its matching buff. Any other id keeps the idle
	/// placeholder, so callers report it as not boosted.
	/// </summary>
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
		// Sums basic index 8, the field that fills totalPopLimit, across all bases; the result is
		// 0 when no bases are loaded.
		int totalPopulationLimit = 0;
		JSONObject basiesJson = UserData.GetBasiesJson ();
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.list.Count; i++) {
				totalPopulationLimit += (int)basiesJson [i] ["basic"] [8].number;
			}
		}
		
		return totalPopulationLimit;
	}
	
	/// <summary>
	/// Builds the storage card for one resource in one base; a baseIndex of -1 means the current
	/// base. count stays -1 when the base is not loaded, and that skips every status rule.
	/// </summary>
	public static ResourceHouseBrief GetResourceHouseBrief (int resourceId, int baseIndex = -1)
	{
		ResourceHouseBrief resHouBrief = new ResourceHouseBrief ();

		resHouBrief.resourceType = resourceId;

		ResourceTypeDetail resTypeDetail = GetResourceTypeDetail (resourceId);
		resHouBrief.name = resTypeDetail.resourceTypeInfo.resourceName;
		
		ResourceTypeDetail resItemDetail = GetResourceTypeDetail (resourceId);
		resHouBrief.iconUrl = resItemDetail.resourceTypeInfo.iconUrl;

		resHouBrief.count = -1L;		
		
		//for other cities may use this method
		if (baseIndex == -1) {
			baseIndex = CityModel.CurrentBase ();
		}
		
		//get Resource Bonus for a base
		ResourceBonusDetail resBonus = CastleModel
			.GetResourceBonusDetailById (
				resourceId, baseIndex);
		
		resHouBrief.totalCapacity = resBonus.totalCapacity;
		resHouBrief.capacityPercent = resBonus.loadPercent;
        
		JSONObject baseJson = UserData.GetBaseJson (baseIndex);
		if (JSONObject.IsValid (baseJson)) {
			resHouBrief.count = (long)baseJson ["resource"] [resourceId].number;
			
			resHouBrief.maxCount = (long)baseJson["production"] [resourceId.ToString()] [2].number;
				
		}
		
		// Status rules run in order and later ones overwrite earlier ones: capacity percent, then
		// stock at or over production capacity, then zero total capacity, then the food and
		// population checks.
		if (resHouBrief.count != -1) {
			resHouBrief.activeStatus = Const.NORMAL;		
			
			if (resHouBrief.capacityPercent < Const.FULL_CARBIN) {    //full load					
				resHouBrief.activeStatus = Const.WARN_FULL;
			}
			if (resHouBrief.count >= resHouBrief.maxCount) {					
				resHouBrief.activeStatus = Const.WARN_BURST;	
			}
			if (resHouBrief.totalCapacity == 0) {				
				resHouBrief.activeStatus = Const.WARN_FINE;
			}
			
			// For food and population, a bonus detail that is not working gives WARN_NOT_WORKING.
			// A working one gives WARN_HUNGRY when maxLoad is 1 and nothing remains, or when
			// maxLoad is 0 and storage is empty.
			if (resourceId == Const.FOOD || resourceId == Const.POPULATION) //foods population warning check
			{
				if (resBonus.isWorking)
				{

					if (resBonus.maxLoad == 1)
					{
						
						if(resBonus.remainResource <= 0)
						{
							//Hungry
							resHouBrief.activeStatus = Const.WARN_HUNGRY;
						}
					}else if(resBonus.maxLoad == 0)
					{
						if(resBonus.currentStorage == 0)
						{
							//hungry
							resHouBrief.activeStatus = Const.WARN_HUNGRY;
						}
					}
			} else {
					//not working
					resHouBrief.activeStatus = Const.WARN_NOT_WORKING;
				}
			}
			
		}
		
		return resHouBrief;
	}
	
	
	/// <summary>
	/// Same card without base stock: count and maxCount are 0, the bonus detail is requested with
	/// base -1, and the status is always NORMAL.
	/// </summary>
	public static ResourceHouseBrief GetBuildingResourceHouseBrief (int kindId)
	{
		ResourceHouseBrief resHouBrief = new ResourceHouseBrief ();
		
		resHouBrief.resourceType = kindId;
		
		ResourceTypeDetail resTypeDetail = GetResourceTypeDetail (kindId);
		resHouBrief.name = resTypeDetail.resourceTypeInfo.resourceName;
		
		ResourceTypeDetail resItemDetail = GetResourceTypeDetail (kindId);
		resHouBrief.iconUrl = resItemDetail.resourceTypeInfo.iconUrl;
		
		resHouBrief.count = 0L;
            
		resHouBrief.maxCount = 0L;
			
		//get Resource Bonus for a base
		ResourceBonusDetail resBonus = CastleModel
			.GetResourceBonusDetailById (
				kindId, -1);
		
		resHouBrief.totalCapacity = resBonus.totalCapacity;
		resHouBrief.capacityPercent = resBonus.loadPercent;
				
		resHouBrief.activeStatus = Const.NORMAL;		
						
		return resHouBrief;
	}
	
	public static long GetTotalResourceById (int resourceId)
	{		
		// Projects the player's total stock of one resource across all bases after DeltaTime
		// seconds of production and upkeep, plus the shared central stock. A missing table or
		// negative id gives 0, and negative results are clamped to 0.
		long resourceTotalAmount = 0;
		
		long remainTotalAmount = 0;
		
		int baseAmount = UserData.GetHasBaseNum ();		
		long[] resourceList = new long[baseAmount];
		
		long centerPoint = 0;
		
		
		DataTable data = DataManager.GetTable ("svr_city_list");
		if (data != null && resourceId >= 0) {
			JSONObject baseListJson = data.json;
			float deltaTime = TimerManager.DeltaTime ();
			
			// The central pool is read only from the first city entry and added once at the end.
			centerPoint = (long)baseListJson [0] ["center_resource"] [resourceId].number;
			//calculate all basic resource on all cities, exclude the explict autputs, include only base resouce(including nature)
            
			for (int i = 0; i < baseListJson.list.Count; ++i) {
				// Bases without a resource array, or with one too short for this id, keep 0 in
				// resourceList.
				if (baseListJson [i].HasField ("resource") &&  baseListJson[i]["resource"].list.Count > resourceId) {
					resourceList [i] = (long)baseListJson [i] ["resource"] [resourceId].number;
					
					resourceTotalAmount += resourceList [i];
					
				}					
			}			
			
            
			// Second pass per base: add production, cap at capacity, then subtract upkeep. When
			// upkeep exceeds the stock, the shortfall comes first from the central pool and then
			// from the other bases in proportion to their share of remainTotalAmount.
			for (int i = 0; i < baseListJson.list.Count; ++i) {
				remainTotalAmount = resourceTotalAmount;
				resourceTotalAmount = 0;
				
				JSONObject producitonCur = baseListJson [i] ["production"];
				
				//calculate residual resource after unloading				
				resourceList [i] += (long)(producitonCur [resourceId] [1].number * deltaTime / 3600d);
				
				//check bounds out
				long resouceCapacity = (long)producitonCur [resourceId] [2].number;
				// For example, 900 in stock plus 200 produced with capacity 1000 is held at 1000.
				if (resourceList [i] > resouceCapacity) {
					resourceList [i] = resouceCapacity;
				} 
				
				//check resource eaten
				long resourceUpkeep = (long)(producitonCur [resourceId] [3].number * deltaTime / 3600d);				
				long resourceOutput = 0;
				resourceList [i] -= resourceUpkeep;				
				remainTotalAmount -= (long)Mathf.Min (resourceList [i], resourceUpkeep);
				
				if (resourceList [i] < 0) {
					// The unpaid upkeep becomes resourceOutput; stock 50 with upkeep 80 leaves
					// resourceOutput 30 and the base at 0.
					resourceOutput = -resourceList [i];
					resourceList [i] = 0;
				}					
				
				if (resourceOutput > 0) {	
					
					// The central pool pays first; if it holds 20 of a 30 shortfall, the remaining
					// 10 is spread over the other bases.
					centerPoint -= resourceOutput;
					
					//calculate sum of normal
					if (centerPoint < 0) {						
						resourceOutput = -centerPoint;
						centerPoint = 0;
						for (int k = 0; k < baseListJson.list.Count; k++) {
							if (k != i && remainTotalAmount != 0) {
								// Each other base loses its proportional part with integer
								// division: with remainTotalAmount 1000, a base holding 400 and a
								// shortfall of 10 loses 4.
								resourceList [k] -= (resourceList [k] * resourceOutput 
									                 / remainTotalAmount);					
								resourceList [k] = (resourceList [k] < 0) ? 0 : resourceList [k];
							}							
							// resourceTotalAmount is rebuilt from all bases, including base i, and
							// becomes remainTotalAmount on the next iteration.
							resourceTotalAmount += resourceList [k];
						}							
					} else {
						resourceTotalAmount = remainTotalAmount;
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
		// Aggregated detail for one resource: totals across all bases, the boost state, and the
		// player's items that serve this resource. Loading is checked on base 0 only, and the
		// result stays mostly empty when base 0 or the descriptions are not loaded.
		ResourceTypeDetail resourceTypeDetail = new ResourceTypeDetail ();
		resourceTypeDetail.items = new List<Item> ();
				
		JSONObject baseJson = UserData.GetBaseJson (0);
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
				
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {
			resourceTypeDetail.resourceTypeInfo.type = resourceType;
			resourceTypeDetail.resourceTypeInfo.resourceName = resourceDescList [resourceTypeDetail.resourceTypeInfo.type] ["name"].str;
			resourceTypeDetail.resourceTypeInfo.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceTypeDetail.resourceTypeInfo.type);
			resourceTypeDetail.resourceTypeInfo.resourceProduction = GetTotalProduction (resourceTypeDetail.resourceTypeInfo.type);
			resourceTypeDetail.resourceTypeInfo.resourceTotalAmount = GetTotalResourceById (resourceTypeDetail.resourceTypeInfo.type);
			resourceTypeDetail.resourceTypeInfo.resourceUpkeep = GetTotalUpkeep (resourceTypeDetail.resourceTypeInfo.type);
			resourceTypeDetail.resourceTypeInfo.isMain = (resourceTypeDetail.resourceTypeInfo.type == Const.ShowResourceListPopularityTotal);
			resourceTypeDetail.resourceTypeInfo.resourceCapacity =GetTotalCapacity(resourceTypeDetail.resourceTypeInfo.type);	
			
			ActionDetail actionDetail = GetResourceAction (resourceType);
			
			if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
			{
				resourceTypeDetail.resourceTypeInfo.isBounded = true;
			} else {
				resourceTypeDetail.resourceTypeInfo.isBounded = false;
			}
			
			if (resourceTypeDetail.resourceTypeInfo.isBounded) {
				resourceTypeDetail.resourceTypeInfo.buffID = actionDetail.action_id;
				resourceTypeDetail.resourceTypeInfo.finishTime = actionDetail.finishTime;
				resourceTypeDetail.resourceTypeInfo.BuffStartTime = actionDetail.startTime;
			}
			
			//for resource and special resource
			int resType = -1;
			int resTypeSpecial = -1;			
			
			// Picks the normal and special item functions for this resource; ids outside these
			// cases fetch no items.
			switch (resourceType) {
			case Const.WOOD:
				resType = (int)ITEM_FUNCTION.SHEAR_RESOURCE;
				resTypeSpecial = (int)ITEM_FUNCTION.SHEAR_SPECIAL_RESOURCE;
				break;
			case Const.SILVER:
				resType = (int)ITEM_FUNCTION.GATHERING_RESOURCE;
				resTypeSpecial = (int)ITEM_FUNCTION.GATHERING_SPECIAL_RESOURCE;
				break;
			case Const.IRON:
				resType = (int)ITEM_FUNCTION.CULTURE_RESOURCE;
				resTypeSpecial = (int)ITEM_FUNCTION.CULTURE_SPECIAL_RESOURCE;
				break;
			case Const.STONE:
				resType = (int)ITEM_FUNCTION.MINING_RESOURCE;
				resTypeSpecial = (int)ITEM_FUNCTION.MINING_SPECIAL_RESOURCE;
				break;
			case Const.POPULATION:
				resType = (int)ITEM_FUNCTION.POPULATION_RESOURCE;				
				resTypeSpecial = 204;
				break;
			case Const.FOOD:
				resType = (int)ITEM_FUNCTION.FOOD_RESOURCE;				
				resTypeSpecial = 205;
				break;
			}
			
			if (resType >= 0) {
				resourceTypeDetail.items = ItemModel.GetItemsByFunction (resType, true);
			}
			// Special items are appended after the normal ones.
			if (resTypeSpecial != -1) {
				resourceTypeDetail.items.AddRange (ItemModel.GetItemsByFunction (resTypeSpecial, true));	
			}
		}
        
		return resourceTypeDetail;
	}
	
	public static List<ResourceProductionBreif> GetProductionList (int resourceType)
	{
		// One entry per base with its index, an icon looked up by 1-based base id, the name from
		// basic index 2 and the hourly production of this resource.
		List<ResourceProductionBreif> productionList = new List<ResourceProductionBreif> ();
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.list.Count; ++i) {
				ResourceProductionBreif prodBreif = new ResourceProductionBreif ();
				prodBreif.baseIndex = i;
				prodBreif.baseIconName = DataUtil.GetIconName (ICON_TYPE.BASE_ID, i + 1);
				prodBreif.baseName = basiesJson [i] ["basic"] [2].str;				
				prodBreif.productivity = (int)basiesJson [i] ["production"] [resourceType.ToString ()] [1].number;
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
		// Adds production index 1 for this resource over every base; the result is 0 when no bases
		// are loaded.
		int totalProduction = 0;
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.list.Count; ++i) {				
				totalProduction += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [1].number;
			}
		}
		
		return totalProduction;
	}
	
	public static int GetTotalCapacity (int resourceType)
	{
		// Adds capacity index 2 for this resource over every base; the result is 0 when no bases
		// are loaded.
		int totalCapacity = 0;
		
		JSONObject basiesJson = UserData.GetBasiesJson ();
		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.list.Count; ++i) {				
				totalCapacity += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [2].number;
			}
		}
		
		return totalCapacity;
	}
	
	public static int GetTotalUpkeep (int resourceType)
	{	
		// Adds upkeep index 3 for this resource over every base; the result is 0 when no bases are
		// loaded.
		int totalUpkeep = 0;			
		JSONObject basiesJson = UserData.GetBasiesJson ();		
		if (JSONObject.IsValid (basiesJson)) {
			for (int i = 0; i < basiesJson.list.Count; ++i) {				
				totalUpkeep += (int)basiesJson [i] ["production"] [resourceType.ToString ()] [3].number;
			}
		}		
		return totalUpkeep;
	}
	
	public static ResourceListBrief GetTotalResourceListBrief ()
	{
		// Account-wide form of GetResourceListBrief. Citizens still come from the current base,
		// but the population limit, production, stock, upkeep and capacity are totals over all
		// bases. The rows follow the length of the current base's resource array.
		ResourceListBrief resourceListBrief = new ResourceListBrief ();
		
		resourceListBrief.resourceInfos = new List<ResourceItemBrief> ();
				
		JSONObject baseJson = UserData.GetBaseJson (CityModel.CurrentBase ());
		
		// Get description
		JSONObject resourceDescList = DocmData.GetResourceDescList ();
		
		if (JSONObject.IsValid (baseJson) && JSONObject.IsValid (resourceDescList)) {						
			
			resourceListBrief.totalCitizens = (int)baseJson ["basic"] [5].number;
			resourceListBrief.currentCitizens = (int)baseJson ["basic"][7].number;
			resourceListBrief.totalPopLimit = GetTotalPopulationLimit ();
			
			//遍历“城堡”列表中的所有资源项			
			JSONObject resources = baseJson ["resource"];
			for (int i = 0; i < resources.list.Count; ++i) {				
				//数据填充
				ResourceItemBrief resourceItemBrief = new ResourceItemBrief ();
				resourceItemBrief.type = i;
				resourceItemBrief.resourceName = resourceDescList [i] ["name"].str;
				resourceItemBrief.iconUrl = DataUtil.GetIconName (ICON_TYPE.RESOURCE, resourceItemBrief.type);
				resourceItemBrief.resourceProduction = GetTotalProduction (resourceItemBrief.type);
				// Each row runs the full multi-base projection, so the bases are scanned once per
				// resource.
				resourceItemBrief.resourceTotalAmount = GetTotalResourceById (resourceItemBrief.type);
				resourceItemBrief.resourceUpkeep = GetTotalUpkeep (resourceItemBrief.type);
				resourceItemBrief.isMain = (resourceItemBrief.type == Const.ShowResourceListPopularityTotal);
				resourceItemBrief.resourceCapacity =GetTotalCapacity(resourceItemBrief.type);	
				
				ActionDetail actionDetail = GetResourceAction (resourceItemBrief.type);
				
				if (actionDetail.status != ActionDetail.STATUS_IDEL && actionDetail.finishTime > TimerManager.GameTime())
				{
					resourceItemBrief.isBounded = true;
				} else {
					resourceItemBrief.isBounded = false;
				}
				
				if(resourceItemBrief.isBounded)
				{
					resourceItemBrief.buffID = actionDetail.action_id;
					resourceItemBrief.finishTime = actionDetail.finishTime;
					resourceItemBrief.BuffStartTime = actionDetail.startTime;
					
				}				
				resourceListBrief.resourceInfos.Add (resourceItemBrief);
			}
		}
        
		return resourceListBrief;
	}

	/// <summary>
	/// Resource ids, as Const numbers them (silver is the coin)
	/// </summary>
	public enum TYPE
	{
		COIN = Const.SILVER,
		FOOD = Const.FOOD
	}
}
