/*
 * Shows a window with one of three views: the player's marches grouped under title rows, the
 * detail of one march, or a message when there are no marches. view_init registers the named UI
 * parts and sets up two InstantianObjList instances. One mixes title and march row prefabs. The
 * other builds troop rows on demand through SetTroopsItemDetail. view_open picks the list or the
 * detail view from the "status" param, and each view starts its own one-second repeating invoke
 * that broadcasts "action_refresh" (or "action_close") when a march timer runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarchArmyView : WindowBaseView
{
    /// <summary>
    /// Every UI lookup in this class, by name or by transform, goes through this property, which
    /// returns uit.
    /// </summary>
    TransContainer uis_ { get { return uit; } }
    UIPlayTween tween;
    string march_army_title_item_path = "march_army_title_item";
    string march_army_item_path = "march_army_item";
    string troop_show_path = "troop_show_item";
    // 행군 규모, 위임 중인 규모/행군 목록을 출력
    // 혹은 비위임중일 경우 비위임 중인 규모/행군 목록을 출력
    InstantianObjList march_army_list = new InstantianObjList();
    // 행군 정보의 특정 타입 규모에 대한 설명창을 출력
    InstantianObjList army_detail_list = new InstantianObjList();
    /// <summary>
    /// progresses and actionDetails are parallel lists: index i of each refers to the same march
    /// row. AddParamsProgress adds to both together and ClearProgressParams clears both, which
    /// RefreshStatusProgressValue depends on when it indexes them side by side.
    /// </summary>
    List<UnityEngine.Transform> progresses = new List<UnityEngine.Transform>();
    List<ActionDetail> actionDetails = new List<ActionDetail>();
    /// <summary>
    /// SetTroopsItemDetail reads this list by row index, so it must hold the current march's troops
    /// before the detail list is told its row count.
    /// </summary>
    List<TroopSize> detailTroopSize = new List<TroopSize>();
    /// <summary>
    /// Starts as an empty ActionDetail and is replaced by SetMarchArmyDetail.
    /// CheckCurActionDetailTime then polls its StatusTime.
    /// </summary>
    ActionDetail cur_action_detail = new ActionDetail();

    public override void view_init(Hashtable param)
    {
        string[] uis = new string[]{
            // basic
            "march_army_title",
            "march_army_panel",
            "march_army_list",
            "march_army_detail_root",
            "march_detail_info",
            "march_icon",
            "march_type",
            "march_target_desc",
            "march_target",
            "hero_info",
            "hero_name",
            "hero_level",
            "march_status",
            "owner_name",
            "hero_name_desc",
            "hero_level_desc",
            "march_status_desc",
            "owner_name_desc",
            "march_location",
            "non_hero_info",
            "owner_name_desc_2",
            "owner_name_2",
            "march_status_desc_2",
            "march_status_2",
            "speed_up_btn",
            "speed_up_btn_desc",
            "recall_btn",
            "recall_btn_desc",
            "army_detail_info",
            "army_detail_panel",
            "army_detail_list",

            // 행군 출정이 없을 시 이용
            "non_march_army_root",
            "non_march_army_info",
        };
        uis_.Prepare(uis);

        // 창의 기본 애니메이션
        tween = m_trans.GetComponent<UIPlayTween>();
        // The tween targets the window's own object, so Play(true) in view_open and Play(false) in
        // view_close animate the whole window.
        tween.tweenTarget = m_trans.gameObject;

        // 아이템 로딩
        var march_army_title_item = (GameObject)ResourceManager.Load(prefabPath + march_army_title_item_path);
        var march_army_item = (GameObject)ResourceManager.Load(prefabPath + march_army_item_path);
        var troop_show_item = (GameObject)Resources.Load(prefabPath + troop_show_path);

        // 행군 규모 출력에 사용될 부품 설정
        // 부품1 = march_army_title_item
        // 부품2 = march_army_item
        var march_army_items = new List<GameObject>();
        march_army_items.Add(march_army_title_item);
        march_army_items.Add(march_army_item);
        // One margin per prefab, in the same order as march_army_items. Prefab index 0 is the
        // title row and 1 is the march row, matching the third argument SetMarchArmyList passes to
        // GopInstantiate.
        var march_army_margin = new List<Vector3>();
        march_army_margin.Add(new Vector3(40f,0f,1f));
        march_army_margin.Add(new Vector3(134f,0f,1f));

        // 행군규모 출력 부품1 + 행군 출정 1 + 부품2 + 행군 출정 2 + ..
        this.march_army_list.Init(uis_["march_army_panel"].transform, uis_["march_army_list"].transform, march_army_items, march_army_margin, InstantianObjList.ScrollDirection.Vertical);

        // 행군 규모별 세부정보 부품 설정
        // 부품1 = troop_show_item (troops)
        this.army_detail_list.Init(uis_["army_detail_panel"].transform, uis_["army_detail_list"].transform, troop_show_item, 130f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        // Troop rows are not filled when created. The list calls SetTroopsItemDetail with each
        // row's transform and index, and SetMarchArmyDetail sets the row count through
        // SetLayerMaxIdx.
        this.army_detail_list.SetDynamic(SetTroopsItemDetail);
    }

    public override IEnumerator view_open(Hashtable param)
    {
        uis_[m_trans].active = true;
        tween.Play(true);

        // "status" must be a boxed int. With a value other than 0 or 1, only the open tween plays
        // and no content is set.
        int type = (int)param["status"];
        // 행군 목록창 표시
        if( type == 0 )
        {
            SetMarchArmyList(param);
        }
        // 혹은 행굼 디테일을 표시
        // 이 경우 참조 행군 번호를 사용하여 해당 정보를 표시
        else if( type == 1 )
        {
            // The detail path expects an "action_detail" entry holding the ActionDetail to show.
            ActionDetail param2 = (ActionDetail)param["action_detail"];
            SetMarchArmyDetail(param2);
        }

        yield return null;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        tween.Play(false);
        yield return false;
    }

    void view_refresh(Hashtable param)
    {
        // Rebuilds the list from a Hashtable with the same keys the list path of view_open reads.
        SetMarchArmyList(param);
    }

    // 리스트에서 행군 아이템을 클릭했을 시
    void view__d_march_army_item(Hashtable param)
    {
        ActionDetail action_detail = (ActionDetail)param["action_detail"];
        bool is_valid = (bool)param["is_valid"];
        // When the clicked entry is marked invalid, the detail view is not opened and a refresh is
        // requested instead.
        if( is_valid )
            SetMarchArmyDetail(action_detail);
        else
            MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_refresh"), new Hashtable());
    }

    void view_back_btn(Hashtable param)
    {
        // Only the detail poll is cancelled here. The list refresh invoke stops on its own once
        // the list panel is hidden.
        CancelInvoke("CheckCurActionDetailTime");
    }

    // 전체 행군 규모/행군 리스트를 보여준다
    void SetMarchArmyList(Hashtable data)
    {
        // 출력할 가장 첫부분 타입의 총 합 -> 2
        int base_num = (int)data["base_num"];
        // 행군의 총수
        int action_count = (int)data["action_count"];

        // 행군 규모가 존재하지 않는 경우
        if( action_count <= 0 )
        {
            // Returns before the progress lists are cleared. A running RefreshStatusProgressValue
            // still stops on its next tick because the list panel is now hidden.
            SetNonMarchArmyList();
            return;
        }

        // Clears the rows from any earlier build so the repeating refresh never updates rows that
        // are being replaced.
        ClearProgressParams();

        uis_["march_army_detail_root"].active = false;
        uis_["march_army_panel"].active = true;
        uis_["non_march_army_root"].active = false;

        // 출력할 타이틀 제목
        uis_["march_army_title"].text = DocmData.GetLabel(23000);

        var panels = new List<Transform>();
        
        // Called once with a count of zero and true before the loop. The per-group calls below
        // pass false, so rows are added in order: a title, then that group's marches.
        march_army_list.GopInstantiate(0, ref panels, 0, true);

        // Each inner list is one group, and its first entry supplies the title's tile data. An
        // empty inner list would throw at child_lists[0].
        var base_lists = (List<List<ActionDetail>>)data["base_action_list"];
        for( int i = 0, max = base_lists.Count; i < max; i++ )
        {
            var child_lists = base_lists[i];
            var action = child_lists[0];

            // panels is cleared before each call so panels[0] and panels[j] index only the rows
            // that call just produced.
            panels.Clear();

            march_army_list.GopInstantiate(1, ref panels, 0, false);
            if( panels.Count > 0 )
                SetMarchArmyTitleItem(panels[0], action);

            panels.Clear();

            march_army_list.GopInstantiate(child_lists.Count, ref panels, 1, false);
            for( int j = 0,max2=child_lists.Count;j<max2;j++ )
            {
                SetMarchArmyItem(panels[j], child_lists[j]);
            }
        }
    }

    void SetMarchArmyTitleItem(Transform trans, ActionDetail action)
    {
        // The label gets its arguments joined by '&'. For example, tile "Fort" at 12,34 passes
        // "Fort&12&34".
        uis_[trans]["item_desc"].text = DocmData.GetEscLabel(23001, action.tileName+"&"+action.tilePoint.tileX+"&"+action.tilePoint.tileY);
        // tileCount is shown plus one, so a count of 2 displays as "3".
        uis_[trans]["corner_num"].text = (action.tileCount+1).ToString();
    }

    void SetMarchArmyItem(Transform trans, ActionDetail action)
    {
        trans.name = Util.AddParam(action.index) + "march_army_item";

        var param = (ActionParamMarch)action.param;

        // marchType 10 shows the hero's icon from its brief. Every other type uses the generic
        // march icon for that type.
        if( action.marchType == 10 )
        {
            var hero = HeroModel.GetHeroBrief(param.m_heroUuid, param.m_heroUniqueId);
            uis_[trans]["march_icon"].icon = hero.icon;
        }
        else
            uis_[trans]["march_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MARCH, action.marchType);

        uis_[trans]["item_type"].text = DocmData.GetEscLabel(23002, DocmData.GetMarchTypeLabel(action.marchType));

        string tileName = string.Empty;
        // Tile types 102 and 1500 show the action's own target name. Type 100 looks up the tile
        // type at the target coordinates. Any other type is named directly from m_toTileType.
        if( param.m_toTileType == 102 || param.m_toTileType == 1500 )
        {
            tileName = action.targetName;
        }
        else if( param.m_toTileType == 100 )
        {
            var tileType = MapModel.GetTileTypeByPos(action.targetPoint.tileX, action.targetPoint.tileY);
            tileName = DocmData.TileName(tileType);
        }
        else
            tileName = DocmData.TileName(param.m_toTileType);

        uis_[trans]["item_target"].text = DocmData.GetEscLabel(23003, tileName);
        uis_[trans]["item_location"].text = DocmData.GetEscLabel(17, action.targetPoint.tileX + "&" + action.targetPoint.tileY);
        uis_[trans]["item_troops"].text = DocmData.GetEscLabel(23004, param.m_troopsSize.ToString());

        uis_[trans]["item_status"].text = DocmData.GetMarchStatusLabel(action.ActionStatus);

        UiUtil.SetWidgetLeftRight(uis_[trans]["item_target"].transform, uis_[trans]["item_location"].transform, 2f, true);

        switch( action.ActionStatus )
        {
            // 출정, 귀환 -> 행굼 슬라이더와 남은 시간 표시
            case 0:
            case 1:
                // 행군 슬라이더 표시
                if( action.StatusTime - TimerManager.GameTime() >= 0L )
                {
                    uis_[trans]["march_army_progress"].active = true;
                    // Fraction of the leg completed. With TotalStatusTime 100 and 30 seconds left,
                    // this gives (100 - 30) / 100 = 0.7.
                    uis_[trans]["march_army_progress"].sliderValue = (float)(action.TotalStatusTime - (action.StatusTime - TimerManager.GameTime())) / (float)action.TotalStatusTime;
                    uis_[trans]["march_army_progress"].text = Util.SecToString(action.StatusTime - TimerManager.GameTime());
                }
                else
                    uis_[trans]["march_army_progress"].active = false;
                // A row is registered even when its time has already passed, so the first tick
                // sees the expiry and broadcasts a refresh.
                AddParamsProgress(trans, action);
                // Cancelling before restarting keeps a single repeating timer no matter how many
                // moving rows are built. Its first tick comes one second after the last row.
                CancelInvoke("RefreshStatusProgressValue");
                InvokeRepeating("RefreshStatusProgressValue", 1.0f, 1.0f);
                break;

            // 주둔 -> 남은 시간 없이 표시 (슬라이더도)
            case 2:
                // Stationed marches are not registered, so the repeating refresh never touches
                // this row. Statuses other than 0, 1 and 2 leave the progress widget as the prefab
                // has it.
                uis_[trans]["march_army_progress"].active = false;
                break;
        }
    }

    void ClearProgressParams()
    {
        this.actionDetails.Clear();
        this.progresses.Clear();
    }

    void AddParamsProgress(Transform trans, ActionDetail param)
    {
        if( progresses.Contains(trans) )
            return;
        progresses.Add(trans);
        actionDetails.Add(param);
    }

    void RefreshStatusProgressValue()
    {
        // Stops updating when nothing is registered or when the window or list panel is hidden,
        // for example after switching to the detail or empty view.
        if( progresses.Count <= 0 || actionDetails.Count <= 0 || !uis_[m_trans].active|| !uis_["march_army_panel"].active )
        {
            CancelInvoke("RefreshStatusProgressValue");
            return;
        }

        for( int i = 0, max = progresses.Count; i < max; i++ )
        {
            // One hidden row or one finished timer stops updates for every row. The loop returns
            // there, so rows after it are not updated on that tick.
            if( !uis_[progresses[i]].active || actionDetails[i].StatusTime - TimerManager.GameTime() <= 0L )
            {
                CancelInvoke("RefreshStatusProgressValue");
                // A refresh is broadcast only when the timer actually ended, not when the row was
                // merely hidden.
                if( actionDetails[i].StatusTime - TimerManager.GameTime() <= 0L )
                    MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_refresh"), new Hashtable());
                return;
            }

            uis_[progresses[i]]["march_army_progress"].active = true;
            uis_[progresses[i]]["march_army_progress"].sliderValue = (float)(actionDetails[i].TotalStatusTime - (actionDetails[i].StatusTime - TimerManager.GameTime())) / (float)actionDetails[i].TotalStatusTime;
            uis_[progresses[i]]["march_army_progress"].text = Util.SecToString(actionDetails[i].StatusTime - TimerManager.GameTime());
        }
    }

    void CheckCurActionDetailTime()
    {
        // Polling ends once the window or the detail view is hidden.
        if( !uis_[m_trans].active || !uis_["march_army_detail_root"].active)
        {
            CancelInvoke("CheckCurActionDetailTime");
            return;
        }
        if( cur_action_detail.StatusTime - TimerManager.GameTime() <= 0L )
        {
            CancelInvoke("CheckCurActionDetailTime");

            int userId = UserData.GetUserId();
            // When the player's own march ends, the window is refreshed. When another player's
            // march ends, the window is asked to close.
            if( userId == cur_action_detail.UserId )
                MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_refresh"), new Hashtable());
            else
                MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_close"), new Hashtable());
        }
    }

    // 행군 정보 디테일 표시
    void SetMarchArmyDetail(ActionDetail action)
    {
        cur_action_detail = action;

        Debuger.LogWarning("action_id = " + action.index);

        var param = (ActionParamMarch)action.param;

        uis_["march_army_detail_root"].active = true;
        uis_["march_army_panel"].active = false;
        uis_["non_march_army_root"].active = false;

        uis_["march_army_title"].text = DocmData.GetLabel(23005);
        
        // The hero icon needs both marchType 10 and is_hero. The list row checks only the march
        // type.
        if( action.marchType == 10 && param.is_hero )
        {
            var hero = HeroModel.GetHeroBrief(param.m_heroUuid, param.m_heroUniqueId);
            uis_["march_icon"].icon = hero.icon;
        }
        else
            uis_["march_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MARCH, action.marchType);
        
        uis_["march_type"].text = DocmData.GetEscLabel(18, DocmData.GetMarchTypeLabel(action.marchType));
        uis_["march_target_desc"].text = DocmData.GetLabel(23006);

        string tileName = string.Empty;
        if( param.m_toTileType == 102 || param.m_toTileType == 1500 )
        {
            tileName = action.targetName;
        }
        else if( param.m_toTileType == 100 )
        {
            var tileType = MapModel.GetTileTypeByPos(action.targetPoint.tileX, action.targetPoint.tileY);
            tileName = DocmData.TileName(tileType);
        }
        else
            tileName = DocmData.TileName(param.m_toTileType);

        // The target name is passed through ConstrainStringSafe with 10, as are the owner names
        // below.
        uis_["march_target"].text = UiUtil.ConstrainStringSafe(tileName,10);

        uis_["march_location"].text = DocmData.GetEscLabel(17, action.targetPoint.tileX + "&" + action.targetPoint.tileY);

        // 영웅이 없는 경우 : 소유주와 행군 상태만 출력
        if( !param.is_hero )
        {
            uis_["hero_info"].active = false;
            uis_["non_hero_info"].active = true;

            uis_["march_status_desc_2"].text = DocmData.GetLabel(23013);
            uis_["march_status_2"].text = DocmData.GetMarchStatusLabel(action.ActionStatus);

            uis_["owner_name_desc_2"].text = DocmData.GetLabel(23014);
            uis_["owner_name_2"].text = UiUtil.ConstrainStringSafe(action.userName, 10);
        }
        // 영웅이 있는 경우 : 영웅, 소유주에 대한 정보와 행군 상태를 출력
        else
        {
            var hero = HeroModel.GetHeroBrief(param.m_heroUuid, param.m_heroUniqueId);

            uis_["hero_info"].active = true;
            uis_["non_hero_info"].active = false;

            uis_["hero_name_desc"].text = DocmData.GetLabel(23011);
            uis_["hero_name"].text = hero.name;

            uis_["hero_level_desc"].text = DocmData.GetLabel(23012);
            uis_["hero_level"].text = hero.heroLevel.ToString();

            uis_["march_status_desc"].text = DocmData.GetLabel(23013);
            uis_["march_status"].text = DocmData.GetMarchStatusLabel(action.ActionStatus);

            uis_["owner_name_desc"].text = DocmData.GetLabel(23014);
            uis_["owner_name"].text = UiUtil.ConstrainStringSafe(action.userName, 10);
        }

        // desc
        uis_["speed_up_btn_desc"].text = DocmData.GetLabel(23009);
        uis_["recall_btn_desc"].text = DocmData.GetLabel(23008);

        // 세부 부대 규모 설정/표시
        detailTroopSize = param.TroopSize;
        // detailTroopSize must be set first because the row callback reads it. The row count
        // equals the number of troop entries.
        army_detail_list.SetLayerMaxIdx(detailTroopSize.Count, true, false);

        int userId = UserData.GetUserId();
        // Action buttons and the back button appear only for the player's own march. For a status
        // other than 0, 1 or 2, both buttons keep whatever state they had before.
        if( userId == action.UserId )
        {
            // 표시조정
            uis_["button_group"].active = true;
            uis_["back_btn"].active = true;

            // 진행, 출정 시 유일하게 launchback 가능
            if( action.ActionStatus == 0 || action.ActionStatus == 1 )
            {
                uis_["speed_up_btn"].active = true;
                uis_["recall_btn"].active = false;
            }

            // 주둔 : 즉시가기/회군
            else if( action.ActionStatus == 2 )
            {
                uis_["speed_up_btn"].active = false;
                uis_["recall_btn"].active = true;
            }
        }
        else
        {
            uis_["button_group"].active = false;
            uis_["back_btn"].active = false;
        }

        // Only marches that are moving have an end time worth polling, and polling runs whether or
        // not the player owns the march.
        if( action.ActionStatus == 0 || action.ActionStatus == 1 )
        {
            CancelInvoke("CheckCurActionDetailTime");
            InvokeRepeating("CheckCurActionDetailTime", 1.0f, 1.0f);
        }
    }
    // 세부 항목 표시
    void SetTroopsItemDetail(Transform trans,int idx)
    {
        // idx must be within detailTroopSize. The row count set by SetLayerMaxIdx is meant to keep
        // it there.
        uis_[trans]["name"].text = detailTroopSize[idx].name;
        uis_[trans]["icon"].icon = detailTroopSize[idx].icon;
        uis_[trans]["num"].text = detailTroopSize[idx].num.ToString();
    }

    // 출정하고 있는 행군이 하나도 없을 시
    void SetNonMarchArmyList()
    {
        // The progress lists are left as they are. The list refresh invoke stops on its next tick
        // because the list panel is hidden here.
        uis_["non_march_army_root"].active = true;
        uis_["march_army_detail_root"].active = false;
        uis_["march_army_panel"].active = false;

        uis_["march_army_title"].text = DocmData.GetLabel(23000);
        uis_["non_march_army_info"].text = DocmData.GetLabel(23010);
    }

}
