/*
 * Shows a resource building's details in a window with two tabs, building detail and production,
 * each selected by its own button in a ButtonGroup. view_init must run first, since it prepares
 * the UI table and registers the tabs and buttons that every other method uses. view_open plays
 * the open tween, sets the title and broadcasts one of two button actions to the current plugin
 * based on "status". The production handler fills the exp progress, capacity, labour and a
 * status-specific message, and view_close plays the tween in reverse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceBuildingView : BuildingDetailBaseView
{
	/// <summary>
	/// Read-only alias for the base class's uit table, used for every widget lookup here.
	/// </summary>
	TransContainer m_UiTable { get { return uit; } }
	private UIPlayTween m_PlayTween;
	private TabGroup m_TabGroup = new TabGroup();
	private ButtonGroup m_detailButtonGroup = new ButtonGroup();
	private BuildingDetail m_CurBuildingData;

    public ResourceBuildingView()
    {
    }

    public override void view_init(Hashtable param)
    {
        base.view_init(param);

        m_UiTable.Prepare(new string[] { "items_gem_button", "create_building_title", "building_detail_content", });
		m_PlayTween = m_trans.GetComponent<UIPlayTween>();

		m_TabGroup.AddTab(m_UiTable["building_detail_content"].transform);
		m_TabGroup.AddTab(m_UiTable["production_detail"].transform);

		m_detailButtonGroup.InitGroup();
		m_detailButtonGroup.AddButtonInGroup(m_UiTable["detail_button"].transform);
		m_detailButtonGroup.AddButtonInGroup(m_UiTable["production_button"].transform);
    }

	public override IEnumerator view_open(Hashtable ht)
	{
        Util.SetActive(m_trans, true);
        m_PlayTween.Play(true);

        m_CurBuildingData = (BuildingDetail)ht["building_detail"];
        // Above level 0, the title comes from label 0 with the argument "name&level", for example
        // "Farm&3". At level 0 or below, only the plain name is shown.
        if (m_CurBuildingData.currLevel > 0)
        {
            m_UiTable["create_building_title"].text = DocmData.GetEscLabel(0, m_CurBuildingData.name + "&" + m_CurBuildingData.currLevel);
        }
        else
        {
            m_UiTable["create_building_title"].text = m_CurBuildingData.name;
        }

		// "status" must be present as an int. 0 triggers action_detail_button, and any other value
		// triggers action_hero_list_button, each with a null param table.
		int resourceHouseStatus = (int)ht["status"];
		if (resourceHouseStatus == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_detail_button"), null);
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_list_button"), null);
		}
		// The building detail is filled after the broadcast, using the building_detail entry from
		// the open params.
		SetBuildingDetail(m_CurBuildingData);
		yield break;
	}

	public void view_create_building_close_button(Hashtable param)
	{
	}

	private void view_detail_button(Hashtable param)
    {
        Transform trans = m_UiTable["detail_button"].transform;
		// The button highlight and the visible tab are switched together, so they stay in step.
		m_detailButtonGroup.ClickOnObject(trans);
		m_TabGroup.SetTab(m_UiTable["building_detail_content"].transform);
		SetBuildingDetail((BuildingDetail)param["building_detail"]);
	}

	private void view_production_button(Hashtable param)
    {
        Transform trans = m_UiTable["production_button"].transform;
		m_detailButtonGroup.ClickOnObject(trans);
		m_TabGroup.SetTab(m_UiTable["production_detail"].transform);

        UiUtil.SetWidgetLeftRight(m_UiTable["production_detail"]["item_bar_desc"].transform, m_UiTable["production_detail"]["exp_progress_bar"].transform, 10, true);

        ResourceHouseBrief resourceBuidlingBrief = (ResourceHouseBrief)param["resourcehouse"];
        m_UiTable["production_detail"]["item_info_desc1"].text = DocmData.GetEscLabel(45001, resourceBuidlingBrief.name);
        m_UiTable["production_detail"]["item_info_desc2"].text = DocmData.GetEscLabel(45003, resourceBuidlingBrief.name);
		m_UiTable["production_detail"]["item_exp"].text = resourceBuidlingBrief.count + "/" + resourceBuidlingBrief.need_exp;
		
		// The initial 1f is always replaced: for example, count 30 with need_exp 120 gives 0.25,
		// while need_exp 0 gives 0 instead of dividing by zero.
		float percent = 1f;
		if (resourceBuidlingBrief.need_exp != 0)
		{
			percent = (float)resourceBuidlingBrief.count / resourceBuidlingBrief.need_exp;
		}
		else
		{
			percent = 0f;
		}

		// A ratio below 1 shows the exp text in TurkeyGreen, and 1 or more shows it in White, so
		// 120/120 turns white.
		m_UiTable["production_detail"]["item_exp"].color = percent < 1 ? UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen) : UiUtil.GetEnumColor((int)EnumColor.White);
		m_UiTable["production_detail"]["exp_progress_bar"].sliderValue = percent;

		m_UiTable["production_detail"]["resource_img"].icon = resourceBuidlingBrief.iconUrl;
		m_UiTable["production_detail"]["puoduction"].text = DocmData.GetEscLabel(20, resourceBuidlingBrief.totalCapacity.ToString());
		m_UiTable["production_detail"]["labour"].text = DocmData.GetEscLabel(21, resourceBuidlingBrief.capacityPercent.ToString());
		// The lack panel is shown by default, and only case 0 hides it. An activeStatus outside
		// 0–5 leaves the panel visible with its previous text, and the production colour
		// unchanged.
		m_UiTable["production_detail"]["lack"].active = true;
		// Labour under 100 is White, and 100 or more is TurkeyGreen, the opposite colour order
		// from the exp text.
		m_UiTable["production_detail"]["labour"].color = resourceBuidlingBrief.capacityPercent < 100 ? UiUtil.GetEnumColor((int)EnumColor.White) : UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
		// Statuses 0 and 2 colour production TurkeyGreen, and the others use White. Statuses 1, 2
		// and 4 insert the building name into their message, while 3 and 5 use a fixed label.
		switch (resourceBuidlingBrief.activeStatus)
		{
			case 5:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.White);
				m_UiTable["production_detail"]["lack"]["desc"].text = DocmData.GetLabel(45006);
				break;
			case 1:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.White);
				m_UiTable["production_detail"]["lack"]["desc"].text = DocmData.GetEscLabel(45008, resourceBuidlingBrief.name);
				break;
			case 2:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
				m_UiTable["production_detail"]["lack"]["desc"].text = DocmData.GetEscLabel(45007, resourceBuidlingBrief.name);
				break;
			case 3:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.White);
				m_UiTable["production_detail"]["lack"]["desc"].text = DocmData.GetLabel(45009);
				break;
			case 4:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.White);
                m_UiTable["production_detail"]["lack"]["desc"].text = DocmData.GetEscLabel(45010, resourceBuidlingBrief.name);
				break;
			case 0:
				m_UiTable["production_detail"]["puoduction"].color = UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
				m_UiTable["production_detail"]["lack"].active = false;
				break;
		}
	}

	public override IEnumerator view_close(Hashtable param)
	{
		// Only the tween is reversed, and m_trans is not deactivated here.
		m_PlayTween.Play(false);
		yield break;
	}
}
