/*
 * Drives the resource window, which switches between a detail list of every resource and a boost
 * panel for one resource. view_open fills the detail list eagerly through GopInstantiate and
 * SetResourceItemValue, keeps the created transforms in list_realization, and starts a one-second
 * RefreshListBuffTime timer. view_resource_boost_button hides the detail panel, fills the boost
 * panel and sizes a dynamic item list whose rows SetItemValue fills, while RefreshBuffTime ticks
 * that panel's timer. When a buff's remaining time reaches zero, the matching timer cancels itself
 * and broadcasts a Resource action with re_pos false to rebuild the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceView : WindowBaseView {
    TransContainer m_ui { get { return uit; } }
    /// Plugins 成員宣告 ///
    private UIPlayTween m_Tween;
    private InstantianObjList list_rbi2 = new InstantianObjList();
    /// <summary>
    /// Dynamic list of boost items; SetItemValue fills its rows from m_boost_item_list.
    /// </summary>
    private InstantianObjList boost_net_list = new InstantianObjList();

    private List <ResourceItemBrief> m_rdi_list = new List <ResourceItemBrief>();
    private List<Item> m_boost_item_list = new List <Item>();
    /// <summary>
    /// Resource shown in the boost panel; RefreshBuffTime reads its buff start and end times on
    /// every tick.
    /// </summary>
    private ResourceItemBrief m_resource_type_detail = new ResourceItemBrief();

    // 已實例化之物件
    private List <Transform> list_realization = new List<Transform>();

    /// 方法 ///
    public ResourceView() {
    }

    // 界面初始化
    public override void view_init(Hashtable param) {
        m_Tween = m_trans.GetComponent<UIPlayTween>();

        m_ui.Prepare(new string[] {
                "resource_boost",
                "window_back_button",
                "resource_detail",
                "resource_detail_population_limit",
                "resource_detail_idle_population",
                "resource_detail_protection_limit",
                "create_building_title",
                "item_boost_mask_group",
                "item_boost_name",
                "item_boost_img",
                "item_boost_production",
                "item_boost_own",
                "item_boost_capacity",
                "item_boost_buff_time",
                "item_boost_upkeep"});

        GameObject resource_detail_item = (GameObject)ResourceManager.Load(prefabPath + "resource_detail_list_item");
        // The detail rows are not given a fill callback; view_open creates them through
        // GopInstantiate and fills each one itself, indexing list_realization.
        list_rbi2.Init(m_ui["resource_list"].transform, m_ui["resource_item_list"].transform, resource_detail_item, 
                      130, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        GameObject march_speed_up_item = (GameObject)ResourceManager.Load(prefabPath + "march_speed_up_item");
        boost_net_list.Init(m_ui["resource_boost_list"].transform, m_ui["boost_item_list"].transform, march_speed_up_item, 
                      130, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        boost_net_list.SetDynamic(SetItemValue);
    }

    // 開啟介面
    public override IEnumerator view_open(Hashtable param) {
        Util.SetActive(m_trans, true);
        // Every open starts on the detail panel, with the boost panel and back button hidden.
        m_ui["resource_boost"].active = false;
        m_ui["window_back_button"].active = false;
        m_ui["resource_detail"].active = true;
        m_Tween.Play(true);

        // 接收參數
        ResourceListBrief rlb = (ResourceListBrief) param["recource_list_brief"];
        // re_pos is required, and the cast throws if it is missing; it is forwarded to
        // GopInstantiate.
        bool re_pos = (bool) param["re_pos"];
        m_rdi_list = rlb.resourceInfos;

        // 界面初始化
        m_ui["resource_detail_population_limit"].text = DocmData.GetEscLabel(21001, rlb.totalPopLimit.ToString());
        m_ui["resource_detail_idle_population"].text = DocmData.GetEscLabel(21002, rlb.currentCitizens.ToString());
        m_ui["resource_detail_protection_limit"].text = DocmData.GetEscLabel(21003, Util.LongValueToString(rlb.Protectable, 1));
        m_ui["create_building_title"].text = DocmData.GetLabel(21000);

        // Cleared before GopInstantiate refills it by ref, so that index i in list_realization
        // lines up with m_rdi_list[i] in the loop below.
        list_realization.Clear();
        list_rbi2.GopInstantiate(m_rdi_list.Count, ref list_realization, re_pos);
        for (int i = 0; i < m_rdi_list.Count; i++) {
            SetResourceItemValue(list_realization[i], i);
        }

        // Cancelling first stops repeated opens from stacking timers; the first tick comes one
        // second after opening.
        CancelInvoke("RefreshListBuffTime");
        InvokeRepeating("RefreshListBuffTime", 1, 1f);
        yield break;
    }

    // 關閉介面
    public override IEnumerator view_close(Hashtable param) {
        if (null != m_Tween) {
            m_Tween.Play(false);
        }
        else {
            Util.SetActive(m_trans, false);
        }
        yield break;
    }

    // 開啟資源啟動壇介面
    private void view_resource_boost_button(Hashtable param) {
        // Both keys are required here, and either cast throws if its key is missing.
        bool re_pos = (bool) param["re_pos"];
        ResourceTypeDetail rtd = (ResourceTypeDetail) param["resource_type_detail"];
        m_resource_type_detail = rtd.ResItemBrief;
        m_boost_item_list = rtd.items;

        Debug.Log("[resource_type_detail id] : " + rtd.ResItemBrief.TableId);

        m_ui["window_back_button"].active = true;
        m_ui["resource_boost"].active = true;
        m_ui["resource_detail"].active = false;
        m_ui["item_boost_mask_group"].active = false;

        m_ui["item_boost_name"].text       = m_resource_type_detail.TableName;
        m_ui["item_boost_img"].icon        = m_resource_type_detail.ResIcon;
        m_ui["item_boost_production"].text = DocmData.GetEscLabel(21013, m_resource_type_detail.Production.ToString());
        m_ui["item_boost_own"].text        = DocmData.GetEscLabel(21014, m_resource_type_detail.resourceTotalAmount.ToString());
        m_ui["item_boost_capacity"].text   = DocmData.GetEscLabel(21016, m_resource_type_detail.resourceCapacity.ToString());

        // Goes negative once the buff has ended; for example, an end time of 1000 at game time
        // 1200 gives -200.
        long remain_time = m_resource_type_detail.BuffEndTime - (long) TimerManager.GameTime();
        m_ui["item_boost_buff_time"]["label"].text = Util.SecToString(remain_time);
        m_ui["item_boost_buff_time"].sliderValue = GetSliderValue(remain_time, 
                                                                    m_resource_type_detail.BuffEndTime - m_resource_type_detail.BuffStartTime);

        // Re-enabled on every call because a previously shown resource may have hidden this line.
        m_ui["item_boost_upkeep"].active = true;
        // Main resources show their own upkeep, table id 3 shows the assigned heroes' total cost,
        // and any other resource hides the line.
        if (m_resource_type_detail.isMain)
            m_ui["item_boost_upkeep"].text = DocmData.GetEscLabel(21015, m_resource_type_detail.resourceUpkeep.ToString());
        else if (m_resource_type_detail.TableId == 3)
            m_ui["item_boost_upkeep"].text = DocmData.GetEscLabel(21019, HeroModel.GetAssignHeroTotalCost().ToString());
        else
            m_ui["item_boost_upkeep"].active = false;

        // Only a buffed resource shows the timer and starts RefreshBuffTime, cancelling any
        // running one first so that ticks do not double.
        if (m_resource_type_detail.BufferFlag) {
            m_ui["item_boost_buff_time"].active = true;
            CancelInvoke("RefreshBuffTime");
            InvokeRepeating("RefreshBuffTime", 1f, 1f);
        }
        else {
            m_ui["item_boost_buff_time"].active = false;
        }

        boost_net_list.SetLayerMaxIdx(m_boost_item_list.Count, re_pos, false);
    }

    // 設定配置資源版面內容
    private void SetResourceItemValue(Transform trans, int idx) {
        ResourceItemBrief rib = m_rdi_list[idx];

        // Prefixes the index and table id to the existing name; for example, row 2 with table id 5
        // becomes AddParam(2) + AddParam(5) + the old name.
        trans.name = Util.AddParam(idx) + Util.AddParam(rib.TableId) + trans.name;

        m_ui[trans]["item_name"].text         = rib.TableName;
        m_ui[trans]["item_item_img"].icon     = rib.ResIcon;
        m_ui[trans]["item_production"].text   = DocmData.GetEscLabel(21004, rib.Production.ToString());
        m_ui[trans]["item_you_own"].text      = DocmData.GetEscLabel(11040, rib.resourceTotalAmount.ToString());
        m_ui[trans]["item_capacity"].text     = DocmData.GetEscLabel(21007, rib.resourceCapacity.ToString());
        m_ui[trans]["item_mask_group"].active = false;

        // Same upkeep rule as the boost panel, except that main resources use label 21005 instead
        // of 21015.
        if (m_rdi_list[idx].isMain)
            m_ui[trans]["item_upkeep"].text = DocmData.GetEscLabel(21005, rib.resourceUpkeep.ToString());
        else if (rib.TableId == 3)
            m_ui[trans]["item_upkeep"].text = DocmData.GetEscLabel(21019, HeroModel.GetAssignHeroTotalCost().ToString());
        else
            m_ui[trans]["item_upkeep"].active = false;

        if (m_rdi_list[idx].BufferFlag) {
            m_ui[trans]["item_buffer_time"].active = true;
            long remain_time = m_rdi_list[idx].BuffEndTime - (long) TimerManager.GameTime();

            // Writes through list_realization[idx], so it relies on view_open having filled that
            // list up to idx; from view_open this is the same transform as trans.
            m_ui[list_realization[idx]]["item_buffer_time"]["label"].text = Util.SecToString(remain_time);
            
            float slider_value = GetSliderValue(remain_time, 
                                                m_rdi_list[idx].BuffEndTime - m_rdi_list[idx].BuffStartTime);

            m_ui[list_realization[idx]]["item_buffer_time"].sliderValue = slider_value;
        }
        else {
            m_ui[trans]["item_buffer_time"].active = false;
        }
    }

    // 設定配置物件內容
    private void SetItemValue(Transform trans, int idx) {
        Item temp_item = m_boost_item_list[idx];
        // Encodes the index, the item id and the item's current price in front of the existing row
        // name.
        trans.name = Util.AddParam(idx) + Util.AddParam(temp_item.item_id) + Util.AddParam(ItemModel.GetItemNowPrice(temp_item.item_id)) + trans.name;

        m_ui[trans]["item_icon"].icon               = temp_item.itemNameIcon;
        m_ui[trans]["item_name_label"].text         = temp_item.itemName;
        m_ui[trans]["item_desc_label"].text         = temp_item.desc;

        // An owned item shows the use control with its count; otherwise the buy-and-use control
        // shows the current price.
        if (temp_item.num > 0) {
            m_ui[trans]["buy_and_use_root"].active   = false;
            m_ui[trans]["use_root"].active           = true;
            m_ui[trans]["own_num_label"].text      = DocmData.GetEscLabel(21014, temp_item.num.ToString());
        }
        else {
            m_ui[trans]["use_root"].active          = false;
            m_ui[trans]["buy_and_use_root"].active  = true;
            m_ui[trans]["gems_label"].text         =  ItemModel.GetItemNowPrice(temp_item.item_id).ToString();
        }
    }

    // 更新列表Buff時間
    private void RefreshListBuffTime() {
        // Cancels the timer when the detail panel is hidden or the list is empty, though the loop
        // below still runs for this tick.
        if (!m_ui["resource_detail"].active || m_rdi_list.Count == 0) {
            CancelInvoke("RefreshListBuffTime");
        }

        long remain_time = 0;
        for (int i = 0; i < m_rdi_list.Count; i++) {
            if (!m_rdi_list[i].BufferFlag) continue;

            remain_time = m_rdi_list[i].BuffEndTime - (long) TimerManager.GameTime();

            // An expired buff cancels the timer and reopens the window with re_pos false; the loop
            // continues, so several expired buffs each broadcast in the same tick.
            if (remain_time <= 0) {
                CancelInvoke("RefreshListBuffTime");

                Hashtable param = new Hashtable();
                param.Add("re_pos", false);

                MsgManager.Broadcast(
                    MsgHelper.Action("Resource", "action_open"),
                    param);
                continue;
            }

            // Rows without a buff are skipped above, so only buffed rows get their label and
            // slider refreshed.
            m_ui[list_realization[i]]["item_buffer_time"]["label"].text = Util.SecToString(remain_time);
            float slider_value = GetSliderValue(remain_time, m_rdi_list[i].BuffEndTime - m_rdi_list[i].BuffStartTime);
            m_ui[list_realization[i]]["item_buffer_time"].sliderValue = slider_value;
        }
    }

    // 更新倍增器Buff時間
    private void RefreshBuffTime() {        
        long remain_time = m_resource_type_detail.BuffEndTime - (long) TimerManager.GameTime();
        // Hiding the boost panel cancels the timer, but this tick still updates the panel or
        // broadcasts below.
        if (!m_ui["resource_boost"].active) {
            CancelInvoke("RefreshBuffTime");
        }
        // On expiry the boost action is broadcast again with re_pos false, returning before a
        // negative time is written.
        if (remain_time <= 0) {
            CancelInvoke("RefreshBuffTime");

            Hashtable param = new Hashtable();
            param.Add("re_pos", false);

            MsgManager.Broadcast(
                MsgHelper.Action("Resource", "action_resource_boost_button"),
                param);
            return;
        }

        m_ui["item_boost_buff_time"]["label"].text = Util.SecToString(remain_time);
        m_ui["item_boost_buff_time"].sliderValue = GetSliderValue(remain_time, m_resource_type_detail.BuffEndTime - m_resource_type_detail.BuffStartTime);
    }

    // 取得Value值
    private float GetSliderValue(long remain_time, long total) {
        // Fraction of the buff already elapsed; for example, 300 of 1200 seconds remaining gives 1
        // - 0.25 = 0.75, and a total of 0 yields a non-finite float instead of throwing.
        float result = 1 - ((float) remain_time / (float) total);
        return result;
    }
}
