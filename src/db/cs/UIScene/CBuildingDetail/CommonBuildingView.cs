/*
 * Drives the show-and-hide of a building detail panel that uses a UIPlayTween. view_init must run
 * first, since it prepares the named UI nodes and caches the tween that view_open and view_close
 * use. Opening activates the panel, plays the tween forward, sets the title and passes the detail
 * to SetBuildingDetail; closing plays the tween backward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonBuildingView : BuildingDetailBaseView
{
	TransContainer uiNodesDic { get { return uit; } }
	private UIPlayTween m_tween;

	public override void view_init(Hashtable param)
	{
		base.view_init (param);
		uiNodesDic.Prepare(new string[] { "items_gem_button", "create_building_title", "building_detail_content" });
		m_tween = m_trans.GetComponent<UIPlayTween>();
	}

    public override IEnumerator view_open(Hashtable param)
    {
		Util.SetActive(m_trans, true);
		m_tween.Play(true);
		BuildingDetail building_detail = (BuildingDetail)param["building_detail"];
		// Above level zero, the name and level are joined with '&' and passed to GetEscLabel; at
		// level 0 or below the bare name is shown.
		if (building_detail.level > 0)
		{
			uiNodesDic["create_building_title"].text = DocmData.GetEscLabel(0, building_detail.name + "&" + building_detail.level.ToString());
		}
		else
		{
			uiNodesDic["create_building_title"].text = building_detail.name;
		}
        SetBuildingDetail(building_detail);
        yield break;
    }

	public void view_create_building_close_button(Hashtable param)
	{
	}

    public override IEnumerator view_close(Hashtable param)
    {
        m_tween.Play(false);
        yield break;
    }
}
