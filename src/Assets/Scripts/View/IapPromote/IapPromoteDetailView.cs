/*
 * Shows a promotion's rewards in a vertical scrolling list. view_init loads the row prefab and
 * binds SetIapPromoteDetailInfo as the row filler. view_open stores the promotion from the open
 * table, writes the discount text and sets the list size to the reward count. The filler then
 * reads rewards by index from that stored promotion.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IapPromoteDetailView : WindowBaseView
{
    TransContainer m_items { get { return uit; } }
    private UIPlayTween m_ui_tween_ctrl;
    private InstantianObjList m_instant_scroll_list = new InstantianObjList();
    /// <summary>
    /// Starts as an empty object so the field is never null before view_open replaces it.
    /// </summary>
    private IapPromoteDetail m_iap_promote_detail = new IapPromoteDetail();

    public override void view_init(Hashtable ht)
    {
        m_items.Prepare(Hash.Keyes("iap_promote_detail", "onsale_item_panel", "onsale_item_list"));

        float delt_height = 117;
        string prefab_name = "iap_promote_item_detail_item";
        GameObject item_pre = (GameObject)ResourceManager.Load(prefabPath + prefab_name);

        m_instant_scroll_list.Init(
            m_items["onsale_item_panel"].transform,
            m_items["onsale_item_list"].transform,
            item_pre, delt_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        m_instant_scroll_list.SetDynamic(SetIapPromoteDetailInfo);

        m_ui_tween_ctrl = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable ht)
    {
        m_iap_promote_detail = (IapPromoteDetail)ht["iap_promote"];

        m_items[m_trans].active = true;

        if (m_ui_tween_ctrl != null)
        {
            m_ui_tween_ctrl.Play(true);
        }

        m_items["iap_promote_detail"]["iap_info_desc"].text = DocmData.GetEscLabel(26001, m_iap_promote_detail.discount.ToString());
        // The list size is the reward count, which includes any bonus reward the controller
        // inserted at the front.
        m_instant_scroll_list.SetLayerMaxIdx(m_iap_promote_detail.iap_promote_briefs.Count);
        yield break;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        if (m_ui_tween_ctrl != null)
        {
            m_ui_tween_ctrl.Play(false);
        }
        ClearParam();

        yield break;
    }

    private void SetIapPromoteDetailInfo(Transform trans, int index)
    {
        Reward reward = m_iap_promote_detail.iap_promote_briefs[index];

        trans.name = Util.AddParam(reward.id) + trans.name;
        m_items[trans]["icon_img"].icon = reward.icon;
        m_items[trans]["item_info_name"].text = reward.title;
        // Gem rewards hide the count label and put the amount in the description. Other rewards
        // show the amount as a count, e.g. amount 5 gives "x5", and show their own description.
        if (reward.type == (Int32)RewardType.GEM)
        {
            m_items[trans]["item_info_count"].active = false;
            m_items[trans]["item_info_desc"].text = reward.amount.ToString();
        }
        else
        {
            m_items[trans]["item_info_count"].text = "x" + reward.amount.ToString();
            m_items[trans]["item_info_desc"].text = reward.desc.ToString();
        }
    }
}
