/*
 * Renders the buff window as two panels: a scrolling list of buff briefs, and a detail panel with
 * the buff's description and the items that can be used or bought for it. Each panel setter
 * activates one panel and hides the other. The view_* handlers read the 'brief_list' or 'detail'
 * entries the controller adds. Timed buffs show remaining time as a label and a slider, updated
 * every second by InvokeRepeating; when a countdown passes zero the view broadcasts a controller
 * action to reload the list or the detail. Row and item names carry the ids that the controller's
 * button actions parse back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BuffInfoView : WindowBaseView {
    TransContainer m_UITran { get { return uit; } }
    public BuffInfoView() 
    {
    }
    #region Life Cycle

    private UIPlayTween mPlayTween;
    private string mListItemPath = "buff_info_item";
    private InstantianObjList mList = new InstantianObjList();
    /// <summary>
    /// Row height passed to the buff list's Init; the item list below uses its own 120.
    /// </summary>
    private int mListItemHeigh = 130;

    private List<BuffInfoBrief> mBriefList;
    private List<Transform> mListItems;

    private string mUseItemPath = "buff_info_use_item";
    private InstantianObjList mUse = new InstantianObjList();
    private int mUseItemHeigh = 120;
    private BuffinfoDetail mDetail;
    public override void view_init(Hashtable ht)
    {
        // Caches the named child nodes so the m_UITran lookups below and in later handlers can
        // find them.
        m_UITran.Prepare(new string[] { 
            "buff_list_view",
            "buff_list",
            "buff_detail_view",
            "detail_buff_info_desc",
            "detail_buff_info_list_view",
            "detail_items_list",
        });
        mPlayTween = m_trans.GetComponent<UIPlayTween>();
        GameObject item;

        item = ResourceManager.Load(prefabPath + mListItemPath) as GameObject;
        // Both lists scroll vertically, and their rows come from prefabs loaded from prefabPath.
        mList.Init(m_UITran["buff_list_view"].transform, m_UITran["buff_list"].transform, item, mListItemHeigh, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        item = ResourceManager.Load(prefabPath + mUseItemPath) as GameObject;
        mUse.Init(m_UITran["detail_buff_info_list_view"].transform, m_UITran["detail_items_list"].transform, item, mUseItemHeigh, 0, 1,  InstantianObjList.ScrollDirection.Vertical);
    }

    public override IEnumerator view_open(Hashtable ht)
    {
		Util.SetActive(m_trans,true);
		if(mPlayTween != null)
			mPlayTween.Play(true);

        SetBuffList(ht,true);
        yield return false;
    }

    public override IEnumerator view_close(Hashtable ht)
    {
		if(mPlayTween != null)
			mPlayTween.Play(false);

        yield return false;
    }

    #endregion

    #region Button Events

    void view_back_btn(Hashtable ht)
    {
        // Same as opening, but passes rebuild false to GopInstantiate.
        SetBuffList(ht, false);
    }

    void view_use_btn(Hashtable ht)
    {

    }

    void view_buy_btn(Hashtable ht)
    {

    }

    void view__d_buff_info_item(Hashtable ht)
    {
        SetBuffDetail(ht);
    }

    void view_refresh_buff_detail(Hashtable ht)
    {
        // A refresh that arrives while the list is shown only stops the detail timer, so it does
        // not switch to the detail panel.
        if (!m_UITran["buff_detail_view"].active)
        {
            CancelInvoke("UpdateTimeLeft");
            return;
        }
        SetBuffDetail(ht);
    }

    #endregion

    #region MethodForView

    void SetBuffList(Hashtable ht, bool rebuild = true)
    {
        m_UITran["buff_list_view"].active = true;
        m_UITran["buff_detail_view"].active = false;

        mBriefList = (List<BuffInfoBrief>)ht["brief_list"];

        mListItems = new List<Transform>();
        // mListItems receives the rows and is indexed in parallel with mBriefList here and by
        // UpdataBuffListValue.
        mList.GopInstantiate(mBriefList.Count, ref mListItems, rebuild);

        for (int i = 0; i < mBriefList.Count; i++)
        {
            SetBuffItemValue(mListItems[i], mBriefList[i]);
        }
        // Cancelling first keeps a single repeating timer when the list is shown again; it first
        // ticks after 1 s, then every 1 s.
        CancelInvoke("UpdataBuffListValue");
        InvokeRepeating("UpdataBuffListValue", 1f, 1f);
    }

    void SetBuffDetail(Hashtable ht)
    {
        m_UITran["buff_list_view"].active = false;
        m_UITran["buff_detail_view"].active = true;
        
        mDetail = (BuffinfoDetail)ht["detail"];
        UITransform tran = m_UITran["detail_buff_info_desc"];
        tran["item_desc_label"].text = mDetail.Brief.content;
        tran["icon_root"]["item_icon"].icon = mDetail.Brief.icon_id;

        tran["item_effect"].active = false;
        // Any timer left from a previous detail is stopped before a new one may start.
        CancelInvoke("UpdateTimeLeft");
        if (mDetail.Brief.IsTimed)
        {
            // Remaining seconds of game time; a negative value counts as expired and hides the
            // time bar.
            long leftTime = mDetail.Brief.EndTime - TimerManager.GameTime();
            if (leftTime >= 0)
            {
                if (mDetail.Brief.Effect > 0)
                {
                    tran["item_effect"].active = true;
                    tran["item_effect"].text = DocmData.GetEscLabel(61, mDetail.Brief.Effect.ToString()) + "%";
                }
                tran["time_buff_remain"].active = true;
                // For example, 30 s left of a 120 s duration gives 1 - 30/120 = 0.75.
                tran["time_buff_remain"].sliderValue = GetSliderValue(leftTime, mDetail.Brief.Duration);
                tran["time_buff_remain"]["label"].text = Util.SecToString(leftTime);
                
                InvokeRepeating("UpdateTimeLeft", 1f, 1f);
            }
            else
            {
                tran["time_buff_remain"].active = false;
            }
        }
        else
        {
            tran["time_buff_remain"].active = false;
        }
        List<Transform> items = new List<Transform>();
        // The loop below indexes mDetail.Items by the row index j.
        mUse.GopInstantiate(mDetail.Items.Count, ref items, true, false);
        if (mDetail.Items.Count <= 0)
        {
            m_UITran["detail_buff_info_desc"]["no_buff_desc"].active = true;
        }
        else
        {
            m_UITran["detail_buff_info_desc"]["no_buff_desc"].active = false;
            for (int j = 0; j < items.Count; j++)
            {
                SetItemValue(items[j], mDetail.Items[j]);
            }
        }
        
    }

    void SetBuffItemValue(Transform trans, BuffInfoBrief brief)
    {
        UITransform tran = new UITransform(trans);
        // The row name starts with the buff id so action__d_buff_info_item can parse it back.
        tran.transform.name = Util.AddParam(brief.buffID) + mListItemPath;
        tran["item_icon"].icon = brief.icon_id;

        tran["item_effect"].active = false;
        if (brief.IsTimed)
        {
            long leftTime = brief.EndTime - TimerManager.GameTime();
            if (leftTime >= 0)
            {
                if (brief.Effect > 0)
                {
                    tran["item_effect"].active = true;
                    tran["item_effect"].text = DocmData.GetEscLabel(61, brief.Effect.ToString()) + "%";
                }
                tran["time_buff_remain"].active = true;

                tran["time_buff_remain"]["label"].text = Util.SecToString(leftTime);            
                tran["time_buff_remain"].sliderValue = GetSliderValue(leftTime, brief.Duration);                
            }
            else
            {
                tran["time_buff_remain"].active = false;
            }
        }
        else
        {
            tran["time_buff_remain"].active = false;
        }
        tran["item_desc_label"].text = brief.content;
    }

    void SetItemValue(Transform trans, Item item)
    {
        UITransform tran = new UITransform(trans);
		// Named with the item id, which action_use_btn and action_buy_btn read from two levels
		// above the button.
		tran.transform.name = Util.AddParam(item.item_id) + mUseItemPath;
        tran["item_icon"].icon = item.itemNameIcon;
        tran["item_name_label"].text = item.itemName;
        tran["item_desc_label"].text = item.desc;

        // Owned items show a use button and the owned count; with none, the row shows a buy button
        // and a gem price instead.
        if (item.num > 0)
        {
            tran["use_root"].active = true;
            tran["buy_root"].active = false;
            tran["own_title_label"].active = true;
            tran["gems_label"].active = false;

            tran["own_title_label"].text = DocmData.GetEscLabel(12004, item.num.ToString());

            tran["use_root"]["use_btn"]["label"].text = DocmData.GetLabel(12002);
        }
        else
        {
            tran["use_root"].active = false;
            tran["buy_root"].active = true;
            tran["own_title_label"].active = false;
            tran["gems_label"].active = true;

            // The price shown is gem_count for discounted items and base_gem_count otherwise.
            tran["gems_label"].text = item.discount_item ? item.gem_count.ToString() : item.base_gem_count.ToString();

            tran["buy_root"]["buy_btn"]["label"].text = DocmData.GetLabel(12003);
        }
    }

    void UpdataBuffListValue()
    {
        // Runs each second; mBriefList and mListItems must still have matching lengths.
        for(int i =0;i<mBriefList.Count;i++)
        {
            if (mBriefList[i].IsTimed)
            {
                UITransform tran = new UITransform(mListItems[i]);
                long leftTime = mBriefList[i].EndTime - TimerManager.GameTime();                
                if (leftTime >= 0)
                {
                    tran["time_buff_remain"]["label"].text = Util.SecToString(leftTime);
                    tran["time_buff_remain"].sliderValue = GetSliderValue(leftTime, mBriefList[i].Duration);
                }
                else
                {
                    // An expired buff stops this timer and broadcasts action_back_btn so the
                    // controller republishes the brief list.
                    CancelInvoke("UpdataBuffListValue");
                    MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_back_btn"), new Hashtable());
                }
            }
        }

    }

    void UpdateTimeLeft()
    {
        // Stops itself once the detail description is hidden, because InvokeRepeating would keep
        // calling it.
        if (!m_UITran["detail_buff_info_desc"].active)
        {
            CancelInvoke("UpdateTimeLeft");
            return;
        }
        UITransform tran      =  m_UITran["detail_buff_info_desc"]["time_buff_remain"];
        if (mDetail.Brief.IsTimed)
        {
            long leftTime = mDetail.Brief.EndTime - TimerManager.GameTime();
            if (leftTime >= 0)
            {
                tran.sliderValue = GetSliderValue(leftTime, mDetail.Brief.Duration);
                tran["label"].text = Util.SecToString(leftTime);

            }
            else
            {
                // On expiry the timer stops and action_refresh_buff_detail is broadcast so the
                // controller republishes the detail.
                CancelInvoke("UpdateTimeLeft");
                MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_refresh_buff_detail"), new Hashtable());
            }
        }
        else
        {
            CancelInvoke("UpdateTimeLeft");
        }
    }

    /// <summary>
    /// Returns the elapsed fraction, since callers pass remaining seconds and total duration: 0 s
    /// left of 60 gives 1, and 60 s left gives 0.
    /// </summary>
    float GetSliderValue(long now,long end)
    {
        return 1.0f - (float)now / (float)end;
    }

    #endregion
}
