/*
 * Runs a training-building panel as a set of coroutine actions. Each action takes a Hashtable and
 * either passes results to the view through AddParam or broadcasts messages to other controllers
 * through MsgManager. action_open finds the building position and level, and later actions reuse
 * building_pos and curBuildingLevel. action_train_item_list_train stores the chosen troop in
 * trainItem, which the train and dismiss buttons then read, so a troop must be chosen before
 * either is used. Network actions wait on NetProtocol.SyncRequest and broadcast refreshes only
 * when the error code is SUCCESS.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TrainCtl : BuildingDetailBaseCtl
{
	/// <summary>
	/// Set by action_open and reused by action_training_list_button, so the list shows the level
	/// found at the last open.
	/// </summary>
	int curBuildingLevel;

	/// <summary>
	/// The last chosen troop. It stays null until a "troop" entry arrives, and the train and
	/// dismiss buttons read its troop_id.
	/// </summary>
	TroopBrief trainItem;

	public TrainCtl ()
	{
	}

	public override IEnumerator action_open(Hashtable table)
	{
		// The base open finishes before any parameters are rebuilt here.
		yield return StartCoroutine(base.action_open(table));

		if(!this.gameObject.activeSelf){
			this.gameObject.SetActive(true);
		}

		// Missing keys get defaults, status 0 and re_position true. Present values are unboxed
		// with casts, so a value of the wrong type throws.
		this.ClearParam();
		//status
		if(!table.ContainsKey("status")){
			this.AddParam("status",0);
		}else{
			this.AddParam("status",(int)table["status"]);
		}
		//re_position
		if(!table.ContainsKey("re_position")){
			this.AddParam("re_position",true);
		}else{
			this.AddParam("re_position",(bool)table["re_position"]);
		}

		//name
		string desc = DocmData.GetBuildingName(2);
		this.AddParam("building_name",desc);

		//building_pos
		if(!table.ContainsKey("building_pos")){
			// With no position given, the online base looks up building type 2 with -1 as the base
			// argument, while other bases look up type 117 in the current base. The same test then
			// picks where the level comes from.
			if(CityModel.CurrentBase() == Const.ONLINE_BASE_INDEX){
				this.building_pos = BuildingModel.GetMaxLevelLocation(2, -1);
			}else{
				this.building_pos = BuildingModel.GetMaxLevelLocation(117, CityModel.CurrentBase());
			}
			if(CityModel.CurrentBase() == Const.ONLINE_BASE_INDEX){
				this.curBuildingLevel = BuildingModel.GetMaxLevel(2, -1);
			}else{
				this.curBuildingLevel = BuildingModel.GetMaxLevel(117, CityModel.CurrentBase());
			}
			this.AddParam("building_level", this.curBuildingLevel);
		}else{
			// A given position takes its level from that space's info instead.
			this.building_pos = (int)table["building_pos"];

			SpaceInfo oneSpaceInfo = CityModel.GetOneSpaceInfo(this.building_pos);
			this.curBuildingLevel = oneSpaceInfo.level;
			this.AddParam("building_level",this.curBuildingLevel);
		}
	}

	public override IEnumerator action_close(Hashtable table)
	{
		yield break;
	}

	IEnumerator action_detail_button(Hashtable table)
	{
		// The detail is fetched again on each press rather than kept.
		this.building_detail = BuildingModel.GetBuildingDetailByPos(this.building_pos);
		this.AddParam("building_detail",this.building_detail);
		yield break;
	}

	IEnumerator action_train_item_button(Hashtable table)
	{
		// The empty list created here is replaced at once by the model's list.
		List<TroopBrief> troopBriefList  = new List<TroopBrief>();
		troopBriefList= TrainingModel.GetTroopBriefList();

		this.ClearParam();
		// re_position is passed on only when the caller set it.
		if(table.ContainsKey("re_position")){
			this.AddParam("re_position",(bool)table["re_position"]);
		}
		this.AddParam("troop_list",troopBriefList);
		yield break;
	}

	IEnumerator action_training_list_button(Hashtable table)
	{
		List<TroopTraining> curStateList = TrainingModel.GetTrainList();

		this.ClearParam();
		string building_name = DocmData.GetBuildingName(2);
		this.AddParam("building_name",building_name);
		this.AddParam("building_level", this.curBuildingLevel);
		this.AddParam("training_list",curStateList);
		yield break;
	}

	IEnumerator action_train_item_list_train(Hashtable table_)
	{
		Hashtable table = table_;
		// Without a "troop" entry, the earlier trainItem is reused. If none was ever chosen,
		// reading troop_id fails.
		if(table.ContainsKey("troop")){
			TroopBrief troop = (TroopBrief)table["troop"];
			this.trainItem = troop;
		}
		TroopDetail troopDetail = new TroopDetail();
		troopDetail = TrainingModel.GetTroopDetail(this.trainItem.troop_id);

		this.ClearParam();
		this.AddParam("troop_detail",troopDetail);
		yield break;
	}

	IEnumerator action_train_item_list_dismiss(Hashtable table)
	{
		this.building_detail = BuildingModel.GetBuildingDetailByPos(this.building_pos);
		// The level shown here comes from the fresh detail, not from curBuildingLevel.
		this.AddParam("building_level", this.building_detail.level);
		yield break;
	}

	IEnumerator action_items_close_buttonn(Hashtable table)
	{
		this.ClearParam();
		yield break;
	}

	IEnumerator action_items_back_button(Hashtable table)
	{

		// Back reopens this same panel through a broadcast, with status 1 and re_position false.
		Hashtable p = new Hashtable();
		p.Add("status",1);
		p.Add("re_position", false);
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), p);
		yield break;
	}

	IEnumerator action__d_train_troops_item(Hashtable table)
	{
		Transform btn = (Transform)table["button"];
		// The button name is split by Util.GetParamList, and its first element is passed on as a
		// string troop id.
		List<string> param = Util.GetParamList(btn.name);
		this.ClearParam();
		this.AddParam("troop_id", param[0]);
		yield break;
	}

	IEnumerator action_Instant_button(Hashtable ins)
	{
		Hashtable param = new Hashtable();
		Transform btn = (Transform)ins["button"];
		// The action id is the second element of the parent's name params. SpeedUp receives a
		// callback that reloads the training list.
		long actionId = long.Parse(Util.GetParamList(btn.parent.name)[1]);
		param.Add("action_id", actionId);
		param.Add("action_callback",MsgHelper.Action("Train","action_training_list_button"));
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param);
		yield break;
	}

	IEnumerator action_cancle_button(Hashtable table)
	{
		Transform btn = (Transform)table["button"];
		long action_id = long.Parse(Util.GetParamList(btn.parent.name)[1]);

		MdNetParam md = ActionModel.RequestCancel(action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(md));
        int error_code = NetProtocol.GetErrCode(md);
		// On failure nothing is refreshed.
		if (error_code != (int)ERR_CODE.SUCCESS)
			yield break;

		MsgManager.Broadcast(MsgHelper.Action("Train","action_training_list_button"), new Hashtable() );
		MsgManager.Broadcast(MsgHelper.Action("system","action_refresh_train_progress"), new Hashtable() );

	}

	IEnumerator action_train_detail_train_button(Hashtable table)
	{
		bool trainAvailable = TrainingModel.IsTrainAvailable ();
		if (!trainAvailable) {
			SetErrorWindow (DocmData.GetErrorDesc(10001));
			yield break;
		}
		// The count text goes through int.Parse, so empty or non-numeric text throws. A count of
		// zero or less returns without sending a request.
		int train_num = int.Parse((string)table["train_detail_cur_num_desc"]);
		if (train_num <= 0)
			yield break;
		
		MdNetParam md1 = TrainingModel.TrainTroop(this.trainItem.troop_id, train_num);
		yield return StartCoroutine(NetProtocol.SyncRequest(md1));
		int error_code = NetProtocol.GetErrCode(md1);
		if (error_code != (int)ERR_CODE.SUCCESS)
			yield break;

		// The sound plays only after the server accepts the request.
		MusicManager.Play (Enum_Music.h_train.ToString());

		MsgManager.Broadcast(MsgHelper.Action("Train","action_training_list_button"), new Hashtable() );
		MsgManager.Broadcast(MsgHelper.Action("system","action_refresh_train_progress"), new Hashtable() );
	}

	IEnumerator action_train_detail_dismiss_button(Hashtable table)
	{
		// This uses the same parse and the same zero check as training.
		int train_num = int.Parse((string)table["train_detail_dismiss_num_desc"]);
		if(train_num <= 0)
			yield break;
		MdNetParam md1 = TrainingModel.DismissTroop(this.trainItem.troop_id,train_num);
		yield return StartCoroutine(NetProtocol.SyncRequest(md1));
        int error_code = NetProtocol.GetErrCode(md1);
		if(error_code != (int)ERR_CODE.SUCCESS)
			yield break;

		// After a dismiss, the troop list is rebuilt instead of the training list.
		MsgManager.Broadcast(MsgHelper.Action("Train","action_train_item_button"), new Hashtable() );
	}

	IEnumerator action_items_close_button(Hashtable table)
	{
		// The close is sent with a null table.
		MsgManager.Broadcast(MsgHelper.Action("Train","action_close"), null );
        yield break;
	}

	/// <summary>
	/// status defaults to 0 when the caller leaves it out.
	/// </summary>
	void SetErrorWindow(String reason,int status = 0)
	{
		Hashtable table = new Hashtable();
		table.Add("status",status);
		table.Add("content",reason);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), table);
	}

}
