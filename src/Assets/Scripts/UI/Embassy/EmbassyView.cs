/*
 * Runs the embassy building panel, which has three states: the building detail tab, a tab listing
 * the reinforcements encamped at the building, and a detail page for one reinforcement showing its
 * troops. Each view_* handler takes a Hashtable payload and switches which UI roots are active.
 * The two scrolling lists are filled lazily: SetReinforceItemValue reads ReinforceList and
 * SetTroopItemValue reads TroopList, so each data list must be assigned before its list size is
 * set. The from/to buttons read a coordinate back out of label text, switch to the world map and
 * close the panel. They then poll until the scene has changed and open a map tip at that
 * coordinate.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class EmbassyView : BuildingDetailBaseView {
	/// <summary>
	/// Every node lookup in this class goes through this alias of the base class's uit container.
	/// </summary>
	TransContainer m_UIObjs { get { return uit; } }

    private UIPlayTween tween;

    /// <summary>
    /// Row height handed to m_ListReinforce.Init; TroopItemHeight plays the same role for the troop
    /// list.
    /// </summary>
    private int ReinforceItemHeight = 157;
    /// <summary>
    /// Assigned by view_encamped_button and indexed by SetReinforceItemValue once per row.
    /// </summary>
    private List<EnCampBrief> ReinforceList;

    private int TroopItemHeight = 140;
    private List<TroopSize> TroopList;

    /// <summary>
    /// Written by view_from_btn and view_to_btn and read later by DelayOpenMapTip, so a second
    /// press before the tip opens replaces the first coordinate.
    /// </summary>
    private Coord TargetPos = new Coord();

    /// <summary>
    /// Prefab names that view_init appends to the base class's prefabPath when loading row
    /// templates.
    /// </summary>
    private string ReinforceItemPath = "embassy_reinforce_item";
    private string TroopItemPath = "embassy_troop_item";

    private InstantianObjList m_ListReinforce = new InstantianObjList();
    private InstantianObjList m_ListTroop = new InstantianObjList();
    private EnCampDetail m_EnCampDetail = new EnCampDetail();

    /// <summary>
    /// Tab group for the detail and encamped buttons; ClickOnObject marks the tab that is currently
    /// shown.
    /// </summary>
    private ButtonGroup m_ViewDetailBtn = new ButtonGroup();

    /// <summary>
    /// Prepare must run before any of these keys are looked up below; each list is then bound to
    /// its scroll root, item container, row prefab and row height.
    /// </summary>
    public override void view_init(Hashtable data) {
        base.view_init(data);
        tween = m_trans.GetComponent<UIPlayTween>();
        m_UIObjs.Prepare(new string[]{
            "back_btn",
            "close_btn",
            "create_building_title", 
            "create_building_detail",
            "embassy_encamped_root",
            "embassy_encamped_list", 
            "embassy_encamped_item_list",
            "empty_encamped_list_desc",
            "items_detail",
            "detail_button",
            "encamped_button",
            "encamp_detail_root",
            "detail_img",
            "encamp_detail_troop_list",
            "encamp_detail_troop_item_list",
            "detail",
            "from_btn",
            "to_btn"
        }
            );
        GameObject reinforce = (GameObject)ResourceManager.Load(prefabPath + ReinforceItemPath);

        GameObject troop = (GameObject)ResourceManager.Load(prefabPath + TroopItemPath);

        m_ListReinforce.Init(m_UIObjs["embassy_encamped_list"].transform, m_UIObjs["embassy_encamped_item_list"].transform, reinforce, ReinforceItemHeight);
        m_ListTroop.Init(m_UIObjs["encamp_detail_troop_list"].transform, m_UIObjs["encamp_detail_troop_item_list"].transform, troop, TroopItemHeight);
        // The registered callbacks fill a row for a given index, which is why each data list must
        // be set before SetLayerMaxIdx is called.
        m_ListReinforce.SetDynamic(new InstantianObjList.OnInitializeItem(SetReinforceItemValue));
        m_ListTroop.SetDynamic(new InstantianObjList.OnInitializeItem(SetTroopItemValue));

        m_ViewDetailBtn.InitGroup();
        m_ViewDetailBtn.AddButtonInGroup(m_UIObjs["detail_button"].transform);
        m_ViewDetailBtn.AddButtonInGroup(m_UIObjs["encamped_button"].transform);
    }

    /// <summary>
    /// Shows the root, plays the tween forward and resets the tabs, then opens on the building
    /// detail tab, so the payload must carry "building_detail".
    /// </summary>
    public override IEnumerator view_open(Hashtable a) {
        m_UIObjs[m_trans].active = true;
        if (tween != null) {
            tween.Play(true);
        }
        m_ViewDetailBtn.ResetButton();

        view_detail_button(a);

        yield return false;
    }

    /// <summary>
    /// When a tween exists, it plays in reverse and the root's active flag is not changed here;
    /// without a tween the root is hidden at once.
    /// </summary>
    public override IEnumerator view_close(Hashtable data) {
        if (tween != null) {
            tween.Play(false);
        }
        else {
            m_UIObjs[m_trans].active = false;
        }
        return base.view_close(data);
    }

    //----Message--------------------
    private void view_detail_button(Hashtable data) {
        m_UIObjs["back_btn"].active = false;
        m_UIObjs["encamp_detail_root"].active = false;

        m_UIObjs["embassy_encamped_root"].active = false;
        m_UIObjs["create_building_detail"].active = true;
        m_UIObjs["building_detail_content"].active = true;

        m_ViewDetailBtn.ClickOnObject(m_UIObjs["detail_button"].transform, false);

        BuildingDetail detail = (BuildingDetail)data["building_detail"];
        SetBuildingDetail(detail, false);
        if (detail.currLevel > 0) {
            m_UIObjs["create_building_title"].text = DocmData.GetEscLabel(0, detail.name + "&" + detail.currLevel.ToString());
        }
        else {
            m_UIObjs["create_building_title"].text = detail.name;
        }
    }

    /// <summary>
    /// A null or empty "encamped_list" shows the empty description instead of the list; otherwise
    /// the list is sized to the entry count, and its rows are built through SetReinforceItemValue.
    /// </summary>
    private IEnumerator view_encamped_button(Hashtable data) {

        m_UIObjs["create_building_detail"].active = false;

        m_UIObjs["embassy_encamped_root"].active = true;
        m_UIObjs["building_detail_content"].active = false;

        m_ViewDetailBtn.ClickOnObject(m_UIObjs["encamped_button"].transform, false);
        ReinforceList = (List<EnCampBrief>)data["encamped_list"];
        if (ReinforceList == null || ReinforceList.Count == 0) {
            m_UIObjs["embassy_encamped_list"].active = false;
            m_UIObjs["empty_encamped_list_desc"].active = true;
        }
        else {
            m_UIObjs["embassy_encamped_list"].active = true;
            m_UIObjs["empty_encamped_list_desc"].active = false;

            m_ListReinforce.SetLayerMaxIdx(ReinforceList.Count);
        }
        yield return false;
    }

    /// <summary>
    /// Hides the building detail and the encamped list and shows the back button with the detail
    /// root, filled from the "reinforce_detail" payload.
    /// </summary>
    private IEnumerator view__d_reinforce_item(Hashtable data) {
        //detail
        m_UIObjs["create_building_detail"].active = false;
        m_UIObjs["items_detail"].active = false;
        //encamped list
        m_UIObjs["embassy_encamped_root"].active = false;
        //reinforce_detail
        m_UIObjs["back_btn"].active = true;
        m_UIObjs["encamp_detail_root"].active = true;

        m_EnCampDetail = (EnCampDetail)data["reinforce_detail"];
        // TroopList must be assigned before SetLayerMaxIdx below, because SetTroopItemValue
        // indexes it.
        TroopList = m_EnCampDetail.troopList;

        m_UIObjs["encamp_detail_root"]["detail_img"].icon = m_EnCampDetail.heroIconId.ToString();
        m_UIObjs["encamp_detail_root"]["corner_num"].active = false;
        m_UIObjs["encamp_detail_root"]["corner_img"].active = false;

        m_UIObjs["encamp_detail_root"]["detail_desc"]["From"].text = DocmData.GetLabel(40008);
        m_UIObjs["encamp_detail_root"]["detail_desc"]["To"].text = DocmData.GetLabel(40007);
        m_UIObjs["encamp_detail_root"]["detail_desc"]["Force"].text = DocmData.GetEscLabel(40009, m_EnCampDetail.score.ToString());

        m_UIObjs["encamp_detail_root"]["detail_desc"]["Status"].text = DocmData.GetEscLabel(40010, m_EnCampDetail.stateName);
        m_UIObjs["encamp_detail_root"]["detail_desc"]["Type"].text = DocmData.GetLabel(62) + " " + DocmData.GetEscLabel(1, m_EnCampDetail.heroLv.ToString());

        // Player names are limited to 10 characters through ConstrainStringSafe.
        m_UIObjs["encamp_detail_root"]["detail"]["from_name"].text = UiUtil.ConstrainStringSafe(m_EnCampDetail.player_name, 10);
        m_UIObjs["encamp_detail_root"]["detail"]["to_name"].text = UiUtil.ConstrainStringSafe(m_EnCampDetail.target_player_name, 10);

        // The coordinates are written as "x&y" through label 17; view_from_btn and view_to_btn
        // later parse this label text back into a coordinate.
        m_UIObjs["detail"]["from_desc"].text = DocmData.GetEscLabel(17, m_EnCampDetail.coord.x.ToString() + "&" + m_EnCampDetail.coord.y.ToString());
        m_UIObjs["detail"]["to_desc"].text = DocmData.GetEscLabel(17, m_EnCampDetail.to_coord.x.ToString() + "&" + m_EnCampDetail.to_coord.y.ToString());

        m_ListTroop.SetLayerMaxIdx(TroopList.Count, true);

        yield return false;
    }

    /// <summary>
    /// Restores items_detail and hides the detail page. The encamped tab comes back through an
    /// "action_encamped_button" broadcast to Embassy rather than by reusing ReinforceList.
    /// </summary>
    private IEnumerator view_back_btn(Hashtable data) {
        m_UIObjs["items_detail"].active = true;
        m_UIObjs["back_btn"].active = false;
        m_UIObjs["encamp_detail_root"].active = false;

        MsgManager.Broadcast(MsgHelper.Action("Embassy", "action_encamped_button"), new Hashtable());

        yield return false;
    }

    /// <summary>
    /// Uses the same hide logic as view_close but does not call base.view_close.
    /// </summary>
    private IEnumerator view_items_close_button(Hashtable data) {

        if (tween != null) {
            tween.Play(false);
        }
        else {
            m_UIObjs[m_trans].active = false;
        }

        yield return false;
    }

    /// <summary>
    /// Parses the coordinate out of the from_desc label and truncates it to int. After the close
    /// broadcast, DelayOpenMapTip first runs after 0.01 seconds and then every second until it
    /// cancels itself.
    /// </summary>
    private IEnumerator view_from_btn(Hashtable data) {

        Vector2 ret = new Vector2();
        Util.SkipAndGetCoord(m_UIObjs["from_btn"]["from_desc"].text, ref ret);

        TargetPos.x = (int)ret.x;
        TargetPos.y = (int)ret.y;

        MdUtil.SwitchToWorldMap(TargetPos.x, TargetPos.y, false);

        MsgManager.Broadcast(MsgHelper.Action("Embassy", "action_close"), new Hashtable());
        InvokeRepeating("DelayOpenMapTip", 0.01f, 1f);

        yield return false;
    }

    /// <summary>
    /// Mirrors view_from_btn but reads the to_desc label.
    /// </summary>
    private IEnumerator view_to_btn(Hashtable data) {
        Vector2 ret = new Vector2();
        Util.SkipAndGetCoord(m_UIObjs["to_btn"]["to_desc"].text, ref ret);

        TargetPos.x = (int)ret.x;
        TargetPos.y = (int)ret.y;

        MdUtil.SwitchToWorldMap(TargetPos.x, TargetPos.y, false);

        MsgManager.Broadcast(MsgHelper.Action("Embassy", "action_close"), new Hashtable());
        InvokeRepeating("DelayOpenMapTip", 0.01f, 1f);

        yield return false;
    }

    /// <summary>
    /// idx is bounded by the count given to m_ListTroop.SetLayerMaxIdx.
    /// </summary>
    private void SetTroopItemValue(Transform obj, int idx) {
        TroopSize size = TroopList[idx];

        m_UIObjs[obj]["troop_img"].icon = size.icon;
        m_UIObjs[obj]["troop_name"].text = size.name;
        m_UIObjs[obj]["troop_num"].text = size.num.ToString();
    }

    /// <summary>
    /// Hides both corner badges and renames the row object so its name begins with the entry key
    /// passed through Util.AddParam.
    /// </summary>
    private void SetReinforceItemValue(Transform obj, int idx) {
        EnCampBrief enCamp = ReinforceList[idx];

        m_UIObjs[obj]["corner_img"].selfActive = false;
        m_UIObjs[obj]["corner_num"].selfActive = false;

        m_UIObjs[obj]["reinforce_img"].icon = enCamp.heroIconId;
        obj.name = Util.AddParam(enCamp.key) + "reinforce_item";

        m_UIObjs[obj]["troop_num"].text = DocmData.GetEscLabel(40004, enCamp.troopSize.ToString());
        m_UIObjs[obj]["reinforce_name"].text = DocmData.GetEscLabel(40002, enCamp.player_name);

        m_UIObjs[obj]["sent_from"].text = DocmData.GetEscLabel(40003, enCamp.coord.x.ToString() + "&" + enCamp.coord.y.ToString());
    }

    /// <summary>
    /// Does nothing while the current scene is still "MainScene". On the first tick in another
    /// scene it stops repeating and broadcasts a MapTip open with TargetPos converted by
    /// CityModel.CoordToId.
    /// </summary>
    private void DelayOpenMapTip() {
        if (SceneManager.GetCurScene() != "MainScene") {
            CancelInvoke("DelayOpenMapTip");
            Hashtable table = new Hashtable();
            table.Add("position_id", CityModel.CoordToId(TargetPos));
            MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), table);
        }
    }
}
