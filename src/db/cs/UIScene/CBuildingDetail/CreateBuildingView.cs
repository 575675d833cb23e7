/*
 * Runs a building-creation panel with two modes: a scrolling list of buildable buildings, and a
 * detail page for one building. view_init caches the named UI nodes and sets up a vertical list
 * whose rows are filled on demand by SetCreateBuildingItemValue from m_show_buiding_list.
 * view_open and the back-button handler both reload that list from the "building_basic_list"
 * parameter and return to list mode. view__d_create_building_item switches to detail mode, and for
 * factory-type buildings also shows a built-and-queued count against a limit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CreateBuildingView : BuildingDetailBaseView
{
	TransContainer uiNodesDic { get { return uit; } }
	private UIPlayTween m_tween;

	public InstantianObjList m_building_list = new InstantianObjList();
	private string m_itemPrefabName = "create_building_item";

	/// <summary>
	/// Row data for the list; it must be assigned before InitCreateListDetail runs, since that
	/// method reads its Count.
	/// </summary>
	List<BuildingBrief> m_show_buiding_list;

	public override void view_init(Hashtable param)
	{
		base.view_init (param);
		uiNodesDic.Prepare(new string[] { "items_gem_button", "create_building_back_button", "create_building_title"
			, "create_building_item_list", "create_building_list", "building_detail_content" });

		float scrollViewHeight = 144;

		GameObject item = (GameObject)ResourceManager.Load(prefabPath + m_itemPrefabName);
		m_building_list.Init(uiNodesDic["create_building_list"].transform
			, uiNodesDic["create_building_item_list"].transform, item, scrollViewHeight, 0, 1
			, InstantianObjList.ScrollDirection.Vertical);
		m_building_list.SetDynamic(SetCreateBuildingItemValue);
		m_tween = m_trans.GetComponent<UIPlayTween>();
		// Uses the runtime type name with "View" removed, so CreateBuildingView gives
		// "CreateBuilding".
		m_cur_plugin = base.GetType().ToString().Replace("View", string.Empty);
	}

	private void SetCreateBuildingItemValue(Transform arg_go, int arg_layer_idx)
	{
		// The row index goes straight into the list, so it must stay below the Count given to
		// SetLayerMaxIdx.
		BuildingBrief brief = m_show_buiding_list[arg_layer_idx];
        // Prefixing the building id gives each row object a name that differs per building.
        arg_go.gameObject.name = Util.AddParam(brief.id) + m_itemPrefabName;
		uiNodesDic[arg_go]["item_img"].icon = brief.icon_id;
		uiNodesDic[arg_go]["item_name"].text = brief.name;
		uiNodesDic[arg_go]["item_desc"].text = brief.buildBrief;
		uiNodesDic[arg_go]["item_recommend"].active = brief.is_recommend;
		// The mask covers the row when the building's conditions are not met.
		uiNodesDic[arg_go]["item_mask"].active = !brief.enough_condi;
	}

    public override IEnumerator view_open(Hashtable param)
    {
		Util.SetActive(m_trans, true);
		m_tween.Play(true);
		// The caller must pass the building list under this key, because the cast and the later
		// Count read depend on it.
		m_show_buiding_list = (List<BuildingBrief>)param["building_basic_list"];
		InitCreateListDetail();
		yield break;
    }

	private void InitCreateListDetail()
	{
		uiNodesDic["bdc_army_root"].active = false;
		uiNodesDic["create_building_back_button"].active = false;
		uiNodesDic["building_detail_content"].active = false;
		uiNodesDic["create_building_list"].active = true;
		uiNodesDic["create_building_title"].text = DocmData.GetLabel(32000);
		// Setting the max index to the list size tells the list how many rows it may request.
		m_building_list.SetLayerMaxIdx(m_show_buiding_list.Count);
	}

	private void view_create_building_back_button(Hashtable param)
	{
		m_show_buiding_list = (List<BuildingBrief>)param["building_basic_list"];
		InitCreateListDetail();
	}

	public void view_create_building_close_button(Hashtable param)
	{
	}

	public void view__d_create_building_item(Hashtable param)
	{
		uiNodesDic["create_building_back_button"].active = true;
		uiNodesDic["create_building_list"].active = false;
		BuildingDetail building_detail = (BuildingDetail)param["building_detail"];
		uiNodesDic["create_building_title"].text = building_detail.name;
		building_detail.isUpgrade = false;
		SetBuildingDetail(building_detail, true);

		// FACTORY and type 117 share one count and one limit.
		if(building_detail.index == (int)BUILDING_ID.FACTORY
			|| building_detail.index == 117)
		{
			uiNodesDic["bdc_army_root"].active = true;
			int count = BuildingModel.GetTotalCount((int)BUILDING_ID.FACTORY);
			count +=  BuildingModel.GetTotalCountInAll(117);
			// Queued level-1 build actions for either type are added to the count. For example, 2
			// factories, one 117 and one queued build give 4.
			List<ActionDetail> action_detail_list = ActionModel.GetActionDetailList(0, 0, Const.ALL_BASE);
			foreach(ActionDetail actionDetail in action_detail_list)
			{
				if(actionDetail.category == (int)ACTION_MAIN.BUILD)
				{
					ActionParamBuild actionParam = (ActionParamBuild)actionDetail.actionParam;
					if(actionParam.level == 1 && (actionParam.buildingType == (int)BUILDING_ID.FACTORY || actionParam.buildingType == 117))
					{
						count ++;
					}
				}
			}
			int limit = BuildingModel.GetLimitFactoryCount();
			uiNodesDic["bdc_army_root"]["bdc_building_num"].text = count.ToString();
			uiNodesDic["bdc_army_root"]["bdc_building_limit"].text = limit.ToString();
			// Red is used only when count equals the limit exactly; any other value, including one
			// above the limit, stays white.
			if(count == limit)
			{
				uiNodesDic["bdc_army_root"]["bdc_building_num"].color = UiUtil.GetEnumColor((int)EnumColor.Red);
				uiNodesDic["bdc_army_root"]["bdc_building_limit"].color = UiUtil.GetEnumColor((int)EnumColor.Red);
			}else
			{
				uiNodesDic["bdc_army_root"]["bdc_building_num"].color = UiUtil.GetEnumColor((int)EnumColor.White);
				uiNodesDic["bdc_army_root"]["bdc_building_limit"].color = UiUtil.GetEnumColor((int)EnumColor.White);
			}
			// Puts each value 5 units beside its label, after the text has changed.
			UiUtil.SetWidgetLeftRight(uiNodesDic["bdc_army_root"]["bdc_building_num_desc"].transform
				, uiNodesDic["bdc_army_root"]["bdc_building_num"].transform, 5);
			UiUtil.SetWidgetLeftRight(uiNodesDic["bdc_army_root"]["bdc_building_limit_desc"].transform
				, uiNodesDic["bdc_army_root"]["bdc_building_limit"].transform, 5);
		}else
		{
			uiNodesDic["bdc_army_root"].active = false;
		}
	}

    public override IEnumerator view_close(Hashtable param)
    {
        // Plays the open tween in reverse to hide the panel.
        m_tween.Play(false);
        yield break;
    }
}
