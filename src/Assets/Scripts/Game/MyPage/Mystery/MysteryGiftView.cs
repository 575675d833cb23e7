/*
 * Shows the mystery gift received in the "gift" parameter, doing nothing when its openOrNot is
 * false. After validEndTime the collect tab shows the reward's icon, title and count. Before it,
 * the waiting tab shows a countdown that a repeating invoke updates every second and that switches
 * to the collect tab when time runs out.
 */
using System.Collections;

public class MysteryGiftView : WindowBaseView
{
    TransContainer m_parm { get { return uit; } }
    UIPlayTween m_ui_play_tween;
    MysteryGift m_mystery_gift;
    /// <summary>
    /// Holds the can_collect and can_not_collect containers; SetTab shows one of them.
    /// </summary>
    TabGroup m_collect_tab = new TabGroup();
    public override void view_init(Hashtable ht)
    {
        base.view_init(ht);
        m_ui_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_parm.Prepare(new string[]{"collect_rest_time","collect_img","collect_desc","can_collect","beauty_bg","can_not_collect"});
        m_collect_tab.AddTab(m_parm["can_collect"].transform);
        m_collect_tab.AddTab(m_parm["can_not_collect"].transform);
    }
    public override IEnumerator view_open(Hashtable ht)
    {
        m_mystery_gift = (MysteryGift)ht["gift"];
        if (m_mystery_gift.openOrNot)
        {
            Util.SetActive(m_trans, true);
            m_ui_play_tween.Play(true);
            SetMysteryGiftDetail();
            m_parm["beauty_bg"].icon = DataUtil.GetIconName(ICON_TYPE.PERSON_ILLUST, (int)ILLUSTRATION.DorranexPet);
        }
        yield break;
    }
    void view_refresh_gift(Hashtable ht)
    {
        m_mystery_gift = (MysteryGift)ht["gift"];
        if (m_mystery_gift.openOrNot)
        {
            SetMysteryGiftDetail();
        }
    }
    void SetMysteryGiftDetail()
    {
        // Cancelling first keeps repeated calls, such as a refresh during the countdown, from
        // stacking several repeating invokes.
        CancelInvoke("RefreshMysteryBoxTimeLeft");
        // Example: validEndTime 1000 and game time 940 leave 60 seconds, so the waiting tab and
        // countdown show; at game time 1000 or later the gift is collectable.
        long time_left = m_mystery_gift.validEndTime - TimerManager.GameTime();
        if (time_left <= 0)
        {
            m_collect_tab.SetTab(m_parm["can_collect"].transform);
            m_parm["collect_img"].icon = m_mystery_gift.mysteryGift.icon;
            m_parm["collect_desc"].text = m_mystery_gift.mysteryGift.title;
            m_parm["collect_num"].text = " x " + m_mystery_gift.mysteryGift.count;
        }
        else
        {
            m_collect_tab.SetTab(m_parm["can_not_collect"].transform);
            // The first tick comes after 0.01 seconds so the remaining time appears almost at
            // once, then one tick per second.
            InvokeRepeating("RefreshMysteryBoxTimeLeft", 0.01f, 1);
        }
    }
    void RefreshMysteryBoxTimeLeft()
    {
        // Stops the repeating invoke once the window is no longer active, so the countdown does
        // not keep running while hidden.
        if (m_parm[m_trans].active == false)
        {
            CancelInvoke("RefreshMysteryBoxTimeLeft");
            return;
        }
        long time_left = m_mystery_gift.validEndTime - TimerManager.GameTime();
        if (time_left <= 0)
        {
            // Expiry goes back through SetMysteryGiftDetail, which cancels this invoke and
            // switches to the collect tab.
            SetMysteryGiftDetail();
        }
        else
        {
            m_parm["collect_rest_time"].text = Util.SecToHMS((int)(time_left));
        }
    }

    public override IEnumerator view_close(Hashtable ht)
    {
        m_ui_play_tween.Play(false);
        yield break;
    }
}
