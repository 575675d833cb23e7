/*
 * Shows a short tip in one of four layouts, chosen by tip_detail.msg_bgicon_index, and plays a
 * sound named from type_bgicon_index. tips_tabs holds the four layout roots, and each Init method
 * selects its own root with SetTab before filling in content and icon. The view closes itself 1.5
 * s after opening by broadcasting the Tip close action. The small close button broadcasts the same
 * action and cancels the timer first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipView : WindowBaseView
{
    TransContainer ui_items { get { return uit; } }
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Holds the four layout roots; each Init method passes its own root to SetTab.
    /// </summary>
    private TabGroup tips_tabs = new TabGroup();
    #region MonoBehaviour functions

    public override void view_init(Hashtable hashtable)
    {
        ui_items.Prepare(
        new string[]
        {
            "normal_tips_root",
            "quest_tips_root",
            "war_tips_root",
            "war_result_tips_root"
        }
        );
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // SetTab later selects by transform, so the order of these calls does not pick which
        // layout is shown.
        tips_tabs.AddTab(ui_items["quest_tips_root"].transform);
        tips_tabs.AddTab(ui_items["normal_tips_root"].transform);
        tips_tabs.AddTab(ui_items["war_tips_root"].transform);
        tips_tabs.AddTab(ui_items["war_result_tips_root"].transform);

    }

    public override IEnumerator view_open(Hashtable hashtable)
    {
        ui_items[m_trans].active = true;
        m_play_tween.Play(true);
        TipDetail tip_detail = (TipDetail)hashtable["tip_detail"];
        // The integer is cast to Enum_Music and its name is the sound key. Skipping an already
        // playing sound keeps repeated tips from restarting it.
        if (!MusicManager.IsPlaying(((Enum_Music)tip_detail.type_bgicon_index).ToString()))
        {
            MusicManager.Play(((Enum_Music)tip_detail.type_bgicon_index).ToString(), true, 1f);
        }
        // 1 is normal, 2 war, 3 war result and 4 quest. Any other value leaves the tab and content
        // as they were.
        switch (tip_detail.msg_bgicon_index)
        {
            case 1:
                InitNormalTips(tip_detail);
                break;
            case 4:
                InitQuestTips(tip_detail);
                break;
            case 2:
                InitWarTips(tip_detail);
                break;
            case 3:
                InitWarResultTips(tip_detail);
                break;
            default:
                break;
        }

        //动画播放结束后消失
        StopCoroutine("DelayCloseSelf");
        StartCoroutine("DelayCloseSelf", 1.5f);
        yield break;
    }

    public override IEnumerator view_close(Hashtable hashtable)
    {
        m_play_tween.Play(false);
        yield break;
    }

    private IEnumerator DelayCloseSelf(float wait_start)
    {
        yield return new WaitForSeconds(wait_start);
        // Closes through the same broadcast the close button uses.
        MsgManager.Broadcast(MsgHelper.Action("Tip", "action_close"), new Hashtable());
    }
    #endregion

    #region ui_controller functions
    // 小按钮响应
    private void view_tips_close_root(Hashtable hashtable)
    {
        // Stops the pending timer so it does not broadcast a second close.
        StopCoroutine("DelayCloseSelf");
        MsgManager.Broadcast(MsgHelper.Action("Tip", "action_close"), new Hashtable());
    }

    /// <summary>
    /// 初始化 技能、资源、等不足
    /// </summary>
    /// <param name="tip_detail"></param>
    private void InitNormalTips(TipDetail tip_detail)
    {
        tips_tabs.SetTab(ui_items["normal_tips_root"].transform);
        ui_items["normal_tips_root"]["content"].text = tip_detail.tipContent;
        ui_items["normal_tips_root"]["icon"].icon = tip_detail.type_icon;


        int item_id = tip_detail.tipType;
        // tipType 4 scales the icon with tex_size_float 0.7; every other type uses
        // MakePixelPerfect.
        switch (item_id)
        {
            case 4:
                ui_items["normal_tips_root"]["icon"].tex_size_float = 0.7f;
                break;
            default:
                ui_items["normal_tips_root"]["icon"].MakePixelPerfect();
                break;
        }

    }

    /// <summary>
    /// 初始化 任务
    /// </summary>
    /// <param name="tip_detail"></param>
    private void InitQuestTips(TipDetail tip_detail)
    {
        tips_tabs.SetTab(ui_items["quest_tips_root"].transform);
        ui_items["quest_tips_root"]["content"].text = tip_detail.tipContent;
        ui_items["quest_tips_root"]["icon"].icon = tip_detail.type_icon;
        // The title is a fixed tips label, not part of tip_detail.
        ui_items["quest_tips_root"]["title"].text = DocmData.GetTipsLabel(21);
        ui_items["quest_tips_root"]["icon"].MakePixelPerfect();
    }

    /// <summary>
    /// 军队相关tip; 准备就绪 等
    /// </summary>
    /// <param name="tip_detail"></param>
    private void InitWarTips(TipDetail tip_detail)
    {
        tips_tabs.SetTab(ui_items["war_tips_root"].transform);
        ui_items["war_tips_root"]["content"].text = tip_detail.tipContent;
        ui_items["war_tips_root"]["title"].text = DocmData.GetTipsLabel(17);
        ui_items["war_tips_root"]["icon"].icon = tip_detail.type_icon;
        ui_items["war_tips_root"]["icon"].MakePixelPerfect();
    }

    /// <summary>
    /// 行军计划相关 Tip
    /// </summary>
    /// <param name="tip_detail"></param>
    private void InitWarResultTips(TipDetail tip_detail)
    {
        tips_tabs.SetTab(ui_items["war_result_tips_root"].transform);
        ui_items["war_result_tips_root"]["content"].text = tip_detail.tipContent;
        ui_items["war_result_tips_root"]["icon"].icon = tip_detail.type_icon;
        // Only tipType 20 and 21 call MakePixelPerfect; other types leave the icon's size
        // unchanged.
        switch (tip_detail.tipType)
        {
            case 20:
                ui_items["war_result_tips_root"]["icon"].MakePixelPerfect();
                break;
            case 21:
                ui_items["war_result_tips_root"]["icon"].MakePixelPerfect();
                break;
        }
    }
    #endregion
}
