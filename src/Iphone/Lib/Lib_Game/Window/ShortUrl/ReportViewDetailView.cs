/*
 * Fills the report detail window from a ReportDetail. view_open picks the layout from the war
 * result type, then calls SetAttackInfo and SetDefenderInfo for the troop tables. For battles with
 * reinforcements it also calls SetAttackerDetailInfo and SetDefenderDetailInfo for the per-player
 * rows. Rows are child objects keyed by two-digit strings such as "00" and "07"; they are filled
 * in order and the rest are switched off. Defender troop lists are first spread into 14 slots by
 * troop index, so reinforcement lists can be summed slot by slot and empty slots removed together
 * across all four lists. view_init must run first, because it caches the tween and the camera
 * position that view_open and view_close use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReportViewDetailView : WindowBaseView
{
	TransContainer m_res { get { return uit; } }

    /// <summary>
    /// Cached in view_init; it is played forward on open and backward on close.
    /// </summary>
    private UIPlayTween up = null;
    /// <summary>
    /// Camera lent by UICameraManeger. view_open hands the previous one back before borrowing a new
    /// one, so each open returns the camera taken on the open before.
    /// </summary>
    private CameraQueueObj uiCamera = new CameraQueueObj();
    /// <summary>
    /// Starting local position of the troop list camera, saved in view_init and restored on each
    /// open so the list always starts from the same place.
    /// </summary>
    private Vector3 tempPos = new Vector3();

    public ReportViewDetailView()
    {
        
    }

    /// <summary>
    /// Hides both battle panels until view_open decides which ones to show.
    /// </summary>
    public override void view_init(Hashtable param)
    {
        up = m_trans.GetComponent<UIPlayTween>();
        m_res["the_battle"].active = false;
        m_res["the_battle_detail"].active = false;
        tempPos = m_res["attack_trooops_view_camera"].transform.localPosition;
    }

    public override IEnumerator view_open(Hashtable param)
    {
        ReportDetail tempReportDetail = (ReportDetail)param["report_detail"];
        // A report with uid -1 leaves the window untouched: it is not activated and no tween is
        // played.
        if (tempReportDetail.uid == -1)
        {
            yield break;
        }
        Util.SetActive(m_trans, true);
        up.Play(true);
        m_res["attacker_troop_root"].active = false;
        m_res["defender_troop_root"].active = false;
        m_res["the_battle_attack"].active = false;
        m_res["the_battle_defense"].active = false;
        UICameraManeger.GetInstance().ReturnCamera(uiCamera);
        uiCamera = UICameraManeger.GetInstance().GetCamera(m_trans, false, 0);
        UICameraManeger.SetUILayerDepth(m_res["troopsl_scroll_root"].transform, m_res["attack_trooops_view_camera"].transform.gameObject, uiCamera);
        m_res["attack_trooops_view_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_res["attack_trooops_view_camera"].transform.localPosition = tempPos;
        // Result type 0 uses the scout layout, and 1, 2, 3 and 7 use the battle layout. Any other
        // value fills no tables, so the troop roots stay hidden.
        switch (tempReportDetail.m_warResultType)
        {
            case 0:
                m_res["the_battle_detail"].active = false;
                ReportScoutParam tempRsp = (ReportScoutParam)tempReportDetail.m_reportParam;
                SetAttackInfo(tempRsp.attacker, tempReportDetail);
                SetDefenderInfo(tempRsp.defender, tempReportDetail);
                // Each SetWidgetUpDown call places the second widget relative to the first with a
                // gap of 10. A frame end passes before the next placement, so each lower block is
                // placed after the block above it.
                UiUtil.SetWidgetUpDown(m_res["the_battle_title"].transform, m_res["attacker_troop_root"].transform, 10.0f, true);
                yield return new WaitForEndOfFrame();
                UiUtil.SetWidgetUpDown(m_res["attacker_troop_root"].transform, m_res["defender_troop_root"].transform, 10.0f, true);
                yield return new WaitForEndOfFrame();
                break;
            case 1:
            case 2:
            case 3:
            case 7:
                ReportAggressionParam tempRap = (ReportAggressionParam)tempReportDetail.m_reportParam;
                SetAttackInfo(tempRap.attacker, tempReportDetail);
                SetDefenderInfo(tempRap.defender, tempReportDetail);
                UiUtil.SetWidgetUpDown(m_res["the_battle_title"].transform, m_res["attacker_troop_root"].transform, 10.0f, true);
                yield return new WaitForEndOfFrame();
                UiUtil.SetWidgetUpDown(m_res["attacker_troop_root"].transform, m_res["defender_troop_root"].transform, 10.0f, true);
                yield return new WaitForEndOfFrame();
                // Without reinforcements, the per-player detail panel stays hidden.
                if (tempRap.m_items.Count <= 0)
                {
                    m_res["the_battle_detail"].active = false;
                }
                else
                {
                    UiUtil.SetWidgetUpDown(m_res["the_battle"].transform, m_res["the_battle_detail"].transform, 10.0f, true);
                    yield return new WaitForEndOfFrame();
                    SetAttackerDetailInfo(tempReportDetail);
                    SetDefenderDetailInfo(tempReportDetail);
                    UiUtil.SetWidgetUpDown(m_res["up_down_split_bg"].transform, m_res["the_battle_attack"].transform, 10.0f, true);
                    yield return new WaitForEndOfFrame();
                    UiUtil.SetWidgetUpDown(m_res["the_battle_attack"].transform, m_res["the_battle_defense"].transform, 10.0f, true);
                    yield return new WaitForEndOfFrame();
                }
                break;
        }
        // Both panels are switched off and back on once the layout is done.
        Util.SetActive(m_res["the_battle"].transform, false);
        Util.SetActive(m_res["the_battle"].transform, true);
        Util.SetActive(m_res["the_battle_detail"].transform, false);
        Util.SetActive(m_res["the_battle_detail"].transform, true);
    }
    /// <summary>
    /// Row "00" is the defending player with the defender totals; rows "01" upward are the
    /// reinforcements in m_items order. This method casts m_reportParam, so it is only called for
    /// the battle layout.
    /// </summary>
    private void SetDefenderDetailInfo(ReportDetail tempDefReportDetail)
    {
        ReportAggressionParam tempRap = (ReportAggressionParam)tempDefReportDetail.m_reportParam;
        ReportWarTroopsResult tempWarTroopsRes = tempRap.defender;
        m_res["the_battle_defense"].active = true;
        UITransform temptransforms = m_res["defend_detail_troops_list"];

        int temptItemno = 0;
        // Names are cut to a length of 10 by ConstrainStringSafe, and coordinates go into label 17
        // as "x&y".
        temptransforms[temptItemno.ToString("D2")]["user_name"].text = UiUtil.ConstrainStringSafe(tempDefReportDetail.m_retTargetName, 10);
        temptransforms[temptItemno.ToString("D2")]["user_fought"].text = tempWarTroopsRes.initNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_survived"].text = tempWarTroopsRes.leftNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_killed"].text = tempWarTroopsRes.deadNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_crood"].text = DocmData.GetEscLabel(17, tempDefReportDetail.m_retTargetPoint.x + "&" + tempDefReportDetail.m_retTargetPoint.y);
        // The main defender row never shows hero info, so its troop info is set to the same fixed
        // position used for reinforcements without a hero.
        temptransforms[temptItemno.ToString("D2")]["user_troop_info"].transform.localPosition = new Vector3(-12, 28, 0);
        temptransforms[temptItemno.ToString("D2")]["user_hero_info"].active = false;
        for (temptItemno = 0; temptItemno < tempRap.m_items.Count; temptItemno++)
        {
            // Each used reinforcement row is switched on again, since an earlier open may have
            // hidden it.
            temptransforms[(temptItemno + 1).ToString("D2")].active = true;
            temptransforms[(temptItemno + 1).ToString("D2")]["user_name"].text = UiUtil.ConstrainStringSafe(tempRap.m_items[temptItemno].uName, 10);
            temptransforms[(temptItemno + 1).ToString("D2")]["user_fought"].text = tempRap.m_items[temptItemno].m_rwtr.initNum.ToString();
            temptransforms[(temptItemno + 1).ToString("D2")]["user_survived"].text = tempRap.m_items[temptItemno].m_rwtr.leftNum.ToString();
            temptransforms[(temptItemno + 1).ToString("D2")]["user_killed"].text = tempRap.m_items[temptItemno].m_rwtr.deadNum.ToString();
            temptransforms[(temptItemno + 1).ToString("D2")]["user_crood"].text = DocmData.GetEscLabel(17, tempRap.m_items[temptItemno].bornPoint.x + "&" + tempRap.m_items[temptItemno].bornPoint.y);
            // With valid hero data, hero info is shown and troop info is placed relative to it,
            // and the hero level is derived from the hero's exp.
            if (tempRap.m_items[temptItemno].m_rheroi.dataValid)
            {
                temptransforms[(temptItemno + 1).ToString("D2")]["user_hero_info"].active = true;
                UiUtil.SetWidgetUpDown(temptransforms[(temptItemno + 1).ToString("D2")]["user_hero_info"].transform, temptransforms[(temptItemno + 1).ToString("D2")]["user_troop_info"].transform, 10.0f, true);
                temptransforms[(temptItemno + 1).ToString("D2")]["user_hero_icon"].icon = DataUtil.GetIconName(32, tempRap.m_items[temptItemno].m_rheroi.heroId);
                temptransforms[(temptItemno + 1).ToString("D2")]["user_hero_level"].text = DocmData.GetEscLabel(1, HeroModel.HeroExpToLevel(tempRap.m_items[temptItemno].m_rheroi.exp).ToString());
            }
            else
            {
                temptransforms[(temptItemno + 1).ToString("D2")]["user_troop_info"].transform.localPosition = new Vector3(-12, 28, 0);
                temptransforms[(temptItemno + 1).ToString("D2")]["user_hero_info"].active = false;
            }
        }
        // After the loop, temptItemno equals the reinforcement count, which is the last filled
        // row, so it is stepped past that row. With 2 reinforcements, rows 01 and 02 are filled
        // and rows 03 to MAX_REINFORCE_NUM - 1 are hidden.
        temptItemno++;
        for (; temptItemno < Const.MAX_REINFORCE_NUM; temptItemno++)
        {
            temptransforms[temptItemno.ToString("D2")].active = false;
        }

        return;
    }

    /// <summary>
    /// Fills only row "00" of the attacker list with the reporting user, the attacker totals and
    /// the origin coordinate.
    /// </summary>
    private void SetAttackerDetailInfo(ReportDetail tempReportDetail)
    {
        ReportAggressionParam tempRap = (ReportAggressionParam)tempReportDetail.m_reportParam;
        ReportWarTroopsResult tempWarTroopsRes = tempRap.attacker;
        m_res["the_battle_attack"].active = true;
        UITransform temptransforms = m_res["attack_detail_troops_list"];


        int temptItemno = 0;
        temptransforms[temptItemno.ToString("D2")]["user_name"].text = UiUtil.ConstrainStringSafe(tempReportDetail.m_reportUser, 10);
        temptransforms[temptItemno.ToString("D2")]["user_fought"].text = tempWarTroopsRes.initNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_survived"].text = tempWarTroopsRes.leftNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_killed"].text = tempWarTroopsRes.deadNum.ToString();
        temptransforms[temptItemno.ToString("D2")]["user_crood"].text = DocmData.GetEscLabel(17, tempReportDetail.fromCoord.x + "&" + tempReportDetail.fromCoord.y);
    }

    /// <summary>
    /// Fills the defender title, the header of the killed column and the defender troop table. For
    /// result types 1, 2 and 7, the defender's own troops are merged with every reinforcement's
    /// troops, so the table covers the whole defending side.
    /// </summary>
    private void SetDefenderInfo(ReportWarTroopsResult tempWarTroopsRes, ReportDetail tempReportDetail)
	{
		m_res["defender_troop_root"].active = true;
		UITransform temptransforms = m_res["defender_troops_list"];
        // Types 102 and 1500 title the defender by the target's name; all other types use a tile
        // name.
        if (tempReportDetail.m_reportType == 102 ||
            tempReportDetail.m_reportType == 1500)
        {
            // Owner 1 with view 2, or owner 0 with view 1, shows the name plain. Owner 0 with view
            // 2, or owner 1 with view 1, wraps it in label 32067, and SetAttackInfo uses the same
            // pairs the other way round. Any other pair leaves the title as it was.
            if (tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 2 ||
                tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 1)
            {
                m_res["defender_title_user"].text = tempReportDetail.m_retTargetName;
            }
            else if (tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 2 ||
                tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 1)
            {
                m_res["defender_title_user"].text = DocmData.GetEscLabel(32067, tempReportDetail.m_retTargetName);
            }
        }
        else
        {
            string tempTileName=string.Empty;
            // Type 100 looks up the tile type on the map at the target point. Any other type is
            // passed to TileName as the tile type itself.
            if (tempReportDetail.m_reportType == 100)
            {
                int tempTileType = MapModel.GetTileTypeByPos(tempReportDetail.m_retTargetPoint.x, tempReportDetail.m_retTargetPoint.y);
                tempTileName = DocmData.TileName(tempTileType);
            }
            else
            {
                tempTileName = DocmData.TileName(tempReportDetail.m_reportType);
            }
            if (tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 2 ||
                tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 1)
            {
                m_res["defender_title_user"].text = tempTileName;
            }
            else if (tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 2 ||
                tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 1)
            {
                m_res["defender_title_user"].text = DocmData.GetEscLabel(32067, tempTileName);
            }
        }
		ReportAggressionParam tempRap = new ReportAggressionParam();
		string tempKilledAttackStr = string.Empty;
		string tempKilledDefendStr = string.Empty;
		// The header defaults to label 32035. For types 102 and 1500 it becomes 32066 when the
		// result is a scout (0), or a battle of type 1, 2 or 7 without reinforcements.
		m_res["defender_title_killed"].text = DocmData.GetLabel(32035);
		if (tempReportDetail.m_reportType == 102 ||
			tempReportDetail.m_reportType == 1500)
		{
			if (tempReportDetail.m_warResultType == 2 || tempReportDetail.m_warResultType == 7|| tempReportDetail.m_warResultType == 1)
			{
				tempRap = (ReportAggressionParam)tempReportDetail.m_reportParam;
				if (tempRap.m_items.Count == 0)
				{
					m_res["defender_title_killed"].text = DocmData.GetLabel(32066);
				}
			}
			else if (tempReportDetail.m_warResultType == 0)
			{
				m_res["defender_title_killed"].text = DocmData.GetLabel(32066);
			}
		}
		// Each list is spread into 14 slots by troop index, so all four lists share the same slot
		// order and length.
		ReportWarTroopsResult tempRetDefWarTroopsRes = new ReportWarTroopsResult();
		tempRetDefWarTroopsRes.m_fought_troops = new List<TroopSize>();
		tempRetDefWarTroopsRes.m_survived_troops = new List<TroopSize>();
		tempRetDefWarTroopsRes.m_attDie_troops = new List<TroopSize>();
		tempRetDefWarTroopsRes.m_defDie_troops = new List<TroopSize>();
		tempRetDefWarTroopsRes.m_fought_troops = SetTroopList(tempWarTroopsRes.m_fought_troops);
		tempRetDefWarTroopsRes.m_survived_troops = SetTroopList(tempWarTroopsRes.m_survived_troops);
		tempRetDefWarTroopsRes.m_attDie_troops = SetTroopList(tempWarTroopsRes.m_attDie_troops);
		tempRetDefWarTroopsRes.m_defDie_troops = SetTroopList(tempWarTroopsRes.m_defDie_troops);
		// Result type 3 is not in this set, so its reinforcements are never added.
		if (tempReportDetail.m_warResultType == 2 || tempReportDetail.m_warResultType == 1|| tempReportDetail.m_warResultType == 7)
		{
			tempRap = (ReportAggressionParam)tempReportDetail.m_reportParam;
			List<TroopSize> tempReinFought_troops = new List<TroopSize>();
			List<TroopSize> tempReinSurvived_troops = new List<TroopSize>();
			List<TroopSize> tempReinAttDie_troops = new List<TroopSize>();
			List<TroopSize> tempReinDefDie_troops = new List<TroopSize>();
			for (int temptItemno = 0; temptItemno < tempRap.m_items.Count; temptItemno++)
			{
				tempReinFought_troops = SetTroopList(tempRap.m_items[temptItemno].m_rwtr.m_fought_troops);
				tempReinSurvived_troops = SetTroopList(tempRap.m_items[temptItemno].m_rwtr.m_survived_troops);
				tempReinAttDie_troops = SetTroopList(tempRap.m_items[temptItemno].m_rwtr.m_attDie_troops);
				tempReinDefDie_troops = SetTroopList(tempRap.m_items[temptItemno].m_rwtr.m_defDie_troops);
				// Example: if the defender's slot 4 holds 120 fought and a reinforcement's slot 4
				// holds 30, the merged slot 4 holds 150.
				tempRetDefWarTroopsRes.m_fought_troops = MergeList(tempRetDefWarTroopsRes.m_fought_troops,tempReinFought_troops);
				tempRetDefWarTroopsRes.m_survived_troops = MergeList(tempRetDefWarTroopsRes.m_survived_troops, tempReinSurvived_troops);
				tempRetDefWarTroopsRes.m_attDie_troops = MergeList(tempRetDefWarTroopsRes.m_attDie_troops, tempReinAttDie_troops);
				tempRetDefWarTroopsRes.m_defDie_troops = MergeList(tempRetDefWarTroopsRes.m_defDie_troops, tempReinDefDie_troops);
			}
		}
		// Slots that no troop fought in are removed from all four lists at the same index, which
		// keeps the lists aligned. i only advances when nothing was removed, because RemoveAt
		// shifts the next slot into position i.
		for (int i = 0; i < tempRetDefWarTroopsRes.m_fought_troops.Count; )
		{
			if (tempRetDefWarTroopsRes.m_fought_troops[i].m_num == 0)
			{
				tempRetDefWarTroopsRes.m_fought_troops.RemoveAt(i);
				tempRetDefWarTroopsRes.m_survived_troops.RemoveAt(i);
				tempRetDefWarTroopsRes.m_attDie_troops.RemoveAt(i);
				tempRetDefWarTroopsRes.m_defDie_troops.RemoveAt(i);
			}
			else
			{ 
				i ++;
			}
		}

		// Rows past the number of remaining slots are hidden.
		for (int temptItemno = 0; temptItemno < Const.MAX_TROOPS_TYPE_NUM; temptItemno++)
        {
			if (temptItemno >= tempRetDefWarTroopsRes.m_fought_troops.Count)
			{
				temptransforms[temptItemno.ToString("D2")].active = false;
			}
            else
            {
				temptransforms[temptItemno.ToString("D2")].active = true;
				temptransforms[temptItemno.ToString("D2")]["troops_name"].text = tempRetDefWarTroopsRes.m_fought_troops[temptItemno].m_tr_name;
				temptransforms[temptItemno.ToString("D2")]["troops_fought"].text = tempRetDefWarTroopsRes.m_fought_troops[temptItemno].m_num.ToString();
				temptransforms[temptItemno.ToString("D2")]["troops_survived"].text = tempRetDefWarTroopsRes.m_survived_troops[temptItemno].m_num.ToString();
				if (tempReportDetail.m_reportType == 102 ||
					tempReportDetail.m_reportType == 1500)
				{
					// For types 102 and 1500, the killed column shows both counts through label
					// 11023 as "attacker&defender". Battles with reinforcements are the exception
					// and show only the m_attDie count. Other report types also show only
					// m_attDie.
					switch (tempReportDetail.m_warResultType)
					{
						case 1:
						case 2:
                        case 7:
							tempRap = (ReportAggressionParam)tempReportDetail.m_reportParam;
							if (tempRap.m_items.Count == 0)
							{
								tempKilledAttackStr = tempRetDefWarTroopsRes.m_attDie_troops[temptItemno].m_num.ToString();
								tempKilledDefendStr = tempRetDefWarTroopsRes.m_defDie_troops[temptItemno].m_num.ToString();
								temptransforms[temptItemno.ToString("D2")]["troops_killed"].text = DocmData.GetEscLabel(11023, tempKilledAttackStr + "&" + tempKilledDefendStr);
							}
							else
							{
								temptransforms[temptItemno.ToString("D2")]["troops_killed"].text = tempRetDefWarTroopsRes.m_attDie_troops[temptItemno].m_num.ToString();
							}
							break;
						default:
							tempKilledAttackStr = tempRetDefWarTroopsRes.m_attDie_troops[temptItemno].m_num.ToString();
							tempKilledDefendStr = tempRetDefWarTroopsRes.m_defDie_troops[temptItemno].m_num.ToString();
							temptransforms[temptItemno.ToString("D2")]["troops_killed"].text = DocmData.GetEscLabel(11023, tempKilledAttackStr + "&" + tempKilledDefendStr);
							break;
					}
				}
				else
				{
					temptransforms[temptItemno.ToString("D2")]["troops_killed"].text = tempRetDefWarTroopsRes.m_attDie_troops[temptItemno].m_num.ToString();
				}
            }
        }

        return;
    }

    /// <summary>
    /// Returns 14 entries, where entry i is the source entry whose m_tr_idx is i, or a new entry
    /// with index i and count 0 when none matches. If several entries match, the last one wins, and
    /// source entries with an index outside 0 to 13 are dropped.
    /// </summary>
    private List<TroopSize> SetTroopList(List<TroopSize> tempSourceList)
    {
        List<TroopSize> retlist = new List<TroopSize>();
        for (int i = 0; i < 14; i++)
        {
            TroopSize tempSize = new TroopSize();
            tempSize.m_tr_idx = i;
            tempSize.m_num = 0;
            for (int j = 0; j < tempSourceList.Count; j++)
            {
                if (tempSourceList[j].m_tr_idx == i)
                {
                    tempSize = tempSourceList[j];
                }
            }
            retlist.Add(tempSize);
        }
        return retlist;
    }
    /// <summary>
    /// Sums two slot lists slot by slot over 14 slots, so both need at least 14 entries, as
    /// SetTroopList provides. Index and name come from the target list; the source name is used
    /// only when the target's name is null or empty.
    /// </summary>
    private List<TroopSize> MergeList(List<TroopSize> targetlist, List<TroopSize> sourcelist)
    {
        List<TroopSize> retlist = new List<TroopSize>();
        for (int i = 0; i < 14; i++)
        {
            TroopSize tempSize = new TroopSize();
            tempSize.m_tr_idx = targetlist[i].m_tr_idx;
			tempSize.m_tr_name = targetlist[i].m_tr_name;
			if (string.IsNullOrEmpty(tempSize.m_tr_name))
			{
				tempSize.m_tr_name = sourcelist[i].m_tr_name;
			}
            tempSize.m_num = targetlist[i].m_num + sourcelist[i].m_num;
            retlist.Add(tempSize);
        }
        return retlist;
    }

    /// <summary>
    /// Fills the attacker title and one row per fought entry, in list order and without spreading
    /// into slots. Survived and killed counts are looked up by m_tr_idx with the first match
    /// winning, and show 0 when the troop has no entry. Rows from the fought count up to
    /// MAX_TROOPS_TYPE_NUM are hidden.
    /// </summary>
    private void SetAttackInfo(ReportWarTroopsResult tempWarTroopsRes, ReportDetail tempReportDetail)
	{
		m_res["attacker_troop_root"].active = true;
		UITransform temptransforms = m_res["attacker_troops_list"];
        if (tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 2 ||
            tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 1)
        {
            m_res["attkers_title_user"].text = DocmData.GetEscLabel(32067, tempReportDetail.m_reportUser);
        }
        else if (tempReportDetail.m_reportOwner == 0 && tempReportDetail.m_viewToward == 2 ||
            tempReportDetail.m_reportOwner == 1 && tempReportDetail.m_viewToward == 1)
        {
            m_res["attkers_title_user"].text = tempReportDetail.m_reportUser;
        }


        int temptItemno = 0;
        int temptDefIndex = 0;
        // Holds the survived count, then the killed count, for the current row.
        int temptWoundedNum = 0;
        for (temptItemno = 0; temptItemno < tempWarTroopsRes.m_fought_troops.Count; temptItemno++)
        {
            temptransforms[temptItemno.ToString("D2")].active = true;
            temptransforms[temptItemno.ToString("D2")]["troops_name"].text = tempWarTroopsRes.m_fought_troops[temptItemno].m_tr_name;
            temptransforms[temptItemno.ToString("D2")]["troops_fought"].text = tempWarTroopsRes.m_fought_troops[temptItemno].m_num.ToString();
            temptWoundedNum = 0;
            temptDefIndex = 0;
            for (temptDefIndex = 0; temptDefIndex < tempWarTroopsRes.m_survived_troops.Count; temptDefIndex++)
            {
                if (tempWarTroopsRes.m_fought_troops[temptItemno].m_tr_idx == tempWarTroopsRes.m_survived_troops[temptDefIndex].m_tr_idx)
                {
                    temptWoundedNum = tempWarTroopsRes.m_survived_troops[temptDefIndex].m_num;
                    break;
                }
            }
            temptransforms[temptItemno.ToString("D2")]["troops_survived"].text = temptWoundedNum.ToString();
            temptWoundedNum = 0;
            temptDefIndex = 0;
            for (temptDefIndex = 0; temptDefIndex < tempWarTroopsRes.m_attDie_troops.Count; temptDefIndex++)
            {
                if (tempWarTroopsRes.m_fought_troops[temptItemno].m_tr_idx == tempWarTroopsRes.m_attDie_troops[temptDefIndex].m_tr_idx)
                {
                    temptWoundedNum = tempWarTroopsRes.m_attDie_troops[temptDefIndex].m_num;
                    break;
                }
            }
            temptransforms[temptItemno.ToString("D2")]["troops_killed"].text = temptWoundedNum.ToString();
        }
        for (; temptItemno < Const.MAX_TROOPS_TYPE_NUM; temptItemno++)
        {
            temptransforms[temptItemno.ToString("D2")].active = false;
        }
        return;
    }


    /// <summary>
    /// Plays the open tween backward; nothing else is reset here.
    /// </summary>
    public override IEnumerator view_close(Hashtable param)
    {
        up.Play(false);    
        yield break;
    }
}
