/*
 * UI logic for a user window. view_init must run before anything else, because it builds the child
 * lookup, the Content_2 list and the two-tab group. view_open reads suc to choose the opening or
 * closing tween; on success it resets the change button and switches to Tab_1. Tab_1 runs a
 * repeating one-second countdown on m_leftTime. At zero, the countdown stops and messages the
 * window's action script with action_Tab_1.
 */
using System.Collections;
using UnityEngine;


public class UserView : WindowBaseView
{
    //打开/关闭动画
    private UIPlayTween m_playTween;
    //这个物体下的所有物体
    private NeedTrans m_needTrans;
    //list物体
    private InstantianObjList m_itemList = new InstantianObjList();
    //选项卡组 ctl
    private TabGroup m_tabGroup = new TabGroup();

    //倒计时控制
    //left_time
    private int m_leftTime = 10;

    public UserView()
    {
    }

    public override void view_init(Hashtable p)
    {
        m_needTrans = new NeedTrans(this.transform, new string[]{"change_btn", "Content_2", "Content_1", "list_root", "Tab_1", "Tab_2", "left_time"});
        GameObject item = (GameObject)ResourceManager.Load(prefabPath + "list_item");
        // The list attaches to Content_2 and list_root from the lookup and clones its items from
        // the list_item prefab.
        m_itemList.Init(m_needTrans.GetTrans("Content_2"), m_needTrans.GetTrans("list_root"), item, 200f, 140f, 3, InstantianObjList.ScrollDirection.Vertical);
        m_itemList.SetDynamic(new InstantianObjList.OnInitializeItem(SetTab2ItemValue));
        m_playTween = this.m_trans.GetComponent<UIPlayTween>();

        //选项卡组
        m_tabGroup.AddTab(m_needTrans.GetTrans("Content_1"));
        m_tabGroup.AddTab(m_needTrans.GetTrans("Content_2"));
    }

    public override IEnumerator view_open(Hashtable param)
    {
        // Requires suc to be a boxed bool; an absent key fails the cast with an exception.
        bool suc = (bool)param["suc"];
        Debuger.LogWarning("[" + this.m_trans.name + "]: view_open");
        if (!suc)
        {
            if (m_playTween != null)
            {
                m_playTween.Play(false);
            }
        }
        else
        {
            Util.SetActive(this.m_trans, true);
            if (m_playTween != null)
            {
                m_playTween.Play(true);
            }

            // Restores the base text that view_change_btn appends to.
            UiUtil.SetLabel(m_needTrans.GetTrans("change_btn"), "Change");
            this.view_Tab_1(null);
        }
        yield return false;
    }

    public override IEnumerator view_close(Hashtable p)
    {
        if (m_playTween != null)
        {
            m_playTween.Play(false);
        }
        yield return false;
    }

    private void view_change_btn(Hashtable p)
    {
        string name = (string)p["name"];
        string might = (string)p["might"];
        Transform btn = (Transform)p["button"];
        Debuger.LogWarning("button: " + btn.name);
        // Each call appends another segment: Change, then with name B and might 7 Change-B: 7,
        // then Change-B: 7-B: 7.
        UiUtil.SetLabel(btn, UiUtil.GetLabel(btn) + "-" + name + ": " + might);
    }

    //Tab_1
    private void view_Tab_1(Hashtable p)
    {
        m_tabGroup.SetTab(m_needTrans.GetTrans("Content_1"));
        // InvokeRepeating adds a new schedule each call, so the old one is cancelled first to keep
        // a single countdown.
        CancelInvoke("RefreshTimeLeft");
        InvokeRepeating("RefreshTimeLeft", 0.01f, 1f);
    }

    //Tab_2
    private void view_Tab_2(Hashtable p)
    {
        m_tabGroup.SetTab(m_needTrans.GetTrans("Content_2"));
        m_itemList.SetLayerMaxIdx(10, true, false);
    }

    //close_btn
    private void view_close_btn(Hashtable p)
    {
        Debuger.LogWarning("[" + this.m_trans.name + "]: view_close_btn");
        if (m_playTween != null)
        {
            m_playTween.Play(false);
        }
        else
        {
            // Without a tween the window is hidden by deactivating it directly.
            Util.SetActive(this.m_trans, false);
        }
    }

    //m_itemList 动态载入回调
    private void SetTab2ItemValue(Transform item, int realIndex)
    {
        // realIndex 0 gives 0_list_item; every call prepends again, so the name grows if the same
        // item is passed in twice.
        item.name = realIndex + "_" + item.name;
        Transform lbl = Util.GetTrans(item, "UILabel_1");
        Util.SetActive(lbl, false);
    }

    //m_leftTime 倒计时
    private void RefreshTimeLeft()
    {
        // Stops when Content_1 is hidden but keeps m_leftTime, so the count continues from that
        // value once Tab_1 restarts the timer.
        if (!m_needTrans.GetTrans("Content_1").gameObject.activeSelf)
        {
            //没有激活，则需取消继续倒计时
            CancelInvoke("RefreshTimeLeft");
            return;
        }

        m_leftTime--;
        // Starting at 10, the label shows 9 through 1; the next tick hits 0, skips the label,
        // resets to 10 and cancels the timer.
        if (m_leftTime == 0)
        {
            m_leftTime = 10;

            //倒计时结束后向窗口内的动作控制脚本(与窗口脚本同级的action)广播消息，将事件传给action操作
            CancelInvoke("RefreshTimeLeft");
            // Addresses the action script by the window name minus the window suffix.
            MsgManager.Broadcast(MsgHelper.Action(this.m_trans.name.Replace(WindowManager.s_name_suffix, string.Empty), "action_Tab_1"), new Hashtable());
            return;
        }
        UiUtil.SetLabel(m_needTrans.GetTrans("left_time"), Util.SecToHMS(m_leftTime));
    }
}
