/*
 * Stands in for server replies while a guide runs by editing the cached tables held by DataManager
 * and then publishing them with UpdateTable. HandleRequest routes an intercepted request by its
 * param_data key to one handler. Each handler builds, edits or clears the single entry in
 * svr_action_list, and some deduct costs through HandleDesRequirResource or DescItem. PrepareGuid
 * seeds the tables from the guide requirement config and empties the action queues. GetCurGuidStep
 * picks the active guide from the trigger config by combining IsClaim with IsFinishWithPlayerData;
 * PrepareGuid, HandleBuild, IsGuideing and GuidUtil all read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideModel : MonoBehaviour {

	public GuideModel ()
	{
	}

	/// <summary>
	/// 跳过本地进行的新手引导，设置服务器数据
	/// </summary>
	public static void PrepareGuid()
	{
		// With no eligible guide this is Const.IndexZero, and the method does anything only if the
		// requirement config has a key for it.
		int step = GetCurGuidStep ();

		JSONObject guidData = OpData.GetGuidRequirement();
		if (JSONObject.IsValid (guidData) && guidData.HasField (step.ToString ())) {
			// 按步骤设置数据
			PrepareGuidData (guidData [step.ToString ()], step);

			// 清空action 以便自动进度触发
			DataManager.SetTable("svr_action_list", new JSONObject(JSONObject.Type.ARRAY));
			DataManager.SetTable("svr_al_action_list", new JSONObject(JSONObject.Type.ARRAY));
			DataManager.SetTable("svr_al_p_action_list", new JSONObject(JSONObject.Type.ARRAY));
			DataManager.SetTable("svr_p_action_list", new JSONObject(JSONObject.Type.ARRAY));

			// Slots "1", "2" and "3" of svr_display_action are each reset to an empty array; any
			// other keys keep their content.
			JSONObject json = DataManager.GetTable("svr_display_action").json;
			json.SetField("1", new JSONObject(JSONObject.Type.ARRAY));
			json.SetField("2", new JSONObject(JSONObject.Type.ARRAY));
			json.SetField("3", new JSONObject(JSONObject.Type.ARRAY));

			DataManager.SetTable("svr_display_action", json);

			// The close flag travels with the refresh broadcast sent to Main's
			// action_refresh_progress_status after the tables are published.
			Hashtable param = new Hashtable();
			param.Add("close", true);
			DataManager.UpdateTable("svr_action_list");
			DataManager.UpdateTable("svr_display_action");
			DataManager.UpdateTable("svr_city_list");
			DataManager.UpdateTable("svr_login");
			MsgManager.Broadcast (MsgHelper.Action ("Main", "action_refresh_progress_status"), param);
		}
	}


	/// <summary>
	/// Returns true after running the matching handler when param_data is one of the six keys
	/// listed. A null or unrecognised key returns false and changes no table.
	/// </summary>
	public static bool HandleRequest(NetParam net)
	{
		bool isHandle = true;
		// The cast runs before the key is checked, so any NetParam that is not an MdNetParam
		// throws InvalidCastException here.
		MdNetParam mdParam = (MdNetParam)net;

		string requestKey = mdParam.param_data;
		if (requestKey != null) {
			switch (requestKey) {
			case "item_use":
				HandleUseItem (mdParam);
				break;
			case "free_speed_up":
				HandFreeSpeedUp (mdParam);
				break;
			case "building_upgrade":
				HandleBuild (mdParam);
				break;
			case "troop_train":
				HandleTrain (mdParam);
				break;
			case "research_upgrade":
				HandleResearch (mdParam);
				break;
			case "login_get":
				HandleLoginGet ();
				break;
			default:
				isHandle = false;
				break;
			}
		} else {
			isHandle = false;
		}

		return isHandle;
	}

	/// <summary>
	/// Renews the first queued action if its finish time has already passed. For example, at game
	/// time 1000 with finish 900 and interval 60, create becomes 1000 and finish 1060. The list is
	/// rebuilt to hold only that first entry.
	/// </summary>
	public static void HandleLoginGet()
	{
		JSONObject alList = DataManager.GetTable("svr_action_list").json;

		// An invalid or empty list leaves every table as it is; only the log line below runs.
		if ( JSONObject.IsValid(alList) && alList.list.Count > 0 ) {
			JSONObject item = alList[0];

			JSONObject basic = item["basic"];
			long finishTime = (long)basic[(int)Action_basic.Finish_time].number;
			long createTime = (long)basic[(int)Action_basic.Create_time].number;
			long intervalTime = (long)basic[(int)Action_basic.Interval_time].number;

			if(finishTime <= TimerManager.GameTime ()){
				createTime = TimerManager.GameTime ();
				finishTime = createTime + intervalTime;

				basic.SetField((int)Action_basic.Create_time, new JSONObject(createTime));
				basic.SetField((int)Action_basic.Finish_time, new JSONObject(finishTime));
			}

			item.SetField ("basic", basic);
			// Clearing and re-adding keeps the same list object but drops every entry after the
			// first.
			alList.Clear ();
			alList.Add (item);

			DataManager.SetTable ("svr_action_list", alList);
			DataManager.UpdateTable ("svr_action_list");
			DataManager.UpdateTable("svr_login");
		}

		Debug.LogError ("svr_action_list:" + DataManager.GetTable ("svr_action_list").json.ToString ());
		
	
	}

	/// <summary>
	/// Builds, but does not send, a cached completion request. Step 1 uses guide_finish marked as a
	/// login request. Any other step uses guide_finish_stage, with the step number sent as key0.
	/// </summary>
	public static MdNetParam Finish(int step)
	{
		MdNetParam mdParam;
		if (step == 1) {
			mdParam = new MdNetParam (Const.s_x_request_url, "guide_finish", NetParamType.Cache);
			mdParam.SetIsLogin ();
		} else {
			mdParam = new MdNetParam (Const.s_x_request_url, "guide_finish_stage", NetParamType.Cache);
			mdParam.AddParam ("key0", step);			
		}
		return mdParam;
	}

	/// <summary>
	/// 处理新手引导建筑升级请求
	/// </summary>
	public static void HandleBuild(MdNetParam net)
	{
		// key1 to key4 are read as base slot, building type, current level and build duration.
		int baseId = (int) net.path_param ["key1"];
		int buildingType = (int) net.path_param ["key2"];
		int currLevel = (int) net.path_param ["key3"];
		int intervalTime = (int) net.path_param ["key4"];

		// 该行为将会消耗的行为时间大于免费时间，则改为免费时间减1秒
		if (intervalTime > GameData.GetFreeInstantTime () && GetCurGuidStep () == 1)
			intervalTime = GameData.GetFreeInstantTime () - 1;
	
		// The duration never drops below one second. For example, during guide 1 with a free time
		// of 300, a requested 600 becomes 299. A free time of 1 would give 0, which this raises to
		// 1.
		if (intervalTime <= 0)
			intervalTime = 1;

		// basic is positional: HandleLoginGet and HandleUseItem read it through Action_basic
		// indexes, so the element order must stay as it is. Create time, interval and finish time
		// follow the three 10L entries, and finish equals create plus interval.
		JSONObject behaviorData = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject basic = new JSONObject (JSONObject.Type.ARRAY);
		basic.Add (new JSONObject (0)); // ActionID
		basic.Add (new JSONObject (UserData.GetUserId ()));
		basic.Add (new JSONObject (CityModel.CurrentBase ())); // Base_id
		basic.Add (new JSONObject (CityModel.GetCurrId ())); // City_id
		basic.Add (new JSONObject (10L));
		basic.Add (new JSONObject (10L));
		basic.Add (new JSONObject (10L));
		long createTime = TimerManager.GameTime ();
		basic.Add (new JSONObject (createTime));
		basic.Add (new JSONObject (intervalTime));
		basic.Add (new JSONObject (createTime + intervalTime));
		// The BUILD category is what lets HandFreeSpeedUp recognise this entry later and write its
		// level through SetBuildLevel.
		basic.Add (new JSONObject ((int)ACTION_MAIN.BUILD));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (1));

		// name_info is six fixed placeholder strings, the same in the train and research handlers.
		JSONObject nameInfo = new JSONObject (JSONObject.Type.ARRAY);
		nameInfo.Add (new JSONObject ("uname"));
		nameInfo.Add (new JSONObject ("cname"));
		nameInfo.Add (new JSONObject ("anme"));
		nameInfo.Add (new JSONObject ("uname"));
		nameInfo.Add (new JSONObject (string.Empty));
		nameInfo.Add (new JSONObject (string.Empty));

		// param order is slot, type, level.
		JSONObject param = new JSONObject (JSONObject.Type.ARRAY);
		param.Add (new JSONObject (baseId));
		param.Add (new JSONObject (buildingType));
		param.Add (new JSONObject (currLevel));

		behaviorData.AddField ("basic", basic);
		behaviorData.AddField ("name_info", nameInfo);
		behaviorData.AddField ("param", param);

		// svr_action_list is replaced by a one-entry array, which discards whatever action was
		// queued before.
		JSONObject actionList = new JSONObject(JSONObject.Type.ARRAY);
		actionList.Add (behaviorData);
		DataManager.SetTable ("svr_action_list", actionList);

		// 引导步骤的最后一步或者下一步为新手引导免费加速
		// 则自动推进任务
		DataTable dataTable;
		JSONObject json;
		JSONObject toplist;
		// Appends literal values to top_quest_list in place on the cached svr_quest json: one
		// value for type 3, two for type 0 and three for type 10. Comparing the ToString form
		// gives the same result as an integer comparison.
		if (buildingType.ToString () == "3") {
			dataTable = DataManager.GetTable("svr_quest");
            json = dataTable.json;
			toplist = dataTable.json ["top_quest_list"];			
            toplist.Add(new JSONObject(40));
		} else if (buildingType.ToString () == "0") {
			dataTable = DataManager.GetTable("svr_quest");
			json = dataTable.json;
			toplist = dataTable.json ["top_quest_list"];
			toplist.Add(new JSONObject(40));
			toplist.Add(new JSONObject(Const.IndexZero));
		} else if (buildingType.ToString () == "10") {
			dataTable = DataManager.GetTable("svr_quest");
			json = dataTable.json;
			toplist = dataTable.json ["top_quest_list"];
			toplist.Add(new JSONObject(40));
			toplist.Add(new JSONObject(Const.IndexZero));
			toplist.Add(new JSONObject(43));
		}

		// 根据需求扣除资源
		List<Requirement> reqs = new List<Requirement> ();
		// Costs come from the building detail for this type, level and slot. Resource costs are
		// subtracted from the current base, and item costs from the bag.
		reqs = BuildingModel.GetBuildingDetail (buildingType, currLevel, baseId).reqList;
		HandleDesRequirResource (reqs);

		// 调整展示队列为服务器时间
		JSONObject da = DataManager.GetTable ("svr_display_action").json;
		// Display slot "1" becomes a one-element array holding 0; the other slots keep their
		// content.
		JSONObject act = new JSONObject (JSONObject.Type.ARRAY);
		act.Add (new JSONObject (0));
		da.SetField ("1", act);
		DataManager.SetTable("svr_display_action", da);

		// 设置建筑等级
		SetBuildLevel (baseId, buildingType, currLevel);
		// These tables are published only after SetBuildLevel has already written currLevel,
		// exactly as received in key3, into the building slot.
		DataManager.UpdateTable("svr_display_action");
		DataManager.UpdateTable ("svr_city_list");
		DataManager.UpdateTable("svr_action_list");
		Debug.LogError ("svr_action_list:" + DataManager.GetTable ("svr_action_list").json.ToString ());
	}

	/// <summary>
	/// 处理新手引导招兵请求
	/// </summary>
	public static void HandleTrain(MdNetParam net)
	{
		// key0 serves both as the base value in param and as the id passed to
		// TrainingModel.GetTroopDetail for costs. Unlike HandleBuild, the duration is not clamped.
		int baseId = (int) net.path_param ["key0"];
		int trainType = (int) net.path_param ["key1"];
		int intervalTime = (int) net.path_param ["key2"];

		JSONObject behaviorData = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject basic = new JSONObject (JSONObject.Type.ARRAY);
		basic.Add(new JSONObject(0)); // ActionID
		basic.Add(new JSONObject(UserData.GetUserId()));
		basic.Add(new JSONObject(CityModel.CurrentBase())); // Base_id
		basic.Add(new JSONObject(CityModel.GetCurrId())); // City_id
		basic.Add(new JSONObject(10L));
		basic.Add(new JSONObject(10L));
		basic.Add(new JSONObject(10L));
		long createTime = TimerManager.GameTime ();
		basic.Add(new JSONObject(createTime));
		basic.Add(new JSONObject(intervalTime));
		basic.Add(new JSONObject(createTime + intervalTime));
		// Same positional layout as HandleBuild, but with category TRAIN and a different last
		// element.
		basic.Add(new JSONObject((int)ACTION_MAIN.TRAIN));
		basic.Add(new JSONObject(0L));
		basic.Add(new JSONObject(0L));
		basic.Add(new JSONObject(0L));
		basic.Add(new JSONObject(0L));
		basic.Add(new JSONObject(0L));
		basic.Add(new JSONObject(3));

		JSONObject nameInfo = new JSONObject(JSONObject.Type.ARRAY);
		nameInfo.Add(new JSONObject("uname"));
		nameInfo.Add(new JSONObject("cname"));
		nameInfo.Add(new JSONObject("anme"));
		nameInfo.Add(new JSONObject("uname"));
		nameInfo.Add(new JSONObject(string.Empty));
		nameInfo.Add(new JSONObject(string.Empty));

		JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
		param.Add (new JSONObject(baseId));
		param.Add (new JSONObject(trainType));

		behaviorData.AddField ("basic", basic);
		behaviorData.AddField ("name_info", nameInfo);
		behaviorData.AddField ("param", param);

		// As in HandleBuild, this replaces any queued action with this single entry.
		JSONObject actionList = new JSONObject(JSONObject.Type.ARRAY);
		actionList.Add (behaviorData);
		DataManager.SetTable("svr_action_list", actionList);

		// 扣除资源
		List<Requirement> reqs = new List<Requirement> ();
		reqs = TrainingModel.GetTroopDetail (baseId).requireList;
		HandleDesRequirResource (reqs);

		// 调整展示队列为服务器时间
		JSONObject da = DataManager.GetTable ("svr_display_action").json;
		// Only display slot "3" is overwritten here, with a one-element array, so slot "1" keeps
		// its previous content.
		JSONObject act = new JSONObject (JSONObject.Type.ARRAY);
		act.Add (new JSONObject (2222));
		da.SetField ("3", act);
		DataManager.SetTable("svr_display_action", da);

		DataManager.UpdateTable("svr_action_list");
	}

	/// <summary>
	/// 处理新手引导研究请求
	/// </summary>
	public static void HandleResearch(MdNetParam net)
	{
		// Reads key1 to key3 only. The duration is used as sent, and costs are looked up by
		// research type alone, with no level.
		int researchType = (int) net.path_param ["key1"];
		int currLevel = (int) net.path_param ["key2"];
		int intervalTime = (int) net.path_param ["key3"];

		JSONObject behaviorData = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject basic = new JSONObject (JSONObject.Type.ARRAY);
		basic.Add (new JSONObject (0)); // ActionID
		basic.Add (new JSONObject (UserData.GetUserId ()));
		basic.Add (new JSONObject (CityModel.CurrentBase ())); // Base_id
		basic.Add (new JSONObject (CityModel.GetCurrId ())); // City_id
		basic.Add (new JSONObject (10L));
		basic.Add (new JSONObject (10L));
		basic.Add (new JSONObject (10L));
		long createTime = TimerManager.GameTime ();
		basic.Add (new JSONObject (createTime));
		basic.Add (new JSONObject (intervalTime));
		basic.Add (new JSONObject (createTime + intervalTime));
		// Category SCIENCE, with Const.IndexOne as the last element of basic.
		basic.Add (new JSONObject ((int)ACTION_MAIN.SCIENCE));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (0L));
		basic.Add (new JSONObject (Const.IndexOne));

		JSONObject nameInfo = new JSONObject (JSONObject.Type.ARRAY);
		nameInfo.Add (new JSONObject ("uname"));
		nameInfo.Add (new JSONObject ("cname"));
		nameInfo.Add (new JSONObject ("anme"));
		nameInfo.Add (new JSONObject ("uname"));
		nameInfo.Add (new JSONObject (string.Empty));
		nameInfo.Add (new JSONObject (string.Empty));

		JSONObject param = new JSONObject (JSONObject.Type.ARRAY);
		param.Add (new JSONObject (researchType));
		param.Add (new JSONObject (currLevel));

		behaviorData.AddField ("basic", basic);
		behaviorData.AddField ("name_info", nameInfo);
		behaviorData.AddField ("param", param);

		JSONObject actionList = new JSONObject(JSONObject.Type.ARRAY);
		actionList.Add (behaviorData);
		DataManager.SetTable ("svr_action_list", actionList);

		// 根据需求扣除资源
		List<Requirement> reqs = new List<Requirement> ();
		reqs = ResearchModel.GetResearchDetail (researchType).require;
		HandleDesRequirResource (reqs);

		// 调整展示队列为服务器时间
		JSONObject da = DataManager.GetTable ("svr_display_action").json;
		// Display slot "1" becomes a one-element array holding Const.IndexZero.
		JSONObject act = new JSONObject (JSONObject.Type.ARRAY);
		act.Add (new JSONObject (Const.IndexZero));
		da.SetField ("1", act);
		DataManager.SetTable("svr_display_action", da);

		DataManager.UpdateTable("svr_action_list");
	}

	private static void HandleSpeedUp(MdNetParam mdParam)
	{
	}

	/// <summary>
	/// 处理新手引导免费加速的请求
	/// </summary>
	private static void HandFreeSpeedUp(MdNetParam net)
	{
		// Finishes the queued action at once: it empties svr_action_list and display slot "1",
		// appends 39 to top_quest_list and, for a build, writes the new level. The first entry is
		// held in item before the table is replaced, so it can still be parsed below.
		JSONObject alList = DataManager.GetTable("svr_action_list").json;

		// With an empty queue no table is touched.
		if ( alList.list.Count > 0 ) {
			JSONObject newList = new JSONObject(JSONObject.Type.ARRAY);
			JSONObject item = alList[0];

			// 清空上一个队列
			newList.Clear ();
			DataManager.SetTable ("svr_action_list", newList);

			// 调整展示队列为服务器时间
			JSONObject da = DataManager.GetTable ("svr_display_action").json;
			da.SetField ("1", new JSONObject(JSONObject.Type.ARRAY));
			DataManager.SetTable("svr_display_action", da);

			// 步骤推进
			DataTable dataTable = DataManager.GetTable ("svr_quest");
			JSONObject json;
			JSONObject toplist;
			// When svr_quest is missing or has no top_quest_list, a new object and array are used
			// instead, so the stored table always ends up with that key.
			if (dataTable != null && dataTable.json.HasField("top_quest_list") ) {
				json = dataTable.json;
				toplist = dataTable.json ["top_quest_list"];
			} else {
				json = new JSONObject (JSONObject.Type.OBJECT);
				toplist = new JSONObject (JSONObject.Type.ARRAY);
			}				
			toplist.Add (new JSONObject (39));
			json.SetField ("top_quest_list", toplist);
			DataManager.SetTable ("svr_quest", json);
			DataManager.UpdateTable ("svr_quest");

			// 更新建筑数据，防止更新Resource时，建筑点错位置
			ActionDetail detal = ActionModel.ParseActionDetail (item);

			// Only BUILD actions change the city table; the cast to ActionParamBuild relies on
			// this category check.
			if (detal.category == (int)ACTION_MAIN.BUILD) {
				ActionParamBuild buildParam = (ActionParamBuild) detal.actionParam;
				SetBuildLevel (buildParam.baseId, buildParam.buildingType, buildParam.level);
				DataManager.UpdateTable ("svr_city_list");
			}

			// 更新数据
			DataManager.UpdateTable ("svr_login");
			DataManager.UpdateTable("svr_action_list");
			DataManager.UpdateTable ("svr_display_action");
			Debug.LogError ("svr_action_list:" + DataManager.GetTable ("svr_action_list").json.ToString ());
		}

	}

	/// <summary>
	/// One of the item named by key0 is taken from the bag before its function is checked, so it is
	/// spent even when the item is not a speed-up.
	/// </summary>
	private static void HandleUseItem(MdNetParam net)
	{
		// 扣除行为加速道具的个数
		int itemId = (int)net.path_param ["key0"];
		long createTime = (long)net.path_param ["key1"];

		DescItem (itemId);

		Item item = ItemModel.GetItemById (itemId);
		// Only SPEED_UP_ACTION_TIME_NUM items shorten the queue, moving the finish time earlier by
		// item.Time. For example, finish 1500 and time 300 give 1200. At game time 1000 the action
		// stays; at 1300 the queue is emptied.
		if (item.Function == (int)ITEM_FUNCTION.SPEED_UP_ACTION_TIME_NUM) {
			JSONObject alList = DataManager.GetTable("svr_action_list").json;

			// 缩短指定的时间
			if ( alList.list.Count > 0 ) {
				JSONObject newList = new JSONObject(JSONObject.Type.ARRAY);
				JSONObject item1 = alList[0];

				long finishTime = (long)item1["basic"][(int)Action_basic.Finish_time].number;
				finishTime -= item.Time;

				JSONObject basic = item1["basic"];

				// A finish time equal to the current game time counts as done and clears the
				// queue.
				if (finishTime > TimerManager.GameTime ()) {
					basic.SetField ((int)Action_basic.Finish_time, new JSONObject (finishTime));
					item1.SetField ("basic", basic);

					newList.Clear ();
					newList.Add (item1);

				} else {
					// 时间小于当前时间，清除队列数据
					newList.Clear ();
				}

				DataManager.SetTable ("svr_action_list", newList);
				DataManager.UpdateTable ("svr_action_list");
				DataManager.UpdateTable ("svr_display_action");
				DataManager.UpdateTable ("svr_city_list");
				DataManager.UpdateTable ("svr_login");
			}

		}
	}

	/// <summary>
	/// Subtracts num from gem in svr_login with no floor, so the result can go negative. The table
	/// is set but not published.
	/// </summary>
	private static void DescGem(int num)
	{
		JSONObject data = DataManager.GetTable("svr_login").json;
		num = (int)(data ["gem"].number) - num;
		data.SetField ("gem", new JSONObject(num));
		DataManager.SetTable("svr_login", data);
	}

	/// <summary>
	/// Subtracts count (default 1) from the bag entry keyed by the item id as a string, with no
	/// floor. svr_bag is set but not published.
	/// </summary>
	private static void DescItem(int itemId, int count = 1)
	{
		JSONObject data = DataManager.GetTable ("svr_bag").json;
		count = (int)(data["item_list"][itemId.ToString()].number) - count;

		JSONObject json = data["item_list"];
		json.SetField (itemId.ToString(), new JSONObject(count));

		data.SetField ("item_list", json);
		DataManager.SetTable ("svr_bag", data);
	}

	/// <summary>
	/// 从本地扣除资源
	/// </summary>
	private static void DecreaseResource(int resType, int num)
	{
		// Subtracts num from resource index resType of the current base and writes svr_city_list
		// back without publishing it.
		JSONObject data = DataManager.GetTable ("svr_city_list").json;
		int baseId = CityModel.CurrentBase ();
		JSONObject json = data [baseId] ["resource"];
		num = (int)(json [resType].number) - num;
		json.SetField (resType, new JSONObject(num));

		JSONObject basedata = data [baseId];
		basedata.SetField ("resource", json);

		data.SetField (baseId, basedata);
		DataManager.SetTable ("svr_city_list", data);
	}

	/// <summary>
	/// 处理行为消耗的资源
	/// </summary>
	private static void HandleDesRequirResource(List<Requirement> reqs)
	{
		// Walks the requirements once. Resource entries are subtracted in place from the current
		// base's resource array; for example, id 2 with num 50 against 200 leaves 150. Item
		// entries go through DescItem, and any other type is ignored. The city table is set once
		// after the loop.
		JSONObject data = DataManager.GetTable ("svr_city_list").json;
		int baseId = CityModel.CurrentBase ();
		JSONObject json = data [baseId] ["resource"];

		for (int i = 0; i < reqs.Count; i++) {
			if (reqs [i].type == (int)ReqirementType.Resource) {

				int resType = reqs [i].id;
				int num = (int)(json [resType].number) - reqs [i].num;
				json.SetField (resType, new JSONObject (num));

			}else if (reqs [i].type == (int)ReqirementType.Item) {
				DescItem (reqs [i].id, reqs [i].num);
			}
		}

		JSONObject basedata = data [baseId];
		basedata.SetField ("resource", json);

		data.SetField (baseId, basedata);
		DataManager.SetTable ("svr_city_list", data);
	}

	/// <summary>
	/// 设置当前建筑的等级
	/// </summary>
	public static void SetBuildLevel(int buildSlot, int buildType, int level)
	{
		// Overwrites slot buildSlot of the current base's building map with [buildType, level] and
		// leaves every other slot alone. The level is stored as given, not incremented.
		int baseId = CityModel.CurrentBase ();
		JSONObject data = DataManager.GetTable ("svr_city_list").json;
		JSONObject cityData = data [baseId];

		JSONObject buildInfo = data [baseId] ["building"];
		JSONObject build = new JSONObject(JSONObject.Type.ARRAY);
		build.Add (new JSONObject (buildType));
		build.Add (new JSONObject (level));
		buildInfo.SetField (buildSlot.ToString(), build);

		cityData.SetField ("building", buildInfo);
		data.SetField (baseId, cityData);
		DataManager.SetTable ("svr_city_list", data);
	}


	public static void PrepareGuidData(JSONObject dataJson, int step)
	{
		// Copies the seed values of one guide into the cached tables: resources by index, items by
		// key, gem, population, buildings and research. If svr_login is missing, a new empty
		// object is used, so it ends up holding at most the seeded gem.
		JSONObject svrlogin = new JSONObject(JSONObject.Type.OBJECT);
		DataTable tmp = DataManager.GetTable ("svr_login");
		if (tmp != null) {
			svrlogin = tmp.json;
		}
		JSONObject bag = DataManager.GetTable("svr_bag").json;
		JSONObject city = DataManager.GetTable ("svr_city_list").json;
		JSONObject player = DataManager.GetTable ("svr_player").json;;
		int baseId = CityModel.CurrentBase ();
		string key;

		if (JSONObject.IsValid(dataJson)) {
			
			int count = 0;

			// 设置资源
			JSONObject dataItem = dataJson ["resource"];
			if (JSONObject.IsValid (dataItem)) {
				JSONObject jResource = city [baseId] ["resource"];

				JSONObject basedata = city [baseId];

				for (int i = 0; i < dataItem.list.Count; i++) {
					count = (int)(dataItem [i].number);
					jResource.SetField (i, new JSONObject(count));
				}

				basedata.SetField ("resource", jResource);
				city.SetField (baseId, basedata);
				
			}

			// 设置item
			dataItem = dataJson ["item_list"];
			if (JSONObject.IsValid (dataItem)) {
				for(int i = 0; i< dataItem.keys.Count; i++){
					key = dataItem.keys[i];
					count = (int)(dataItem [key].number);
					JSONObject item = bag ["item_list"];
					item.SetField (key, new JSONObject (count));
					bag.SetField ("item_list", item);
				}

			}

			// 设置铜币
			dataItem = dataJson ["gem"];
			if (JSONObject.IsValid (dataItem)) {
				count = (int)(dataItem.number);
				svrlogin.SetField ("gem", new JSONObject (count));
			}

			// 设置人口
			dataItem = dataJson ["population"];
			if (JSONObject.IsValid (dataItem)) {
				count = (int)(dataItem.number);
				// The population value fills two positions of the base's basic array; for example,
				// 50 puts 100 at index 5 and 50 at index 7.
				city[baseId]["basic"].list[5] = new JSONObject(count * 2);
				city[baseId]["basic"].list[7] = new JSONObject(count);
			}

			// 设置建筑
			dataItem = dataJson ["building"];
			if (JSONObject.IsValid (dataItem)) {
				// Each building entry is [type, level], and the level stored is one higher than
				// the seed; for example, key "4" with [7, 2] becomes [7, 3] in slot "4".
				for(int i = 0; i< dataItem.list.Count; i++){
					JSONObject buildInfo = city [baseId] ["building"];
					JSONObject basedata = city [baseId];

					key = dataItem.keys[i];
					int type = (int)(dataItem[key][0].number);
					count = (int)(dataItem[key][1].number);

					JSONObject build = new JSONObject(JSONObject.Type.ARRAY);
					build.Add (new JSONObject (type));
					build.Add (new JSONObject (count + 1));
					buildInfo.SetField (key, build);

					basedata.SetField ("building", buildInfo);
					city.SetField (baseId, basedata);
				}
			}

			// 设置科技
			dataItem = dataJson ["research"];
			if (JSONObject.IsValid (dataItem)) {
				JSONObject jResearch = player["research"];
				for(int i = 0; i< dataItem.list.Count; i++){
					count = (int)(dataItem[i].number);
					jResearch.SetField (i, new JSONObject(count));
				}

				player.SetField ("research", jResearch);
			}

		}

		// For guide 3 the first listed action whose building type is FACTORY has its level
		// applied, and for guide 2 the first one for WALL. Every returned action's param is cast
		// to ActionParamBuild.
		if (step == 3 || step == 2) {
			// 完成第三步，完成建造行为
			int buildingType = 0;

			switch (step) {
			case 3:
				buildingType = (int)BUILDING_ID.FACTORY;
				break;
			case 2:
				buildingType = (int)BUILDING_ID.WALL;
				break;
			}

			// 找出完成的行为
			List<ActionDetail> actionList = ActionModel.GetActionDetailList(0, 0, -1);
			for (int i = 0; i < actionList.Count; i++) {
				ActionParamBuild param = (ActionParamBuild)(actionList [i].actionParam);
				if (param.buildingType == buildingType) {
					SetBuildLevel (param.baseId, param.buildingType, param.level);
					break;
				}
			}
		}

		// All four tables are set together here but not published; PrepareGuid calls UpdateTable
		// afterwards.
		DataManager.SetTable ("svr_login", svrlogin);
		DataManager.SetTable ("svr_bag", bag);
		DataManager.SetTable ("svr_city_list", city);
		DataManager.SetTable ("svr_player", player);

	}

	public static bool IsGuideing()
	{
		// A guide counts as running whenever the chosen step is anything other than
		// Const.IndexZero.
		return (GetCurGuidStep () != Const.IndexZero);
	}

	/// <summary>
	/// 判断是否是新手引导请求
	/// </summary>
	public static bool IsFinishRequest(NetParam net)
	{
		// Matching on "guide_finish" also matches "guide_finish_stage", so both kinds of request
		// built by Finish are recognised.
		if (!string.IsNullOrEmpty (net.param_data))
			return net.param_data.Contains ("guide_finish") || net.param_data.Contains ("guide_finish_stage");
		
		return false;
	}

	/// <summary>
	/// 从本地数据中读取引导触发点
	/// </summary>
	public static int GetCurGuidStep()
	{
		// Keeps the eligible, unclaimed trigger with the highest priority. The comparison is
		// strict, so on a tie the earlier entry wins; for example, eligible ids 2 and 3 both at
		// priority 5 give 2. Priorities must be above -1 to count, and with none eligible the
		// result is Const.IndexZero.
		int step = Const.IndexZero;

		int tmpPri = -1;

		JSONObject guidTrigger = OpData.GetGuideTrigger();
		if (JSONObject.IsValid(guidTrigger)) {
			for (int i = 0, end = guidTrigger.list.Count; i < end; i++) {

				int guidId = (int)guidTrigger[i]["id"].number;
				int type = (int)guidTrigger[i]["type"].number;
				int priority = (int)guidTrigger [i] ["priority"].number;

				if (!IsClaim (guidId) && IsFinishWithPlayerData(guidId) && priority > tmpPri) {
					step = guidId;
					tmpPri = priority;
				}
			}
		}

		return step;
	}

	/// <summary>
	/// 根据当前玩家已经完成的引导步骤判断该新手引导是否完成
	/// </summary>
	public static bool IsClaim(int NoviceId)
	{
		// A linear search of the ids in UserData.GetGuidJson; an invalid list means no guide is
		// claimed.
		JSONObject svrIntData = UserData.GetGuidJson();
		if (JSONObject.IsValid(svrIntData)) {
			for (int i = 0, end = svrIntData.list.Count; i < end; i++) {
				if (NoviceId == (int)(svrIntData [i].number))
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 比对玩家实际数据，结合引导数据完成程度
	/// </summary>
	public static bool IsFinishWithPlayerData(int NoviceId)
	{
		// The trigger is taken at list position NoviceId rather than found by its id field, and
		// ids at or beyond the list length return false.
		bool ret = false;

		JSONObject guidTrigger = OpData.GetGuideTrigger();
		if (JSONObject.IsValid(guidTrigger) && guidTrigger.list.Count > NoviceId) {

			guidTrigger = guidTrigger [NoviceId];

			int type = (int)guidTrigger ["type"].number;
			int action = (int)guidTrigger ["o"] ["a0"].number;
			int num = (int)guidTrigger ["o"] ["a1"].number;
			int level = -1;

			// 类型为加速引导时，直接判断可以触发
			if (type == (int)GuidType.AddSpeedGuid) {
				return true;
			}

			// 查找判断条件对应的建筑物的最大等级
			switch(type){
			case (int)GuidType.BarrackGuid:
				level = BuildingModel.GetMaxLevel ((int)BUILDING_ID.FACTORY, Const.CURRENT_BASE);
				// 判断该建筑是否处于升级状态
				if (level == Const.IndexZero && BuildingModel.HasBuildingUpgrading ((int)BUILDING_ID.FACTORY)) {
					level = 1;
				}
				break;
			case (int)GuidType.WallGuid:
				level = BuildingModel.GetMaxLevel((int)BUILDING_ID.WALL, Const.CURRENT_BASE);
				// 判断该建筑是否处于升级状态
				if (level == Const.IndexZero && BuildingModel.HasBuildingUpgrading ((int)BUILDING_ID.WALL)) {
					level = 1;
				}
				break;
			}

			if (level >= num) {
				ret = true;
			}

		}

		return ret;
	}

}
