/*
 * Drives the building detail panel shared by concrete detail windows. view_init must run first: it
 * builds a tab group over six state roots and a vertical requirement list from a prefab.
 * Subclasses then call SetBuildingDetail with a BuildingDetail. It picks one root from the
 * building's upgrade state, or from a factory-count limit when opened as a builder, fills its
 * labels and rebuilds the requirement rows. For timed states it starts a once-per-second countdown
 * that rewrites the time label and broadcasts a close action to this plugin when the end time
 * passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BuildingDetailBaseView : WindowBaseView {
    public string m_cur_plugin;       //主类名(去除Ctl或View后的名字)

    /// <summary>
    /// Holds the six state roots, registered in view_init; SetTab later shows the chosen root.
    /// </summary>
    private TabGroup building_detail_content_tabgroup;
    private Transform building_detail_content;
    private InstantianObjList requirement_list;
    /// <summary>
    /// spanTime, spanEndTime and descType are written by SetBuildingDetail and read every second by
    /// UpdateBuildingDetailTime, so the countdown always refers to the detail shown last.
    /// </summary>
    private UITransform spanTime;
    private long spanEndTime;
    private int descType;

    protected BuildingDetailBaseView() {
    }

    public override void view_init(Hashtable param) {
        // The runtime type name has every "View" removed, so a subclass named FooDetailView yields
        // "FooDetail". This string addresses the close broadcast in UpdateBuildingDetailTime.
        m_cur_plugin = this.GetType().ToString().Replace("View", string.Empty);
        building_detail_content = Util.GetTrans(m_trans, "building_detail_content");
        //bdc为building_detail_content的缩写
        uit.Prepare(new string[] {
            "bdc_can_upgrade_root" ,
             "bdc_upgrading_removeing_root",
             "bdc_lack_slot_root",
             "bdc_lack_resource_root",
             "bdc_lack_item_root",
             "bdc_lack_precondition_root" ,
             "bdc_destory_button",
             "bdc_require_list",
             "bdc_building_img" ,
             "bdc_building_desc" ,
            "bdc_next_level" ,
            "bdc_up_level" ,
            "bdc_require_title" ,
            "bdc_require_items",
        });
        //bd为building_detail的缩写
        building_detail_content_tabgroup = new TabGroup();
        // Six roots are added to the tab group; SetBuildingDetail selects one of them with SetTab.
        building_detail_content_tabgroup.AddTab(uit["bdc_can_upgrade_root"].transform);
        building_detail_content_tabgroup.AddTab(uit["bdc_upgrading_removeing_root"].transform);
        building_detail_content_tabgroup.AddTab(uit["bdc_lack_slot_root"].transform);
        building_detail_content_tabgroup.AddTab(uit["bdc_lack_resource_root"].transform);
        building_detail_content_tabgroup.AddTab(uit["bdc_lack_item_root"].transform);
        building_detail_content_tabgroup.AddTab(uit["bdc_lack_precondition_root"].transform);
        // The row container is passed as both of the first two Init arguments, and the row prefab
        // is loaded from prefabPath plus "requirement_list_item".
        Transform parent = uit["bdc_require_items"].transform;
        requirement_list = new InstantianObjList();
        requirement_list.Init(
            parent,
            parent,
            (GameObject)ResourceManager.Load(prefabPath + "requirement_list_item"),
            38.0f, 0.0f, 1, InstantianObjList.ScrollDirection.Vertical);
    }

    /// <summary>
    /// Uses the uit entries and requirement_list created in view_init, so that must have run first.
    /// isBuilder turns off the max-level early exit and turns on the factory limit check.
    /// </summary>
    protected void SetBuildingDetail(BuildingDetail bd, bool isBuilder = false) {
        Util.SetActive(building_detail_content, true);
        uit["bdc_building_img"].icon = bd.otherIconID;
        uit["bdc_building_desc"].text = bd.buildDes;
        uit["bdc_destory_button"].active = bd.canDestroy;
        // Stops any countdown started by an earlier call, so only the state set below can restart
        // it.
        CancelInvoke("UpdateBuildingDetailTime");

        if (!isBuilder) {
            if (bd.canDestroy) {
                uit["bdc_destory_button"].text = DocmData.GetLabel(33001);
            }
            // At max level the requirement list is hidden and the can-upgrade root is selected but
            // then deactivated. The method returns before the requirement rows are rebuilt and
            // before any countdown starts.
            if (bd.currLevel == bd.maxLevel) {
                // 已满级                
                uit["bdc_require_list"].active = false;
                building_detail_content_tabgroup.SetTab(uit["bdc_can_upgrade_root"].transform);
                uit["bdc_can_upgrade_root"].active = false;
                uit["bdc_next_level"].text = DocmData.GetLabel(33015);
                uit["bdc_up_level"].text = DocmData.GetLabel(33016);
                return;
            }
        }

        uit["bdc_require_list"].active = true;
        uit["bdc_next_level"].text = DocmData.GetEscLabel(33000, bd.nextLevel.ToString());
        uit["bdc_up_level"].text = bd.upLevel;
        uit["bdc_require_title"]["desc1"].text = DocmData.GetLabel(24);
        uit["bdc_require_title"]["desc2"].text = DocmData.GetLabel(25);
        uit["bdc_require_title"]["desc3"].text = DocmData.GetLabel(26);

        UITransform button_root = null;

        bool overLimit = false;

        // Builder check: factories already built plus queued level-1 build actions for type 2 or
        // 117 are compared against the limit. For example, with 3 of type 2, 1 of type 117, 1
        // queued build and a limit of 5, the count reaches 5 and the limit branch is taken.
        if (isBuilder) {
            //升级界面                
            if (bd.index == 2 || bd.index == 117) {
                //如果是工厂或海上工厂需要检查当前工厂数量是否达上限
                int factoryCount = BuildingModel.GetTotalCount(2, Const.ONLINE_BASE_INDEX);
                factoryCount += BuildingModel.GetTotalCountInAll(117);
                //在建数量
                List<ActionDetail> actionDetailList = ActionModel.GetActionDetailList(0, 0, -1);
                foreach (ActionDetail actionDetail in actionDetailList) {
                    if (actionDetail.category == (int)ActionType.BUILD) {
                        ActionParamBuild actionParamBuild = (ActionParamBuild)actionDetail.actionParam;
                        // Only level 1 build actions are counted, so upgrades of existing
                        // factories do not count as new ones.
                        if (actionParamBuild.level == 1 && (actionParamBuild.buildingType == 2 || actionParamBuild.buildingType == 117)) {
                            factoryCount += 1;
                        }
                    }
                }
                int limitFactoryCount = BuildingModel.GetLimitFactoryCount();
                // Reaching the limit (>=) shows the precondition root and sets overLimit, so the
                // upType switch below is skipped.
                if (factoryCount >= limitFactoryCount) {
                    button_root = uit["bdc_lack_precondition_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    button_root["bdc_lack_precondition"].text = DocmData.GetLabel(32011);
                    overLimit = true;
                }
            }
        }

        if (!overLimit) {
            switch (bd.upType) {
                // State 0 shows a fixed duration from upgradeTime with no countdown. The button
                // text depends only on whether nextLevel is 1.
                case 0:
                    button_root = uit["bdc_can_upgrade_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    //显示buttonLabel                    
                    UITransform bdc_upgrade_button = button_root["bdc_upgrade_button"];
                    //按钮文字（升级或制造）                
                    int btnLabelIndex;
                    if (bd.nextLevel == 1) {
                        //升级按钮                
                        btnLabelIndex = 32007;
                    } else {
                        //制造按钮
                        btnLabelIndex = 33002;
                    }
                    bdc_upgrade_button.text = DocmData.GetLabel(btnLabelIndex);

                    UITransform bdc_instant_button = button_root["bdc_instant_button"];
                    //按钮文字（升级或制造）                
                    int btnLabelIndex2;
                    if (bd.nextLevel == 1) {
                        //升级按钮                
                        btnLabelIndex2 = 32008;
                    } else {
                        //制造按钮
                        btnLabelIndex2 = 33004;
                    }
                    bdc_instant_button.text = DocmData.GetLabel(btnLabelIndex2);
                    button_root["bdc_span_gem"].text = bd.buildGems.ToString();
                    button_root["bdc_span_time"].text = DocmData.GetEscLabel(33013, Util.SecToString(bd.upgradeTime));
                    break;
                // States 3 and 4 share a root. upType then picks the instant-button label, and a
                // live countdown to bd.endTime starts.
                case 3:
                case 4:
                    button_root = uit["bdc_lack_slot_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    UITransform bdc_gray_upgrade_button = button_root["bdc_gray_upgrade_button"];
                    int btnLabelIndex3;
                    if (bd.nextLevel == 1) {
                        //升级按钮                
                        btnLabelIndex3 = 32007;
                    } else {
                        //制造按钮
                        btnLabelIndex3 = 33002;
                    }
                    bdc_gray_upgrade_button.text = DocmData.GetLabel(btnLabelIndex3);

                    if (bd.nextLevel == 1) {
                        if (bd.upType == 3) {
                            button_root["bdc_instant_button"].text = DocmData.GetLabel(32008);
                        } else {
                            button_root["bdc_instant_button"].text = DocmData.GetLabel(32009);
                        }
                    } else {
                        if (bd.upType == 3) {
                            button_root["bdc_instant_button"].text = DocmData.GetLabel(33004);
                        } else {
                            button_root["bdc_instant_button"].text = DocmData.GetLabel(33003);
                        }
                    }

                    button_root["bdc_span_gem"].text = bd.buildGems.ToString();
                    spanTime = button_root["bdc_span_time"];
                    spanEndTime = bd.endTime;
                    descType = 33012;
                    // The first value is shown at once. The repeating invoke then starts 0.01 s
                    // later and repeats every second.
                    spanTime.text = DocmData.GetEscLabel(descType, Util.SecToString(bd.endTime - TimerManager.GameTime()));
                    InvokeRepeating("UpdateBuildingDetailTime", 0.01f, 1.0f);
                    break;
                // States 1 and 2 share the in-progress root with cancel and speed-up buttons, and
                // start a countdown using descType 33014.
                case 1:
                case 2:
                    button_root = uit["bdc_upgrading_removeing_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    button_root["bdc_upgrade_cancel_button"].text = DocmData.GetLabel(33008);
                    button_root["bdc_speed_up_button"].text = DocmData.GetLabel(33007);
                    button_root["bdc_span_time"].text = DocmData.GetEscLabel(33013, Util.SecToString(bd.upgradeTime));
                    spanTime = button_root["bdc_span_time"];
                    spanEndTime = bd.endTime;
                    descType = 33014;
                    spanTime.text = DocmData.GetEscLabel(descType, Util.SecToString(bd.endTime - TimerManager.GameTime()));
                    InvokeRepeating("UpdateBuildingDetailTime", 0.01f, 1.0f);
                    break;
                case 6:
                    button_root = uit["bdc_lack_item_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    button_root["bdc_buy_item_button"].text = DocmData.GetLabel(33005);
                    button_root["bdc_lack_item"].text = DocmData.GetLabel(33009);
                    break;
                case 7:
                    button_root = uit["bdc_lack_precondition_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    button_root["bdc_lack_precondition"].text = DocmData.GetLabel(33009);
                    break;
                case 5:
                    button_root = uit["bdc_lack_resource_root"];
                    building_detail_content_tabgroup.SetTab(button_root.transform);
                    button_root["bdc_lack_resource"].text = DocmData.GetLabel(33010);
                    button_root["bdc_instant_button"].text = DocmData.GetLabel(33003);
                    button_root["bdc_span_gem"].text = bd.buildGems.ToString();
                    break;
                // An unknown upType makes no SetTab call and starts no countdown; the requirement
                // rows are still rebuilt below.
                default:
                    break;
            }
        }              

        // One row is instantiated per requirement entry. The last argument of SetRequireListValues
        // is true only when the current scene is "MainScene".
        List<Transform> list = new List<Transform>();
        requirement_list.GopInstantiate(bd.requireList.Count, ref list, true);
        if (SceneManager.GetCurScene() != "MainScene")
        {
            DataUtil.SetRequireListValues(list, bd.requireList,false);
        }
        else
        {
            DataUtil.SetRequireListValues(list, bd.requireList,true);
        }
        // The list layout update is deferred; see DelayFixListView.
        StartCoroutine(DelayFixListView());
    }

    /// <summary>
    /// Waits 0.02 s after the rows are instantiated and filled before calling UpdateList on the
    /// requirement list.
    /// </summary>
    IEnumerator DelayFixListView() {
        yield return new WaitForSeconds(0.02f);
        requirement_list.UpdateList();
    }

    /// <summary>
    /// Called once per second by InvokeRepeating. When the detail content is inactive, the repeat
    /// is cancelled, but this call still goes on through the rest of the body.
    /// </summary>
    private void UpdateBuildingDetailTime() {
        if (!Util.GetActive(building_detail_content.gameObject)) {
            CancelInvoke("UpdateBuildingDetailTime");
        }
        // Remaining seconds = end time minus game time. For example, an endTime of 1000 at game
        // time 940 leaves 60, which is passed to SecToString.
        long time = spanEndTime - TimerManager.GameTime();
        // At zero or below, the text is left unchanged. A close action is broadcast to
        // m_cur_plugin only while the window root is active.
        if (time <= 0) {
            if (Util.GetActive(m_trans.gameObject)) {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            }
            return;
        }
        spanTime.text = DocmData.GetEscLabel(descType, Util.SecToString(time));
    }

    /// <summary>
    /// Nothing is done on close; the enumerator ends on its first step.
    /// </summary>
    public override IEnumerator view_close(Hashtable param) {
        yield break;
    }

    protected BuildingDetail m_CurBuildingData;      //子类打开时收到的建筑详情
}
