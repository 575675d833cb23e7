/*
 * Records which city plot is being built on and publishes data with AddParam for the matching
 * view. Opening and the back button publish the building briefs allowed on the plot's area type,
 * and picking an item publishes that building's detail at level 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CreateBuildingCtl : BuildingDetailBaseCtl
{
	public override IEnumerator action_open(Hashtable param)
	{
		yield return StartCoroutine(base.action_open(param));

		// build_index stays on the controller and is reused by the item and back actions, so
		// action_open must run before them.
		build_index= (int)param["building_pos"];
		SpaceInfo space_info = CityModel.GetOneSpaceInfo(build_index);
		int build_type = space_info.position.AreaType;
		AddParam("building_basic_list", BuildingModel.GetBuildingBriefList(build_type));
	}

	public IEnumerator action_create_building_close_button(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action__d_create_building_item(Hashtable param)
	{
		Transform button = (Transform)param["button"];
		List<string> paramList = Util.GetParamList(button.name);
		int idx = 0;
		// On a failed parse only an error is logged; idx keeps 0 and the detail lookup still runs
		// with it.
		if (!int.TryParse(paramList[0], out idx))
		{
			Debug.LogError("Parse error");
		}
		building_detail = BuildingModel.GetBuildingDetail(idx, 0, build_index);
		AddParam("building_detail", building_detail);
		yield break;
	}

	/// <summary>
	/// Rebuilds the brief list from the stored plot instead of caching it, so the list reflects the
	/// model as it is when the user goes back.
	/// </summary>
	public IEnumerator action_create_building_back_button(Hashtable param)
	{
		SpaceInfo space_info = CityModel.GetOneSpaceInfo(build_index);
		int build_type = space_info.position.AreaType;
		AddParam("building_basic_list", BuildingModel.GetBuildingBriefList(build_type));
		yield break;
	}

	public override IEnumerator action_close(Hashtable param)
	{
		yield return StartCoroutine(base.action_close( param));
	}
}
