/*
 * Shows the gem store window. Two vertical lists are built from the same item prefab: one is used
 * while a promotion exists, together with a promotion panel, and the other is used otherwise. A
 * TabGroup shows one list at a time. view_open reads "can_purchase", "brief_lsit", "is_refresh",
 * "ipd" and "gems" from its table and fills one row per brief. m_last_iap and m_select_button
 * track the highlighted row across refreshes and clicks. A one-second repeating RefreshTimeLeft
 * counts the promotion down and reopens the Iap window when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class IapView : WindowBaseView
{
    TransContainer m_wpanel { get { return uit; } }
    private UIPlayTween m_tween;
    private InstantianObjList m_iap_lst = new InstantianObjList();
    private InstantianObjList m_iap_promote_list = new InstantianObjList();
    private IapPromoteDetail m_iap_promote = default(IapPromoteDetail);
    private TabGroup m_tab_group = new TabGroup();
    /// <summary>
    /// Default selection key, matched as a substring of each brief id; non-refresh opens restore
    /// it.
    /// </summary>
    private string m_last_iap = "240gem";
    /// <summary>
    /// Row currently drawn as selected; view__d_iap_item swaps the highlight from it to the clicked
    /// row.
    /// </summary>
    private Transform m_select_button;

    public override void view_init(Hashtable ht)
    {
        m_wpanel.Prepare(new string[]{"item_scroll_list"});
        m_tween = m_trans.GetComponent<UIPlayTween>();

        // Row height in list units, shared by both lists.
        float needed_height = 125;

        GameObject iap_item_obj;
        string name = "iap_item";
        iap_item_obj = (GameObject)ResourceManager.Load(prefabPath + name);
        m_iap_lst.Init(
           m_wpanel["item_scroll_list"].transform, m_wpanel["item_scroll_list"]["item_list"].transform, iap_item_obj,
            needed_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        // Same prefab, height and direction as the normal list; only the scroll root and item
        // parent differ.
        m_iap_promote_list.Init(m_wpanel["item_scroll_list_promote"].transform, m_wpanel["item_scroll_list_promote"]["item_list"].transform, iap_item_obj,
            needed_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        m_tab_group.AddTab(m_wpanel["item_scroll_list_promote"].transform);
        m_tab_group.AddTab(m_wpanel["item_scroll_list"].transform);
    }

    public override IEnumerator view_open(Hashtable ht)
    {
        // Unboxing casts, so a missing key or a value of the wrong type here or at 200/202 throws.
        bool can_purchase = (bool)ht["can_purchase"];
        if (can_purchase)
        {
            this.m_wpanel[m_trans].active = true;
            if (m_tween != null)
            {
                m_tween.Play(true);
            }

            List<IapBrief> brief_lsit = (List<IapBrief>)ht["brief_lsit"];
            List<Transform> ts = new List<Transform>();
            bool refresh = (bool)ht["is_refresh"];
            // A refresh keeps the previous selection and scroll position; a fresh open resets
            // both.
            if (refresh == false)
            {
                m_last_iap = "240gem";
            }

            if (IapPromoteModel.HasIapPromote())
            {      
                m_tab_group.SetTab(m_wpanel["item_scroll_list_promote"].transform);

                // GopInstantiate fills ts with brief_lsit.Count row transforms, and the loop below
                // indexes ts with the same count.
                m_iap_promote_list.GopInstantiate(brief_lsit.Count, ref ts, refresh == false, false);
                if (refresh == false)
                {
                    m_iap_promote_list.SetCameraPos(new Vector3(0, -300, 0));
                }
                m_wpanel["promote"].active = true;
                m_iap_promote = (IapPromoteDetail)ht["ipd"];
                // SINGLE and ROUTINE share the timed layout; LIMITED uses the packages-left
                // layout.
                switch ((IapPromoteModel.PackageType)m_iap_promote.m_PackageType)
                {
                    case IapPromoteModel.PackageType.SINGLE:
                    case IapPromoteModel.PackageType.ROUTINE:
                        {
                            SetSingleInfo();
                            break;
                        }
                    case IapPromoteModel.PackageType.LIMITED:
                        {
                            SetLimitInfo();
                            break;
                        }
                }
                // Cancelling first keeps repeated opens from stacking timers; the first tick comes
                // 1 second later, then one every second.
                CancelInvoke("RefreshTimeLeft");
                InvokeRepeating("RefreshTimeLeft", 1, 1);
            }
            else
            {
                m_tab_group.SetTab(m_wpanel["item_scroll_list"].transform);

                m_iap_lst.GopInstantiate(brief_lsit.Count, ref ts, refresh == false, false);
                
                if (refresh == false)
                {
                    m_iap_lst.SetCameraPos(new Vector3(0, -350, 0));
                }
                m_wpanel["promote"].active = false;

                // With no promotion, SetIapItemInfo never reads ipd, because its HasIapPromote
                // check fails first.
                m_iap_promote = default(IapPromoteDetail);
            }
            
            for (var i = 0; i < brief_lsit.Count; i++)
            {
                SetIapItemInfo(ts[i], brief_lsit[i], m_iap_promote);
            }
            view_RefreshGems(ht);
        }
        else
        {
            // When purchasing is unavailable the window stays hidden; no list or label is touched.
            m_wpanel[m_trans].active = false;
        }

        yield return null;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }

        ClearParam();
        yield return null;
    }

    private void view_RefreshGems(Hashtable ht)
    {
        int gems = (int)ht["gems"];
        m_wpanel["item_title_label"].text = DocmData.GetEscLabel(25000, gems.ToString());
    }

    private void SetIapItemInfo(Transform trans, IapBrief brief, IapPromoteDetail ipd)
    {
        trans.name = Util.AddParam(brief.id) + trans.name;
        // Every row starts with the unselected sprites and color 28, so only the match below ends
        // up highlighted.
        m_wpanel[trans]["selected"].sprite = "4_0_1";
        m_wpanel[trans]["bg"].sprite = "2_4_7";
        m_wpanel[trans]["gems_num_sprite"].icon = brief.icon;
        Debuger.LogWarning(m_wpanel[trans]["price_label"].transform.name + " , " + brief.name.ToString());
        m_wpanel[trans]["sale_label"].color = UiUtil.GetEnumColor(28);
        m_wpanel[trans]["price_label"].color = UiUtil.GetEnumColor(28);
        m_wpanel[trans]["price_label"].text = brief.name.ToString();
        // A zero bonus hides the sale label; any other value is shown through label 25002.
        if (brief.bonus == 0)
        {
            m_wpanel[trans]["sale_label"].active = false;
        }
        else
        {
            m_wpanel[trans]["sale_label"].active = true;
            m_wpanel[trans]["sale_label"].text = DocmData.GetEscLabel(25002, brief.bonus.ToString());
        }

        // Only one badge is shown, in the order recommended, first, best; a row with none of these
        // hides the normal badge root.
        if (brief.isRecom)
        {
            m_wpanel[trans]["sale_sprite"].sprite = "6_3_4";
            m_wpanel[trans]["sale_type_label"].text = DocmData.GetLabel(25004);
        }
        else if (brief.isFirst)
        {
            m_wpanel[trans]["sale_sprite"].sprite = "6_3_3";
            m_wpanel[trans]["sale_type_label"].text = DocmData.GetLabel(25005);
        }
        else if (brief.isBest)
        {
            m_wpanel[trans]["sale_sprite"].sprite = "6_3_18";
            m_wpanel[trans]["sale_type_label"].text = DocmData.GetLabel(25003);
        }
        else
        {
            m_wpanel[trans]["normal_sale_root_btn"].active = false;
        }

        // Substring match: if several ids contain m_last_iap, each is highlighted and
        // m_select_button ends at the last one.
        if (brief.id.Contains(m_last_iap))
        {   
            m_wpanel[trans]["sale_label"].color = UiUtil.GetEnumColor(25);
            m_wpanel[trans]["price_label"].color = UiUtil.GetEnumColor(25);
            m_wpanel[trans]["selected"].sprite = "4_0_2";
            m_wpanel[trans]["bg"].sprite = "2_4_6";
            m_select_button = trans;
        }

        // The promotion badge is hidden by default and shown only on the row whose id equals the
        // promotion's product_id, where it replaces the normal badge.
        m_wpanel[trans]["promote_sale_root_btn"].active = false;
        if (IapPromoteModel.HasIapPromote() && ipd.product_id == brief.id)
        {
            m_wpanel[trans]["normal_sale_root_btn"].active = false;
            m_wpanel[trans]["promote_sale_root_btn"].active = true;
        }
    }

    private void SetSingleInfo()
    {
        m_wpanel["promote"]["package_left_root"].active = false;
        // Bonus as a percentage of base gems, rounded up: totalBouns 50 over base_gem_num 200
        // gives 25; 1 over 300 gives 0.33, which becomes 1.
        int percent = Mathf.CeilToInt((float)m_iap_promote.totalBouns / (float)m_iap_promote.base_gem_num * 100);
        if (percent <= 0)
        {
            m_wpanel["promote"]["more_free"].active = false;
        }
        else
        {
            m_wpanel["promote"]["more_free"].active = true;
            m_wpanel["promote"]["more_free"].text = DocmData.GetEscLabel(26005, percent.ToString());
        }
        m_wpanel["promote"]["label"].text = DocmData.GetEscLabel(26006, m_iap_promote.productDescription);
        // Remaining seconds are end_time minus game time, cast to int and formatted as hours,
        // minutes and seconds; RefreshTimeLeft keeps updating this label.
        m_wpanel["promote"]["time"].text = Util.SecToHMS((int)(m_iap_promote.end_time - TimerManager.GameTime()));
        m_wpanel["promote"]["gems"].text = DocmData.GetEscLabel(26004, m_iap_promote.acquired_gems.ToString());
        m_wpanel["promote"]["gems_desc"].text = DocmData.GetEscLabel(66, m_iap_promote.new_bonus_val.ToString());


    }

    private void SetLimitInfo()
    {
        // The limited layout hides the timer and shows how many packages are left.
        m_wpanel["promote"]["time_root"].active = false;
        int percent = Mathf.CeilToInt((float)m_iap_promote.totalBouns / (float)m_iap_promote.base_gem_num * 100);

        if (percent <= 0)
        {
            m_wpanel["promote"]["more_free"].active = false;
        }
        else
        {
            m_wpanel["promote"]["more_free"].active = true;
            m_wpanel["promote"]["more_free"].text = DocmData.GetEscLabel(26005, percent.ToString());
        }

        m_wpanel["promote"]["label"].text = DocmData.GetEscLabel(26006, m_iap_promote.productDescription);
        m_wpanel["promote"]["package_left"].text = DocmData.GetEscLabel(67, m_iap_promote.left.ToString());
        m_wpanel["promote"]["gems"].text = DocmData.GetEscLabel(26004, m_iap_promote.acquired_gems.ToString());
        m_wpanel["promote"]["gems_desc"].text = DocmData.GetEscLabel(66, m_iap_promote.new_bonus_val.ToString());


    }

    private void view__d_iap_item(Hashtable ht)
    {
        m_last_iap = (string)ht["last_key"];
        Transform trans = (Transform)ht["button"];
        // On the first click there is no previous selection, so the clicked row is highlighted and
        // the equality check below returns.
        if (m_select_button == null)
        {
            m_select_button = trans;
            m_wpanel[trans]["selected"].sprite = "4_0_2";
            m_wpanel[trans]["bg"].sprite = "2_4_6";
            m_wpanel[trans]["sale_label"].color = UiUtil.GetEnumColor(25);
            m_wpanel[trans]["price_label"].color = UiUtil.GetEnumColor(25);
        }
        if (m_select_button == trans)
        {   
            return;
        }

        // Moves the highlighted sprites and color 25 to the clicked row, and the normal sprites
        // and color 28 back to the old one.
        m_wpanel[trans]["selected"].sprite = "4_0_2";
        m_wpanel[m_select_button]["selected"].sprite = "4_0_1";
        m_wpanel[trans]["bg"].sprite = "2_4_6";
        m_wpanel[m_select_button]["bg"].sprite = "2_4_7";

        m_wpanel[trans]["sale_label"].color = UiUtil.GetEnumColor(25);
        m_wpanel[m_select_button]["sale_label"].color = UiUtil.GetEnumColor(28);
        m_wpanel[trans]["price_label"].color = UiUtil.GetEnumColor(25);
        m_wpanel[m_select_button]["price_label"].color = UiUtil.GetEnumColor(28);
        m_select_button = trans;
    }

    private void view_refresh_window(Hashtable ht)
    {
        // A refresh happens only while the window is visible; is_refresh keeps the selection and
        // scroll position.
        if (m_wpanel[m_trans].active)
        {
            Hashtable param = new Hashtable();
            param.Add("is_refresh", true);
            param.Add("close_sound", true);
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), param);
        }
    }

    private void RefreshTimeLeft()
    {
        // The timer stops itself once the promotion panel or the window is hidden, and does not
        // restart until view_open runs again.
        if (!m_wpanel["promote"].active || !m_wpanel[m_trans].active)
        {
            CancelInvoke("RefreshTimeLeft");
            return;
        }

        long time = (m_iap_promote.end_time - TimerManager.GameTime());
        // The label is written before the expiry check, so the last tick can show zero or a
        // negative count.
        m_wpanel["promote"]["time"].text = Util.SecToHMS((int)time);
        if (time <= 0 || !IapPromoteModel.HasIapPromote())
        {
            CancelInvoke("RefreshTimeLeft");
            // Reopens the Iap window with no parameters once the countdown ends or the promotion
            // disappears.
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), null);
            return;
        }


    }

}
