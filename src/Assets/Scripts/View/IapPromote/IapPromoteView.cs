/*
 * Shows the purchase promotion window in one of two tab layouts chosen by the promotion's type.
 * Two scrolling lists fill reward rows, and both share one row prefab and one row filler.
 * view_open does nothing unless can_purchase is true. It broadcasts close if the promotion is
 * inactive; otherwise it fills the single or limited layout and starts a one-second countdown.
 * RefreshTimeLeft updates the countdown and broadcasts close once the time runs out or the model
 * reports no promotion.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IapPromoteView : WindowBaseView
{
    TransContainer m_items { get { return uit; } }
    private UIPlayTween m_ui_tween_ctrl;
    private InstantianObjList m_iap_single_instant_scroll_list = new InstantianObjList();
    private InstantianObjList m_iap_limit_instant_scroll_list = new InstantianObjList();
    private IapPromoteDetail m_iap_promote_detail = new IapPromoteDetail();
    /// <summary>
    /// Holds the single and limited panels as tabs, and SetTab switches between them.
    /// </summary>
    private TabGroup m_coin_buy_tab = new TabGroup();

    public override void view_init(Hashtable ht)
    {
        m_items.Prepare(Hash.Keyes("iap_limit", "iap_promote_brief", "buy_iap_chest_item_panel", "buy_iap_chest_item_list"));

        m_ui_tween_ctrl = m_trans.GetComponent<UIPlayTween>();

        float delt_height = 57;
        string prefab_name = "iap_promote_default_item";

        GameObject item_pre = (GameObject)ResourceManager.Load(prefabPath + prefab_name);

        m_iap_single_instant_scroll_list.Init(
            m_items["buy_iap_chest_item_panel"].transform,
            m_items["buy_iap_chest_item_list"].transform,
            item_pre, delt_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        m_iap_single_instant_scroll_list.SetDynamic(SetIapPromoteBriefInfo);

        m_iap_limit_instant_scroll_list.Init(
            m_items["iap_chest_item_panel"].transform,
            m_items["iap_chest_item_list"].transform,
            item_pre, delt_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        m_iap_limit_instant_scroll_list.SetDynamic(SetIapPromoteBriefInfo);

        m_coin_buy_tab.AddTab(m_items["iap_promote_brief"].transform);
        m_coin_buy_tab.AddTab(m_items["iap_limit"].transform);
    }

    public override IEnumerator view_open(Hashtable ht)
    {
        // The unboxing cast throws if can_purchase is missing. When it is false, the window is
        // left as it was and no countdown starts.
        bool can_purchase = (bool)ht["can_purchase"];
        if (can_purchase)
        {
            m_items[m_trans].active = true;
            if (m_ui_tween_ctrl != null)
            {
                m_ui_tween_ctrl.Play(true);
            }
            m_iap_promote_detail = ((IapPromoteDetail)ht["iap_promote"]);
            if (!m_iap_promote_detail.activation)
            {
                MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_close"), null);
                yield break;
            }

            // Types 0 and 1 use the single layout and type 5 the limited one. Any other type fills
            // neither layout but still starts the countdown.
            switch (m_iap_promote_detail.type)
            {
                case 0:
                case 1:
                    SetIapSingle();
                    break;
                case 5:
                    SetIapLimit();
                    break;
            }

            // Cancelling first keeps a reopened window from running a second repeating timer. The
            // first tick comes one second after open.
            CancelInvoke("RefreshTimeLeft");
            InvokeRepeating("RefreshTimeLeft", 1, 1);
        }

        yield break;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        bool abandon_close = (bool)ht["abandon_close"];

        // When abandon_close is true, the closing tween and the parameter clear are both skipped.
        if (!abandon_close)
        {
            if (m_ui_tween_ctrl != null)
            {
                m_ui_tween_ctrl.Play(false);
            }
            ClearParam();
        }

        yield break;
    }

    #region iap_promote
    private void SetIapPromoteBriefInfo(Transform trans, int index)
    {
        Reward brief_item = m_iap_promote_detail.iap_promote_briefs[index];

        trans.name = Util.AddParam(brief_item.id) + trans.name;
        m_items[trans]["item_img"].icon = brief_item.icon;
        // Label 36 gets two values joined by "&", e.g. title "Gems" and amount 50 give "Gems&50".
        // The cost line passes num2 in place of the title.
        m_items[trans]["item_name"].text = DocmData.GetEscLabel(36, brief_item.title + "&" + brief_item.amount);
        m_items[trans]["gem_cost"].text = DocmData.GetEscLabel(36, brief_item.num2 + "&" + brief_item.amount);
    }

    private void RefreshTimeLeft()
    {
        // A hidden window stops its own timer here, so the countdown does not outlive the window.
        if (!m_items[m_trans].active)
        {
            CancelInvoke("RefreshTimeLeft");
            return;
        }
        // Time left is end_time minus the current game time, e.g. end 1000 and now 940 give 60.
        long time_left = m_iap_promote_detail.end_time - TimerManager.GameTime();
        m_items["iap_promote_brief"]["time_left_label"].text = Util.SecToHMS((int)time_left);

        // The label is written before this check, so the last tick can show zero or a negative
        // time before close is broadcast.
        if (time_left <= 0 || !IapPromoteModel.HasIapPromote())
        {
            CancelInvoke("RefreshTimeLeft");
            MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_close"), null);
            return;
        }
    }

    private void SetIapSingle()
    {
        m_coin_buy_tab.SetTab(m_items["iap_promote_brief"].transform);

        m_items["iap_promote_brief"]["iap_gem_num"].text = DocmData.GetEscLabel(26004, m_iap_promote_detail.acquired_gems.ToString());
        m_items["iap_promote_brief"]["iap_sale_title"].text = m_iap_promote_detail.promoteName;

        // The time label is set here right away because the first timer tick comes a second later.
        m_items["iap_promote_brief"]["time_left_label"].text = Util.SecToHMS((int)(m_iap_promote_detail.end_time - TimerManager.GameTime()));

        // This gives the bonus as a percent of the base gems, rounded up, e.g. totalBouns 25 over
        // base_gem_num 200 is 12.5, shown as 13.
        int more_free_gem_num = Mathf.CeilToInt((float)m_iap_promote_detail.totalBouns / (float)m_iap_promote_detail.base_gem_num * 100);

        // A zero result hides the bonus label and logs an error, the same as a negative one.
        if (more_free_gem_num <= 0)
        {
            m_items["iap_promote_brief"]["iap_more_free"].active = false;
            Debuger.LogError("more free gems is negative!");
        }
        else
        {
            m_items["iap_promote_brief"]["iap_more_free"].active = true;
            m_items["iap_promote_brief"]["iap_more_free"].text = DocmData.GetEscLabel(26005, more_free_gem_num.ToString());
        }

        m_items["iap_promote_brief"]["buy_btn_label"].text = DocmData.GetEscLabel(26006, m_iap_promote_detail.product_id);

        m_iap_single_instant_scroll_list.SetLayerMaxIdx(m_iap_promote_detail.iap_promote_briefs.Count);
    }

    private void SetIapLimit()
    {
        m_coin_buy_tab.SetTab(m_items["iap_limit"].transform);

        m_items["iap_limit"]["iap_gem_num"].text = DocmData.GetEscLabel(26004, m_iap_promote_detail.acquired_gems.ToString());
        m_items["iap_limit"]["iap_sale_title"].text = m_iap_promote_detail.promoteName;

        int more_free_gem_num = Mathf.CeilToInt((float)m_iap_promote_detail.totalBouns / (float)m_iap_promote_detail.base_gem_num * 100);

        if (more_free_gem_num <= 0)
        {
            m_items["iap_limit"]["iap_more_free"].active = false;
            Debuger.LogError("more free gems is negative!");
        }
        else
        {
            m_items["iap_limit"]["iap_more_free"].active = true;
            m_items["iap_limit"]["iap_more_free"].text = DocmData.GetEscLabel(26005, more_free_gem_num.ToString());
        }

        // Only the limited layout shows the remaining package count from left.
        m_items["iap_limit"]["package_left"].text = DocmData.GetEscLabel(63, m_iap_promote_detail.left.ToString());

        m_items["iap_limit"]["buy_btn_label"].text = DocmData.GetEscLabel(26006, m_iap_promote_detail.product_id);

        m_iap_limit_instant_scroll_list.SetLayerMaxIdx(m_iap_promote_detail.iap_promote_briefs.Count);
    }
    #endregion
}
